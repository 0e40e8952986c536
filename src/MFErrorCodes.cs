/*
 * Holds the MF error codes and their user-facing messages as public static string fields. The
 * fields are grouped into transaction, user-detail, scheme, systematic-plan, STP, switch, and
 * later NAV, bank, failure, fund and KYC codes. Most conditions have a bare code field such as
 * "MF002" and a matching _TEXT field whose message begins with that code and a colon, so a caller
 * can report either form. All data lives in static fields read through the class name. Several
 * codes are used by more than one field, so a code alone does not always identify a single
 * condition.
 */
using System;

namespace MFComp
{
	/// <summary>
	/// Summary description for MFErrorCodes.
	/// </summary>
	public class MFErrorCodes
	{
		#region Constructor

		/// <summary>
		/// Empty constructor; every member is static, so an instance carries no data of its own.
		/// </summary>
		public MFErrorCodes()
		{

		}
		#endregion

		#region Error Code Declaration

		//TRANSACTION ERRORCODES
		public static string STR_VALID_TRANSACTION="MF001";
		/// <summary>
		/// Transaction group: MF001 above is the success value, and MF002 to MF021, MF023, MF024,
		/// MF046 and MF047 mark rejected transactions.
		/// </summary>
		public static string STR_INVALID_SCHEME="MF002";
		public static string STR_INVALID_PURCHASE_DATE="MF003";
		/// <summary>
		/// Initial purchase checks use MF004/MF005, purchases by new investors use MF007/MF008, and
		/// purchases by existing investors use MF009/MF010. Each pair covers a minimum-amount check
		/// and a multiple-of-amount check.
		/// </summary>
		public static string STR_INVALID_INITIAL_PURCHASE_AMOUNT="MF004";
		public static string STR_INVALID_MIN_INITIAL_MUL_AMOUNT="MF005";
		public static string STR_INVALID_MIN_PURCHASE_AMOUNT_MUL="MF006";
		public static string STR_INVALID_MIN_PURCHASE_AMOUNT_NEW="MF007";
		public static string STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_NEW="MF008";
		public static string STR_INVALID_MIN_PURCHASE_AMOUNT_EXISTING="MF009";
		public static string STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_EXISTING="MF010";
		public static string STR_INVALID_MIN_REDEMPTION_AMOUNT="MF011";
		public static string STR_INVALID_MIN_REDEMPTION_MUL_AMOUNT="MF012";
		public static string STR_INVALID_MIN_REDEMPTION_UNITS="MF013";
		public static string STR_INVALID_MIN_REDEMPTION_MUL_UNITS="MF014";
		public static string STR_INVALID_TRANSACTION="MF015";
		/// <summary>
		/// The numbered suffixes map in order onto codes: FUND0001 and FUND0002 become MF016 and
		/// MF017, and REDEEM001 to REDEEM004 become MF018 to MF021.
		/// </summary>
		public static string STR_INVALID_FUND_FUND0001="MF016";
		public static string STR_INVALID_FUND_FUND0002="MF017";
		public static string STR_INVALID_REDEEM_REDEEM001="MF018";
		public static string STR_INVALID_REDEEM_REDEEM002="MF019";
		public static string STR_INVALID_REDEEM_REDEEM003="MF020";
		public static string STR_INVALID_REDEEM_REDEEM004="MF021";
		public static string STR_INVALID_PURCHASE="MF023";
		public static string STR_INVALID_REDEEM="MF024";
		/// <summary>
		/// MF046 and MF047 cover the minimum balance left after a transaction, counted in units and
		/// in amount respectively.
		/// </summary>
		public static string STR_INVALID_MIN_BALANCE_UNITS="MF046";
		public static string STR_INVALID_MIN_BALANCE_AMOUNT="MF047";
		/// <summary>
		/// Each text begins with its code and a colon. For example, STR_INVALID_FUND_FUND0002_TEXT
		/// starts with "MF017:", matching STR_INVALID_FUND_FUND0002, so splitting at the first
		/// colon yields the code and the message.
		/// </summary>
		public static string STR_INVALID_FUND_FUND0001_TEXT="MF016:Please Allocate some fund for Purchase.";
		public static string STR_INVALID_FUND_FUND0002_TEXT="MF017:Insufficient fund.Please enter amount less than net available fund.";
		public static string STR_INVALID_REDEEM_REDEEM001_TEXT="MF018:You do not have any Units to Redeem.";
		public static string STR_INVALID_REDEEM_REDEEM002_TEXT="MF019:Insufficient Holdings.Please Enter Units less than Total Unit Holdings.";
		public static string STR_INVALID_REDEEM_REDEEM003_TEXT="MF020:Please Enter Redemption Amount Greater than Minimum Redemption Amount.";
		public static string STR_INVALID_REDEEM_REDEEM004_TEXT="MF021:Insufficient Holdings.Please Enter Amount Less than Value of Holdings.";

