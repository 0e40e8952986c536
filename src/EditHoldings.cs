/*
 * Runs folio and holding stored procedures, and every public method takes the same path. It resets
 * the shared fields, opens a new DataFetcher and builds one Exec string in which each text value
 * goes through Utils.ReplaceApostrophe inside single quotes. It then executes that string, logs
 * through LogWriter when the return code is nonzero, and closes the connection in a finally block.
 * Read methods return the DataSet or null; update methods return the procedure's scalar as an int,
 * or -2 after an exception; SetEditHolding reports through its out message. The query, return
 * code, message, result and fetcher live in instance fields that the calls overwrite, so calls on
 * one instance share that state.
 */
using System;
using System.Data;
using GenericDBManipulation;
using System.Xml.Serialization;
using MFComp.Component;

namespace MFComp
{
    public class EditHoldings
    {
        private string strQuery = ""; // Query to fire on to SQL
        /// <summary>
        /// Return code that DataFetcher fills through ref; every method treats any nonzero value as
        /// failure and logs the message that comes with it.
        /// </summary>
        private int intRetVal;
        private string strErrMsg = "";
        /// <summary>
        /// Scalar result of the update procedures after Convert.ToInt32; reset to 0 before each
        /// update call.
        /// </summary>
        private int iValue = 0;
        /// <summary>
        /// Fetcher for the current call; each method replaces it with a new instance, and the
        /// finally blocks close it only when IsConnected reports an open connection.
        /// </summary>
        private DataFetcher df;
        private string strConn;

        /// <summary>
        /// Only stores the connection string; no connection is opened until a method creates its
        /// DataFetcher.
        /// </summary>
        public EditHoldings( string strConnectionString )
        {
            strConn = strConnectionString;
        }

        /// <summary>
        /// Returns the procedure's DataSet, or null when the return code is nonzero or an exception
        /// is thrown; a null user id, AMC code or folio number throws at Trim and lands in the
        /// catch. The three identifying values are trimmed, while the flag is sent as given.
        /// </summary>
        public DataSet GetFolioDetails( string strUserId, string strAMCCode, string strFolioNo, string strFlag )
        {
            try
            {
                intRetVal = 0;
                strErrMsg = "";
                strQuery = "";

                DataSet DS = new DataSet();

                df = new DataFetcher( strConn );

                // Only the exact, case-sensitive flag "U" adds a fourth argument; "u" or any other
                // value runs the three-argument form, so the procedure sees the flag only in that
                // case.
                if( strFlag != "U" )
                    strQuery = "Exec stp_GetFolioNo '" + Utils.ReplaceApostrophe( strUserId.Trim() ) + "','" + Utils.ReplaceApostrophe( strAMCCode.Trim() ) + "','" + Utils.ReplaceApostrophe( strFolioNo.Trim() ) + "'";
                else
                    strQuery = "Exec stp_GetFolioNo '" + Utils.ReplaceApostrophe( strUserId.Trim() ) + "','" + Utils.ReplaceApostrophe( strAMCCode.Trim() ) + "','" + Utils.ReplaceApostrophe( strFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strFlag ) + "'";

                DS = df.ExecuteDataSet( strQuery, ref intRetVal, ref strErrMsg );

                if( intRetVal != 0 )
                {
                    LogWriter.WriteLog( "EditHoldings.cs", "GetFolioDetails", strErrMsg , "MF" );
                    return null;
                }
                else
                    return DS;
            }
            catch( Exception ex )
            {
                LogWriter.WriteLog( "EditHoldings.cs", "GetFolioDetails", ex.Message , "MF" );
                return null;
            }
            finally
            {
                // Runs after either return above, so the connection is closed on success, on a
                // failure code and after an exception.
                if( df != null && df.IsConnected )
                    df.CloseConnection();
            }
        }

