/*
 * Defines the mutual fund module's shared compile-time constants and runs no code. They cover
 * integer permission and order codes, the short string codes for transactions, holdings and
 * registrars, the display labels paired with those codes, and the element and field names for XML
 * data. Callers compare their own values against these. Many strings repeat across groups (SI,
 * DEFAULT, STATUS, AMCCODE, F), so code reading a value must already know which field it came
 * from.
 */
using System;

namespace MFComp
{
    /// <summary>
    /// Every member is a const, so the compiler copies each value into every assembly that
    /// references it. Changing a value here only reaches code that is rebuilt against this class.
    /// The class has no instance members, so creating an instance gains nothing.
    /// </summary>
    public class MFConstants
    {
        #region "ACL Constants"

        /// <summary>
        /// The permission codes run from 0 to 48 with no gaps or repeats, 49 in all, so the next
        /// new permission would take 49. Code that compares against these ints depends on the exact
        /// numbers, so renumbering an entry changes which permission any existing number means.
        /// </summary>
        public const int C_V_ACL_PLACE_ORDER = 0;
        public const int C_V_ACL_MODIFY_ORDER = 1;
        public const int C_V_ACL_CANCEL_ORDER = 2;
        public const int C_V_ACL_REJECT_ORDER = 3;
		public const int C_V_ACL_PLACE_ORDERSYSTEMATIC = 4;
		public const int C_V_ACL_VIEW_ORDERBOOK = 5;
        public const int C_V_ACL_VIEW_UNITHOLDINGS = 6;
        public const int C_V_ACL_IMPORT_UNITHOLDINGS = 7;
        public const int C_V_ACL_IMPORT_TRANSACTION = 8;
        public const int C_V_ACL_EXPORT_TRANSACTION = 9;
        public const int C_V_ACL_IMPORT_NAV = 10;
		public const int C_V_ACL_MODIFY_NAV = 11;
		public const int C_V_ACL_ACLALLOCATION = 12;
		public const int C_V_ACL_IMPORT_BROKER_CODE = 13;
		public const int C_V_ACL_EXPORT_ADDRESS = 14;
		public const int C_V_ACL_EDIT_NOMINATION = 15;
		public const int C_V_ACL_EXPORT_NOMINATION = 16;
		public const int C_V_ACL_PENDING_NOMINATION = 17;
		public const int C_V_ACL_EDIT_DIVIDEND = 18;
		public const int C_V_ACL_EXPORT_DIVIDEND = 19;
		public const int C_V_ACL_PENDING_DIVIDEND = 20;
		public const int C_V_ACL_VIEW_FUNDALLOCATION = 21;
		public const int C_V_ACL_EDIT_FUNDALLOCATION = 22;
		public const int C_V_ACL_IMPORT_FUNDALLOCATION = 23;
		public const int C_V_ACL_ADD_AMC = 24;
		public const int C_V_ACL_MODIFY_AMC = 25;
		public const int C_V_ACL_IMPORT_AMC = 26;
		public const int C_V_ACL_ADD_RTA = 27;
		public const int C_V_ACL_MODIFY_RTA = 28;
		public const int C_V_ACL_IMPORT_RTA = 29;
		public const int C_V_ACL_ADD_SCHEME = 30;
		public const int C_V_ACL_MODIFY_SCHEME = 31;
		public const int C_V_ACL_IMPORT_SCHEME = 32;
		public const int C_V_ACL_ADD_PLAN = 33;
		public const int C_V_ACL_MODIFY_PLAN = 34;
		public const int C_V_ACL_IMPORT_PLAN = 35;
		public const int C_V_ACL_ADD_OPTION = 36;
		public const int C_V_ACL_MODIFY_OPTION = 37;
		public const int C_V_ACL_IMPORT_OPTION = 38;
		public const int C_V_ACL_ADD_SUBOPTION = 39;
		public const int C_V_ACL_MODIFY_SUBOPTION = 40;
		public const int C_V_ACL_IMPORT_SUBOPTION = 41;
		public const int C_V_ACL_ADD_ERRORCODE = 42;
		public const int C_V_ACL_MODIFY_ERRORCODE = 43;
		public const int C_V_ACL_IMPORT_ERRORCODE = 44;
		public const int C_V_ACL_ADD_NONBUSINESSDAY = 45;
		public const int C_V_ACL_MODIFY_NONBUSINESSDAY = 46;
		public const int C_V_ACL_DELETE_NONBUSINESSDAY = 47;
		public const int C_V_ACL_IMPORT_NONBUSINESSDAY = 48;

		#endregion

		#region "Order Placement"
		
