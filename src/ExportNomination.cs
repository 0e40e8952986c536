/*
 * Exports nominations for one AMC into an Excel sheet through the Jet OLE DB provider and marks
 * each exported nomination in the MF database. ExportNominations first loads the users mapped to
 * the admin, then runs stp_GetNominationForExport for the AMC code; if either result is empty, the
 * call returns false and puts a message in ErrorMessage. It then creates a sheet named by
 * strExcelFileName in the workbook at strExcelFilePath. For each nomination whose sUserId matches
 * a mapped user, it inserts one row and calls stp_UpdateExportNomination for it. QuoteSheetName
 * gives the bracketed sheet name for both the create and the insert statements.
 */
namespace MFComp 
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using GenericDBManipulation;
    public class ExportNomination
    {
        /// <summary>
        /// The same field holds the fetcher for the nomination fetch and is then replaced for each
        /// status update; each use is closed in its own finally once the call returns.
        /// </summary>
        private GenericDBManipulation.DataFetcher dfMF;
        /// <summary>
        /// Rows returned by the export procedure; each row needs sUserId, nUnitId, sFolioNo,
        /// sSchemeCode, sBrokerCode, guardian, relation and date columns for the loop below.
        /// </summary>
        private DataTable dtNomination;
        /// <summary>
        /// Users mapped to the admin, used only as a filter on the nomination rows by sUserId.
        /// </summary>
        private DataTable dtUserDetails;
        /// <summary>
        /// Receives error text from DataFetcher by ref and goes only to the log, while callers read
        /// strErrMessage through ErrorMessage.
        /// </summary>
        private string strErrorMessage = string.Empty;
        private string strQuery = string.Empty;
        private string strErrMessage = string.Empty;
        /// <summary>
        /// Status set by DataFetcher by ref; non-zero after the fetch ends the export, but after a
        /// status update it is only logged.
        /// </summary>
        private int intRetVal = 0;
        /// <summary>
        /// Holds the reason for a false result only in the two empty-data cases; strErrMessage is
        /// never reset, so after a logged failure it still holds whatever an earlier call left.
        /// </summary>
        public string ErrorMessage 
        {
            get
            {
                return strErrMessage;
            }
        }
        /// <summary>
        /// The Excel connection and command are created before the try, so the outer finally closes
        /// and disposes them on every path, including the early returns before the connection is
        /// opened.
        /// </summary>
        public bool ExportNominations(string strAMCCode, string strAdminId, string strExcelFilePath, string strExcelFileName )
        {
            OleDbConnection objCon = new OleDbConnection();
            OleDbCommand objCmd = new OleDbCommand();        
            try
            {
                // The shared fields are reset so values left by an earlier call on this instance
                // do not carry into this one.
                intRetVal = 0;
                strErrorMessage = string.Empty;
                strQuery = string.Empty;
                string strFilePath;
                string strMapAdminId;
                try
                {
                    dtUserDetails = new DataTable();
                    // If the mapping lookup throws, the error is logged and the method returns
                    // false without setting ErrorMessage, unlike the empty case below.
                    dtUserDetails = MFCommonFunctions.GetMappedUserList(strAdminId);
                    if (dtUserDetails.Rows.Count == 0)
                    {
                        strErrMessage = "No Records found.Users not mapped to this Admin.";
                        return false;
                    }
                }
                catch (Exception e)
                {
                    MFComp.Component.LogWriter.WriteLog(
                            "MFComp/ExportNominations.cs",
                            "ExportNominations/GetAllMappedUsers",
                            e.Message,
                            "MF");
                    return false;
                }

                //** Retrieving data for Export Nomination.**//
                dfMF = new DataFetcher(MFCommonFunctions.MFConnString());
                dtNomination = new DataTable();
                // Single quotes in the AMC code are doubled so the code stays one string literal
                // in the Exec text, and a null code becomes an empty literal.
                strQuery = "Exec stp_GetNominationForExport '" + (strAMCCode ?? string.Empty).Replace("'", "''") + "'";
                try
                {
                    dtNomination = dfMF.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage, 0);
                }
                finally
                {
                    // The fetch connection is closed before the result is checked, so it is
                    // released even when ExecuteTable throws.
                    if ((dfMF != null) && (dfMF.IsConnected))
                        dfMF.CloseConnection();
                }
                if (intRetVal != 0)
                {
                    MFComp.Component.LogWriter.WriteLog("ExportNominations.cs", "ExportNomination", strErrorMessage, "MF");
                    return false;
                }
                if (dtNomination.Rows.Count == 0)
                {
                    strErrMessage = "No Records found.";
                    return false;
                }

                //Opening CONOLEDB
                 // Writing values to excelfile.

                string connection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strExcelFilePath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
                objCon.ConnectionString = connection;
                objCon.Open();

                // These two AMC codes return false after the Excel connection has been opened; the
                // finally below closes it.
                if (strAMCCode == "FRANKLIN")
                {
                    return false;                    
                }
                else if (strAMCCode == "KARVY")
                {
                    return false;                    
                }
             
                string strSql = string.Empty;
                // Create Table
               
                strSql = "Create Table " + QuoteSheetName(strExcelFileName) + " (AMC_CODE char(30),USER_CODE char(10),USER_TRANS_NO char(10),BROKER_CODE char(20),FOLIO_NO char(15),CHECK_NO char(5),TRANS_TYPE char(7),FIRST_NAME char(20),MIDDLE_NAME char(35),LAST_NAME char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),STATE char(2),COUNTRY char(40),PINCODE char(20),PHONE_RES char(35),PHONE_OFF char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(100),PAN_NO char(10),DIV_PAYMENT_MECH char(7),PAYMENT_MECHANISM char(7),SCHEME_CODE char(5),ALL_PLANS char(1),HOLDING_NATURE char(2),REMARKS char(250),REINVEST_TAG char(1),BANK_NAME char(75),BR_NAME char(50),BANK_CITY char(50),ECS_NO char(9),ACCT_NO char(40),ACC_TYPE char(5),NOM_RELATION char(20),NOM_DOB char(20),NOM_DATE char(20),NOM_GUARDIAN char(20),INVESTOR_TAX_STATUS char(5))";
                                
                objCmd.CommandText = strSql;
                objCmd.Connection = objCon;
                // The sheet must be created before any insert. Any error here goes to the outer
                // catch, which logs it and returns false.
                objCmd.ExecuteNonQuery();
                
                // The nested loops keep only nominations whose sUserId matches a mapped user. With
                // N nominations and M users they make N×M comparisons, and a user id listed twice
                // in dtUserDetails exports the same nomination twice.
                if (dtNomination.Rows.Count > 0)
		        {
			        for(int i=0;i<dtNomination.Rows.Count; i++)
			        {
				        for (int j=0; j<dtUserDetails.Rows.Count; ++j)
				        {
					        if (dtNomination.Rows[i]["sUserId"].ToString()==dtUserDetails.Rows[j]["sUserId"].ToString())
					        {
                                // The first and last names come from UserDetails, loaded per
                                // matched row by user id; the nomination row supplies the
                                // guardian, relation, broker and dates.
                                UserDetails objUser = new UserDetails(dtNomination.Rows[i]["sUserId"].ToString(), "");

                                                
                                string strCreateDate = string.Empty;
						        string strDOBDate = string.Empty;
                                string strfirstname = string.Empty;
						        string strlastname = string.Empty;
						        string strgardianfirstname = string.Empty;
						        string strgardianlastname = string.Empty;
						        string strrelation = string.Empty;
                                string strbrokercode = string.Empty;
                                string strunitid = string.Empty;
						        // The AMC's own code goes into the row; strAMCCode keeps the code
						        // passed in, so every row looks up the same AMC.
						        string strAMCAMCCode = MFCommonFunctions.GetAMCAMCCode(strAMCCode.Trim());
                                strunitid = dtNomination.Rows[i]["nUnitId"].ToString().Trim();
						        strfirstname=Utils.ReplaceApostrophe(objUser.SoloAppFName);
						        strlastname=Utils.ReplaceApostrophe(objUser.SoloAppLName);
						        strgardianfirstname=Utils.ReplaceApostrophe(dtNomination.Rows[i]["sGuardianFirstName"].ToString());
						        strgardianlastname=Utils.ReplaceApostrophe(dtNomination.Rows[i]["sGuardianLastName"].ToString());
						        strrelation=Utils.ReplaceApostrophe(dtNomination.Rows[i]["sRelation"].ToString());
						        strbrokercode=Utils.ReplaceApostrophe(dtNomination.Rows[i]["sBrokerCode"].ToString());
                                strCreateDate= dtNomination.Rows[i]["dtNominationDate"].ToString();
                                strDOBDate = dtNomination.Rows[i]["dtDOB"].ToString();
						        // Dates are normalized first and then written as MM/dd/yyyy; a
						        // value that is blank after normalizing is written as an empty
						        // cell instead of being parsed.
						        strCreateDate = Utils.ConvertToNormalDate(strCreateDate);
						        strDOBDate = Utils.ConvertToNormalDate(strDOBDate);
                                if (!string.IsNullOrEmpty(strCreateDate.Trim()))  strCreateDate=Utils.ConvertToDateTime(strCreateDate).ToString("MM/dd/yyyy");
                                if (!string.IsNullOrEmpty(strDOBDate.Trim()))  strDOBDate =Utils.ConvertToDateTime(strDOBDate).ToString("MM/dd/yyyy"); 


						        // Values already passed through ReplaceApostrophe go in as they
						        // are, and the others have single quotes doubled here. The
						        // guardian cell joins first and last name with one space, so two
						        // empty names give a single space.
						        strSql = "INSERT INTO " + QuoteSheetName(strExcelFileName) + "(AMC_CODE,USER_CODE,TRANS_TYPE,BROKER_CODE,FOLIO_NO,SCHEME_CODE,FIRST_NAME,LAST_NAME,NOM_RELATION,NOM_DOB,NOM_DATE,NOM_GUARDIAN) Values('" + (strAMCAMCCode ?? string.Empty).Replace("'", "''") + "','" + dtNomination.Rows[i]["sUserId"].ToString().Replace("'", "''") + "'," + "'NOM','" + strbrokercode + "','" + dtNomination.Rows[i]["sFolioNo"].ToString().Replace("'", "''") + "','" +  dtNomination.Rows[i]["sSchemeCode"].ToString().Replace("'", "''") + "'," + "'" + strfirstname + "','" + strlastname + "'," + "'" + strrelation + "','" + strDOBDate + "'," + "'" + strCreateDate + "','" + strgardianfirstname +" " + strgardianlastname  + "')";
						        objCmd.CommandText = strSql;
                                objCmd.Connection = objCon;
                                objCmd.ExecuteNonQuery();
						        
						        //** Update status for Nominaion Table**//
						    
                                intRetVal = 0;
                                strErrorMessage = "";
                                strQuery = "";
                                int intRowEff;
                                // A new DataFetcher is made for each row's status update and
                                // closed in the finally below.
                                dfMF = new DataFetcher(MFCommonFunctions.MFConnString());
                                // Each nomination is marked by unit id and user id right after its
                                // sheet row is written.
                                this.strQuery = "exec stp_UpdateExportNomination '" + strunitid.Replace("'", "''") + "','" + dtNomination.Rows[i]["sUserId"].ToString().Replace("'", "''") + "'";

                                try
                                {
                                    intRowEff = dfMF.ExecuteQuery(strQuery, ref intRetVal, ref strErrorMessage);
                                }

                                finally
                                {
                                    if ((dfMF != null) && (dfMF.IsConnected))
                                        dfMF.CloseConnection();
                                }
                                // A failed update is only logged and the loop goes on, so the row
                                // stays in the sheet and the method can still return true.
                                if (intRetVal != 0)
                                {
                                    MFComp.Component.LogWriter.WriteLog("ExportNomination.cs", "Update Export Dividend Modify", strErrorMessage, "MF");
                                    
                                }

                            }
					    }
			        }
			        
		        }
             objCon.Close();
                objCmd.Dispose();
                objCon.Close();
                objCmd.Dispose();
             	// True is also returned when no nomination matched a mapped user, which leaves a
             	// sheet that holds only the header row.
             	return true;
                }
            catch (Exception e)
            {
                // Any exception, including one from the Excel provider, is logged with its full
                // text and gives false without setting ErrorMessage.
                MFComp.Component.LogWriter.WriteLog("ExportNomination.cs", "ExportNominations()", e.ToString(), "MF");
                return false;
            }
            finally
            {
                objCon.Close();
                objCmd.Dispose();
            }
        }

        /// <summary>
        /// Wraps the name in brackets and doubles each closing bracket so the name stays one
        /// identifier; for example Nom]1 becomes [Nom]]1], and null becomes [].
        /// </summary>
        private static string QuoteSheetName(string strName)
        {
            return "[" + (strName ?? string.Empty).Replace("]", "]]") + "]";
        }

    }

}
