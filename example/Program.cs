/*
 * Runs FileParserRTA over the CSV named on the command line inside a hosted ASP.NET domain and
 * prints its total, success and failed counts. Main creates the host and calls UploadRTAMaster
 * through it. That method fakes a request whose session holds the user id, then configures the
 * parser and calls ParseData.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;

namespace MFComp.Example
{
    /// <summary>
    /// Uploads the RTA master CSV named on the command line as the upload page does: inside an
    /// ASP.NET application over web/, in a request whose session holds the user of App.config.
    /// </summary>
    public class Program : MarshalByRefObject
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Example.exe <rta-master.csv>");
                return 2;
            }
            string strWebRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../web"));
            // Program is a MarshalByRefObject, so this is a proxy: UploadRTAMaster runs in the
            // hosted domain, where HttpContext and Server.MapPath work.
            Program objPage = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", strWebRoot);
            // The user id is read here, from the executable's own configuration, before the call
            // crosses into the hosted domain.
            int[] arrCounts = objPage.UploadRTAMaster(Path.GetFullPath(args[0]), ConfigurationManager.AppSettings["UserID"]);
            Console.WriteLine("Total records: " + arrCounts[0]);
            Console.WriteLine("Success records: " + arrCounts[1]);
            Console.WriteLine("Failed records: " + arrCounts[2]);
            return 0;
        }

        public int[] UploadRTAMaster(string strFileName, string strUserId)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("RTAMasterUpload.aspx", "", Console.Out));
            // Attaching a session makes HttpContext.Current.Session usable for the UserID entry
            // below. The session times out after 20 minutes and is kept in process.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("example",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current.Session["UserID"] = strUserId;

            FileParserRTA objParser = new FileParserRTA();
            objParser.FileName = strFileName;
            objParser.MFFileFormatName = HttpContext.Current.Server.MapPath(MFConstants.STR_MF_FILE_FORMAT);
            objParser.NodeName = MFConstants.STR_RTA_NODENAME;
            objParser.TimeStamp = DateTime.Now.ToString("HHmmss");
            objParser.ParseData();
            return new[] { objParser.TotalRecords, objParser.SucessRecords, objParser.FailedRecords };
        }
    }
}
