/*
 * Reads and writes Subscriptions rows (ID, name and description) through the MeltaRoDB helpers,
 * filling a SubscriptionsDetails object for single-row reads. The full list is offered both as a
 * DataTable and as an open SqlDataReader, each sorted by SubscriptionsID. Inserts use the current
 * maximum SubscriptionsID plus one as the new key. Insert, update and delete return -1 when the
 * helper throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility 
{
	public class SubscriptionsDB
	{
		/// <summary>
		/// 返回订阅信息列表
		/// </summary>		
		public DataTable GetSubscriptions()
		{
			// Returns every row at once in a DataTable; GetSubscriptionss below runs the same
			// query.
			string strSql="SELECT * FROM Subscriptions ORDER BY SubscriptionsID";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 返回订阅信息列表
		/// </summary>		
		public SqlDataReader GetSubscriptionss()
		{
			// This variant returns the reader still open, so the caller must close it.
			string strSql="SELECT * FROM Subscriptions ORDER BY SubscriptionsID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 返回一个订阅信息实体
		/// </summary>
		/// <param name="subscriptionsID">订阅ID</param>
		/// <returns>订阅信息实体</returns>
		public SubscriptionsDetails GetSubscriptionsDetails(int subscriptionsID)
		{
			string strSql="SELECT SubscriptionsID,SubscriptionsName,Description FROM Subscriptions WHERE SubscriptionsID = " + subscriptionsID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			SubscriptionsDetails subscriptionsDetails = new SubscriptionsDetails();
			// No matching row leaves the returned object with its defaults: ID 0 and null strings.
			if(reader.HasRows)
			{
				reader.Read();				
				// The ID comes from the argument; name and description are read by position in the
				// SELECT list order.
				subscriptionsDetails.SubscriptionsID = subscriptionsID;
				subscriptionsDetails.SubscriptionsName = reader.GetString(1);
				subscriptionsDetails.Description = reader.GetString(2);
			}
			reader.Close();
			return subscriptionsDetails;
		}

		/// <summary>
		/// 添加一个订阅
		/// </summary>
		/// <param name="subscriptionsName">订阅名称</param>
		/// <param name="description">订阅简介</param>
		/// <returns>返回执行结果</returns>
		public int AddSubscriptions(string subscriptionsName,string description)
		{			
			// With an empty table MAX is NULL, DBNull's ToString is "", and the first ID becomes
			// 1; a maximum of 12 gives 13.
			string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(SubscriptionsID) + 1 FROM Subscriptions").ToString();
			int subscriptionsID = int.Parse(strSql == ""?"1":strSql.ToString());

			// Name and description have their single quotes doubled before being placed in the SQL
			// literals.
			strSql = "INSERT INTO Subscriptions (SubscriptionsID,SubscriptionsName,Description) VALUES (" + subscriptionsID + ",'" + subscriptionsName.Replace("'","''") + "','" + description.Replace("'","''") + "')";		
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				subscriptionsID = -1;
			}		
			return subscriptionsID;
		}
		/// <summary>
		/// 更新一个订阅
		/// </summary>
		/// <param name="subscriptionsID">订阅ID</param>
		/// <param name="subscriptionsName">订阅名称</param>
		/// <param name="description">订阅简介</param>
		/// <returns>返回执行结果</returns>
		public int UpdateSubscriptions(int subscriptionsID,string subscriptionsName,string description)
		{			
			int result = 0;						
			// Returns the affected-row count, 0 for an unknown ID, or -1 on an exception.
			string strSql = "UPDATE Subscriptions Set SubscriptionsName = '" + subscriptionsName.Replace("'","''") + "',Description = '" + description.Replace("'","''") + "' Where SubscriptionsID = " + subscriptionsID;		
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}		
			return result;
		}

		
		/// <summary>
		/// 删除一个订阅
		/// </summary>
		/// <param name="subscriptionsID">订阅ID</param>
		/// <returns></returns>
		public int DeleteSubscriptions(int subscriptionsID)
		{
			int result = 0;					
			// Returns the number of rows deleted or -1 if the helper throws.
			string strSql = "DELETE FROM Subscriptions Where SubscriptionsID = " + subscriptionsID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}			
			return result;
		}		

	}
}
