/*
 * Represents a fund switch. The inherited TransactionRequest fields describe the switch-out side,
 * and this class adds the scheme, sequence number, type, reinvest flag and close-account flag of
 * the switch-in side. ValidateSwitchRequest runs the base validation, then checks both schemes and
 * the holdings in a fixed order, returning at the first failure. SaveSwitchRequest writes the
 * switch-out row and the switch-in row through the same stored procedure inside one SQL
 * transaction, so either both rows are stored or neither. The constructor used decides where the
 * switch-in sequence number comes from.
 */
using System;
using System.Data;
using System.Data.SqlClient;


namespace MFComp
{
	public class TransactionRequestSwitch : TransactionRequest
	{
		private string strSwitchInSchemeCode = string.Empty;
		private string strSwitchInReinvestFlag = string.Empty;
		private string strSwitchInTransactionSeqNo =string.Empty;
		/// <summary>
		/// Holds the short code "SI" or "SO" produced by the setter, or stays empty.
		/// </summary>
		private string strSwitchInTransactionType = string.Empty;

		/// <summary>
		/// Starts as a space; SaveSwitchRequest resets it to a space before writing the switch-in
		/// row, so that row always carries a space.
		/// </summary>
		private char chSwitchInCloseAccount=' ';
	
	/// <summary>
	/// For a new switch, draws a fresh reference number for the switch-in leg from
	/// MFCommonFunctions.GetNextTransactionRefNo, alongside whatever the base constructor assigns.
	/// </summary>
	public TransactionRequestSwitch():base()
	{
		
		strSwitchInTransactionSeqNo = MFCommonFunctions.GetNextTransactionRefNo();
	}

	/// <summary>
	/// Leaves the switch-in sequence number empty; SaveSwitchRequest writes whatever
	/// SwitchInTransactionSeqNo holds, which is an empty string unless it is set.
	/// </summary>
	public TransactionRequestSwitch(string strTransactionSeqNo):base(strTransactionSeqNo)
	{
		
	}

	/// <summary>
	/// Looks up the stored switch-in sequence number linked to strTransactionSeqNo, asking for the
	/// "SI" leg.
	/// </summary>
	public TransactionRequestSwitch(string strTransactionSeqNo, string strMode):base(strTransactionSeqNo,strMode)
	{
		strSwitchInTransactionSeqNo = MFCommonFunctions.GetSwitchInDetails(strTransactionSeqNo,"SI");
	}

		public string SwitchInSchemeCode
		{
			set
			{
				strSwitchInSchemeCode = value;
			}
			get
			{
				return strSwitchInSchemeCode;
			}
		}
		
		public string SwitchInTransactionSeqNo
		{
			set
			{
				strSwitchInTransactionSeqNo  = value;
			}
			get
			{
				return strSwitchInTransactionSeqNo;
			}
		}

		public string SwitchInTransactionType
		{
			set
			{
				// Only the two long names are recognised; any other value, including "SI" itself,
				// leaves the stored code unchanged.
				switch(value)
				{
					case "SwitchIn":
						strSwitchInTransactionType="SI";
						break;
					case "SwitchOut":
						strSwitchInTransactionType="SO";
						break;
				}
			}
			get
			{
				return strSwitchInTransactionType;
			}
		}

		public string SwitchInReinvestFlag
		{
			set
			{
				// Accepts both the descriptive words and the single-letter codes. GROWTH and BONUS
				// both map to "Z", and anything unrecognised, including lowercase forms, clears
				// the flag to an empty string.
				switch(value)
				{
					case "REINVESTMENT":
					case "Y":
						strSwitchInReinvestFlag="Y";
						break;
					case "DIVIDEND":
					case "N":
						strSwitchInReinvestFlag="N";
						break;
					case "GROWTH":
						strSwitchInReinvestFlag="Z";
						break;
					case "BONUS":
					case "Z":
						strSwitchInReinvestFlag="Z";
						break;
					default:
						strSwitchInReinvestFlag = "";
						break;
				}

			}
			get
			{
				return strSwitchInReinvestFlag;
			}
		}

		public char SwitchInCloseAccount
		{
			set
			{
				chSwitchInCloseAccount = value;
			}
			get
			{
				return chSwitchInCloseAccount;
			}
		}

