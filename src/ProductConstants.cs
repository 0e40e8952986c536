namespace MFComp
{
    /// <summary>
    /// Product codes of the client fund ledger (nProductCode); MUTUALFUND is
    /// MFConstants.C_V_RMS_MFPRODUCTCODE_VAL.
    /// </summary>
    public enum ProductConstants
    {
        TRADE = 1,
        MUTUALFUND = 2,
        SAVINGSACCOUNT = 3
    }
}
