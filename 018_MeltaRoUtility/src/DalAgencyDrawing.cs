/*
 * Reads and writes AgencyDrawing rows, each holding a member's drawn amount, balance, add and
 * dispose times, remark and status, through MeltaRoDB. Rows with Status 0 are treated as
 * undisposed. ChangeStatus settles such a row to 1 or -1 and stamps the time and remark, while
 * Non_Dispose totals the amounts still at 0. Numbers and IDs are concatenated into the SQL text,
 * and remarks and date strings are bound as parameters. Lists come back as a DataTable or as an
 * open reader the caller must close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class AgencyDrawingDetails
	{
		public int AgencyDrawingID;
		public int MemberID;
		public decimal DrawFinance;
		public decimal Balance;
		public DateTime AddTime;
		public DateTime DisposeTime;
		public string Remark;
		public int Status;
	}

	public class AgencyDrawingDB
	{
		#region 获取代理商充值记录

		/// <summary>
		/// A status of 0 selects only Status 0 rows, and any other value selects every row whose
		/// Status is not 0. The date strings are cast to smalldatetime by SQL Server, and null
		/// becomes "" before the cast. BETWEEN includes both ends, so a date-only dateTo means
		/// midnight and excludes later times that day.
		/// </summary>
		public DataTable GetAgencyDrawing(int status, string dateFrom, string dateTo)
		{
			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@dateFrom",SqlDbType.NVarChar,4000,dateFrom ?? ""),
					MeltaRoDB.AddInParam("@dateTo",SqlDbType.NVarChar,4000,dateTo ?? "")
				};
			string sqlStr = @"Select * from AgencyDrawing Where Status = 0 And AddTime between CAST(@dateFrom AS smalldatetime) and CAST(@dateTo" 
							+ " AS smalldatetime) Order by MemberID,AddTime Desc";
			if(status != 0)
				sqlStr = @"Select * from AgencyDrawing Where Status <> 0 And AddTime between CAST(@dateFrom AS smalldatetime) and CAST(@dateTo" 
					+ " AS smalldatetime) Order by MemberID,AddTime Desc";

			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,param);
			// The single SELECT yields one result set, so Tables[0] holds all rows.
			return ds.Tables[0];
		}

		#endregion
        #region 根据会员ID获取代理商充值记录
		public DataTable GetAgencyDrawingByMemberID(int memberID)
		{
			// Newest records come first for the one member.
			string sqlStr = @"Select * from AgencyDrawing Where MemberID = " + memberID + " Order by AddTime Desc";

			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			return ds.Tables[0];
		}
		#endregion

		#region 改变会员充值状态

		/// <summary>
		/// A status of 1 stores Status 1 and has SQL subtract the row's own DrawFinance from the
		/// given balance: 500 with DrawFinance 120 stores 380. Any other status stores Status -1
		/// and keeps the balance unchanged. DateTime.Now and the decimal are formatted by the
		/// current culture, so the server must be able to parse that text.
		/// </summary>
		public void ChangeStatus(int agencyDrawingID, int status,decimal balance)
		{
			string sqlStr = "";
			if(status == 1)
			{
				sqlStr = "Update AgencyDrawing Set Status = 1,DisposeTime = '" + DateTime.Now + "',Remark = '" + "提现成功"
					+ "',Balance = " + balance + " - DrawFinance Where AgencyDrawingID = " + agencyDrawingID;

			}
			else
			{
				sqlStr = "Update AgencyDrawing Set Status = -1,DisposeTime = '" + DateTime.Now + "',Remark = '" + "取消提现"
					+ "',Balance = " + balance + " Where AgencyDrawingID = " + agencyDrawingID;
			}
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
		}
		#endregion

		#region 获取会员未处理的提现数量

		/// <summary>
		/// Only Status 0 amounts count. With no such rows SUM returns NULL, which becomes "", and
		/// decimal.Parse then throws. The empty catch therefore leaves the result at 0.
		/// </summary>
		public decimal Non_Dispose(int memberID)
		{
			decimal retVal = 0;
			string sqlStr = "Select Sum(DrawFinance) From AgencyDrawing Where Status = 0 and MemberID = " + memberID;
			try
			{
				retVal = decimal.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null)).ToString());
			}
			catch
			{
			}
			return retVal;
		}
		#endregion

		#region 获取	代理商充值记录列表

		/// <summary>
		/// The reader comes back open and ordered by ID, and the caller closes it.
		/// </summary>
		public SqlDataReader GetAgencyDrawings()
		{
			string sqlStr = "SELECT * FROM AgencyDrawing ORDER BY AgencyDrawingID";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
		}
		#endregion

		#region 获得	代理商充值记录说明

		/// <summary>
		/// When no row matches, a default object with zero and MinValue fields is returned instead
		/// of null. Every selected column must be non-null, because the typed getters throw on a
		/// database NULL.
		/// </summary>
		public AgencyDrawingDetails GetAgencyDrawingDetails(int agencyDrawingID)
		{
			AgencyDrawingDetails agencyDrawingInfo = new AgencyDrawingDetails();
			string sqlStr = "SELECT AgencyDrawingID,MemberID,DrawFinance,Balance,AddTime,DisposeTime,Remark,Status FROM AgencyDrawing WHERE" 
				+ "\tAgencyDrawingID = " + agencyDrawingID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			if(reader.HasRows)
			{
				reader.Read();
				agencyDrawingInfo.AgencyDrawingID = agencyDrawingID;
				agencyDrawingInfo.MemberID = reader.GetInt32(1);
				agencyDrawingInfo.DrawFinance = reader.GetDecimal(2);
				agencyDrawingInfo.Balance = reader.GetDecimal(3);
				agencyDrawingInfo.AddTime = reader.GetDateTime(4);
				agencyDrawingInfo.DisposeTime = reader.GetDateTime(5);
				agencyDrawingInfo.Remark = reader.GetString(6);
				agencyDrawingInfo.Status = reader.GetInt32(7);
			}
			reader.Close();
			return agencyDrawingInfo;
		}

		#endregion
        #region 生成新的代理商充值记录

		/// <summary>
		/// The new ID is the maximum plus one, or 1 on an empty table, as in the coupon insert.
		/// That lookup sits outside the try, so its failure propagates. The dates use the "s"
		/// format (yyyy-MM-ddTHH:mm:ss), which SQL Server parses regardless of culture.
		/// </summary>
		public int AddAgencyDrawing(int memberID, decimal drawFinance, decimal balance, DateTime addTime, DateTime disposeTime, 
			string remark, int status)
		{
			string sqlStr = "SELECT Max(AgencyDrawingID) + 1 FROM AgencyDrawing";
			string strMaxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null).ToString();
			int maxID = int.Parse(strMaxID == "" ? "1" : strMaxID.ToString());
			try
			{
				SqlParameter[] param =
					{
						MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,4000,remark)
					};
				sqlStr = "INSERT INTO AgencyDrawing (AgencyDrawingID,MemberID,DrawFinance,Balance,AddTime,DisposeTime,Remark,Status) VALUES ("
					+ maxID + ","
					+ memberID + ","
					+ drawFinance + ","
					+ balance + ",'"
					+ addTime.ToString("s") + "','"
					+ disposeTime.ToString("s") + "',@remark,"
					+ status + ")";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,param);
			}
			catch
			{
				maxID = -1;
			}
			return maxID;
		}

		#endregion
        #region 修改代理商充值记录

		/// <summary>
		/// Overwrites every column of the row, and the "\t" after SET only separates tokens. The
		/// method returns ExecuteNonQuery's result, or -1 on any exception.
		/// </summary>
		public int UpdateAgencyDrawing(int agencyDrawingID, int memberID, decimal drawFinance, decimal balance, DateTime addTime, DateTime disposeTime, 
			string remark, int status)
		{
			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,4000,remark)
				};
			string sqlStr = "UPDATE AgencyDrawing SET" 
				+ "\tMemberID = " + memberID
				+ ",DrawFinance = " + drawFinance
				+ ",Balance = " + balance
				+ ",AddTime = '" + addTime.ToString("s")
				+ "',DisposeTime = '" + disposeTime.ToString("s")
				+ "',Remark = @remark"
				+ ",Status = " + status
				+ " WHERE AgencyDrawingID = " + agencyDrawingID;
			int retVal = 0;
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,param);
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}

		#endregion

        #region 删除代理商充值记录

		/// <summary>
		/// The method returns the delete's result, or -1 if the command throws.
		/// </summary>
		public int DeleteAgencyDrawing(int agencyDrawingID)
		{
			string sqlStr = "DELETE FROM AgencyDrawing WHERE AgencyDrawingID = " + agencyDrawingID;
			int retVal = 0;
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}

		#endregion
	}
}
