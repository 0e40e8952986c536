/*
 * Holds one NAV record as strings and writes it to the database through stp_InsertUpdateNAV.
 * ProcessData turns placeholder prices into "-1" and a missing date into a fixed one.
 * InsertNAVDetails then builds the call, passing the three prices through ToSqlNumber as unquoted
 * numbers, and returns 0 or -1.
 */
using System;
using System.Globalization;
using MFComp.Component;
namespace MFComp
{
    class ImportNAV
    {
        /// <summary>
        /// Replaced with a new connection on each InsertNAVDetails call and closed in its finally
        /// block.
        /// </summary>
        private GenericDBManipulation.DataFetcher df;
        private string strSchemeCode;
        private string strSchemeName;
        private string strNAVDate;
        private string strNAVValue;
        private string strRepurchasePrice;
        private string strSalePrice;
        private string strAMCSchemeCode;
        private string strProductCode;
        public ImportNAV()
        {
        }
        /// <summary>
        /// The getter upper-cases the value, so reading it before a value is set throws a
        /// NullReferenceException.
        /// </summary>
        public string SchemeCode
        {
            set { strSchemeCode = value; }
            get { return strSchemeCode.ToUpper(); }
        } //End Property
        public string AMCSchemeCode
        {
            set { strAMCSchemeCode = value; }
            get { return strAMCSchemeCode; }
        } //End Property
        public string ProductCode
        {
            set { strProductCode = value; }
            get { return strProductCode; }
        } //End Property
        public string SchemeName
        {
            set { strSchemeName = value; }
            get { return strSchemeName.ToUpper(); }
        } //End Property
        public string NAVDate
        {
            set { strNAVDate = value; }
            get { return strNAVDate; }
        } //End Property
        public string NAVValue
        {
            set { strNAVValue = value; }
            get { return strNAVValue; }
        } //End Property
        public string RepurchasePrice
        {
            set { strRepurchasePrice = value; }
            get { return strRepurchasePrice; }
        } //End Property
        public string SalePrice
        {
            set { strSalePrice = value; }
            get { return strSalePrice; }
        } //End Property
        /// <summary>
        /// Returns 0 on success. Returns -1 when the procedure reports an error number or when
        /// anything throws, including a price that ToSqlNumber cannot parse.
        /// </summary>
        public int InsertNAVDetails()
        {
            try
            {
                string strSql;
                string strError = "";
                int intErrorNo = 0;
                df = new GenericDBManipulation.DataFetcher(MFCommonFunctions.MFConnString());
                // Single quotes are doubled in the scheme code and the date; the scheme name goes
                // in as it stands.
                strSql = "exec stp_InsertUpdateNAV '" + strSchemeCode.Trim().Replace("'", "''") + "','"
                    + strSchemeName.Trim() + "'," ;
                strSql = strSql + " " + ToSqlNumber(strNAVValue) + "," + ToSqlNumber(strRepurchasePrice) + ",";
                strSql = strSql + " " + ToSqlNumber(strSalePrice) + ",'"
                    + strNAVDate.Trim().Replace("'", "''") + "'";
                try
                {
                    df.ExecuteQuery(strSql, ref intErrorNo, ref strError);
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
                if (intErrorNo != 0)
                {
                    LogWriter.WriteLog("ImportNAVExcel.cs", "stp_InsertUpdateNAV:", strError, "MF");
                    return -1;
                }
                else
                    return 0;
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ImportNAVExcel.cs", "InsertNAVDetails", err.ToString(), "MF");
                return -1;
            }
        }//End function

        /// <summary>
        /// Parses with the invariant culture and the Float style, so "12.3400" gives "12.3400"
        /// whatever the server culture. "1,234.5" throws, because Float does not allow thousands
        /// separators.
        /// </summary>
        private static string ToSqlNumber(string strValue)
        {
            decimal decValue = decimal.Parse(strValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            return decValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Normalizes the imported values before saving.
        /// </summary>
        public void ProcessData(string strRTAFormat)
        {
            strSchemeName = Utils.ReplaceApostrophe(strSchemeName);
            strSchemeCode = strSchemeCode.ToUpper();
            strSchemeName = "";
            // Only the exact texts "", "NA", "N.A." and "-" become "-1". For example, " NA" with a
            // leading space is kept and later fails in ToSqlNumber.
            if (strNAVValue == "" || strNAVValue == "NA" || strNAVValue == "N.A." || strNAVValue == "-") strNAVValue = "-1";
            if (strRepurchasePrice == "" || strRepurchasePrice == "NA" || strRepurchasePrice == "N.A." || strRepurchasePrice == "-") strRepurchasePrice = "-1";
            if (strSalePrice == "" || strSalePrice == "NA" || strSalePrice == "N.A." || strSalePrice == "-") strSalePrice = "-1";
            // The date is trimmed and upper-cased before comparing, so a blank or "na" date
            // becomes 01/01/1980.
            if (strNAVDate.Trim().ToUpper() == "NA" || strNAVDate.Trim().ToUpper() == "") strNAVDate = "01/01/1980";
        }

    }//End class
}//End NameSpace
