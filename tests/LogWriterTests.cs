/*
 * Checks that LogWriter, run inside WebHost.Instance.Page, appends entries to text files under
 * ConfigParams.ERRORLOG_PATH's MutualFund folder and reads them back. The first test looks in the
 * day's file; the second looks in a file named by user, date and its first argument.
 */
using System;
using System.IO;
using MFComp.Component;
using Xunit;

namespace MFComp.Tests
{
    public class LogWriterTests
    {
        [Fact]
        public void WriteLogPutsTheEntryWithTheSessionUserIntoTheMutualFundDayFile()
        {
            string strText = WebHost.Instance.Page(() =>
            {
                // The GUID makes the message unique, so the test finds its own entry among earlier
                // writes to the same day file.
                string strMessage = "log check " + Guid.NewGuid();
                LogWriter.WriteLog("LogWriterTests", "Check", strMessage, "MF");
                string strFile = Path.Combine(ConfigParams.ERRORLOG_PATH, "MutualFund", DateTime.Now.ToString("yyyyMMdd") + ".txt");
                string[] arrLines = File.ReadAllLines(strFile);
                // FindLastIndex takes the newest match; the following line is returned with it for
                // the asterisk check.
                int i = Array.FindLastIndex(arrLines, l => l.Contains(strMessage));
                return arrLines[i] + "\n" + arrLines[i + 1];
            });
            Assert.Contains(": " + WebHost.UserId + " :", strText);
            Assert.Contains("Page Name: LogWriterTests  MethodName:  Check  Error Message: log check ", strText);
            Assert.Contains(new string('*', 80), strText);
        }

        [Fact]
        public void WriteLogEndUserWritesTheImportFileOfTheUserAndTimeStamp()
        {
            string strText = WebHost.Instance.Page(() =>
            {
                LogWriter.WriteLogEndUser("T1", "Upload", "row 2 rejected");
                // The expected name joins the session user id, the yyyyMMdd date and "T1", the
                // first argument to WriteLogEndUser.
                string strFile = Path.Combine(ConfigParams.ERRORLOG_PATH, "MutualFund", WebHost.UserId + DateTime.Now.ToString("yyyyMMdd") + "T1.txt");
                return File.ReadAllText(strFile);
            });
            Assert.Contains(WebHost.UserId + " :    Process: Upload  Error Message: row 2 rejected", strText);
        }
    }
}
