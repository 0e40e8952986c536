/*
 * Takes one scheme record imported as text, rewrites it to fit the source it came from, and writes
 * it into several scheme tables through stored procedures. A caller fills the properties, calls
 * ProcessData with the source code, which rewrites the private fields in place, and then calls the
 * Insert methods, which read those same fields. ProcessData must therefore run first, and only
 * once, since a second run puts the source code in front of the scheme code again. Most Insert
 * methods go through ExecuteProcedure, which opens its own connection for each call. The SIP, SWP
 * and STP methods each upsert a header, clear old rows and insert one row per frequency inside a
 * single transaction on one shared command. Every procedure call is built by SetProcedureCall from
 * positional @p parameters, and the Insert methods log failures through LogWriter and return an
 * int status instead of throwing.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    /// <summary>
    /// Insert Records in SchemeMaster
    /// </summary>
    class ImportSchemeMaster
    {
        #region Variable Declarations
        /// <summary>
        /// Class variable for holding SchemeCode
        /// </summary>
        private string strSchemeCode;
        /// <summary>
        /// ProcessData rewrites the stored value: the source code is put in front unless that code
        /// is DEFAULT, then the whole code is uppercased. A caller reading SchemeCode after
        /// ProcessData sees the stored key, not the imported one. Every Insert method passes it as
        /// the first procedure argument, so it must be set before any of them runs.
        /// </summary>
        public string SchemeCode
        {
            set
            {
                this.strSchemeCode = value;
            }
            get
            {
                return this.strSchemeCode;
            }
        }

        /// <summary>
        /// Class variable for holding SchemeCodeSTP
        /// </summary>
        private string strSchemeCodeSTP;
        public string SchemeCodeSTP
        {
            set
            {
                this.strSchemeCodeSTP = value;
            }
            get
            {
                return this.strSchemeCodeSTP;
            }
        }

        /// <summary>
        /// Class variable for holding SchemeCodeSWP
        /// </summary>
        private string strSchemeCodeSWP;
        public string SchemeCodeSWP
        {
            set
            {
                this.strSchemeCodeSWP = value;
            }
            get
            {
                return this.strSchemeCodeSWP;
            }
        }

        /// <summary>
        /// Class variable for holding SchemeCodeNum
        /// </summary>
        private string strSchemeCodeNum;
        public string SchemeCodeNum
        {
            set
            {
                this.strSchemeCodeNum = value;
            }
            get
            {
                return this.strSchemeCodeNum;
            }
        }

        /// <summary>
        /// Class variable for holding AMCSchemeCode
        /// </summary>
        private string strAMCSchemeCode = "";
        /// <summary>
        /// Starts as an empty string rather than null. An unset value reaches the procedure as ""
        /// either way, because SetProcedureCall also replaces null with "". InsertSchemeMaster
        /// sends it second, right after the scheme code.
        /// </summary>
        public string AMCSchemeCode
        {
            set
            {
                this.strAMCSchemeCode = value;
            }
            get
            {
                return this.strAMCSchemeCode;
            }
        }

        /// <summary>
        /// Class variable for holding SchemeName
        /// </summary>
        private string strSchemeName;
        /// <summary>
        /// ProcessData trims this value before any other step and uppercases it before the source
        /// switch. One source case searches the uppercased name for phrases such as DIVIDEND
        /// REINVESTMENT, so that match depends on the uppercasing coming first.
        /// </summary>
        public string SchemeName
        {
            set
            {
                this.strSchemeName= value;
            }
            get
            {
                return this.strSchemeName;
            }
        }

        private string strAMCCode;
        /// <summary>
        /// For every source code except DEFAULT, ProcessData overwrites this with the source code
        /// passed to it. For DEFAULT, the value the caller set is kept and sent by
        /// InsertSchemeMaster.
        /// </summary>
        public string AMCCode
        {
            set
            {
                this.strAMCCode = value;
            }
            get
            {
                return this.strAMCCode;
            }
        }
       
        private string strProductCode = "";
        /// <summary>
        /// Starts as an empty string and is sent as-is by InsertSchemeMaster; ProcessData never
        /// changes it.
        /// </summary>
        public string ProductCode
        {
            set
            {
                this.strProductCode = value;
            }
            get
            {
                return this.strProductCode;
            }
        }
        private string strPlanCode;
        /// <summary>
        /// The setter uppercases the value, so assigning null throws a NullReferenceException from
        /// ToUpper. The source cases in ProcessData test this field with case-sensitive Contains
        /// against uppercase words such as EQUITY, and that only works because the setter has
        /// already uppercased it.
        /// </summary>
        public string PlanCode
        {
            set
            {
                this.strPlanCode = value.ToUpper();
            }
            get
            {
                return this.strPlanCode;
            }
        }
        private string strOptionCode;
        /// <summary>
        /// Uppercased by the setter like PlanCode, so null cannot be assigned. ProcessData maps
        /// letters or phrases to words such as GROWTH and DIVIDEND, and those comparisons are exact
        /// and case-sensitive.
        /// </summary>
        public string OptionCode
        {
            set
            {
                this.strOptionCode = value.ToUpper();
            }
            get
            {
                return this.strOptionCode;
            }
        }
        private string strSubOptionCode;
        /// <summary>
        /// Uppercased by the setter. Some source cases map text containing OPEN or CLOSE to fixed
        /// words, and one of them also copies the result into the open/close type.
        /// </summary>
        public string SubOptionCode
        {
            set
            {
                this.strSubOptionCode = value.ToUpper();
            }
            get
            {
                return this.strSubOptionCode;
            }
        }
        
        private string intDeleteFlag;
        /// <summary>
        /// Most source cases in ProcessData set this to "1". It reaches the database only through
        /// InsertSchemeMaster, which reads it through this property.
        /// </summary>
        public string DeleteFlag
        {
            set
            {
                this.intDeleteFlag = value;
            }
            get
            {
                return this.intDeleteFlag;
            }
        }
        private string dtCreationDateTime;

        public string CreationDateTime
        {
            set
            {
                this.dtCreationDateTime = value;
            }
            get
            {
                return this.dtCreationDateTime;
            }
        }




        private string strOpenCloseType;
        /// <summary>
        /// Sent by InsertSchemeOthers. One source case in ProcessData overwrites it with OPEN or
        /// CLOSE when the sub-option text contains those words; otherwise the caller's value is
        /// kept.
        /// </summary>
        public string OpenCloseType
        {
            set
            {
                this.strOpenCloseType = value;
            }
            get
            {
                return this.strOpenCloseType;
            }
        }

        private string strHoldingMode;
        /// <summary>
        /// Several source cases blank this when Utils.constainsNA flags it; the result is sent by
        /// InsertSchemeOthers.
        /// </summary>
        public string HoldingMode
        {
            set
            {
                this.strHoldingMode = value;
            }
            get
            {
                return this.strHoldingMode;
            }
        }

        private string strExpenses;
        /// <summary>
        /// ProcessData does not touch Expenses, LockInPeriod, TermsCondition or BusinessDay. They
        /// reach InsertSchemeOthers exactly as the caller set them, in declaration order after the
        /// open/close type and holding mode.
        /// </summary>
        public string Expenses
        {
            set
            {
                this.strExpenses = value;
            }
            get
            {
                return this.strExpenses;
            }
        }

        private string strRemark;
        /// <summary>
        /// Blanked by several source cases when Utils.constainsNA flags it, then sent by
        /// InsertSchemeOthers.
        /// </summary>
        public string Remark
        {
            set
            {
                this.strRemark = value;
            }
            get
            {
                return this.strRemark;
            }
        }

        private string strLockInPeriod;
        public string LockInPeriod
        {
            set
            {
                this.strLockInPeriod = value;
            }
            get
            {
                return this.strLockInPeriod;
            }
        }
        private string strTermsCondition;
        public string TermsCondition
        {
            set
            {
                this.strTermsCondition = value;
            }
            get
            {
                return this.strTermsCondition;
            }
        }

        private string strBusinessDay;
        public string BusinessDay
        {
            set
            {
                this.strBusinessDay = value;
            }
            get
            {
                return this.strBusinessDay;
            }
        }

        /// <summary>
        /// If DateTime.TryParse accepts the text under the current culture, ProcessData rewrites it
        /// in the "hh:mm tt" form; for example "15:30" becomes "03:30 PM" in an English culture.
        /// Text it cannot parse is kept unchanged. InsertSchemePurchase sends it right after the
        /// scheme code.
        /// </summary>
        private string strPurchaseCutOffTime;
        /// <summary>
        /// Class variable for holding PurchaseCutOffTime
        /// </summary>
        public string PurchaseCutOffTime
        {
            set
            {
                this.strPurchaseCutOffTime = value;
            }
            get
            {
                return this.strPurchaseCutOffTime;
            }
        }
        /// <summary>
        /// Exposed as IntialPurchaseAmount. ProcessData passes it through
        /// Utils.ConvertAmountDBFormat, and two source cases then compare the result with the exact
        /// text "0" to decide whether purchase is available.
        /// </summary>
        private string intInitialPurchaseAmount;
        /// <summary>
        /// Class variable for holding InitialPurchaseAmount
        /// </summary>
        public string IntialPurchaseAmount
        {
            set
            {
                this.intInitialPurchaseAmount = value;
            }
            get
            {
                return this.intInitialPurchaseAmount;
            }
        }

        /// <summary>
        /// This amount and the purchase amounts after it all go through Utils.ConvertAmountDBFormat
        /// in ProcessData. InsertSchemePurchase sends them in their declaration order after the
        /// cut-off time and the initial amount.
        /// </summary>
        private string intMinInitialMultiplesAmount;
        public string MinInitialMultiplesAmount
        {
            set
            {
                this.intMinInitialMultiplesAmount = value;
            }
            get
            {
                return this.intMinInitialMultiplesAmount;
            }
        }

        private string intMinPurchaseAmountForNewInvestors;
        public string MinPurchaseAmountForNewInvestors
        {
            set
            {
                this.intMinPurchaseAmountForNewInvestors = value;
            }
            get
            {
                return this.intMinPurchaseAmountForNewInvestors;
            }
        }

        private string intPurchaseMultiplesAmountForNewInvestors;
        public string PurchaseMultiplesAmountForNewInvestors
        {
            set
            {
                this.intPurchaseMultiplesAmountForNewInvestors = value;
            }
            get
            {
                return this.intPurchaseMultiplesAmountForNewInvestors;
            }
        }

        /// <summary>
        /// Besides being sent by InsertSchemePurchase, one source case uses this converted amount,
        /// together with the initial amount and the next field, to decide the purchase flag.
        /// </summary>
        private string intAddInInvestmentAmountForExistingInvestors;
        public string AddInInvestmentAmountForExistingInvestors
        {
            set
            {
                this.intAddInInvestmentAmountForExistingInvestors = value;
            }
            get
            {
                return this.intAddInInvestmentAmountForExistingInvestors;
            }
        }

        private string intAdditionAllInvestmentMultiplesForExistingInvestors;
        public string AdditionAllInvestmentMultiplesForExistingInvestors
        {
            set
            {
                this.intAdditionAllInvestmentMultiplesForExistingInvestors = value;
            }
            get
            {
                return this.intAdditionAllInvestmentMultiplesForExistingInvestors;
            }
        }

        /// <summary>
        /// Handled like the purchase cut-off time: text that parses as a time is rewritten as
        /// "hh:mm tt", anything else is kept. InsertSchemeRedeem sends it first after the scheme
        /// code.
        /// </summary>
        private string strRedeemCutOffTime;
        /// <summary>
        /// Class variable for holding RedeemCutOffTime
        /// </summary>
        public string RedeemCutOffTime
        {
            set
            {
                this.strRedeemCutOffTime = value;
            }
            get
            {
                return this.strRedeemCutOffTime;
            }
        }
        /// <summary>
        /// After conversion by Utils.ConvertAmountDBFormat, two source cases compare this with "0"
        /// to decide whether redeem is available.
        /// </summary>
        private string intMinRedeemAmount;
        /// <summary>
        /// Class variable for holding MinRedeemAmount
        /// </summary>
        public string MinRedeemAmount
        {
            set
            {
                this.intMinRedeemAmount = value;
            }
            get
            {
                return this.intMinRedeemAmount;
            }
        }

        /// <summary>
        /// All redeem amounts and unit counts, units included, go through
        /// Utils.ConvertAmountDBFormat. InsertSchemeRedeem sends minimum redeem amount, redeem
        /// multiple amount, minimum balance amount, minimum redeem units, redeem multiple units and
        /// minimum balance units, in that order.
        /// </summary>
        private string intRedeemMultiplesAmount;
        public string RedeemMultiplesAmount
        {
            set
            {
                this.intRedeemMultiplesAmount = value;
            }
            get
            {
                return this.intRedeemMultiplesAmount;
            }
        }

        private string intMinBalanceAmount;
        public string MinBalanceAmount
        {
            set
            {
                this.intMinBalanceAmount = value;
            }
            get
            {
                return this.intMinBalanceAmount;
            }
        }

        private string intMinRedeemUnits;
        public string MinRedeemUnits
        {
            set
            {
                this.intMinRedeemUnits = value;
            }
            get
            {
                return this.intMinRedeemUnits;
            }
        }

        private string intRedeemMultiplesUnits;
        public string RedeemMultiplesUnits
        {
            set
            {
                this.intRedeemMultiplesUnits = value;
            }
            get
            {
                return this.intRedeemMultiplesUnits;
            }
        }

        private string intMinBalanceUnits;
        public string MinBalanceUnits
        {
            set
            {
                this.intMinBalanceUnits = value;
            }
            get
            {
                return this.intMinBalanceUnits;
            }
        }

        /// <summary>
        /// Holds the source's raw availability text until ProcessData replaces it with "1" or "0".
        /// The words accepted as yes differ by source (Y, YES, AVAILABLE), and some sources compute
        /// it from amounts instead. For a source code with no case of its own the raw text stays,
        /// and InsertSchemeTransaction sends it as-is along with the other five feature flags.
        /// </summary>
        private string intPurchaseFlag;
        public string PurchaseFlag
        {
            set
            {
                this.intPurchaseFlag = value;
            }
            get
            {
                return this.intPurchaseFlag;
            }
        }

        /// <summary>
        /// Converted to "1"/"0" per source. Some sources also treat a blank value as available, and
        /// others derive the flag from redeem amounts.
        /// </summary>
        private string intRedeemFlag;
        public string RedeemFlag
        {
            set
            {
                this.intRedeemFlag = value;
            }
            get
            {
                return this.intRedeemFlag;
            }
        }

        /// <summary>
        /// Converted per source. One source derives it from whether the raw SIP frequency text is
        /// blank, and another from whether its rebuilt frequency list is empty.
        /// </summary>
        private string intSIPFlag;
        public string SIPFlag
        {
            set
            {
                this.intSIPFlag = value;
            }
            get
            {
                return this.intSIPFlag;
            }
        }

        /// <summary>
        /// Converted per source. In some cases, a "1" here replaces the SWP frequency with a fixed
        /// list or switches both SWP sub-flags on.
        /// </summary>
        private string intSWPFlag;
        public string SWPFlag
        {
            set
            {
                this.intSWPFlag = value;
            }
            get
            {
                return this.intSWPFlag;
            }
        }

        /// <summary>
        /// Several source cases replace whatever this was converted to: after converting the three
        /// STP sub-flags, they set it to "1" when any sub-flag is "1". For those sources, the
        /// source's own STP column does not decide the final value.
        /// </summary>
        private string intSTPFlag;
        public string STPFlag
        {
            set
            {
                this.intSTPFlag = value;
            }
            get
            {
                return this.intSTPFlag;
            }
        }

        /// <summary>
        /// Converted per source; two sources always set it to "0".
        /// </summary>
        private string intSwitchFlag;
        public string SwitchFlag
        {
            set
            {
                this.intSwitchFlag = value;
            }
            get
            {
                return this.intSwitchFlag;
            }
        }

        /// <summary>
        /// If the text parses as a double under the current culture, ProcessData multiplies it by
        /// 100 and appends "%", so "0.5" becomes "50%". Text already carrying a % sign, or any
        /// other text that does not parse, is kept unchanged.
        /// </summary>
        private string intEntryLoad;
        /// <summary>
        /// Class variable for holding EntryLoad
        /// </summary>
        public string EntryLoad
        {
            set
            {
                this.intEntryLoad = value;
            }
            get
            {
                return this.intEntryLoad;
            }
        }
        /// <summary>
        /// Not changed by ProcessData; sent by InsertSchemeInvestmentDetails after the entry load.
        /// </summary>
        private string strEntryLoadInstruction;
        /// <summary>
        /// Class variable for holding EntryLoadInstruction
        /// </summary>
        public string EntryLoadInstruction
        {
            set
            {
                this.strEntryLoadInstruction = value;
            }
            get
            {
                return this.strEntryLoadInstruction;
            }
        }

        /// <summary>
        /// Same rule as the entry load: a parsable number is multiplied by 100 and gets a "%"
        /// suffix, and other text is kept.
        /// </summary>
        private string intExitLoad;
        /// <summary>
        /// Class variable for holding ExitLoad
        /// </summary>
        public string ExitLoad
        {
            set
            {
                this.intExitLoad = value;
            }
            get
            {
                return this.intExitLoad;
            }
        }

        private string strExitLoadInstruction;
        /// <summary>
        /// Class variable for holding ExitLoadInstruction
        /// </summary>
        public string ExitLoadInstruction
        {
            set
            {
                this.strExitLoadInstruction = value;
            }
            get
            {
                return this.strExitLoadInstruction;
            }
        }

        /// <summary>
        /// If DateTime.TryParse accepts the text under the current culture, it is rewritten as
        /// dd-MM-yyyy; otherwise it is kept unchanged.
        /// </summary>
        private string strDividendDeclareDate;
        /// <summary>
        /// Class variable for holding DividendDeclareDate
        /// </summary>
        public string DividendDeclareDate
        {
            set
            {
                this.strDividendDeclareDate = value;
            }
            get
            {
                return this.strDividendDeclareDate;
            }
        }

        /// <summary>
        /// Not changed by ProcessData; sent by InsertSchemeInvestmentDetails after the dividend
        /// declare date.
        /// </summary>
        private string strDividendPolicy;
        /// <summary>
        /// Class variable for holding DividendPolicy
        /// </summary>
        public string DividendPolicy
        {
            set
            {
                this.strDividendPolicy = value;
            }
            get
            {
                return this.strDividendPolicy;
            }
        }

        /// <summary>
        /// ProcessData maps each source's wording to "1" or "0". In one source case this must
        /// happen before the option code is built, because the option code is chosen from this
        /// result.
        /// </summary>
        private string intDivReInvestFlag;
        /// <summary>
        /// Class variable for holding DivReInvestFlag
        /// </summary>
        public string DivReInvestFlag
        {
            set
            {
                this.intDivReInvestFlag = value;
            }
            get
            {
                return this.intDivReInvestFlag;
            }
        }

        /// <summary>
        /// Not changed by ProcessData; it is the last data argument of
        /// InsertSchemeInvestmentDetails before the literal 1.
        /// </summary>
        private string intEligibilityCode;
        /// <summary>
        /// Class variable for holding EligibilityCode
        /// </summary>
        public string EligibilityCode
        {
            set
            {
                this.intEligibilityCode = value;
            }
            get
            {
                return this.intEligibilityCode;
            }
        }

        /// <summary>
        /// A value flagged by Utils.constainsNA, or blank after trimming, is replaced with a fixed
        /// default date before any source case runs. Several source cases then reformat it to
        /// MM/dd/yyyy with Convert.ToDateTime and leave text that does not parse unchanged.
        /// </summary>
        private string dtLaunchDate;
        /// <summary>
        /// Class variable for holding LaunchDate
        /// </summary>
        public string LaunchDate
        {
            set
            {
                this.dtLaunchDate = value;
            }
            get
            {
                return this.dtLaunchDate;
            }
        }

        /// <summary>
        /// Gets the same default replacement and per-source reformatting as the launch date.
        /// </summary>
        private string dtEndDate;
        /// <summary>
        /// Class variable for holding EndDate
        /// </summary>
        public string EndDate
        {
            set
            {
                this.dtEndDate = value;
            }
            get
            {
                return this.dtEndDate;
            }
        }

        /// <summary>
        /// This field and the following fields through SchemeBankBranch are not altered by
        /// ProcessData. InsertSchemeFundDetails sends them in declaration order after the launch
        /// and end dates.
        /// </summary>
        private string strFundManagername;
        /// <summary>
        /// Class variable for holding FundManagername
        /// </summary>
        public string FundManagername
        {
            set
            {
                this.strFundManagername = value;
            }
            get
            {
                return this.strFundManagername;
            }
        }

        private string strBenchMarkIndex;
        /// <summary>
        /// Class variable for holding BenchMarkIndex
        /// </summary>
        public string BenchMarkIndex
        {
            set
            {
                this.strBenchMarkIndex = value;
            }
            get
            {
                return this.strBenchMarkIndex;
            }
        }

        private string strAssetAllocationDetails;
        /// <summary>
        /// Class variable for holding AssetAllocationDetails
        /// </summary>
        public string AssetAllocationDetails
        {
            set
            {
                this.strAssetAllocationDetails = value;
            }
            get
            {
                return this.strAssetAllocationDetails;
            }
        }

        private string strSchemeBankName;
        /// <summary>
        /// Class variable for holding SchemeBankName
        /// </summary>
        public string SchemeBankName
        {
            set
            {
                this.strSchemeBankName = value;
            }
            get
            {
                return this.strSchemeBankName;
            }
        }

        private string strSchemeBankAccountNo;
        /// <summary>
        /// Class variable for holding SchemeBankAccountNo
        /// </summary>
        public string SchemeBankAccountNo
        {
            set
            {
                this.strSchemeBankAccountNo = value;
            }
            get
            {
                return this.strSchemeBankAccountNo;
            }
        }

        private string strBankTransferInFavourOf;
        /// <summary>
        /// Class variable for holding BankTransferInFavourOf
        /// </summary>
        public string BankTransferInFavourOf
        {
            set
            {
                this.strBankTransferInFavourOf = value;
            }
            get
            {
                return this.strBankTransferInFavourOf;
            }
        }

        private string strSchemeBankBranch;
        /// <summary>
        /// Class variable for holding SchemeBankBranch
        /// </summary>
        public string SchemeBankBranch
        {
            set
            {
                this.strSchemeBankBranch = value;
            }
            get
            {
                return this.strSchemeBankBranch;
            }
        }

        /// <summary>
        /// Passed through Utils.ConvertAmountDBFormat, then sent as the last data argument of
        /// InsertSchemeFundDetails.
        /// </summary>
        private string intUnitFaceValue;
        /// <summary>
        /// Class variable for holding UnitFaceValue
        /// </summary>
        public string UnitFaceValue
        {
            set
            {
                this.intUnitFaceValue = value;
            }
            get
            {
                return this.intUnitFaceValue;
            }
        }

        /// <summary>
        /// After ProcessData this holds frequency names joined by '/', such as Monthly/Quarterly.
        /// InsertSchemeSIPDetails tests it with case-sensitive Contains for Monthly, Quarterly,
        /// Weekly and Fortnightly, so any other spelling adds no start-date rows. A value flagged
        /// by Utils.constainsNA becomes empty first.
        /// </summary>
        private string strSIPFreq;
        /// <summary>
        /// Class variable for holding strSIPFreq
        /// </summary>
        public string SIPFreq
        {
            set
            {
                this.strSIPFreq = value;
            }
            get
            {
                return this.strSIPFreq;
            }
        }

        /// <summary>
        /// A value flagged by Utils.constainsNA becomes ""; non-empty text goes through
        /// Utils.ExtractDates. A Monthly SIP row is written only when this is non-empty and the
        /// frequency list contains Monthly.
        /// </summary>
        private string strSIPMonthlyStartingDate;
        public string SIPMonthlyStartingDate
        {
            set
            {
                this.strSIPMonthlyStartingDate = value;
            }
            get
            {
                return this.strSIPMonthlyStartingDate;
            }
        }

        /// <summary>
        /// Same blanking and extraction as the monthly SIP date; it controls the Quarterly SIP row.
        /// </summary>
        private string strSIPQuarterlyStartingDate;
        public string SIPQuarterlyStartingDate
        {
            set
            {
                this.strSIPQuarterlyStartingDate = value;
            }
            get
            {
                return this.strSIPQuarterlyStartingDate;
            }
        }


        /// <summary>
        /// Same handling; it controls the Weekly SIP row.
        /// </summary>
        private string strSIPWeeklyStartingDate;
        public string SIPWeeklyStartingDate
        {
            set
            {
                this.strSIPWeeklyStartingDate = value;
            }
            get
            {
                return this.strSIPWeeklyStartingDate;
            }
        }


        /// <summary>
        /// Same handling; it controls the Fortnightly SIP row.
        /// </summary>
        private string strSIPFortnightlyStartingDate;
        public string SIPFortnightlyStartingDate
        {
            set
            {
                this.strSIPFortnightlyStartingDate = value;
            }
            get
            {
                return this.strSIPFortnightlyStartingDate;
            }
        }

        /// <summary>
        /// Converted by Utils.ConvertAmountDBFormat and sent fourth in the SIP header call.
        /// </summary>
        private string intSIPMinAmt;
        public string SIPMinAmt
        {
            set
            {
                this.intSIPMinAmt = value;
            }
            get
            {
                return this.intSIPMinAmt;
            }
        }
        /// <summary>
        /// If Utils.constainsNA flags it, or it is blank or ANY, it becomes "0". It is then
        /// uppercased and MONTHS is removed, so "12 Months" becomes "12".
        /// </summary>
        private string intSIPMinDues;
        public string SIPMinDues
        {
            set
            {
                this.intSIPMinDues = value;
            }
            get
            {
                return this.intSIPMinDues;
            }
        }
        /// <summary>
        /// Same cleanup as the minimum dues. One source case additionally requires an int, and text
        /// that fails to parse becomes "0".
        /// </summary>
        private string intSIPMaxDues;
        public string SIPMaxDues
        {
            set
            {
                this.intSIPMaxDues = value;
            }
            get
            {
                return this.intSIPMaxDues;
            }
        }

        /// <summary>
        /// Converted by Utils.ConvertAmountDBFormat. It is sent after the minimum eligible amount
        /// in the SIP header call, which is the reverse of the declaration order.
        /// </summary>
        private string intSIPMinAggAmt;
        public string SIPMinAggAmt
        {
            set
            {
                this.intSIPMinAggAmt = value;
            }
            get
            {
                return this.intSIPMinAggAmt;
            }
        }

        private string intSIPMinEliAmt;
        public string SIPMinEliAmt
        {
            set
            {
                this.intSIPMinEliAmt = value;
            }
            get
            {
                return this.intSIPMinEliAmt;
            }
        }



        /// <summary>
        /// After ProcessData this holds names joined by '/', which InsertSchemeSWPDetails matches
        /// with Contains. Some sources replace it with a fixed list when SWP is enabled, and one
        /// rebuilds it from the non-empty start dates.
        /// </summary>
        private string strSWPFreq;
        /// <summary>
        /// Class variable for holding strSWPFreq
        /// </summary>
        public string SWPFreq
        {
            set
            {
                this.strSWPFreq = value;
            }
            get
            {
                return this.strSWPFreq;
            }
        }

        /// <summary>
        /// Blanked when Utils.constainsNA flags it, otherwise passed through Utils.ExtractDates. It
        /// controls the Monthly SWP row; the other three SWP dates follow the same rule for their
        /// frequencies.
        /// </summary>
        private string strSWPMonthlyStartingDate;
        public string SWPMonthlyStartingDate
        {
            set
            {
                this.strSWPMonthlyStartingDate = value;
            }
            get
            {
                return this.strSWPMonthlyStartingDate;
            }
        }
        private string strSWPQuarterlyStartingDate;
        public string SWPQuarterlyStartingDate
        {
            set
            {
                this.strSWPQuarterlyStartingDate = value;
            }
            get
            {
                return this.strSWPQuarterlyStartingDate;
            }
        }

        private string strSWPWeeklyStartingDate;
        public string SWPWeeklyStartingDate
        {
            set
            {
                this.strSWPWeeklyStartingDate = value;
            }
            get
            {
                return this.strSWPWeeklyStartingDate;
            }
        }

        private string strSWPFortnightlyStartingDate;
        public string SWPFortnightlyStartingDate
        {
            set
            {
                this.strSWPFortnightlyStartingDate = value;
            }
            get
            {
                return this.strSWPFortnightlyStartingDate;
            }
        }

        /// <summary>
        /// Converted to "1"/"0" per source. In some sources it simply mirrors the SWP flag or is
        /// forced to a fixed value. It is sent second in the SWP header call.
        /// </summary>
        private string intSWPFixAppFlag;
        public string SWPFixAppFlag
        {
            set
            {
                this.intSWPFixAppFlag = value;
            }
            get
            {
                return this.intSWPFixAppFlag;
            }
        }

        /// <summary>
        /// Handled like the SWP fixed flag and sent third in the SWP header call.
        /// </summary>
        private string intSWPCapAppFlag;
        public string SWPCapAppFlag
        {
            set
            {
                this.intSWPCapAppFlag = value;
            }
            get
            {
                return this.intSWPCapAppFlag;
            }
        }

        /// <summary>
        /// Converted by Utils.ConvertAmountDBFormat; sent after the SWP frequency.
        /// </summary>
        private string intSWPAmt;
        public string SWPAmt
        {
            set
            {
                this.intSWPAmt = value;
            }
            get
            {
                return this.intSWPAmt;
            }
        }

        /// <summary>
        /// Blank, ANY or a value flagged by Utils.constainsNA becomes "0", and MONTHS is removed
        /// from the uppercased text.
        /// </summary>
        private string intSWPMinInstall;
        public string SWPMinInstall
        {
            set
            {
                this.intSWPMinInstall = value;
            }
            get
            {
                return this.intSWPMinInstall;
            }
        }

        /// <summary>
        /// Converted by Utils.ConvertAmountDBFormat; it is the last data argument of the SWP header
        /// call.
        /// </summary>
        private string intSWPMinBalAmt;
        public string SWPMinBalAmt
        {
            set
            {
                this.intSWPMinBalAmt = value;
            }
            get
            {
                return this.intSWPMinBalAmt;
            }
        }




        /// <summary>
        /// Several source cases build this by appending a name for each non-empty start date to
        /// whatever text the field already held. Others rebuild it from letter codes or from the
        /// dates alone.
        /// </summary>
        private string strSTPFreq;
        /// <summary>
        /// Class variable for holding strSTPFreq
        /// </summary>
        public string STPFreq
        {
            set
            {
                this.strSTPFreq = value;
            }
            get
            {
                return this.strSTPFreq;
            }
        }

        /// <summary>
        /// For one source this field carries all four STP start dates separated by '/', and
        /// ProcessData splits them among the four STP date fields. Date extraction for the STP
        /// dates waits until after the source cases, for the reason given in ProcessData.
        /// </summary>
        private string strSTPMonthlyStartingDate;
        public string STPMonthlyStartingDate
        {
            set
            {
                this.strSTPMonthlyStartingDate = value;
            }
            get
            {
                return this.strSTPMonthlyStartingDate;
            }
        }

        /// <summary>
        /// Blanked when Utils.constainsNA flags it; otherwise extracted after the source cases. It
        /// controls the Quarterly STP row.
        /// </summary>
        private string strSTPQuarterlyStartingDate;
        public string STPQuarterlyStartingDate
        {
            set
            {
                this.strSTPQuarterlyStartingDate = value;
            }
            get
            {
                return this.strSTPQuarterlyStartingDate;
            }
        }

        private string strSTPWeeklyStartingDate;
        public string STPWeeklyStartingDate
        {
            set
            {
                this.strSTPWeeklyStartingDate = value;
            }
            get
            {
                return this.strSTPWeeklyStartingDate;
            }
        }

        private string strSTPFortnightlyStartingDate;
        public string STPFortnightlyStartingDate
        {
            set
            {
                this.strSTPFortnightlyStartingDate = value;
            }
            get
            {
                return this.strSTPFortnightlyStartingDate;
            }
        }

        /// <summary>
        /// Converted by Utils.ConvertAmountDBFormat. InsertSchemeSTPDetails writes a Monthly row
        /// only when the monthly start date, this amount and the monthly minimum period are all
        /// non-empty. The other three frequency amounts follow the same rule.
        /// </summary>
        private string intSTPMonthlyMinAmt;
        public string STPMonthlyMinAmt
        {
            set
            {
                this.intSTPMonthlyMinAmt = value;
            }
            get
            {
                return this.intSTPMonthlyMinAmt;
            }
        }

        private string intSTPQuarterlyMinAmt;
        public string STPQuarterlyMinAmt
        {
            set
            {
                this.intSTPQuarterlyMinAmt = value;
            }
            get
            {
                return this.intSTPQuarterlyMinAmt;
            }
        }

        private string intSTPWeeklyMinAmt;
        public string STPWeeklyMinAmt
        {
            set
            {
                this.intSTPWeeklyMinAmt = value;
            }
            get
            {
                return this.intSTPWeeklyMinAmt;
            }
        }

        private string intSTPFortnightlyMinAmt;
        public string STPFortnightlyMinAmt
        {
            set
            {
                this.intSTPFortnightlyMinAmt = value;
            }
            get
            {
                return this.intSTPFortnightlyMinAmt;
            }
        }

        /// <summary>
        /// Blank, ANY or a value flagged by Utils.constainsNA becomes "0", and MONTHS is removed
        /// from the uppercased text. One source also rewrites it as a canonical int or "0".
        /// </summary>
        private string intSTPMonthlyMinPeriod;
        public string STPMonthlyMinPeriod
        {
            set
            {
                this.intSTPMonthlyMinPeriod = value;
            }
            get
            {
                return this.intSTPMonthlyMinPeriod;
            }
        }

        private string intSTPQuarterlyMinPeriod;
        public string STPQuarterlyMinPeriod
        {
            set
            {
                this.intSTPQuarterlyMinPeriod = value;
            }
            get
            {
                return this.intSTPQuarterlyMinPeriod;
            }
        }

        private string intSTPWeeklyMinPeriod;
        public string STPWeeklyMinPeriod
        {
            set
            {
                this.intSTPWeeklyMinPeriod = value;
            }
            get
            {
                return this.intSTPWeeklyMinPeriod;
            }
        }

        private string intSTPFortnightlyMinPeriod;
        public string STPFortnightlyMinPeriod
        {
            set
            {
                this.intSTPFortnightlyMinPeriod = value;
            }
            get
            {
                return this.intSTPFortnightlyMinPeriod;
            }
        }

        /// <summary>
        /// Converted to "1"/"0" per source. Several sources then use it, together with the cap flag
        /// and the in flag, to decide the overall STP flag.
        /// </summary>
        private string intSTPOutFixAppFlag;
        public string STPOutFixAppFlag
        {
            set
            {
                this.intSTPOutFixAppFlag = value;
            }
            get
            {
                return this.intSTPOutFixAppFlag;
            }
        }

        /// <summary>
        /// Handled like the STP-out fixed flag and sent third in the STP header call.
        /// </summary>
        private string intSTPOutCapAppFlag;
        public string STPOutCapAppFlag
        {
            set
            {
                this.intSTPOutCapAppFlag = value;
            }
            get
            {
                return this.intSTPOutCapAppFlag;
            }
        }

        /// <summary>
        /// Usually converted from the source column. One source instead sets it to "1" when either
        /// STP-out flag is "1".
        /// </summary>
        private string intSTPInFlag;
        public string STPInFlag
        {
            set
            {
                this.intSTPInFlag = value;
            }
            get
            {
                return this.intSTPInFlag;
            }
        }

        /// <summary>
        /// Blank, ANY or a value flagged by Utils.constainsNA becomes "0" before the amount
        /// conversion. It is sent after the STP frequency.
        /// </summary>
        private string intSTPMinBalAmt;
        public string STPMinBalAmt
        {
            set
            {
                this.intSTPMinBalAmt = value;
            }
            get
            {
                return this.intSTPMinBalAmt;
            }
        }

        /// <summary>
        /// Blanked when Utils.constainsNA flags it, otherwise passed through Utils.ExtractDates. It
        /// is the only data sent by InsertSchemeSwitchDetails besides the scheme code.
        /// </summary>
        private string strSwitchStartingDate;
        /// <summary>
        /// Class variable for holding SwitchStartingDate
        /// </summary>
        public string SwitchStartingDate
        {
            set
            {
                this.strSwitchStartingDate = value;
            }
            get
            {
                return this.strSwitchStartingDate;
            }
        }


        #endregion


        #region Insert Into DB
        /// <summary>
        /// This function inserts records in SchemeMaster table
        /// </summary>
        /// 
        public int InsertSchemeMaster(int intMode)
        {
                
            // Returns -1 when insert mode (1) reports an existing record or when an exception
            // other than a SqlException escapes ExecuteProcedure. A SqlException raised by the
            // procedure is only logged, and the method then returns 0.
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;
                int retValue = 0;

                strQry = "stp_InsertUpdateSchemeMaster";
                // Scalar mode is used so the procedure's first result value comes back.
                // Convert.ToInt32 turns a null result, as after a failed call, into 0. A database
                // null in that cell would make Convert throw, which ends in the catch below. The
                // last two arguments are the mode and an empty string.
                retValue = Convert.ToInt32(ExecuteProcedure(true, out intRetValue, out strRetError, strQry, strSchemeCode, strAMCSchemeCode, strProductCode, strSchemeName, strAMCCode, strPlanCode, strOptionCode, strSubOptionCode, DeleteFlag, intMode, ""));
                // intRetValue is non-zero only when ExecuteProcedure caught a SqlException;
                // strRetError then holds its message.
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeMaster:stp failed due to : " + strRetError, "", "MF");
                }
                else
                {
                    // Only insert mode looks at the scalar: -1 there is read as an existing record
                    // for this code and passed back to the caller. Other modes ignore the scalar.
                    if (intMode == 1)
                    {
                        if (retValue == -1)
                        {
                            LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeMaster()", "For Scheme Code " + strSchemeCode + ": " + "Record for this Scheme code already exists.", "MF");
                            return -1;
                        }
                    }
                }

                return 0;
            }

            catch (Exception Ex)
            {
                // Only the stack trace is logged here, not the exception message.
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeMaster:Error In Inserting records in SchemeMaster due to : ", Ex.StackTrace.ToString(), "MF");
                
                return -1;
            }
        }


        /// <summary>
        /// Sends the scheme code and the six feature flags in the procedure's positional order,
        /// followed by a literal 1. Returns 0 on success and -1 when the procedure raised a
        /// SqlException or anything else threw. Run ProcessData first, otherwise the raw source
        /// words are sent instead of "1"/"0".
        /// </summary>
        public int InsertSchemeTransaction()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemeTransaction";
                // Non-query mode is used; the row count it returns is ignored, and only
                // intRetValue decides success.
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, intPurchaseFlag, intRedeemFlag, intSIPFlag, intSWPFlag, intSTPFlag, intSwitchFlag, 1);
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeTransaction:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeTransaction:Error In Inserting records in SchemeTransaction due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        /// <summary>
        /// Sends the launch and end dates, the fund and bank details, and the unit face value after
        /// the scheme code, with a literal 1 last. Returns 0, or -1 on a logged failure.
        /// </summary>
        public int InsertSchemeFundDetails()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemeFundDetails";
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, dtLaunchDate, dtEndDate, strFundManagername, strBenchMarkIndex, strAssetAllocationDetails, strSchemeBankName, strSchemeBankAccountNo, strBankTransferInFavourOf, strSchemeBankBranch, intUnitFaceValue, 1);
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeFundDetails:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeFundDetailsr:Error In Inserting records in SchemeFundDetails due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        /// <summary>
        /// Sends the load, dividend and eligibility fields after the scheme code; the entry and
        /// exit loads are in the "%" form that ProcessData produced when they parsed as numbers.
        /// Returns 0, or -1 on failure.
        /// </summary>
        public int InsertSchemeInvestmentDetails()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemeInvestmentDetails";
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, intEntryLoad, strEntryLoadInstruction, intExitLoad, strExitLoadInstruction, strDividendDeclareDate, strDividendPolicy, intDivReInvestFlag, intEligibilityCode, 1);
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeInvestmentDetails:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeInvestmentDetails:Error In Inserting records in SchemeInvestmentDetails due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        /// <summary>
        /// Sends open/close type, holding mode, expenses, remark, lock-in period, terms and
        /// business day. The trailing marker here is the string "1" rather than the int 1 the other
        /// calls use, so AddWithValue gives that parameter a string type instead of an int type.
        /// </summary>
        public int InsertSchemeOthers()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemeOthers";
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, strOpenCloseType, strHoldingMode, strExpenses, strRemark, strLockInPeriod, strTermsCondition, strBusinessDay, "1");
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeOthers:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeOthers:Error In Inserting records in SchemeOthers due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        /// <summary>
        /// Sends the purchase cut-off time and the six converted purchase amounts in declaration
        /// order. Returns 0, or -1 on failure.
        /// </summary>
        public int InsertSchemePurchase()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemePurchase";
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, strPurchaseCutOffTime, intInitialPurchaseAmount, intMinInitialMultiplesAmount, intMinPurchaseAmountForNewInvestors, intPurchaseMultiplesAmountForNewInvestors, intAddInInvestmentAmountForExistingInvestors, intAdditionAllInvestmentMultiplesForExistingInvestors, 1);
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemePurchase:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemePurchase:Error In Inserting records in SchemePurchase due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        /// <summary>
        /// Sends the redeem cut-off time and the six converted redeem amounts and units. Returns 0,
        /// or -1 on failure.
        /// </summary>
        public int InsertSchemeRedeem()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemeRedeem";
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, strRedeemCutOffTime, intMinRedeemAmount, intRedeemMultiplesAmount, intMinBalanceAmount, intMinRedeemUnits, intRedeemMultiplesUnits, intMinBalanceUnits, 1);
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeRedeem:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeRedeem:Error In Inserting records in SchemeRedeem due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        /// <summary>
        /// Replaces the SIP setup of the current scheme in one transaction. It upserts the header
        /// row, clears all start-date rows for the code, then adds one row for each frequency named
        /// in SIPFreq that has a start date. Returns 0 after commit and -1 on any logged failure.
        /// An error after the transaction starts rolls everything back, so the old rows are never
        /// left half-replaced.
        /// </summary>
        public int InsertSchemeSIPDetails()
        {
            string strQry;
            SqlConnection cn;
            SqlCommand cm;
            SqlTransaction trans;
            string[] strCred;

            try
            {
                // Connection and command are created here but opened only after the credential
                // lookup, so a failure in that lookup lands in the outer catch.
                cn = new SqlConnection();
                cm = new SqlCommand();

                strCred = null;
                // If the first element returned by DataFetcher.SharedConnStrModifier is non-empty,
                // the second element is used as the connection string and the connection then
                // switches to the database named by the first. Otherwise the configured string is
                // used directly. Every method here that opens a connection repeats this rule.
                strCred = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

                if (strCred[0] != "")
                {
                    cn.ConnectionString = strCred[1];
                    cn.Open();
                    cn.ChangeDatabase(strCred[0]);
                }
                else
                {
                    cn.ConnectionString = MFCommonFunctions.MFConnString();
                    cn.Open();
                }

                // Each command below must carry this transaction, because SqlClient refuses to run
                // a command on a connection with a pending local transaction unless the command's
                // Transaction is set.
                trans = cn.BeginTransaction(); //Begin Transaction
                cm.Connection = cn;
                cm.Transaction = trans;

                try
                {
                    strQry = "stp_InsertUpdateSchemeSIP";
                    // Header arguments, in order: scheme code, frequency list, a single space not
                    // taken from any field, minimum amount, minimum dues, maximum dues, minimum
                    // eligible amount, minimum aggregate amount and a literal 1.
                    SetProcedureCall(cm, strQry, strSchemeCode, strSIPFreq, " ", intSIPMinAmt, intSIPMinDues, intSIPMaxDues, intSIPMinEliAmt, intSIPMinAggAmt, 1);
                    cm.ExecuteNonQuery();

                    // Clearing after the header and before the inserts makes each run replace the
                    // start-date rows instead of adding to them. Because the clear runs inside the
                    // same transaction, a later failure restores the old rows.
                    strQry = "stp_ClearSchemeSIPOtherDetails";
                    SetProcedureCall(cm, strQry, strSchemeCode);
                    cm.ExecuteNonQuery();

                    // Each frequency is tested with case-sensitive Contains on the '/'-joined
                    // list. For example, "Monthly/Weekly" writes a Monthly row and a Weekly row,
                    // while a frequency whose start date is empty writes nothing. None of the four
                    // names contains another, so the tests cannot overlap.
                    if (strSIPFreq.Contains("Monthly") && strSIPMonthlyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSIPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Monthly", strSIPMonthlyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }

                    if (strSIPFreq.Contains("Quarterly") && strSIPQuarterlyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSIPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Quarterly", strSIPQuarterlyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }


                    if (strSIPFreq.Contains("Weekly") && strSIPWeeklyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSIPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Weekly", strSIPWeeklyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }

                    if (strSIPFreq.Contains("Fortnightly") && strSIPFortnightlyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSIPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Fortnightly", strSIPFortnightlyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }

                    // Committed only after every call has succeeded; the return below then runs
                    // through the finally block.
                    trans.Commit(); //commit transaction

                    return 0;
                }
                catch (Exception e3)
                {
                    // Any failure inside the transaction, including a SQL error thrown by
                    // ExecuteNonQuery, is logged in full and rolled back.
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSIP:stp failed due to : " + e3.ToString(), "", "MF");
                    trans.Rollback(); //rollback transaction
                    return -1;
                }
                finally
                {
                    // Runs on both the commit and the rollback path. It disposes the command and
                    // the transaction and closes the connection before the return value reaches
                    // the caller.
                    cm.Dispose();
                    trans.Dispose();
                    if (cn.State != System.Data.ConnectionState.Closed)
                        cn.Close();
                    cn.Dispose();
                }
            }
            catch (Exception eMain)
            {
                // Reached for failures before the transaction exists, such as the credential
                // lookup or opening the connection, and also when the rollback itself throws.
                LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSIP:stp failed due to : " + eMain.ToString(), "", "MF");
                return -1;
            }
        }

        /// <summary>
        /// Follows the same three-step transaction as the SIP method, for SWP: header upsert,
        /// clear, then one row per frequency in SWPFreq that has a non-empty start date. Returns 0
        /// after commit and -1 on any logged failure.
        /// </summary>
        public int InsertSchemeSWPDetails(string strRTAName)
        {
            string strQry;
            SqlConnection cn;
            SqlCommand cm;
            SqlTransaction trans;
            string[] strCred;

            try
            {
                cn = new SqlConnection();
                cm = new SqlCommand();

                strCred = null;
                strCred = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

                if (strCred[0] != "")
                {
                    cn.ConnectionString = strCred[1];
                    cn.Open();
                    cn.ChangeDatabase(strCred[0]);
                }
                else
                {
                    cn.ConnectionString = MFCommonFunctions.MFConnString();
                    cn.Open();
                }

                trans = cn.BeginTransaction(); //Begin Transaction
                cm.Connection = cn;
                cm.Transaction = trans;

                try
                {
                    strQry = "stp_InsertUpdateSchemeSWP";
                    // Header arguments, in order: scheme code, fixed flag, cap flag, frequency
                    // list, SWP amount, minimum instalments, minimum balance amount and "1".
                    SetProcedureCall(cm, strQry, strSchemeCode, intSWPFixAppFlag, intSWPCapAppFlag, strSWPFreq, intSWPAmt, intSWPMinInstall, intSWPMinBalAmt, "1");
                    cm.ExecuteNonQuery();

                    strQry = "stp_ClearSchemeSWPOtherDetails";
                    SetProcedureCall(cm, strQry, strSchemeCode);
                    cm.ExecuteNonQuery();

                    // Same case-sensitive Contains test as for SIP; a frequency is written only
                    // when its SWP start date is non-empty.
                    if (strSWPFreq.Contains("Monthly") && strSWPMonthlyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSWPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Monthly", strSWPMonthlyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }

                    if (strSWPFreq.Contains("Quarterly") && strSWPQuarterlyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSWPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Quarterly", strSWPQuarterlyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }


                    if (strSWPFreq.Contains("Weekly") && strSWPWeeklyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSWPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Weekly", strSWPWeeklyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }

                    if (strSWPFreq.Contains("Fortnightly") && strSWPFortnightlyStartingDate != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSWPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Fortnightly", strSWPFortnightlyStartingDate, "1");
                        cm.ExecuteNonQuery();
                    }


                    trans.Commit(); //commit transaction

                    return 0;
                }
                catch (Exception e3)
                {
                    // Logged with the full exception text, then the whole SWP change is rolled
                    // back.
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSWP:stp failed due to : " + e3.ToString(), "", "MF");
                    trans.Rollback(); //rollback transaction
                    return -1;
                }
                finally
                {
                    cm.Dispose();
                    trans.Dispose();
                    if (cn.State != System.Data.ConnectionState.Closed)
                        cn.Close();
                    cn.Dispose();
                }
            }
            catch (Exception eMain)
            {
                LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSWP:stp failed due to : " + eMain.ToString(), "", "MF");
                return -1;
            }
        }

        /// <summary>
        /// Uses the same transaction pattern for STP. Each frequency row also carries that
        /// frequency's minimum amount and minimum period, and is written only when the start date,
        /// amount and period are all non-empty.
        /// </summary>
        public int InsertSchemeSTPDetails(string strRTAName)
        {
            string strQry;
            SqlConnection cn;
            SqlCommand cm;
            SqlTransaction trans;
            string[] strCred;

            try
            {
                cn = new SqlConnection();
                cm = new SqlCommand();

                strCred = null;
                strCred = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

                if (strCred[0] != "")
                {
                    cn.ConnectionString = strCred[1];
                    cn.Open();
                    cn.ChangeDatabase(strCred[0]);
                }
                else
                {
                    cn.ConnectionString = MFCommonFunctions.MFConnString();
                    cn.Open();
                }

                trans = cn.BeginTransaction(); //Begin Transaction
                cm.Connection = cn;
                cm.Transaction = trans;

                try
                {
                    strQry = "stp_InsertUpdateSchemeSTP";
                    // Header arguments, in order: scheme code, out-fixed flag, out-cap flag, in
                    // flag, frequency list, minimum balance amount and "1".
                    SetProcedureCall(cm, strQry, strSchemeCode, intSTPOutFixAppFlag, intSTPOutCapAppFlag, intSTPInFlag, strSTPFreq, intSTPMinBalAmt, "1");
                    cm.ExecuteNonQuery();

                    strQry = "stp_ClearSchemeSTPOtherDetails";
                    SetProcedureCall(cm, strQry, strSchemeCode);
                    cm.ExecuteNonQuery();

                    // ProcessData turns empty minimum periods into "0", so in practice the start
                    // date and the converted amount decide. For example, Monthly in the list with
                    // start date "5", amount "1000" and period "6" writes one row with those three
                    // values.
                    if (strSTPFreq.Contains("Monthly") && strSTPMonthlyStartingDate != "" && intSTPMonthlyMinAmt != "" && intSTPMonthlyMinPeriod != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSTPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Monthly", strSTPMonthlyStartingDate, intSTPMonthlyMinAmt, intSTPMonthlyMinPeriod, "1");
                        cm.ExecuteNonQuery();
                    }

                    if (strSTPFreq.Contains("Quarterly") && strSTPQuarterlyStartingDate != "" && intSTPQuarterlyMinAmt != "" && intSTPQuarterlyMinPeriod != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSTPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Quarterly", strSTPQuarterlyStartingDate, intSTPQuarterlyMinAmt, intSTPQuarterlyMinPeriod, "1");
                        cm.ExecuteNonQuery();
                    }


                    if (strSTPFreq.Contains("Weekly") && strSTPWeeklyStartingDate != "" && intSTPWeeklyMinAmt != "" && intSTPWeeklyMinPeriod != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSTPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Weekly", strSTPWeeklyStartingDate, intSTPWeeklyMinAmt, intSTPWeeklyMinPeriod, "1");
                        cm.ExecuteNonQuery();
                    }

                    if (strSTPFreq.Contains("Fortnightly") && strSTPFortnightlyStartingDate != "" && intSTPFortnightlyMinAmt != "" && intSTPFortnightlyMinPeriod != "")
                    {
                        strQry = "stp_InsertUpdateSchemeSTPOtherDetails";
                        SetProcedureCall(cm, strQry, strSchemeCode, "Fortnightly", strSTPFortnightlyStartingDate, intSTPFortnightlyMinAmt, intSTPFortnightlyMinPeriod, "1");
                        cm.ExecuteNonQuery();
                    }


                    trans.Commit(); //commit transaction

                    return 0;
                }
                catch (Exception e3)
                {
                    // Any failure in the header, clear or frequency calls rolls back all STP
                    // changes for this scheme.
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSTP:stp failed due to : " + e3.ToString(), "", "MF");
                    trans.Rollback(); //rollback transaction
                    return -1;
                }
                finally
                {
                    cm.Dispose();
                    trans.Dispose();
                    if (cn.State != System.Data.ConnectionState.Closed)
                        cn.Close();
                    cn.Dispose();
                }
            }
            catch (Exception eMain)
            {
                LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSTP:stp failed due to : " + eMain.ToString(), "", "MF");
                return -1;
            }
        }

        /// <summary>
        /// Sends the scheme code and the switch start date with a trailing "1". Returns 0 on
        /// success and -1 when the procedure or the call itself fails.
        /// </summary>
        public int InsertSchemeSwitchDetails()
        {
            try
            {
                string strQry;
                string strRetError = "";
                int intRetValue = 0;

                strQry = "stp_InsertUpdateSchemeSwitch";
                ExecuteProcedure(false, out intRetValue, out strRetError, strQry, strSchemeCode, strSwitchStartingDate, "1");
                if (intRetValue != 0)
                {
                    LogWriter.WriteLog("SchemeMaster.cs", strSchemeCode + ": InsertSchemeSwitch:stp failed due to : " + strRetError, "", "MF");
                }
                return intRetValue;
            }

            catch (Exception Ex)
            {
                LogWriter.WriteLog("SchemeMaster.cs", "InsertSchemeRedeem:Error In Inserting records in SchemeSwitch due to : ", Ex.StackTrace.ToString(), "MF");
                return -1;
            }
        }

        private static void SetProcedureCall(SqlCommand cm, string strProc, params object[] values)
        {
            // Clearing is needed because the SIP, SWP and STP methods reuse one SqlCommand for
            // several calls; parameters from the previous call would otherwise still be attached.
            cm.Parameters.Clear();
            string[] strNames = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                strNames[i] = "@p" + i;
                // Null is replaced with an empty string so every @p name in the text has a value.
                // AddWithValue infers each parameter's type from the value's runtime type, so int
                // and string values produce different parameter types.
                cm.Parameters.AddWithValue(strNames[i], values[i] ?? "");
            }
            // The command keeps its default CommandType of Text, so the procedure runs through an
            // exec statement. With no values the text is just "exec " plus the name and a trailing
            // space.
            cm.CommandText = "exec " + strProc + " " + string.Join(",", strNames);
        }

        /// <summary>
        /// Runs one procedure on a new connection and reports SQL errors through the out values
        /// instead of throwing. Scalar mode returns ExecuteScalar's result; otherwise it returns
        /// the boxed row count from ExecuteNonQuery. On a SqlException during execution,
        /// intRetValue is -1, strRetError holds the message and null is returned. Errors from the
        /// credential lookup or from opening the connection are not caught here and reach the
        /// caller's catch.
        /// </summary>
        private object ExecuteProcedure(bool blnScalar, out int intRetValue, out string strRetError, string strProc, params object[] values)
        {
            // The out values are set first so the success path reports 0 and an empty message.
            intRetValue = 0;
            strRetError = "";
            string[] strCred = DataFetcher.SharedConnStrModifier(MFCommonFunctions.MFConnString());

            // The using blocks dispose the command and the connection on every path, including the
            // early return from the catch, and disposing the connection also closes it.
            using (SqlConnection cn = new SqlConnection())
            using (SqlCommand cm = new SqlCommand())
            {
                if (strCred[0] != "")
                {
                    cn.ConnectionString = strCred[1];
                    cn.Open();
                    cn.ChangeDatabase(strCred[0]);
                }
                else
                {
                    cn.ConnectionString = MFCommonFunctions.MFConnString();
                    cn.Open();
                }
                cm.Connection = cn;
                // The command has no transaction, so each call commits on its own; a failure in
                // one Insert method does not undo another.
                SetProcedureCall(cm, strProc, values);

                try
                {
                    // The int from ExecuteNonQuery is boxed to object here; callers other than
                    // InsertSchemeMaster ignore it.
                    return blnScalar ? cm.ExecuteScalar() : cm.ExecuteNonQuery();
                }
                catch (SqlException ex)
                {
                    intRetValue = -1;
                    strRetError = ex.Message;
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Rewrites the fields in place for the given source code in three stages. Shared cleanup
        /// runs first: prefixing, amounts, dates, NA values, dues and periods. A switch then maps
        /// plan, option, flags and frequencies for the specific source. Finally the STP dates are
        /// extracted and the scheme code is uppercased.
        /// </summary>
        public void ProcessData(string strAMC,string strAMCAMCCode)
        {
            // Everything below runs in one try block. An exception at any step is logged and the
            // method returns normally; fields converted before that step keep their new text, and
            // later fields keep the raw source text.
            try
            {
                // For any source code except DEFAULT, the scheme code gets the source code in
                // front and AMCCode becomes that code. For example, source "XYZ" and code "101"
                // give "XYZ101".
                if (strAMC.Trim() != "DEFAULT")
                {
                    strSchemeCode = strAMC + strSchemeCode;
                    strAMCCode = strAMC;
                }
                
                strSchemeName  = strSchemeName.Trim();
                // Each amount is replaced with the output of Utils.ConvertAmountDBFormat. Later
                // tests against "0" in some source cases compare this converted text.
                intInitialPurchaseAmount   = Utils.ConvertAmountDBFormat(intInitialPurchaseAmount);
                intMinInitialMultiplesAmount = Utils.ConvertAmountDBFormat(intMinInitialMultiplesAmount);
                intMinPurchaseAmountForNewInvestors = Utils.ConvertAmountDBFormat(intMinPurchaseAmountForNewInvestors);
                intPurchaseMultiplesAmountForNewInvestors = Utils.ConvertAmountDBFormat(intPurchaseMultiplesAmountForNewInvestors);
                intAddInInvestmentAmountForExistingInvestors = Utils.ConvertAmountDBFormat(intAddInInvestmentAmountForExistingInvestors);
                intAdditionAllInvestmentMultiplesForExistingInvestors = Utils.ConvertAmountDBFormat(intAdditionAllInvestmentMultiplesForExistingInvestors);
                intMinRedeemAmount = Utils.ConvertAmountDBFormat(intMinRedeemAmount);
                intRedeemMultiplesAmount = Utils.ConvertAmountDBFormat(intRedeemMultiplesAmount);
                intMinBalanceAmount = Utils.ConvertAmountDBFormat(intMinBalanceAmount);
                intRedeemMultiplesUnits = Utils.ConvertAmountDBFormat(intRedeemMultiplesUnits);
                intMinBalanceUnits = Utils.ConvertAmountDBFormat(intMinBalanceUnits);
                intMinRedeemUnits = Utils.ConvertAmountDBFormat(intMinRedeemUnits);
                intUnitFaceValue = Utils.ConvertAmountDBFormat(intUnitFaceValue);

                // A missing date is replaced with a fixed default date, so every record sends some
                // date. Some source cases later reformat this default along with real dates.
                if (Utils.constainsNA(dtLaunchDate) || dtLaunchDate.Trim().ToUpper() == "")
                    dtLaunchDate = "01/01/1980";
                if (Utils.constainsNA(dtEndDate) || dtEndDate.Trim().ToUpper() == "")
                    dtEndDate = "01/01/1980";

                double dblent;
                // For example, "0.5" becomes "50%". Text that already ends in "%" fails to parse
                // as a double and is left alone, so the multiplication does not apply to it.
                if (Double.TryParse(intEntryLoad, out dblent))
                {
                    intEntryLoad = (dblent * 100).ToString() + "%";
                }

                double dblext;
                if (Double.TryParse(intExitLoad, out dblext))
                {
                    intExitLoad = (dblext * 100).ToString() + "%";
                }

                DateTime dtDivDeclare;
                // Parsed with the current culture; a date written in another order may be misread
                // or left unchanged.
                if (DateTime.TryParse(strDividendDeclareDate, out dtDivDeclare))
                {
                    strDividendDeclareDate = dtDivDeclare.ToString("dd-MM-yyyy");
                }

                DateTime dtPurchaseCutOff;
                // Only text DateTime.TryParse accepts is rewritten; any other cut-off text passes
                // through untouched.
                if (DateTime.TryParse(strPurchaseCutOffTime, out dtPurchaseCutOff))
                {
                    strPurchaseCutOffTime = dtPurchaseCutOff.ToString("hh:mm tt");
                }

                DateTime dtRedeemCutOff;
                if (DateTime.TryParse(strRedeemCutOffTime, out dtRedeemCutOff))
                {
                    strRedeemCutOffTime = dtRedeemCutOff.ToString("hh:mm tt");
                }

                // Uppercased here, before the source switch, so scheme-name checks inside the
                // switch can use uppercase phrases.
                strSchemeName = strSchemeName.ToUpper();

                // Blanking comes before extraction, so NA-flagged values never reach
                // Utils.ExtractDates, and the checks for "" below then skip them.
                if (Utils.constainsNA(strSIPFreq)) 
                    strSIPFreq = "";
                if (Utils.constainsNA(strSIPMonthlyStartingDate)) 
                    strSIPMonthlyStartingDate = "";
                if (Utils.constainsNA(strSIPQuarterlyStartingDate)) 
                    strSIPQuarterlyStartingDate = "";
                if (Utils.constainsNA(strSIPWeeklyStartingDate)) 
                    strSIPWeeklyStartingDate = "";
                if (Utils.constainsNA(strSIPFortnightlyStartingDate)) 
                    strSIPFortnightlyStartingDate = "";

                if (strSIPMonthlyStartingDate != "")
                    strSIPMonthlyStartingDate = Utils.ExtractDates(strSIPMonthlyStartingDate);
                if (strSIPQuarterlyStartingDate != "")
                    strSIPQuarterlyStartingDate = Utils.ExtractDates(strSIPQuarterlyStartingDate);
                if (strSIPWeeklyStartingDate != "")
                    strSIPWeeklyStartingDate = Utils.ExtractDates(strSIPWeeklyStartingDate);
                if (strSIPFortnightlyStartingDate != "")
                    strSIPFortnightlyStartingDate = Utils.ExtractDates(strSIPFortnightlyStartingDate);

                // The SIP amounts are converted once here; no source case converts them again.
                intSIPMinAmt = Utils.ConvertAmountDBFormat(intSIPMinAmt);
                intSIPMinAggAmt = Utils.ConvertAmountDBFormat(intSIPMinAggAmt);
                intSIPMinEliAmt = Utils.ConvertAmountDBFormat(intSIPMinEliAmt);

                // A missing, blank or ANY value means no limit and is stored as "0", so the later
                // MONTHS strip always works on non-empty text.
                if (Utils.constainsNA(intSIPMinDues) || intSIPMinDues.Trim() == "" || intSIPMinDues.Trim().ToUpper() == "ANY")
                    intSIPMinDues = "0";
                // For example, "6 months" is uppercased to "6 MONTHS", and removing MONTHS and
                // trimming leaves "6".
                intSIPMinDues = intSIPMinDues.ToUpper().Replace("MONTHS", "").Trim();

                if (Utils.constainsNA(intSIPMaxDues) || intSIPMaxDues.Trim() == "" || intSIPMaxDues.Trim().ToUpper() == "ANY")
                    intSIPMaxDues = "0";
                intSIPMaxDues = intSIPMaxDues.ToUpper().Replace("MONTHS", "").Trim();

                // SWP fields get the same NA blanking and date extraction as the SIP fields.
                if (Utils.constainsNA(strSWPFreq)) 
                    strSWPFreq = "";
                if (Utils.constainsNA(strSWPMonthlyStartingDate))
                    strSWPMonthlyStartingDate = "";
                if (Utils.constainsNA(strSWPQuarterlyStartingDate))
                    strSWPQuarterlyStartingDate = "";
                if (Utils.constainsNA(strSWPWeeklyStartingDate))
                    strSWPWeeklyStartingDate = "";
                if (Utils.constainsNA(strSWPFortnightlyStartingDate))
                    strSWPFortnightlyStartingDate = "";

                if (strSWPMonthlyStartingDate != "")
                    strSWPMonthlyStartingDate = Utils.ExtractDates(strSWPMonthlyStartingDate);
                if (strSWPQuarterlyStartingDate != "")
                    strSWPQuarterlyStartingDate = Utils.ExtractDates(strSWPQuarterlyStartingDate);
                if (strSWPWeeklyStartingDate != "")
                    strSWPWeeklyStartingDate = Utils.ExtractDates(strSWPWeeklyStartingDate);
                if (strSWPFortnightlyStartingDate != "")
                    strSWPFortnightlyStartingDate = Utils.ExtractDates(strSWPFortnightlyStartingDate);


                intSWPAmt = Utils.ConvertAmountDBFormat(intSWPAmt);
                intSWPMinBalAmt = Utils.ConvertAmountDBFormat(intSWPMinBalAmt);

                // Same ANY-to-"0" and MONTHS-stripping rule as the SIP dues.
                if (Utils.constainsNA(intSWPMinInstall) || intSWPMinInstall.Trim() == "" || intSWPMinInstall.Trim().ToUpper() == "ANY")
                    intSWPMinInstall = "0";
                intSWPMinInstall = intSWPMinInstall.ToUpper().Replace("MONTHS", "").Trim();
                

                // STP dates are only blanked here; extraction follows after the source cases.
                if (Utils.constainsNA(strSTPFreq)) 
                    strSTPFreq = "";
                if (Utils.constainsNA(strSTPMonthlyStartingDate)) 
                    strSTPMonthlyStartingDate = "";
                if (Utils.constainsNA(strSTPQuarterlyStartingDate))
                    strSTPQuarterlyStartingDate = "";
                if (Utils.constainsNA(strSTPWeeklyStartingDate))
                    strSTPWeeklyStartingDate = "";
                if (Utils.constainsNA(strSTPFortnightlyStartingDate))
                    strSTPFortnightlyStartingDate = "";

                // STP start dates are not run through date extraction here, because some sources
                // build the STP frequency from the raw date fields first; it runs after the source
                // cases below (again for the cases that already did it, which gives the same text).
                intSTPMonthlyMinAmt = Utils.ConvertAmountDBFormat(intSTPMonthlyMinAmt);
                intSTPQuarterlyMinAmt = Utils.ConvertAmountDBFormat(intSTPQuarterlyMinAmt);
                intSTPWeeklyMinAmt = Utils.ConvertAmountDBFormat(intSTPWeeklyMinAmt);
                intSTPFortnightlyMinAmt = Utils.ConvertAmountDBFormat(intSTPFortnightlyMinAmt);

                // Each of the four minimum periods gets the ANY-to-"0" and MONTHS-stripping rule,
                // so none of them reaches the STP row check as an empty string.
                if (Utils.constainsNA(intSTPMonthlyMinPeriod) || intSTPMonthlyMinPeriod.Trim() == "" || intSTPMonthlyMinPeriod.Trim().ToUpper() == "ANY")
                    intSTPMonthlyMinPeriod = "0";
                intSTPMonthlyMinPeriod = intSTPMonthlyMinPeriod.ToUpper().Replace("MONTHS", "").Trim();

                if (Utils.constainsNA(intSTPQuarterlyMinPeriod) || intSTPQuarterlyMinPeriod.Trim() == "" || intSTPQuarterlyMinPeriod.Trim().ToUpper() == "ANY")
                    intSTPQuarterlyMinPeriod = "0";
                intSTPQuarterlyMinPeriod = intSTPQuarterlyMinPeriod.ToUpper().Replace("MONTHS", "").Trim();

                if (Utils.constainsNA(intSTPWeeklyMinPeriod) || intSTPWeeklyMinPeriod.Trim() == "" || intSTPWeeklyMinPeriod.Trim().ToUpper() == "ANY")
                    intSTPWeeklyMinPeriod = "0";
                intSTPWeeklyMinPeriod = intSTPWeeklyMinPeriod.ToUpper().Replace("MONTHS", "").Trim();

                if (Utils.constainsNA(intSTPFortnightlyMinPeriod) || intSTPFortnightlyMinPeriod.Trim() == "" || intSTPFortnightlyMinPeriod.Trim().ToUpper() == "ANY")
                    intSTPFortnightlyMinPeriod = "0";
                intSTPFortnightlyMinPeriod = intSTPFortnightlyMinPeriod.ToUpper().Replace("MONTHS", "").Trim();

                // ANY becomes "0" before the amount conversion, so the conversion never sees the
                // word.
                if (Utils.constainsNA(intSTPMinBalAmt) || intSTPMinBalAmt.Trim() == "" || intSTPMinBalAmt.Trim().ToUpper() == "ANY")
                    intSTPMinBalAmt = "0";
                intSTPMinBalAmt = Utils.ConvertAmountDBFormat(intSTPMinBalAmt);

                // The switch start date gets the same blanking and extraction as the other start
                // dates.
                if (Utils.constainsNA(strSwitchStartingDate))
                    strSwitchStartingDate = "";
                if (strSwitchStartingDate != "")
                    strSwitchStartingDate = Utils.ExtractDates(strSwitchStartingDate);
                

                //Specific Changes starts from here
                DateTime d;
                // Several cases reuse this to build a frequency list from "Name/" pieces and then
                // cut the final slash.
                string strTemp = "";
                // Exact, case-sensitive match on the source code. A code with no case falls to
                // default and keeps the raw flag words. The locals d, strTemp and x, the last
                // declared inside one case section, share a single scope across the whole switch
                // body.
                switch (strAMC)
                {
                    #region RMF
                    // This source sends short codes: the plan text is reduced to a keyword, option
                    // letters become words, and Y/N flags become "1"/"0".
                    case "RMF":
                        // EQUITY is tested first, so plan text containing both EQUITY and another
                        // keyword becomes EQUITY. The other keywords are tried in the order DEBT,
                        // LIQUID, ELSS, INCOME, BALANCE, and unmatched text stays as trimmed.
                        strPlanCode = strPlanCode.Trim();
                        if (strPlanCode.Contains("EQUITY"))
                        {
                            strPlanCode = "EQUITY";
                        }
                        else
                        {
                            if (strPlanCode.Contains("DEBT"))
                                strPlanCode = "DEBT";
                            else if (strPlanCode.Contains("LIQUID"))
                                strPlanCode = "LIQUID";
                            else if (strPlanCode.Contains("ELSS"))
                                strPlanCode = "ELSS";
                            else if (strPlanCode.Contains("INCOME"))
                                strPlanCode = "INCOME";
                            else if (strPlanCode.Contains("BALANCE"))
                                strPlanCode = "BALANCE";
                        }
                        // Only the exact single letters D, G, R and B are mapped; any other value
                        // stays as trimmed.
                        strOptionCode = strOptionCode.Trim();
                        if (strOptionCode == "D")
                            strOptionCode = "DIVIDEND";
                        else if (strOptionCode == "G")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "R")
                            strOptionCode = "REINVESTMENT";
                        else if (strOptionCode == "B")
                            strOptionCode = "BONUS";

                        // The scheme name overrides the letter code. The reinvestment phrases are
                        // tested first because such names also contain DIVIDEND; any other name
                        // containing DIVIDEND gives DIVIDEND.
                        if (strSchemeName.Contains("DIVIDEND REINVESTMENT") || strSchemeName.Contains("DIVIDEND RE-INVESTMENT"))
                        {
                            strOptionCode = "REINVESTMENT";
                        }
                        else if (strSchemeName.Contains("DIVIDEND"))
                        {
                            strOptionCode = "DIVIDEND";
                        }
                        
                        // Purchase, redeem, SIP and SWP accept y or Y after trimming; anything
                        // else, including blank, gives "0".
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        // The STP and switch flags are compared without ToUpper, so only an
                        // uppercase Y gives "1".
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // Y or R gives "1"; N and anything else give "0".
                        if (intDivReInvestFlag.Trim().ToUpper() == "Y" || intDivReInvestFlag.Trim().ToUpper() == "R") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";
                        // An option code of REINVESTMENT, whether from the letter R or from the
                        // scheme name, forces the flag to "1" whatever the column held. This must
                        // stay after the option mapping above.
                        if (strOptionCode.Trim() == "REINVESTMENT")
                            intDivReInvestFlag = "1";
                        intDeleteFlag = "1";

                        //SIPFrequency
                        strTemp = "";
                        // The source gives letters. Each of M, Q, W and F found anywhere in the
                        // text adds its full name in that fixed order, so "QM" still yields
                        // "Monthly/Quarterly". These are the names InsertSchemeSIPDetails looks
                        // for.
                        if (strSIPFreq.Contains("M"))
                            strTemp = strTemp + "Monthly/";
                        if (strSIPFreq.Contains("Q"))
                            strTemp = strTemp + "Quarterly/";
                        if (strSIPFreq.Contains("W"))
                            strTemp = strTemp + "Weekly/";
                        if (strSIPFreq.Contains("F"))
                            strTemp = strTemp + "Fortnightly/";

                        // A value of exactly "Y" contains none of the four letters, so nothing was
                        // added above, and the result is "Monthly/Quarterly".
                        if (strSIPFreq == "Y")
                        {
                            strTemp = strTemp + "Monthly/";
                            strTemp = strTemp + "Quarterly/";
                        }
                        // The guard is needed because Substring with a length of -1 on an empty
                        // string would throw.
                        if (strTemp != "")
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        strSIPFreq = strTemp;

                        //SWPFrequency
                        strTemp = "";
                        // SWP uses the same letter rule but has no special meaning for "Y".
                        if (strSWPFreq.Contains("M"))
                            strTemp = strTemp + "Monthly/";
                        if (strSWPFreq.Contains("Q"))
                            strTemp = strTemp + "Quarterly/";
                        if (strSWPFreq.Contains("W"))
                            strTemp = strTemp + "Weekly/";
                        if (strSWPFreq.Contains("F"))
                            strTemp = strTemp + "Fortnightly/";
                        if (strTemp != "")
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        strSWPFreq = strTemp;

                        //STPFrequency
                        strTemp = "";
                        // STP frequency letters map the same way as SIP and SWP.
                        if (strSTPFreq.Contains("M"))
                            strTemp = strTemp + "Monthly/";
                        if (strSTPFreq.Contains("Q"))
                            strTemp = strTemp + "Quarterly/";
                        if (strSTPFreq.Contains("W"))
                            strTemp = strTemp + "Weekly/";
                        if (strSTPFreq.Contains("F"))
                            strTemp = strTemp + "Fortnightly/";
                        if (strTemp != "")
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);

                        strSTPFreq = strTemp;


                        // This source puts all four STP start dates in the monthly field,
                        // separated by '/'. The indexes read them as weekly, fortnightly, monthly,
                        // quarterly, so "w/f/m/q" gives monthly m, quarterly q, weekly w and
                        // fortnightly f, each through Utils.ExtractDates. The split is taken
                        // before any field is reassigned, and each field is filled only if its own
                        // value was non-empty.
                        string[] spStpDate = strSTPMonthlyStartingDate.Split('/');
                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(spStpDate[2]);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(spStpDate[3]);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(spStpDate[0]);
                        if (strSTPFortnightlyStartingDate != "")
                            strSTPFortnightlyStartingDate = Utils.ExtractDates(spStpDate[1]);

                        break;
                    #endregion
                    #region FTI
                    // Flag words differ by column here: purchase and redeem use Y, SIP and switch
                    // use AVAILABLE, and SWP and the SWP/STP sub-flags use YES, all compared
                    // case-insensitively.
                    case "FTI":
                        //Features
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "AVAILABLE")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "YES")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSwitchFlag.Trim().ToUpper() == "AVAILABLE")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        // Y gives "1"; everything else gives "0".
                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";

                        // Source text such as "Monthly or Quarterly" becomes "Monthly/Quarterly":
                        // " or " is replaced (with its spaces, so "Fortnightly" keeps its "or") and
                        // then all spaces removed. The replace is case-sensitive.
                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");
                        // When SWP is enabled the frequency is replaced with the fixed list
                        // Monthly/Quarterly/Weekly whatever the source text said; when SWP is
                        // disabled the source text stays.
                        if (intSWPFlag == "1")
                        {
                            strSWPFreq = "Monthly/Quarterly/Weekly";
                        }

                        // The STP frequency is derived from which start dates are non-empty and
                        // appended to whatever the field held, then the last character is cut.
                        // With an empty field and monthly and weekly dates set, this yields
                        // "Monthly/Weekly". Fortnightly is not considered for this source, and the
                        // raw dates are tested before extraction.
                        if (strSTPMonthlyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Monthly/";
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Quarterly/";
                        if (strSTPWeeklyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Weekly/";
                        if (strSTPFreq != "")
                            strSTPFreq = strSTPFreq.Substring(0, strSTPFreq.Length - 1);

                        // The four SWP/STP sub-flags accept YES in any case; anything else gives
                        // "0".
                        if (intSWPFixAppFlag.Trim().ToUpper() == "YES")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "YES")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "YES")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "YES")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "YES")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // The final STP flag is not read from the source: it is "1" when any of
                        // the three STP sub-flags is "1".
                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        //Start and End Dates

                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);

                        break;
                    #endregion
                    #region CAMS & BSL
                    // These two source codes share one conversion.
                    case "CAMS":
                    case "BSL":
                        // EQUITY wins first, otherwise BALANCE. A separate test then turns the
                        // value into BOND or GILT if it still contains those words, which can only
                        // happen when neither EQUITY nor BALANCE matched.
                        strPlanCode = strPlanCode.Trim();
                        if (strPlanCode.Contains("EQUITY"))
                        {
                            strPlanCode = "EQUITY";
                        }
                        else
                        {
                            if (strPlanCode.Contains("BALANCE"))
                                strPlanCode = "BALANCE";
                        }

                        if (strPlanCode.Contains("BOND"))
                            strPlanCode = "BOND";
                        else if (strPlanCode.Contains("GILT"))
                            strPlanCode = "GILT";

                        // Exact matches only. DIVIDEND-PAYOUT and DIVIDEND-PAYOUT/REINVESTMENT
                        // both map to DIVIDEND, DIVIDEND REINVESTMENT to REINVESTMENT, and B to
                        // BONUS; other values stay as trimmed.
                        strOptionCode = strOptionCode.Trim();
                        if (strOptionCode == "DIVIDEND-PAYOUT")
                            strOptionCode = "DIVIDEND";
                        else if (strOptionCode == "Growth")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "DIVIDEND REINVESTMENT")
                            strOptionCode = "REINVESTMENT";
                        else if (strOptionCode == "B")
                            strOptionCode = "BONUS";
                        else if (strOptionCode == "DIVIDEND-PAYOUT/REINVESTMENT")
                            strOptionCode = "DIVIDEND";

                        // Purchase and redeem accept Y, SIP and switch accept AVAILABLE, and SWP
                        // accepts YES, all after trimming and uppercasing.
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "AVAILABLE")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "YES")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        // The value set here is replaced by the sub-flag rule further down.
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim().ToUpper() == "AVAILABLE")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        //Holding Mode
                        if (Utils.constainsNA(strHoldingMode))
                            strHoldingMode = "";
                        // Holding mode, just above, and remark are blanked when Utils.constainsNA
                        // flags them; both go to InsertSchemeOthers.
                        if (Utils.constainsNA(strRemark))
                            strRemark = "";

                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";

                        // Same " or " to '/' rewrite of the SIP frequency as in the previous
                        // source.
                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        // An enabled SWP gets the fixed frequency list, as in the previous source.
                        if (intSWPFlag == "1")
                        {
                            strSWPFreq = "Monthly/Quarterly/Weekly";
                        }

                        // The STP frequency is built from the non-empty raw start dates, appended
                        // to the existing field text, exactly as in the previous source.
                        if (strSTPMonthlyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Monthly/";
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Quarterly/";
                        if (strSTPWeeklyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Weekly/";
                        if (strSTPFreq != "")
                            strSTPFreq = strSTPFreq.Substring(0, strSTPFreq.Length - 1);

                        if (intSWPFixAppFlag.Trim().ToUpper() == "YES")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "YES")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "YES")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "YES")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "YES")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // As before, the final STP flag is "1" when any of the three STP sub-flags
                        // is "1".
                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        //Start and End Dates

                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region PMF
                    // For this source, the dates are normalized first, every flag uses YES, and
                    // the option code is built from the option column together with the reinvest
                    // flag.
                    case "PMF":
                        //Features
                        try
                        {
                            // Convert.ToDateTime parses with the current culture and the result is
                            // written as MM/dd/yyyy. Text it cannot parse throws, and the empty
                            // catch leaves it unchanged.
                            d = Convert.ToDateTime(dtLaunchDate);
                            dtLaunchDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }
                        try
                        {
                            d = Convert.ToDateTime(dtEndDate);
                            dtEndDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }

                        // This must run before the option mapping below, which reads the converted
                        // "1" or "0".
                        if (intDivReInvestFlag.Trim().ToUpper() == "YES")
                            intDivReInvestFlag = "1";
                        else if (intDivReInvestFlag.Trim().ToUpper() == "NO")
                            intDivReInvestFlag = "0";
                        else
                            intDivReInvestFlag = "0";
                        // The option column holds a YES/NO style answer. YES with reinvestment
                        // gives DIVIDEND REINVESTMENT, YES without gives DIVIDEND, and any other
                        // value gives GROWTH.
                        if(strOptionCode.Trim().ToUpper()=="YES" && intDivReInvestFlag=="1")
                            strOptionCode = "DIVIDEND REINVESTMENT";
                        else if(strOptionCode.Trim().ToUpper()=="YES" && intDivReInvestFlag=="0")
                            strOptionCode = "DIVIDEND";
                        else
                            strOptionCode = "GROWTH";


                        // All six feature flags accept YES in any case; anything else, including
                        // Y, gives "0".
                        if (intPurchaseFlag.Trim().ToUpper() == "YES") intPurchaseFlag = "1"; else intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "YES") intRedeemFlag = "1"; else intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "YES") intSIPFlag = "1"; else intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "YES") intSWPFlag = "1"; else intSWPFlag = "0";
                        if (intSTPFlag.Trim().ToUpper() == "YES") intSTPFlag = "1"; else intSTPFlag = "0";
                        if (intSwitchFlag.Trim().ToUpper() == "YES") intSwitchFlag = "1"; else intSwitchFlag = "0";
                        
                        if (intSWPFixAppFlag.Trim().ToUpper() == "YES")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "YES")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "YES")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "YES")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        // STP-in is derived rather than read: it is "1" when either STP-out flag
                        // is "1". The STP flag itself comes from its own column above.
                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);
                        

                        // Each minimum period, already stripped of MONTHS, must parse as a whole
                        // int. It is rewritten in canonical form, so "06" becomes "6", while "1.5"
                        // or "6 WEEKS" become "0".
                        int y = 0;
                        if (int.TryParse(intSTPFortnightlyMinPeriod, out y))
                        {
                            intSTPFortnightlyMinPeriod = y.ToString();
                        }
                        else
                            intSTPFortnightlyMinPeriod = "0";

                        y = 0;
                        if (int.TryParse(intSTPWeeklyMinPeriod, out y))
                        {
                            intSTPWeeklyMinPeriod = y.ToString();
                        }
                        else
                            intSTPWeeklyMinPeriod = "0";

                        y = 0;
                        if (int.TryParse(intSTPQuarterlyMinPeriod, out y))
                        {
                            intSTPQuarterlyMinPeriod = y.ToString();
                        }
                        else
                            intSTPQuarterlyMinPeriod = "0";

                        y = 0;
                        if (int.TryParse(intSTPMonthlyMinPeriod, out y))
                        {
                            intSTPMonthlyMinPeriod = y.ToString();
                        }
                        else
                            intSTPMonthlyMinPeriod = "0";

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region SCMF
                    // For this source, the dates are normalized, plan and option codes are mapped,
                    // and the frequency lists are rebuilt from which start dates are present.
                    case "SCMF":
                        //Features
                        try
                        {
                            // Same culture-based reformatting to MM/dd/yyyy as elsewhere; text
                            // that does not parse is kept.
                            d = Convert.ToDateTime(dtLaunchDate);
                            dtLaunchDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }
                        try
                        {
                            d = Convert.ToDateTime(dtEndDate);
                            dtEndDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }

                        // The plan text is trimmed and uppercased again before matching, and the
                        // first match among EQUITY, INCOME, LIQUID, GILT and FOF wins.
                        strPlanCode = strPlanCode.Trim().ToUpper();
                        if (strPlanCode.Contains("EQUITY"))
                            strPlanCode = "EQUITY";
                        else if (strPlanCode.Contains("INCOME"))
                            strPlanCode = "INCOME";
                        else if (strPlanCode.Contains("LIQUID"))
                            strPlanCode = "LIQUID";
                        else if (strPlanCode.Contains("GILT"))
                            strPlanCode = "GILT";
                        else if (strPlanCode.Contains("FOF"))
                            strPlanCode = "FOF";

                        // Z maps to GROWTH and Y to DIVIDEND; other values stay unchanged.
                        if (strOptionCode.Trim().ToUpper() == "Z")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode.Trim().ToUpper() == "Y")
                            strOptionCode = "DIVIDEND";

                        // Text containing OPEN sets both the sub-option and the open/close type to
                        // OPEN, which InsertSchemeOthers then sends; CLOSE works the same way.
                        // OPEN is tested first, and other text leaves the caller's open/close type
                        // in place.
                        strSubOptionCode = strSubOptionCode.Trim().ToUpper();
                        if (strSubOptionCode.Contains("OPEN"))
                        {
                            strSubOptionCode = "OPEN";
                            strOpenCloseType = "OPEN";
                        }
                        else if (strSubOptionCode.Contains("CLOSE"))
                        {
                            strSubOptionCode = "CLOSE";
                            strOpenCloseType = "CLOSE";
                        }

                        // Y gives "1", and Z and everything else give "0".
                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if (intDivReInvestFlag.Trim().ToUpper() == "Z") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";

                        // SWP expects YES, and STP expects uppercase YES because it is compared
                        // without ToUpper; the other four flags expect Y.
                        if (intPurchaseFlag.Trim().ToUpper() == "Y") intPurchaseFlag = "1"; else intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y") intRedeemFlag = "1"; else intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y") intSIPFlag = "1"; else intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "YES") intSWPFlag = "1"; else intSWPFlag = "0";
                        if (intSTPFlag.Trim() == "YES") intSTPFlag = "1"; else intSTPFlag = "0";
                        if (intSwitchFlag.Trim().ToUpper() == "Y") intSwitchFlag = "1"; else intSwitchFlag = "0";

                        //SIPFrequency
                        strSIPFreq = "";
                        // The source frequency is discarded and rebuilt from which start dates are
                        // non-empty, in the order Weekly, Monthly, Quarterly. The trailing slash
                        // is not cut here, as in "Weekly/Monthly/", and InsertSchemeSIPDetails
                        // only uses Contains on it.
                        if (strSIPWeeklyStartingDate.Trim() != "")
                            strSIPFreq = strSIPFreq + "Weekly/";
                        if (strSIPMonthlyStartingDate.Trim() != "")
                            strSIPFreq = strSIPFreq + "Monthly/";
                        if (strSIPQuarterlyStartingDate.Trim() != "")
                            strSIPFreq = strSIPFreq + "Quarterly/";

                        //SWPFrequency
                        strSWPFreq = "";
                        // Only the weekly, quarterly and fortnightly SWP dates are looked at here,
                        // in that order.
                        if (strSWPWeeklyStartingDate.Trim() != "")
                            strSWPFreq = strSWPFreq + "Weekly/";
                        if (strSWPQuarterlyStartingDate.Trim() != "")
                            strSWPFreq = strSWPFreq + "Quarterly/";
                        if (strSWPFortnightlyStartingDate.Trim() != "")
                            strSWPFreq = strSWPFreq + "Fortnightly/";

                        //STPFrequency
                        strSTPFreq = "";
                        // Only the quarterly and fortnightly STP dates are looked at here.
                        if (strSTPQuarterlyStartingDate.Trim() != "")
                            strSTPFreq = strSTPFreq + "Quarterly/";
                        if (strSTPFortnightlyStartingDate.Trim() != "")
                            strSTPFreq = strSTPFreq + "Fortnightly/";

                        // Both SWP sub-flags simply mirror the SWP flag.
                        if (intSWPFlag == "1")
                        {
                            intSWPFixAppFlag = "1";
                            intSWPCapAppFlag = "1";
                        }
                        else
                        {
                            intSWPFixAppFlag = "0";
                            intSWPCapAppFlag = "0";
                        }

                        // All three STP sub-flags mirror the STP flag.
                        if (intSTPFlag == "1")
                        {
                            intSTPOutFixAppFlag = "1";
                            intSTPOutCapAppFlag = "1";
                            intSTPInFlag = "1";
                        }
                        else
                        {
                            intSTPOutFixAppFlag = "0";
                            intSTPOutCapAppFlag = "0";
                            intSTPInFlag = "0";
                        }

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region DBS
                    // For this source, the plan text is mapped, the sub-option is set from the
                    // plan text, Y flags are converted, and the STP flag is derived from its
                    // sub-flags.
                    case "DBS":
                        // EQUITY is tested first, otherwise BALANCE. INCOME, GILT and LIQUID then
                        // replace the result, in that order, when the value still contains them.
                        strPlanCode = strPlanCode.Trim();
                        if (strPlanCode.Contains("EQUITY"))
                        {
                            strPlanCode = "EQUITY";
                        }
                        else
                        {
                            if (strPlanCode.Contains("BALANCE"))
                                strPlanCode = "BALANCE";
                        }

                        if (strPlanCode.Contains("INCOME"))
                            strPlanCode = "INCOME";
                        else if (strPlanCode.Contains("GILT"))
                            strPlanCode = "GILT";
                        else if (strPlanCode.Contains("LIQUID"))
                            strPlanCode = "LIQUID";
                        else if (strPlanCode.Contains("EQUITY LINKED SAVINGS SCHEME"))
                            strPlanCode = "ELSS";

                        // This reads the plan text after the mapping above, so it can only fire
                        // when the plan was left unmapped and contains OPEN-ENDED.
                        if (strPlanCode.Contains("OPEN-ENDED"))
                            strSubOptionCode = "OPENENDED";

                        // Only these four exact words are kept as they are; any other value also
                        // stays as trimmed.
                        strOptionCode = strOptionCode.Trim();
                        if (strOptionCode == "DIVIDEND")
                            strOptionCode = "DIVIDEND";
                        else if (strOptionCode == "GROWTH")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "REINVESTMENT")
                            strOptionCode = "REINVESTMENT";
                        else if (strOptionCode == "BONUS")
                            strOptionCode = "BONUS";

                        // All flags here accept Y; STP is compared without ToUpper.
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim().ToUpper() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        //Holding Mode
                        if (Utils.constainsNA(strHoldingMode))
                            strHoldingMode = "";
                        // Holding mode and remark are blanked when flagged as NA.
                        if (Utils.constainsNA(strRemark))
                            strRemark = "";

                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";

                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        //SIPMaxDues
                        int x = 0;
                        // The maximum dues must parse as an int after the MONTHS strip, so "24"
                        // stays "24" and "NO LIMIT" becomes "0". x is declared in this section,
                        // but the switch body is one scope, so a later case reuses it.
                        if (int.TryParse(intSIPMaxDues, out x))
                        {
                            intSIPMaxDues = x.ToString();
                        }
                        else
                            intSIPMaxDues = "0";

                        // The STP frequency is built from the non-empty raw start dates and
                        // appended to the existing field text before the final character is cut.
                        if (strSTPMonthlyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Monthly/";
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Quarterly/";
                        if (strSTPWeeklyStartingDate != "")
                            strSTPFreq = strSTPFreq + "Weekly/";
                        if (strSTPFreq != "")
                            strSTPFreq = strSTPFreq.Substring(0, strSTPFreq.Length - 1);

                        // The four sub-flags accept Y in any case.
                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // As in other sources, the final STP flag is "1" when any of the three STP
                        // sub-flags is "1".
                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region ICICI
                    // For this source, the plan and option codes are mapped, reinvestment is read
                    // from phrases, and flags use Y.
                    case "ICICI":
                        // EQUITY is tested first, otherwise CASH; DEBT or GILT then replace the
                        // result when the value still contains them.
                        strPlanCode = strPlanCode.Trim();
                        if (strPlanCode.Contains("EQUITY"))
                        {
                            strPlanCode = "EQUITY";
                        }
                        else
                        {
                            if (strPlanCode.Contains("CASH"))
                                strPlanCode = "CASH";
                        }

                        if (strPlanCode.Contains("DEBT"))
                            strPlanCode = "DEBT";
                        else if (strPlanCode.Contains("GILT"))
                            strPlanCode = "GILT";

                        // NOT APPLICABLE becomes an empty option code; the other listed words are
                        // kept.
                        strOptionCode = strOptionCode.Trim();
                        if (strOptionCode == "DIVIDEND")
                            strOptionCode = "DIVIDEND";
                        else if (strOptionCode == "GROWTH")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "REINVESTMENT")
                            strOptionCode = "REINVESTMENT";
                        else if (strOptionCode == "BONUS")
                            strOptionCode = "BONUS";
                        else if (strOptionCode == "NOT APPLICABLE")
                            strOptionCode = "";

                        // The column carries phrases. PAYOUT & REINVESTMENT or REINVESTMENT, in
                        // any case, give "1"; anything else, including PAYOUT alone, gives "0".
                        if (intDivReInvestFlag.Trim().ToUpper() == "PAYOUT & REINVESTMENT")
                            intDivReInvestFlag = "1";
                        else if (intDivReInvestFlag.Trim().ToUpper() == "REINVESTMENT")
                            intDivReInvestFlag = "1";
                        else
                            intDivReInvestFlag = "0";

                        // All six feature flags accept Y; STP is compared without ToUpper.
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim().ToUpper() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        //Holding Mode
                        if (Utils.constainsNA(strHoldingMode))
                            strHoldingMode = "";
                        // Holding mode and remark are blanked when flagged as NA.
                        if (Utils.constainsNA(strRemark))
                            strRemark = "";

                        // SIP frequency text such as "Monthly or Quarterly" becomes
                        // "Monthly/Quarterly".
                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        // The four sub-flags accept Y in any case.
                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // The final STP flag comes from the sub-flags, replacing the column value
                        // converted above.
                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region KMF & TATA
                    // These two source codes share one conversion: plan keywords, option letters,
                    // an OPEN sub-option and Y flags.
                    case "KMF":
                    case "TATA":
                        // EQUITY is tested first; otherwise the first match among DEBT, LIQUID,
                        // INCOME and BALANCE wins, and unmatched text stays as trimmed.
                        strPlanCode = strPlanCode.Trim();
                        if (strPlanCode.Contains("EQUITY"))
                        {
                            strPlanCode = "EQUITY";
                        }
                        else
                        {
                            if (strPlanCode.Contains("DEBT"))
                                strPlanCode = "DEBT";
                            else if (strPlanCode.Contains("LIQUID"))
                                strPlanCode = "LIQUID";
                            else if (strPlanCode.Contains("INCOME"))
                                strPlanCode = "INCOME";
                            else if (strPlanCode.Contains("BALANCE"))
                                strPlanCode = "BALANCE";
                        }

                        // G maps to GROWTH and B to BONUS; DIVIDEND and REINVESTMENT are kept, and
                        // any other value stays as trimmed.
                        strOptionCode = strOptionCode.Trim();
                        if (strOptionCode == "DIVIDEND")
                            strOptionCode = "DIVIDEND";
                        else if (strOptionCode == "G")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "REINVESTMENT")
                            strOptionCode = "REINVESTMENT";
                        else if (strOptionCode == "B")
                            strOptionCode = "BONUS";
                        // Relies on the SubOptionCode setter having uppercased the text; any text
                        // containing OPEN becomes OPENENDED.
                        if (strSubOptionCode.Contains("OPEN"))
                            strSubOptionCode = "OPENENDED";


                        // Only Y gives "1".
                        if (intDivReInvestFlag.Trim().ToUpper() == "Y")
                            intDivReInvestFlag = "1";
                        else
                            intDivReInvestFlag = "0";

                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        // The STP flag keeps its converted column value, because this source does
                        // not derive it from the sub-flags.
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim().ToUpper() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        // Same " or " to '/' rewrite of the SIP frequency as other sources.
                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        // The four sub-flags accept Y in any case.
                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region HSBC
                    // For this source, availability is inferred from amounts and frequency text
                    // rather than read from flag columns.
                    case "HSBC":
                        // EQUITY is tested first, otherwise LIQUID; DEBT then replaces the result
                        // whenever the value still contains it.
                        strPlanCode = strPlanCode.Trim();
                        if (strPlanCode.Contains("EQUITY"))
                        {
                            strPlanCode = "EQUITY";
                        }
                        else
                        {
                            if (strPlanCode.Contains("LIQUID"))
                                strPlanCode = "LIQUID";
                        }

                        if (strPlanCode.Contains("DEBT"))
                            strPlanCode = "DEBT";

                        // NOT APPLICABLE becomes GROWTH here, and PAYOUT/REINVEST becomes
                        // REINVESTMENT.
                        strOptionCode = strOptionCode.Trim();
                        if (strOptionCode == "DIVIDEND")
                            strOptionCode = "DIVIDEND";
                        else if (strOptionCode == "GROWTH")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "REINVESTMENT")
                            strOptionCode = "REINVESTMENT";
                        else if (strOptionCode == "BONUS")
                            strOptionCode = "BONUS";
                        else if (strOptionCode == "NOT APPLICABLE")
                            strOptionCode = "GROWTH";
                        else if (strOptionCode == "PAYOUT/REINVEST")
                            strOptionCode = "REINVESTMENT";

                        // Text containing OPEN becomes OPENENDED, CLOSE becomes CLOSEDENDED and
                        // LOCK becomes INTERVALSCHEME, tested in that order; anything else becomes
                        // empty.
                        strSubOptionCode = strSubOptionCode.Trim();
                        if (strSubOptionCode.Contains("OPEN"))
                            strSubOptionCode = "OPENENDED";
                        else if (strSubOptionCode.Contains("CLOSE"))
                            strSubOptionCode = "CLOSEDENDED";
                        else if (strSubOptionCode.Contains("LOCK"))
                            strSubOptionCode = "INTERVALSCHEME";
                        else
                            strSubOptionCode = "";

                        // Same phrase rule as before: PAYOUT & REINVESTMENT or REINVESTMENT give
                        // "1".
                        if (intDivReInvestFlag.Trim().ToUpper() == "PAYOUT & REINVESTMENT")
                            intDivReInvestFlag = "1";
                        else if (intDivReInvestFlag.Trim().ToUpper() == "REINVESTMENT")
                            intDivReInvestFlag = "1";
                        else
                            intDivReInvestFlag = "0";

                        // Purchase is "0" only when the initial amount and both existing-investor
                        // amounts are all exactly "0" after conversion. So "0", "0", "500" gives
                        // "1", and text such as "0.00" does not count as "0".
                        if (intInitialPurchaseAmount == "0" && intAddInInvestmentAmountForExistingInvestors == "0" && intAdditionAllInvestmentMultiplesForExistingInvestors == "0")
                        {
                            intPurchaseFlag = "0";
                        }
                        else
                        {
                            intPurchaseFlag = "1";
                        }

                        // Redeem is "0" only when the minimum balance, minimum redeem and redeem
                        // multiple amounts are all exactly "0".
                        if (intMinBalanceAmount == "0" && intMinRedeemAmount == "0" && intRedeemMultiplesAmount == "0")
                        {
                            intRedeemFlag = "0";
                        }
                        else
                        {
                            intRedeemFlag = "1";
                        }
                        // The SIP flag is read from the frequency text before it is rewritten
                        // below, so any non-blank raw text gives "1", even text that maps to no
                        // known frequency.
                        if (SIPFreq.Trim() == "")
                        {
                            intSIPFlag = "0";
                        }
                        else
                        {
                            intSIPFlag = "1";
                        }

                        // The same test is applied to the raw STP text; the final STP flag is
                        // computed again after the sub-flags are set below.
                        if (STPFreq.Trim() == "")
                        {
                            intSTPFlag = "0";
                        }
                        else
                        {
                            intSTPFlag = "1";
                        }

                        // SWP and switch are always off for this source.
                        intSWPFlag = "0";
                        intSwitchFlag = "0";

                        //Holding Mode
                        if (Utils.constainsNA(strHoldingMode))
                            strHoldingMode = "";
                        // Holding mode and remark are blanked when flagged as NA.
                        if (Utils.constainsNA(strRemark))
                            strRemark = "";
                        //SIPFrequency
                        strSIPFreq = strSIPFreq.Replace("or", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        // This source abbreviates frequencies. "Mthly or Qtrly" becomes "Mthly /
                        // Qtrly" once "or" is replaced without surrounding spaces, then
                        // "Mthly/Qtrly" with the spaces removed. Only Mthly and Qtrly are
                        // recognized, giving "Monthly/Quarterly", and any other text ends as an
                        // empty list.
                        strTemp = "";
                        if (strSIPFreq.Contains("Mthly"))
                            strTemp = strTemp + "Monthly/";
                        if (strSIPFreq.Contains("Qtrly"))
                            strTemp = strTemp + "Quarterly/";

                        if (strTemp != "")
                            strTemp= strTemp.Substring(0, strTemp.Length - 1);
                        strSIPFreq = strTemp;

                        //SIPMinDues
                        if (int.TryParse(intSIPMinDues, out x))
                        {
                            // The minimum dues must parse as an int, else they become "0". The out
                            // target is the x declared in an earlier case section.
                            intSIPMinDues = x.ToString();
                        }
                        else
                            intSIPMinDues = "0";

                        // Both SWP sub-flags are set to "1" for every scheme from this source.
                        intSWPFixAppFlag = "1";
                        intSWPCapAppFlag = "1";

                        // All three STP sub-flags are set to "1" for every scheme from this
                        // source.
                        intSTPOutFixAppFlag = "1";
                        intSTPOutCapAppFlag = "1";
                        intSTPInFlag = "1";

                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region SBI
                    // Option codes arrive as letter abbreviations. Only the listed codes are
                    // mapped, and because there is no default branch, any other value stays
                    // unchanged.
                    case "SBI":
                        switch (strOptionCode.Trim().ToUpper())
                        {
                            case "G":
                                strOptionCode = "GROWTH";
                                break;
                            case "D":
                                strOptionCode = "DIVIDEND";
                                break;
                            case "B":
                                strOptionCode = "BONUS";
                                break;
                            case "C":
                                strOptionCode = "CASH";
                                break;
                            case "DD":
                                strOptionCode = "DAILY DIVIDEND";
                                break;
                            case "FD":
                                strOptionCode = "FORNIGHT DIVIDEND";
                                break;
                            case "WD":
                                strOptionCode = "WEEKLY DIVIDEND";
                                break;
                            case "MD":
                                strOptionCode = "MONTHLY DIVIDEND";
                                break;
                            case "QD":
                                strOptionCode = "QUARTERLY DIVIDEND";
                                break;
                            case "AD":
                                strOptionCode = "ANNUAL DIVIDEND";
                                break;
                        }

                        // The reinvest flag is always "0" for this source.
                        intDivReInvestFlag = "0";

                        // Purchase is available unless the converted initial amount is exactly
                        // "0".
                        if (intInitialPurchaseAmount == "0")
                            intPurchaseFlag = "0";
                        else
                            intPurchaseFlag = "1";

                        // Redeem is available unless the converted minimum redeem amount is
                        // exactly "0".
                        if (intMinRedeemAmount == "0")
                            intRedeemFlag = "0";
                        else
                            intRedeemFlag = "1";

                        // Letter codes become names in the fixed order Monthly, Quarterly, Weekly,
                        // Fortnightly, with the final slash cut.
                        strTemp = "";
                        if (strSIPFreq.Contains("M"))
                            strTemp = strTemp + "Monthly/";
                        if (strSIPFreq.Contains("Q"))
                            strTemp = strTemp + "Quarterly/";
                        if (strSIPFreq.Contains("W"))
                            strTemp = strTemp + "Weekly/";
                        if (strSIPFreq.Contains("F"))
                            strTemp = strTemp + "Fortnightly/";
                        if (strTemp != "")
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        strSIPFreq = strTemp;

                        // SIP is on exactly when the rebuilt list is non-empty. In that case both
                        // the monthly and quarterly SIP start dates are overwritten with the
                        // literal "ABD". This happens after date extraction, so that literal is
                        // what InsertSchemeSIPDetails sends for any Monthly or Quarterly row.
                        if (strSIPFreq == "")
                            intSIPFlag = "0";
                        else
                        {
                            intSIPFlag = "1";
                            strSIPMonthlyStartingDate = "ABD";
                            strSIPQuarterlyStartingDate = "ABD";
                        }

                        // SWP and both of its sub-flags are always off for this source.
                        intSWPFlag = "0";
                        intSWPCapAppFlag = "0";
                        intSWPFixAppFlag = "0";

                        //STPFrequency
                        strTemp = "";
                        // STP letter codes are mapped the same way as SIP.
                        if (strSTPFreq.Contains("M"))
                            strTemp = strTemp + "Monthly/";
                        if (strSTPFreq.Contains("Q"))
                            strTemp = strTemp + "Quarterly/";
                        if (strSTPFreq.Contains("W"))
                            strTemp = strTemp + "Weekly/";
                        if (strSTPFreq.Contains("F"))
                            strTemp = strTemp + "Fortnightly/";
                        if (strTemp != "")
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        strSTPFreq = strTemp;

                        // The STP flag and all three sub-flags follow whether the STP list is
                        // empty. The "ABD" dates set for STP are non-empty, so they still pass
                        // through Utils.ExtractDates after the switch.
                        if (strSTPFreq == "")
                        {
                            intSTPFlag = "0";
                            intSTPInFlag = "0";
                            intSTPOutCapAppFlag = "0";
                            intSTPOutFixAppFlag = "0";
                        }
                        else
                        {
                            intSTPFlag = "1";
                            intSTPInFlag = "1";
                            intSTPOutCapAppFlag = "1";
                            intSTPOutFixAppFlag = "1";
                            strSTPMonthlyStartingDate = "ABD";
                            strSTPQuarterlyStartingDate = "ABD";
                        }

                        // Switch is always off for this source.
                        intSwitchFlag = "0";

                        intDeleteFlag = "1";

                        break;
                    #endregion
                    #region SBMF & ING & OMF
                    // Here a blank purchase or redeem value counts as available and gives "1"; the
                    // next two sources use the same rule.
                    case "SBMF":
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                        {
                            intPurchaseFlag = "1";
                        }
                        else
                        {
                            if (intPurchaseFlag.Trim() == "")
                                intPurchaseFlag = "1";
                            else
                                intPurchaseFlag = "0";
                        }
                        if (intRedeemFlag.Trim().ToUpper() == "Y" || intRedeemFlag.Trim() == "")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        // SIP frequencies are joined with '&' here, so "Monthly & Quarterly"
                        // becomes "Monthly/Quarterly".
                        strSIPFreq = strSIPFreq.Replace("&", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // The final STP flag is "1" when any sub-flag is "1", replacing the column
                        // value converted above.
                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        // Y gives "1"; everything else gives "0".
                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";
                        // The switch flag is compared without ToUpper, so only an uppercase Y
                        // gives "1".
                        if (intSwitchFlag.Trim() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        intDeleteFlag = "1";
                        break;
                    // Same rules as the previous source, except that the SIP frequency separator
                    // is " or ".
                    case "ING":
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                        {
                            intPurchaseFlag = "1";
                        }
                        else
                        {
                            if (intPurchaseFlag.Trim() == "")
                                intPurchaseFlag = "1";
                            else
                                intPurchaseFlag = "0";
                        }
                        if (intRedeemFlag.Trim().ToUpper() == "Y" || intRedeemFlag.Trim() == "")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";
                        if (intSwitchFlag.Trim() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        intDeleteFlag = "1";
                        break;
                    // Same rules as the previous source, including blank purchase and redeem
                    // counting as available.
                    case "OMF":
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                        {
                            intPurchaseFlag = "1";
                        }
                        else
                        {
                            if (intPurchaseFlag.Trim() == "")
                                intPurchaseFlag = "1";
                            else
                                intPurchaseFlag = "0";
                        }
                        if (intRedeemFlag.Trim().ToUpper() == "Y" || intRedeemFlag.Trim() == "")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        strSIPFreq = strSIPFreq.Replace(" or ", "/");
                        strSIPFreq = strSIPFreq.Replace(" ", "");

                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        if (intSTPOutFixAppFlag == "1" || intSTPOutCapAppFlag == "1" || intSTPInFlag == "1")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";
                        if (intSwitchFlag.Trim() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        intDeleteFlag = "1";
                        break;
                    #endregion
                    #region UTI
                    // For this source, the dates are reformatted, Y flags are converted, the STP
                    // flag keeps its own column, and all four STP start dates are extracted here.
                    case "UTI":
                        //Features
                        if (strAMC == "UTI")
                        {
                            // The test repeats the case label, so the launch date is always
                            // reformatted for this source.
                            try
                            {
                                d = Convert.ToDateTime(dtLaunchDate);
                                dtLaunchDate = d.ToString("MM/dd/yyyy");
                            }
                            catch { }
                        }

                        try
                        {
                            d = Convert.ToDateTime(dtEndDate);
                            dtEndDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }

                        // All six feature flags accept Y in any case, STP included.
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim().ToUpper() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim().ToUpper() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";

                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        // Unlike several other sources, the fortnightly STP date is extracted here
                        // too.
                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);
                        if (strSTPFortnightlyStartingDate != "")
                            strSTPFortnightlyStartingDate = Utils.ExtractDates(strSTPFortnightlyStartingDate);

                        break;

                    #endregion
                    #region DEFAULT
                    // Used when the caller passes DEFAULT. The scheme code was not prefixed and
                    // AMCCode keeps the caller's value; otherwise the conversion matches the
                    // previous source.
                    case "DEFAULT":
                        //Features
                        try
                        {
                            d = Convert.ToDateTime(dtLaunchDate);
                            dtLaunchDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }

                        try
                        {
                            d = Convert.ToDateTime(dtEndDate);
                            dtEndDate = d.ToString("MM/dd/yyyy");
                        }
                        catch
                        { }
                        
                        if (intPurchaseFlag.Trim().ToUpper() == "Y")
                            intPurchaseFlag = "1";
                        else
                            intPurchaseFlag = "0";
                        if (intRedeemFlag.Trim().ToUpper() == "Y")
                            intRedeemFlag = "1";
                        else
                            intRedeemFlag = "0";
                        if (intSIPFlag.Trim().ToUpper() == "Y")
                            intSIPFlag = "1";
                        else
                            intSIPFlag = "0";
                        if (intSWPFlag.Trim().ToUpper() == "Y")
                            intSWPFlag = "1";
                        else
                            intSWPFlag = "0";
                        if (intSTPFlag.Trim().ToUpper() == "Y")
                            intSTPFlag = "1";
                        else
                            intSTPFlag = "0";

                        if (intSwitchFlag.Trim().ToUpper() == "Y")
                            intSwitchFlag = "1";
                        else
                            intSwitchFlag = "0";

                        if (intDivReInvestFlag.Trim().ToUpper() == "Y") intDivReInvestFlag = "1"; else if(intDivReInvestFlag.Trim().ToUpper() == "N") intDivReInvestFlag = "0";
                        else intDivReInvestFlag = "0";

                        if (intSWPFixAppFlag.Trim().ToUpper() == "Y")
                            intSWPFixAppFlag = "1";
                        else
                            intSWPFixAppFlag = "0";

                        if (intSWPCapAppFlag.Trim().ToUpper() == "Y")
                            intSWPCapAppFlag = "1";
                        else
                            intSWPCapAppFlag = "0";

                        if (intSTPOutFixAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutFixAppFlag = "1";
                        else
                            intSTPOutFixAppFlag = "0";

                        if (intSTPOutCapAppFlag.Trim().ToUpper() == "Y")
                            intSTPOutCapAppFlag = "1";
                        else
                            intSTPOutCapAppFlag = "0";

                        if (intSTPInFlag.Trim().ToUpper() == "Y")
                            intSTPInFlag = "1";
                        else
                            intSTPInFlag = "0";

                        if (strSTPMonthlyStartingDate != "")
                            strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                        if (strSTPQuarterlyStartingDate != "")
                            strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                        if (strSTPWeeklyStartingDate != "")
                            strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);
                        if (strSTPFortnightlyStartingDate != "")
                            strSTPFortnightlyStartingDate = Utils.ExtractDates(strSTPFortnightlyStartingDate);

                        break;
                    #endregion
                    // Any other source code skips the source-specific conversion. The flags keep
                    // their raw text and the frequencies keep their NA-cleaned source form.
                    default: break;
                }

                if (strSTPMonthlyStartingDate != "")
                    strSTPMonthlyStartingDate = Utils.ExtractDates(strSTPMonthlyStartingDate);
                if (strSTPQuarterlyStartingDate != "")
                    strSTPQuarterlyStartingDate = Utils.ExtractDates(strSTPQuarterlyStartingDate);
                if (strSTPWeeklyStartingDate != "")
                    strSTPWeeklyStartingDate = Utils.ExtractDates(strSTPWeeklyStartingDate);
                if (strSTPFortnightlyStartingDate != "")
                    strSTPFortnightlyStartingDate = Utils.ExtractDates(strSTPFortnightlyStartingDate);

                // Uppercasing comes last, so a prefix taken from the source code is uppercased
                // along with the rest. It runs only if no earlier step threw.
                strSchemeCode =strSchemeCode.ToUpper();
            }
            catch (Exception Ex)
            {
                // The full exception text is logged, and the exception is not rethrown.
                LogWriter.WriteLog("SchemeMaster.cs", "ProcessData", Ex.ToString(), "MF");
            }
        }
    }
}
