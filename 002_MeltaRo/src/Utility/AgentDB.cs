/*
 * Manages the Agent table, which forms a tree of agents: each row points to its parent through
 * ParentAgent, which holds the parent's AgentID. AgentIdentify 1 marks a top-level agent, values
 * above 1 mark subordinates, and most listings keep only rows with Status 1. AgentDetails carries
 * one row out of GetAgentDetails, and the add and update methods take the same columns as
 * arguments. Besides insert, update, delete and status changes, the class answers lookups by
 * member, name or agent number, and lists top agents and a parent's subordinates with an optional
 * column search. GetExcelAgent builds a report table that pulls order and member totals from
 * OrderDB and MemberDB for the active children of each active top agent. Each call runs its own
 * query through MeltaRoDB, and nothing is cached.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 机构 实体类
	/// </summary>
	public class AgentDetails
	{
		public int AgentID;
		public int MemberID;
		public string MemberName;
		public string AgentNo;
		/// <summary>
		/// The AgentID of this agent's parent. Children are found by matching this column.
		/// </summary>
		public int ParentAgent;
		/// <summary>
		/// 1 marks a top-level agent. Subordinate queries require a value above 1, and
		/// GetAgentNoCount looks only at 2.
		/// </summary>
		public int AgentIdentify;
		public string Address;
		public string PhoneNumber;
		public string Email;
		public string QQ;
		public string MSN;
		public string Remark;
		/// <summary>
		/// Set by AddAgent and ChangeAgentStatus; UpdateAgent leaves it alone. Queries for active
		/// agents filter on 1.
		/// </summary>
		public int Status;
		public string Url;
	}

	
/// <summary>
///机构信息管理数据类
/// </summary>
public class AgentDB
{	
	#region 自定义方法

	 /// <summary>
	 /// 此代销是否还存在下级代销
	 /// </summary>
	 /// <param name="agentID"></param>
	 /// <returns></returns>
	public bool IsExistSubordinate(int agentID)
	{
		int totalCount = 0;
		// Counts children of every status and level.
		string sqlText = "Select Count(*) From Agent Where ParentAgent = " + agentID;
		try
		{
			totalCount = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,System.Data.CommandType.Text,sqlText).ToString());
		}
		catch{}
		// Any failure leaves the count at 0, so the answer is false.
		return totalCount > 0;
	}

	/// <summary>
	/// 获得全部机构记录
	/// </summary>
	/// <returns>机构记录</returns>
	public SqlDataReader GetAgents()
	{
		// Sorted by level first, then by ID. The caller must close the reader.
		string sqlText = "SELECT * FROM Agent ORDER BY AgentIdentify,AgentID";
		return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
	}

	/// <summary>
	/// 获得指定的机构记录
	/// </summary>
	/// <param name="agentID">机构ID</param>
	/// <returns>机构明细</returns>
	public AgentDetails GetAgentDetails(int agentID)
	{
        // The ordinals below follow this list. Every string column must be non-NULL for GetString.
        string sqlText = "SELECT AgentID,MemberID,MemberName,AgentNo,ParentAgent,AgentIdentify,Address,PhoneNumber,Email,QQ,MSN,Remark,Status,Url FROM Agent WHERE	AgentID = " + agentID;
		SqlDataReader myDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
        AgentDetails myAgentDetails = new AgentDetails();
        // With no match, the new object is returned with default fields, so an AgentID of 0 means
        // not found.
        if (myDataReader.HasRows)
        {
            myDataReader.Read();
            myAgentDetails.AgentID = agentID;
            myAgentDetails.MemberID = myDataReader.GetInt32(1);
            myAgentDetails.MemberName = myDataReader.GetString(2);
            myAgentDetails.AgentNo = myDataReader.GetString(3);
            myAgentDetails.ParentAgent = myDataReader.GetInt32(4);
            myAgentDetails.AgentIdentify = myDataReader.GetInt32(5);
            myAgentDetails.Address = myDataReader.GetString(6);
            myAgentDetails.PhoneNumber = myDataReader.GetString(7);
            myAgentDetails.Email = myDataReader.GetString(8);
            myAgentDetails.QQ = myDataReader.GetString(9);
            myAgentDetails.MSN = myDataReader.GetString(10);
            myAgentDetails.Remark = myDataReader.GetString(11);
            myAgentDetails.Status = myDataReader.GetInt32(12);
            myAgentDetails.Url = myDataReader.GetString(13);
        }
        myDataReader.Close();
		return myAgentDetails;
	}

	/// <summary>
	/// 新增机构
	/// </summary>
	/// <param name="memberID">会员ID</param>
	/// <param name="memberName">会员姓名</param>
	/// <param name="agentNo">代销员代码</param>
	/// <param name="parentAgent">上级代销员</param>
	/// <param name="agentIdentify">代销员身份[顶线代销员/第二层次代销员/第三层次代销员]</param>
	/// <param name="address">联系地址</param>
	/// <param name="phoneNumber">电话号码</param>
	/// <param name="email">电子邮件</param>
	/// <param name="qQ">QQ号码</param>
	/// <param name="mSN">MSN号码</param>
	/// <param name="remark">备注</param>
	/// <param name="status">处理状态[0-未处理/1-已处理]</param>
	/// <param name="url">网站链接</param>
	/// <returns>机构ID</returns>
	public int AddAgent(int memberID,string memberName,string agentNo,int parentAgent,int agentIdentify,string address,string phoneNumber,string email,string qQ,string mSN,string remark,int status,string url)
	{
		string sqlText = "SELECT Max(AgentID) + 1 FROM Agent";
		string tempID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
		// The next ID is one past the maximum (41 gives 42), or 1 when the scalar text is empty.
		// Errors here reach the caller.
		int agentID = int.Parse(tempID == "" ? "1":tempID.ToString());
		// The SQL is built outside the try, so a null string argument throws here and reaches the
		// caller instead of giving -1.
		sqlText = "INSERT INTO Agent (AgentID,MemberID,MemberName,AgentNo,ParentAgent,AgentIdentify,Address,PhoneNumber,Email,QQ,MSN,Remark,Status,Url) VALUES (" + agentID + "," + memberID + ",'" + memberName.Replace("'","''") + "','" + agentNo.Replace("'","''") + "'," + parentAgent + "," + agentIdentify + ",'" 
			+ address.Replace("'","''") + "','" + phoneNumber.Replace("'","''") + "','" + email.Replace("'","''") + "','" + qQ.Replace("'","''") + "','" + mSN.Replace("'","''") + "','" + remark.Replace("'","''") + "'," + status + ",'" + url.Replace("'","''") + "')";
		try
		{
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// -1 is returned only when the insert itself fails.
			agentID = -1;
		}
		return agentID;
	}

	/// <summary>
	/// 更新机构
	/// </summary>
	/// <param name="agentID">机构ID</param>
	/// <param name="agentNo">代销员代码</param>
	/// <param name="parentAgent">上级代销员</param>
	/// <param name="agentIdentify">代销员身份[顶线代销员/第二层次代销员/第三层次代销员]</param>
	/// <param name="address">联系地址</param>
	/// <param name="phoneNumber">电话号码</param>
	/// <param name="email">电子邮件</param>
	/// <param name="qQ">QQ号码</param>
	/// <param name="mSN">MSN号码</param>
	/// <param name="remark">备注</param>
	/// <returns></returns>
	public int UpdateAgent(int agentID,string agentNo,int parentAgent,int agentIdentify,string address,string phoneNumber,string email,string qQ,string mSN,string remark,string url)
	{
		// MemberID, MemberName and Status are left unchanged; Status is changed through
		// ChangeAgentStatus. A null string argument throws before the try.
		string sqlText = "UPDATE Agent SET AgentNo = '" + agentNo.Replace("'","''") + "'" + 
		",ParentAgent = " + parentAgent + 
		",AgentIdentify = " + agentIdentify + 
		",Address = '" + address.Replace("'","''") + "'" + 
		",PhoneNumber = '" + phoneNumber.Replace("'","''") + "'" + 
		",Email = '" + email.Replace("'","''") + "'" + 
		",QQ = '" + qQ.Replace("'","''") + "'" + 
		",MSN = '" + mSN.Replace("'","''") + "'" + 
		",Remark = '" + remark.Replace("'","''") + "'" + 
        ",Url = '" + url.Replace("'", "''") + "'" +  
		" WHERE AgentID = " + agentID;
		
		int rows=0;
		try
		{
			rows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			// The result is the affected row count: 0 for an unknown ID, -1 on failure.
			rows = -1;
		}
		return rows;
	}
    
	/// <summary>
	/// 删除机构
	/// </summary>
	/// <param name="agentID">机构ID</param>
	/// <returns>影响行数</returns>
	public int DeleteAgent(int agentID)
	{
		// Child agents are not touched; callers can check IsExistSubordinate first.
		string sqlText = "DELETE FROM Agent WHERE AgentID = " + agentID;
		int rows=0;
		try
		{
			rows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		catch
		{
			rows = -1;
		}
		return rows;
	}
	/// <summary>
	/// 获得要导出的代销员业绩表
	/// </summary>
	/// <param name="dateFrom">起始日期</param>
	/// <param name="dateTo">截止日期</param>
	/// <returns></returns>
	public DataTable GetExcelAgent(string dateFrom,string dateTo)
	{
		// For each active top-level agent, the table gets three kinds of rows in order: a
		// separator of asterisks with ID 0, one row per active child, and a closing summary row
		// for the top agent.
		OrderDB orderDB = new OrderDB();
		MemberDB memberDB = new MemberDB();

		DataTable agentTable = new DataTable();
		agentTable.Columns.Add(new DataColumn("AgentID",typeof(int)));
		agentTable.Columns.Add(new DataColumn("MemberName",typeof(string)));
		agentTable.Columns.Add(new DataColumn("AgentIdentify",typeof(string)));
		agentTable.Columns.Add(new DataColumn("TotalOrdersSum",typeof(string)));
		agentTable.Columns.Add(new DataColumn("TotalMoney",typeof(string)));
		agentTable.Columns.Add(new DataColumn("TotalMemberSum",typeof(string)));

		// The outer loop runs over active top-level agents in ID order.
		string sqlText = "SELECT AgentID,MemberName,AgentIdentify,MemberID,AgentNo FROM Agent WHERE Status = 1 And AgentIdentify = 1 Order by AgentID";
		SqlDataReader myDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		while(myDataReader.Read())
		{
			DataRow dataRow = agentTable.NewRow();
			dataRow[0] = 0;
			dataRow[1] = "********";
			dataRow[2] = "********";
			dataRow[3] = "********";
			dataRow[4] = "********";
			dataRow[5] = "********";
			agentTable.Rows.Add(dataRow);

			// Children are chosen by ParentAgent and Status only, whatever their level. This
			// reader opens while the outer one is still being read.
			sqlText = "SELECT AgentID,MemberName,AgentIdentify,MemberID,AgentNo FROM Agent WHERE Status = 1 And ParentAgent = " + myDataReader.GetInt32(0);
			SqlDataReader myDataReader2 = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
			while(myDataReader2.Read())
			{
				dataRow = agentTable.NewRow();
				dataRow[0] = myDataReader2.GetInt32(0);
				dataRow[1] = myDataReader2.GetString(1);
				dataRow[2] = myDataReader2.GetInt32(2).ToString();
				// The order count and paid total are looked up by the child's AgentNo, and the day
				// strings are widened to cover whole days: dateFrom D and dateTo E become "D
				// 00:00:00" through "E 23:59:59". The member count ignores the dates.
				dataRow[3] = orderDB.GetTotalOrdersSum(myDataReader2.GetString(4),dateFrom + " 00:00:00",dateTo + " 23:59:59");
				dataRow[4] = orderDB.GetTotalMoney(myDataReader2.GetString(4),dateFrom + " 00:00:00",dateTo + " 23:59:59");
				dataRow[5] = memberDB.GetTotalMemberSum(myDataReader2.GetString(4));
                agentTable.Rows.Add(dataRow);
			}
			myDataReader2.Close();
			// The summary row labels its text cells. Its subordinate order figures are looked up
			// by the top agent's MemberID, and its count comes from GetTotalSubAgent, which counts
			// only active children with AgentIdentify above 1.
			dataRow = agentTable.NewRow();
			dataRow[0] = myDataReader.GetInt32(0);
			dataRow[1] = myDataReader.GetString(1) + "(下级总计)";
			dataRow[2] = myDataReader.GetInt32(2).ToString();
			dataRow[3] = "下级订单总数:" + orderDB.GetSubTotalOrdersSum(myDataReader.GetInt32(3),dateFrom + " 00:00:00",dateTo + " 23:59:59");
			dataRow[4] = "下级已付款订单总额:" + orderDB.GetSubTotalMoney(myDataReader.GetInt32(3),dateFrom + " 00:00:00",dateTo + " 23:59:59");
			dataRow[5] = "下级代销员总数:" + GetTotalSubAgent(myDataReader.GetInt32(0).ToString());
			agentTable.Rows.Add(dataRow);
		}
		myDataReader.Close();
		return agentTable;
	}

	/// <summary>
	/// 获得可供选择的顶级代销员
	/// </summary>
	/// <returns></returns>
	public DataTable GetTopAgent(int agentID)
	{
		// Lists active top-level agents, leaving out the given ID.
		string sqlText = "Select AgentID,MemberName From Agent Where AgentIdentify = 1 And Status = 1 And AgentID <> " + agentID + " Order By AgentID";
		DataSet myDataSet = new DataSet();
		myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		return myDataSet.Tables[0];
	}

	/// <summary>
	/// 获得可供选择的顶级代销员(带搜索)
	/// </summary>
	/// <returns></returns>
	public DataTable GetAllTopAgent(string keyword,string key)
	{
		string sqlText = "Select * From Agent Where AgentIdentify = 1";
		// A key of "0" means no search. Otherwise key names a column, which is wrapped in brackets
		// with "]" doubled, and keyword is bound and matched as a substring. For example, key
		// MemberName gives "and [MemberName] like '%' + @Keyword + '%'". Rows of every status are
		// included.
		if(key != "0")
			sqlText = sqlText + " and [" + key.Replace("]","]]") + "] like '%' + @Keyword + '%'";
		sqlText = sqlText + " Order By AgentID";
		DataSet myDataSet = new DataSet();
		myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@Keyword",keyword ?? ""));
		return myDataSet.Tables[0];
	}
	/// <summary>
	/// 判断当前用户是否已经有代销身份
	/// </summary>
	/// <param name="memberName"></param>
	/// <returns></returns>
	public int GetMemberByName(string memberName)
	{
		string sqlText = "Select Count(*) From Agent Where MemberName = @MemberName";
		// Returns the raw count, so 0 means the name has no agent record.
		return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@MemberName",memberName ?? "")).ToString());
	}

	/// <summary>
	/// 获得代销员编号是否存在
	/// </summary>
	/// <param name="agentNo"></param>
	/// <returns></returns>
	public int GetAgentNoCount(string agentNo)
	{
		// Only active level-2 agents are counted.
		string sqlText = "Select Count(*) From Agent Where AgentNo = @AgentNo And Status = 1 And AgentIdentify = 2";
		return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@AgentNo",agentNo ?? "")).ToString());
	}

	/// <summary>
	/// 根据会员ID获得代销员编号
	/// </summary>
	/// <param name="memberID"></param>
	/// <returns></returns>
	public string GetAgentNoByMemberID(int memberID)
	{
		string agentNo = "";
		string sqlText = "Select AgentNo From Agent Where MemberID = " + memberID;
		// The same query runs twice, once to test for null and once to read the value. With no
		// row, the result stays "".
		if(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText) != null)
			agentNo = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
		return agentNo;
	}
	
	/// <summary>
	/// 更改申请状态
	/// </summary>
	/// <param name="agentID">机构ID</param>
	/// <param name="agentStatus">状态</param>
	public void ChangeAgentStatus(int agentID,int agentStatus)
	{
		// The status is written as given, with no check and no result.
		string sqlText = "UPDATE Agent SET Status = " + agentStatus + " WHERE AgentID = " + agentID;
		MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
	}

	/// <summary>
	/// 获得上级代销员用户名
	/// </summary>
	/// <param name="parentAgent">上级代销员ID</param>
	/// <returns></returns>
	public string GetParentMemberName(string parentAgent)
	{
		string memberName = "";
		string sqlText = "Select MemberName From Agent Where AgentID = @ParentAgent";
		// The string is bound as a parameter and compared with AgentID. With no row, the result is
		// "".
		object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@ParentAgent",parentAgent ?? ""));
		if(result != null)
			memberName = result.ToString();
		return memberName;
	}

	/// <summary>
	/// 获得指定代销员的下级代销员
	/// </summary>
	/// <param name="agentID"></param>
	/// <returns></returns>
	public DataTable GetSubAgentTable(string agentID,string keyword,string key)
	{
		// Includes every status. The search works as in GetAllTopAgent.
		string sqlText = "SELECT * FROM Agent where ParentAgent=@ParentAgent And AgentIdentify > 1 ";
		if(key != "0")
			sqlText = sqlText + " and [" + key.Replace("]","]]") + "] like '%' + @Keyword + '%'";
		sqlText = sqlText + " ORDER BY AgentID DESC";
		DataSet myDataSet = new DataSet();
		myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@ParentAgent",agentID ?? ""),new SqlParameter("@Keyword",keyword ?? ""));
		return myDataSet.Tables[0];
	}

	/// <summary>
	/// 获得指定代销员的下级代销员
	/// </summary>
	/// <param name="agentID"></param>
	/// <returns></returns>
	public DataTable GetSubAgentTable(string agentID)
	{
		// Active subordinates only, with no search.
		string sqlText = "SELECT * FROM Agent where ParentAgent=@ParentAgent And AgentIdentify > 1 And Status = 1 ORDER BY AgentID DESC";
		DataSet myDataSet = new DataSet();
		myDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@ParentAgent",agentID ?? ""));
		return myDataSet.Tables[0];
	}

	/// <summary>
	/// 获得指定代销员的下级代销员人数
	/// </summary>
	/// <param name="agentID"></param>
	/// <returns></returns>
	public string GetTotalSubAgent(string agentID)
	{
		string totalCount = "0";
		string sqlText = "SELECT Count(*) FROM Agent where ParentAgent=@ParentAgent And AgentIdentify > 1 And Status = 1";
		try
		{
			// The count is returned as text. Any failure leaves "0".
			totalCount = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText,new SqlParameter("@ParentAgent",agentID ?? "")).ToString();
		}
		catch{}
		return totalCount;
	}

	/// <summary>
	/// 获得指定会员的代销员身份
	/// </summary>
	/// <param name="memberID"></param>
	/// <returns></returns>
	public string GetAgentValues(int memberID,string args)
	{
		string agentReturnValues = "";
		// args names the column to read for this member, wrapped in brackets with "]" doubled;
		// "AgentIdentify", for example, returns that level as text. Like GetAgentNoByMemberID, the
		// query runs twice and gives "" when no row exists.
		string sqlText = "Select [" + args.Replace("]","]]") + "] From Agent Where MemberID = " + memberID;
		if(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText) != null)
			agentReturnValues = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
		return agentReturnValues;
	}
	#endregion
}
}
