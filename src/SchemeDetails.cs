/*
 * Gathers the settings of one scheme, identified by a scheme code, by running a series of stored
 * procedures and copying columns of the first result row into private fields that are exposed
 * through plain get/set properties. A constructor stores the code and then calls the fetch methods
 * in a fixed order: the one-argument form loads only the basic and fund groups, while the
 * two-argument form loads every group. Each fetch method opens its own DataFetcher, closes it in a
 * finally block, and logs a nonzero return code or any exception through LogWriter instead of
 * throwing. Otherwise it fills its fields from the first row; the SIP, SWP and STP fetches also
 * read per-frequency rows from a second table. GetSchemeBasicDetails replaces the stored code with
 * the one the database returns, so it runs first and every later query uses that value.
 */
using System;
using System.Data;

namespace MFComp
{
    /// <summary>
    /// Holds the fetched settings in memory only; nothing here writes back to the database. Every
    /// property has a public setter, so a caller can overwrite any loaded value after the fetch
    /// methods have run.
    /// </summary>
    public class SchemeDetails
    {
        #region "Global Declarations for Accessing Database"
        /// <summary>
        /// Reassigned by every fetch method to a new DataFetcher for a single query, and closed in
        /// that method's finally block when it is still connected. Because the field is shared, two
        /// fetches running at once on one instance would overwrite each other's fetcher.
        /// </summary>
        GenericDBManipulation.DataFetcher df;
        #endregion

        #region "Global Declarations for SchemeDetails"
        /// <summary>
        /// One DataSet per fetch method. Each method first sets its own field to an empty DataSet
        /// and then replaces it with the result of ExecuteDataSet. None of these fields is returned
        /// by a property, so callers only see the values copied out of them.
        /// </summary>
        DataSet dsSchemeBasicDetails;
        DataSet dsSchemePurchaseDetails;
        DataSet dsSchemeRedeemDetails;
        DataSet dsSchemeSIPDetails;
        DataSet dsSchemeSWPDetails;
        DataSet dsSchemeSTPDetails;
        DataSet dsSchemeFundDetails;
        DataSet dsSchemeInvestmentDetails;
        DataSet dsSchemeSwitchDetails;
        DataSet dsSchemeOtherDetails;

        /// <summary>
        /// Key passed to every stored procedure. It starts empty and is set by the constructor.
        /// When GetSchemeBasicDetails finds a row, it is then overwritten with the sSchemeCode
        /// column.
        /// </summary>
        string strSchemeCode = string.Empty;

        /// <summary>
        /// The SWP and STP option flags start false. Only GetSchemeSWPDetails and
        /// GetSchemeSTPDetails set them, and only to true, when the matching column reads exactly
        /// "1".
        /// </summary>
        private bool boolSWPFixedFlag;
        private bool boolSWPCapAppFlag;
        private bool boolSTPOutFixedFlag;   // STPOutFixedFlag
        private bool boolSTPOutCapAppFlag;  // STPOutCapAppFlag
        private bool boolSTPInFlag;

        /// <summary>
        /// Both dates default to the day the object is created. They keep that value unless
        /// GetSchemeFundDetails converts dtLaunchDate and dtEndDate without an exception.
        /// </summary>
        DateTime dtStartDate = DateTime.Today;
        DateTime dtEndDate = DateTime.Today;
        string strPurchaseCutOffTime;
        string strRedeemCutOffTime;
        /// <summary>
        /// These descriptive strings have no initializer, so they stay null until their fetch
        /// method finds a row. The amount and count fields below start at zero instead, so a scheme
        /// whose query returned no row reads the same as one with zero limits.
        /// </summary>
        string strSchemeName, strAMCCode, strAMCName, strPlanCode, strPlanName, strOptionCode, strOptionName, strSubOptionCode, strSubOptionName, strPlanOptSubOpt;
        /// <summary>
        /// Of this line only strRTACode starts as an empty string; the other four stay null until
        /// GetSchemeBasicDetails fills them.
        /// </summary>
        string strAMCSchemeCode, strProductCode, strRTACode = string.Empty, strNAV, strNAVDate;
        double dblInitialPurchaseAmount = 0, dblMinInitialMulAmount = 0, dblMinPurchaseAmountMul = 0, dblMinPurchaseAmountNewInvestors = 0, dblMinPurchaseMulAmountNewInvestors = 0, dblMinPurchaseAmountExistingInvestors = 0, dblMinPurchaseMulAmountExistingInvestors = 0;
        /// <summary>
        /// Redemption and minimum-balance limits filled by GetSchemeRedeemDetails, parsed the same
        /// way as the purchase limits.
        /// </summary>
        double dblMinRedemptionAmount = 0, dblRedemptionMulAmount = 0, dblMinRedemptionUnits = 0, dblRedemptionMulUnits = 0, dblMinBalanceUnits = 0, dblMinBalanceAmount = 0;
        /// <summary>
        /// Return code that ExecuteDataSet writes through a ref argument. Every fetch resets it to
        /// 0 before running, and any nonzero value afterwards means the row data is skipped and
        /// strErrMsg is logged instead.
        /// </summary>
        int intRetVal = 0;

        /// <summary>
        /// Feature flags from the basic details row. Like the SWP and STP flags, they are only ever
        /// set to true, so running GetSchemeBasicDetails again on the same instance cannot switch
        /// one back to false. boolIsExist is the exception: it is set to true or false depending on
        /// whether a row came back.
        /// </summary>
        bool boolPurchaseFlag, boolRedeemFlag, boolSIPFlag, boolSWPFlag, boolSTPFlag, boolSwitchFlag, boolStatus, boolIsExist;
        /// <summary>
        /// Integer copy of nDivReInvestFlag from the basic query. GetSchemeInvestmentDetails
        /// separately sets boolDivReInvestFlag from a column of the same name in its own result.
        /// </summary>
        int intDividendReInvestment = 0;
        string strDepBank = string.Empty;
        /// <summary>
        /// SIP frequency and per-frequency start-date text. They start empty rather than null, so a
        /// frequency with no row in the second SIP table reads as an empty string.
        /// </summary>
        string strSIPFrequency = string.Empty, strSIPMonthlyStartingDate = string.Empty, strSIPQuarterlyStartingDate = string.Empty, strSIPWeeklyStartingDate = string.Empty, strSIPFortnightlyStartingDate = string.Empty;
        /// <summary>
        /// SIP money limits and due counts from the first SIP table. The dues are parsed with
        /// Convert.ToInt32, so they must be whole-number text.
        /// </summary>
        double dblMinSIPAmount = 0, dblSIPMinAggregateAmount = 0, dblSIPMinEligibleAmount = 0;
        int intSIPMinDues = 0, intSIPMaxDues = 0;
        /// <summary>
        /// SWP values from the first SWP table. The available-date strings on the next lines come
        /// from the per-frequency rows of the second table.
        /// </summary>
        double dblSWPMinBalanceAmount = 0, dblSWPAmount = 0;
        int intSWPMinMonths = 0;
        string strSWPFrequency = string.Empty, strSWPAvailableDatesWeekly = string.Empty, strSWPAvailableDatesQuarterly = string.Empty, strSWPAvailableDatesMonthly = string.Empty, strSWPAvailableDatesFortnightly = string.Empty;
        /// <summary>
        /// STP values. Only the minimum balance comes from the first STP table; each frequency's
        /// fixed amount, minimum period and dates come from its own row in the second table.
        /// </summary>
        double dblSTPMinBalanceAmount = 0, dblSTPOutFixedAmtWeekly = 0, dblSTPOutFixedAmtQuarterly = 0, dblSTPOutFixedAmtMonthly = 0, dblSTPOutFixedAmtFortnightly = 0;
        int intSTPMinPeriodWeekly = 0, intSTPMinPeriodQuarterly = 0, intSTPMinPeriodMonthly = 0, intSTPMinPeriodFortnightly = 0;
        string strSTPFrequency = string.Empty, strSTPAvailableDatesWeekly = string.Empty, strSTPAvailableDatesQuarterly = string.Empty, strSTPAvailableDatesMonthly = string.Empty, strSTPAvailableDatesFortnightly = string.Empty, strSwitchStartingDate = string.Empty;
        /// <summary>
        /// Fund-level text from GetSchemeFundDetails, stored exactly as the columns render it,
        /// without trimming or parsing.
        /// </summary>
        string strFundManager, strBenchMarkIndex, strAssetAllocDetails, strBankBranch, strBankAcountNo, strUnitFaceValue, strBankTranferInFavourOf;
        /// <summary>
        /// Text from GetSchemeInvestmentDetails. dtDividendDeclareDate is a string holding the
        /// column text as it stands, and it is assigned only when that text is not blank.
        /// </summary>
        string strEntryLoad, strEntryLoadInst, strExitLoad, strExitLoadInst, strDividendPolicy, dtDividendDeclareDate;
        bool boolDivReInvestFlag;
        /// <summary>
        /// Text from GetSchemeOtherDetails, copied without trimming.
        /// </summary>
        string strHoldingMode, strBusinessDay, strOpenClose, strExpenses, strRemark, strLockInPeriod;

