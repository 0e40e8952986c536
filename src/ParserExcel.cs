/*
 * Reads one worksheet of an Excel workbook into a DataSet through the Jet OLE DB provider and
 * removes rows whose first four cells are all blank. ParseFile opens the connection and fills a
 * DataSet with every row of the named sheet. It then passes that DataSet to DeleteBlankRows and
 * stores the filtered copy in dsExcelData, which callers read after a true return. Errors are
 * logged rather than thrown, and ParseFile reports them by returning false.
 */
using System;
using System.Data.OleDb;
using System.Data;
using MFComp.Component;

namespace MFComp
{
    public class ParserExcel
    {
        public DataSet dsExcelData = null;


        public int TotalRecords
        {
            get { return intTotalRecords; }
            set { intTotalRecords = value; }
        }

        public int SucessRecords
        {
            get { return intSucessRecords; }
            set { intSucessRecords = value; }
        }

        public int FailedRecords
        {
            get { return intFailedRecords; }
            set { intFailedRecords = value; }
        }


        public string TimeStamp
        {
            get { return strTimeStamp; }
            set { strTimeStamp = value; }
        }
        private int intTotalRecords = 0;
        private int intSucessRecords = 0;
        private int intFailedRecords = 0;
        private string strTimeStamp = "";

        public bool ParseFile(string strFilepath, string strSheetName, string strFileName)
        {
            OleDbConnection OleDbConn = new OleDbConnection();
            OleDbCommand OleDbObjCmd = new OleDbCommand();
            // HDR=YES makes the provider treat the sheet's first row as column names, so that row
            // is not returned as data.
            string strconn = "Provider=Microsoft.Jet.OLEDB.4.0;" +
       "Data Source=" + strFilepath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
            OleDbConn.ConnectionString = strconn;
            OleDbConn.Open();
            // The trailing $ addresses the worksheet by name, so strSheetName is passed without
            // it.
            string strsql = "SELECT * FROM [" + strSheetName + "$]";
            try
            {
                OleDbObjCmd.CommandText = strsql;
                OleDbObjCmd.Connection = OleDbConn;
                OleDbDataAdapter OleDbDataAdap = new OleDbDataAdapter(OleDbObjCmd);
                DataSet dsAmountPaid = new DataSet();
                OleDbDataAdap.Fill(dsAmountPaid);
                // dsExcelData takes whatever DeleteBlankRows returns, which is null when filtering
                // throws.
                dsExcelData = DeleteBlankRows(dsAmountPaid, strFileName);

                return true;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ParserCSV.cs", "ParseFile : Unable to Load Excel file in DataSet:Main Function", ex.StackTrace.ToString(), "MF");
                return false;
            }
            finally
            {
                OleDbObjCmd.Dispose();
                OleDbConn.Close();
            }
        }
        /// <summary>
        /// Clone copies the schema but no rows, so the result holds only the rows added below, in
        /// their original order.
        /// </summary>
        private DataSet DeleteBlankRows(DataSet dsExcelData, string strFileName)
        {
            try
            {
                DataSet dsclone = dsExcelData.Clone();
                foreach (DataRow dr in dsExcelData.Tables[0].Rows)
                {
                    // A row is kept when any of its first four cells is non-blank after trimming;
                    // DBNull becomes an empty string here, so four empty cells drop the row. A
                    // sheet with fewer than four columns throws here, and the method then returns
                    // null.
                    if (dr[0].ToString().Trim() != "" || dr[1].ToString().Trim() != "" || dr[2].ToString().Trim() != "" || dr[3].ToString().Trim() != "")
                    {
                        DataRow drclone = dsclone.Tables[0].NewRow();
                        for (int i = 0; i < dr.ItemArray.Length; i++)
                        {
                            drclone[i] = dr[i];
                        }
                        dsclone.Tables[0].Rows.Add(drclone);
                    }
                }
                return dsclone;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ParserCSV.cs", "DeleteBlankRows:", ex.StackTrace.ToString(), "MF");
                return null;
            }
        }

    }


}
