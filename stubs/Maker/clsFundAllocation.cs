// Stand-in for the maker's RMSComp.clsFundAllocation (the client fund ledger of the payment
// gateway). Called members only; the ledger itself comes with the order jobs, so until then every
// member throws NotImplementedException.
using System;
using System.Data;

namespace RMSComp
{
    public class clsFundAllocation
    {
        public DataTable UserDetails(string strWAConnString, string strClientId)
        {
            throw new NotImplementedException();
        }

        public double ProductBalance(string strConnString, string strClientId, int iProductCode, string strGroupId)
        {
            throw new NotImplementedException();
        }

        public string UniqueRefrenceNo(string strPGConnString)
        {
            throw new NotImplementedException();
        }

        public string FundAllocation(string strRefNo, string strManagerIP, string strOdinConnString, string strPGConnString,
            string strWAConnString, string strClientId, string strGroupId, string strProductCode1, string strProductCode2,
            double dblAmount, string strFlag, bool bOdinUser, bool bXPlazaEnabled)
        {
            throw new NotImplementedException();
        }

        public string CheckResponse(string strRefNo, string strOdinConnString)
        {
            throw new NotImplementedException();
        }

        public DataTable PGPrioritySettings(string strPGConnString, string strClientId, string strMode, string strGroupId)
        {
            throw new NotImplementedException();
        }
    }
}
