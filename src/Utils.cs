/*
 * Static helpers shared by the component. Import files are read by mapping column names to
 * positions, through LoadXmlData or through GetColumnIndex over a DataSet of column settings, then
 * splitting lines with SplitCsv and reading fields with GetColumnValue, where -1 marks a missing
 * column. Text from pages or files is translated to short database codes and back for day lists,
 * transaction types, frequencies and options, and number strings are normalized to markers such as
 * "NA" or "ANY". The business-day helpers step around weekends and the days returned by
 * MFCommonFunctions.GetNonBusinessDayList. Many helpers catch their own exceptions and return an
 * empty string, 0, -1 or a fallback date instead of throwing.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Collections;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    public class Utils
    {
        /// <summary>
        /// The order action carried in a request's Mode, as MFConstants' C_V_NEW_ORDER and C_V_MODIFY_ORDER.
        /// </summary>
        public enum TransactionMode
        {
            NEW = 1,
            MODIFY = 2
        }

        /// <summary>
        /// Collects name-to-index pairs from an XML file, reading forward only. Elements are
        /// ignored until one whose name matches strNodeName case-insensitively. Each element after
        /// it is stored under its own name, with the value of its first attribute when that
        /// attribute is called INDEX in any case. Reading stops at the matched element's closing
        /// tag. A repeated child name makes Hashtable.Add throw, and any exception from the reader
        /// reaches the caller.
        /// </summary>
        public static Hashtable LoadXmlData( string strFileName, string strNodeName )
        {
            XmlTextReader XMLFormat = new XmlTextReader( strFileName );
            StringWriter sw = new StringWriter();
            bool flagNodeFound = false;
            string strNode = "";
            Hashtable ht = new Hashtable();

            while( XMLFormat.Read() )
            {
                if( XMLFormat.NodeType == XmlNodeType.Element )
                {
                    if( flagNodeFound )
                    {
                        strNode = Convert.ToString( XMLFormat.Name );
                        if( XMLFormat.HasAttributes )
                        {
                            // Moves to the element's first attribute; only that one is examined,
                            // so INDEX has to be written first or the element is skipped.
                            XMLFormat.MoveToNextAttribute(); // Index Attribute

                            if( Convert.ToString( XMLFormat.Name ).ToUpper().Equals( "INDEX" ) )
                            {
                                ht.Add( strNode, Convert.ToString( XMLFormat.Value ) );
                            }
                        }
                    }
                    else
                    {
                        if( strNodeName.ToUpper().Equals( Convert.ToString( XMLFormat.Name ).ToUpper() ) )
                        {
                            flagNodeFound = true;
                        }
                    }
                }
                else if( XMLFormat.NodeType == XmlNodeType.EndElement )
                {
                    // Any closing tag ends collection, not only the matched one. Self-closing
                    // children such as <Col INDEX="3"/> raise no EndElement and keep collection
                    // going, but a child with content such as <Col INDEX="3">x</Col> ends it at
                    // its own closing tag.
                    flagNodeFound = false;
                    if( strNodeName.ToUpper().Equals( Convert.ToString( XMLFormat.Name ).ToUpper() ) )
                    {
                        break;
                    }
                }
            }
            XMLFormat.Close();
            return ht;
        }

        /// <summary>
        /// Looks up strColumnName in the ColumnName column of the first table and returns the
        /// number stored for the requested file format. The five recognized format names, compared
        /// after ToUpper, read table columns 1, 2, 3, 4 and 4 of the first matching row. An
        /// unrecognized format returns 0. A missing row, a missing table or a non-numeric value
        /// throws inside the try and gives -1, the marker GetColumnValue reads as an absent column.
        /// </summary>
        public static int GetColumnIndex( string strColumnName, string strFileFormat, DataSet dsXMLData )
        {
            try
            {
                string strSelect = "ColumnName='" + strColumnName.Trim() + "'";
                if( strFileFormat.ToUpper() == "KARVY" ) return Convert.ToInt32( dsXMLData.Tables[ 0 ].Select( strSelect )[ 0 ][ 1 ].ToString() );
                if( strFileFormat.ToUpper() == "FRANKLIN" ) return Convert.ToInt32( dsXMLData.Tables[ 0 ].Select( strSelect )[ 0 ][ 2 ].ToString() );
                if( strFileFormat.ToUpper() == "CAMS" ) return Convert.ToInt32( dsXMLData.Tables[ 0 ].Select( strSelect )[ 0 ][ 3 ].ToString() );
                if( strFileFormat.ToUpper() == "DEFAULT" ) return Convert.ToInt32( dsXMLData.Tables[ 0 ].Select( strSelect )[ 0 ][ 4 ].ToString() );
                if( strFileFormat.ToUpper() == "DISPL" ) return Convert.ToInt32( dsXMLData.Tables[ 0 ].Select( strSelect )[ 0 ][ 4 ].ToString() );
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Reads a field by position; -1 from GetColumnIndex yields an empty string instead of an
        /// index error, while any other out-of-range index still throws.
        /// </summary>
        public static string GetColumnValue( DataRow DR, int intColIndex )
        {
            if( intColIndex != -1 )
                return DR[ intColIndex ].ToString();
            else
                return "";
        }

        /// <summary>
        /// Array form for lines split by SplitCsv; pairing it with SplitCsv(values, intFields)
        /// keeps short lines from throwing for any index below intFields.
        /// </summary>
        public static string GetColumnValue( string[] arrLine, int intColIndex )
        {
            if( intColIndex != -1 )
                return arrLine[ intColIndex ].ToString();
            else
                return "";
        }


        /// <summary>
        /// Swaps the first two dash-separated parts and pads both to two digits, so "3-11-yyyy"
        /// becomes "11-03-yyyy". The parts come from the first and last dash, so input with no dash
        /// or with only one makes Substring throw, and the method returns an empty string.
        /// </summary>
        public static string ConvertToNormalDate( string strInputDate )
        {
            string strNormalDate = "";
            try
            {
                string Day = strInputDate.Substring( 0, strInputDate.IndexOf( "-" ) ); //dd
                string Month = strInputDate.Substring( strInputDate.IndexOf( "-" ) + 1, strInputDate.LastIndexOf( "-" ) - strInputDate.IndexOf( "-" ) - 1 ); //mm
                string Year = strInputDate.Substring( strInputDate.LastIndexOf( "-" ) + 1 ); //yyyy
                strNormalDate = Month.PadLeft( 2, '0' ).Trim() + "-" + Day.PadLeft( 2, '0' ).Trim() + "-" + Year.Trim();
            }
            catch
            {
                return "";
            }
            return strNormalDate;
        }

        public static string[] SplitCsv( string values )
        {
            // The pattern splits at a comma only when the rest of the line holds an even number of
            // double quotes, which means the comma is outside any quoted field; for example
            // a,"b,c",d splits into a, "b,c" and d.
            Regex regex = new Regex( ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))" );
            string[] strArray = regex.Split( values );
            return Array.ConvertAll<string, string>( strArray, delegate( string s )
            {
                // A field that begins with a quote loses its first and last characters, and
                // doubled quotes then collapse to one, so the field """x""" yields "x".
                if( s.StartsWith( "\"" ) )
                    s = s.Substring( 1, s.Length - 2 );
                return s.Replace( "\"\"", "\"" );
            } );
        }

        /// <summary>
        /// Splits like SplitCsv and adds an empty field for each of the intFields columns that the
        /// line lacks, so a blank or short line reads as empty values.
        /// </summary>
        public static string[] SplitCsv( string values, int intFields )
        {
            string[] strArray = SplitCsv( values );
            int intLength = strArray.Length;
            if( intLength < intFields )
            {
                // Array.Resize keeps the existing fields but leaves the new slots null, so they
                // are filled with empty strings; a line longer than intFields is returned with all
                // its fields.
                Array.Resize( ref strArray, intFields );
                for( int i = intLength; i < intFields; i++ )
                    strArray[ i ] = "";
            }
            return strArray;
        }

        /// <summary>
        /// Doubles every single quote so a value stays inside the quoted literals that EditHoldings
        /// builds; it's becomes it''s. A null argument throws NullReferenceException.
        /// </summary>
        public static string ReplaceApostrophe( string strString )
        {
            return strString.Replace( "'", "''" );
        }

        /// <summary>
        /// Turns a page's comma-separated day list into the stored form: ", " becomes "/" and the
        /// day phrases become three-letter codes, so "5, 20, Last Business Day" becomes "5/20/LBD".
        /// ConvertDatesUIFormat reverses it.
        /// </summary>
        public static string ConvertDatesDBFormat( string strDates )
        {
            strDates = strDates.Replace( ", ", "/" );
            strDates = strDates.Replace( "Any Business Day", "ABD" );
            strDates = strDates.Replace( "Last Business Day", "LBD" );
            strDates = strDates.Replace( "First Business Day", "FBD" );
            strDates = strDates.Replace( "Any Transaction Day", "ATD" );
            return strDates;
        }

        /// <summary>
        /// Slashes are replaced before codes are expanded, and codes are matched anywhere in the
        /// string, so "5/20/LBD" returns to "5, 20, Last Business Day".
        /// </summary>
        public static string ConvertDatesUIFormat( string strDates )
        {
            strDates = strDates.Replace( "/", ", " );
            strDates = strDates.Replace( "ABD", "Any Business Day" );
            strDates = strDates.Replace( "LBD", "Last Business Day" );
            strDates = strDates.Replace( "FBD", "First Business Day" );
            strDates = strDates.Replace( "ATD", "Any Transaction Day" );
            return strDates;
        }

        /// <summary>
        /// Splits on each non-digit character, so every separator and letter leaves an empty entry:
        /// "5/10/LBD" gives 5, 10 and four empty strings. Callers filter or compare the entries
        /// rather than using them all.
        /// </summary>
        public static string[] ExtractNumbers( string Expression )
        {
            return  Regex.Split( Expression, "[^\\d]" );
        }

        /// <summary>
        /// Builds the stored day list from free text. Digit runs that MFValidation.IsInteger
        /// accepts come first, each followed by a slash. Then comes at most one of each code, in
        /// the fixed order ABD, LBD, FBD, ATD, chosen by case-insensitive keyword tests on the
        /// whole input. The trailing slash is cut, so "1, 15 and Last Business Day" gives
        /// "1/15/LBD", and text with no digits or keywords gives an empty string.
        /// </summary>
        public static string ExtractDates( string strDates )
        {
            string[] str = ExtractNumbers( strDates );
            string strReturn = "";
            for( int i = 0; i < str.Length; i++ )
            {
                if( MFValidation.IsInteger( str[ i ] ) )
                    strReturn += str[ i ] + "/";
            }
            if( strDates.ToUpper().Contains( "Any Business Day".ToUpper() ) || strDates.ToUpper().Contains( "ANY DAY" ) || strDates.ToUpper().Contains( "ALL" ) || strDates.ToUpper().Contains( "ABD".ToUpper() ) )
            {
                strReturn += "ABD/";
            }
            if( strDates.ToUpper().Contains( "Last Business Day".ToUpper() ) || strDates.ToUpper().Contains( "LBD".ToUpper() ) )
            {
                strReturn += "LBD/";
            }
            if( strDates.ToUpper().Contains( "First Business Day".ToUpper() ) || strDates.ToUpper().Contains( "FBD".ToUpper() ) )
            {
                strReturn += "FBD/";
            }
            if( strDates.ToUpper().Contains( "Any Transaction Day".ToUpper() ) || strDates.ToUpper().Contains( "TRX" ) || strDates.ToUpper().Contains( "ATD".ToUpper() ) )
            {
                strReturn += "ATD/";
            }
            if( strReturn != "" )
                strReturn = strReturn.Substring( 0, strReturn.Length - 1 );

            return strReturn;
        }

        /// <summary>
        /// Joins the selected ListBox items with slashes in list order, replacing three day phrases
        /// by their codes and keeping every other selected item's text. Selected items 5, 20 and
        /// Last Business Day give "5/20/LBD"; nothing selected gives an empty string.
        /// </summary>
        public static string getSelectedDate( ListBox lsobj )
        {
            string strReturn = "";
            for( int i = 0; i < lsobj.Items.Count; i++ )
            {
                if( lsobj.Items[ i ].Selected && lsobj.Items[ i ].Text != "Any Business Day" && lsobj.Items[ i ].Text != "Last Business Day" && lsobj.Items[ i ].Text != "First Business Day" )
                {
                    strReturn += lsobj.Items[ i ].Text + "/";
                }
                else if( lsobj.Items[ i ].Selected && lsobj.Items[ i ].Text == "Any Business Day" )
                {
                    strReturn += "ABD/";
                }
                else if( lsobj.Items[ i ].Selected && lsobj.Items[ i ].Text == "Last Business Day" )
                {
                    strReturn += "LBD/";
                }
                else if( lsobj.Items[ i ].Selected && lsobj.Items[ i ].Text == "First Business Day" )
                {
                    strReturn += "FBD/";
                }
            }
            if( strReturn != "" )
                strReturn = strReturn.Substring( 0, strReturn.Length - 1 );
            return strReturn;
        }

        /// <summary>
        /// Marks items for the days in strDates without clearing earlier selections. Numeric items
        /// are matched against the digit runs from ExtractNumbers, and only the full phrases Any
        /// Business Day and Last Business Day are then matched, case-sensitively. The input should
        /// therefore be in the form ConvertDatesUIFormat produces, since codes such as LBD select
        /// nothing.
        /// </summary>
        public static void setSelectedDate( ListBox lsobj, string strDates )
        {
            string[] str = ExtractNumbers( strDates );
            for( int i = 0; i < str.Length; i++ )
            {
                for( int j = 0; j < lsobj.Items.Count; j++ )
                {
                    if( str[ i ] == lsobj.Items[ j ].Text )
                    {
                        lsobj.Items[ j ].Selected = true;
                    }
                }
            }
            if( strDates.Contains( "Any Business Day" ) )
            {
                for( int j = 0; j < lsobj.Items.Count; j++ )
                {
                    if( "Any Business Day" == lsobj.Items[ j ].Text )
                    {
                        lsobj.Items[ j ].Selected = true;
                        break;
                    }
                }
            }
            if( strDates.Contains( "Last Business Day" ) )
            {
                for( int j = 0; j < lsobj.Items.Count; j++ )
                {
                    if( "Last Business Day" == lsobj.Items[ j ].Text )
                    {
                        lsobj.Items[ j ].Selected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the trimmed, upper-cased value for exact equality with the listed spellings, so
        /// " n.a " is true while "N/A" and "N.A." are false.
        /// </summary>
        public static bool constainsNA( string strValue )
        {
            //NA, Not Applicable , N.A , N A , N, Nil
            if( strValue.Trim().ToUpper() == "NA" || strValue.Trim().ToUpper() == "NOT APPLICABLE" || strValue.Trim().ToUpper() == "N.A" || strValue.Trim().ToUpper() == "N A" || strValue.Trim().ToUpper() == "N" || strValue.Trim().ToUpper() == "NIL" )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Exact, case-sensitive match of the page label. SIP, SWP, STP and Switch pass through
        /// unchanged, and any other label, including null or an empty one, gives an empty string.
        /// </summary>
        public static string convertTransactionTypeDBFormat( string strTransactiontype )
        {
            switch( strTransactiontype )
            {
                case "Purchase":
                    strTransactiontype = "P";
                    break;
                case "Redeem":
                    strTransactiontype = "R";
                    break;
                case "SIP":
                    strTransactiontype = "SIP";
                    break;
                case "SWP":
                    strTransactiontype = "SWP";
                    break;
                case "STP":
                    strTransactiontype = "STP";
                    break;
                case "Switch":
                    strTransactiontype = "Switch";
                    break;
                case "SwitchIn":
                    strTransactiontype = "SI";
                    break;
                case "SwitchOut":
                    strTransactiontype = "SO";
                    break;
                case "TransferIn":
                    strTransactiontype = "TI";
                    break;
                case "TransferOut":
                    strTransactiontype = "TO";
                    break;
                default:
                    strTransactiontype = "";
                    break;
            }
            return strTransactiontype;
        }

        /// <summary>
        /// Reverse of convertTransactionTypeDBFormat with two extra codes, DR and IH, that have
        /// labels here but no entry in the other direction, so their labels convert back to an
        /// empty string.
        /// </summary>
        public static string convertTransactionTypeUIFormat( string strTransactiontype )
        {
            // P| R| SIP| SWP| STP| Switch| SI|SO|TI| TO| DR| IH
            switch( strTransactiontype )
            {
                case "P":
                    strTransactiontype = "Purchase";
                    break;
                case "R":
                    strTransactiontype = "Redeem";
                    break;
                case "SIP":
                    strTransactiontype = "SIP";
                    break;
                case "SWP":
                    strTransactiontype = "SWP";
                    break;
                case "STP":
                    strTransactiontype = "STP";
                    break; 
                case "Switch":
                    strTransactiontype = "Switch";
                    break;
                case "SI":
                    strTransactiontype = "SwitchIn";
                    break;
                case "SO":
                    strTransactiontype = "SwitchOut";
                    break;
                case "TI":
                    strTransactiontype = "TransferIn";
                    break;
                case "TO":
                    strTransactiontype = "TransferOut";
                    break;
                case "DR":
                    strTransactiontype = "Dividend Reinvestment";
                    break;
                case "IH":
                    strTransactiontype = "Old Holdings";
                    break;
                default:
                    strTransactiontype = "";
                    break;
            }
            return strTransactiontype;
        }

        /// <summary>
        /// Takes the first matching prefix in the order shown, so "Redeem" gives R and "SIP" gives
        /// SI because it begins with SI. Text that starts with none of the listed prefixes, such as
        /// "STP", gives an empty string.
        /// </summary>
        public static string getTransactionType( string strTransactionType )
        {
            string strTranxType = "";
            if( strTransactionType.StartsWith( "P" ) )
                strTranxType = "P";
            else if( strTransactionType.StartsWith( "R" ) )
                strTranxType = "R";
            else if( strTransactionType.StartsWith( "SI" ) )
                strTranxType = "SI";
            else if( strTransactionType.StartsWith( "SO" ) )
                strTranxType = "SO";
            else if( strTransactionType.StartsWith( "TI" ) )
                strTranxType = "TI";
            else if( strTransactionType.StartsWith( "TO" ) )
                strTranxType = "TO";
            else if( strTransactionType.StartsWith( "DR" ) )
                strTranxType = "DR";
            return strTranxType;
        }

        /// <summary>
        /// Same prefix test, adjusted by the sub-type and strRTA. A sub-type of exactly "S" turns
        /// an SI prefix into TI and an SO or STPO prefix into TO, and those checks come before the
        /// plain SI and SO ones. TI and TO prefixes are kept only when strRTA, compared
        /// case-sensitively and untrimmed, is neither of the two names listed; otherwise they fall
        /// through to an empty string. ("SO", "S", any) gives TO, and ("STPO", "", any) gives an
        /// empty string.
        /// </summary>
        public static string getTransactionType( string strTransactionType, string strSubTranType,string strRTA )
        {
            string strTranxType = "";
            if( strTransactionType.StartsWith( "P" ) )
                strTranxType = "P";
            else if( strTransactionType.StartsWith( "R" ) )
                strTranxType = "R";
            else if( strTransactionType.StartsWith( "SI" ) && strSubTranType == "S" )
                strTranxType = "TI";
            else if( strTransactionType.StartsWith( "SI" ) )
                strTranxType = "SI";
            else if( strTransactionType.StartsWith( "SO" ) && strSubTranType == "S" )
                strTranxType = "TO";
            else if( strTransactionType.StartsWith( "STPO" ) && strSubTranType == "S" )
                strTranxType = "TO";
            else if( strTransactionType.StartsWith( "SO" ) )
                strTranxType = "SO";
            else if( strTransactionType.StartsWith( "TI" ) && ( strRTA != "KARVY" && strRTA != "FRANKLIN") )
                strTranxType = "TI";
            else if( strTransactionType.StartsWith( "TO" ) && ( strRTA != "KARVY" && strRTA != "FRANKLIN" ) )
                strTranxType = "TO";
            else if( strTransactionType.StartsWith( "DR" ) )
                strTranxType = "DR";
            return strTranxType;
        }

        /// <summary>
        /// Maps the stored status numbers 1 to 5 to lower-case words; any other number gives an
        /// empty string.
        /// </summary>
        public static string getOrderStatusText( int intOrderStatus )
        {
            string strText = "";
            switch( intOrderStatus )
            {
                case 1:
                    strText = "accepted";
                    break;
                case 2:
                    strText = "exported";
                    break;
                case 3:
                    strText = "completed";
                    break;
                case 4:
                    strText = "rejected";
                    break;
                case 5:
                    strText = "cancelled";
                    break;
                default:
                    strText = "";
                    break;
            }
            return strText;
        }

        /// <summary>
        /// Returns the number of days from strFromDate to strToDate, negative when the first is
        /// later: a To date three days after the From date gives 3, and the reverse gives -3. Both
        /// strings go through ConvertToDateTime, which catches its own errors and returns a fixed
        /// fallback date. An unreadable input therefore produces a day count against that fallback
        /// rather than -1.
        /// </summary>
        public static int Days_Between( string strFromDate, string strToDate )
        {
            int intResult= -1;
            try
            {
                DateTime FromDate = ConvertToDateTime( strFromDate );
                DateTime ToDate = ConvertToDateTime( strToDate );
                intResult = Convert.ToInt32( (ToDate - FromDate).TotalDays );
                return intResult;
            }
            catch
            {
            }
            return intResult;
        }

        /// <summary>
        /// Keeps a parseable non-negative value as its original text, so "12.50" stays "12.50" and
        /// "0" stays "0". A negative value becomes "NA", and the result is an empty string when
        /// double.TryParse fails, including for null.
        /// </summary>
        public static string tryNAVParse( string strNAV )
        {
            try
            {
                double dblNAV;
                string strReturn = string.Empty;
                if( double.TryParse( strNAV, out dblNAV ) )
                {
                    if( dblNAV < 0 )
                        strReturn = "NA";
                    else
                        strReturn = strNAV;
                }
                return strReturn;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Like tryNAVParse, but the cutoff includes zero: "0" and "-5" give "ANY", a positive
        /// amount is kept as written, and unparseable text gives an empty string.
        /// </summary>
        public static string tryAmountParse( string strAmount )
        {
            try
            {
                double dAmount;
                string strReturn = string.Empty;
                if( double.TryParse( strAmount, out dAmount ) )
                {
                    if( dAmount <= 0 )
                        strReturn = "ANY";
                    else
                        strReturn = strAmount;
                }
                return strReturn;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Drops every "/-" sequence before parsing, so "5000/-" returns "5000"; anything still
        /// unparseable, or a null input, returns "0".
        /// </summary>
        public static string ConvertAmountDBFormat( string strAmount )
        {
            try
            {
                double dAmount;
                string strReturn = "0";
                strAmount = strAmount.Replace( "/-", "" );
                if( double.TryParse( strAmount, out dAmount ) )
                {
                    strReturn = strAmount;
                }
                return strReturn;
            }
            catch
            {
                return "0";
            }
        }
        /// <summary>
        /// double.TryParse leaves 0 when parsing fails, so null or unparseable text gives 0 without
        /// an exception.
        /// </summary>
        public static double ConvertToDouble( string strAmount )
        {
            try
            {
                double dblAmount = 0;
                double.TryParse( strAmount, out dblAmount );
                return dblAmount;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Integer-only counterpart of tryNAVParse: a positive value is kept as text, and zero or a
        /// negative value gives "NA". Text that int.TryParse rejects, such as "1.5" or an empty
        /// string, gives an empty string.
        /// </summary>
        public static string tryIntParse( string str )
        {
            try
            {
                int dUnit;
                string strReturn = string.Empty;
                if( int.TryParse( str, out dUnit ) )
                {
                    if( dUnit > 0 )
                        strReturn = str;
                    else
                        strReturn = "NA";
                }
                return strReturn;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Maps an option description to a row kind after trimming and upper-casing it.
        /// Reinvestment text is tested first, so "Dividend Reinvestment" with the flag false
        /// returns "DIVIDEND REINVESTMENT" itself rather than "DIVIDEND". Other dividend text
        /// follows the flag, growth or bonus text gives GROWTH, and anything else is returned
        /// upper-cased.
        /// </summary>
        public static string FormatDividendReinvest( string strOptionCode, bool bReinvestFlag )
        {
            strOptionCode = strOptionCode.Trim().ToUpper();
            if( strOptionCode.Contains( "REINVESTMENT" ) || strOptionCode.Contains( "RE-INVESTMENT" ) )
            {
                if( bReinvestFlag )
                    return "REINVESTMENT";
                else
                    return strOptionCode;
            }
            //b.	For all other text related exclusively “Dividend” 
            //the “REINVESTMENT” row created depends upon the flag ( YES : False / No : TRUE ).
            else if( strOptionCode.Contains( "DIVIDEND" ) )
            {
                if( bReinvestFlag )
                    return "REINVESTMENT";
                else
                    return "DIVIDEND";
            }
            else if( strOptionCode.Contains( "GROWTH" ) || strOptionCode.Contains( "BONUS" ) )
            {
                return "GROWTH";
            }
            return strOptionCode;
        }
        /// <summary>
        /// Branches on strRTACode, trimmed and upper-cased. For the one code tested, the flag is
        /// ignored: reinvestment text gives REINVESTMENT, other dividend text gives DIVIDEND,
        /// growth or bonus text gives GROWTH, and anything else comes back exactly as passed. For
        /// every other code, only text containing DIVIDEND is mapped, by the flag, so "Dividend
        /// Reinvestment" with the flag false gives DIVIDEND and "Growth" is returned unchanged.
        /// </summary>
        public static string FormatDividendReinvest( string strOptionCode, string strRTACode, bool bReinvestFlag )
        {
            if( strRTACode.Trim().ToUpper() == "KARVY" )
            {
                //a.	If the option text contains “Reinvestment” in it (disregarding terms with HYPHEN), 
                // it becomes by default “REINVESTMENT” row even if FIELD MARKED as “Dividend Reinvestment” is False. 
                if( strOptionCode.ToUpper().Contains( "REINVESTMENT" ) || strOptionCode.ToUpper().Contains( "RE-INVESTMENT" ) )
                {
                    return "REINVESTMENT";
                }
                else if( strOptionCode.ToUpper().Contains( "DIVIDEND" ) )
                {
                    return "DIVIDEND";
                }
                else if( strOptionCode.ToUpper().Contains( "GROWTH" ) || strOptionCode.ToUpper().Contains( "BONUS" ) )
                {
                    return "GROWTH";
                }
                return strOptionCode;
            }
            else
            {
                if( strOptionCode.Trim().ToUpper().IndexOf("DIVIDEND") > -1 )
                {
                    if( bReinvestFlag )
                        return "REINVESTMENT";                    
                    else
                        return "DIVIDEND";
                }
                return strOptionCode;
            }
        }

        /// <summary>
        /// Convert Rupee to Paisa.
        /// </summary>
        /// <param name="dblAmount"></param>
        /// <returns></returns>
        public static double ConvertToPaisa( double dblAmount )
        {
            // No rounding is applied, so the result keeps any fractional paisa from the input.
            return ( dblAmount * 100 );
        }

        /// <summary>
        /// Convert Paisa to Rupee.
        /// </summary>
        /// <param name="dblAmount"></param>
        /// <returns></returns>
        public static double ConvertToRupee( double dblAmount )
        {
            if( dblAmount == 0 )
                return dblAmount;
            else
                return ( dblAmount / 100 );
        }

        /// <summary>
        /// Returns the business day that lies idays before the last day of dtdate's month, stepping
        /// back further over weekends and listed non-business days. The recursion carries the
        /// distance: a Sunday restarts two days earlier with idays + 2, while a Saturday or a
        /// listed day restarts one day earlier with idays + 1. Each nested call recomputes the same
        /// month-end anchor. Any exception is logged and the date reached so far is returned.
        /// </summary>
        public static DateTime GetLBDOfMonth( DateTime dtdate, int idays )
        {
            DateTime dtFinalDt = dtdate;
            int iDays = idays;
            try
            {
                dtFinalDt = dtFinalDt.AddMonths( 1 );
                // Adding a month and then subtracting the new day number plus idays lands on the
                // last day of dtdate's month minus idays. Day 10 of a 31-day month with idays 0
                // becomes day 10 of the next month, and subtracting 10 days gives day 31.
                // AddMonths clamps a day 31 to the next month's length, and the subtraction then
                // cancels that clamping.
                dtFinalDt = dtFinalDt.AddDays( -( dtFinalDt.Day + idays ) );
                if( dtFinalDt.DayOfWeek == DayOfWeek.Sunday )
                {
                    dtFinalDt = GetLBDOfMonth( dtFinalDt.AddDays( -2 ), iDays + 2 );
                }

                if( dtFinalDt.DayOfWeek == DayOfWeek.Saturday )
                {
                    dtFinalDt = GetLBDOfMonth( dtFinalDt.AddDays( -1 ), iDays + 1 );
                }

                DataTable NonBusinessDayList = new DataTable( );
                NonBusinessDayList = MFCommonFunctions.GetNonBusinessDayList( );
                // The non-business list is fetched again at every call level and keyed on
                // dtNonBusinessDate, so Rows.Contains can look up the candidate date, passed in
                // its default string form.
                NonBusinessDayList.PrimaryKey = new DataColumn[ ] { NonBusinessDayList.Columns[ "dtNonBusinessDate" ] };

                if( NonBusinessDayList.Rows.Contains( Convert.ToString( dtFinalDt ) ) )
                {
                    dtFinalDt = GetLBDOfMonth( dtFinalDt.AddDays( -1 ), iDays + 1 );
                }
            }
            catch( Exception ex )
            {
                LogWriter.WriteLog( "Util.cs", "GetLBDOfMonth", ex.Message , "MF" );
            }

            return dtFinalDt;
        }

        /// <summary>
        /// This function is to get the first buisness day of the month.
        /// Buisness day excludes past Holidays and overall Holidays also.
        /// [dtdate] : [1st of last month]
        /// [b1stTime] : [true]
        /// </summary>
        /// <param name="dtdate"></param>
        /// <param name="b1stTime"></param>
        /// <returns></returns>
        public static DateTime GetFBDOfMonth( DateTime dtdate, bool b1stTime )
        {
            // A true flag first moves the date to day 1 of its month, and recursive calls pass
            // false so the stepped-forward date is not reset. A Sunday moves one day forward, a
            // Saturday two, and a listed non-business day one, each rechecked in the nested call.
            // A month whose day 1 is a Saturday gives day 3, or day 4 if day 3 is listed.
            DateTime dtFinalDt = dtdate;
            bool bFirst = b1stTime;
            try
            {
                //to ensure that the first call is a special one.
                if( bFirst )
                    dtFinalDt = dtFinalDt.AddDays( -dtFinalDt.Day + 1 );

                //if Sunday then we have to pick up the Monday or if its Saturday then Monday.
                if( dtFinalDt.DayOfWeek == DayOfWeek.Sunday )
                {
                    dtFinalDt = GetFBDOfMonth( dtFinalDt.AddDays( 1 ), false );
                }

                if( dtFinalDt.DayOfWeek == DayOfWeek.Saturday )
                {
                    dtFinalDt = GetFBDOfMonth( dtFinalDt.AddDays( 2 ), false );
                }

                DataTable NonBusinessDayList = new DataTable( );
                NonBusinessDayList = MFCommonFunctions.GetNonBusinessDayList( );
                NonBusinessDayList.PrimaryKey = new DataColumn[ ] { NonBusinessDayList.Columns[ "dtNonBusinessDate" ] };

                if( NonBusinessDayList.Rows.Contains( Convert.ToString( dtFinalDt ) ) )
                {
                    dtFinalDt = GetFBDOfMonth( dtFinalDt.AddDays( 1 ), false );
                }
            }
            catch( Exception ex )
            {
                LogWriter.WriteLog( "Util.cs", "GetFBDOfMonth", ex.Message , "MF" );
            }

            return dtFinalDt;
        }

        /// <summary>
        /// Returns the first date at or after dtdate + idays that is neither a weekend day nor in
        /// dtNonBusinessDayList. Each retry recurses from the original dtdate with idays + 1, so
        /// from a Friday with idays 1 the candidates are Saturday, Sunday, then Monday. The
        /// caller's table needs a primary key, because Rows.Contains cannot search without one. An
        /// exception is logged and the current candidate date is returned.
        /// </summary>
        public static DateTime GetNextBusinessDate( DateTime dtdate, int idays, DataTable dtNonBusinessDayList )
        {
            DateTime dtFinalDt = dtdate;
            int iDays = idays;
            try
            {
                dtFinalDt = dtFinalDt.AddDays( idays );

                if( ( dtFinalDt.DayOfWeek == DayOfWeek.Sunday ) || ( dtFinalDt.DayOfWeek == DayOfWeek.Saturday ) || ( dtNonBusinessDayList.Rows.Contains( Convert.ToString( dtFinalDt ) ) ) )
                {
                    dtFinalDt = GetNextBusinessDate( dtdate, idays + 1, dtNonBusinessDayList );
                }
            }
            catch( Exception ex )
            {
                LogWriter.WriteLog( "Util.cs", "GetNextBusinessDate()", ex.Message , "MF" );
            }

            return dtFinalDt;
        }

        /// <summary>
        /// Convert mm/dd/yyyy dates to DateTime object
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static DateTime ConvertToDateTime( string strSource )
        {
            // Accepts slash or dash separators and reads the parts as month, day, year, so
            // "04/07/yyyy" is read as month 4, day 7. Fewer than three parts, non-numeric parts or
            // an impossible date, such as a day-first string with 25 in the month position, are
            // logged, and the fixed fallback date is returned instead of an exception.
            DateTime dtFinalDt = Convert.ToDateTime( "01/01/1980" );
            try
            {
                strSource = strSource.Replace( "/", "-" );
                string[] strArray = strSource.Split( new char[] { '-' } );
                dtFinalDt = new DateTime( Convert.ToInt16( strArray[ 2 ] ), Convert.ToInt16( strArray[ 0 ] ), Convert.ToInt16( strArray[ 1 ] ) );
            }
            catch( Exception ex )
            {
                LogWriter.WriteLog( "Util.cs", "ConvertToDateTime()", ex.Message , "MF" );
            }
            return dtFinalDt;
        }

        /// <summary>
        /// 			Monthly = "M";
        /// 			Quarterly = "Q";
        /// Weekly = "W";
        /// Fortnightly = "F";
        /// </summary>
        /// <param name="strFrequency"></param>
        /// <returns></returns>
        public static string GetFrequencyValue( string strFrequency )
        {
            string strResult = string.Empty;
            // Trimmed but case-sensitive, so "monthly" or any unlisted label gives an empty
            // string; GetFrequencyText is the reverse mapping.
            switch( strFrequency.Trim() )
            {
                case "Monthly":
                    strResult = "M";
                    break;
                case "Quarterly":
                    strResult = "Q";
                    break;
                case "Weekly":
                    strResult = "W";
                    break;
                case "Fortnightly":
                    strResult = "F";
                    break;
                default:
                    strResult = string.Empty;
                    break;
            }
            return strResult;
        }

        /// <summary>
        /// 			Monthly = "M";
        /// Quarterly = "Q";
        /// Weekly = "W";
        /// Fortnightly = "F";
        /// </summary>
        /// <param name="strFrequency"></param>
        /// <returns></returns>
        public static string GetFrequencyText( string strFrequency )
        {
            string strResult = string.Empty;
            // Only the four upper-case codes are recognized after trimming; anything else gives an
            // empty string.
            switch( strFrequency.Trim() )
            {
                case "M":
                    strResult = "Monthly";
                    break;
                case "Q":
                    strResult = "Quarterly";
                    break;
                case "W":
                    strResult = "Weekly";
                    break;
                case "F":
                    strResult = "Fortnightly";
                    break;
                default:
                    strResult = string.Empty;
                    break;
            }
            return strResult;
        }

        /// <summary>
        /// Fixed = "F";
        ///CapApp = "C";
        /// </summary>
        /// <param name="strOption"></param>
        /// <returns></returns>
        public static string GetOptionExportValue( string strOption )
        {
            string strResult = string.Empty;
            // Trimmed, case-sensitive match of the two option labels; other values give an empty
            // string.
            switch( strOption.Trim() )
            {
                case "Fixed":
                    strResult = "F";
                    break;
                case "CapApp":
                    strResult = "C";
                    break;
                default:
                    strResult = string.Empty;
                    break;
            }
            return strResult;
        }

        /// <summary>
        /// Checks shape only, not calendar validity. The day part allows 0 to 29 with an optional
        /// leading digit, plus 30 and 31. The month is a three-letter name in any case, or 1 to 12
        /// with an optional leading zero, and the year runs from 1900 to 2099. A 31st of February
        /// in that range therefore passes.
        /// </summary>
        public static bool IsValidDateFormat( string strSource, string strDateFormat )
        {
            string strRegExp = string.Empty;
            if( strDateFormat == "dd-MMM-yyyy" )
                strRegExp = "^([012]?\\d|3[01])-([Jj][Aa][Nn]|[Ff][Ee][bB]|[Mm][Aa][Rr]|[Aa][Pp][Rr]|[Mm][Aa][Yy]|[Jj][Uu][Nn]|[Jj][Uu][Ll]|[aA][Uu][gG]|[Ss][eE][pP]|[oO][Cc][Tt]|[Nn][oO][Vv]|[Dd][Ee][Cc])-(19|20)\\d\\d$";
            else if( strDateFormat == "dd/MM/yyyy" )
                strRegExp = @"^([012]?\d|3[01])/(0?[1-9]|1[012])/(19|20)\d\d$";

            // For any format other than the two handled, the pattern stays empty, and an empty
            // Regex matches every string, so the method returns true; a null strSource makes
            // IsMatch throw.
            Regex re = new Regex( strRegExp );

            if( re.IsMatch( strSource ) )
                return true;
            else
                return false;
        }
    }
}
