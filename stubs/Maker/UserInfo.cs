// Stand-in for the maker's sign-in service iNetNetAUTH.UserInfo: a plain stand-in that gives
// every user the five connection strings of the host's appSettings.
using System.Configuration;

namespace iNetNetAUTH
{
    public class UserInfo
    {
        public string MFConString;
        public string WEBADMINConString;
        public string OMConString;
        public string OCConString;
        public string PGWDBConString;

        public UserInfo GetUserDetails(string strUserId)
        {
            return new UserInfo
            {
                MFConString = ConfigurationManager.AppSettings["MFConString"],
                WEBADMINConString = ConfigurationManager.AppSettings["WEBADMINConString"],
                OMConString = ConfigurationManager.AppSettings["OMConString"],
                OCConString = ConfigurationManager.AppSettings["OCConString"],
                PGWDBConString = ConfigurationManager.AppSettings["PGWDBConString"]
            };
        }
    }
}
