/*
 * Reads and writes rows of the AgencyDrawing table, where each row is a withdrawal request with an
 * amount (DrawFinance), a balance, request and processing times, a remark and a status of -1, 0 or
 * 1. Pending requests have status 0. ChangeStatus settles a request to 1 or cancels it to -1 and
 * records the resulting balance, while Non_Dispose sums the amounts a member still has pending.
 * Each method builds its own SQL and calls MeltaRoDB with the shared connection string, so no
 * state is kept between calls. Add, update and delete report failure as -1 instead of throwing,
 * except for the ID lookup in the add.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	///代销员提现管理数据类
	/// </summary>
public class AgencyDrawingDB
{
	#region 自定义方法

	/// <summary>
	/// 获得数据列表
	/// </summary>
	public DataTable GetAgencyDrawing(int status,string dateFrom,string dateTo)
	{
        // Status 0 selects only pending requests. The date range includes both ends, and rows are
        // grouped by member with the newest first within each member.
        string sqlText = "Select * from AgencyDrawing Where Status = 0 And AddTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime) Order by MemberID,AddTime Desc";
		// Any nonzero status, whether 1 or -1, switches to every request with Status <> 0, so this
		// method cannot fetch settled and cancelled requests separately.
		if(status != 0)
			sqlText = "Select * from AgencyDrawing Where Status <> 0 And AddTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime) Order by MemberID,AddTime Desc";
		// The dates are bound as parameters and cast to smalldatetime by the server; a null date
		// is sent as an empty string.
		DataSet myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@DateFrom",dateFrom ?? ""),new SqlParameter("@DateTo",dateTo ?? ""));
		return myDataSet.Tables[0];
	}

	/// <summary>
	/// 根据会员ID获得代销员提现记录
	/// </summary>
	public DataTable GetAgencyDrawingByMemberID(int memberID)
	{
		// Returns all of one member's requests in every status, newest first.
		string sqlText = "Select * from AgencyDrawing Where MemberID = " + memberID + " Order by AddTime Desc";
		DataSet myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		return myDataSet.Tables[0];
	}

	/// <summary>
	/// 更改状态
	/// </summary>
	public void ChangeStatus(int agencyDrawingID,int status,decimal balance)
	{
		string sqlText = "";
		// Settling (status 1) stores Balance as the passed balance minus the row's own
		// DrawFinance, worked out in SQL: a balance of 500 and DrawFinance of 120 store 380. Any
		// other status value cancels the request as -1 and stores the balance as passed.
		// DisposeTime is written as the current local time in text form.
		if(status == 1)
			sqlText = "Update AgencyDrawing Set Status = 1,DisposeTime = '" + DateTime.Now + "',Remark = '提现成功'," + "Balance = " + balance + " - DrawFinance Where AgencyDrawingID = " + agencyDrawingID;
		else
			sqlText = "Update AgencyDrawing Set Status = -1,DisposeTime = '" + DateTime.Now + "',Remark = '取消提现'," + "Balance = " + balance + " Where AgencyDrawingID = " + agencyDrawingID;
		// Nothing is returned and nothing is caught: a missing ID updates no row without notice,
		// and database errors reach the caller.
		MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
	}

	/// <summary>
	/// 获得未处理申请提现金额
	/// </summary>
	/// <param name="memberID"></param>
	/// <returns></returns>
	public decimal Non_Dispose(int memberID)
	{
		decimal drawFinance = 0;
		// Sums pending rows only, so a member with no pending request gets a NULL sum.
		string sqlText = "Select Sum(DrawFinance) From AgencyDrawing Where Status = 0 And MemberID = " + memberID;
		try
		{
			// Any failure here is swallowed and the result stays 0. This includes an empty or
			// non-numeric scalar such as the NULL sum.
			drawFinance = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,System.Data.CommandType.Text,sqlText).ToString());
		}
		catch{}
		return drawFinance;
	}
		
	/// <summary>
	/// 获得全部代销员提现记录
	/// </summary>
	/// <returns>代销员提现记录</returns>
	public SqlDataReader GetAgencyDrawings()
	{
		// The open reader is passed to the caller, who must read it and close it.
		string sqlText = "SELECT * FROM AgencyDrawing ORDER BY AgencyDrawingID";
		return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
	}

	/// <summary>
	/// 获得指定的代销员提现记录
	/// </summary>
	/// <param name="agencyDrawingID">代销员提现ID</param>
	/// <returns>代销员提现明细</returns>
	public AgencyDrawingDetails GetAgencyDrawingDetails(int agencyDrawingID)
	{
		AgencyDrawingDetails myAgencyDrawingDetails = new AgencyDrawingDetails();
		// The order of this select list sets the ordinals read below, 1 to 7. Ordinal 0 is skipped
		// because the ID is already known.
		string sqlText = "SELECT AgencyDrawingID,MemberID,DrawFinance,Balance,AddTime,DisposeTime,Remark,Status FROM AgencyDrawing WHERE	AgencyDrawingID = " + agencyDrawingID;
		SqlDataReader myDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		// With no matching row, the caller gets the object exactly as newly constructed.
		if(myDataReader.HasRows)
		{	
			myDataReader.Read();
			myAgencyDrawingDetails.AgencyDrawingID = agencyDrawingID;
			// The typed getters need non-NULL values, so every column read here, including
			// DisposeTime and Remark, must be filled even for pending rows.
			myAgencyDrawingDetails.MemberID = myDataReader.GetInt32(1);
			myAgencyDrawingDetails.DrawFinance = myDataReader.GetDecimal(2);
			myAgencyDrawingDetails.Balance = myDataReader.GetDecimal(3);
			myAgencyDrawingDetails.AddTime = myDataReader.GetDateTime(4);
			myAgencyDrawingDetails.DisposeTime = myDataReader.GetDateTime(5);
			myAgencyDrawingDetails.Remark = myDataReader.GetString(6);
			myAgencyDrawingDetails.Status = myDataReader.GetInt32(7);
		}
		myDataReader.Close();
		return myAgencyDrawingDetails;
	}

	/// <summary>
	/// 新增代销员提现记录
	/// </summary>
	/// <param name="memberID">会员ID</param>
	/// <param name="drawFinance">提现金额</param>
	/// <param name="balance">可用余额</param>
	/// <param name="addTime">申请时间</param>
	/// <param name="disposeTime">处理时间</param>
	/// <param name="remark">处理结果</param>
	/// <param name="status">处处状态[-1 不提取/0 处理中/1 已结算]</param>
	/// <returns>代销员提现ID</returns>
	public int AddAgencyDrawing(int memberID,decimal drawFinance,decimal balance,DateTime addTime,DateTime disposeTime,string remark,int status)
	{
		// The next ID is one past the current maximum: if the highest ID is 41, the new row gets
		// 42.
		string sqlText = "SELECT Max(AgencyDrawingID) + 1 FROM AgencyDrawing";
		string tempID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
		// An empty scalar text, as from a NULL maximum on an empty table, starts numbering at 1.
		// This lookup is outside the try, so its errors reach the caller.
		int agencyDrawingID = int.Parse(tempID == "" ? "1":tempID.ToString());
		try
		{
			// Dates use the "s" format (yyyy-MM-ddTHH:mm:ss), and single quotes in remark are
			// doubled so the value stays inside its SQL literal. A null remark throws inside the
			// try and so also returns -1.
			sqlText = "INSERT INTO AgencyDrawing (AgencyDrawingID,MemberID,DrawFinance,Balance,AddTime,DisposeTime,Remark,Status) VALUES (" + agencyDrawingID + "," + memberID + "," + drawFinance + "," + balance + ",'" 
				+ addTime.ToString("s") + "','" + disposeTime.ToString("s") + "','" + remark.Replace("'","''") + "'," + status + ")";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// -1 marks a failed insert, and the computed ID is dropped.
			agencyDrawingID = -1;
		}
		return agencyDrawingID;
	}

	/// <summary>
	/// 更新代销员提现记录
	/// </summary>
	/// <param name="agencyDrawingID">代销员提现ID</param>
	/// <param name="memberID">会员ID</param>
	/// <param name="drawFinance">提现金额</param>
	/// <param name="balance">可用余额</param>
	/// <param name="addTime">申请时间</param>
	/// <param name="disposeTime">处理时间</param>
	/// <param name="remark">处理结果</param>
	/// <param name="status">处处状态[-1 不提取/0 处理中/1 已结算]</param>
	/// <returns></returns>
	public int UpdateAgencyDrawing(int agencyDrawingID,int memberID,decimal drawFinance,decimal balance,DateTime addTime,DateTime disposeTime,string remark,int status)
	{
		// Overwrites every column except the key, using the same quoting and date format as the
		// insert.
		string sqlText = "UPDATE AgencyDrawing SET	MemberID = " + memberID + 
		",DrawFinance = " + drawFinance + 
		",Balance = " + balance + 
		",AddTime = '" + addTime.ToString("s") + "'" + 
		",DisposeTime = '" + disposeTime.ToString("s") + "'" + 
		",Remark = '" + remark.Replace("'","''") + "'" + 
		",Status = " + status + 
		" WHERE AgencyDrawingID = " + agencyDrawingID;
		
		int rows=0;
		try
		{
			rows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// The result is the affected row count: 0 when no row has that ID, and -1 when the
			// command fails.
			rows = -1;
		}
		return rows;
	}
    
	/// <summary>
	/// 删除代销员提现记录
	/// </summary>
	/// <param name="agencyDrawingID">代销员提现ID</param>
	/// <returns>影响行数</returns>
	public int DeleteAgencyDrawing(int agencyDrawingID)
	{
		string sqlText = "DELETE FROM AgencyDrawing WHERE AgencyDrawingID = " + agencyDrawingID;
		int rows=0;
		try
		{
			rows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// Uses the same result convention as the update: affected rows, 0 if none matched, -1
			// on failure.
			rows = -1;
		}
		return rows;
	}
	#endregion
}
}