        public DataSet GetEditHoldings( string strClientId, char chUniq )
        {
            try
            {
                intRetVal = 0;
                strErrMsg = "";
                strQuery = "";

                df = new DataFetcher( strConn );
                DataSet DS = new DataSet();
                strQuery = "Exec stp_GetEditHoldings  @sUserId = '" + Utils.ReplaceApostrophe( strClientId.Trim() ) + "',@sUniq = '" + Utils.ReplaceApostrophe( chUniq.ToString() ) + "'";
                try
                {
                    DS = df.ExecuteDataSet( strQuery, ref intRetVal, ref strErrMsg );
                }
                finally
                {
                    if( df != null && df.IsConnected )
                        df.CloseConnection();
                }

                if( intRetVal != 0 )
                {
                    LogWriter.WriteLog( "EditHoldings.cs", "stp_GetUnitHolding", strErrMsg , "MF" );
                    return null;
                }
                else
                    return DS;

            }
            catch( Exception ex )
            {
                df.CloseConnection();
                LogWriter.WriteLog( "UnitHoldings.cs", "GetUserHolding", ex.ToString() , "MF" );
                return null;
            }
        }

        /// <summary>
        /// Sends the folio's new status character and returns the procedure's scalar as an int. A
        /// nonzero return code is logged, but the converted scalar is still returned, so callers
        /// read the outcome from the value itself. The method returns -2 only when an exception
        /// escapes, such as from a null folio or AMC code or from a scalar that Convert.ToInt32
        /// cannot convert.
        /// </summary>
        public int InactiveFolio( string strFolioNo, string strAMCCode, char chStatus )
        {
            try
            {
                intRetVal = 0;
                iValue = 0;
                strErrMsg = "";
                strQuery = "";
                df = new DataFetcher( strConn );
                strQuery = "Exec stp_UpdateFolioStatus '" + Utils.ReplaceApostrophe( strFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strAMCCode.Trim() ) + "','" + Utils.ReplaceApostrophe( chStatus.ToString() ) + "'";
                try
                {
                    // The return statement below still passes through the inner finally, so the
                    // connection is closed before the value reaches the caller.
                    iValue = Convert.ToInt32( df.ExecuteScalar( strQuery, ref intRetVal, ref strErrMsg ) );
                    if( intRetVal != 0 )
                    {
                        LogWriter.WriteLog( "EditHoldings.cs", "InactiveFolio", strErrMsg.Trim() );
                    }
                    return iValue;
                }
                finally
                {
                    if( df != null && df.IsConnected )
                        df.CloseConnection();
                }
            }
            catch( Exception ex )
            {
                df.CloseConnection();
                LogWriter.WriteLog( "EditHoldings.cs", "InactiveFolio", ex.Message , "MF" );
                return -2;
            }
        }

        /// <summary>
        /// Same pattern as InactiveFolio, with the new folio number and the modifier added as
        /// fourth and fifth arguments; those two are not trimmed, unlike the old folio number and
        /// the AMC code.
        /// </summary>
        public int InactiveMergeFolio( string strOldFolioNo, string strAMCCode, char chStatus, string strNewFolioNo, string strModifyBy )
        {
            try
            {
                intRetVal = 0;
                iValue = 0;
                strErrMsg = "";
                strQuery = "";
                df = new DataFetcher( strConn );
                strQuery = "Exec stp_UpdateMergeFolioStatus '" + Utils.ReplaceApostrophe( strOldFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strAMCCode.Trim() ) + "','" + Utils.ReplaceApostrophe( chStatus.ToString() ) + "','" + Utils.ReplaceApostrophe( strNewFolioNo ) + "','" + Utils.ReplaceApostrophe( strModifyBy ) + "'";
                try
                {
                    iValue = Convert.ToInt32( df.ExecuteScalar( strQuery, ref intRetVal, ref strErrMsg ) );
                    if( intRetVal != 0 )
                    {
                        LogWriter.WriteLog( "EditHoldings.cs", "InactiveMergeFolio", strErrMsg.Trim() );
                    }
                    return iValue;
                }
                finally
                {
                    if( df != null && df.IsConnected )
                        df.CloseConnection();
                }
            }
            catch( Exception ex )
            {
                df.CloseConnection();
                LogWriter.WriteLog( "EditHoldings.cs", "InactiveMergeFolio", ex.Message , "MF" );
                return -2;
            }
        }