		/// <summary>
		/// This switch message reuses the MF018 prefix of STR_INVALID_REDEEM_REDEEM001_TEXT and has
		/// no bare code field of its own. The code therefore cannot tell a switch from a
		/// redemption.
		/// </summary>
		public static string STR_INVALID_SWITCH_SWITCH001_TEXT="MF018:You do not have any Units to Switch.";

		/// <summary>
		/// Text forms of the general transaction, scheme, date, purchase and redeem codes MF015,
		/// MF002, MF003, MF023 and MF024.
		/// </summary>
		public static string STR_INVALID_TRANSACTION_TEXT="MF015:Invalid Transaction.";
		public static string STR_INVALID_SCHEME_TEXT="MF002:Invalid Scheme.";
		public static string STR_INVALID_PURCHASE_DATE_TEXT="MF003:Invalid Purchase Date.";
		public static string STR_INVALID_PURCHASE_TEXT="MF023:Purchase Order is not allowed for this scheme.";
		public static string STR_INVALID_REDEEM_TEXT="MF024:Redeem Order is not allowed for this scheme.";

		/// <summary>
		/// MF004, MF005 and MF007 carry the same wording, so only the code prefix shows which
		/// minimum check failed.
		/// </summary>
		public static string STR_INVALID_INITIAL_PURCHASE_AMOUNT_TEXT="MF004:Please Enter Purchase Amount Greater than Minimum Purchase Amount."; 
		public static string STR_INVALID_MIN_INITIAL_MUL_AMOUNT_TEXT="MF005:Please Enter Purchase Amount Greater than Minimum Purchase Amount.";
		/// <summary>
		/// MF006 and MF008 also share wording, and both report an amount that is not a multiple of
		/// the purchase multiple.
		/// </summary>
		public static string STR_INVALID_MIN_PURCHASE_AMOUNT_MUL_TEXT="MF006:Please Enter Purchase Amount in the Multiple of Purchase Multiples Amount.";
		public static string STR_INVALID_MIN_PURCHASE_AMOUNT_NEW_TEXT="MF007:Please Enter Purchase Amount Greater than Minimum Purchase Amount.";
		public static string STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_NEW_TEXT="MF008:Please Enter Purchase Amount in the Multiple of Purchase Multiples Amount.";
		public static string STR_INVALID_MIN_PURCHASE_AMOUNT_EXISTING_TEXT="MF009:Please Enter Purchase Amount Greater than Add In Investment Amount.";
		public static string STR_INVALID_MIN_PURCHASE_MUL_AMOUNT_EXISTING_TEXT="MF010:Please Enter Purchase Amount in the Multiple of Add In Investment Multiple Amount.";
		/// <summary>
		/// Redemption limits: MF011 and MF012 check amounts, and MF013 and MF014 check units, each
		/// against a minimum and then against a multiple.
		/// </summary>
		public static string STR_INVALID_MIN_REDEMPTION_AMOUNT_TEXT="MF011:Please Enter Redemption Amount Greater than Minimum Redemption Amount.";
		public static string STR_INVALID_MIN_REDEMPTION_MUL_AMOUNT_TEXT="MF012:Please Enter Redemption Amount in the Multiple of Redemption Multiples Amount.";
		public static string STR_INVALID_MIN_REDEMPTION_UNITS_TEXT="MF013:Please Enter Redemption Units Greater than Minimum Redemption Units.";
		public static string STR_INVALID_MIN_REDEMPTION_MUL_UNITS_TEXT="MF014:Please Enter Redemption Units in the Multiple of Redemption Multiples Units.";
        /// <summary>
        /// Texts for the minimum-balance codes MF046 and MF047 declared above.
        /// </summary>
        public static string STR_INVALID_MIN_BALANCE_UNITS_TEXT="MF046:Please Maintain Minimum Balance Units.";
        public static string STR_INVALID_MIN_BALANCE_AMOUNT_TEXT="MF047:Please Maintain Minimum Balance Amount.";

