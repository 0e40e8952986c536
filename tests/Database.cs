/*
 * Pipes SQL text into the mariadb command-line client and returns what it prints. Tests use it to
 * seed rows and to read tables back; with -N and -B each result row arrives as tab-separated
 * fields ending in a newline, with no header row.
 */
using System.Diagnostics;

namespace MFComp.Tests
{
    internal static class Database
    {
        /// <summary>Runs SQL on the database behind the stand-in (MariaDB on 127.0.0.1:13306, see stubs/start.sh).</summary>
        internal static string Sql(string strSql)
        {
            ProcessStartInfo objInfo = new ProcessStartInfo("mariadb", "-h127.0.0.1 -P13306 -uroot -N -B mfcomp")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (Process objProcess = Process.Start(objInfo))
            {
                objProcess.StandardInput.Write(strSql);
                // Closing standard input ends the statement stream; without it the client would
                // keep waiting for more input, and ReadToEnd would never return.
                objProcess.StandardInput.Close();
                // All output is read before WaitForExit, so the client cannot block on a full
                // output pipe.
                string strOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                return strOutput;
            }
        }
    }
}
