/*
 * Builds one placed transaction's details from stored procedures and exposes them as properties,
 * keyed by its sequence number. Either constructor stores the number and calls
 * LoadTransactionDetails, which reads the base row and then derives UnitHoldings and
 * HoldingsValue. The two-argument constructor then runs one mode loader that overwrites Amount and
 * adds schedule or switch-in fields. Each loader builds an Exec string with single quotes doubled,
 * runs it on a new DataFetcher, closes the connection in a finally block and reads only the first
 * row. Error codes and exceptions are logged rather than thrown, so the object can be left partly
 * filled. Several setters turn long labels into short codes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MFComp.Component;
using GenericDBManipulation;

namespace MFComp
{
	/// <summary>
	/// The setters for the sub type, reinvest flags, hold nature and STP-in type accept either a
	/// long label or its short code, and the getters return the code, so a value read back may
	/// differ from the one assigned.
	/// </summary>
	public class TransactionDetails
	{
		public string TransactionSeqNo
		{
			get
			{
				return strTransactionSeqNo;
			}
			set
			{
				strTransactionSeqNo = value;
			}
		}

		public string PGRefNo
		{
			get
			{
				return strPGRefNo;
			}
			set
			{
				strPGRefNo = value;
			}
		}

		public string SchemeCode
		{
			get
			{
				return strSchemeCode;
			}
			set
			{
				strSchemeCode = value;
			}
		}

		public string AMCCode
		{
			get
			{
				return strAMCCode;
			}
			set
			{
				strAMCCode = value;
			}
		}

		public char CloseAccount
		{
			get
			{
				return chCloseAccount;
			}
			set
			{
				chCloseAccount = value;
			}
		}

		public string ClientId
		{
			get
			{
				return strClientId;
			}
			set
			{
				strClientId = value;
			}
		}
        public string AdminId
        {
            get
            {
                return strAdminId;
            }
            set
            {
                strAdminId = value;
            }
        }
		public string FolioNo
		{
			get
			{
				return strFolioNo;
			}
			set
			{
				strFolioNo = value;
			}
		}

		public string TransactionType
		{
			get
			{
				return strTransactionType;
			}
			set
			{
				strTransactionType = value;
			}
		}

		/// <summary>
		/// Purchase, Redeem, Switch and Normal become "Normal", and SIP, SWP, STP and S become "S".
		/// Any other value, including null or a padded string, is ignored and the earlier code
		/// stays. This differs from the reinvest setters, which clear the field to empty.
		/// </summary>
		public string SubTransactionType
		{
			get
			{
				return strSubTransactionType;
			}
			set
			{
				if (value == "Purchase" || value == "Redeem" || value == "Switch")
				{
					strSubTransactionType = "Normal";
				}
				else if (value == "SIP" || value == "SWP" || value == "STP")
				{
					strSubTransactionType = "S";
				}
				else if (value == "Normal")
				{
					strSubTransactionType = "Normal";
				}
				else if (value == "S")
				{
					strSubTransactionType = "S";
				}
			}
		}

		/// <summary>
		/// Holds nAmount after the base load, but holds nInstallmentAmount after a SIP, SWP or STP
		/// load replaces it.
		/// </summary>
		public double Amount
		{
			get
			{

				return dblAmount;
			}
			set
			{
				dblAmount = value;
			}
		}

		public double Units
		{
			get
			{

				return dblUnits;
			}
			set
			{
				dblUnits = value;
			}
		}
		public double ModifiedUnits
		{
			get
			{

				return dblModifiedUnits;
			}
			set
			{
				dblModifiedUnits = value;
			}
		}

		public double Price
		{
			get
			{
				return dblPrice;
			}
			set
			{
				dblPrice = value;
			}
		}

		public double NAV
		{
			get
			{
				return dblNAV;
			}
			set
			{
				dblNAV = value;
			}
		}

		/// <summary>
		/// LoadTransactionDetails sets this to the fetched holdings plus this order's units for
		/// transaction types other than P and SIP.
		/// </summary>
		public double UnitHoldings
		{
			get
			{
				return dblUnitHoldings;
			}
			set
			{
				dblUnitHoldings = value;
			}
		}

		public double HoldingsValue
		{
			get
			{
				return dblHoldingsValue;
			}
			set
			{
				dblHoldingsValue = value;
			}
		}

		public string ReinvestFlag
		{
			get
			{
				return strReinvestFlag;
			}
			set
			{
				// REINVESTMENT or Y gives "Y", DIVIDEND or N gives "N", and GROWTH, BONUS or Z
				// gives "Z". The comparisons are exact and case-sensitive, so "growth", a padded
				// value or any other text clears the flag to an empty string.
				if (value == "REINVESTMENT" || value == "Y")
				{
					strReinvestFlag = "Y";
				}
				else if (value == "DIVIDEND" || value == "N")
				{
					strReinvestFlag = "N";;
				}
				else if (value == "GROWTH" || value == "BONUS" || value == "Z")
				{
					strReinvestFlag = "Z";;
				}
				else
				{
					strReinvestFlag = "";
				}
			}
		}

        public string HoldNature
        {
            get
            {
                return strHoldNature;
            }
            set
            {
                // Single, Joint and Anyone become SI, JO and AS. Any other value, such as a code
                // already read from the database, is stored unchanged, so assigning "JO" keeps
                // "JO".
                switch (value)
                {
                    case "Single" :
                        strHoldNature = "SI";
                        break;
                    case "Joint":
                        strHoldNature = "JO";
                        break;
                    case "Anyone":
                        strHoldNature = "AS";
                        break;
                    default:
                        strHoldNature = value;
                        break;
                }
            }
		}

		public string FirstApplicantId
		{
			get
			{
				return strFirstApplicantId;
			}
			set
			{
				strFirstApplicantId = value;
			}
		}

		public string BrokerCode
		{
			get
			{
				return strBrokerCode;
			}
			set
			{
				strBrokerCode = value;
			}
		}

		public string SecondApplicantId
		{
			get
			{
				return strSecondApplicantId;
			}
			set
			{
				strSecondApplicantId = value;
			}
		}

		public string ThirdApplicantId
		{
			get
			{
				return strThirdApplicantId;
			}
			set
			{
				strThirdApplicantId = value;
			}
		}

		public string ModifiedBy
		{
			get
			{
				return strModifiedBy;
			}
			set
			{
				strModifiedBy = value;
			}
		}

		public DateTime ModifiedTime
		{
			get
			{
				return nModifiedTime;
			}
			set
			{
				nModifiedTime = value;
			}
		}
		public string Frequency
		{
			get
			{
				return strFrequency;
			}
			set
			{
				strFrequency = value;
			}
		}
		public string Option
		{
			get
			{
				return strOption;
			}
			set
			{
				strOption = value;
			}
		}

		public int EnrolmentPeriod
		{
			get
			{
				return intEnrolmentPeriod;
			}
			set
			{
				intEnrolmentPeriod = value;
			}
		}

		public string StartingDate
		{
			get
			{
				return strStartingDate;
			}
			set
			{
				strStartingDate = value;
			}
		}

		public string BankId
		{
			get
			{
				return strBankId;
			}
			set
			{
				strBankId = value;
			}
		}

		public string BankName
		{
			get
			{
				return strBankName;
			}
			set
			{
				strBankName = value;
			}
		}
		public string BranchName
		{
			get
			{
				return strBranchName;
			}
			set
			{
				strBranchName = value;
			}
		}
		public string BankCity
		{
			get
			{
				return strBankCity;
			}
			set
			{
				strBankCity = value;
			}
		}
		public string AccountNo
		{
			get
			{
				return strAccountNo;
			}
			set
			{
				strAccountNo = value;
			}
		}
		public string AccountType
		{
			get
			{
				return strAccountType;
			}
			set
			{
				strAccountType = value;
			}
		}
        public string STPInSchemeCode
        {
            get
            {
                return strSTPInSchemeCode;
            }
            set
            {
                strSTPInSchemeCode = value;
            }
        }
        public string STPInTransactionType
        {
            get
            {
                return strSTPInTransactionType;
            }
            set
            {
                // Accepts TransferIn or TransferOut, or their codes TI or TO. With no default
                // case, any other value leaves the previous code in place.
                switch (value)
                {
                    case "TransferIn":
                        strSTPInTransactionType = "TI";
                        break;
                    case "TransferOut":
                        strSTPInTransactionType = "TO";
                        break;
                    case "TI":
                        strSTPInTransactionType = "TI";
                        break;
                    case "TO":
                        strSTPInTransactionType = "TO";
                        break;
                }

            }
        }
        public string STPInReinvestFlag
        {
            get
            {
                return strSTPInReinvestFlag;
            }
            set
            {
                // Uses the same mapping as ReinvestFlag, kept apart for the STP-in side; an
                // unmatched value clears this flag to empty.
                if (value == "REINVESTMENT" || value == "Y")
                {
                    strSTPInReinvestFlag = "Y";
                }
                else if (value == "DIVIDEND" || value == "N")
                {
                    strSTPInReinvestFlag = "N"; ;
                }
                else if (value == "GROWTH" || value == "BONUS" || value == "Z")
                {
                    strSTPInReinvestFlag = "Z"; ;
                }
                else
                {
                    strSTPInReinvestFlag = "";
                }
            }
        }
        public string SwitchInSchemeCode
        {
            get
            {
                return strSwitchInSchemeCode;
            }
            set
            {
                strSwitchInSchemeCode = value;
            }
        }
        public string SwitchInTransactionSeqNo
        {
            get
            {
                return strSwitchInTransactionSeqNo;
            }
            set
            {
                strSwitchInTransactionSeqNo = value;
            }
        }
        public string SwitchInReinvestFlag
        {
            get
            {
                return strSwitchInReinvestFlag;
            }
            set
            {
                // GetSwitchTransactionDetails assigns through this setter, so the raw database
                // value is normalized here, and an unknown value becomes empty.
                if (value == "REINVESTMENT" || value == "Y")
                {
                    strSwitchInReinvestFlag = "Y";
                }
                else if (value == "DIVIDEND" || value == "N")
                {
                    strSwitchInReinvestFlag = "N"; ;
                }
                else if (value == "GROWTH" || value == "BONUS" || value == "Z")
                {
                    strSwitchInReinvestFlag = "Z"; ;
                }
                else
                {
                    strSwitchInReinvestFlag = "";
                }
            }
        }

		public string AMCUserCode
		{
			get
			{
				return strAMCUserCode;
			}
			set
			{
				strAMCUserCode = value;
			}
		}

		/// <summary>
		/// String fields start as empty strings, so getters return "" rather than null when no row
		/// is loaded or a query fails.
		/// </summary>
		private string strTransactionSeqNo = string.Empty;
		private string strPGRefNo = string.Empty;
        private string strSchemeCode = string.Empty;
		private string strAMCCode = string.Empty;
		private string strClientId = string.Empty;
		private string strFolioNo = string.Empty;
		private string strTransactionType = string.Empty;
		private string strReinvestFlag = string.Empty;
		private string strHoldNature = string.Empty;
		private string strModifiedBy = string.Empty;
        private string strAdminId = string.Empty;
		private string strSubTransactionType = string.Empty;
		private string strStartingDate = string.Empty;
		/// <summary>
		/// A space marks an unset close flag. LoadTransactionDetails writes this field directly,
		/// bypassing the property.
		/// </summary>
		private char chCloseAccount = ' ';
		private double dblAmount = 0.0;
		private double dblUnits = 0.0;
		private double dblPrice = 0.0;
		private double dblNAV = 0.0;
		private double dblUnitHoldings = 0.0;
		private double dblHoldingsValue = 0.0;
		/// <summary>
		/// Set only by LoadTransactionDetails when this order's units are added to the holdings;
		/// otherwise it stays 0.
		/// </summary>
		private double dblModifiedUnits = 0.0;
		private string strBrokerCode = string.Empty;
		private string strFirstApplicantId = string.Empty;
		private string strSecondApplicantId = string.Empty;
		private string strThirdApplicantId = string.Empty;
		/// <summary>
		/// Holds the installment number after the last one read, so a loaded value of 5 leaves 6
		/// here. It stays 1 when no systematic loader finds a row.
		/// </summary>
		protected int intInstallmentId = 1;
		private string strBankName = string.Empty;
		private string strBranchName = string.Empty;
		private string strBankCity = string.Empty;
		private string strAccountNo = string.Empty;
		private string strAccountType = string.Empty;
        private string strBankId = string.Empty;
        private string strAMCUserCode = string.Empty;
        private string strSTPInSchemeCode = string.Empty;
        private string strSTPInReinvestFlag = string.Empty;
        private string strSTPInTransactionType = string.Empty;
        private string strSwitchInSchemeCode = string.Empty;
        private string strSwitchInReinvestFlag = string.Empty;
        private string strSwitchInTransactionSeqNo = string.Empty;

        /// <summary>
        /// Unlike the fields above, these have no initializer. Frequency and Option are null, and
        /// EnrolmentPeriod is 0, until a systematic loader fills them. None of the loaders here
        /// sets ModifiedTime, so it keeps default(DateTime).
        /// </summary>
        string strFrequency;
        string strOption;
        int intEnrolmentPeriod;
        DateTime nModifiedTime;
		string strQry = string.Empty;
		string strErrorMessage = string.Empty;

		/// <summary>
		/// The number is stored before loading, so TransactionSeqNo is set even when the load fails
		/// and is only logged.
		/// </summary>
		public TransactionDetails(string strTransactionNo)
		{
			strTransactionSeqNo = strTransactionNo;
			LoadTransactionDetails(strTransactionNo);
		}

		/// <summary>
		/// Runs the base load first, then one mode loader: 1 for SIP, 2 for SWP, 3 for STP and 4
		/// for Switch; any other mode gives only the base load. The systematic loaders replace
		/// Amount with the installment amount. UnitHoldings and HoldingsValue were already computed
		/// from the base Amount and are not recomputed.
		/// </summary>
		public TransactionDetails(string strTransactionNo,int intMode)
		{
			strTransactionSeqNo = strTransactionNo;
			LoadTransactionDetails(strTransactionNo);
			if(intMode == 1)
				GetSIPTransactionDetails(strTransactionNo,intMode);
			else if(intMode == 2)
				GetSWPTransactionDetails(strTransactionNo,intMode);
			else if(intMode == 3)
				GetSTPTransactionDetails(strTransactionNo,intMode);
			else if(intMode == 4)
				GetSwitchTransactionDetails(strTransactionNo,intMode);
		}
		//Load the Transaction Details
		public void LoadTransactionDetails(string strTransactionSeqNo)
		{
			// Reads one row from stp_GetPlacedTransactionDetails into the properties, then derives
			// the holdings. The parameter hides the field of the same name, so a call with another
			// number loads that transaction but leaves TransactionSeqNo unchanged. A null number
			// throws inside Trim and is caught below.
			try
			{
				string strQry;
				string strErrorMessage="";
				int intError=0;

				// A new fetcher is made for each call, and the finally block closes its connection
				// whether ExecuteTable returns or throws.
				DataFetcher fetcher = new DataFetcher(MFCommonFunctions.MFConnString());

				// Single quotes are doubled so the number stays one string literal in the Exec
				// text; for example, 12'3 becomes '12''3'.
				strQry="Exec stp_GetPlacedTransactionDetails '" + strTransactionSeqNo.Trim().Replace("'", "''") + "' ";
				DataTable tblResults=new DataTable() ;
				try	{ tblResults = fetcher.ExecuteTable(strQry,ref intError,ref strErrorMessage,0); }
				finally {if (fetcher != null && fetcher.IsConnected) fetcher.CloseConnection(); }

				// A nonzero error code is logged and the properties keep their prior values; an
				// empty result leaves them unchanged without any log entry.
				if (intError !=0)
					LogWriter.WriteLog("TransactionDetails.cs", "stp_GetPlacedTransactionDetails" , strErrorMessage,"MF");
				else
				{
					if(tblResults.Rows.Count>0)
					{
						// Only the first row is used. Values are trimmed, and those assigned
						// through coded properties are normalized by their setters.
						PGRefNo=tblResults.Rows[0]["nPGRefNo"].ToString().Trim();
						SchemeCode=tblResults.Rows[0]["sSchemeCode"].ToString().Trim();
						AMCCode=tblResults.Rows[0]["sAMCCode"].ToString().Trim();
						ClientId=tblResults.Rows[0]["sUserId"].ToString().Trim();
						BrokerCode=tblResults.Rows[0]["sBrokerCode"].ToString().Trim();
						AMCUserCode=tblResults.Rows[0]["sAMCUserCode"].ToString().Trim();
						FolioNo=tblResults.Rows[0]["sFolioNo"].ToString().Trim();
						TransactionType=tblResults.Rows[0]["sTransactionType"].ToString().Trim();
						SubTransactionType=tblResults.Rows[0]["sSubTransactionType"].ToString().Trim();
						ReinvestFlag=tblResults.Rows[0]["nReinvestFlag"].ToString().Trim();
						HoldNature=tblResults.Rows[0]["nHoldNature"].ToString().Trim();
						FirstApplicantId=tblResults.Rows[0]["sFirstApplicantId"].ToString().Trim();
						SecondApplicantId=tblResults.Rows[0]["sSecondApplicantId"].ToString().Trim();
						ThirdApplicantId=tblResults.Rows[0]["sThirdApplicantId"].ToString().Trim();
						// Convert.ToChar throws unless the text is exactly one character. So an
						// empty column (DBNull gives empty text) or a padded value jumps to the
						// catch, leaving every later property, including the amounts and holdings,
						// unset.
						chCloseAccount=Convert.ToChar(tblResults.Rows[0]["sCloseAccount"].ToString());
						AccountNo=tblResults.Rows[0]["sAccountNo"].ToString().Trim();
						AccountType=tblResults.Rows[0]["sAccountType"].ToString().Trim();
						BankCity=tblResults.Rows[0]["sBankCity"].ToString().Trim();
						BankName=tblResults.Rows[0]["sBankName"].ToString().Trim();
						BranchName=tblResults.Rows[0]["sBranchName"].ToString().Trim();
						BankId=tblResults.Rows[0]["sBankId"].ToString().Trim();
						Amount=Convert.ToDouble(tblResults.Rows[0]["nAmount"].ToString());
						Units=Convert.ToDouble(tblResults.Rows[0]["nUnits"].ToString());
						Price=Convert.ToDouble(tblResults.Rows[0]["nPrice"].ToString());
						NAV=Convert.ToDouble(tblResults.Rows[0]["sNAV"].ToString());
						// These locals hide the fields of the same names, and their results reach
						// the fields only through the property assignments at the end.
						double dblUnitHoldings = 0.0;
						double dblHoldingsValue = 0.0;

                        // A negative NAV is stored as 0, which makes HoldingsValue 0.
                        if (NAV < 0) 
                            NAV = 0;
						// Starts from whatever GetUserUnitHoldings returns for this scheme, client
						// and folio.
						dblUnitHoldings =  MFCommonFunctions.GetUserUnitHoldings(SchemeCode , ClientId , FolioNo);
						// For types other than "P" and "SIP", this order's units are added to the
						// holdings. For those two types the fetched holdings are used unchanged
						// and ModifiedUnits stays 0. The check reads the field just set through
						// TransactionType.
						if(strTransactionType != "P" && strTransactionType !="SIP")
						{
							// With the close flag set to 'Y', Units is added as it stands, even
							// when it is zero.
							if(chCloseAccount == 'Y')
							{
								dblUnitHoldings = dblUnitHoldings +  Units;
								dblModifiedUnits = Units;
							}
							else
							{
								// With no close flag, a positive unit count wins over the amount;
								// when both are zero or less, or the price is not set, the holdings
								// stay unchanged and the modified units keep their earlier value.
								if(Units > 0)
								{
									dblUnitHoldings = dblUnitHoldings +  Units;
									dblModifiedUnits = Units;
								}
								else if(Amount > 0 && Price > 0)
								{
                                    // Amount-only order with a price: units are estimated from the
                                    // order price, rounded to 4 places. Example: 1000 / 37.5 =
                                    // 26.6667 units.
                                    dblModifiedUnits = System.Math.Round(Convert.ToDouble(Amount) / Convert.ToDouble(Price), 4);
									dblUnitHoldings = dblUnitHoldings + dblModifiedUnits;
                                }
							}
						}
                        // Example: holdings of 100 plus 26.6667 estimated units at a NAV of 40
                        // gives 126.6667 × 40 = 5066.668, which rounds to 5066.67.
                        dblHoldingsValue = System.Math.Round((NAV * dblUnitHoldings),2);
						this.UnitHoldings=dblUnitHoldings ;
						HoldingsValue=dblHoldingsValue;  
					}
				}
			}
			catch(Exception e)
			{
				// Any exception is logged with its message only, and the object keeps whatever was
				// assigned before the failure.
				LogWriter.WriteLog("TransactionDetails.cs","LoadTransactionDetails()" , e.Message.ToString() ,"MF");
			}
		}
		/// <summary>
		/// Reads the mode 2 schedule from stp_GetSystematicTransactionDetails. It sets Option as
		/// well as every field the SIP loader sets.
		/// </summary>
		private void GetSWPTransactionDetails(string strTransactionNo,int intMode)
		{
			try
			{
				string strQry;
				string strErrorMessage="";
				int intError=0;

				DataFetcher fetcher = new DataFetcher(MFCommonFunctions.MFConnString());

				// The mode is appended unquoted, as an integer second argument after the quoted
				// number.
				strQry="Exec stp_GetSystematicTransactionDetails '" + strTransactionNo.Trim().Replace("'", "''") + "',"+ intMode+"";
				DataTable tblResults=new DataTable() ;
				try	{ tblResults = fetcher.ExecuteTable(strQry,ref intError,ref strErrorMessage,0); }
				finally {if (fetcher != null && fetcher.IsConnected) fetcher.CloseConnection(); }

				if (intError !=0)
					LogWriter.WriteLog("TransactionDetails.cs", "stp_GetSystematicTransactionDetails" + strErrorMessage, "","MF");
				else
				{
					if(tblResults.Rows.Count>0)
					{
						Option = tblResults.Rows[0]["sOption"].ToString();
						Frequency = tblResults.Rows[0]["sFrequency"].ToString();
						// nTotalDues fills EnrolmentPeriod. A non-integer or empty value throws,
						// and the exception is logged, leaving the later fields as they were.
						EnrolmentPeriod = Convert.ToInt32(tblResults.Rows[0]["nTotalDues"].ToString());
						StartingDate = tblResults.Rows[0]["StartDate"].ToString();
						// Replaces the Amount from the base load with the installment amount.
						Amount = Convert.ToDouble(tblResults.Rows[0]["nInstallmentAmount"].ToString());
						// Stored as the next installment, so a row with nInstallmentId 3 leaves 4
						// in intInstallmentId.
						intInstallmentId =Convert.ToInt32(tblResults.Rows[0]["nInstallmentId"].ToString());
						intInstallmentId = intInstallmentId +1;
					}
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("TransactionDetails.cs","GetSWPTransactionDetails" , e.Message.ToString() ,"MF");
			}
		}
		/// <summary>
		/// Uses the same query and steps as the SWP loader with mode 1, except that Option is not
		/// read and stays null.
		/// </summary>
		private void GetSIPTransactionDetails(string strTransactionNo,int intMode)
		{
			try
			{
				string strQry;
				string strErrorMessage="";
				int intError=0;

				DataFetcher fetcher = new DataFetcher(MFCommonFunctions.MFConnString());

				strQry="Exec stp_GetSystematicTransactionDetails '" + strTransactionNo.Trim().Replace("'", "''") + "',"+ intMode+"";
				DataTable tblResults=new DataTable() ;
				try	{ tblResults = fetcher.ExecuteTable(strQry,ref intError,ref strErrorMessage,0); }
				finally {if (fetcher != null && fetcher.IsConnected) fetcher.CloseConnection(); }

				if (intError !=0)
					LogWriter.WriteLog("TransactionDetails.cs", "stp_GetSystematicTransactionDetails" + strErrorMessage, "","MF");
				else
				{
					if(tblResults.Rows.Count>0)
					{
						Frequency = tblResults.Rows[0]["sFrequency"].ToString();
						EnrolmentPeriod = Convert.ToInt32(tblResults.Rows[0]["nTotalDues"].ToString());
						StartingDate = tblResults.Rows[0]["StartDate"].ToString();
						Amount = Convert.ToDouble(tblResults.Rows[0]["nInstallmentAmount"].ToString());
						intInstallmentId =Convert.ToInt32(tblResults.Rows[0]["nInstallmentId"].ToString());
						intInstallmentId = intInstallmentId +1;
					}
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("TransactionDetails.cs","GetSIPTransactionDetails" , e.Message.ToString() ,"MF");
			}
		}
        /// <summary>
        /// Mode 3 variant of the systematic loader, which also reads the STP-in scheme, transaction
        /// type and reinvest flag.
        /// </summary>
        private void GetSTPTransactionDetails(string strTransactionNo, int intMode)
        {
            try
            {
                string strQry;
                string strErrorMessage = "";
                int intError = 0;

                DataFetcher fetcher = new DataFetcher(MFCommonFunctions.MFConnString());

                strQry = "Exec stp_GetSystematicTransactionDetails '" + strTransactionNo.Trim().Replace("'", "''") + "'," + intMode + "";
                DataTable tblResults = new DataTable();
                try { tblResults = fetcher.ExecuteTable(strQry, ref intError, ref strErrorMessage, 0); }
                finally { if (fetcher != null && fetcher.IsConnected) fetcher.CloseConnection(); }

                if (intError != 0)
                    LogWriter.WriteLog("TransactionDetails.cs", "stp_GetSystematicTransactionDetails" + strErrorMessage, "", "MF");
                else
                {
                    if (tblResults.Rows.Count > 0)
                    {
                        Option = tblResults.Rows[0]["sOption"].ToString();
                        Frequency = tblResults.Rows[0]["sFrequency"].ToString();
                        EnrolmentPeriod = Convert.ToInt32(tblResults.Rows[0]["nTotalDues"].ToString());
                        StartingDate = tblResults.Rows[0]["StartDate"].ToString();
                        Amount = Convert.ToDouble(tblResults.Rows[0]["nInstallmentAmount"].ToString());
                        intInstallmentId = Convert.ToInt32(tblResults.Rows[0]["nInstallmentId"].ToString());
                        intInstallmentId = intInstallmentId + 1;
                        // These three values are written to the fields directly, so the setter
                        // mappings are skipped. They are stored exactly as read and untrimmed, and
                        // TransferIn or REINVESTMENT would not become TI or Y here.
                        strSTPInSchemeCode = tblResults.Rows[0]["sSTPInSchemeCode"].ToString();
                        strSTPInTransactionType = tblResults.Rows[0]["sSTPInTransactionType"].ToString();
                        strSTPInReinvestFlag = tblResults.Rows[0]["nSTPInReinvestFlag"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("TransactionDetails.cs", "GetSTPTransactionDetails", e.Message.ToString(), "MF");
            }
        }
        /// <summary>
        /// Looks up the switch-in transaction mapped to this one, using the fixed 'SI' argument. It
        /// is public, so it can also be called after construction.
        /// </summary>
        public void GetSwitchTransactionDetails(string strTransactionNo,int intMode)
        {
            try
            {
                int intError = 0;
                string strErrorMessage = string.Empty;
                string strQry = string.Empty;
                string strTransactionType = string.Empty;

                DataFetcher fetcher = new DataFetcher(MFCommonFunctions.MFConnString());

                DataTable tblResults = new DataTable();
                strQry = "Exec stp_GetTransactionMappedSwitchInDetails '" + strTransactionNo.Trim().Replace("'", "''") + "','SI'";
                try { tblResults = fetcher.ExecuteTable(strQry, ref intError, ref strErrorMessage, 0); }
                finally { if (fetcher != null && fetcher.IsConnected) fetcher.CloseConnection(); }

                // On an error code only a log entry is written, and the switch-in fields keep
                // their previous values.
                if (intError != 0)
                    LogWriter.WriteLog("MFCommonFunctions.cs", "stp_GetTransactionMappedSwitchInDetails" + strErrorMessage, "", "MF");
                else
                {
                    if (tblResults.Rows.Count > 0)
                    {
                        // Switch-in values come from the first row and are not trimmed. So a
                        // padded reinvest value fails every exact match in its setter and becomes
                        // empty.
                        SwitchInTransactionSeqNo = tblResults.Rows[0]["nTransactionSeqNo"].ToString();
                        SwitchInSchemeCode = tblResults.Rows[0]["sSchemeCode"].ToString();
                        SwitchInReinvestFlag = tblResults.Rows[0]["nReinvestFlag"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("TransactionDetails.cs", "GetSwitchTransactionDetails", e.Message.ToString(), "MF");
            }
        }
    }
}