		/// <summary>
		/// The order action codes start at 1, as do the order status codes below, so the same int
		/// means different things in each group. A 1 is a new order here but an accepted order in
		/// the status list, and code must never use one group's constants to test the other's
		/// values.
		/// </summary>
		public const int    C_V_NEW_ORDER		=	1;
		public const int	C_V_MODIFY_ORDER	=	2;
		public const int	C_V_CANCEL_ORDER	=	3;
		public const int    C_V_INSTALMENT_ORDER =  4;

		/// <summary>
		/// Each status int from 1 to 5 lines up with the status string of the same name below.
		/// Converting between them has to keep that one-to-one match.
		/// </summary>
		public const int    C_V_ACCEPTED_ORDER	=	1;
		public const int    C_V_PENDING_ORDER	=	2;
		public const int    C_V_COMPLETED_ORDER	=	3;
		public const int    C_V_REJECTED_ORDER	=	4;
		public const int    C_V_CANCELLED_ORDER	=	5;
		public const string C_S_ACCEPTED_ORDER =	"accepted";
		/// <summary>
		/// The pending status is written and matched as the word "exported", not "pending". A check
		/// for pending orders by text must compare against this constant and not against a word
		/// built from its name.
		/// </summary>
		public const string C_S_PENDING_ORDER =     "exported";
		public const string C_S_COMPLETED_ORDER =   "completed";
		public const string C_S_REJECTED_ORDER =    "rejected";
		public const string C_S_CANCELLED_ORDER =   "cancelled";

		/// <summary>
		/// These systematic transaction type ints run SIP, SWP, STP, Switch, from 1 to 4. They are
		/// separate from the string codes SIP, STP, SWP and Switch further down, which are listed
		/// in a different order.
		/// </summary>
		public const int    C_V_TRANSTYPE_SIP    = 1;
		public const int    C_V_TRANSTYPE_SWP    = 2;
		public const int    C_V_TRANSTYPE_STP    = 3;
		public const int    C_V_TRANSTYPE_SWITCH = 4;
 		
		#endregion

		#region "PickListing And PickDBIndex Constants"

		/// <summary>
		/// The product code is an int, while the transaction flag beside it is a string. That flag
		/// has the same value "MF" as C_S_MUTUALFUND_VAL below, but the two are separate constants,
		/// so changing one leaves the other as it is.
		/// </summary>
		public const int		C_V_RMS_MFPRODUCTCODE_VAL				=	2;
		public const string		C_S_RMS_MFTRANSACTIONFLAG_VAL			=	"MF";

		#region "Transaction Constant Values..."
			
		public const string		C_S_MUTUALFUND_VAL							=	"MF";

		/// <summary>
		/// Short transaction codes. Each one pairs with the _TEXT label of the same suffix further
		/// down; for example "P" goes with "Purchase". The match is case-sensitive under ordinary
		/// string comparison, so a lowercase "p" would not match.
		/// </summary>
		public const string		C_S_TRANSACTION_PURCHASE_VAL				=	"P";
		public const string		C_S_TRANSACTION_REDEEM_VAL					=	"R";
		public const string		C_S_TRANSACTION_SIP_VAL						=	"SIP";
		public const string		C_S_TRANSACTION_STP_VAL						=	"STP";
		public const string		C_S_TRANSACTION_SWP_VAL						=	"SWP";
		public const string		C_S_TRANSACTION_SWITCH_VAL					=	"Switch";
		/// <summary>
		/// The switch-in code "SI" is the same string as the single holding code
		/// C_S_HOLDNATURE_SINGLE_VAL, so a bare "SI" can't be classed without knowing its field.
		/// </summary>
		public const string		C_S_TRANSACTION_SWITCHIN_VAL				=	"SI";
		public const string		C_S_TRANSACTION_SWITCHOUT_VAL				=	"SO";
		public const string		C_S_TRANSACTION_TRANSFERIN_VAL				=	"TI";
		public const string		C_S_TRANSACTION_TRANSFEROUT_VAL				=	"TO";
		public const string		C_S_TRANSACTION_DIVIDENDREINVESTMENT_VAL		=	"DR";
		public const string		C_S_TRANSACTION_IMPORTUNITHOLDING_VAL		=	"IH";

		/// <summary>
		/// Transfer codes differ by registrar group. Every transfer-in value is "SI", and the
		/// transfer-out values are "SO" except for the FRAN entry, which is "STPO". Code that picks
		/// a code must choose by registrar and not assume "SO".
		/// </summary>
		public const string		C_S_TRANS_KRAVY_TRANSFERIN_VAL				=	"SI";
		public const string		C_S_TRANS_KRAVY_TRANSFEROUT_VAL				=	"SO";
		public const string		C_S_TRANS_FRAN_TRANSFERIN_VAL				=	"SI";
		public const string		C_S_TRANS_FRAN_TRANSFEROUT_VAL				=	"STPO";
		public const string		C_S_TRANS_DISPL_TRANSFERIN_VAL				=	"SI";
		public const string		C_S_TRANS_DISPL_TRANSFEROUT_VAL				=	"SO";