		//USER DETAILS ERROR CODES
		public static string STR_VALID_USER_DETAILS="MF025";
		/// <summary>
		/// User-details group: MF025 means valid and MF026 means invalid. Despite the
		/// STR_VALID_USER_ prefix, MF027 to MF045 each pair with a message reporting one missing
		/// field.
		/// </summary>
		public static string STR_INVALID_USER_DETAILS="MF026";
		public static string STR_VALID_USER_NAME="MF027";
		public static string STR_VALID_USER_ADDRESS="MF028";
		public static string STR_VALID_USER_CITY="MF029";
		public static string STR_VALID_USER_PIN="MF030";
		public static string STR_VALID_USER_STATE="MF031";
		public static string STR_VALID_USER_EMAIL="MF032";
		public static string STR_VALID_USER_ACCOUNTNO="MF033";
		public static string STR_VALID_USER_ACCOUNTTYPE="MF034";
		public static string STR_VALID_USER_BANKNAME="MF035";
		public static string STR_VALID_USER_BRANCHNAME="MF036";
		public static string STR_VALID_USER_BANKCITY="MF037";
		public static string STR_VALID_USER_LOCATIONCODE="MF038";
		public static string STR_VALID_USER_OCCUPATIONCODE="MF039";
		public static string STR_VALID_USER_TAXSTATUS="MF040";
		public static string STR_VALID_USER_FORM6061="MF041";
		public static string STR_VALID_USER_JH1FORM6061="MF042";
		public static string STR_VALID_USER_JH2FORM6061="MF043";
		public static string STR_VALID_USER_GFORM6061="MF044";
		public static string STR_VALID_USER_GUARDIANNAME="MF045";
		/// <summary>
		/// MF027 to MF032 and MF038 to MF040 ask the user to submit user details, naming the
		/// missing investor field in parentheses.
		/// </summary>
		public static string STR_VALID_USER_NAME_TEXT="MF027:Kindly submit user details (Investor Name not found).";
		public static string STR_VALID_USER_ADDRESS_TEXT="MF028:Kindly submit user details (Investor Address not found).";
		public static string STR_VALID_USER_CITY_TEXT="MF029:Kindly submit user details (Investor City not found).";
		public static string STR_VALID_USER_PIN_TEXT="MF030:Kindly submit user details (Investor Pin No not found).";
		public static string STR_VALID_USER_STATE_TEXT="MF031:Kindly submit user details (Investor State not found).";
		public static string STR_VALID_USER_EMAIL_TEXT="MF032:Kindly submit user details (Investor Email not found).";
		/// <summary>
		/// MF033 to MF037 ask for bank details instead of user details: account number, account
		/// type, bank name, branch name and bank city.
		/// </summary>
		public static string STR_VALID_USER_ACCOUNTNO_TEXT="MF033:Kindly submit bank details (Investor Account No not found).";
		public static string STR_VALID_USER_ACCOUNTTYPE_TEXT="MF034:Kindly submit bank details (Investor Account Type not found).";
		public static string STR_VALID_USER_BANKNAME_TEXT="MF035:Kindly submit bank details (Investor Bank Name not found).";
		public static string STR_VALID_USER_BRANCHNAME_TEXT="MF036:Kindly submit bank details (Investor Branch Name not found).";
		public static string STR_VALID_USER_BANKCITY_TEXT="MF037:Kindly submit bank details (Investor Bank City not found).";
		public static string STR_VALID_USER_LOCATIONCODE_TEXT="MF038:Kindly submit user details (Investor Location not found).";
		public static string STR_VALID_USER_OCCUPATIONCODE_TEXT="MF039:Kindly submit user details (Investor Occupation not found).";
		public static string STR_VALID_USER_TAXSTATUS_TEXT="MF040:Kindly submit user details (Investor Tax Status not found).";
		/// <summary>
		/// MF041 to MF044 report a missing PAN number or Form6061 for, in order, the investor, the
		/// first joint holder, the second joint holder and the guardian.
		/// </summary>
		public static string STR_VALID_USER_FORM6061_TEXT="MF041:Kindly submit user details (Investor PAN No or Form6061 not found).";
		public static string STR_VALID_USER_JH1FORM6061_TEXT="MF042:Kindly submit user details (First Joint Holder PAN No or Form6061 not found).";
		public static string STR_VALID_USER_JH2FORM6061_TEXT="MF043:Kindly submit user details (Second Joint Holder PAN No or Form6061 not found).";
		public static string STR_VALID_USER_GFORM6061_TEXT="MF044:Kindly submit user details (Guradian PAN No or Form6061 not found).";
		public static string STR_VALID_USER_GUARDIANNAME_TEXT="MF045:Kindly submit user details (Investor Guardian Name not found).";
		/// <summary>
		/// Text form of MF026, the general invalid-user-details code.
		/// </summary>
		public static string STR_INVALID_USER_DETAILS_TEXT="MF026:Invalid User Details.";
		//SCHEME DETAILS
		public static string STR_INVALID_BROKERCODE="MF048";
		/// <summary>
		/// Scheme group, MF048 to MF052: broker code, a scheme not yet open, an expired
		/// subscription end date, and inactive status. MF051 is the one success value in this
		/// group.
		/// </summary>
		public static string STR_INVALID_START_DATE="MF049";
		public static string STR_INVALID_END_DATE="MF050";
		public static string STR_VALID_PURCHASE_DATE="MF051";
		public static string STR_INVALID_STATUS="MF052";
		public static string STR_INVALID_BROKERCODE_TEXT="MF048:Broker code not found.";
		/// <summary>
		/// MF049 and MF050 bound the subscription window, covering a date before the scheme opens
		/// and a date after it closes.
		/// </summary>
		public static string STR_INVALID_START_DATE_TEXT="MF049:The Scheme is yet to open for subscription.";
		public static string STR_INVALID_END_DATE_TEXT="MF050:The End date to subscribe to the selected Scheme has Expired.";
		public static string STR_VALID_PURCHASE_DATE_TEXT="MF051:Valid Purchase Date.";
		public static string STR_INVALID_STATUS_TEXT="Scheme is not active for Transaction.";
		
		
		
