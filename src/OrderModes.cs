namespace MFComp
{
    /// <summary>
    /// Order modes of the purchase page: Confirm is the second stage, the modify of a placed
    /// order (MFConstants.C_V_MODIFY_ORDER).
    /// </summary>
    public enum Mode
    {
        Confirm = 2
    }

    /// <summary>
    /// Order modes of the SIP page: TWithRefNo modifies a placed plan (MFConstants.C_V_MODIFY_ORDER);
    /// an order from Others is stored as MobileTrading.
    /// </summary>
    public enum Modes
    {
        TWithRefNo = 2,
        Others = 3,
        MobileTrading = 4
    }

    public class Constants
    {
        /// <summary>
        /// Order modes of the STP page: an Execution order is stored as AllotmentAndExecution.
        /// </summary>
        public enum TransactionOrderMode
        {
            Execution = 3,
            AllotmentAndExecution = 4
        }
    }

    public class MFOrderEntry
    {
        /// <summary>
        /// Order modes of the SWP page, as MFConstants' C_V_NEW_ORDER and C_V_MODIFY_ORDER.
        /// </summary>
        public enum TransactionMode
        {
            New = 1,
            Modified = 2
        }
    }
}