        /// <summary>
        /// strErrMsg receives the error text from ExecuteDataSet and is what gets logged on a
        /// nonzero return code. strQuery holds the last statement built. Both are reset at the
        /// start of every fetch.
        /// </summary>
        string strErrMsg = string.Empty, strQuery = string.Empty;
        #endregion

        #region "Properties of GetSchemeDetails"
        /// <summary>
        /// Setting this only changes the key used by later fetch calls; it does not reload anything
        /// by itself. Note that GetSchemeBasicDetails may replace it with the database value.
        /// </summary>
        public string SchemeCode
        {
            get { return strSchemeCode; }
            set { strSchemeCode = value; }
        }

        public string AMCCode
        {
            get { return strAMCCode; }
            set { strAMCCode = value; }
        }

        public string AMCName
        {
            get { return strAMCName; }
            set { strAMCName = value; }
        }
        /// <summary>
        /// Starts as an empty string rather than null. GetSchemeBasicDetails assigns it through
        /// this property rather than through the field, which has the same effect here because the
        /// setter does nothing else.
        /// </summary>
        public string RTACode
        {
            get { return strRTACode; }
            set { strRTACode = value; }
        }

        public string SchemeName
        {
            get { return strSchemeName; }
            set { strSchemeName = value; }
        }

        public string PlanCode
        {
            get { return strPlanCode; }
            set { strPlanCode = value; }
        }

        public string PlanName
        {
            get { return strPlanName; }
            set { strPlanName = value; }
        }

        public string OptionCode
        {
            get { return strOptionCode; }
            set { strOptionCode = value; }
        }

        public string OptionName
        {
            get { return strOptionName; }
            set { strOptionName = value; }
        }

        public string SubOptionCode
        {
            get { return strSubOptionCode; }
            set { strSubOptionCode = value; }
        }

        public string SubOptionName
        {
            get { return strSubOptionName; }
            set { strSubOptionName = value; }
        }

        /// <summary>
        /// Built in GetSchemeBasicDetails from the plan, option and sub-option names joined by " :
        /// ". For example, names A, B and C give "A : B : C". An empty option name gives "A :  : C"
        /// with the separators kept.
        /// </summary>
        public string PlanOptSubOpt
        {
            get { return strPlanOptSubOpt; }
            set { strPlanOptSubOpt = value; }
        }

        /// <summary>
        /// Text of sAMCSchemeCode from the basic query. It is kept apart from SchemeCode, which
        /// drives the queries.
        /// </summary>
        public string AMCSchemeCode
        {
            get { return strAMCSchemeCode; }
            set { strAMCSchemeCode = value; }
        }

        public string ProductCode
        {
            get { return strProductCode; }
            set { strProductCode = value; }
        }

        /// <summary>
        /// Raw text of the sNAV column. It is not parsed, so callers that need a number must
        /// convert it themselves.
        /// </summary>
        public string NAV
        {
            get { return strNAV; }
            set { strNAV = value; }
        }

        /// <summary>
        /// Text of dtNAVDate produced by ToString. If the column holds a date, its format follows
        /// the current culture; if it is null, the text is empty.
        /// </summary>
        public string NAVDate
        {
            get { return strNAVDate; }
            set { strNAVDate = value; }
        }

        /// <summary>
        /// Raw text of sPurchaseCutOffTime, not parsed as a time.
        /// </summary>
        public string PurchaseCutOffTime
        {
            get { return strPurchaseCutOffTime; }
            set { strPurchaseCutOffTime = value; }
        }

        /// <summary>
        /// Raw text of sRedeemCutOffTime from the redeem query, not parsed as a time.
        /// </summary>
        public string RedeemCutOffTime
        {
            get { return strRedeemCutOffTime; }
            set { strRedeemCutOffTime = value; }
        }

        /// <summary>
        /// Converted from dtLaunchDate by GetSchemeFundDetails. It stays at the creation day when
        /// the fund query fails or returns no row.
        /// </summary>
        public DateTime StartDate
        {
            get { return dtStartDate; }
            set { dtStartDate = value; }
        }

        /// <summary>
        /// Converted from dtEndDate. This conversion runs after the start date, so a null end date
        /// leaves StartDate already updated but EndDate still at the default.
        /// </summary>
        public DateTime EndDate
        {
            get { return dtEndDate; }
            set { dtEndDate = value; }
        }

        /// <summary>
        /// Read from the nIntialPurchaseAmount column of the purchase query.
        /// </summary>
        public double InitialPurchaseAmount
        {
            get { return dblInitialPurchaseAmount; }
            set { dblInitialPurchaseAmount = value; }
        }

        /// <summary>
        /// Read from nMinInitialMultiplesAmount of the purchase query.
        /// </summary>
        public double MinInitialMulAmount
        {
            get { return dblMinInitialMulAmount; }
            set { dblMinInitialMulAmount = value; }
        }

        public double MinPurchaseAmountMul
        {
            get { return dblMinPurchaseAmountMul; }
            set { dblMinPurchaseAmountMul = value; }
        }