		/// <summary>
		/// Display labels, one for each transaction code above. SIP, STP, SWP and Switch use the
		/// same text as their codes. The import-holding label reads "Old Holdings" and not the
		/// constant's name.
		/// </summary>
		public const string		C_S_TRANSACTION_PURCHASE_TEXT				=	"Purchase";
		public const string		C_S_TRANSACTION_REDEEM_TEXT					=	"Redeem";
		public const string		C_S_TRANSACTION_SIP_TEXT					=	"SIP";
		public const string		C_S_TRANSACTION_STP_TEXT					=	"STP";
		public const string		C_S_TRANSACTION_SWP_TEXT					=	"SWP";
		public const string		C_S_TRANSACTION_SWITCH_TEXT					=	"Switch";
		public const string		C_S_TRANSACTION_SWITCHIN_TEXT				=	"SwitchIn";
		public const string		C_S_TRANSACTION_SWITCHOUT_TEXT				=	"SwitchOut";
		public const string		C_S_TRANSACTION_TRANSFERIN_TEXT				=	"TransferIn";
		public const string		C_S_TRANSACTION_TRANSFEROUT_TEXT			=	"TransferOut";
		public const string		C_S_TRANSACTION_DIVIDENDREINVESTMENT_TEXT	=	"Dividend Reinvestment";
		public const string		C_S_TRANSACTION_IMPORTUNITHOLDING_TEXT		=	"Old Holdings";

		public const string		C_S_SUBTRANSACTIONTYPE_NORMAL_TEXT			=	"Normal";
		/// <summary>
		/// Unlike the normal sub-type, which is the full word "Normal", the systematic sub-type is
		/// the single letter "S". A check for either one has to use these exact strings.
		/// </summary>
		public const string		C_S_SUBTRANSACTIONTYPE_SYSTEMATIC_TEXT		=	"S";
		/// <summary>
		/// Each holding-nature label has a two-letter code in the next group. The
		/// anyone-or-survivor label is just "Anyone", while its code is "AS".
		/// </summary>
		public const string		C_S_HOLDNATURE_SINGLE_TEXT					=	"Single";
		public const string		C_S_HOLDNATURE_JOINT_TEXT					=	"Joint";
		public const string		C_S_HOLDNATURE_ANYONEORSURVIVOR_TEXT		=	"Anyone";
		public const string		C_S_HOLDNATURE_SINGLE_VAL					=	"SI";
		public const string		C_S_HOLDNATURE_JOINT_VAL					=	"JO";
		public const string		C_S_HOLDNATURE_ANYONEORSURVIVOR_VAL			=	"AS";
	
		/// <summary>
		/// This dividend field takes three values and is not a yes/no flag. "Y" means reinvestment,
		/// "N" means payout and "Z" means growth, so a test such as "not Y" would treat growth the
		/// same as payout.
		/// </summary>
		public const string		C_S_DIVIDENDPAYOUT_VAL						=	"N";
		public const string		C_S_DIVIDENDREINVESTMENT_VAL				=	"Y";
		public const string		C_S_GROWTH_VAL								=	"Z";

		#endregion

		#region "RTA Constant Values..."

		/// <summary>
		/// Registrar name codes, upper case. "DEFAULT" appears here and again among the AMC codes
		/// and the payout fields, so that string alone doesn't show which list it came from.
		/// </summary>
		public const string		C_S_RTACODE_CAMS_TEXT					=		"CAMS";
		public const string		C_S_RTACODE_FRANKLIN_TEXT				=		"FRANKLIN";
		public const string		C_S_RTACODE_KARVY_TEXT					=		"KARVY";
		public const string		C_S_RTACODE_DEFAULT_TEXT				=		"DEFAULT";
		public const string		C_S_RTACODE_DISPL_TEXT					=		"DISPL";

		#endregion

		#region "AMC Constant Values..."