        /// <summary>
        /// Passes an XML text to stp_SetEditHolding together with a node path. strErrorMsg is
        /// cleared first so the out parameter is assigned on every path. DataFetcher may then fill
        /// it through ref, and an exception replaces it with the exception message. The return code
        /// itself is only logged, not returned, so callers see failure only through the message.
        /// </summary>
        public void SetEditHolding( string strRootNodeName, string strParentNodeName, string strXMLContent , out string strErrorMsg )
        {
            strErrorMsg = "";
            try
            {
                intRetVal = 0;
                iValue = 0;
                strQuery = "";
                df = new DataFetcher( strConn );

                // The first argument is a path formed from the two node names: root "Holdings" and
                // parent "Row" give '/Holdings/Row'. Neither name is trimmed.
                strQuery = "EXEC stp_SetEditHolding '/" + Utils.ReplaceApostrophe( strRootNodeName ) + "/" + Utils.ReplaceApostrophe( strParentNodeName ) + "', '" + Utils.ReplaceApostrophe( strXMLContent ) + "'";

                df.ExecuteQuery( strQuery, ref intRetVal, ref strErrorMsg );

                if( intRetVal != 0 )
                    LogWriter.WriteLog( "EditHoldings.cs", "SetEditHolding", strErrorMsg.Trim() );
            }
            catch( Exception ex )
            {
                strErrorMsg = ex.Message;
                df.CloseConnection();
                LogWriter.WriteLog( "EditHoldings.cs", "SetEditHolding", ex.Message , "MF" );
            }
            finally
            {
                if( df != null && df.IsConnected )
                    df.CloseConnection();
            }
        }

        /// <summary>
        /// Passes user, new folio, old folio, AMC code and modifier, all trimmed, to
        /// stp_UpdateTransactionPending and returns its scalar as an int. A nonzero return code is
        /// logged but the scalar is still returned, and -2 means an exception.
        /// </summary>
        public int UpdateTranPending( string strUserId, string strNewFolioNo, string strOldFolioNo, string strAMCCode, string strModifyBy )
        {
            try
            {
                intRetVal = 0;
                iValue = 0;
                strErrMsg = "";
                strQuery = "";
                df = new DataFetcher( strConn );
                strQuery = "Exec stp_UpdateTransactionPending '" + Utils.ReplaceApostrophe( strUserId.Trim() ) + "','" + Utils.ReplaceApostrophe( strNewFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strOldFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strAMCCode.Trim() ) + "','" + Utils.ReplaceApostrophe( strModifyBy.Trim() ) + "'";

                try
                {
                    iValue = Convert.ToInt32( df.ExecuteScalar( strQuery, ref intRetVal, ref strErrMsg ) );
                    if( intRetVal != 0 )
                    {
                        LogWriter.WriteLog( "EditHoldings.cs", "UpdateTranPending", strErrMsg.Trim() );
                    }
                    return iValue;
                }
                finally
                {
                    if( df != null && df.IsConnected )
                        df.CloseConnection();
                }
            }
            catch( Exception ex )
            {
                df.CloseConnection();
                LogWriter.WriteLog( "EditHoldings.cs", "UpdateTranPending", ex.Message , "MF" );
                return -2;
            }
        }

        /// <summary>
        /// Same shape as UpdateTranPending without the modifier argument; here the AMC code is sent
        /// untrimmed while the other three values are trimmed.
        /// </summary>
        public int UpdateTranHistory( string strUserId, string strNewFolioNo, string strOldFolioNo, string strAMCCode )
        {
            try
            {
                intRetVal = 0;
                iValue = 0;
                strErrMsg = "";
                strQuery = "";
                df = new DataFetcher( strConn );
                strQuery = "Exec stp_UpdateTransactionHistory '" + Utils.ReplaceApostrophe( strUserId.Trim() ) + "','" + Utils.ReplaceApostrophe( strNewFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strOldFolioNo.Trim() ) + "','" + Utils.ReplaceApostrophe( strAMCCode ) + "'";

                try
                {
                    iValue = Convert.ToInt32( df.ExecuteScalar( strQuery, ref intRetVal, ref strErrMsg ) );
                    if( intRetVal != 0 )
                    {
                        LogWriter.WriteLog( "EditHoldings.cs", "UpdateTranHistory", strErrMsg.Trim() );
                    }
                    return iValue;
                }
                finally
                {
                    if( df != null && df.IsConnected )
                        df.CloseConnection();
                }
            }
            catch( Exception ex )
            {
                df.CloseConnection();
                LogWriter.WriteLog( "EditHoldings.cs", "UpdateTranHistory", ex.Message , "MF" );
                return -2;
            }
        }
    }
}
