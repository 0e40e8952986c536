/*
 * Holds the settings and running counters shared by file import parsers: the file path, the format
 * file and node names, and the totals of rows read, succeeded and failed. A subclass sets
 * FileName, NodeName and MFFileFormatName, calls LoadFormatData for the column map of that node,
 * and then updates the counters while reading the file.
 */
using System.Collections;

namespace MFComp
{
    /// <summary>
    /// Contains Member Variables used in BSE and other Portfolio Import.
    /// </summary>
    public class ParserCSV
    {
        //Member Variables
        public string strFileName = "";
        public string strNodeName = "";
        public string strMFFileFormatName = "";
        public string strTimeStamp = "";
        /// <summary>
        /// RowCount only reads this field and nothing here changes it, so it stays 0 unless code
        /// assigns the public field.
        /// </summary>
        public int intRowCount = 0;
        private int intTotalRecords = 0;
        private int intSucessRecords = 0;
        private int intFailedRecords = 0;

        //Properties
        public string FileName
        {
            set { strFileName = value; }
        }
        public string NodeName
        {
            set { strNodeName = value; }
        }
        public string MFFileFormatName
        {
            set { strMFFileFormatName = value; }
        }
        public int RowCount
        {
            get { return intRowCount; }
        }
        public int TotalRecords
        {
            get
            {
                return intTotalRecords;
            }
            set { intTotalRecords = value; }
        }
        public int SucessRecords
        {
            get
            {
                return intSucessRecords;
            }
            set { intSucessRecords = value; }
        }

        public int FailedRecords
        {
            get
            {
                return intFailedRecords;
            }
            set { intFailedRecords = value; }
        }
        public string TimeStamp
        {
            get
            {
                return strTimeStamp;
            }
            set { strTimeStamp = value; }
        }

        /// <summary>
        /// Reads the format data for strNodeName from strMFFileFormatName, so both must be set
        /// first; each call loads it again.
        /// </summary>
        public Hashtable LoadFormatData()
        {
            Hashtable htFileFormatData = Utils.LoadXmlData(strMFFileFormatName, strNodeName);
            return htFileFormatData;
        }


    }
}