		//SYSTEMATIC
		public static string STR_INVALID_SIP="MF053";
		/// <summary>
		/// Systematic group: MF053 to MF056 reject SIP, SWP, STP or switch orders for a scheme.
		/// MF057 to MF060 check SIP amount, minimum dues, maximum dues and aggregate amount. MF061
		/// to MF063 check the start date, period and amount.
		/// </summary>
		public static string STR_INVALID_SWP="MF054";
		public static string STR_INVALID_STP="MF055";
		public static string STR_INVALID_Switch="MF056";
		public static string STR_INVALID_MIN_SIP_AMOUNT="MF057";
		public static string STR_INVALID_MIN_SIP_DUES="MF058";
		public static string STR_INVALID_MAX_SIP_DUES="MF059";
		public static string STR_INVALID_MIN_SIP_AGGREGATEAMOUNT="MF060";
		public static string STR_INVALID_SYSTEMATIC_DATE="MF061";
		public static string STR_INVALID_SYSTEMATIC_PERIOD="MF062";
		public static string STR_INVALID_SYSTEMATIC_AMOUNT="MF063";



		/// <summary>
		/// Text forms of MF053 to MF056; each says that order type is not allowed for the chosen
		/// scheme.
		/// </summary>
		public static string STR_INVALID_SIP_TEXT="MF053:SIP Order is not allowed for this scheme.";
		public static string STR_INVALID_SWP_TEXT="MF054:SWP Order is not allowed for this scheme.";
		public static string STR_INVALID_STP_TEXT="MF055:STP Order is not allowed for this scheme.";
		public static string STR_INVALID_Switch_TEXT="MF056:Switch Order is not allowed for this scheme.";
		public static string STR_INVALID_MIN_SIP_AMOUNT_TEXT="MF057:Please Enter Amount Greater than Minimum Amount.";
		/// <summary>
		/// MF058 and MF059 bound the enrolment period from below and from above, in dues.
		/// </summary>
		public static string STR_INVALID_MIN_SIP_DUES_TEXT="MF058:Please Enter Enrolment Period Greater than Minimum Dues.";
		public static string STR_INVALID_MAX_SIP_DUES_TEXT="MF059:Please Enter Enrolment Period less than Maximum Dues.";
		public static string STR_INVALID_MIN_SIP_AGGREGATEAMOUNT_TEXT="MF060:Please Enter Amount Greater than Minimum Aggregate Amount.";
		/// <summary>
		/// MF061 expects a start date chosen from the scheme's list of starting dates, not any
		/// date.
		/// </summary>
		public static string STR_INVALID_SYSTEMATIC_DATE_TEXT="MF061:Please Enter Starting Date from available Starting Dates.";
		public static string STR_INVALID_SYSTEMATIC_PERIOD_TEXT="MF062:Please Enrolment Period Greater than Minimum Period.";
		/// <summary>
		/// MF063 and MF057 share the same wording, so only the prefix separates the systematic
		/// amount check from the SIP amount check.
		/// </summary>
		public static string STR_INVALID_SYSTEMATIC_AMOUNT_TEXT="MF063:Please Enter Amount Greater than Minimum Amount.";
	
		




