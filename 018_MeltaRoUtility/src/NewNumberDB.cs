/*
 * Reads and writes NewNumber rows, each a number string with a DateFrom to DateTo range, through
 * the MeltaRoDB helpers, with NewNumberDetails carrying one row. Lookups by ID splice the integer
 * into the SQL text. Lookups and existence checks by number string pass it as a @NewNumber
 * parameter, turning null into an empty string. Inserts take the current maximum NewNumberID plus
 * one as the key, and writes report -1 when the helper throws. GetNewNumbers returns an open
 * SqlDataReader and leaves closing it to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 竞拍类别信息实体
	/// </summary>
	public class NewNumberDetails
	{
		public int NewNumberID;
		public string NewNumber;
		public DateTime DateFrom;
		public DateTime DateTo;
	}
	public class NewNumberDB
	{		
		/// <summary>
		/// 返回竞拍类别信息列表
		/// </summary>
		public SqlDataReader GetNewNumbers()
		{
			// The reader is returned still open; with SELECT *, its column order follows the table
			// definition.
			string strSql="SELECT * FROM NewNumber ORDER BY NewNumberID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}
		/// <summary>
		/// 返回一个竞拍类别信息实体
		/// </summary>
		/// <param name="newNumberID">竞拍类别ID</param>
		/// <returns>竞拍类别信息实体</returns>
		public NewNumberDetails GetNewNumberDetails(int newNumberID)
		{
			string strSql="SELECT NewNumberID,NewNumber,DateFrom,DateTo FROM NewNumber WHERE NewNumberID = " + newNumberID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			NewNumberDetails newNumberDetails = new NewNumberDetails();
			// No matching row leaves NewNumberID 0, a null NewNumber and DateTime.MinValue dates.
			if(reader.HasRows)
			{
				reader.Read();				
				newNumberDetails.NewNumberID = newNumberID;
				newNumberDetails.NewNumber = reader.GetString(1);
				newNumberDetails.DateFrom = reader.GetDateTime(2);
				newNumberDetails.DateTo = reader.GetDateTime(3);
			}
			reader.Close();
			return newNumberDetails;
		}

		/// <summary>
		/// 返回一个竞拍类别信息实体
		/// </summary>
		/// <param name="NewNumber">竞拍类别号码</param>
		/// <returns>竞拍类别信息实体</returns>
		public NewNumberDetails GetNewNumberDetails(string NewNumber)
		{
			string strSql="SELECT NewNumberID,NewNumber,DateFrom,DateTo FROM NewNumber WHERE NewNumber = @NewNumber";
			// null is swapped for an empty string so the parameter always carries a value.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,new SqlParameter("@NewNumber",NewNumber == null ? "" : NewNumber));
			NewNumberDetails newNumberDetails = new NewNumberDetails();
			if(reader.HasRows)
			{
				reader.Read();				
				// Unlike the ID overload, the ID here is read from the row, since only the number
				// string is known.
				newNumberDetails.NewNumberID = reader.GetInt32(0);
				newNumberDetails.NewNumber = reader.GetString(1);
				newNumberDetails.DateFrom = reader.GetDateTime(2);
				newNumberDetails.DateTo = reader.GetDateTime(3);
			}
			reader.Close();
			return newNumberDetails;
		}

		/// <summary>
		/// 添加一个竞拍类别 
		/// </summary>
		/// <param name="newNumber">竞拍类别名称</param>
		/// <returns>返回执行结果</returns>
		public int AddNewNumber(string newNumber,DateTime dateFrom,DateTime dateTo)
		{			
			// An empty table gives MAX = NULL, whose DBNull ToString is "", so the first ID is 1;
			// with a maximum of 7 the new ID is 8.
			string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(NewNumberID) + 1 FROM NewNumber").ToString();
			int newNumberID = int.Parse(strSql == ""?"1":strSql.ToString());

			// The number string has its quotes doubled, and both dates are written in the "s"
			// pattern (yyyy-MM-ddTHH:mm:ss).
			strSql = "INSERT INTO NewNumber (NewNumberID,NewNumber,DateFrom,DateTo) VALUES (" + newNumberID + ",'" + newNumber.Replace("'","''") + "','" + dateFrom.ToString("s") + "','" + dateTo.ToString("s") + "')";		
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				newNumberID = -1;
			}		
			// The caller gets the new ID, or -1 if the insert threw.
			return newNumberID;
		}

		/// <summary>
		/// 更新一个竞拍类别
		/// </summary>
		/// <param name="newNumberID">竞拍类别ID</param>
		/// <param name="newNumber">竞拍类别号码</param>
		/// <returns>返回执行结果</returns>
		public int UpdateNewNumber(int newNumberID,string newNumber,DateTime dateFrom,DateTime dateTo)
		{			
			int result = 0;						
			// Returns the affected-row count, which is 0 when newNumberID matches no row, or -1 on
			// an exception.
			string strSql = "UPDATE NewNumber Set NewNumber = '" + newNumber.Replace("'","''") + "',DateFrom = '" + dateFrom.ToString("s") + "',DateTo = '" + dateTo.ToString("s") + "' Where NewNumberID = " + newNumberID;		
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
		/// 删除一个竞拍类别
		/// </summary>
		/// <param name="newNumberID">竞拍类别ID</param>
		/// <returns></returns>
		public int DeleteNewNumber(int newNumberID)
		{
			string strSql = "DELETE FROM NewNumber WHERE NewNumberID = " + newNumberID;
			int result = 0;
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
		/// 判断一个竞拍类别是否已经存在 
		/// </summary>
		/// <param name="newNumber">竞拍类别名称</param>
		/// <returns>是否存在</returns>
		public bool IsNewNumberExist(string newNumber)	
		{
			string strSql = "SELECT Count(NewNumber) FROM NewNumber where NewNumber = @NewNumber";			
			string  strTemp= MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,new SqlParameter("@NewNumber",newNumber == null ? "" : newNumber)).ToString();
			// Only a count of exactly 1 gives true, so a value stored twice (count 2) reports
			// false.
			return (strTemp == "1"?true:false);
		}
		
		/// <summary>
		/// 获取竞拍类别某个数据库字段的值
		/// </summary>
		/// <param name="newNumberID">竞拍类别ID</param>
		/// <param name="args">需获取的数据库字段</param>
		/// <returns>该字段的值</returns>
		public string GetNewNumberValues(int newNumberID,string args)
		{
			string result = ""; 			
			// args may hold word characters, brackets, commas and dots, such as "NewNumber" or
			// "NewNumber,DateTo"; anything else, or null, returns "" without querying.
			if(args == null || !Regex.IsMatch(args, @"^[\w\[\],\.]+$"))
			{
				return result;
			}
			string strSql = "SELECT "+ args + " FROM NewNumber where NewNumberID = " + newNumberID;
			object otmp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			// A null result leaves the empty string; a value that arrives as DBNull also converts
			// to "".
			if(otmp != null)
			{
				result = otmp.ToString();
			}				
			return result;
		}	
	}
}
