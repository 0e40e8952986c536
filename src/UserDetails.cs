/*
 * Loads one client's profile from two stored procedures on the WAConnString connection and exposes
 * each value as a read-only string property. The constructor stores the client id and RTA code,
 * then calls LoadUserDetails straight away. That method first runs stp_GetUserDetails for names,
 * address, contact, PAN, Form 60, KYC, payment and nominee values. It then runs
 * stp_GetMFContactDetails for location, tax status, occupation and state, and finally builds
 * combined name and address strings from the loaded parts. Fields start as empty strings, so on a
 * first load a failed or empty query leaves the matching properties empty.
 */
using System;
using System.Data;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
	public class UserDetails
	{
		/// <summary>
		/// Client id passed, quote-escaped, as the first argument of both stored procedure calls;
		/// it is set only by the constructor.
		/// </summary>
		private String strClientId = String.Empty;
		/// <summary>
		/// One fetcher serves both queries in a load; LoadUserDetails creates it anew on each call
		/// and closes it in its finally block.
		/// </summary>
		private DataFetcher dfWA;
		private DataTable dtUserDetails;
		private DataTable dtOtherDetails;

		/// <summary>
		/// Sent as the second argument of stp_GetMFContactDetails and also returned unchanged
		/// through RTACode.
		/// </summary>
		private String strRTACode = String.Empty;
		private String strUserCategory = String.Empty;
		private String strSoloAppFName = String.Empty;
		private String strJontFName1 = String.Empty;
		private String strJontFName2 = String.Empty;
		private String strSoloAppLName = String.Empty;
		private String strJontLName1 = String.Empty;
		private String strJontLName2 = String.Empty;

		private String strAddress1 =String.Empty;
		private String strAddress2 = String.Empty;
		private String strAddress3 = String.Empty;
		private String strCity = String.Empty;
		private String strPin = String.Empty;
		private String strState = String.Empty;
		private String strCountry = String.Empty;	
		private String strFaxRes = String.Empty;
		private String strFaxOffice = String.Empty;

		private String strChkDigitNo = String.Empty;
		private String strEmail = String.Empty;
		private String strPhoneNoRes = String.Empty;
		private String strPhoneNoOffice = String.Empty;
		private String strDOB = String.Empty;

		private String strGuradianName = String.Empty;		
		private String strFirstHolderPANNo = String.Empty;
		private String strSecondHolderPANNo = String.Empty;
		private String strThirdHolderPANNo = String.Empty;
		private String strOccupationCode = String.Empty;
		private String strLocationCode = String.Empty;
		private String strUINNO = String.Empty;
		private String strTransRemark = String.Empty;
		private String strTaxStatus = String.Empty;

		private String strBankName = String.Empty;		
		private String strBranchName = String.Empty;
		private String strBankCity = String.Empty;
		private String strAccountNo = String.Empty;
		private String strAccountType = String.Empty;
		private String strFolioNo = String.Empty;
		private String strBrokerCode = String.Empty;
		private String strSubBrokerCode = String.Empty;

		/// <summary>
		/// These combined strings are rebuilt only at the end of a load in which both procedures
		/// report a zero return code.
		/// </summary>
		private String strAddressDetails1 = String.Empty;
		private String strAddressDetails2 = String.Empty;
		private String strBankDetails = String.Empty;		

		private String strSoleAppId = String.Empty;
		private String strSecondAppId = String.Empty;
		private String strThirdAppId = String.Empty;
		private String strDepBank = String.Empty;

		private String strSoloAppFullName = String.Empty;
		private String strJontFullName1 = String.Empty;
		private String strJontFullName2 = String.Empty;

		private String strNomineeName = String.Empty;
		private String strNomineeRelation = String.Empty;

		/// <summary>
		/// Each ValidPAN flag becomes Y when its PAN is non-empty and otherwise stays empty rather
		/// than holding N.
		/// </summary>
		private String strGuradianPANNo = String.Empty;
		private String strFirstHolderValidPAN = String.Empty;
		private String strSecondHolderValidPAN = String.Empty;
		private String strThirdHolderValidPAN = String.Empty;
		private String strGuradianValidPAN = String.Empty;

		/// <summary>
		/// Form 60 values are copied from the procedure columns as trimmed text, with no
		/// interpretation.
		/// </summary>
		private String strFirstHolderForm6061 = String.Empty;
		private String strSecondHolderForm6061 = String.Empty;
		private String strThirdHolderForm6061 = String.Empty;
		private String strGuradianForm6061 = String.Empty;

		private String strFirstHolderMIN = String.Empty;
		private String strSecondHolderMIN = String.Empty;
		private String strThirdHolderMIN = String.Empty;
		private String strGuradianMIN = String.Empty;

		private String strKYCFlag = String.Empty;
		private String strMobileNo = String.Empty;
		private String strPAYMEC = String.Empty;
		private String strPAYMECCode = String.Empty;
		private String strUserCAMSPAYMEC = String.Empty;
		private String strAddress123 = String.Empty;
		private String strStateDesc = String.Empty;
		
		public string Address1
		{
			get{return strAddress1;}
		}

		public string UserCategory
		{
			get{return strUserCategory;}
		}


		public string Address2
		{
			get{return strAddress2;}
		}

		public string Address3
		{
			get{return strAddress3;}
		}

		public string City 
		{
			get{return strCity;}
		}

		public string Pin
		{
			get{return strPin;}
		}

		public string State
		{
			get{return strState;}
		}

		public string Country
		{
			get{return strCountry;}
		}

		public string FaxRes 
		{
			get{return strFaxRes;}
		}

		public string FaxOffice
		{
			get{return strFaxOffice;}
		}

		public string ChkDigitNo
		{
			get{return strChkDigitNo;}
		}

		public string Email
		{
			get{return strEmail;}
		}

		public string PhoneNoRes
		{
			get{return strPhoneNoRes;}
		}

		public string PhoneNoOffice
		{
			get{return strPhoneNoOffice;}
		}

		public string DOB
		{
			get{return strDOB;}
		}

		public string GuradianName
		{
			get{return strGuradianName;}
		}

		public string FirstHolderPANNo
		{
			get{return strFirstHolderPANNo;}
		}

		public string SecondHolderPANNo 
		{
			get{return strSecondHolderPANNo;}
		}

		public string ThirdHolderPANNo
		{
			get{return strThirdHolderPANNo;}
		}

		public string OccupationCode
		{
			get{return strOccupationCode;}
		}

		public string LocationCode
		{
			get{return strLocationCode;}
		}

		public string UINNO
		{
			get{return strUINNO;}
		}

		public string TransRemark
		{
			get{return strTransRemark;}
		}

		public string TaxStatus
		{
			get{return strTaxStatus;}
		}

		public string BankName
		{
			get{return strBankName;}
		}

		public string BranchName
		{
			get{return strBranchName;}
		}

		public string BankCity
		{
			get{return strBankCity;}
		}

		public string AccountNo
		{
			get{return strAccountNo;}
		}

		public string FolioNo
		{
			get{return strFolioNo;}
		}

		public string AccountType
		{
			get{return strAccountType;}
		}

		public string SubBrokerCode
		{
			get{return strSubBrokerCode;}
		}

		public string AddressDetails1
		{
			get{return strAddressDetails1;}
		}

		public string AddressDetails2
		{
			get{return strAddressDetails2;}
		}

		public string BankDetails
		{
			get{return strBankDetails;}
		}

		public string SoleAppId
		{
			get{return strSoleAppId;}
		}

		public string SecondAppId
		{
			get{return strSecondAppId;}
		}

		public string ThirdAppId 
		{
			get{return strThirdAppId;}
		}

		public string DepBank
		{
			get{return strDepBank;}
		}

		public string SoloAppFullName
		{
			get{return strSoloAppFullName;}
		}

		public string SoloAppFName
		{
			get{return strSoloAppFName;}
		}

		public string SoloAppLName
		{
			get{return strSoloAppLName;}
		}

		public string JontFullName1
		{
			get{return strJontFullName1;}
		}

		public string JontFullName2
		{
			get{return strJontFullName2;}
		}

		public string NomineeName
		{
			get{return strNomineeName;}
		}

		public string NomineeRelation
		{
			get{return strNomineeRelation;}
		}

		public string GuradianPANNo
		{
			get{return strGuradianPANNo;}
		}

		public string FirstHolderValidPAN
		{
			get{return strFirstHolderValidPAN;}
		}

		public string SecondHolderValidPAN 
		{
			get{return strSecondHolderValidPAN;}
		}

		public string ThirdHolderValidPAN 
		{
			get{return strThirdHolderValidPAN;}
		}

		public string GuradianValidPAN
		{
			get{return strGuradianValidPAN;}
		}

		public string FirstHolderForm6061 
		{
			get{return strFirstHolderForm6061;}
		}

		public string SecondHolderForm6061
		{
			get{return strSecondHolderForm6061;}
		}

		public string ThirdHolderForm6061
		{
			get{return strThirdHolderForm6061;}
		}

		public string GuradianForm6061
		{
			get{return strGuradianForm6061;}
		}

		public string FirstHolderMIN
		{
			get{return strFirstHolderMIN;}
		}

		public string SecondHolderMIN
		{
			get{return strSecondHolderMIN;}
		}

		public string ThirdHolderMIN
		{
			get{return strThirdHolderMIN;}
		}

		public string GuradianMIN
		{
			get{return strGuradianMIN;}
		}


		public string RTACode
		{
			get{return strRTACode;}
		}

		public string Address123
		{
			get{return strAddress123;}
		}

		public string KYCFlag
		{
			get{return strKYCFlag;}
		}


		public string PaymentMechanism
		{
			get{return strPAYMEC;}
		}

		public string PaymentMechanismCode
		{
			get{return strPAYMECCode;}
		}

		public string UserCAMSPAYMEC
		{
			get{return strUserCAMSPAYMEC;}
		}

		public string MobileNo
		{
			get{return strMobileNo;}
		}

		public string StateDesc
		{
			get{return strStateDesc;}
		}

		/// <summary>
		/// Return code, error text and query text are shared by both procedure calls;
		/// LoadUserDetails resets all three before each call so the second check never sees values
		/// left by the first.
		/// </summary>
		int intRetVal = 0;
		String strErrMsg = "";
		String strQuery= "";
		/// <summary>
		/// A new instance has already queried the database when construction ends; exceptions
		/// inside the load are caught and logged, leaving the fields at their defaults.
		/// </summary>
		public UserDetails(String strClientId,String strRTACode)
		{
			this.strClientId = strClientId;
			this.strRTACode = strRTACode;
			LoadUserDetails();
		}

		/// <summary>
		/// Fields are assigned only when their query returns rows, so calling this again after a
		/// load keeps the earlier values on a failed or empty reload. An early return after the
		/// first procedure also skips the second procedure and the combined strings.
		/// </summary>
		public void LoadUserDetails()
		{
			try
			{
					intRetVal = 0;
					strErrMsg = "";
					strQuery= "";
					// Fresh table and fetcher each call, so a reload does not reuse the previous
					// connection object.
					dtUserDetails = new DataTable();
					dfWA = new DataFetcher(MFCommonFunctions.WAConnString());
					// A null client id is sent as an empty string, and single quotes are doubled
					// to keep the id one literal, for example a'b becomes a''b.
					strQuery = "Exec stp_GetUserDetails '" + (strClientId ?? String.Empty).Replace("'", "''") + "' ";
					dtUserDetails = dfWA.ExecuteTable(strQuery,ref intRetVal,ref strErrMsg,0);
					// A nonzero return code is logged and ends the load here; the finally block
					// still closes the connection.
					if(intRetVal != 0)
					{
						LogWriter.WriteLog("userDetails.cs","stp_GetUserDetails",strErrMsg, "MF");
						return;
					}
					// Only the first row is read. A missing column makes the row indexer throw,
					// which the catch below logs, leaving fields assigned before that point set.
					if(dtUserDetails.Rows.Count > 0)
					{
						
						strSoleAppId = dtUserDetails.Rows[0]["sSoleAppId"].ToString().Trim();
						
						strSecondAppId = dtUserDetails.Rows[0]["s2ndAppId"].ToString().Trim(); 
						
						strThirdAppId = dtUserDetails.Rows[0]["s3rdAppId"].ToString().Trim();
						
						// The category id column is kept as text, whatever its database type.
						strUserCategory = dtUserDetails.Rows[0]["nCategoryId"].ToString().Trim();
						
						strSoloAppFName = dtUserDetails.Rows[0]["SAFName"].ToString().Trim();
						
						strSoloAppLName = dtUserDetails.Rows[0]["SALName"].ToString().Trim();
						
						strJontFName1 = dtUserDetails.Rows[0]["A2FName"].ToString().Trim();
						
						strJontLName1  = dtUserDetails.Rows[0]["A2LName"].ToString().Trim();
						
						strJontFName2 = dtUserDetails.Rows[0]["A3FName"].ToString().Trim();
						
						strJontLName2 = dtUserDetails.Rows[0]["A3LName"].ToString().Trim();
						
						strAddress1 = dtUserDetails.Rows[0]["sAddress1"].ToString().Trim();
						
						strAddress2  = dtUserDetails.Rows[0]["sAddress2"].ToString().Trim();
						
						strAddress3 =  dtUserDetails.Rows[0]["sAddress3"].ToString().Trim();
						
						strCity =  dtUserDetails.Rows[0]["sCity"].ToString().Trim();
						
						strCountry =  dtUserDetails.Rows[0]["sCountry"].ToString().Trim();
						
						strPin =  dtUserDetails.Rows[0]["sPin"].ToString().Trim();
						
						strFaxRes =  dtUserDetails.Rows[0]["sFax"].ToString().Trim();
						
						strEmail =  dtUserDetails.Rows[0]["sEmail"].ToString().Trim();

						strPhoneNoRes =  dtUserDetails.Rows[0]["sPhoneNo"].ToString().Trim();

						strMobileNo = dtUserDetails.Rows[0]["sMobile"].ToString().Trim();

						// The date of birth is the column's ToString output, so its format follows
						// the current culture when the column holds a date.
						strDOB =  dtUserDetails.Rows[0]["SADOB"].ToString().Trim();
						
						strFirstHolderPANNo =  dtUserDetails.Rows[0]["SAPAN"].ToString().Trim();
						
						strSecondHolderPANNo =  dtUserDetails.Rows[0]["A2PAN"].ToString().Trim();
						
						strThirdHolderPANNo =  dtUserDetails.Rows[0]["A3PAN"].ToString().Trim();
						
						strSubBrokerCode =  dtUserDetails.Rows[0]["sSubBrokerCode"].ToString().Trim();
						
						strFaxOffice =  dtUserDetails.Rows[0]["sFaxOff"].ToString().Trim();
						
						strPhoneNoOffice =  dtUserDetails.Rows[0]["sPhoneNoOff"].ToString().Trim();
						
						// Each part is trimmed before the join, so when both guardian names are
						// empty the result is a single space, not an empty string.
						strGuradianName =  (dtUserDetails.Rows[0]["sGuardianFName"].ToString().Trim() + " " +  dtUserDetails.Rows[0]["sGuardianLName"].ToString().Trim());
						
						strGuradianPANNo =  dtUserDetails.Rows[0]["sGuardianPAN"].ToString().Trim();

						//valid pan no 1st Y yes pan avaiable else no

						if(!strFirstHolderPANNo.Trim().Equals(String.Empty))
							strFirstHolderValidPAN = "Y";

						if(!strSecondHolderPANNo.Trim().Equals(String.Empty))
							strSecondHolderValidPAN = "Y";

						if(!strThirdHolderPANNo.Trim().Equals(String.Empty))
							strThirdHolderValidPAN = "Y";

						if(!strGuradianPANNo.Trim().Equals(String.Empty))
							strGuradianValidPAN = "Y";

						
						strFirstHolderForm6061 =  dtUserDetails.Rows[0]["s1stAppForm60"].ToString().Trim();
						
						strSecondHolderForm6061 =  dtUserDetails.Rows[0]["s2ndAppForm60"].ToString().Trim();
						
						strThirdHolderForm6061 =  dtUserDetails.Rows[0]["s3rdAppForm60"].ToString().Trim();
						
						strGuradianForm6061 =  dtUserDetails.Rows[0]["sGuardianForm60"].ToString().Trim();
						
						strKYCFlag =  dtUserDetails.Rows[0]["sKYC"].ToString().Trim();
				
						strPAYMEC = dtUserDetails.Rows[0]["sPAYMEC"].ToString().Trim();
						
						strPAYMECCode = dtUserDetails.Rows[0]["sPAYMECCode"].ToString().Trim();
						
						strUserCAMSPAYMEC = dtUserDetails.Rows[0]["sUSERCAMSPAYMEC"].ToString().Trim();
						
						// Built the same way as the guardian name, so with no nominee the value is
						// a single space.
						strNomineeName =  (dtUserDetails.Rows[0]["sNomineeFName"].ToString().Trim() + " " +  dtUserDetails.Rows[0]["sNomineeLName"].ToString().Trim());
						
						strNomineeRelation =  dtUserDetails.Rows[0]["sNomineeRelation"].ToString().Trim();
												
					}
					
					
//					query for tax status retrival
					{
						// Reset so a failure message from the first call cannot be mistaken for
						// one from this call.
						intRetVal = 0;
						strErrMsg = "";
						strQuery= "";
						dtOtherDetails = new DataTable();
						// Both the client id and the RTA code are null-guarded and quote-escaped;
						// the third argument is the fixed literal N.
						strQuery = "Exec stp_GetMFContactDetails '" + (strClientId ?? String.Empty).Replace("'", "''") + "','"+(strRTACode ?? String.Empty).Replace("'", "''")+"','N'";
						dtOtherDetails = dfWA.ExecuteTable(strQuery,ref intRetVal,ref strErrMsg,0);
						// A nonzero code ends the load without building the combined strings, but
						// the values from stp_GetUserDetails stay set.
						if(intRetVal != 0)
						{
							LogWriter.WriteLog("userDetails.cs","GetMFContactDetails",strErrMsg, "MF");
							return;
						}
						// Only the first row of the contact details is read; with no rows these
						// five fields keep their earlier values.
						if(dtOtherDetails.Rows.Count > 0)
						{
							strLocationCode = dtOtherDetails.Rows[0]["sLocationCode"].ToString().Trim();
						
							strTaxStatus = dtOtherDetails.Rows[0]["sTaxStatusCode"].ToString().Trim();
						
							strOccupationCode = dtOtherDetails.Rows[0]["sOccupationCode"].ToString().Trim();
							
							// State holds the state code, and StateDesc holds its description;
							// AddressDetails2 below uses the code.
							strState = dtOtherDetails.Rows[0]["sStateCode"].ToString().Trim();

							strStateDesc = dtOtherDetails.Rows[0]["sMasterStateDesc"].ToString().Trim();
						}
					}
					// The parts are joined with single spaces and never trimmed, so empty parts
					// leave runs of spaces; a first name of A with everything else empty gives A
					// followed by five spaces.
					strAddressDetails1 = (strSoloAppFName + " " +  strSoloAppLName + " " + strJontFName1 + " " + strJontLName1 + " " + strJontFName2 + " " + strJontLName2 );
					// Mixes address lines, city, state code, home phone and home fax in that
					// order, each separated by one space.
					strAddressDetails2 = (strAddress1 + " " +  strAddress2 + " " + strAddress3 + " " + strCity + " " + strState + " " + strPhoneNoRes + " " + strFaxRes );
					strBankDetails = (strBankName + " " +  strBranchName + " " + strBankCity + " " + strAccountNo + " " + strAccountType );
					// First and last names become one string, so A and B give A B, and a missing
					// last name leaves a trailing space.
					strSoloAppFullName = (strSoloAppFName + " " +  strSoloAppLName );
					strJontFullName1 = (strJontFName1 + " " +  strJontLName1 );
					strJontFullName2 = (strJontFName2 + " " +  strJontLName2 );

					// Address123 holds only the three address lines, without the city or state
					// that AddressDetails2 adds.
					strAddress123 = strAddress1 + " " + strAddress2 + " " + strAddress3;
					
			}
			catch(Exception e)
			{
				// Only the exception message is logged, not the stack trace, and the error is not
				// rethrown, so callers cannot tell a failed load from an empty one.
				LogWriter.WriteLog("userDetails.cs","LoadUserDetails",e.Message, "MF");
			}
			finally
			{
				// The finally block runs on success, on either early return and after a caught
				// exception, so the connection is closed on each of these paths once dfWA exists.
				if (dfWA!=null)
					if(dfWA.IsConnected) dfWA.CloseConnection();
			}
		}

		
	}
}