		//STP
		public static string STR_INVALID_STATUS_STPOUT_TEXT="MF064:STP Out Scheme is not active for Transaction.";
		/// <summary>
		/// The STP Out and STP In texts reuse the same prefixes, MF064 to MF066, and the SWP option
		/// texts below reuse MF066 and MF067.
		/// </summary>
		public static string STR_INVALID_STPOUT_TEXT="MF065:STP Order is not allowed for STP Out Scheme.";
		public static string STR_INVALID_FIXEDOPTION_STPOUT_TEXT="MF066:Fixed Option is not available for STP Out Scheme.";
		public static string STR_INVALID_CAPAPPOPTION_STPOUT_TEXT="MF067:Captial Appreciation Option is not available for STP Out Scheme.";
	

		/// <summary>
		/// These STP In texts differ from the STP Out texts above only in wording; their code
		/// prefixes repeat MF064, MF065 and MF066.
		/// </summary>
		public static string STR_INVALID_STATUS_STPIN_TEXT="MF064:STP In Scheme is not active for Transaction.";
		public static string STR_INVALID_STPIN_SCHEME_TEXT="MF065:STP Order is not allowed for STP In Scheme.";
		public static string STR_INVALID_STPIN_TEXT="MF066:STP In Order is not allowed for STP In Scheme.";
		
		/// <summary>
		/// SWP option checks share codes with the STP Out option checks: fixed option is MF066 and
		/// capital appreciation is MF067.
		/// </summary>
		public static string STR_INVALID_FIXEDOPTION_SWP_TEXT="MF066:Fixed Option is not available for this Scheme.";
		public static string STR_INVALID_CAPAPPOPTION_SWP_TEXT="MF067:Captial Appreciation Option is not available for this Scheme.";

		