		/// <summary>
		/// AMC short codes are mostly abbreviations, and these string values are what gets
		/// compared, not the constant names.
		/// </summary>
		public const string		C_S_AMCCODE_RELIANCE_TEXT				=		"RMF";
		public const string		C_S_AMCCODE_FRANKLIN_TEXT				=		"FTI";
		public const string		C_S_AMCCODE_DEFAULT_TEXT				=		"DEFAULT";
		public const string		C_S_AMCCODE_BIRLA_TEXT					=		"BSL";
		public const string		C_S_AMCCODE_HSBC_TEXT					=		"HSBC";
		public const string		C_S_AMCCODE_ICICI_TEXT					=		"ICICI";
		public const string		C_S_AMCCODE_PRINCIPAL_TEXT				=		"PMF";
		public const string		C_S_AMCCODE_STNDCHART_TEXT				=		"SCMF";
		public const string		C_S_AMCCODE_DBS_TEXT					=		"DBS";
		public const string		C_S_AMCCODE_SBI_TEXT					=		"SBI";
		public const string		C_S_AMCCODE_UTI_TEXT					=		"UTI";
		public const string		C_S_AMCCODE_TATA_TEXT					=		"TATA";
		public const string		C_S_AMCCODE_KOTAK_TEXT					=		"KMF";
		public const string		C_S_AMCCODE_SMCG_TEXT					=		"SBMF";
		public const string		C_S_AMCCODE_ING_TEXT					=		"ING";
        public const string		C_S_AMCCODE_OPTIMIX_TEXT				=		"OMF";

		#endregion

		#region "Scheme Constants"
		
		/// <summary>
		/// Four-letter day-rule codes, each paired with the _TEXT label of the same suffix just
		/// below.
		/// </summary>
		public const string		C_S_SCHEME_FREQ_ABD_VAL					=		"ABD";
		public const string		C_S_SCHEME_FREQ_LBD_VAL					=		"LBD";
		public const string		C_S_SCHEME_FREQ_FBD_VAL					=		"FBD";
		public const string		C_S_SCHEME_FREQ_ATD_VAL					=		"ATD";

		public const string		C_S_SCHEME_FREQ_ABD_TEXT				=		"Any Business Day";
		public const string		C_S_SCHEME_FREQ_LBD_TEXT				=		"Last Business Day";
		public const string		C_S_SCHEME_FREQ_FBD_TEXT				=		"First Business Day";
		public const string		C_S_SCHEME_FREQ_ATD_TEXT				=		"Any Transaction Day";
		/// <summary>
		/// The monthly, quarterly, weekly and fortnightly labels have no short _VAL code in this
		/// group. Their _VAL forms come next and hold the same full words.
		/// </summary>
		public const string		C_S_SCHEME_FREQ_MON_TEXT				=		"Monthly";
		public const string		C_S_SCHEME_FREQ_QUA_TEXT				=		"Quarterly";
		public const string		C_S_SCHEME_FREQ_WEE_TEXT				=		"Weekly";
		public const string		C_S_SCHEME_FREQ_FORT_TEXT				=		"Fortnightly";

		/// <summary>
		/// These _VAL constants hold full words equal to the _TEXT labels above. The single-letter
		/// codes for the same frequencies are at C_V_SCHEME_FREQ_*_TEXT in the common group below,
		/// where the suffixes are the other way round.
		/// </summary>
		public const string		C_V_SCHEME_FREQ_MON_VAL				=		"Monthly";
		public const string		C_V_SCHEME_FREQ_QUA_VAL				=		"Quarterly";
		public const string		C_V_SCHEME_FREQ_WEE_VAL				=		"Weekly";
		public const string		C_V_SCHEME_FREQ_FORT_VAL				=		"Fortnightly";
		
		/// <summary>
		/// The fixed option uses "Fixed" as both label and value. Capital appreciation uses a long
		/// label and the shorter value "CapApp", and its export letters are in C_V_EXPORT_OPTION_*.
		/// </summary>
		public const string		C_S_SCHEME_OPTION_FIXED_TEXT			=		"Fixed";
		public const string		C_V_SCHEME_OPTION_FIXED_VAL			=		"Fixed";
		public const string		C_S_SCHEME_OPTION_CAPAPP_TEXT			=		"Capital Appreciation";
		public const string		C_V_SCHEME_OPTION_CAPAPP_VAL			=		"CapApp";

		#endregion

		#region "FolioType Constants"

		/// <summary>
		/// Folio type strings are upper case, so a case-sensitive comparison against "Online" would
		/// not match.
		/// </summary>
		public const string		C_S_FOLIO_TYPE_ONLINE_TEXT				=		 "ONLINE";
		public const string		C_S_FOLIO_TYPE_OFFLINE_TEXT				=		 "OFFLINE";

		#endregion

		#region "REMITTANCE ARRANGEMENT Constants"
		
