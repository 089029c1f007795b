/*
 * Stores address strings in the FiltrateIP table and generates each new FiltrateID as the current
 * maximum plus one. Text is written with single quotes doubled, and IPCount binds the address as a
 * parameter. Writes return -1 when the command throws, and IPCount returns 0 both for no match and
 * for an error.
 */
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using MeltaRo.DBUtility;


	/// <summary>
	/// FiltrateIPDB 的摘要说明。
	/// </summary>
	public class FiltrateIPDB
	{
		public FiltrateIPDB()
		{}

		#region 公共方法

		/// <summary>
		/// 获取已过滤IP列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetFiltrateIPs()
		{
			string strSql = "SELECT * FROM FiltrateIP ORDER BY FiltrateID";
			// The reader is returned open, and the caller must close it.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 获取已过滤IP详细信息
		/// </summary>
		/// <param name="filtrateID"></param>
		/// <returns></returns>
		public FiltrateIPDetails GetFiltrateIPDetails(int filtrateID)
		{			
			string strSql = "SELECT FiltrateID,IP FROM FiltrateIP WHERE\tFiltrateID = " + filtrateID ;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			FiltrateIPDetails filtrateIPM = new FiltrateIPDetails();
			// With no row, FiltrateID stays 0 and IP stays null.
			if(reader.HasRows)
			{
				reader.Read();
				filtrateIPM.FiltrateID = filtrateID;
				filtrateIPM.IP = reader.GetString(1);
			}
			reader.Close();
			return filtrateIPM;
		}

		/// <summary>
		/// 添加已过滤IP
		/// </summary>
		/// <param name="iP"></param>
		/// <returns></returns>
		public int AddFiltrateIP(string iP)
		{
			// On an empty table Max + 1 is NULL and reads as "", so the first id is 1; with ids 1
			// and 4 the next is 5. A failure here is thrown, not turned into -1.
			string maxFiltrateID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(FiltrateID) + 1 FROM FiltrateIP").ToString();

			int filtrateID = int.Parse(maxFiltrateID == "" ? "1" : maxFiltrateID.ToString());

			try
			{
				string strSql = "INSERT INTO FiltrateIP (FiltrateID,IP) VALUES (" + filtrateID + ",'" 
					+ iP.Replace("'","''") + "')";

				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				// Only the insert is guarded: the new id is returned on success, or -1 if the
				// insert throws.
				filtrateID = -1;
			}
			return filtrateID;
		}

		/// <summary>
		/// 更新已过滤IP
		/// </summary>
		/// <param name="filtrateID"></param>
		/// <param name="iP"></param>
		/// <returns></returns>
		public int UpdateFiltrateIP(int filtrateID, string iP)
		{
			int result = 0;
			try
			{
				string strSql = "UPDATE FiltrateIP SET\tIP = '" + iP.Replace("'","''") + "' WHERE FiltrateID = " + filtrateID ;

				// Returns the affected count, so 0 when no row has this id, or -1 on failure.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除已过滤IP
		/// </summary>
		/// <param name="filtrateID"></param>
		/// <returns></returns>
		public int DeleteFiltrateIP(int filtrateID)
		{
			int result = 0;
			try
			{
				// Returns the count deleted, 0 for an unknown id, or -1 when the command throws.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM FiltrateIP WHERE FiltrateID = " + filtrateID);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 检查IP是否存在
		/// </summary>
		/// <param name="ip"></param>
		/// <returns></returns>
		public int IPCount(string ip)
		{
			int result = 0;
			try
			{
				// Counts exact string matches, and a null ip is compared as an empty string.
				result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"select count(*) FROM FiltrateIP WHERE IP = @IP",new SqlParameter[] { new SqlParameter("@IP", ip ?? "") }).ToString());
			}
			catch
			{
				result = 0;
			}
			return result;
		}

		#endregion
	}
}
