// Stand-in for the maker's FT.GenericBL configuration classes: the values come from the host's
// appSettings ("" and false when a key is missing).
using System;
using System.Configuration;

namespace FT.GenericBL
{
    public static class ConfigManager
    {
        public static string CONST_STR_LOG
        {
            get { return ConfigurationManager.AppSettings["CONST_STR_LOG"] ?? string.Empty; }
        }
    }

    public static class GenericConfigManager
    {
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return string.Equals(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"], "true", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
