/*
 * Loads one client's bank account and folio details, plus holding mode and reinvest flag for a
 * scheme, from stored procedures into private fields exposed by read-only properties. The
 * four-argument constructor runs the scheme-wise load and the two-argument one runs the folio
 * load, so the properties are filled once the object is built. Both loads share the connection,
 * query and result fields. They log failures instead of throwing, and when no row or an error
 * stops them they leave each field at its previous value, an empty string at first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    public class UserAMCDetails
    {
        private string strClientId = string.Empty;
        private string strRTACode = string.Empty;
        private string strAMCCode = string.Empty;
        private string strSchemeCode = string.Empty;
        private string strBankName = string.Empty;
        private string strBranchName = string.Empty;
        private string strBankCity = string.Empty;
        private string strAccountNo = string.Empty;
        private string strAccountType = string.Empty;
        private string strHoldingMode = string.Empty;
        private string strReinvestFlag = string.Empty;
        private string strFolioNo = string.Empty;
        private string strBankId = string.Empty;
        /// <summary>
        /// Return code set by reference from ExecuteDataSet; each load resets it to zero first so
        /// an earlier failure does not carry over.
        /// </summary>
        private int intRetVal = 0;
        string strErrMsg = "";
        string strQuery = "";

        /// <summary>
        /// Recreated by every load and closed in the finally block of whichever load created it.
        /// </summary>
        DataFetcher df;

        // this variable will be used for binding all the data of user
        DataSet dsUserAMCDetails;

        // Constructor with necessary parameters for
        // fetching the userDetails of specific AMC
        public UserAMCDetails(string strClientId,
              string strAMCCode, string strSchemeCode, string strFolioNo)
        {
            // Trimming dereferences every argument, so a null one throws NullReferenceException
            // here, before any query runs.
            this.strClientId = strClientId.Trim();
            this.strAMCCode = strAMCCode.Trim();
            this.strSchemeCode = strSchemeCode.Trim();
            // The folio passed in is used as a filter and is then overwritten by the sFolioNo
            // column if the first table has a row.
            this.strFolioNo = strFolioNo.Trim();
            LoadUserAMCDetailsSchemeWise();
        }

        /// <summary>
        /// Constructor with necessary parameters for
        /// fetching the userDetails of specific AMC
        /// </summary>
        /// <param name="strClientId">client Id of user</param>
        /// <param name="strAMCCode">amcCode in AMC_Code format for fetching
        /// the Folio_No corresponding to that AMC</param>
        public UserAMCDetails(string strClientId,
                    string strAMCCode)
        {
            this.strClientId = strClientId.Trim();
            this.strAMCCode = strAMCCode.Trim();
            // The scheme code and folio stay empty with this constructor, so a later call to
            // LoadUserAMCDetailsSchemeWise would send empty strings for them.
            LoadUserAMCDetails();
        }

        /// <summary>
        /// Get the folio no corresponding to a specific AMC for specific ClientId
        /// </summary>
        public void LoadUserAMCDetails()
        {
            try
            {
                intRetVal = 0;
                strErrMsg = "";
                strQuery = "";
                dsUserAMCDetails = new DataSet();

                df = new DataFetcher(MFCommonFunctions.MFConnString());
                // Arguments are passed by position as quoted literals with single quotes doubled,
                // so a code ab'c is sent as 'ab''c'.
                strQuery = "Exec stp_GetFolioNo '" + strClientId.Replace("'", "''") + "','" + strAMCCode.Replace("'", "''") + "'";
                dsUserAMCDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                // On a nonzero code the error text is logged and the method returns, and the
                // fields keep what they held before.
                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("userDetails.cs", "stp_GetUserDetails", strErrMsg, "MF");
                    return;
                }
                // Only the first row is read; each column goes through ToString and Trim, so a
                // DBNull value becomes an empty string.
                if (dsUserAMCDetails.Tables[0].Rows.Count > 0)
                {
                    strBankName = dsUserAMCDetails.Tables[0].Rows[0]["sBankName"].ToString().Trim();
                    strBranchName = dsUserAMCDetails.Tables[0].Rows[0]["sBranchName"].ToString().Trim();
                    strBankCity = dsUserAMCDetails.Tables[0].Rows[0]["sBankCity"].ToString().Trim();
                    strAccountNo = dsUserAMCDetails.Tables[0].Rows[0]["sAccountNo"].ToString().Trim();
                    strAccountType = dsUserAMCDetails.Tables[0].Rows[0]["sAccountType"].ToString().Trim();
                    strFolioNo = dsUserAMCDetails.Tables[0].Rows[0]["sFolioNo"].ToString().Trim();
                    strBankId = dsUserAMCDetails.Tables[0].Rows[0]["sBankId"].ToString().Trim();
                }
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("userDetails.cs", "LoadUserDetails", exc.Message, "MF");
            }
            finally
            {
                // Runs after both the early return and a caught exception, so the connection is
                // closed on each path.
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
        }

        /// <summary>
        /// Get the bank, folio, holding mode and reinvest details for a specific scheme,
        /// AMC, folio and ClientId
        /// </summary>
        public void LoadUserAMCDetailsSchemeWise()
        {
            try
            {
                intRetVal = 0;
                strErrMsg = "";
                strQuery = "";
                dsUserAMCDetails = new DataSet();

                df = new DataFetcher(MFCommonFunctions.MFConnString());
                // Parameters go by position in the order scheme, client, AMC, folio, which differs
                // from the folio query above.
                strQuery = "Exec stp_GetUserTransactionDetailsAMCWise '" + strSchemeCode.Replace("'", "''") + "','" + strClientId.Replace("'", "''") + "','" + strAMCCode.Replace("'", "''") + "','" + strFolioNo.Replace("'", "''") + "'";
                dsUserAMCDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                if (intRetVal != 0)
                {
                    LogWriter.WriteLog("userDetails.cs", "stp_GetUserDetails", strErrMsg, "MF");
                    return;
                }
                if (dsUserAMCDetails.Tables[0].Rows.Count > 0)
                {
                    strBankName = dsUserAMCDetails.Tables[0].Rows[0]["sBankName"].ToString().Trim();
                    strBranchName = dsUserAMCDetails.Tables[0].Rows[0]["sBranchName"].ToString().Trim();
                    strBankCity = dsUserAMCDetails.Tables[0].Rows[0]["sBankCity"].ToString().Trim();
                    strAccountNo = dsUserAMCDetails.Tables[0].Rows[0]["sAccountNo"].ToString().Trim();
                    strAccountType = dsUserAMCDetails.Tables[0].Rows[0]["sAccountType"].ToString().Trim();
                    strFolioNo = dsUserAMCDetails.Tables[0].Rows[0]["sFolioNo"].ToString().Trim();
                    strBankId = dsUserAMCDetails.Tables[0].Rows[0]["sBankId"].ToString().Trim();
                }
                // The fourth result table holds the reinvest flag and holding mode, which are read
                // without trimming. If fewer than four tables come back this line throws; the
                // catch logs it, and the bank fields already set above remain.
                if (dsUserAMCDetails.Tables[3].Rows.Count > 0)
                {
                    strReinvestFlag = dsUserAMCDetails.Tables[3].Rows[0]["sReinvestFlag"].ToString();
                    strHoldingMode = dsUserAMCDetails.Tables[3].Rows[0]["sHoldingMode"].ToString();
                }
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("userDetails.cs", "LoadUserDetails", exc.Message, "MF");
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
        }

        /// <summary>
        /// The properties below have no setters and return what the last load stored; calling a
        /// load method again refreshes them using the keys given to the constructor.
        /// </summary>
        public string BankName
        {
            get { return strBankName; }
        }

        public string BranchName
        {
            get { return strBranchName; }
        }

        public string BankCity
        {
            get { return strBankCity; }
        }

        public string AccountNo
        {
            get { return strAccountNo; }
        }

        public string AccountType
        {
            get { return strAccountType; }
        }

        public string HoldingMode
        {
            get { return strHoldingMode; }

        }

        public string ReinvestFlag
        {
            get { return strReinvestFlag; }

        }

        public string FolioNo
        {
            get { return strFolioNo; }
        }

        public string BankId
        {
            get { return strBankId; }
        }

    }
}