        /// <summary>
        /// Read from nMinPurchaseAmountForNewInvestors; the matching multiple below comes from
        /// nPurchaseMultiplesAmountForNewInvestors.
        /// </summary>
        public double MinPurchaseAmountNewInvestors
        {
            get { return dblMinPurchaseAmountNewInvestors; }
            set { dblMinPurchaseAmountNewInvestors = value; }
        }

        public double MinPurchaseMulAmountNewInvestors
        {
            get { return dblMinPurchaseMulAmountNewInvestors; }
            set { dblMinPurchaseMulAmountNewInvestors = value; }
        }

        /// <summary>
        /// Read from nAddInInvestmentAmountForExistingInvestors; the matching multiple below comes
        /// from nAdditionAllInvestmentMultiplesForExistingInvestors.
        /// </summary>
        public double MinPurchaseAmountExistingInvestors
        {
            get { return dblMinPurchaseAmountExistingInvestors; }
            set { dblMinPurchaseAmountExistingInvestors = value; }
        }

        public double MinPurchaseMulAmountExistingInvestors
        {
            get { return dblMinPurchaseMulAmountExistingInvestors; }
            set { dblMinPurchaseMulAmountExistingInvestors = value; }
        }

        /// <summary>
        /// Parsed with Convert.ToInt32 from the text of nDivReInvestFlag, so "1" gives 1. Empty
        /// text throws inside GetSchemeBasicDetails and is logged there.
        /// </summary>
        public int DividendReInvestment
        {
            get { return intDividendReInvestment; }
            set { intDividendReInvestment = value; }
        }

        /// <summary>
        /// Read from nMinRedeemAmount; RedemptionMulAmount comes from nRedeemMultiplesAmount.
        /// </summary>
        public double MinRedemptionAmount
        {
            get { return dblMinRedemptionAmount; }
            set { dblMinRedemptionAmount = value; }
        }

        public double RedemptionMulAmount
        {
            get { return dblRedemptionMulAmount; }
            set { dblRedemptionMulAmount = value; }
        }

        /// <summary>
        /// Read from nMinRedeemUnits; RedemptionMulUnits comes from nRedeemMultiplesUnits.
        /// </summary>
        public double MinRedemptionUnits
        {
            get { return dblMinRedemptionUnits; }
            set { dblMinRedemptionUnits = value; }
        }

        public double RedemptionMulUnits
        {
            get { return dblRedemptionMulUnits; }
            set { dblRedemptionMulUnits = value; }
        }

        /// <summary>
        /// Read from nMinBalanceUnits and nMinBalanceAmount, in that order after the redeem amount
        /// and units.
        /// </summary>
        public double MinBalanceUnits
        {
            get { return dblMinBalanceUnits; }
            set { dblMinBalanceUnits = value; }
        }

        public double MinBalanceAmount
        {
            get { return dblMinBalanceAmount; }
            set { dblMinBalanceAmount = value; }
        }

        /// <summary>
        /// True only when nPurchaseFlag renders as exactly "1". The text "0", an empty value from a
        /// null column, or any other text leaves the flag as it was.
        /// </summary>
        public bool PurchaseFlag
        {
            get { return boolPurchaseFlag; }
            set { boolPurchaseFlag = value; }
        }

        public bool RedeemFlag
        {
            get { return boolRedeemFlag; }
            set { boolRedeemFlag = value; }
        }

        public bool SIPFlag
        {
            get { return boolSIPFlag; }
            set { boolSIPFlag = value; }
        }

        public bool SWPFlag
        {
            get { return boolSWPFlag; }
            set { boolSWPFlag = value; }
        }

        public bool STPFlag
        {
            get { return boolSTPFlag; }
            set { boolSTPFlag = value; }
        }

        public bool SwitchFlag
        {
            get { return boolSwitchFlag; }
            set { boolSwitchFlag = value; }
        }

        /// <summary>
        /// Becomes true once the basic query returns at least one row, and false when it returns
        /// none. It is left unchanged when the query reports a nonzero code or throws before the
        /// row check.
        /// </summary>
        public bool IsExist
        {
            get { return boolIsExist; }
            set { boolIsExist = value; }
        }

        /// <summary>
        /// Mirrors nDeleteFlag: true when that column reads "1", otherwise left at its previous
        /// value.
        /// </summary>
        public bool Status
        {
            get { return boolStatus; }
            set { boolStatus = value; }
        }




        /// <summary>
        /// Read from sSchemeBankName in the fund query. It starts as an empty string, not null.
        /// </summary>
        public string DepositoryBank
        {
            get { return strDepBank; }
            set { strDepBank = value; }
        }

        public string FundManager
        {
            get { return strFundManager; }
            set { strFundManager = value; }
        }

        public string BenchMarkIndex
        {
            get { return strBenchMarkIndex; }
            set { strBenchMarkIndex = value; }
        }

        public string AssetAllocDetails
        {
            get { return strAssetAllocDetails; }
            set { strAssetAllocDetails = value; }
        }

        public string BankBranch
        {
            get { return strBankBranch; }
            set { strBankBranch = value; }
        }

        /// <summary>
        /// Read from sSchemeBankAccountNo as text, so leading zeros are kept as the column renders
        /// them.
        /// </summary>
        public string BankAcountNo
        {
            get { return strBankAcountNo; }
            set { strBankAcountNo = value; }
        }

        /// <summary>
        /// Text of nUnitFaceValue, not parsed as a number.
        /// </summary>
        public string UnitFaceValue
        {
            get { return strUnitFaceValue; }
            set { strUnitFaceValue = value; }
        }

        public string BankTranferInFavourOf
        {
            get { return strBankTranferInFavourOf; }
            set { strBankTranferInFavourOf = value; }
        }

        //SIP
        public string SIPFrequency
        {
            get { return strSIPFrequency; }
            set { strSIPFrequency = value; }
        }

        /// <summary>
        /// Monthly start-date text, trimmed. It comes from the last row of the second SIP table
        /// whose trimmed sSIPFreq is exactly "Monthly".
        /// </summary>
        public string SIPMonthlyStartingDate
        {
            get { return strSIPMonthlyStartingDate; }
            set { strSIPMonthlyStartingDate = value; }
        }

        public string SIPQuarterlyStartingDate
        {
            get { return strSIPQuarterlyStartingDate; }
            set { strSIPQuarterlyStartingDate = value; }
        }

        public string SIPWeeklyStartingDate
        {
            get { return strSIPWeeklyStartingDate; }
            set { strSIPWeeklyStartingDate = value; }
        }
        public string SIPFortnightlyStartingDate
        {
            get { return strSIPFortnightlyStartingDate; }
            set { strSIPFortnightlyStartingDate = value; }
        }

        public double MinSIPAmount
        {
            get { return dblMinSIPAmount; }
            set { dblMinSIPAmount = value; }
        }

        public double SIPMinAggregateAmount
        {
            get { return dblSIPMinAggregateAmount; }
            set { dblSIPMinAggregateAmount = value; }
        }

        /// <summary>
        /// Read from sSIPMinEligibleAmount. It is the last first-table SIP value assigned, so it is
        /// the first to be skipped when an earlier parse fails.
        /// </summary>
        public double SIPMinEligibleAmount
        {
            get { return dblSIPMinEligibleAmount; }
            set { dblSIPMinEligibleAmount = value; }
        }