		/// <summary>
		/// Doubles each single quote so a value stays inside its quoted SQL literal; for example
		/// AB'C becomes AB''C. A null stays null, which string concatenation then writes as nothing
		/// between the quotes.
		/// </summary>
		private static string EscapeSql(string strValue)
		{
			return strValue == null ? null : strValue.Replace("'", "''");
		}

		/// <summary>
		/// Returns the shared oTransactionError, filled by the first failing check. The order is
		/// base validation, switch-out scheme, switch-in scheme, bank details, price, holdings,
		/// then the requested units or amount. Any exception is logged and reported with
		/// STR_INVALID_TRANSACTION.
		/// </summary>
		public TransactionError ValidateSwitchRequest(bool boolSwitchUnits, bool boolSwitchAmount)
		{

			try
			{

				this.ValidateTransaction();

				if (!oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION))
				{
					return oTransactionError;
				}

				// SchemeDetails is loaded from the switch-out scheme code; a blank SchemeCode on
				// the result is treated as an unknown scheme.
				SchemeDetails objSchemeDetails = new SchemeDetails(this.SchemeCode);

				if (objSchemeDetails.SchemeCode.Trim()=="")
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
					return oTransactionError;
				}

				if (objSchemeDetails.Status == false)
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS_SWITCHOUT;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_SWITCHOUT_TEXT;
					return oTransactionError;
				}

