/*
 * Reads and writes rows of the Email table, keyed by an EmailID that the caller supplies, not one
 * generated here. Each method builds its SQL text and runs it through MeltaRoDB. Writes report
 * failure as -1, while the existence check returns 0 both for no row and for an error.
 */
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using MeltaRo.DBUtility;


	/// <summary>
	/// EmailDB 的摘要说明。
	/// </summary>
	public class EmailDB
	{
		#region 公共方法

		/// <summary>
		/// 获取EMAIL列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetEmails()
		{
			// The reader is returned open, and the caller must close it.
			string strSql = "SELECT * FROM Email ORDER BY EmailID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 获取电邮详细信息
		/// </summary>
		/// <param name="emailID"></param>
		/// <returns></returns>
		public EmailDetails GetEmailDetails(int emailID)
		{
			string strSql = "SELECT EmailID,Centent FROM Email WHERE\tEmailID = " + emailID ;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			EmailDetails emailM = new EmailDetails();
			// A missing row still yields an object with the requested id and empty content, so a
			// miss looks the same as an empty body.
			if(reader.HasRows)
			{
				reader.Read();
				emailM.EmailID = emailID;
				emailM.Centent = reader.GetString(1);
			}
			else
			{
				emailM.EmailID = emailID;
				emailM.Centent = "";
			}
			reader.Close();
			return emailM;
		}

		/// <summary>
		/// 添加EMAIL
		/// </summary>
		/// <param name="emailID"></param>
		/// <param name="centent"></param>
		/// <returns></returns>
		public int AddEmail(int emailID, string centent)
		{
			try
			{
				// Quotes in the content are doubled. The caller's id is returned on success, and
				// -1 if the insert throws.
				string strSql = "INSERT INTO Email (EmailID,Centent) VALUES (" + emailID + ",'" 
					+ centent.Replace("'","''") + "')";

				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				emailID = -1;
			}
			return emailID;
		}

		/// <summary>
		/// 更新EMAIL
		/// </summary>
		/// <param name="emailID"></param>
		/// <param name="centent"></param>
		/// <returns></returns>
		public int UpdateEmail(int emailID, string centent)
		{
			int result = 0;
			try
			{
				string strSql = "UPDATE Email SET\tCentent = '" + centent.Replace("'","''") + "' WHERE EmailID = " + emailID ;

				// Returns the affected count, so 0 means no row had this id and -1 means the
				// command threw.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除EMAIL
		/// </summary>
		/// <param name="emailID"></param>
		/// <returns></returns>
		public int DeleteEmail(int emailID)
		{
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM Email WHERE EmailID = " + emailID);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 检查EMAIL是否存在
		/// </summary>
		/// <param name="emailID"></param>
		/// <returns></returns>
		public int GetEmailIDCount(int emailID) 
		{
			int result = 0;
			try
			{
				// Counts rows with this id; a failure also gives 0, which reads the same as
				// absence.
				result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"Select Count(*) FROM Email WHERE EmailID = " + emailID).ToString());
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