        /// <summary>
        /// Parsed with Convert.ToInt32 from sSIPMinDues. Decimal text such as "6.0" throws a
        /// FormatException, which is caught and logged, and SIPMaxDues and SIPMinEligibleAmount are
        /// then not assigned.
        /// </summary>
        public int SIPMinDues
        {
            get { return intSIPMinDues; }
            set { intSIPMinDues = value; }
        }

        public int SIPMaxDues
        {
            get { return intSIPMaxDues; }
            set { intSIPMaxDues = value; }
        }

        //STP
        public bool STPOutFixedFlag
        {
            get { return boolSTPOutFixedFlag; }
            set { boolSTPOutFixedFlag = value; }
        }

        /// <summary>
        /// Set from the column named sSTPOuCapAppFlag in the first STP table when its text is "1".
        /// </summary>
        public bool STPOutCapAppFlag
        {
            get { return boolSTPOutCapAppFlag; }
            set { boolSTPOutCapAppFlag = value; }
        }

        /// <summary>
        /// Set from sSTPInFlag in the first STP table when its text is "1".
        /// </summary>
        public bool STPInFlag
        {
            get { return boolSTPInFlag; }
            set { boolSTPInFlag = value; }
        }

        public string STPFrequency
        {
            get { return strSTPFrequency; }
            set { strSTPFrequency = value; }
        }

        /// <summary>
        /// Read from sSTPMinBalanceAmount. It is the only numeric STP value taken from the first
        /// table.
        /// </summary>
        public double STPMinBalanceAmount
        {
            get { return dblSTPMinBalanceAmount; }
            set { dblSTPMinBalanceAmount = value; }
        }

        /// <summary>
        /// Taken from sSTPMinAmt of the second-table row whose trimmed sSTPFreq is "Weekly". The
        /// period and dates below come from the same row.
        /// </summary>
        public double STPOutFixedAmtWeekly
        {
            get { return dblSTPOutFixedAmtWeekly; }
            set { dblSTPOutFixedAmtWeekly = value; }
        }

        public int STPMinPeriodWeekly
        {
            get { return intSTPMinPeriodWeekly; }
            set { intSTPMinPeriodWeekly = value; }
        }

        public string STPAvailableDatesWeekly
        {
            get { return strSTPAvailableDatesWeekly; }
            set { strSTPAvailableDatesWeekly = value; }
        }

        public double STPOutFixedAmtQuarterly
        {
            get { return dblSTPOutFixedAmtQuarterly; }
            set { dblSTPOutFixedAmtQuarterly = value; }
        }

        public int STPMinPeriodQuarterly
        {
            get { return intSTPMinPeriodQuarterly; }
            set { intSTPMinPeriodQuarterly = value; }
        }

        public string STPAvailableDatesQuarterly
        {
            get { return strSTPAvailableDatesQuarterly; }
            set { strSTPAvailableDatesQuarterly = value; }
        }

        public double STPOutFixedAmtFortnightly
        {
            get { return dblSTPOutFixedAmtFortnightly; }
            set { dblSTPOutFixedAmtFortnightly = value; }
        }

        public int STPMinPeriodFortnightly
        {
            get { return intSTPMinPeriodFortnightly; }
            set { intSTPMinPeriodFortnightly = value; }
        }

        public string STPAvailableDatesFortnightly
        {
            get { return strSTPAvailableDatesFortnightly; }
            set { strSTPAvailableDatesFortnightly = value; }
        }

        public double STPOutFixedAmtMonthly
        {
            get { return dblSTPOutFixedAmtMonthly; }
            set { dblSTPOutFixedAmtMonthly = value; }
        }

        public int STPMinPeriodMonthly
        {
            get { return intSTPMinPeriodMonthly; }
            set { intSTPMinPeriodMonthly = value; }
        }

        public string STPAvailableDatesMonthly
        {
            get { return strSTPAvailableDatesMonthly; }
            set { strSTPAvailableDatesMonthly = value; }
        }

        //SWP
        public bool SWPFixedFlag
        {
            get { return boolSWPFixedFlag; }
            set { boolSWPFixedFlag = value; }
        }

        /// <summary>
        /// Set from sSWPCapAppFlag when its text is "1"; SWPFixedFlag above comes from
        /// sSWPFixedFlag the same way.
        /// </summary>
        public bool SWPCapAppFlag
        {
            get { return boolSWPCapAppFlag; }
            set { boolSWPCapAppFlag = value; }
        }

        public string SWPFrequency
        {
            get { return strSWPFrequency; }
            set { strSWPFrequency = value; }
        }

        /// <summary>
        /// Parsed from sSWPMinBalanceAmount in the first SWP table.
        /// </summary>
        public double SWPMinBalanceAmount
        {
            get { return dblSWPMinBalanceAmount; }
            set { dblSWPMinBalanceAmount = value; }
        }

        /// <summary>
        /// Parsed from sSWPAmount in the first SWP table.
        /// </summary>
        public double SWPAmount
        {
            get { return dblSWPAmount; }
            set { dblSWPAmount = value; }
        }

        /// <summary>
        /// Parsed with Convert.ToInt32 from sSWPMinMonths, so it must be whole-number text.
        /// </summary>
        public int SWPMinMonths
        {
            get { return intSWPMinMonths; }
            set { intSWPMinMonths = value; }
        }


        /// <summary>
        /// Trimmed sSWPStartDate of the last second-table row whose frequency is "Weekly"; the
        /// monthly, quarterly and fortnightly properties below follow the same rule.
        /// </summary>
        public string SWPAvailableDatesWeekly
        {
            get { return strSWPAvailableDatesWeekly; }
            set { strSWPAvailableDatesWeekly = value; }
        }

        public string SWPAvailableDatesMonthly
        {
            get { return strSWPAvailableDatesMonthly; }
            set { strSWPAvailableDatesMonthly = value; }
        }

        public string SWPAvailableDatesQuarterly
        {
            get { return strSWPAvailableDatesQuarterly; }
            set { strSWPAvailableDatesQuarterly = value; }
        }

        public string SWPAvailableDatesFortnightly
        {
            get { return strSWPAvailableDatesFortnightly; }
            set { strSWPAvailableDatesFortnightly = value; }
        }

        /// <summary>
        /// Text of nEntryLoad. The instruction text from sEntryLoadInstruction is stored separately
        /// in EntryLoadInst.
        /// </summary>
        public string EntryLoad
        {
            get { return strEntryLoad; }
            set { strEntryLoad = value; }
        }

        public string EntryLoadInst
        {
            get { return strEntryLoadInst; }
            set { strEntryLoadInst = value; }
        }

        public string ExitLoad
        {
            get { return strExitLoad; }
            set { strExitLoad = value; }
        }

        public string ExitLoadInst
        {
            get { return strExitLoadInst; }
            set { strExitLoadInst = value; }
        }

        public string DividendPolicy
        {
            get { return strDividendPolicy; }
            set { strDividendPolicy = value; }
        }

        /// <summary>
        /// Holds the sDividendDeclareDate text as a string. It stays null until the investment
        /// query returns non-blank text, and a later blank value does not clear it.
        /// </summary>
        public string DividendDeclareDate
        {
            get { return dtDividendDeclareDate; }
            set { dtDividendDeclareDate = value; }
        }

