/*
 * Maintains the NewNumber table, a list of number strings keyed by NewNumberID, through MeltaRoDB.
 * A new ID is the current maximum plus one, read by a separate query before the insert. Lookups go
 * by ID, except IsNewNumberExist, which matches on the number text through a SQL parameter.
 * GetNewNumberValues reads any single column by name, bracketed by QuoteColumn, and GetNewNumbers
 * hands its open reader to the caller to close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Drawing.Imaging;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 新奇号码数据访问类
	/// </summary>
	public class NewNumberDB
	{	
		/// <summary>
		/// 查询新奇号码列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewNumbers()
		{	
			string strSQL;
	
			strSQL="SELECT * FROM NewNumber ORDER BY NewNumberID";
	
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			return reader;
		}

		/// <summary>
		/// 得到新奇号码详细信息
		/// </summary>
		/// <param name="newNumberID">新奇号码ID</param>
		/// <returns>新奇号码明细</returns>
		public NewNumberDetails GetNewNumberDetails(int newNumberID)
		{
			string strSQL;
	
			strSQL="SELECT NewNumberID,NewNumber FROM NewNumber WHERE NewNumberID = " +  newNumberID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			
			NewNumberDetails newNumberDetails = new NewNumberDetails();
			// With no row, the returned object has NewNumberID 0 and NewNumber null.
			if(reader.HasRows)
			{
				reader.Read();

				newNumberDetails.NewNumberID    =     newNumberID;
				newNumberDetails.NewNumber    = reader.GetString(1);
			}
			reader.Close();
			return newNumberDetails;
		}

		/// <summary>
		/// 增加一条新奇号码
		/// </summary>
		/// <param name="newNumber">新奇号码</param>
		/// <returns>返回新奇号码ID，-1 = 新奇号码操作失败</returns>
		public int AddNewNumber(string newNumber)
		{
			// MAX over an empty table is NULL, which ExecuteScalar returns as DBNull; its ToString
			// is empty, so the ID falls back to 1. With highest ID 7 the query returns 8. This
			// query runs outside the try, so a failure here throws instead of returning -1.
			string query = "SELECT Max(NewNumberID) + 1 FROM NewNumber"; 
			string strNewNumberID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query).ToString();
			
			int newNumberID = int.Parse(strNewNumberID == ""? "1":strNewNumberID.ToString());

			string strSQL;
	
			try 
			{
				// Only the insert is inside the try; -1 reports its failure, including a null
				// newNumber.
				strSQL="INSERT INTO NewNumber (" + 
						 "NewNumberID," + 
						 "NewNumber) VALUES (" + 
						 newNumberID + ",'" +  
						 newNumber.Replace("'","''") + "')";
				 MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				newNumberID = -1;
			}
			return newNumberID;
		}

		/// <summary>
		/// 更新一条新奇号码
		/// </summary>
		/// <param name="newNumberID">新奇号码ID</param>
		/// <param name="newNumber">新奇号码</param>
		/// <returns></returns>
		public int UpdateNewNumber(int newNumberID, string newNumber)
		{
			string strSQL;
	
			// A null newNumber throws here, outside the try, instead of returning -1.
			strSQL="UPDATE NewNumber SET" +
					 "\tNewNumber = '"  + newNumber.Replace("'","''") + 
					"' WHERE NewNumberID = " + newNumberID;
			
			int returnvalue = 0;
			try
			{
				returnvalue =MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}

			return returnvalue;
		}

		/// <summary>
		/// 删除新奇号码
		/// </summary>
		/// <param name="newNumberID">新奇号码ID</param>
		/// <returns></returns>
		public int DeleteNewNumber(int newNumberID)
		{
			string strSQL;
			strSQL="DELETE FROM NewNumber WHERE NewNumberID = " + newNumberID;
			
			int returnvalue = 0;
			try
			{
				returnvalue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}
			return returnvalue;

		}

		/// <summary>
		/// 新奇号码是否存在
		/// </summary>
		/// <returns></returns>
		public bool IsNewNumberExist(string newNumber)
		{
			string query = "SELECT Count(NewNumber) FROM NewNumber where NewNumber = @NewNumber"; 
			// A null argument is sent as an empty string, so the query then counts rows whose
			// NewNumber is empty.
			SqlParameter[] parms = { new SqlParameter("@NewNumber", newNumber == null ? "" : newNumber) };
			string _NewNumber = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query, parms).ToString();
			// The result is true only for a count of exactly one: 0 gives false, and so do 2 or
			// more duplicates.
			return _NewNumber == "1" ? true : false;
		}

		/// <summary>
		/// 得到新奇号码的值
		/// </summary>
		/// <returns></returns>
		public string GetNewNumberValues(int newNumberID, string args)
		{
			string args_value = "";
			// args names a column, so "NewNumber" becomes [NewNumber]. ExecuteScalar gives null
			// when no row matches, which leaves the empty string, and a NULL column value also
			// prints as empty.
			string query = "SELECT "+QuoteColumn(args)+" FROM NewNumber where NewNumberID = "+newNumberID; 
			object temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query);
			if(temp != null)
			{		
				args_value = temp.ToString();
			}
			return args_value;
		}

		/// <summary>
		/// The name is wrapped in brackets with every ] doubled, so "a]b" becomes [a]]b] and stays
		/// one identifier; null gives [].
		/// </summary>
		private static string QuoteColumn(string name)
		{
			return "[" + (name == null ? "" : name.Trim()).Replace("]", "]]") + "]";
		}
	} // end of NewNumberDB
} // end of namespace MeltaRo.Utility
