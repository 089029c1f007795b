/*
 * Stores and fetches email templates in the Email table by ID, each holding one text field named
 * Centent. EmailDB builds SQL text for every call, doubling single quotes in template text so it
 * fits inside a T-SQL string literal. Write methods catch exceptions and return -1, and
 * GetEmailIDCount returns 0 on failure. GetEmails hands back an open reader the caller must close.
 */
using System; 
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 邮件模板详细信息
	/// </summary>
	public class EmailDetails
	{
		public EmailDetails(){}
		public int EmailID;																	/* 模板ID */
		public string Centent;																/* 模板内容 */
	}

	/// <summary>
	/// 邮件模板数据库处理
	/// </summary>
	public class EmailDB
	{
		/// <summary>
		/// 得到邮件模板列表
		/// </summary>
		public SqlDataReader GetEmails()
		{
			string strSql = "SELECT * FROM Email ORDER BY EmailID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// The returned object always carries the requested EmailID; a missing template shows only
		/// as an empty Centent, so use GetEmailIDCount to tell a missing template from an empty
		/// one.
		/// </summary>
		public EmailDetails GetEmailDetails(int emailID)
		{
			SqlDataReader dr;
			string sql = "SELECT EmailID,Centent FROM Email WHERE	EmailID = " + emailID;			
			dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			EmailDetails emailDetails = new EmailDetails();
			if(dr.HasRows)
			{
				dr.Read ();
				emailDetails.EmailID = emailID;								/* 模板ID */
				emailDetails.Centent = dr.GetString (1);								/* 模板内容 */
			}
			else
			{
				emailDetails.EmailID = emailID;								/* 模板ID */
				emailDetails.Centent = "";								/* 模板内容 */
			}
			dr.Close();
			return emailDetails;
		}
		/// <summary>
		/// 添加邮件模板
		/// </summary>
		/// <param name="emailID">模板ID</param>
		/// <param name="centent">模板内容</param>
		/// <returns>模板ID，失败返回-1</returns>
		public int AddEmail(int emailID, string centent)
		{
			try
			{
				string strconn = MeltaRoDB.ConnectionString;
				// Doubling quotes turns It's into It''s, which SQL Server stores back as It's.
				MeltaRoDB.ExecuteNonQuery(strconn, CommandType.Text, "INSERT INTO Email (EmailID,Centent) VALUES (" + emailID + ",'" + centent.Replace("'","''") + "')");
			}
			catch
			{
				emailID = -1;
			}
			// Success returns the caller's own emailID rather than a row count, so only -1 signals
			// that the insert threw.
			return emailID;
		}
		/// <summary>
		/// 修改邮件模板
		/// </summary>
		/// <param name="emailID">邮箱模板ID</param>
		/// <param name="centent">模板内容</param>
		/// <returns>修改操作影响的行</returns>
		public int UpdateEmail(int emailID, string centent)
		{
			int intReturnVal =0;
			try
			{
				string strconn = MeltaRoDB.ConnectionString;
				// Returns the count from ExecuteNonQuery, so 0 means no template has this ID.
				intReturnVal = MeltaRoDB.ExecuteNonQuery(strconn, CommandType.Text,"UPDATE Email SET	Centent = '" + centent.Replace("'","''") + "' WHERE EmailID = " + emailID);
			}
			catch
			{
				intReturnVal = -1;
			}
			return intReturnVal;
		}
		/// <summary>
		/// 删除邮件模板
		/// </summary>
		/// <param name="emailID">模板ID</param>
		/// <returns>删除操作返回的整数</returns>
		public int DeleteEmail(int emailID)
		{
			int intReturnVal = 0;
			try
			{
				intReturnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Email WHERE EmailID = " + emailID);
			}
			catch
			{
				intReturnVal = -1;
			}
			return intReturnVal;
		}
		/// <summary>
		/// 根据模板ID获取模板数目
		/// </summary>
		/// <param name="emailID">模板ID</param>
		/// <returns>查询结果数目</returns>
		public int GetEmailIDCount(int emailID)
		{
			int emailIDCount = 0;
			try
			{
				// A missing ID and a failed query both give 0, so 0 alone cannot tell them apart.
				emailIDCount = int.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "Select Count(*) FROM Email WHERE EmailID = " + emailID)).ToString());
			}
			catch
			{
				emailIDCount = 0;
			}
			return emailIDCount;
		}
	}
}
