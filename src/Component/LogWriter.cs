/*
 * Appends timestamped error entries to daily text files under a log folder read from
 * ConfigParams.ERRORLOG_PATH. The static constructor resolves that folder once, creating it if
 * needed and giving it a trailing backslash. Each write method reads the session's UserID, builds
 * a file name from today's date (the end-user methods add the user ID and a caller-supplied time
 * string), opens the file for appending, writes one entry plus an 80-asterisk separator, and
 * closes it. The page-level writers swallow their own failures, while the end-user writers report
 * theirs through the product overload with "MF".
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Web;

namespace MFComp.Component
{  
    public static class LogWriter 
    {
        //initialize the folderpath from setting in web.config/constants.cs.
        private static string FolderPath;
        /// <summary>
        /// Shared by every write method; each call assigns a new writer to it and closes that
        /// writer before returning.
        /// </summary>
        private static StreamWriter sw;
        /// <summary>
        /// Runs once, before the first member is used. Any exception is swallowed, so FolderPath
        /// keeps whatever value it had reached when the exception was thrown.
        /// </summary>
        static LogWriter()
        {
            try
            {
                FolderPath = ConfigParams.ERRORLOG_PATH;
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                // The trailing separator lets the write methods append a file name or subfolder
                // directly after FolderPath.
                if(!FolderPath.EndsWith("\\"))
                {
                    FolderPath+="\\";
                }
            }
            catch
            {
            }
        }
      
        /// <summary>
        /// Write the log to the file call from tha page level.
        /// </summary>
        public static void WriteLog(string pageName,string MethodName,string message)
        {
            try
            {
                string strUserName="";
                // With no UserID in the session, the user field in the entry stays empty. Outside
                // a request HttpContext.Current is null, so this access throws and the catch drops
                // the entry.
                if(HttpContext.Current.Session["UserID"] !=null)
                strUserName=HttpContext.Current.Session["UserID"].ToString();
                // The second argument true opens the file in append mode, so every call on the
                // same day adds to one file. The name is a four-digit year followed by a two-digit
                // month and day, so month 3, day 9 gives 0309 after the year.
                sw = new StreamWriter(FolderPath + System.DateTime.Now.Year.ToString("0000") + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + ".txt", true);
                // The entry reads as HH:mm:ss, then the trimmed user, then the page name, method
                // name and message, each after its label.
                sw.WriteLine(System.DateTime.Now.Hour.ToString("00") +":"+ System.DateTime.Now.Minute.ToString("00")+":"+ System.DateTime.Now.Second.ToString("00")+" : "+ strUserName.Trim() + " :     " +"Page Name: "+ pageName+ "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new String('*', 80));
                sw.Close();
            }
            catch
            {
            }
        }

		//WriteLogMF
        public static void WriteLog(string pageName,string MethodName,string message,string strProduct)
        {
            try
            {
                string strUserName="";
                if(HttpContext.Current.Session["UserID"] !=null)
                strUserName=HttpContext.Current.Session["UserID"].ToString();

                string newFolderPath=FolderPath;
                
                // The product is trimmed and upper-cased before the match, so " mf " also selects
                // the MutualFund subfolder. Any other product writes to the base folder.
                switch(strProduct.Trim().ToUpper())
                {
                    case "MF":
                        newFolderPath=FolderPath + "\\" + "MutualFund";
                        break;
                    default:
                        newFolderPath=FolderPath;
                        break;
                }

                // The subfolder is created here on demand, because the static constructor creates
                // only the base folder.
                if (!Directory.Exists(newFolderPath))
                {
                    Directory.CreateDirectory(newFolderPath);
                }
                if(!newFolderPath.EndsWith("\\"))
                {
                    newFolderPath+="\\";
                }

                
                sw = new StreamWriter(newFolderPath + System.DateTime.Now.Year.ToString("0000") + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + ".txt", true);
                sw.WriteLine(System.DateTime.Now.Hour.ToString("00") +":"+ System.DateTime.Now.Minute.ToString("00")+":"+ System.DateTime.Now.Second.ToString("00")+" : "+ strUserName.Trim() + " :     " +"Page Name: "+ pageName+ "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new String('*', 80));
                sw.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Write log for all Exceptions At End User
        /// </summary>
        /// <param name="strTime"></param>
        /// <param name="ProcessName"></param>
        /// <param name="message"></param>
        public static void WriteLogEndUser(string strTime,string ProcessName,string message)
        {
            try
            {
                string strUserName="";
                if(HttpContext.Current.Session["UserID"] !=null)
                    strUserName=HttpContext.Current.Session["UserID"].ToString();

                // End-user entries always go to the MutualFund subfolder; there is no product
                // argument.
                string newFolderPath=FolderPath + "\\" + "MutualFund";
                if (!Directory.Exists(newFolderPath))
                {
                    Directory.CreateDirectory(newFolderPath);
                }
                if(!newFolderPath.EndsWith("\\"))
                {
                    newFolderPath+="\\";
                }
                // The file name joins the trimmed user ID, the date digits and strTime. For
                // example, user U1 with strTime 1030 writes to U1 + yyyyMMdd + 1030.txt, so each
                // user and time string gets its own file.
                sw = new StreamWriter(newFolderPath + strUserName.Trim() + System.DateTime.Now.Year.ToString("0000") + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + strTime + ".txt", true);
                sw.WriteLine(System.DateTime.Now.Hour.ToString("00") +":"+ System.DateTime.Now.Minute.ToString("00")+":"+ System.DateTime.Now.Second.ToString("00")+" : "+ strUserName.Trim() + " :    " +"Process: "+ ProcessName + "  Error Message: " + message.ToString());
                sw.WriteLine(new String('*', 80));
                sw.Close();
            }
            catch(Exception ex)
            {
                // Failures fall back to the MF page log, whose own catch swallows any further
                // error, so this method never lets an exception escape.
                LogWriter.WriteLog("LogWriter","WriteLogEndUser",ex.Message,"MF");
            }
        }

        /// <summary>
        /// Same file naming as the overload above, but the message is written bare, with no
        /// timestamp, user or process prefix.
        /// </summary>
        public static void WriteLogEndUser(string strTime,string message)
        {
            try
            {
                string strUserName="";
                if(HttpContext.Current.Session["UserID"] !=null)
                    strUserName=HttpContext.Current.Session["UserID"].ToString();

                string newFolderPath=FolderPath + "\\" + "MutualFund";
                if (!Directory.Exists(newFolderPath))
                {
                    Directory.CreateDirectory(newFolderPath);
                }
                if(!newFolderPath.EndsWith("\\"))
                {
                    newFolderPath+="\\";
                }
                sw = new StreamWriter(newFolderPath + strUserName.Trim() + System.DateTime.Now.Year.ToString("0000") + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + strTime + ".txt", true);
                sw.WriteLine(message.ToString());
                sw.WriteLine(new String('*', 80));
                sw.Close();
            }
            catch(Exception ex)
            {
                LogWriter.WriteLog("LogWriter","WriteLogEndUser",ex.Message,"MF");
            }
        }

    }
}