		/// <summary>
		/// The remittance values are all strings, including the digit-only ones, so they compare
		/// and join as text and not as numbers.
		/// </summary>
		public const string		C_S_REMITTANCE_FIRSTDIGIT_TEXT		=		 "6";
		public const string		C_S_REMITTANCE_UFCCODE_TEXT			=		 "500";
		public const string		C_S_REMITTANCE_SALE_TEXT			=		 "S";
		/// <summary>
		/// Each registrar name in these constants has its own one-character string code, from "1"
		/// to "4".
		/// </summary>
		public const string		C_S_REMITTANCE_UTITSL_TEXT			=		 "1";
		public const string		C_S_REMITTANCE_CAMS_TEXT			=		 "2";
		public const string		C_S_REMITTANCE_KARVY_TEXT			=		 "3";
		public const string		C_S_REMITTANCE_DFSSL_TEXT			=	  	 "4"; 

		#endregion

        #endregion

		#region "XML Strings"

		#region "Transaction Return Codes"

		/// <summary>
		/// Return-code names, matched as exact upper-case strings.
		/// </summary>
		public const string STR_CREDITAMOUNT_CODE = "CREDITAMOUNT";
		public const string STR_DEBITAMOUNT_CODE = "DEBITAMOUNT";

		#endregion

		#region "AMC Constant Values..."

		/// <summary>
		/// These are upper-case field names for AMC records. "RTACODE", the address fields, CITY,
		/// STATE, PIN, PHONE, the fax fields, EMAIL, WEBSITE and STATUS are the same strings as the
		/// RTA names further down. A record's type therefore has to come from its enclosing node
		/// and not from its field names.
		/// </summary>
		public const string		STR_AMC_CODE							=		"AMCCODE";
		public const string		STR_AMC_AMCCODE							=		"AMCAMCCODE";
		public const string		STR_AMC_NAME							=		"AMCNAME";
		public const string		STR_AMC_RTACODE							=		"RTACODE";
		public const string		STR_AMC_ADDRESS1						=		"ADDRESS1";
		public const string		STR_AMC_ADDRESS2						=		"ADDRESS2";
		public const string		STR_AMC_ADDRESS3						=		"ADDRESS3";
		public const string		STR_AMC_CITY							=		"CITY";
		public const string		STR_AMC_STATE							=		"STATE";
		public const string		STR_AMC_PIN								=		"PIN";			
		public const string		STR_AMC_PHONE							=		"PHONE";
		public const string		STR_AMC_FAXRES							=		"FAXRES";
		public const string		STR_AMC_FAXOFFICE						=		"FAXOFFICE";
		public const string		STR_AMC_EMAIL							=		"EMAIL";
		public const string		STR_AMC_WEBSITE							=		"WEBSITE";
		public const string		STR_AMC_TRUSTEENAME						=		"TRUSTEENAME";
		public const string		STR_AMC_CHAIRMANNAME					=		"CHAIRMANNAME";
		public const string		STR_AMC_SPONSORNAME						=		"SPONSORNAME";
		public const string		STR_AMC_STATUS							=		"STATUS";
		public const string		STR_AMC_FOLIOSTATUS						=		"FOLIOSTATUS";

		#endregion

		#region "AMC Common Constant Values..."

		/// <summary>
		/// The leading "~" is the ASP.NET marker for the application root, which System.IO does not
		/// resolve. The path must be mapped to a physical location before a file is opened with it.
		/// </summary>
		public const string STR_MF_FILE_FORMAT								=		"~/Files/MFFileFormat.xml";

		#endregion

		#region "RTA Constant Values..."

		/// <summary>
		/// "RTACODE" here is the same string as STR_AMC_RTACODE, so the same field name links an
		/// AMC record to its registrar record.
		/// </summary>
		public const string		STR_RTA_CODE							=		"RTACODE";
		public const string		STR_RTA_NAME							=		"RTANAME";
		public const string		STR_RTA_ADDRESS1						=		"ADDRESS1";
		public const string		STR_RTA_ADDRESS2						=		"ADDRESS2";
		public const string		STR_RTA_ADDRESS3						=		"ADDRESS3";
		public const string		STR_RTA_CITY							=		"CITY";
		public const string		STR_RTA_STATE							=		"STATE";
		public const string		STR_RTA_PIN								=		"PIN";			
		public const string		STR_RTA_PHONE							=		"PHONE";
		public const string		STR_RTA_FAXRES							=		"FAXRES";
		public const string		STR_RTA_FAXOFFICE						=		"FAXOFFICE";
		public const string		STR_RTA_EMAIL							=		"EMAIL";
		public const string		STR_RTA_WEBSITE							=		"WEBSITE";
		public const string		STR_RTA_STATUS							=		"STATUS";

		#endregion

		#region "Plan Constant Values..."

		/// <summary>
		/// The plan, option, sub-option and error-code groups all name their status field "STATUS",
		/// the same string the AMC and RTA records use.
		/// </summary>
		public const string		STR_PLAN_CODE							=		"PLANCODE";
		public const string		STR_PLAN_NAME							=		"PLANNAME";
		public const string		STR_PLAN_STATUS							=		"STATUS";

