namespace MFComp
{
    public class TransactionStatus
    {
        /// <summary>
        /// Order states as stored in nOrderStatus (MFConstants: 1 accepted, 2 exported,
        /// 3 completed, 4 rejected, 5 cancelled).
        /// </summary>
        public enum LocalStatus
        {
            TRANSACTION_PALCED = 1,
            TRANSACTION_MONEY_TRANSFERED = 2,
            TRANSACTION_NAV_ALLOCATED = 3,
            TRANSACTION_FAILED = 4,
            TRANSACTION_REDEEMED = 5
        }
    }
}
