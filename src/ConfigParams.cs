/*
 * Supplies logging settings as static read-only properties. The error log path comes from
 * ConfigManager.CONST_STR_LOG when that is non-empty, and otherwise from application settings.
 * LEGACY_LOGGING records which of these sources was used, and the stack-trace status is passed
 * through from GenericConfigManager.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FT.GenericBL;

namespace MFComp
{
    public static class ConfigParams
    {
        private static string _ERRORLOG_PATH = string.Empty;
        private static bool _LEGACY_LOGGING = false;

        /// <summary>
        /// Re-evaluates its sources on every read and sets the shared legacy flag as a side effect.
        /// LEGACY_LOGGING is therefore only meaningful after this getter has run at least once.
        /// </summary>
        public static string ERRORLOG_PATH
        {
            get
            {
                if (!ConfigManager.CONST_STR_LOG.Equals(string.Empty))
                {
                    _LEGACY_LOGGING = false;
                    _ERRORLOG_PATH = ConfigManager.CONST_STR_LOG;
                }
                else
                {
                    _LEGACY_LOGGING = true;
                    try
                    {
                        _ERRORLOG_PATH = System.Configuration.ConfigurationManager.AppSettings["CONST_STR_INETNETLOG"];
                    }
                    catch
                    {
                        _ERRORLOG_PATH = System.Configuration.ConfigurationManager.AppSettings["CONST_STR_LOG"];
                    }                     
                }

                return _ERRORLOG_PATH;
            }
        }

        public static bool LEGACY_LOGGING
        {
            get
            {
                return _LEGACY_LOGGING;
            }
        }

        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get
            {
                return GenericConfigManager.EXCEPTION_STACKTRACE_STATUS;
            }
        }
    }
}
