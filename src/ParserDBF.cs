using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using MFComp.Component;
namespace MFComp
{
	public class ParserDBF
	{
		/// <summary>
		/// Result of the last successful ParseFile; null until then, and left unchanged when a
		/// parse fails.
		/// </summary>
		public System.Data.DataSet dsDBFData = null;
		private int intTotalRecords = 0;
		private int intSucessRecords = 0;
		private int intFailedRecords = 0;
		private string strTimeStamp = "";
		public ParserDBF()
		{
		
		}
		public int TotalRecords
		{
			set
			{
				intTotalRecords = value;
			}
			get
			{
				return intTotalRecords;
			}
		}
		public int SucessRecords
		{
			set
			{
				intSucessRecords = value;
			}
			get
			{
				return intSucessRecords;
			}
		}
		public int FailedRecords
		{
			set
			{
				intFailedRecords = value;
			}
			get
			{
				return intFailedRecords;
			}
		}
		public string TimeStamp
		{
			set
			{
				strTimeStamp = value;
			}
			get
			{
				return strTimeStamp;
			}
		}
		/// <summary>
		/// Returns true once the table is loaded into dsDBFData, and false if building or filling
		/// the query throws.
		/// </summary>
		public bool ParseFile(string strFilepath,string strFileName)
		{
			OleDbConnection cnn = new System.Data.OleDb.OleDbConnection();
			OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
			// Data Source names the folder; the dBASE driver then reads strFileName as a table
			// within it.
			string connString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" 
				+ strFilepath + ";"
				+ @"Extended Properties=""DBASE IV;"";";
			cnn.ConnectionString = connString;
			// Opened outside the try, so a failure to open reaches the caller instead of returning
			// false.
			cnn.Open();

			try
			{
				// Doubling closing brackets keeps a name like a]b inside the identifier as [a]]b].
				string selectCommand = @"Select * from [" + strFileName.Replace("]", "]]") + "]";
		
				cmd.CommandText = selectCommand;
				cmd.Connection = cnn;
			
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
				DataSet dataSet = new DataSet();
				adapter.Fill(dataSet);
				dsDBFData = dataSet;
				return true;
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("ParserCSV.cs","ParseFile : Unable to Load DBF file in DataSet",e.StackTrace.ToString(),"MF");
				return false;
			}
			finally
			{
				// Runs after the return value is decided, so the connection is closed whether the
				// query succeeded or failed.
				cmd.Dispose();
				cnn.Close();
			}
		}
	}
}
