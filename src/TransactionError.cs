/*
 * Pairs an error code with a message in two public fields that the constructor sets.
 */
namespace MFComp
{
    public class TransactionError
    {
        public string strErrorCode="";
        public string strErrorMessage="";
        public TransactionError(string strErrorCode, string strErrorMessage)
        {
            this.strErrorCode = strErrorCode;
            this.strErrorMessage = strErrorMessage;
        }
    }
}