        /// <summary>
        /// Set from nDivReInvestFlag of the investment query, independent of DividendReInvestment,
        /// which comes from the basic query.
        /// </summary>
        public bool DivReInvestFlag
        {
            get { return boolDivReInvestFlag; }
            set { boolDivReInvestFlag = value; }
        }

        /// <summary>
        /// Text of sSwitchStartingDate from the switch query, copied untrimmed.
        /// </summary>
        public string SwitchStartingDate
        {
            get { return strSwitchStartingDate; }
            set { strSwitchStartingDate = value; }
        }

        public string HoldingMode
        {
            get { return strHoldingMode; }
            set { strHoldingMode = value; }
        }

        public string BusinessDay
        {
            get { return strBusinessDay; }
            set { strBusinessDay = value; }
        }

        public string OpenClose
        {
            get { return strOpenClose; }
            set { strOpenClose = value; }
        }

        public string Expenses
        {
            get { return strExpenses; }
            set { strExpenses = value; }
        }

        public string Remark
        {
            get { return strRemark; }
            set { strRemark = value; }
        }

        /// <summary>
        /// Text of sLockInPeriod from the other-details query, not parsed as a duration.
        /// </summary>
        public string LockInPeriod
        {
            get { return strLockInPeriod; }
            set { strLockInPeriod = value; }
        }
        #endregion

        public TransactionError oTransactionError = new TransactionError("", "");

        /// <summary>
        /// Loads only the basic and fund groups; every other property keeps its default until the
        /// caller runs the other Get methods. Basic runs before fund because it may replace
        /// strSchemeCode with the value stored in the database.
        /// </summary>
        public SchemeDetails(string strSchemeCode)
        {
            this.strSchemeCode = strSchemeCode;
            this.GetSchemeBasicDetails();
            this.GetSchemeFundDetails();
        }

