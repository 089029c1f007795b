/*
 * Stores per-member finance entries in the AgencyFinance table, each tagged with a text period
 * number, an amount, a balance, a time and a remark. AgencyFinanceDetails carries one such row
 * between GetAgencyFinanceDetails and the callers of the add and update methods. Listings can be
 * narrowed by member and by period, the distinct periods can be listed newest first, and
 * GetLastPeriodNum finds the latest period among entries whose remark is '结算提成'. New IDs are one
 * past the current maximum, and write failures come back as -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 结算期数 实体类
	/// </summary>
	public class AgencyFinanceDetails
	{
		/// <summary>
		/// The key, assigned by AddAgencyFinance as one past the current maximum.
		/// </summary>
		public int AgencyFinanceID;
		/// <summary>
		/// Kept as text, but GetLastPeriodNum casts it to smalldatetime, so it must hold a value
		/// the server can convert.
		/// </summary>
		public string PeriodNum;
		public int MemberID;
		public decimal Finance;
		public decimal Balance;
		public DateTime AddTime;
		public string Remark;
	}

	/// <summary>
	///场外销售资金管理数据类
	/// </summary>
public class AgencyFinanceDB
{
	#region 自定义方法

	/// <summary>
	/// 获得数据列表
	/// </summary>
	public DataTable GetAgencyFinances(int memberID,string periodNum)
	{
		string sqlText = "";
		// memberID 0 means all members; any other value filters on that member.
		if(memberID == 0)
			sqlText = "Select * from AgencyFinance";
		else
			sqlText = "Select * from AgencyFinance Where MemberID = " + memberID;
		// Only an empty string skips the period filter. A null still adds the filter, is bound as
		// '', and matches only rows with an empty PeriodNum. The joining keyword depends on
		// whether a WHERE already exists: memberID 0 with a period gives "...AgencyFinance Where
		// PeriodNum = @PeriodNum Order by...", while member 7 gives "...Where MemberID = 7 And
		// PeriodNum = @PeriodNum...".
		if(periodNum != "")
			if(memberID == 0)
				sqlText = sqlText + " Where PeriodNum = @PeriodNum";
			else
				sqlText = sqlText + " And PeriodNum = @PeriodNum";
		sqlText = sqlText + " Order by MemberID,AddTime Desc";
		// The parameter is always attached, even when the SQL text does not use it.
		DataSet myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@PeriodNum",periodNum ?? ""));
		return myDataSet.Tables[0];
	}

	/// <summary>
	/// 获得最后一次结算时间
	/// </summary>
	public string GetLastPeriodNum()
	{
		// Max works on the stored text before the cast, so the true latest period is found only
		// when PeriodNum strings sort in date order. The converted value is returned as text.
		string sqlText = "SELECT CAST(Max(PeriodNum) as smalldatetime) FROM AgencyFinance Where Remark = '结算提成'";
		string lastTime = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
		return lastTime;
	}

	/// <summary>
	/// 获得结算期数表
	/// </summary>
	/// <returns>结算期数记录</returns>
	public SqlDataReader GetAgencyPeriodNum()
	{
		// Sorted in descending text order, under the same ordering condition as GetLastPeriodNum.
		string sqlText = "SELECT Distinct(PeriodNum) FROM AgencyFinance ORDER BY PeriodNum Desc";
		return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
	}

	/// <summary>
	/// 获得全部场外销售资金记录
	/// </summary>
	/// <returns>场外销售资金记录</returns>
	public SqlDataReader GetAgencyFinances()
	{
		string sqlText = "SELECT * FROM AgencyFinance ORDER BY AgencyFinanceID";
		// The caller must close the returned reader.
		return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
	}

	/// <summary>
	/// 获得指定的场外销售资金记录
	/// </summary>
	/// <param name="agencyFinanceID">场外销售资金ID</param>
	/// <returns>场外销售资金明细</returns>
	public AgencyFinanceDetails GetAgencyFinanceDetails(int agencyFinanceID)
	{
		AgencyFinanceDetails myAgencyFinanceDetails = new AgencyFinanceDetails();
		// The ordinals below follow this select list. PeriodNum and Remark are read with GetString
		// and must not be NULL.
		string sqlText = "SELECT AgencyFinanceID,PeriodNum,MemberID,Finance,Balance,AddTime,Remark FROM AgencyFinance WHERE	AgencyFinanceID = " + agencyFinanceID;
		SqlDataReader myDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		// If no row matches, every field keeps its default, so an AgencyFinanceID of 0 and a null
		// PeriodNum mean the entry was not found.
		if(myDataReader.HasRows)
		{	
			myDataReader.Read();
			myAgencyFinanceDetails.AgencyFinanceID = agencyFinanceID;
			myAgencyFinanceDetails.PeriodNum = myDataReader.GetString(1);
			myAgencyFinanceDetails.MemberID = myDataReader.GetInt32(2);
			myAgencyFinanceDetails.Finance = myDataReader.GetDecimal(3); 
			myAgencyFinanceDetails.Balance = myDataReader.GetDecimal(4);
			myAgencyFinanceDetails.AddTime = myDataReader.GetDateTime(5);
			myAgencyFinanceDetails.Remark = myDataReader.GetString(6);
		}
		myDataReader.Close();
		return myAgencyFinanceDetails;
	}

	/// <summary>
	/// 新增场外销售资金记录
	/// </summary>
	/// <param name="periodNum">结算期数</param>
	/// <param name="memberID">会员ID</param>
	/// <param name="finance">资金</param>
	/// <param name="balance">余额</param>
	/// <param name="addTime">时间</param>
	/// <param name="remark">备注</param>
	/// <returns>场外销售资金ID</returns>
	public int AddAgencyFinance(string periodNum,int memberID,decimal finance,decimal balance,DateTime addTime,string remark)
	{
		// IDs are one past the maximum: 41 becomes 42. An empty result starts at 1. This lookup is
		// outside the try.
		string sqlText = "SELECT Max(AgencyFinanceID) + 1 FROM AgencyFinance";
		string tempID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
		int agencyFinanceID = int.Parse(tempID == "" ? "1":tempID.ToString());
		try
		{
			// Quotes in periodNum and remark are doubled. A null in either throws inside the try,
			// so the method returns -1.
			sqlText = "INSERT INTO AgencyFinance (AgencyFinanceID,PeriodNum,MemberID,Finance,Balance,AddTime,Remark) VALUES (" + agencyFinanceID + ",'" + periodNum.Replace("'","''") + "'," + memberID + "," + finance + "," + balance + ",'" 
				+ addTime.ToString("s") + "','" + remark.Replace("'","''") + "')";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			agencyFinanceID = -1;
		}
		return agencyFinanceID;
	}

	/// <summary>
	/// 更新场外销售资金记录
	/// </summary>
	/// <param name="agencyFinanceID">场外销售资金ID</param>
	/// <param name="periodNum">结算期数</param>
	/// <param name="memberID">会员ID</param>
	/// <param name="finance">资金</param>
	/// <param name="balance">余额</param>
	/// <param name="addTime">时间</param>
	/// <param name="remark">备注</param>
	/// <returns></returns>
	public int UpdateAgencyFinance(int agencyFinanceID,string periodNum,int memberID,decimal finance,decimal balance,DateTime addTime,string remark)
	{
		// Rewrites every column except the key.
		string sqlText = "UPDATE AgencyFinance SET	PeriodNum = '" + periodNum.Replace("'","''") + "'" + 
		",MemberID = " + memberID + 
		",Finance = " + finance + 
		",Balance = " + balance + 
		",AddTime = '" + addTime.ToString("s") + "'" + 
		",Remark = '" + remark.Replace("'","''") + "'" + 
		" WHERE AgencyFinanceID = " + agencyFinanceID;
		
		int rows=0;
		try
		{
			rows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// The result is the affected row count: 0 if the ID is absent, -1 on failure.
			rows = -1;
		}
		return rows;
	}
    
	/// <summary>
	/// 删除场外销售资金记录
	/// </summary>
	/// <param name="agencyFinanceID">场外销售资金ID</param>
	/// <returns>影响行数</returns>
	public int DeleteAgencyFinance(int agencyFinanceID)
	{
		string sqlText = "DELETE FROM AgencyFinance WHERE AgencyFinanceID = " + agencyFinanceID;
		int rows=0;
		try
		{
			rows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// Uses the same convention: affected rows, 0 if none matched, -1 on failure.
			rows = -1;
		}
		return rows;
	}
	#endregion
}
}
