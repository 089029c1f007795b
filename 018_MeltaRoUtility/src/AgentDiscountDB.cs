/*
 * Reads and writes AgentDiscount rows, each an ID with two decimals AgentDis and AgentLower,
 * through SQL text built by concatenation and run by MeltaRoDB. Inserts take
 * Max(AgentDiscountID)+1 as the new key, and insert, update and delete report any exception as -1.
 * GetAgentDiscountVulues returns one column as a string, but only for the three known column
 * names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 代理商折扣信息
	/// </summary>
    public class AgentDiscountDetails
	{
		public int AgentDiscountID;
		public decimal AgentDis;
		public decimal AgentLower;
	}
	public class AgentDiscountDB
	{
		/// <summary>
		/// 获取代理商折扣信息
		/// </summary>
		/// <returns>代理商折扣信息</returns>
		public SqlDataReader GetAgentDiscounts(int agentDiscountID)
		{
			// Returns an open reader for the caller to close.
			string sqlText = "SELECT * FROM AgentDiscount Where AgentDiscountID = " + agentDiscountID + " ORDER BY AgentDiscountID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}

		/// <summary>
		/// 根据ID获取代理商折扣信息详细
		/// </summary>
		/// <returns>代理商折扣信息详细</returns>
		public AgentDiscountDetails GetAgentDiscountDetails(int agentDiscountID)
		{
			string sqlText = "SELECT AgentDiscountID,AgentDis,AgentLower " +
				"FROM AgentDiscount WHERE	AgentDiscountID = " + agentDiscountID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText); 
			AgentDiscountDetails adDetails = new AgentDiscountDetails();
			// With no row the defaults remain: ID 0 and both decimals 0.
			if(reader.HasRows)
			{
				reader.Read();
				adDetails.AgentDiscountID = agentDiscountID;
				adDetails.AgentDis = reader.GetDecimal(1);
				adDetails.AgentLower = reader.GetDecimal(2);
			}
			reader.Close();
			return adDetails;
		}

		/// <summary>
		/// 添加代理商折扣信息
		/// </summary>
		/// <returns>代理商折扣信息</returns>
		public int AddAgentDiscount(decimal agentDis,decimal agentLower)
		{
			string sqlText = "SELECT Max(AgentDiscountID) + 1 FROM AgentDiscount";
			// On an empty table MAX gives NULL, whose DBNull text is empty, so the key starts at
			// 1.
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
			int id = int.Parse( (temp=="")?"1":temp.ToString());
			// The decimals are written as their ToString text, which follows the current thread
			// culture.
			sqlText = "INSERT INTO AgentDiscount (AgentDiscountID,AgentDis,AgentLower) VALUES (" +
				id + "," +
				agentDis + "," +
				agentLower + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
			}
			catch
			{
				id =-1;
			}
			return id;
		}

		/// <summary>
		/// 修改代理商折扣信息
		/// </summary>
		/// <returns>代理商折扣信息</returns>
		public int UpdateAgentDiscount(int agentDiscountID,decimal agentDis,decimal agentLower)
		{
			// Returns the rows affected, 0 when no row has the ID, or -1 if the statement throws.
			string sqlText = "UPDATE AgentDiscount SET	AgentDis = " + agentDis + ",AgentLower = " + agentLower + 
				" WHERE AgentDiscountID = " + agentDiscountID;
			int retVal =0;
			try
			{
				retVal=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);				
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}
		/// <summary>
		/// 删除代理商折扣
		/// </summary>
		/// <param name="agentDiscountID">代理商折扣ID</param>
		public int DeleteAgentDiscount(int agentDiscountID)
		{
			string sqlText = "DELETE FROM AgentDiscount WHERE AgentDiscountID = " + agentDiscountID;
			int retVal = 0;
			try
			{
				retVal=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);				
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}
		/// <summary>
		/// 获得某个属性
		/// </summary>
		public string GetAgentDiscountVulues(int agentDiscountID, string args)
		{
			string value = "";
			// The trimmed, lower-cased args is checked against the three column names; null or any
			// other name returns an empty string without querying, while " AgentDis " passes and
			// reads that column.
			string column = (args ?? "").Trim().ToLower();
			if(column != "agentdiscountid" && column != "agentdis" && column != "agentlower")
			{
				return value;
			}
			string sqlText="Select "+args.Trim()+" From AgentDiscount Where AgentDiscountID = "+agentDiscountID;
			// The query runs twice, once to test for a row and once to read it; no row gives null
			// and so an empty result, and a NULL value gives DBNull, whose text is also empty.
			if(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlText) != null)
			{
				value=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlText).ToString();
			}
			return value;
		}
	}
}
