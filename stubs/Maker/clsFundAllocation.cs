// Stand-in for the maker's RMSComp.clsFundAllocation (the client fund ledger of the payment
// gateway). Called members only: it keeps the ledger in the database whose connection string it
// is given, through procedures of its own (db/45-ledger.sql). Balances are in paise, the amounts
// given to FundAllocation in rupees (negative = debit).
using System;
using System.Data;
using System.Data.SqlClient;

namespace RMSComp
{
    public class clsFundAllocation
    {
        /// <summary>Runs "exec strProcedure @p0, …" with the values as parameters; gives its first result set.</summary>
        private static DataTable Run(string strConnString, string strProcedure, params object[] arrValues)
        {
            using (SqlConnection objConnection = new SqlConnection(strConnString))
            using (SqlCommand objCommand = new SqlCommand("exec " + strProcedure, objConnection))
            {
                for (int i = 0; i < arrValues.Length; i++)
                {
                    objCommand.CommandText += (i == 0 ? " @p" : ", @p") + i;
                    objCommand.Parameters.AddWithValue("@p" + i, arrValues[i]);
                }
                DataTable dtResult = new DataTable();
                new SqlDataAdapter(objCommand).Fill(dtResult);
                return dtResult;
            }
        }

        /// <summary>The client's ledger user row: sGroupId, sManagerIP (no row for an unknown client).</summary>
        public DataTable UserDetails(string strWAConnString, string strClientId)
        {
            return Run(strWAConnString, "stp_RMSGetUserDetails", strClientId);
        }

        /// <summary>The sum in paise of the client's allocation lines of the product.</summary>
        public double ProductBalance(string strConnString, string strClientId, int iProductCode, string strGroupId)
        {
            return Convert.ToDouble(Run(strConnString, "stp_RMSGetProductBalance", strClientId, iProductCode).Rows[0]["nBalance"]);
        }

        /// <summary>A new reference from the ledger's number series (module 12).</summary>
        public string UniqueRefrenceNo(string strPGConnString)
        {
            return Run(strPGConnString, "stp_GetUniqueID", 12).Rows[0][0].ToString();
        }

        /// <summary>
        /// Books dblAmount rupees on the product under strRefNo (in the ODIN database for ODIN users)
        /// and answers "Y", or "N" without booking when a debit exceeds the product's balance.
        /// </summary>
        public string FundAllocation(string strRefNo, string strManagerIP, string strOdinConnString, string strPGConnString,
            string strWAConnString, string strClientId, string strGroupId, string strProductCode1, string strProductCode2,
            double dblAmount, string strFlag, bool bOdinUser, bool bXPlazaEnabled)
        {
            return Run(bOdinUser ? strOdinConnString : strPGConnString, "stp_RMSFundAllocation", Convert.ToInt32(strProductCode1),
                strClientId, dblAmount * 100, strRefNo, strFlag, strGroupId).Rows[0]["sResponse"].ToString();
        }

        /// <summary>"Y" when a TRADE allocation is booked under strRefNo, else "N".</summary>
        public string CheckResponse(string strRefNo, string strOdinConnString)
        {
            return Run(strOdinConnString, "stp_RMSCheckResponse", strRefNo).Rows[0]["sResponse"].ToString();
        }

        /// <summary>The client's products (nProductCode) in priority order.</summary>
        public DataTable PGPrioritySettings(string strPGConnString, string strClientId, string strMode, string strGroupId)
        {
            return Run(strPGConnString, "stp_RMSGetPrioritySettings", strClientId);
        }
    }
}
