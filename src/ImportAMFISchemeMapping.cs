/*
 * Holds one scheme code and AMFI scheme code pair and saves it through
 * stp_UpdateAMFISchemeMapping. Callers set both properties and then call InsertMapping, which
 * returns 0 on success and -1 on a database error or exception, both logged.
 */
using System;
using GenericDBManipulation;
using MFComp;
using MFComp.Component;

namespace MFComp
{
    internal class ImportAMFISchemeMapping
    {
        DataFetcher df;
        string strSchemeCode;
        string strAMFISchemeCode;
        public ImportAMFISchemeMapping()
        { 
        
        }
        /// <summary>
        /// The getter uppercases the value; reading it before a value is set throws, since the
        /// field starts null.
        /// </summary>
        public string SchemeCode
        {
            get
            {
                return strSchemeCode.ToUpper();
            }
            set
            {
                strSchemeCode = value;
            }
        }
        public string AMFISchemeCode
        {
            get
            {
                return strAMFISchemeCode.ToUpper();
            }
            set
            {
                strAMFISchemeCode = value;
            }
        }
        public  int  InsertMapping()
        { 

            try
            {
                string strQuery = "";
                string strExp = "";
                int intErrNo = 0;
                df = new DataFetcher(MFCommonFunctions.MFConnString());
                // InsertMapping reads the fields directly, so values are trimmed and quote-doubled
                // but sent in the case they were set in; an unset field makes Trim throw, and the
                // call returns -1.
                strQuery = "exec stp_UpdateAMFISchemeMapping '" + strSchemeCode.Trim().Replace("'", "''") + "','" + strAMFISchemeCode.Trim().Replace("'", "''") + "'";
                try
                {
                    df.ExecuteQuery(strQuery, ref intErrNo, ref strExp);
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
                if (intErrNo != 0)
                {
                    LogWriter.WriteLog("ImportNAVExcel.cs", "stp_InsertUpdateNAV:", strExp, "MF");

                    return -1;

                }
                return 0;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ImportNAVExcel.cs", "InsertNAVDetails", ex.Message.ToString(), "MF");
                return -1;
            }
        }
        public void ProcessData()
        { 
        
        }

    }
}
