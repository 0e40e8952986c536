/*
 * Fetches one user's unit-holding totals by running stp_GetUnitHolding through DataFetcher. It
 * copies the first returned row's purchase and redemption amounts, units and average prices into
 * string fields, which the read-only properties expose. GetUserHolding must run before those
 * properties carry data; until then they return empty strings. They keep whatever they held before
 * when the procedure reports a nonzero return code or returns no rows.
 */
using System;
using System.Data;
using GenericDBManipulation;
using MFComp.Component;

namespace MFComp
{
	public class UnitHoldings
	{
		DataFetcher df;
		DataTable dtUnitHoldings;
		int intRetVal;

		String strQuery = "";
		String strErrorMessage = "";

		String strPurchaseAmount = "";
		String strRedeemAmount = "";

		String strPurchaseUnits = "";
		String strRedeemUnits = "";

		String strAvgPurchaseAmount = "";
		String strAvgRedeemAmount = "";

		public string PurchaseAmount
		{
			get{return strPurchaseAmount;}
		}

		public string RedeemAmount
		{
			get{return strRedeemAmount;}
		}

		public string PurchaseUnits
		{
			get{return strPurchaseUnits;}
		}

		public string RedeemUnits
		{
			get{return strRedeemUnits;}
		}

		public string AvgPurchaseAmount
		{
			get{return strAvgPurchaseAmount;}
		}

		public string AvgRedeemAmount
		{
			get{return strAvgRedeemAmount;}
		}

		public UnitHoldings()
		{
		}

		public void GetUserHolding(String strUserId,String strAMCCode,String strFolioType,String strFolioId)
		{
			try
			{
				df = new DataFetcher(MFCommonFunctions.MFConnString());

				dtUnitHoldings = new DataTable();
				
				// Single quotes in the user id are doubled so the id stays one string literal
				// inside the Exec text, for example a'b becomes a''b; only the user id is sent to
				// the procedure.
				strQuery = "Exec stp_GetUnitHolding '" + strUserId.ToString().Replace("'", "''") + "'";
				try
				{
					dtUnitHoldings = df.ExecuteTable(strQuery, ref intRetVal, ref strErrorMessage,0);
				}
				finally
				{
					// Closing happens in finally so the connection is released even if
					// ExecuteTable throws, and before the return code is checked.
					if (df!=null)
						if(df.IsConnected) df.CloseConnection();
				}
				if(intRetVal != 0)
				{
					LogWriter.WriteLog("UnitHoldings.cs","stp_GetUnitHolding",strErrorMessage, "MF");
					return;
				}
				// Only the first row is read; any further rows are ignored, and with no rows every
				// property keeps its earlier value.
				if (dtUnitHoldings.Rows.Count > 0)
				{
					strPurchaseAmount = dtUnitHoldings.Rows[0]["nPurchaseAmount"].ToString().Trim();
					strPurchaseUnits = dtUnitHoldings.Rows[0]["nBuyUnit"].ToString().Trim();
					strAvgPurchaseAmount = dtUnitHoldings.Rows[0]["nAvgBuyPrice"].ToString().Trim();
					
					strRedeemAmount = dtUnitHoldings.Rows[0]["nRedAmount"].ToString().Trim();			
					strRedeemUnits = dtUnitHoldings.Rows[0]["nRedUnit"].ToString().Trim();			
					strAvgRedeemAmount = dtUnitHoldings.Rows[0]["nAvgRedPrice"].ToString().Trim();			
				}
			}
			catch(Exception e)
			{
				df.CloseConnection();
				LogWriter.WriteLog("UnitHoldings.cs","GetUserHolding",e.ToString(), "MF");
			}
		}
	}
}