		#endregion

		#region "Option Constant Values..."

		public const string		STR_OPTION_CODE							=		"OPTIONCODE";
		public const string		STR_OPTION_NAME							=		"OPTIONNAME";
		public const string		STR_OPTION_STATUS						=		"STATUS";

		#endregion

		#region "SubOption Constant Values..."

		public const string		STR_SUBOPTION_CODE						=		"SUBOPTIONCODE";
		public const string		STR_SUBOPTION_NAME						=		"SUBOPTIONNAME";
		public const string		STR_SUBOPTION_STATUS					=		"STATUS";

		#endregion

		#region "ErrorCode Constant Values..."

		public const string		STR_ERRORCODE_CODE						=		"ERRORCODECODE";
		public const string		STR_ERRORCODE_NAME						=		"ERRORCODENAME";
		public const string		STR_ERRORCODE_STATUS					=		"STATUS";

		#endregion

		#region "BrokerCode Common Constant Values..."

		/// <summary>
		/// STR_BROKER_CODE has the same value as STR_BROKERCODE_NODENAME, but the two are separate
		/// constants, and changing one leaves the other unchanged.
		/// </summary>
		public const string		STR_BROKER_CODE							=		"BROKERCODE";
		
		#endregion

		#region "AMC/RTA/UserCode and RemittanceCode Constant Values..."
 
		/// <summary>
		/// Field names that attach a user code and a remittance code to an AMC.
		/// </summary>
		public const string		STR_AMC_USER_CODE						=		"AMCUSERCODE";
		public const string		STR_AMC_REMITTANCE_CODE					=		"AMCREMITTANCECODE";

		#endregion

		#region "Scheme Constant Values..."

		/// <summary>
		/// Scheme and price field names. The price fields are NETASSETVALUE, REPURCHASEPRICE and
		/// SALEPRICE, all in upper case.
		/// </summary>
		public const string STR_SCHEME_CODE								=		"SCHEMECODE";
		public const string STR_SCHEME_NAME								=		"SCHEMENAME";
		public const string STR_NET_ASSET_VALUE							=		"NETASSETVALUE";
		public const string STR_REPURCHASE_PRICE						=		"REPURCHASEPRICE";
		public const string STR_SALE_PRICE								=		"SALEPRICE";
		/// <summary>
		/// DATE has no group prefix, and its value is the same string as STR_NONBUSINESSDAY_DATE.
		/// </summary>
		public const string DATE										=		"DATE";

		#endregion

		#region "User Code Constant Values..."

		/// <summary>
		/// The user-code field is named "USERID", the same string as STR_HOLDING_USERID.
		/// </summary>
		public const string STR_USER_CODE								=		"USERID";

		#endregion
		#region "Attribute Names..."

		/// <summary>
		/// Top-level names for each kind of record. Most of them match their constant's name, but
		/// holdings use "HOLDINGUPLOAD".
		/// </summary>
		public const string	STR_AMC_NODENAME							=		"AMC";
		public const string	STR_RTA_NODENAME							=		"RTA";
		public const string	STR_PLAN_NODENAME							=		"PLAN";
		public const string	STR_OPTION_NODENAME							=		"OPTION";
		public const string	STR_SUBOPTION_NODENAME						=		"SUBOPTION";
		public const string	STR_ERRORCODE_NODENAME						=		"ERRORCODE";
		public const string	STR_BROKERCODE_NODENAME						=		"BROKERCODE";
		public const string	STR_FUNDUPLOAD_NODENAME						=		"FUNDUPLOAD";
		/// <summary>
		/// The value here is "HOLDINGUPLOAD", not "UNITHOLDINGS". Data must use this exact string
		/// to be treated as holdings.
		/// </summary>
		public const string	STR_UNITHOLDINGS_NODENAME					=		"HOLDINGUPLOAD";
		public const string STR_SCHEMEBANKDETAILS_NODENAME				=		"SCHEMEBANKDETAILS";
		public const string	STR_NONBUSINESSDAY_NODENAME					=		"NONBUSINESSDAY";
		public const string STR_PAYOUT_NODENAME							=		"PAYOUT";

		#endregion
		#region "Holding Constant Node Values..."