        /// <summary>
        /// The second argument is never read, so any value, even null, selects the full load.
        /// Groups load one after another, each on its own connection. A failure in one group is
        /// logged inside that method and does not stop the groups after it.
        /// </summary>
        public SchemeDetails(string strSchemeCode, string strALL)
        {
            this.strSchemeCode = strSchemeCode;
            this.GetSchemeBasicDetails();
            this.GetSchemeFundDetails();
            this.GetSchemeInvestmentDetails();
            this.GetSchemePurchaseDetails();
            this.GetSchemeRedeemDetails();
            this.GetSchemeSIPDetails();
            this.GetSchemeSIPDetails();
            this.GetSchemeSTPDetails();
            this.GetSchemeSWPDetails();
            this.GetSchemeSwitchDetails();
            this.GetSchemeOtherDetails();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL quoted literal; for
        /// example, AB'1 becomes AB''1. A null input becomes an empty string, so the procedure then
        /// receives ''.
        /// </summary>
        private static string EscapeSqlLiteral(string strValue)
        {
            return strValue == null ? string.Empty : strValue.Replace("'", "''");
        }

        #region "Global Procedure for Getting Scheme Basic Details."
        /// <summary>
        /// Runs stp_GetSchemeBasicDetails and copies the first row of its first table into the
        /// identity fields and feature flags. It also sets IsExist, which the other fetch methods
        /// do not touch.
        /// </summary>
        public void GetSchemeBasicDetails()
        {
            try
            {
                // Clears the shared return code, message and query so that values left by an
                // earlier fetch cannot be mistaken for this call's result.
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeBasicDetails = new DataSet();
                // A new fetcher is created for each call from the connection string returned by
                // MFConnString.
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                // With a scheme code of AB'1, this builds: Exec stp_GetSchemeBasicDetails 'AB''1'
                // followed by a trailing space.
                strQuery = "Exec stp_GetSchemeBasicDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";

                try
                {
                    // ExecuteDataSet returns the DataSet and reports its status through intRetVal
                    // and strErrMsg, both passed by reference.
                    dsSchemeBasicDetails = df.ExecuteDataSet(strQuery, ref
                    intRetVal, ref strErrMsg);
                }
                finally
                {
                    // Closing in finally releases the connection even when ExecuteDataSet throws.
                    // The exception then still reaches the outer catch, after the close.
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                // A nonzero code is logged with the procedure's message, and no field is changed,
                // so the properties keep their earlier values.
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeBasicDetails", strErrMsg, "MF");
                else
                {
                    // If the DataSet has no tables, Tables[0] throws an IndexOutOfRangeException,
                    // which the outer catch logs.
                    if (dsSchemeBasicDetails.Tables[0].Rows.Count > 0)
                    {
                        boolIsExist = true;

                        strSchemeName = dsSchemeBasicDetails.Tables[0].Rows[0]["sSchemeName"].ToString();
                        // Replaces the requested code with the stored one, and every later fetch
                        // on this instance queries with that value.
                        strSchemeCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sSchemeCode"].ToString();
                        strAMCCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sAMCCode"].ToString();
                        strAMCName = dsSchemeBasicDetails.Tables[0].Rows[0]["sAMCName"].ToString();
                        this.RTACode = dsSchemeBasicDetails.Tables[0].Rows[0]["sRTACode"].ToString();
                        strPlanCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sPlanCode"].ToString();
                        strOptionCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sOptionCode"].ToString();
                        strSubOptionCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sSubOptionCode"].ToString();
                        strPlanName = dsSchemeBasicDetails.Tables[0].Rows[0]["sPlanName"].ToString();
                        strOptionName = dsSchemeBasicDetails.Tables[0].Rows[0]["sOptionName"].ToString();
                        strSubOptionName = dsSchemeBasicDetails.Tables[0].Rows[0]["sSubOptionName"].ToString();
                        // Joins the three names just read, so this line must come after them. Null
                        // columns render as empty strings, leaving the separators in place.
                        this.strPlanOptSubOpt = strPlanName + " : " + strOptionName + " : " + strSubOptionName;
                        this.AMCSchemeCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sAMCSchemeCode"].ToString();
                        this.ProductCode = dsSchemeBasicDetails.Tables[0].Rows[0]["sProductCode"].ToString();
                        this.strNAV = dsSchemeBasicDetails.Tables[0].Rows[0]["sNAV"].ToString();
                        this.strNAVDate = dsSchemeBasicDetails.Tables[0].Rows[0]["dtNAVDate"].ToString();
                        // If this text is empty or not a whole number, Convert.ToInt32 throws.
                        // IsExist and the names above are then already set, while all the flags
                        // below keep their earlier values.
                        intDividendReInvestment = Convert.ToInt32(dsSchemeBasicDetails.Tables[0].Rows[0]["nDivReInvestFlag"].ToString());

                        // Each flag is set to true only on the exact text "1". There is no else
                        // branch, so a flag already true from an earlier call stays true.
                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nPurchaseFlag"].ToString() == "1")
                        {
                            boolPurchaseFlag = true;
                        }

                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nRedeemFlag"].ToString() == "1")
                        {
                            boolRedeemFlag = true;
                        }

                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nSIPFlag"].ToString() == "1")
                        {
                            boolSIPFlag = true;
                        }

                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nSWPFlag"].ToString() == "1")
                        {
                            boolSWPFlag = true;
                        }

                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nSTPFlag"].ToString() == "1")
                        {
                            boolSTPFlag = true;
                        }

                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nSwitchFlag"].ToString() == "1")
                        {
                            boolSwitchFlag = true;
                        }

                        // Status is driven by nDeleteFlag, using the same "1" test as the feature
                        // flags.
                        if (dsSchemeBasicDetails.Tables[0].Rows[0]["nDeleteFlag"].ToString() == "1")
                        {
                            boolStatus = true;
                        }
                    }
                    else
                    {
                        // Reached only when the query succeeded with an empty first table; the
                        // other fields are left as they were.
                        boolIsExist = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception ends the method after logging its message. Assignments made before
                // the failing line stay in place, and nothing is rethrown to the caller.
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeBasicDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for getting Fund Details"


        /// <summary>
        /// Runs stp_GetSchemeFundDetails and fills the bank, date and fund-manager fields from the
        /// first row. It follows the same connect, close and log pattern as GetSchemeBasicDetails.
        /// </summary>
        public void GetSchemeFundDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeFundDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeFundDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeFundDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                // This error entry is tagged with the procedure name, while the catch block below
                // tags entries with the method name, so logs for this method appear under both
                // names.
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "stp_GetSchemeFundDetails", strErrMsg, "MF");
                else
                {

                    if (dsSchemeFundDetails.Tables[0].Rows.Count > 0)
                    {
                        this.strDepBank = dsSchemeFundDetails.Tables[0].Rows[0]["sSchemeBankName"].ToString();
                        // Convert.ToDateTime on a null column throws an InvalidCastException. In
                        // that case DepositoryBank is already set, but the dates and every field
                        // below keep their earlier values.
                        dtStartDate = Convert.ToDateTime(dsSchemeFundDetails.Tables[0].Rows[0]["dtLaunchDate"]);
                        dtEndDate = Convert.ToDateTime(dsSchemeFundDetails.Tables[0].Rows[0]["dtEndDate"]);
                        this.strFundManager = dsSchemeFundDetails.Tables[0].Rows[0]["sFundManagerName"].ToString();
                        this.strBenchMarkIndex = dsSchemeFundDetails.Tables[0].Rows[0]["sBenchmarkIndex"].ToString();
                        this.strAssetAllocDetails = dsSchemeFundDetails.Tables[0].Rows[0]["sAssetAllocationDetails"].ToString();
                        this.strBankBranch = dsSchemeFundDetails.Tables[0].Rows[0]["sSchemeBankBranch"].ToString();
                        this.strBankAcountNo = dsSchemeFundDetails.Tables[0].Rows[0]["sSchemeBankAccountNo"].ToString();
                        // Stores nUnitFaceValue as text, so a numeric column renders in the
                        // current culture's number format.
                        this.strUnitFaceValue = dsSchemeFundDetails.Tables[0].Rows[0]["nUnitFaceValue"].ToString();
                        this.strBankTranferInFavourOf = dsSchemeFundDetails.Tables[0].Rows[0]["sBankTransferInFavourOf"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeFundDetails", ex.Message, "MF");
            }
        }
        #endregion

        /// <summary>
        /// Runs stp_GetSchemeInvestmentDetails and copies the load, dividend-policy and dividend
        /// fields from the first row of its first table.
        /// </summary>
        public void GetSchemeInvestmentDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeInvestmentDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeInvestmentDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeInvestmentDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeInvestmentDetails", strErrMsg, "MF");
                else
                {

                    if (dsSchemeInvestmentDetails.Tables[0].Rows.Count > 0)
                    {
                        // The load values are kept as their column text; no numeric conversion
                        // happens here.
                        this.strEntryLoad = dsSchemeInvestmentDetails.Tables[0].Rows[0]["nEntryLoad"].ToString();
                        this.strEntryLoadInst = dsSchemeInvestmentDetails.Tables[0].Rows[0]["sEntryLoadInstruction"].ToString();
                        this.strExitLoad = dsSchemeInvestmentDetails.Tables[0].Rows[0]["nExitLoad"].ToString();
                        this.strExitLoadInst = dsSchemeInvestmentDetails.Tables[0].Rows[0]["sExitLoadInstruction"].ToString();
                        this.strDividendPolicy = dsSchemeInvestmentDetails.Tables[0].Rows[0]["sDividendPolicy"].ToString();

                        // A null column renders as an empty string, and all-blank text trims to
                        // empty. In both cases the assignment is skipped, so the field keeps its
                        // earlier value, which is null on a new instance.
                        if (!string.IsNullOrEmpty(dsSchemeInvestmentDetails.Tables[0].Rows[0]["sDividendDeclareDate"].ToString().Trim()))
                        {
                            dtDividendDeclareDate = dsSchemeInvestmentDetails.Tables[0].Rows[0]["sDividendDeclareDate"].ToString();
                        }

                        // Sets DivReInvestFlag only on the exact text "1", leaving it unchanged
                        // otherwise.
                        if (dsSchemeInvestmentDetails.Tables[0].Rows[0]["nDivReInvestFlag"].ToString() == "1")
                        {
                            boolDivReInvestFlag = true;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeInvestmentDetails", ex.Message, "MF");
            }
        }

        #region "Global Procedure for Getting Scheme Purchase Details"


        /// <summary>
        /// Runs stp_GetSchemePurchaseDetails and parses the cut-off text and six purchase limits
        /// from the first row.
        /// </summary>
        public void GetSchemePurchaseDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemePurchaseDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemePurchaseDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemePurchaseDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "stp_GetSchemePurchaseDetails", strErrMsg, "MF");
                else
                {

                    if (dsSchemePurchaseDetails.Tables[0].Rows.Count > 0)
                    {
                        // The cut-off time is assigned before any parsing, so it survives a parse
                        // failure in the lines below.
                        this.strPurchaseCutOffTime = dsSchemePurchaseDetails.Tables[0].Rows[0]["sPurchaseCutOffTime"].ToString();
                        this.dblInitialPurchaseAmount = Convert.ToDouble(dsSchemePurchaseDetails.Tables[0].Rows[0]["nIntialPurchaseAmount"].ToString());
                        this.dblMinInitialMulAmount = Convert.ToDouble(dsSchemePurchaseDetails.Tables[0].Rows[0]["nMinInitialMultiplesAmount"].ToString());
                        this.dblMinPurchaseAmountNewInvestors = Convert.ToDouble(dsSchemePurchaseDetails.Tables[0].Rows[0]["nMinPurchaseAmountForNewInvestors"].ToString());
                        this.dblMinPurchaseMulAmountNewInvestors = Convert.ToDouble(dsSchemePurchaseDetails.Tables[0].Rows[0]["nPurchaseMultiplesAmountForNewInvestors"].ToString());
                        this.dblMinPurchaseAmountExistingInvestors = Convert.ToDouble(dsSchemePurchaseDetails.Tables[0].Rows[0]["nAddInInvestmentAmountForExistingInvestors"].ToString());
                        this.dblMinPurchaseMulAmountExistingInvestors = Convert.ToDouble(dsSchemePurchaseDetails.Tables[0].Rows[0]["nAdditionAllInvestmentMultiplesForExistingInvestors"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemePurchaseDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for Getting Scheme Redeem Details"


        /// <summary>
        /// Runs stp_GetSchemeRedeemDetails and parses the redeem cut-off and six redemption limits
        /// from the first row.
        /// </summary>
        public void GetSchemeRedeemDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeRedeemDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeRedeemDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeRedeemDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "stp_GetSchemeRedeemDetails", strErrMsg, "MF");
                else
                {

                    if (dsSchemeRedeemDetails.Tables[0].Rows.Count > 0)
                    {
                        this.strRedeemCutOffTime = dsSchemeRedeemDetails.Tables[0].Rows[0]["sRedeemCutOffTime"].ToString();
                        // The assignment order matters on failure. If nMinRedeemUnits cannot be
                        // parsed, MinRedemptionAmount is already set, but the balance and multiple
                        // values keep their earlier values.
                        this.dblMinRedemptionAmount = Convert.ToDouble(dsSchemeRedeemDetails.Tables[0].Rows[0]["nMinRedeemAmount"].ToString());
                        this.dblMinRedemptionUnits = Convert.ToDouble(dsSchemeRedeemDetails.Tables[0].Rows[0]["nMinRedeemUnits"].ToString());
                        this.dblMinBalanceAmount = Convert.ToDouble(dsSchemeRedeemDetails.Tables[0].Rows[0]["nMinBalanceAmount"].ToString());
                        this.dblMinBalanceUnits = Convert.ToDouble(dsSchemeRedeemDetails.Tables[0].Rows[0]["nMinBalanceUnits"].ToString());
                        this.dblRedemptionMulAmount = Convert.ToDouble(dsSchemeRedeemDetails.Tables[0].Rows[0]["nRedeemMultiplesAmount"].ToString());
                        this.dblRedemptionMulUnits = Convert.ToDouble(dsSchemeRedeemDetails.Tables[0].Rows[0]["nRedeemMultiplesUnits"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeRedeemDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for Getting Scheme SIP Details"


        /// <summary>
        /// Runs stp_GetSchemeSIPDetails. It reads the general SIP limits from the first table and
        /// the per-frequency start dates from the second.
        /// </summary>
        public void GetSchemeSIPDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeSIPDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeSIPDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeSIPDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "stp_GetSchemeSIPDetails", strErrMsg, "MF");
                else
                {
                    if (dsSchemeSIPDetails.Tables[0].Rows.Count > 0)
                    {
                        // sSIPFreq is stored as it renders, without trimming, unlike the start
                        // dates below.
                        this.strSIPFrequency = dsSchemeSIPDetails.Tables[0].Rows[0]["sSIPFreq"].ToString();
                        this.dblMinSIPAmount = Convert.ToDouble(dsSchemeSIPDetails.Tables[0].Rows[0]["sSIPMinAmount"].ToString());
                        this.dblSIPMinAggregateAmount = Convert.ToDouble(dsSchemeSIPDetails.Tables[0].Rows[0]["sSIPMinAggAmount"].ToString());
                        // Both due counts must be whole-number text. For example, "12" parses, but
                        // "12.0" throws and skips the rest of this block and the second table.
                        this.intSIPMinDues = Convert.ToInt32(dsSchemeSIPDetails.Tables[0].Rows[0]["sSIPMinDues"].ToString());
                        this.intSIPMaxDues = Convert.ToInt32(dsSchemeSIPDetails.Tables[0].Rows[0]["sSIPMaxDues"].ToString());
                        this.dblSIPMinEligibleAmount = Convert.ToDouble(dsSchemeSIPDetails.Tables[0].Rows[0]["sSIPMinEligibleAmount"].ToString());
                    }
                    // The second table is read even when the first returned no rows. If the
                    // procedure returned only one table, Tables[1] throws after the first-table
                    // fields are already set.
                    if (dsSchemeSIPDetails.Tables[1].Rows.Count > 0)
                    {
                        // Rows are applied in order, so when two rows share a frequency, the later
                        // row's date wins.
                        foreach (DataRow dr in dsSchemeSIPDetails.Tables[1].Rows)
                        {
                            // The match is exact and case-sensitive after trimming. A row reading
                            // "monthly" or any frequency other than the four listed is ignored.
                            if (dr["sSIPFreq"].ToString().Trim() == "Monthly")
                            {
                                this.SIPMonthlyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSIPFreq"].ToString().Trim() == "Quarterly")
                            {
                                this.SIPQuarterlyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSIPFreq"].ToString().Trim() == "Weekly")
                            {
                                this.SIPWeeklyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSIPFreq"].ToString().Trim() == "Fortnightly")
                            {
                                this.SIPFortnightlyStartingDate = dr["sSIPStartDate"].ToString().Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the method name; partial assignments from both tables stay in
                // place.
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeSIPDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for Getting Scheme SWP Details"


        /// <summary>
        /// Runs stp_GetSchemeSWPDetails. It reads the SWP flags, frequency and amounts from the
        /// first table and the per-frequency available dates from the second.
        /// </summary>
        public void GetSchemeSWPDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeSWPDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeSWPDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeSWPDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "stp_GetSchemeSWPDetails", strErrMsg, "MF");
                else
                {
                    if (dsSchemeSWPDetails.Tables[0].Rows.Count > 0)
                    {
                        // Both SWP flags are only ever set to true here. They are assigned before
                        // the numeric parses, so a parse failure does not undo them.
                        if (dsSchemeSWPDetails.Tables[0].Rows[0]["sSWPFixedFlag"].ToString() == "1")
                        {
                            boolSWPFixedFlag = true;
                        }

                        if (dsSchemeSWPDetails.Tables[0].Rows[0]["sSWPCapAppFlag"].ToString() == "1")
                        {
                            boolSWPCapAppFlag = true;
                        }
                        this.strSWPFrequency = dsSchemeSWPDetails.Tables[0].Rows[0]["sSWPFreq"].ToString();
                        // A failure parsing the minimum balance skips SWPAmount, SWPMinMonths and
                        // the whole second-table loop.
                        this.dblSWPMinBalanceAmount = Convert.ToDouble(dsSchemeSWPDetails.Tables[0].Rows[0]["sSWPMinBalanceAmount"].ToString());
                        this.dblSWPAmount = Convert.ToDouble(dsSchemeSWPDetails.Tables[0].Rows[0]["sSWPAmount"].ToString());
                        this.intSWPMinMonths = Convert.ToInt32(dsSchemeSWPDetails.Tables[0].Rows[0]["sSWPMinMonths"].ToString());
                    }
                    // As with SIP, a missing second table throws here, after the first-table
                    // values have already been assigned.
                    if (dsSchemeSWPDetails.Tables[1].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dsSchemeSWPDetails.Tables[1].Rows)
                        {
                            // Exact, case-sensitive frequency match after trimming; for duplicate
                            // frequencies the later row overwrites the earlier one.
                            if (dr["sSWPFreq"].ToString().Trim() == "Weekly")
                            {
                                this.strSWPAvailableDatesWeekly = dr["sSWPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSWPFreq"].ToString().Trim() == "Monthly")
                            {
                                this.strSWPAvailableDatesMonthly = dr["sSWPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSWPFreq"].ToString().Trim() == "Quarterly")
                            {
                                this.strSWPAvailableDatesQuarterly = dr["sSWPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSWPFreq"].ToString().Trim() == "Fortnightly")
                            {
                                this.strSWPAvailableDatesFortnightly = dr["sSWPStartDate"].ToString().Trim();
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeSWPDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for Getting Scheme STP Details"


        /// <summary>
        /// Runs stp_GetSchemeSTPDetails. It reads the STP flags, frequency and minimum balance from
        /// the first table, then one amount, period and date set per frequency from the second
        /// table.
        /// </summary>
        public void GetSchemeSTPDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeSTPDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeSTPDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeSTPDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "stp_GetSchemeSTPDetails", strErrMsg, "MF");
                else
                {

                    if (dsSchemeSTPDetails.Tables[0].Rows.Count > 0)
                    {
                        if (dsSchemeSTPDetails.Tables[0].Rows[0]["sSTPOutFixedFlag"].ToString() == "1")
                        {
                            boolSTPOutFixedFlag = true;
                        }

                        // The column is read under the name sSTPOuCapAppFlag, and only the text
                        // "1" sets the flag.
                        if (dsSchemeSTPDetails.Tables[0].Rows[0]["sSTPOuCapAppFlag"].ToString() == "1")
                        {
                            boolSTPOutCapAppFlag = true;
                        }

                        if (dsSchemeSTPDetails.Tables[0].Rows[0]["sSTPInFlag"].ToString() == "1")
                        {
                            boolSTPInFlag = true;
                        }

                        this.strSTPFrequency = dsSchemeSTPDetails.Tables[0].Rows[0]["sSTPFreq"].ToString();
                        this.dblSTPMinBalanceAmount = Convert.ToDouble(dsSchemeSTPDetails.Tables[0].Rows[0]["sSTPMinBalanceAmount"].ToString());


                    }

                    // The second table is read even when the first returned no rows; a missing
                    // second table throws and is logged.
                    if (dsSchemeSTPDetails.Tables[1].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dsSchemeSTPDetails.Tables[1].Rows)
                        {
                            if (dr["sSTPFreq"].ToString().Trim() == "Weekly")
                            {
                                // Each matched row sets three fields in order. If sSTPMinPeriod
                                // cannot be parsed, that frequency keeps its new amount but its
                                // old period and dates, and the rows after it are not processed.
                                this.dblSTPOutFixedAmtWeekly = Convert.ToDouble(dr["sSTPMinAmt"].ToString().Trim());
                                this.intSTPMinPeriodWeekly = Convert.ToInt32(dr["sSTPMinPeriod"].ToString().Trim());
                                this.strSTPAvailableDatesWeekly = dr["sSTPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSTPFreq"].ToString().Trim() == "Monthly")
                            {
                                this.dblSTPOutFixedAmtMonthly = Convert.ToDouble(dr["sSTPMinAmt"].ToString().Trim());
                                this.intSTPMinPeriodMonthly = Convert.ToInt32(dr["sSTPMinPeriod"].ToString().Trim());
                                this.strSTPAvailableDatesMonthly = dr["sSTPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSTPFreq"].ToString().Trim() == "Quarterly")
                            {
                                this.dblSTPOutFixedAmtQuarterly = Convert.ToDouble(dr["sSTPMinAmt"].ToString().Trim());
                                this.intSTPMinPeriodQuarterly = Convert.ToInt32(dr["sSTPMinPeriod"].ToString().Trim());
                                this.strSTPAvailableDatesQuarterly = dr["sSTPStartDate"].ToString().Trim();
                            }
                            else if (dr["sSTPFreq"].ToString().Trim() == "Fortnightly")
                            {
                                this.dblSTPOutFixedAmtFortnightly = Convert.ToDouble(dr["sSTPMinAmt"].ToString().Trim());
                                this.intSTPMinPeriodFortnightly = Convert.ToInt32(dr["sSTPMinPeriod"].ToString().Trim());
                                this.strSTPAvailableDatesFortnightly = dr["sSTPStartDate"].ToString().Trim();
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the method name; values assigned before the failure remain.
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeSTPDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for Getting Scheme Switch Details"


        /// <summary>
        /// Runs stp_GetSchemeSwitchDetails and keeps only the switch starting-date text from its
        /// first row.
        /// </summary>
        public void GetSchemeSwitchDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeSwitchDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeSwitchDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeSwitchDetails = df.ExecuteDataSet(strQuery, ref intRetVal, ref
                    strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeSwitchDetails", strErrMsg, "MF");
                else
                {

                    if (dsSchemeSwitchDetails.Tables[0].Rows.Count > 0)
                    {
                        // Stored untrimmed. A null column gives an empty string, which replaces
                        // any earlier value.
                        this.strSwitchStartingDate = dsSchemeSwitchDetails.Tables[0].Rows[0]["sSwitchStartingDate"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeSwitchDetails", ex.Message, "MF");
            }
        }
        #endregion

        #region "Global Procedure for Getting Scheme OtherDetails"


        /// <summary>
        /// Runs stp_GetSchemeOtherDetails and copies six descriptive columns from its first row as
        /// text.
        /// </summary>
        public void GetSchemeOtherDetails()
        {
            try
            {
                intRetVal = 0; strErrMsg = ""; strQuery = "";
                dsSchemeOtherDetails = new DataSet();
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                strQuery = "Exec stp_GetSchemeOtherDetails '" + EscapeSqlLiteral(strSchemeCode) + "' ";
                try
                {
                    dsSchemeOtherDetails = df.ExecuteDataSet(strQuery, ref
                    intRetVal, ref strErrMsg);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intRetVal != 0)
                    Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeOtherDetails", strErrMsg, "MF");
                else
                {
                    if (dsSchemeOtherDetails.Tables[0].Rows.Count > 0)
                    {
                        // The six assignments cannot fail on format because they only call
                        // ToString. The realistic failures are a missing column or a missing
                        // table, and either one is caught below.
                        this.strHoldingMode = dsSchemeOtherDetails.Tables[0].Rows[0]["sHoldingMode"].ToString();
                        this.strBusinessDay = dsSchemeOtherDetails.Tables[0].Rows[0]["sBusinessDay"].ToString();
                        this.strOpenClose = dsSchemeOtherDetails.Tables[0].Rows[0]["sOpenCloseType"].ToString();
                        this.strExpenses = dsSchemeOtherDetails.Tables[0].Rows[0]["sExpenses"].ToString();
                        this.strRemark = dsSchemeOtherDetails.Tables[0].Rows[0]["sRemark"].ToString();
                        this.strLockInPeriod = dsSchemeOtherDetails.Tables[0].Rows[0]["sLockInPeriod"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and returns. Since this is the last group loaded by the full constructor, a
                // failure here only affects these six text fields.
                Component.LogWriter.WriteLog("SchemeDetails.cs", "GetSchemeOtherDetails", ex.Message, "MF");
            }
        }
        #endregion

    }

}
