using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Xunit;

// One page at a time: the library's log writer is one static writer shared by all requests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MFComp.Tests
{
    /// <summary>
    /// The host's part: an ASP.NET application over web/ (its web.config, Server.MapPath) whose
    /// calls run as a page request with a session of the signed-in user.
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        public const string UserId = "TESTUSER";
        private static WebHost objHost;

        public static WebHost Instance
        {
            get
            {
                if (objHost == null)
                {
                    string strRoot = AppDomain.CurrentDomain.BaseDirectory;
                    while (!File.Exists(Path.Combine(strRoot, "web", "web.config")))
                        strRoot = Path.GetDirectoryName(strRoot.TrimEnd(Path.DirectorySeparatorChar));
                    objHost = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", Path.Combine(strRoot, "web"));
                }
                return objHost;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>Runs the call inside a page request and gives back its result.</summary>
        public T Page<T>(Func<T> fnCall)
        {
            StringWriter swOutput = new StringWriter();
            HttpContext objContext = new HttpContext(new SimpleWorkerRequest("default.aspx", "", swOutput));
            SessionStateUtility.AddHttpSessionStateToContext(objContext, new HttpSessionStateContainer("test",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            objContext.Session["UserID"] = UserId;
            HttpContext.Current = objContext;
            try
            {
                return fnCall();
            }
            catch (Exception ex)
            {
                // Assertion exceptions are not serialisable across the application domains.
                throw new Exception(ex.ToString());
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        /// <summary>The signed-in user's end-user log of today for an upload's or import's time stamp (inside a page).</summary>
        public static string UserLogPath(string strTimeStamp)
        {
            return Path.Combine(ConfigParams.ERRORLOG_PATH, "MutualFund", UserId + DateTime.Now.ToString("yyyyMMdd") + strTimeStamp + ".txt");
        }

        public T Page<TArg, T>(TArg arg, Func<TArg, T> fnCall)
        {
            return Page(() => fnCall(arg));
        }

        public void Page(Action fnCall)
        {
            Page(() => { fnCall(); return 0; });
        }
    }
}