		/// <summary>
		/// Holding field names. Several are the same strings used by other groups, such as USERID,
		/// SCHEMECODE, AMCCODE, ACCOUNTNO and BANKNAME, so they only mean a holding field inside a
		/// holding node.
		/// </summary>
		public const string	STR_HOLDING_USERID							=		"USERID";
		public const string	STR_HOLDING_SCHEMECODE						=		"SCHEMECODE";
		public const string	STR_HOLDING_AMCCODE							=		"AMCCODE";
		public const string	STR_HOLDING_DIVREINVEST						=		"DIVREINVEST";
		public const string	STR_HOLDING_FOLIONO							=		"FOLIONO";
		public const string	STR_HOLDING_FOLIOTYPE						=		"FOLIOTYPE";
		public const string	STR_HOLDING_HOLDINGMODE						=		"HOLDINGMODE";
		public const string	STR_HOLDING_BALANCEUNITS					=		"BALANCEUNITS";
		public const string	STR_HOLDING_AVGPURPRICE						=		"AVGPURPRICE";
		public const string	STR_HOLDING_COSTVALUE						=		"COSTVALUE";
		public const string	STR_HOLDING_ACCOUNTNO						=		"ACCOUNTNO";
		public const string	STR_HOLDING_ACCOUNTTYPE						=		"ACCOUNTTYPE";
		public const string	STR_HOLDING_BANKID							=		"BANKID";
		public const string	STR_HOLDING_BANKNAME						=		"BANKNAME";
		public const string	STR_HOLDING_BRANCHNAME						=		"BRANCHNAME";
		public const string	STR_HOLDING_BANKCITY						=		"BANKCITY";

		#endregion

		#region "SchemeBankDetails Constants..."

		/// <summary>
		/// Only the scheme name, account number and bank name are given for scheme bank details.
		/// </summary>
		public const string STR_SCHEMEBANKDETAILS_SCHEMENAME				=		"SCHEMENAME";	
		public const string STR_SCHEMEBANKDETAILS_ACCOUNTNO					=		"ACCOUNTNO";
		public const string STR_SCHEMEBANKDETAILS_BANKNAME					=		"BANKNAME";

		#endregion

		#region "NonBusinessDay Constants..."

		/// <summary>
		/// The non-business-day record has two fields: the date and a description.
		/// </summary>
		public const string STR_NONBUSINESSDAY_DATE						=		"DATE";
		public const string STR_NONBUSINESSDAY_DESCRIPTION				=		"DESCRIPTION";

		#endregion
 
        #region "Order Placement Constants"

		/// <summary>
		/// Unlike the upper-case groups above, the order field names use mixed case with
		/// underscores. XML names are case-sensitive, so "client_id" would not match "Client_ID".
		/// </summary>
		public const string STR_ORDER_NODENAME							=		"TRANSORDER";
		public const string STR_ORDER_CLIENT_ID							=		"Client_ID";
		public const string STR_ORDER_AMC_CODE							=		"AMC_Code";
		public const string STR_ORDER_SCHEME_CODE						=		"Scheme_Code";
		public const string STR_ORDER_TRANSACTION_TYPE				    =		"Tran_Type";
		public const string STR_ORDER_FOLIO_NO							=		"Folio_No";
		public const string STR_ORDER_BANK_ACCOUNT_NUMBER				=		"Bnk_Acc_Num";
		public const string STR_ORDER_BANK_ID						    =		"Bank_Id";
		public const string STR_ORDER_HOLD_MODE							=		"Hold_Mode";
		public const string STR_ORDER_DIV_REINV							=		"Div_Reinv";
		public const string STR_ORDER_REDEEM_OR_SWITCH_OPT				=		"Redeem_OR_Switch_Opt";
		/// <summary>
		/// The constant name ends in VALUE, but the element it names is "Redeem_OR_Switch_Units".
		/// </summary>
		public const string STR_ORDER_REDEEM_OR_SWITCH_VALUE            =		"Redeem_OR_Switch_Units";
		public const string	STR_ORDER_START_DATE						=		"Start_Date";
		public const string	STR_ORDER_FREQUENCY							=		"Frequency";
		public const string	STR_ORDER_ENROL_PER							=		"Enrol_Per";
		/// <summary>
		/// The purchase or instalment amount is read from a field named plainly "Amount".
		/// </summary>
		public const string	STR_ORDER_PUR_INSTALL_AMOUNT				=		"Amount";
		public const string	STR_ORDER_OPTION							=		"Option";
		public const string	STR_ORDER_SWITCH_OR_STP_IN_SCHEME			=		"Switch_OR_STP_In_Scheme";
		/// <summary>
		/// The element name ends exactly in "Div_Rein", and a match has to use this string as
		/// written.
		/// </summary>
		public const string	STR_ORDER_SWITCH_OR_STP_IN_SCHEME_DIV_REINV	=		"Switch_OR_STP_In_Scheme_Div_Rein";
		public const string	STR_ORDER_TNC								=		"TNC";

		#endregion

		#region "PayOut Constants"

