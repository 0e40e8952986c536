using System;
using System.Text;
using System.Text.RegularExpressions;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
    /// <summary>
    /// Static checks for form fields and imported-file fields. Most of them return false instead of
    /// throwing when the input is malformed.
    /// </summary>
    public class MFValidation
    {
        public MFValidation()
        {
            #region Constructor
            #endregion
        }

        #region Function : IsBlank(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter should not be blank
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>True if valid or else false</returns>
        public static bool IsBlank(string strSource)
        {
            // A null input throws inside the try block and is caught, so null counts as not blank.
            try
            {
                if (strSource.Trim() == "")
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsAtleatOneAlphabet(string strSource)
        /// <summary>
        /// This function checks that strSource contain atleast one alphabet [a-z,A-Z]
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>Returns true if atleast one alphabet else false</returns>
        public static bool IsAtleatOneAlphabet(string strSource)
        {
            // ToCharArray runs before the try block, so a null input throws to the caller instead
            // of returning false. The same applies to the other character-scanning checks below.
            char[] strDigitAlphabet = strSource.ToCharArray();
            bool boolAlphabet = false;

            try
            {
                // Only ASCII letters count. An accented letter does not satisfy the check.
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {
                    if (strDigitAlphabet[intIndex] >= 'A'
                        & strDigitAlphabet[intIndex] <= 'Z')
                    {
                        boolAlphabet = true;
                    }

                    if (strDigitAlphabet[intIndex] >= 'a'
                          & strDigitAlphabet[intIndex] <= 'z')
                    {
                        boolAlphabet = true;
                    }

                    if (boolAlphabet)
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsNumeric(string sData)
        /// <summary>
        /// This function is capiable of checking the numeric 
        /// (wheather the data is of Single type or not).
        /// Negative and Internal values are also checked.
        /// For example if the value will be 12A34 then it 
        /// will be detect expception and return false.
        /// This function is very usefull to check 
        /// any custom error to be thrown 
        /// </summary>
        /// <param name="sData">Parameter to check</param>
        /// <returns>True if Numeric or else false</returns>

        public static bool IsNumeric(string sData)
        {
            try
            {
                // This accepts anything Convert.ToSingle parses under the current culture,
                // including signs, exponents and group separators. A null input converts to 0 and
                // returns true.
                float fltValue = Convert.ToSingle(sData);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsAllNumbers(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter are only digits [0-9] 
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>Returns true if value is digit else false</returns>
        public static bool IsAllNumbers(string strSource)
        {
            char[] strNumbers = strSource.ToCharArray();
            bool boolNumber = false;

            try
            {
                // An empty string skips the loop and returns true.
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {
                    boolNumber = false;
                    if (strNumbers[intIndex] >= '0' & strNumbers[intIndex] <= '9')
                    {
                        boolNumber = true;
                    }

                    if (!boolNumber)
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsInteger(string sData)
        /// <summary>
        /// This function is capiable of checking the integer 
        /// (wheather the data is of Int type or not).
        /// Negative and Internal values are also checked.
        /// For example if the value will be 1234.56 then it 
        /// will be detect expception and return false.
        /// This function is clean and easy.
        /// This function is very usefull to check 
        /// any custom error to be thrown 
        /// </summary>
        /// <param name="sData">Parameter to check</param>
        /// <returns>True if integer or else false</returns>
        public static bool IsInteger(string sData)
        {
            try
            {
                // A null input converts to 0 and returns true. Values outside the Int32 range
                // overflow and return false.
                int intValue = Convert.ToInt32(sData);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : Is Alpha Numeric(String Source)

        /// <summary>
        /// This function checks that value in the given 
        /// parameter are alphanumeric [0-9] and [a-z,A-Z]
        /// </summary>
        /// <param name="Source">Parameter to be checked</param>
        /// <returns>Returns true if value is alphanumeric else false</returns>
        public static bool IsAlphaAndNumeric(string strSource)
        {
            // New declaration to capture the input string
            char[] strAlphaNumeric = strSource.ToCharArray();
            bool boolAlphabet = false;
            bool boolNumber = false;

            try
            {
                // True only if at least one ASCII digit and at least one ASCII letter appear
                // somewhere. Other characters are allowed alongside them.
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {
                    if (strAlphaNumeric[intIndex] >= '0' &
                         strAlphaNumeric[intIndex] <= '9')
                    {
                        boolNumber = true;
                    }

                    if (strAlphaNumeric[intIndex] >= 'A' &
                          strAlphaNumeric[intIndex] <= 'Z')
                    {
                        boolAlphabet = true;
                    }

                    if (strAlphaNumeric[intIndex] >= 'a' &
                          strAlphaNumeric[intIndex] <= 'z')
                    {
                        boolAlphabet = true;
                    }

                    if (boolAlphabet & boolNumber)
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsValidIPAddress(string IPAddress)

        /// <summary>
        /// This function checks that the given value is an IP address
        /// made of four dot separated parts in the range 0-255
        /// (the first part in the range 1-255)
        /// </summary>
        /// <param name="IPAddress">Parameter to be checked</param>
        /// <returns>Returns true if value is a valid IP address else false</returns>
        public static bool IsValidIPAddress(string IPAddress)
        {
            string[] arrIPPart;
            // Convert.ToInt16 throws on an empty or non-numeric part, so "1..2.3" fails through
            // the catch. It also accepts a leading sign, so a part like "+1" passes.
            arrIPPart = IPAddress.Split('.');
            if (arrIPPart.Length == 4)
            {
                try
                {
                    if (Convert.ToInt16(arrIPPart[0]) < 1 || Convert.ToInt16(arrIPPart[0]) > 255)
                    {
                        return false;
                    }
                    for (int i = 1; i < arrIPPart.Length; i++)
                    {
                        if (Convert.ToInt16(arrIPPart[i]) > 255 || Convert.ToInt16(arrIPPart[i]) < 0)
                        {
                            return false;

                        }
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion





        #region Function:ContainSpecialCharacters(strFieldValue,strSpace)
        /// <summary>
        /// Returns true when the value contains none of the listed characters, which is the
        /// opposite of what the name says. An empty value returns true, and a null value returns
        /// false.
        /// </summary>
        public static bool ContainSpecialCharacters(string strFieldValue, string strSpace)
        {
            #region Special Characters Array declaration
            /*1)Declare variable for the size of picStringArray to be declared*/
            try
            {
                int intValue = 0;
                /*2)Check the value of the Parameter to be passed*/
                //  If value of Space is "Y" then allocate 31 spaces to array elements
                //  else allocate 32 spaces to array elements ie blank value will
                //  also be considered as a special character

                if (strSpace == "Y")
                    intValue = 31;
                else
                    intValue = 32;

                /*3)all variables are imp. so get all*/
                string[] specialHTMLchk = new string[intValue];
                // The list has 31 entries. When spaces are not allowed, a 32nd slot is kept free
                // for the space character.
                new string[] {"!","#","$","%","^","+","|","=","-","~","`","*","_"
							,"\\","/","?","\"",":",";",",","@","&","(",")"
							,"{","}","[","]","<",">","."}.CopyTo(specialHTMLchk, 0);
                #endregion

                /*)Put blank into the last element if the value of space is not "Y"*/
                if (strSpace != "Y")
                {
                    // This sets the extra slot that exists only when the array size is 32.
                    specialHTMLchk[31] = " ";
                }

                /*)Check to whether the FieldValues contains any special character*/
                for (int intLoop = 0; intLoop < strFieldValue.Length; intLoop++)
                {
                    string strOrVar = strFieldValue.Substring(intLoop, 1);
                    for (int intLoopI = 0; intLoopI < specialHTMLchk.Length; intLoopI++)
                    {
                        if (specialHTMLchk[intLoopI] == strOrVar)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function :IsDate(string strDate)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter is Date ie Valid format is dd-mm-yyyy.
        /// "/" can also be used as separator
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>True if valid else false</returns>
        public static bool IsDate(string strSource)
        {
            // The input is read as day-month-year. For example, "31/12/2024" becomes parts [31,
            // 12, 2024]. An impossible date such as 31-02 makes the DateTime constructor throw,
            // and the check returns false.
            bool boolReturn = true;
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] udtDate = strSource.Split('-');

                // Extra parts after the year are ignored, so "01-02-2024-x" is still accepted as a
                // date.
                DateTime udtDateTime = new DateTime(Convert.ToInt16(udtDate[2])
                    , Convert.ToInt16(udtDate[1]), Convert.ToInt16(udtDate[0]));
            }
            catch
            {
                boolReturn = false;
            }
            return boolReturn;
        }
        #endregion

        #region Function : IsLessThanCurrentDate(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter is Date ie Valid format is dd-mm-yyyy
        /// and less than current date.
        /// "/" can also be used as separator
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>True if valid else false</returns>
        public static bool IsLessThanCurrentDate(string strSource)
        {
            bool boolReturn = true;
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] udtDate = strSource.Split('-');

                DateTime udtDateTime = new DateTime(Convert.ToInt16(udtDate[2])
                    , Convert.ToInt16(udtDate[1]), Convert.ToInt16(udtDate[0]));
                // This compares with DateTime.Now. For example, today's date at midnight is
                // earlier than the current time, so today passes this check.
                if (udtDateTime >= System.DateTime.Now) return false;

            }
            catch
            { }
            return boolReturn;
        }
        #endregion

        #region Function : IsGreaterThanCurrentDate(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter is Date ie Valid format is dd-mm-yyyy
        /// and not earlier than current date.
        /// "/" can also be used as separator
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>True if valid else false</returns>
        public static bool IsGreaterThanCurrentDate(string strSource)
        {
            bool boolReturn = true;
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] udtDate = strSource.Split('-');

                DateTime udtDateTime = new DateTime(Convert.ToInt16(udtDate[2])
                    , Convert.ToInt16(udtDate[1]), Convert.ToInt16(udtDate[0]));
                // This compares with Today, so today's date passes. An unparseable date returns
                // true, as in IsLessThanCurrentDate.
                if (udtDateTime < System.DateTime.Today) return false;

            }
            catch
            { }
            return boolReturn;
        }
        #endregion

        #region Function : IsValidEmail(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter is valid email format 
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>True if valid else false</returns>
        public static bool IsValidEmail(string strSource)
        {

            // The local part may use letters, digits, underscore, hyphen and dot. The domain is
            // either a dotted name ending in a 2 to 4 letter suffix, or a bracketed dotted numeric
            // address. A null input makes IsMatch throw.
            string strRGXExpression = "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";

            Regex rgxEmail = new Regex(strRGXExpression);
            if (rgxEmail.IsMatch(strSource)) return true;
            else return false;
        }
        #endregion

        #region Function : IsValidWebSite(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter is Valid web site format
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>True if valid else false</returns>
        public static bool IsValidWebSite(string strSource)
        {
            // The dots after "www" and in the repeated group are unescaped, so they match any
            // character. One or two suffix groups are allowed after the name.
            string strRGXExpression =
                "^(http:\\/\\/www.|https:\\/\\/www.|ftp:\\/\\/www.|www.){1}([\\w]+)(.[\\w]+){1,2}$";
            Regex rgxEmail = new Regex(strRGXExpression);
            if (rgxEmail.IsMatch(strSource)) return true;
            else return false;
        }
        #endregion

        #region Function : IsAlpha(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter are only alphabets [a-z,A-Z] 
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>Returns true if value is alphabet else false</returns>
        public static bool IsAlpha(string strSource, bool boolApostrophe)
        {
            char[] strAlphabet = strSource.ToCharArray();
            bool bReturn = true;

            try
            {
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {
                    // Digits fail immediately. ASCII letters and spaces pass, and an apostrophe
                    // passes only when boolApostrophe is true. An empty string returns true.
                    if (strAlphabet[intIndex] >= '0' && strAlphabet[intIndex] <= '9')
                    {
                        bReturn = false;
                        break;
                    }

                    if ((strAlphabet[intIndex] >= 'A' && strAlphabet[intIndex] <= 'Z')
                        || (strAlphabet[intIndex] >= 'a' && strAlphabet[intIndex] <= 'z'))
                    {
                        continue;
                    }
                    else if ((strAlphabet[intIndex] == '\'') && (boolApostrophe == true))
                    {
                        continue;
                    }
                    else if (strAlphabet[intIndex] == ' ') continue;
                    else
                    {
                        bReturn = false;
                        break;
                    }
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region "Function : IsAlphaForName(string strSource)"
        /// <summary>
        /// This function checks that value in the given 
        /// parameter are only alphabets [a-z,A-Z] 
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>Returns true if value is alphabet else false</returns>
        /// 
        public static bool IsAlphaForName(string strSource, bool boolHyphen)
        {
            char[] strAlphabet = strSource.ToCharArray();
            bool bReturn = true;

            try
            {
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {
                    if (strAlphabet[intIndex] >= '0' && strAlphabet[intIndex] <= '9')
                    {
                        bReturn = false;
                        break;
                    }

                    if ((strAlphabet[intIndex] >= 'A' && strAlphabet[intIndex] <= 'Z')
                        || (strAlphabet[intIndex] >= 'a' && strAlphabet[intIndex] <= 'z'))
                    {
                        continue;
                    }
                    else if ((strAlphabet[intIndex] == '\'') || (strAlphabet[intIndex] == '.') || (strAlphabet[intIndex] == '(') || (strAlphabet[intIndex] == ')')
                        || (strAlphabet[intIndex] == '&') || ((strAlphabet[intIndex] == '-') && (boolHyphen == true)))
                    {
                        continue;
                    }
                    else if (strAlphabet[intIndex] == ' ') continue;
                    else
                    {
                        bReturn = false;
                        break;
                    }
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsAlphaForSchemeName(string strSource)
        //This function validate scheme names for alphabet as well as digit.
        /// <summary>
        /// This function checks that value in the given 
        /// parameter are only alphabets [a-z,A-Z,0-9] 
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>Returns true if value is alphabet else false</returns>
        /// 
        public static bool IsAlphaForSchemeName(string strSource, bool boolHyphen)
        {
            char[] strAlphabet = strSource.ToCharArray();
            bool bReturn = true;

            try
            {
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {

                    // Scheme names also accept digits, percent sign and slash, in addition to the
                    // characters allowed for names.
                    if (((strAlphabet[intIndex] >= 'A' && strAlphabet[intIndex] <= 'Z')
                        || (strAlphabet[intIndex] >= 'a' && strAlphabet[intIndex] <= 'z'))
                        || (strAlphabet[intIndex] >= '0' && strAlphabet[intIndex] <= '9'))
                    {
                        continue;
                    }
                    else if ((strAlphabet[intIndex] == '\'') || (strAlphabet[intIndex] == '.') || (strAlphabet[intIndex] == '%') || (strAlphabet[intIndex] == '/') || (strAlphabet[intIndex] == '(') || (strAlphabet[intIndex] == ')')
                    || (strAlphabet[intIndex] == '&') || ((strAlphabet[intIndex] == '-') && (boolHyphen == true)))
                    {
                        continue;
                    }
                    else if (strAlphabet[intIndex] == ' ') continue;
                    else
                    {
                        bReturn = false;
                        break;
                    }
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsValidPinPhone(string strSource)
        /// <summary>
        /// This function checks that value in the given 
        /// parameter are only numeric [0-9] 
        /// </summary>
        /// <param name="strSource">Parameter to be checked</param>
        /// <returns>Returns true if value is numeric else false</returns>
        public static bool IsValidPinPhone(string strSource, bool boolPhone)
        {
            #region Local Declaration

            char[] strPinPhone = strSource.ToCharArray();
            bool bReturn = true;

            #endregion

            try
            {
                for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
                {
                    // Digits and spaces are always allowed. Hyphen, parentheses and slash are
                    // allowed only in phone mode. An empty string returns true.
                    if (strPinPhone[intIndex] >= '0' && strPinPhone[intIndex] <= '9')
                        continue;
                    else if (strPinPhone[intIndex] == ' ')
                        continue;
                    else if (((strPinPhone[intIndex] == '-') || (strPinPhone[intIndex] == '(') || (strPinPhone[intIndex] == ')') || (strPinPhone[intIndex] == '/')) && (boolPhone == true))
                        continue;
                    else
                    {
                        bReturn = false;
                        break;
                    }
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsDecimalDigits(double dblAmount, int intNoOfDecimals)
        /// <summary>
        /// This function checks that the given amount has no more than
        /// intNoOfDecimals digits after the decimal point
        /// </summary>
        /// <param name="dblAmount">Parameter to be checked</param>
        /// <returns>True if valid or else false</returns>
        public static bool IsDecimalDigits(double dblAmount, int intNoOfDecimals)
        {
            try
            {
                // Decimal places are counted on the double's default string, which depends on the
                // culture. Under a culture that uses a comma, IndexOf finds no "." and the check
                // passes. Exponent strings such as "1E-05" are not counted as decimals.
                int intStart = dblAmount.ToString().IndexOf(".");
                if (intStart != -1)
                {
                    intStart = dblAmount.ToString().Length - intStart - 1;
                    if (intStart > intNoOfDecimals)
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : IsDecimalDigits(string strAmount, int intNoOfDecimals)
        /// <summary>
        /// This function checks that the given amount has no more than
        /// intNoOfDecimals digits after the decimal point
        /// </summary>
        /// <param name="strAmount">Parameter to be checked</param>
        /// <returns>True if valid or else false</returns>
        public static bool IsDecimalDigits(string strAmount, int intNoOfDecimals)
        {
            try
            {
                int intStart = strAmount.IndexOf(".");
                if (intStart != -1)
                {
                    // For example, "12.345" has "." at index 2, giving 6 - 2 - 1 = 3 places. That
                    // passes for 3 and fails for 2.
                    intStart = strAmount.Length - intStart - 1;
                    if (intStart > intNoOfDecimals)
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Function : SystematicDateValidations(string strDate,out string strMessage)
        /// <summary>
        /// This function is used for various Sytsematic date validations on Investment,Redemption and Insurance
        /// Validation provided are mentioning below in return
        /// </summary>
        /// <returns>True if valid else false</returns>
        public static bool SystematicDateValidations(string strDate,int intStartDaysGAP,out string strMessage)
        {
            strMessage = "";
            try
            {
                //Checking non-blank
                if (IsBlank(strDate))
                {
                    // The checks run in order: blank, format, not before today, minimum day gap.
                    // The first one that fails sets the message and returns false.
                    strMessage = "Date field cannot be blank. Please enter Date in DD-MM-YYYY format.";
                    return false;
                }


                //Checking valid date format
                if (strDate.Trim() != "")
                {
                    if (!IsDate(strDate))
                    {
                        strMessage = "Please enter Date in DD-MM-YYYY format.";
                        return false;
                    }

                    //Checking if given date is less than current date
                    
                    if (!IsGreaterThanCurrentDate(strDate))
                    {
                        strMessage = "Please enter starting date greater than current date.";
                        return false;
                    }

                    //Checking if the gap between today and the given date is less than the given gap days.
                    
                    if (Utils.Days_Between(DateTime.Today.ToString("MM-dd-yyyy"), Utils.ConvertToNormalDate(strDate)) < intStartDaysGAP)
                    {
                        strMessage = "Please maintain " + intStartDaysGAP + " days gap between today date and starting date.";
                        return false;
                    }
                }               
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("MFValidation.cs", "DateValidations", exc.ToString(), "MF");
                strMessage = "Error occurred, Please contact administrator.";
                return false;
            }
            return true;
        }
        #endregion

        #region Function : IsValidAmount(string strValueToCheck,int intNoOfDigit)
        /// <summary>
        /// This function is used for checking valid amount up to given digit
        /// Function expects value in 0.00 format and intNoOfDigit as digit before decimal point
        /// Function returns false if the value is not under specified digit
        /// </summary>
        public static bool IsValidAmount(string strValueToCheck,int intNoOfDigit)
        {
            try
            {

                // Only the digits before the "." are counted, and a leading minus sign counts as
                // one of them. For example, "12345.6" with 4 allowed fails and with 5 allowed
                // passes.
                int sIndex = strValueToCheck.IndexOf('.');
                if (sIndex != -1)
                {
                    string strAmt = strValueToCheck.Substring(0, strValueToCheck.IndexOf('.'));                    
                    if (strAmt.Length > intNoOfDigit)
                    {
                        return false;
                    }
                }
                else //value without decimal point eg- 10000
                {
                    if (strValueToCheck.Length > intNoOfDigit)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Checks an imported amount or unit value and writes the reason for any failure to the
        /// end-user import log for that file. The order is blank, numeric, sign or decimal places,
        /// then the number of digits before the point.
        /// </summary>
        public static bool ValidationForAmountUnitinImportedFile(string strTimeStamp,string strFile,string strValue, string strBaseFieldText,string strBaseFieldValue, string strColumnName, int intDigitPoint, int intDecimalPoint, bool bCheckZero)
        {            
            try
            {
                double dblValue=0;
                if (string.IsNullOrEmpty(strValue.Trim()))
                {
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : " + strColumnName + " is not Provided.Import Failed");
                    return false;
                }
                else if (double.TryParse(strValue, out dblValue))
                {
                    // Decimal places are checked only for positive values. Zero is rejected only
                    // when bCheckZero is set, and otherwise goes on to the digit-count check.
                    if (dblValue>0)
                    {
                        if (!MFValidation.IsDecimalDigits(strValue, intDecimalPoint))
                        {
                            LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : " + strColumnName + " contains more than " + intDecimalPoint + " digits after decimal point.Import Failed");
                            return false;
                        }
                    }
                    else if (dblValue<0)
                    {
                        LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : " + strColumnName + " contains negative value.Import Failed");
                        return false;
                    }
                    else if (bCheckZero)
                    {
                        LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : " + strColumnName + " value is zero.Import Failed");
                        return false;
                    }
                }
                else
                {
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : " + strColumnName + " is not a numeric value.Import Failed");
                    return false;
                }
                // The digit-count check runs on the raw string, not the trimmed one, so leading
                // spaces count toward the limit.
                if (!MFValidation.IsValidAmount(strValue, intDigitPoint))
                {                    
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : Please enter " + strColumnName + " in (" + intDigitPoint + "," + intDecimalPoint + ") format.Import Failed");
                    return false;
                }
                return true;
            }
            catch (Exception exc)
            {
                LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For " + strBaseFieldText + " " + strBaseFieldValue + " : An Error occurred while processing Import.Import Failed");
                LogWriter.WriteLog("MFValidation.cs", "ValidationForAmountinImportedFile", exc.Message, "MF");
                return false;
            }
        }

        /// <summary>
        /// Same checks as the logging overload, but the reason is returned as text. An empty string
        /// means the value is valid.
        /// </summary>
        public static string ValidationForAmountUnitinImportedFile(string strValue, string strColumnName, int intDigitPoint, int intDecimalPoint, bool bCheckZero)
        {
            try
            {
                double dblValue = 0;
                if (string.IsNullOrEmpty(strValue.Trim()))
                {                    
                    return strColumnName + " is not Provided.";
                }
                else if (double.TryParse(strValue, out dblValue))
                {
                    if (dblValue > 0)
                    {
                        if (!MFValidation.IsDecimalDigits(strValue, intDecimalPoint))
                        {                            
                            return strColumnName + " contains more than " + intDecimalPoint + " digits after decimal point.";
                        }
                    }
                    else if (dblValue < 0)
                    {                        
                        return strColumnName + " contains negative value.";
                    }
                    else if (bCheckZero)
                    {                        
                        return strColumnName + " value is zero.";
                    }
                }
                else
                {
                    return strColumnName + " is not a numeric value.";
                }
                if (!MFValidation.IsValidAmount(strValue, intDigitPoint))
                {                    
                    return "Please enter " + strColumnName + " in (" + intDigitPoint + "," + intDecimalPoint + ") format.";
                }
                return "";
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("MFValidation.cs", "ValidationForAmountinImportedFile", exc.Message, "MF");
                return "An Error occurred while processing Import.";
            }
        }
        public static bool ValidationForUnitsinImportedFile(string strFile,string strUnit, string strColumnName, string strSchemeCode, string strTimeStamp)
        {
            try
            {
                if (string.IsNullOrEmpty(strUnit.Trim()))
                {
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile,"For Scheme Code " + strSchemeCode + ":" + strColumnName + " is not Provided.Import Failed");
                    return false;
                }
                else if (!MFValidation.IsNumeric(strUnit.Trim()))
                {                    
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For Scheme Code " + strSchemeCode + ":" + strColumnName + " is not a numeric value.Import Failed");
                    return false;
                }
                else if (Convert.ToDouble(strUnit.Trim()) < 0)
                {                    
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For Scheme Code " + strSchemeCode + ":" + strColumnName + " is negative.Import Failed");
                    return false;
                }
                
                // Units are limited to 3 decimal places. The number of digits before the point is
                // not checked.
                if (!MFValidation.IsDecimalDigits(strUnit, 3))
                {                    
                    LogWriter.WriteLogEndUser(strTimeStamp, strFile, "For Scheme Code " + strSchemeCode + ":" + strColumnName + " contains more than 3 digits after decimal point.Import Failed");
                    return false;
                }
                return true;
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("MFValidation.cs", "FindAMCCode", exc.Message, "MF");
                return false;
            }
        }

        /// <summary>
        /// ValidateUserDetails, this function checks for mandatory column present while validations during bulk user insert
        /// </summary>        
        public static string ValidateUserDetails(string strInvestorName,string strAddress, string strCity, string strPinCode, string strEmail, string strInvestorPANNo,string strDOB,string strGuardianName,string strGuardianPANNO)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Collects the names of the missing mandatory fields. For example, a missing city
                // and PAN number give "Investor City,PAN No not found.Kindly submit user
                // details.". When all fields are present, it returns "".
                string retString = "";
                if (string.IsNullOrEmpty(strInvestorName.Trim()))
                {
                    sb.Append("Name,");
                }
                if (string.IsNullOrEmpty(strAddress.Trim()))
                {
                    sb.Append("Address,");
                }
                if (string.IsNullOrEmpty(strCity.Trim()))
                {
                    sb.Append("City,");
                }
                if (string.IsNullOrEmpty(strPinCode.Trim()))
                {
                    sb.Append("Pin Code,");
                }
                if (string.IsNullOrEmpty(strEmail.Trim()))
                {
                    sb.Append("Email Id,");
                }
                if (string.IsNullOrEmpty(strInvestorPANNo.Trim()))
                {
                    sb.Append("PAN No,");
                }
                if (!string.IsNullOrEmpty(strDOB.Trim()))
                {
                    strDOB = Utils.ConvertToNormalDate(strDOB);
                    DateTime birthday = Utils.ConvertToDateTime(strDOB.ToString());
                    // The birth date is subtracted from now as an offset from year 1, so the year
                    // of the result minus 1 is the age in completed years. For example, a birth
                    // date of 10-05-2000 gives 23 on 09-05-2024 and 24 on 10-05-2024.
                    TimeSpan difference = birthday - new System.DateTime(1, 1, 1);
                    DateTime age = System.DateTime.Now.Subtract(difference);
                    int retYears = 1;
                    // A birth date later than now makes the subtraction go out of range. The
                    // exception is logged and a message naming the date of birth is returned.
                    if (age.Year != 1) retYears = age.AddYears(-1).Year;
                    // Guardian name and guardian PAN are required only when a date of birth is
                    // given and the age is under 18.
                    if (retYears < 18)
                    {
                        if (string.IsNullOrEmpty(strGuardianName.Trim()))
                        {
                            sb.Append("Guardian Name,");
                        }
                        if (string.IsNullOrEmpty(strGuardianPANNO.Trim()))
                        {
                            sb.Append("Guradian PAN No,");
                        }
                    }

                }
                retString = sb.ToString();
                if (retString.Trim() != "")
                {
                    // The trailing comma is removed, then the prefix and suffix are added to form
                    // the message.
                    if (retString.EndsWith(","))
                        retString = retString.Remove(retString.Length - 1);
                    retString = retString.Insert(0, "Investor ");
                    retString += " not found.Kindly submit user details.";
                }
                return retString;
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("MFValidation.cs", "ValidateUserDetails", exc.Message, "MF");
                string strFound = sb.ToString().TrimEnd(',');
                return "Investor " + (strFound != "" ? strFound + " not found. " : "") + "Date of Birth is not valid.Kindly submit user details.";
            }
        }
    }
}
