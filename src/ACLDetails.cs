/*
 * Reads and writes a per-user access string in which each character is a flag, using two stored
 * procedures that each run on a new DataFetcher whose connection is closed in a finally block.
 * GetACLDetails fetches the whole string. GetACLValue tests one character of it. SetACLDetails
 * rebuilds the string with one character replaced and writes it back through UpdateACLDetails. The
 * connection and return-code fields are instance state that each call overwrites.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GenericDBManipulation;

using MFComp.Component;

namespace MFComp
{
    public class ACLDetails
    {
        private DataFetcher  ObjGeneric;
        private string strQry = string.Empty;
        private string strErrorMessage = string.Empty;
        /// <summary>
        /// Return code passed by reference to ExecuteDataSet, where zero means the procedure ran
        /// without error; SetACLDetails reads it after calling GetACLDetails.
        /// </summary>
        private int intRetVal = 0;

        public ACLDetails()
        {
            
        }
        public string GetACLDetails(string strUserId)
        {
            try
            {
                
                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());
                

                strQry = "exec stp_GetACLDetails ";
                // Single quotes are doubled so the value stays inside the literal, so ab'c is sent
                // as 'ab''c'; a null user id is sent as an empty string.
                strQry += "@sUserId='" + (strUserId ?? "").Replace("'", "''") + "'";
                DataSet DS = null;
                try
                {
                    DS = ObjGeneric.ExecuteDataSet(strQry, ref intRetVal, ref strErrorMessage);
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }

                if (intRetVal != 0)
                {
                    // A failed procedure call returns "0", but an exception returns an empty
                    // string, so callers can get two different failure values.
                    return "0";
                }
                DataTable DT = DS.Tables[0];
                DataRow DR = DT.Rows[0];
                // Only the first column of the first row is used; with no rows Rows[0] throws, and
                // the catch returns an empty string.
                string strRetVal = Convert.ToString(DR[0]);
                return strRetVal;

            }
            catch(Exception ex)
            {
                LogWriter.WriteLog("ACLDetails.cs", "GetACLDetails", ex.Message, "MF");
                return "";
            }


        }
        public int UpdateACLDetails(string strUserId, string strACLDetails)
        {
            try
            {

                ObjGeneric = new DataFetcher(MFCommonFunctions.MFConnString());


                strQry = "exec stp_InsertUpdateACLDetails ";
                strQry += "@sUserId='" + (strUserId ?? "").Replace("'", "''") + "', ";
                strQry += "@sACLDetails='" + (strACLDetails ?? "").Replace("'", "''") + "', ";
                strQry += "@sModifiedBy='Admin', ";
                strQry += "@sMode=2";
                DataSet DS = null;
                try
                {
                    DS = ObjGeneric.ExecuteDataSet(strQry, ref intRetVal, ref strErrorMessage);
                }
                finally
                {
                    if (ObjGeneric != null && ObjGeneric.IsConnected)
                        ObjGeneric.CloseConnection();
                }


                return intRetVal;

            }
            catch(Exception ex)
            {
                LogWriter.WriteLog("ACLDetails.cs", "UpdateACLDetails", ex.Message, "MF");
                return -1;
            }

        }
        public int GetACLValue(string strUserId,int iIndex)
        {
            string strACLDetails = GetACLDetails(strUserId);
            try
            {
                // iIndex is zero-based here: for "1011", iIndex 2 reads "1" and returns 1. An
                // index past the end, or an empty string from a failed fetch, throws, and the
                // catch reports it as 0.
                string strValue = strACLDetails.Substring(iIndex, 1);
                if (strValue.Equals("1"))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            catch(Exception ex)
            {
                LogWriter.WriteLog("ACLDetails.cs", "GetACLValue", ex.Message, "MF");
                return 0;
            }
        }

        public int SetACLDetails(string strUserId, int iIndex, int iValue)
        {
            string strACLDetails = GetACLDetails(strUserId);
            // Relies on GetACLDetails having just set the shared return-code field; a nonzero code
            // stops before any slicing.
            if (intRetVal != 0)
            {
                return -1;
            }
            try
            {



                // iIndex is a one-based position here. For "1011" with iIndex 2 and iValue 1 the
                // parts are "1", "0" and "11", giving "1111". iIndex 0 asks for length -1 and
                // throws into the catch.
                string strFirstPart = strACLDetails.Substring(0, iIndex - 1);
                string strSecondPart = strACLDetails.Substring(iIndex - 1, 1);
                // Converting the current character throws for anything but a number, which also
                // ends in the catch.
                if (Convert.ToInt32(strSecondPart) != iValue)
                {
                    strSecondPart = Convert.ToString(iValue);
                }
                string strThirdPart = strACLDetails.Substring(iIndex, strACLDetails.Length - iIndex);
                string strNewACLDetails = strFirstPart + strSecondPart + strThirdPart;
                UpdateACLDetails(strUserId, strNewACLDetails);

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ACLDetails.cs", "SetACLDetails", ex.Message, "MF");
                return -1;
            }
            return -1;
        }
    }
}