		/// <summary>
		/// The payout fields use "AMCCODE", the same string as the AMC and holding groups, and a
		/// field literally named "DEFAULT".
		/// </summary>
		public const string STR_PAYOUT_AMCCODE							=		"AMCCODE";
		public const string STR_PAYOUT_PAYMEC  							=		"PAYMEC";
		public const string STR_PAYOUT_PAYMECDESC						=		"PAYMECDESC";
		public const string STR_PAYOUT_BANKCODE 						=		"BANKCODE";
		public const string STR_PAYOUT_DEFAULT 							=		"DEFAULT";
		public const string STR_PAYOUT_PAYMECBANKCODE					=		"PAYMECBANKCODE";
		
		#endregion

		#endregion
		#region "Common To All AMC's and RTA's Constants"

		/// <summary>
		/// The folio number separator is a single slash.
		/// </summary>
		public const string	C_S_FOLIONO_SEPARATOR						=		"/";
		/// <summary>
		/// Despite the _TEXT suffix, these hold the one-letter frequency codes M, Q, W and F.
		/// Weekly is "W" and fortnightly is "F".
		/// </summary>
		public const string	C_V_SCHEME_FREQ_MON_TEXT					=		"M";
		public const string	C_V_SCHEME_FREQ_QUA_TEXT					=		"Q";
		public const string	C_V_SCHEME_FREQ_WEE_TEXT					=		"W";
		public const string	C_V_SCHEME_FREQ_FORT_TEXT					=		"F";
		/// <summary>
		/// The export option codes are single letters. The fixed option's "F" is the same string as
		/// the fortnightly frequency code just above, so the field decides which one is meant.
		/// </summary>
		public const string	C_V_EXPORT_OPTION_FIXED_VAL					=		"F";
		public const string	C_V_EXPORT_OPTION_CAPAPP_VAL				=		"C";
		
		#endregion

        #region "CAMS AMC Constants"

		/// <summary>
		/// Fixed values for one registrar group's records: the POA type is "N" and the transaction
		/// mode is "W".
		/// </summary>
		public const string C_V_CAMS_POA_TYPE								=		"N";
		public const string C_V_CAMS_TRXN_MODE								=		"W";
		public const string C_V_CAMS_TRXN_SIGN_CONFN						=		"";

		#endregion

		#region "Franklin AMC Constants"

		/// <summary>
		/// This group sets the KYC flag to "Y", the POA status to "N", the mode to "W" and
		/// signature verification to "Y".
		/// </summary>
		public const string C_V_FRANKLIN_KYC_FLAG							=		"Y";
		public const string C_V_FRANKLIN_POA_STAT							=		"N";
		public const string C_V_FRANKLIN_MOD_TRXN							=		"W";
		public const string C_V_FRANKLIN_TRXN_SIGN_VF						=		"Y";

		#endregion

		#region "KRIS AMC Constants"

		/// <summary>
		/// This group has the same "N", "W" and "Y" values as the one above but no KYC flag.
		/// </summary>
		public const string C_V_KARVY_POA_STAT								=		"N";
		public const string C_V_KARVY_MOD_TRXN								=		"W";
		public const string C_V_KARVY_SIGN_VF								=		"Y";

		#endregion

		#region "DISPL RTA Constants"

		/// <summary>
		/// The email account statement flag "E" is found only in this group.
		/// </summary>
		public const string C_V_DISPL_POA_STAT								=		"N";
		public const string C_V_DISPL_MOD_TRXN								=		"W";
		public const string C_V_DISPL_SIGN_VF								=		"";
		public const string C_V_DISPL_EMAIL_ACC_STMT						=		"E";

		#endregion

		#region "TAX STATUS Constants"

		/// <summary>
		/// Tax status codes are strings. Comparison is by exact text, so a padded form such as "01"
		/// would not match the individual code "1".
		/// </summary>
		public const string C_V_TAXSTATUS_NRI_REPATRIABLE_NRO				=		"11";
		public const string C_V_TAXSTATUS_NRI_REPATRIABLE_NRE				=		"21";
		public const string C_V_TAXSTATUS_NRI_OTHERS						=		"24";
		public const string C_V_TAXSTATUS_NRI_HUF							=		"26";
		public const string C_V_TAXSTATUS_NRI_ON_BEHALF_OF_MINOR			=		"27";
		public const string C_V_TAXSTATUS_INDIVIDUAL						=		"1";

		#endregion

		#region "Karvy RTA Constants"

		/// <summary>
		/// The document type value contains spaces, and it is compared as the whole string.
		/// </summary>
		public const string C_V_KARVY_ACCOPENINGSOURCE						=		"ON";
		public const string C_V_KARVY_DOCUMENTTYPE							=		"AOF and PAN";

		#endregion
    }
}
