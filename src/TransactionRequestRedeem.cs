/*
 * Validates and stores redemption requests, by units or by amount, using the request fields
 * inherited from TransactionRequest. ValidateRedeemRequest loads holdings and runs the base
 * transaction validation. It then checks the scheme's redeem settings, the price, the minimums and
 * multiples, and the remaining balance, writing the outcome into oTransactionError and returning
 * it. SaveRedeemRequest reloads holdings and builds one stored-procedure call as text, escaping
 * each string value through SqlText. It runs that call through the DataFetcher held in a field and
 * reports success as a boolean. Neither method calls the other, so callers decide whether to
 * validate before saving.
 */
using System;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    public class TransactionRequestRedeem : TransactionRequest
    {
        /// <summary>
        /// Created anew on each SaveRedeemRequest call from the MF connection string, and still
        /// referenced after its connection is closed.
        /// </summary>
        DataFetcher df;

        public TransactionRequestRedeem()
            : base()
        {
        }
        /// <summary>
        /// These overloads only forward the sequence number, and the mode, to the base
        /// constructors.
        /// </summary>
        public TransactionRequestRedeem(string strTransactionSeqNo)
            : base(strTransactionSeqNo)
        {
        }
        public TransactionRequestRedeem(string strTransactionSeqNo, string strMode)
            : base(strTransactionSeqNo, strMode)
        {
        }

        #region "Validations Methods"

        /// <summary>
        /// Returns the first failing rule as a code and message in oTransactionError, or the valid
        /// code when no rule fails. boolRedeemUnits wins: when both flags are true only the unit
        /// rules run. When neither is true the minimum, multiple and balance checks are all
        /// skipped, leaving only the scheme, price and zero-holding checks.
        /// </summary>
        public TransactionError ValidateRedeemRequest(bool boolRedeemUnits, bool boolRedeemAmount)
        {
            try
            {
                LoadHoldingDetails(); // Fetch relevant Holding Details
                ValidateTransaction();
                // Any non-valid result from the base validation ends the method here, before
                // scheme details are fetched, and is returned as the base left it.
                if (!(oTransactionError.strErrorCode.Equals(MFErrorCodes.STR_VALID_TRANSACTION)))
                {
                    return (oTransactionError);
                }

                SchemeDetails oSchemeDetails = new SchemeDetails(this.SchemeCode);
                oSchemeDetails.GetSchemeRedeemDetails();

                // A scheme code that comes back blank after trimming is reported as an invalid
                // scheme.
                if (string.IsNullOrEmpty(oSchemeDetails.SchemeCode.Trim()))
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEME;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEME_TEXT;
                    return (oTransactionError);
                }
                if (oSchemeDetails.Status == false)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_STATUS;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_STATUS_TEXT;
                    return (oTransactionError);
                }
                if (oSchemeDetails.RedeemFlag == false)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_TEXT;
                    return (oTransactionError);
                }

                // Depository bank and account number are required only when the trimmed RTA code
                // equals this literal; any other RTA code skips both checks.
                if (this.RTACode.Trim() == "KARVY")
                {
                    if (oSchemeDetails.DepositoryBank.Trim() == "")
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
                        return (oTransactionError);
                    }
                    if (oSchemeDetails.BankAcountNo.Trim() == "")
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_SCHEMEBANKDETAILS_TEXT;
                        return (oTransactionError);
                    }
                }

                // A zero price fails before any quantity rule is checked.
                if (this.Price == 0)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_NAV;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_NAV_TEXT;
                    return (oTransactionError);
                }
                if (boolRedeemUnits)
                {
                    // A minimum of zero or less turns off both the minimum rule and the multiple
                    // rule for units.
                    if (oSchemeDetails.MinRedemptionUnits > 0)
                    {
                        if (this.Units < oSchemeDetails.MinRedemptionUnits)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_UNITS;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_UNITS_TEXT;
                            return (oTransactionError);
                        }
                        // If the remainder is NaN, as a floating-point remainder by zero is, the
                        // multiple rule is skipped. Example with minimum 100 and multiple 50: 150
                        // units pass (150 % 50 = 0), 130 units fail with remainder 30, and 80
                        // units fail the minimum first.
                        if (!(Double.IsNaN(this.Units % oSchemeDetails.RedemptionMulUnits)))
                        {
                            if (!(this.Units % oSchemeDetails.RedemptionMulUnits == 0))
                            {
                                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_MUL_UNITS;
                                oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_MUL_UNITS_TEXT;
                                return (oTransactionError);
                            }
                        }
                    }
                }
                else if (boolRedeemAmount)
                {
                    // Same pattern as the unit rules: when the minimum is positive, the amount
                    // must reach it and be an exact multiple of RedemptionMulAmount.
                    if (oSchemeDetails.MinRedemptionAmount > 0)
                    {
                        if (this.Amount < oSchemeDetails.MinRedemptionAmount)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_AMOUNT;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_AMOUNT_TEXT;
                            return (oTransactionError);
                        }
                        if (!(Double.IsNaN(this.Amount % oSchemeDetails.RedemptionMulAmount)))
                        {
                            if (!(this.Amount % oSchemeDetails.RedemptionMulAmount == 0))
                            {
                                oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_MUL_AMOUNT;
                                oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_REDEMPTION_MUL_AMOUNT_TEXT;
                                return (oTransactionError);
                            }
                        }
                    }
                }

                // Zero unit holdings reject the request whichever mode was chosen, after the
                // minimum rules have passed.
                if (this.UnitHoldings == 0)
                {
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM001;
                    oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM001_TEXT;
                    return (oTransactionError);
                }
                if (boolRedeemUnits)
                {
                    if (this.Units > this.UnitHoldings)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM002;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM002_TEXT;
                        return (oTransactionError);
                    }
                    // The minimum-balance rule is waived when CloseAccount is 'Y'. Example with
                    // holdings 500 and minimum balance 100: redeeming 450 leaves 50 and fails,
                    // redeeming 400 leaves exactly 100 and passes, and redeeming 500 with
                    // CloseAccount 'Y' passes.
                    if (oSchemeDetails.MinBalanceUnits > 0 && this.CloseAccount != 'Y')
                    {
                        if (this.UnitHoldings - this.Units < oSchemeDetails.MinBalanceUnits)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_BALANCE_UNITS;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_BALANCE_UNITS_TEXT;
                            return (oTransactionError);
                        }
                    }
                }
                else if (boolRedeemAmount)
                {
                    // Amount requests are compared with HoldingsValue rather than unit holdings,
                    // and the minimum balance rule below applies whatever CloseAccount holds.
                    if (this.HoldingsValue < this.Amount)
                    {
                        oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004;
                        oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_REDEEM_REDEEM004_TEXT;
                        return (oTransactionError);
                    }
                    if (oSchemeDetails.MinBalanceAmount > 0)
                    {
                        if (this.HoldingsValue - this.Amount < oSchemeDetails.MinBalanceAmount)
                        {
                            oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_MIN_BALANCE_AMOUNT;
                            oTransactionError.strErrorMessage = MFErrorCodes.STR_INVALID_MIN_BALANCE_AMOUNT_TEXT;
                            return (oTransactionError);
                        }
                    }
                }
                // Reached only when no rule returned early.
                oTransactionError.strErrorCode = MFErrorCodes.STR_VALID_TRANSACTION;
                return (oTransactionError);
            }
            catch (Exception ex)
            {
                // Any exception, including one from loading holdings or scheme details, is logged
                // and reported with the invalid-transaction code; only the code is set here.
                LogWriter.WriteLog("TransactionRequestRedeem.cs", "ValidateRedeemRequest", ex.Message, "MF");
                    oTransactionError.strErrorCode = MFErrorCodes.STR_INVALID_TRANSACTION;
                return (oTransactionError);
            }
        }
        #endregion
        #region "Data Persistence Methods"
        #region "Transaction Persistence" 
        /// <summary>
        /// Returns true only when the stored procedure reports error code zero; a procedure error
        /// or any exception is logged and returns false.
        /// </summary>
        public bool SaveRedeemRequest()
        {
            try
            {
                int intInsertErrorCode = 0;
                string strInsertErrorMessage = "";
                string strQuery = "";
                int iExecuteError = 0;
                string strOrderRemarks = "";
                // Holdings are reloaded here whether or not ValidateRedeemRequest ran first.
                LoadHoldingDetails();
                df = new DataFetcher(MFCommonFunctions.MFConnString());
                // Values are passed positionally, so their order must match the stored procedure's
                // parameter list. Text values are wrapped in single quotes, while Amount, Units,
                // Price and the two ids go in bare.
                strQuery = "Exec stp_InsertUpdateTransactionRequests '";
                strQuery += SqlText(this.TransactionSeqNo.Trim()) + "','";
                strQuery += SqlText(this.strBaseTransactionSeqNo.Trim()) + "',";
                strQuery += this.intInstallmentId + ",";
                strQuery += this.intSubTransactionId + ",'";
                // Order remarks are always sent as an empty string.
                strQuery += strOrderRemarks.Trim() + "','";
                strQuery += SqlText(this.SchemeCode.Trim()) + "','";
                strQuery += SqlText(this.AMCCode.Trim()) + "','";
                strQuery += SqlText(this.ClientId.Trim()) + "','";
                strQuery += SqlText(this.FolioNo.Trim()) + "','";
                strQuery += SqlText(this.TransactionType.Trim()) + "','";
                strQuery += SqlText(this.SubTransactionType.Trim()) + "',";
                strQuery += this.Amount + ",";
                strQuery += this.Units + ",";
                strQuery += this.Price + ",'";
                strQuery += SqlText(this.ReinvestFlag.Trim()) + "',";

                strQuery += "'" + SqlText(this.HoldNature.Trim()) + "','";
                strQuery += SqlText(this.FirstApplicantId.Trim()) + "','";
                strQuery += SqlText(this.SecondApplicantId.Trim()) + "','";
                strQuery += SqlText(this.ThirdApplicantId.Trim()) + "','";
                // CloseAccount is compared with a char in validation, so Convert.ToString turns it
                // into a one-character string before escaping.
                strQuery += SqlText(Convert.ToString(this.CloseAccount)) + "','";
                strQuery += SqlText(Convert.ToString(this.OrderStatus)) + "','";
                strQuery += SqlText(this.Remarks.Trim()) + "','";
                strQuery += SqlText(this.ModifiedBy.Trim()) + "','";
                strQuery += SqlText(this.BrokerCode.Trim()) + "','";
                strQuery += SqlText(this.AMCUserCode.Trim()) + "',";

                strQuery += "'" + SqlText(this.AccountNo.Trim()) + "','";
                strQuery += SqlText(this.AccountType.Trim()) + "','";
                strQuery += SqlText(this.BankName.Trim()) + "','";
                strQuery += SqlText(this.BranchName.Trim()) + "','";
                strQuery += SqlText(this.BankCity.Trim()) + "','";
                strQuery += SqlText(this.BankId.Trim()) + "','";
                // Two timestamps are each read from DateTime.Now separately and written as
                // month/day/year in 12-hour time with an AM/PM designator.
                strQuery += System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") + "','";
                strQuery += System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt") + "','";
                // These last three values are escaped but not trimmed.
                strQuery += SqlText(this.Mode) + "','";
                strQuery += SqlText(this.ClientIPAddress) + "','";
                strQuery += SqlText(this.ServerIPAddress) + "'";
               
                try
                {
                    // Procedure errors come back through the ref parameters rather than as
                    // exceptions, and the success check below reads only intInsertErrorCode.
                    iExecuteError = df.ExecuteQuery(strQuery, ref intInsertErrorCode, ref strInsertErrorMessage);
                }
                finally
                {
                    // The finally block closes the connection even when ExecuteQuery throws; that
                    // exception then reaches the outer catch and the method returns false.
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
                if (intInsertErrorCode != 0)
                {
                    LogWriter.WriteLog("TransactionRequestRedeem", "InsertUpdateTransactionRequests : PlaceOrder", strInsertErrorMessage, "MF");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("TransactionRequestRedeem", "SavePurchaseRequest : RedeemOrder", ex.Message, "MF");
                return false;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, so a'b
        /// becomes a''b; null becomes an empty string.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return strValue == null ? "" : strValue.Replace("'", "''");
        }
        #endregion        
        #endregion        
    }
}