				if (objSchemeDetails.SwitchFlag == false)
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SWITCHOUT;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SWITCHOUT_TEXT;
					return oTransactionError;
				}

				// The same three checks repeat for the switch-in scheme, using the switch-in
				// status and flag codes; an unknown scheme gives the same code as on the
				// switch-out side.
				SchemeDetails objSchemeDetailsSI = new SchemeDetails(this.SwitchInSchemeCode);

				if (objSchemeDetailsSI.SchemeCode.Trim()=="")
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
					return oTransactionError;
				}

				if (objSchemeDetailsSI.Status == false)
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS_SWITCHIN;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_SWITCHIN_TEXT;
					return oTransactionError;
				}

				if (objSchemeDetailsSI.SwitchFlag == false)
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SWITCHIN;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SWITCHIN_TEXT;
					return oTransactionError;
				}

				//  If RTACODE is KARVY then the scheme should contain bank details
				if (this.RTACode.Trim()=="KARVY")
				{
					// Only the switch-out scheme's bank details are checked; both the depository
					// bank and the account number must be non-blank after trimming.
					if (objSchemeDetails.DepositoryBank.Trim() =="")
					{
						oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
						oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
						return oTransactionError;
					}

					if (objSchemeDetails.BankAcountNo.Trim() =="")
					{
						oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
						oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
						return oTransactionError;
					}
				}

				// A zero price or zero holdings stops validation here, before any quantity
				// comparison.
				if (this.Price == 0)
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_NAV;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_NAV_TEXT;
					return oTransactionError;
				}

				if (this.UnitHoldings == 0)
				{
					oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM001;
					oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SWITCH_SWITCH001_TEXT;
					return oTransactionError;
				}

				// Units take precedence when both flags are set; with neither flag set, no holding
				// comparison runs. For example, holding 100 units and switching 120 fails with
				// REDEEM002, and holdings worth 5,000 against an amount of 6,000 fail with
				// REDEEM004.
				if (boolSwitchUnits)
				{
					if (this.Units > this.UnitHoldings)
					{
						oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM002;
						oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM002_TEXT;
						return oTransactionError;
					}
				}

				else if (boolSwitchAmount)
				{
					if (this.HoldingsValue < this.Amount)
					{
						oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004;
						oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004_TEXT;
						return oTransactionError;
					}
				}


			

				this.oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
				return this.oTransactionError;
			} 
			catch(Exception excp)
			{
				
				Component.LogWriter.WriteLog("TransactionRequestSwitch.cs","ValidateSwitchRequest",excp.Message,"MF");
				oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
				return this.oTransactionError;
			}
		}

		/// <summary>
		/// Opens its own SqlConnection and returns true only after both inserts commit. Any failure
		/// inside the transaction is rolled back, logged, and returns false. Failures before the
		/// transaction starts, such as opening the connection, are caught by the outer handler.
		/// </summary>
		public bool SaveSwitchRequest()
		{
			try
			{
                SqlConnection objConnection = new SqlConnection();

                // When the modifier returns a database name in element 0, the connection string in
                // element 1 is opened and the database is switched afterwards; otherwise the
                // connection string is used unchanged.
                string[] strConnStr = GenericDBManipulation.DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

                if (strConnStr[0] != "")
                {
                    objConnection.ConnectionString = strConnStr[1];
                    objConnection.Open();
                    objConnection.ChangeDatabase(strConnStr[0]);
                }
                else
                {
                    objConnection.ConnectionString = MFCommonFunctions.MFConnString();
                    objConnection.Open();
                }
			
				SqlTransaction objTransaction = objConnection.BeginTransaction();
				SqlCommand objCommand = new SqlCommand();
				
				try
				{
					//  We do not require Seq no to be generated here since this will always be generated from
					//  switch request obj
					string strTransactionSeqNo="";

					string  strSQLQuery = "";

					// Both inserts share this command, and therefore the same transaction.
					objCommand.Connection = objConnection;
					objCommand.Transaction = objTransaction;
					objCommand.CommandType = CommandType.Text;

                    try
					{
						// Builds the switch-out row from the inherited values. The current time is
						// formatted twice, as MM/dd/yyyy with a 12-hour clock and AM/PM, for the
						// two date positions.
						strSQLQuery = 
							"Exec stp_InsertUpdateTransactionRequests '" + EscapeSql(this.TransactionSeqNo.Trim())
							+ "','" + EscapeSql(this.strBaseTransactionSeqNo.Trim())
							+ "'," + this.intInstallmentId + "," + this.intSubTransactionId
							+ ",'" + EscapeSql(strTransactionSeqNo.Trim()) 
							+ "','" + EscapeSql(this.SchemeCode.Trim())
							+ "','" + EscapeSql(this.AMCCode.Trim()) 
							+ "','" + EscapeSql(this.ClientId.Trim())
							+ "','" + EscapeSql(this.FolioNo.Trim())
							+ "','" + EscapeSql(this.TransactionType.Trim()) 
							+ "','" + EscapeSql(this.SubTransactionType.Trim())
							+ "'," + this.Amount 
							+ "," + this.Units 
							+ "," + this.Price
							+ ",'" + EscapeSql(this.ReinvestFlag.Trim())
							+ "',";
						strSQLQuery= strSQLQuery 
							+ "'" + EscapeSql(this.HoldNature.Trim())
							+ "','" + EscapeSql(this.FirstApplicantId.Trim()) 
							+ "','" + EscapeSql(this.SecondApplicantId.Trim())
							+ "','" + EscapeSql(this.ThirdApplicantId.Trim()) 
							+ "','" + this.CloseAccount  
							+ "','" + this.OrderStatus 
							+ "','" + EscapeSql(this.Remarks.Trim()) 
							+ "','" + EscapeSql(this.ModifiedBy.Trim()) 
							+ "','" + EscapeSql(this.BrokerCode.Trim()) 
							+ "','" + EscapeSql(this.AMCUserCode.Trim())
							+ "',";
						strSQLQuery= strSQLQuery 
							+ "'" + EscapeSql(this.AccountNo.Trim())
							+ "','" + EscapeSql(this.AccountType.Trim()) 
							+ "','" + EscapeSql(this.BankName.Trim())
							+ "','" + EscapeSql(this.BranchName.Trim()) 
							+ "','" + EscapeSql(this.BankCity.Trim()) 
							+ "','" + EscapeSql(this.BankId.Trim()) 
							+ "','" + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") 
							+ "','" + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") 
							+ "','" + EscapeSql(this.Mode.Trim()) 
							+ "','" + EscapeSql(this.ClientIPAddress) 
							+ "','" + EscapeSql(this.ServerIPAddress) 
							+ "'"; 

						objCommand.CommandText = strSQLQuery;
						objCommand.ExecuteNonQuery();
					}
					catch(Exception excp)
					{
						// Rethrowing with the full ToString text carries the stack trace into the
						// single handler that rolls back and logs.
						throw new Exception(excp.ToString());
					}
	
					try
					{
						// These resets change the object itself and persist after the method
						// returns, whether or not the commit succeeds; Amount, Units and Price go
						// into the switch-in row as 0.
						this.Amount = 0;
						this.Units = 0;
						this.SwitchInCloseAccount=' ';
						this.Price = 0;
						// The switch-in row takes the next sub-transaction id: if the switch-out
						// row used 1, this one uses 2.
						this.intSubTransactionId += 1;

						// The switch-in row reuses the base sequence, installment, client, folio,
						// applicant and bank values of the switch-out row, with the switch-in
						// sequence number, scheme, type and reinvest flag.
						strSQLQuery = 
							"Exec stp_InsertUpdateTransactionRequests '" + EscapeSql(this.SwitchInTransactionSeqNo.Trim())
							+ "','" + EscapeSql(this.strBaseTransactionSeqNo.Trim())
							+ "'," + this.intInstallmentId + "," + this.intSubTransactionId
							+ ",'" + EscapeSql(strTransactionSeqNo.Trim()) 
							+ "','" + EscapeSql(this.SwitchInSchemeCode.Trim())
							+ "','" + EscapeSql(this.AMCCode.Trim()) 
							+ "','" + EscapeSql(this.ClientId.Trim())
							+ "','" + EscapeSql(this.FolioNo.Trim())
							+ "','" + EscapeSql(this.SwitchInTransactionType.Trim()) 
							+ "','" + EscapeSql(this.SubTransactionType.Trim())
							+ "'," + this.Amount 
							+ "," + this.Units 
							+ "," + this.Price 
							+ ",'" + EscapeSql(this.SwitchInReinvestFlag.Trim());
						strSQLQuery= strSQLQuery 
							+ "',"
							+ "'" + EscapeSql(this.HoldNature.Trim())
							+ "','" + EscapeSql(this.FirstApplicantId.Trim()) 
							+ "','" + EscapeSql(this.SecondApplicantId.Trim())
							+ "','" + EscapeSql(this.ThirdApplicantId.Trim()) 
							+ "','" + this.SwitchInCloseAccount 
							+ "','" + this.OrderStatus 
							+ "','" + EscapeSql(this.Remarks.Trim()) 
							+ "','" + EscapeSql(this.ModifiedBy.Trim()) 
							+ "','" + EscapeSql(this.BrokerCode.Trim()) 
							+ "','" + EscapeSql(this.AMCUserCode.Trim())
							+ "',";
						strSQLQuery= strSQLQuery 
							+ "'" + EscapeSql(this.AccountNo.Trim())
							+ "','" + EscapeSql(this.AccountType.Trim()) 
							+ "','" + EscapeSql(this.BankName.Trim())
							+ "','" + EscapeSql(this.BranchName.Trim()) 
							+ "','" + EscapeSql(this.BankCity.Trim()) 
							+ "','" + EscapeSql(this.BankId.Trim()) 
							+ "','" + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") 
							+ "','" + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") 
							+ "','" + EscapeSql(this.Mode.Trim()) 
							+ "','" + EscapeSql(this.ClientIPAddress)
							+ "','" + EscapeSql(this.ServerIPAddress)
							+ "'"; 

						objCommand.CommandText = strSQLQuery;
						objCommand.ExecuteNonQuery();
					}
					catch(Exception excp)
					{
						throw new Exception(excp.ToString());
					}

					// The commit runs only after both rows succeeded; a failure in either insert
					// reaches the rollback below instead.
					objTransaction.Commit();

				}
				catch(Exception excp)
				{
					objTransaction.Rollback();
					Component.LogWriter.WriteLog("TransactionRequestSwitch","SavePurchaseRequest : SwitchOrder",excp.Message, "MF");
                    return false;
				}
				finally
				{
					// Runs on success and failure alike, releasing the command, transaction and
					// connection; the close is skipped if the connection is already closed.
					objCommand.Dispose();
					objTransaction.Dispose();
					if (objConnection.State != ConnectionState.Closed) objConnection.Close();
					objConnection.Dispose();
				}

				return true;

			}
			catch(Exception excp)
			{
				Component.LogWriter.WriteLog("TransactionRequestSwitch","SavePurchaseRequest : SwitchOrder",excp.Message,"MF");
				return false;
			}
		}
	}
}