		//STP
		public static string STR_INVALID_STATUS_STPOUT="MF064";
		/// <summary>
		/// The bare codes mirror the texts. MF064 and MF065 each serve two fields, MF066 serves
		/// three and MF067 serves two, so a caller holding only the code cannot tell STP Out, STP
		/// In and SWP apart.
		/// </summary>
		public static string STR_INVALID_STPOUT="MF065";
		public static string STR_INVALID_FIXEDOPTION_STPOUT="MF066";
		public static string STR_INVALID_CAPAPPOPTION_STPOUT="MF067";
	

		/// <summary>
		/// STP In bare codes, identical in value to the STP Out codes above.
		/// </summary>
		public static string STR_INVALID_STATUS_STPIN="MF064";
		public static string STR_INVALID_STPIN_SCHEME="MF065";
		public static string STR_INVALID_STPIN="MF066";
		
		/// <summary>
		/// SWP bare codes, identical in value to the STP Out option codes MF066 and MF067.
		/// </summary>
		public static string STR_INVALID_FIXEDOPTION_SWP="MF066";
		public static string STR_INVALID_CAPAPPOPTION_SWP="MF067";

		
		//Switch Out Ecode
		public static string STR_INVALID_STATUS_SWITCHOUT="MF068";
		/// <summary>
		/// Switch Out uses MF068 and MF069, separate from Switch In.
		/// </summary>
		public static string STR_INVALID_SWITCHOUT="MF069";

		public static string STR_INVALID_STATUS_SWITCHOUT_TEXT="MF068:Switch Out Scheme is not active for Transaction.";
		public static string STR_INVALID_SWITCHOUT_TEXT="MF069:Switch Order is not allowed for Switch Out Scheme.";
		
		/// <summary>
		/// Switch In has its own codes, MF070 and MF071, unlike STP In, which shares codes with STP
		/// Out.
		/// </summary>
		public static string STR_INVALID_STATUS_SWITCHIN="MF070";
		public static string STR_INVALID_SWITCHIN="MF071";


		public static string STR_INVALID_STATUS_SWITCHIN_TEXT="MF070:Switch In Scheme is not active for Transaction.";
		public static string STR_INVALID_SWITCHIN_TEXT="MF071:Switch Order is not allowed for Switch In Scheme.";

        //New Errors added
        public static string STR_INVALID_NAV="MF072";
        /// <summary>
        /// MF072 is reported when no NAV value is available, and the message directs the user to
        /// the broker.
        /// </summary>
        public static string STR_INVALID_NAV_TEXT="MF072:NAV not available.Kindly contact Broker.";

        public static string STR_INVALID_SCHEMEBANKDETAILS="MF073";
        /// <summary>
        /// MF073 covers missing scheme bank details and also directs the user to the broker.
        /// </summary>
        public static string STR_INVALID_SCHEMEBANKDETAILS_TEXT="MF073:Scheme Bank Details are not available.Kindly contact Broker.";

        public static string STR_FAILED_OPERATION="MF074";
        /// <summary>
        /// MF074 is the generic message for a transaction that failed while being processed.
        /// </summary>
        public static string STR_FAILED_OPERATION_TEXT="MF074:An error occurred while processing transaction.";

        public static string STR_INSUFFICIENT_FUND="MF075";
        /// <summary>
        /// MF075 means that no available product holds enough funds.
        /// </summary>
        public static string STR_INSUFFICIENT_FUND_TEXT="MF075:Insufficient Funds in all available Products.";

        //New Errors added to include KYC check
        public static string STR_INVALID_KYC="MF076";
        /// <summary>
        /// The 50,000 figure in the MF076 KYC message exists only in the text; this class holds no
        /// numeric field for that limit.
        /// </summary>
        public static string STR_INVALID_KYC_TEXT="MF076:For Investment more than 50,000 KYC is mandatory.Kindly complete the KYC details";
		#endregion
    }
}
