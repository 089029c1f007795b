/*
 * Stores rows of the Template table, each pairing a display name with a folder and a sort value.
 * TemplateDB checks whether a folder is already recorded and lists, reads, adds, updates and
 * deletes templates. Only the folder check uses a SQL parameter; the other statements embed values
 * as text, with single quotes doubled in strings. New IDs are the current maximum plus one, and a
 * failed insert is retried once before -1 is returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Web;
using System.Web.Caching;

namespace MeltaRo.Utility
{
	/// <summary>
	/// TemplateDetails 的摘要说明
	/// </summary>
	public class TemplateDetails
	{
		/// <summary>
		/// 模板ID
		/// </summary>
		public int TemplateID;

		/// <summary>
		/// 模板名称
		/// </summary>
		public String Name;

		/// <summary>
		/// 目录
		/// </summary>
		public String Folder;

		/// <summary>
		/// 排序
		/// </summary>
		public int Sort;
	}

	/// <summary>
	/// TemplateDB 的摘要说明
	/// </summary>
	public class TemplateDB
	{
		/// <summary>
		/// 指定模板目录是否被占用
		/// </summary>
		/// <param name="folderName">模板目录</param>
		public bool IsTemplateExist(string folderName)
		{
			// Counts rows with this folder so a caller can test a name before calling AddTemplate,
			// which does no such check itself.
			string strSql = "SELECT COUNT(Folder) FROM Template WHERE Folder = @Folder";
			// A null folderName is sent as the empty string, so the query then asks whether any
			// row has an empty Folder.
			SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@Folder", folderName ?? "") };
			// COUNT yields an int, so the direct cast matches the type of the scalar.
			int result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);

			return (result > 0 ? true : false);
		}

		/// <summary>
		/// 获取所有模板
		/// </summary>
		/// <returns>返回包含模板数据的SqlDataReader</returns>
		public SqlDataReader GetTemplates()
		{
			string strSql = "SELECT * FROM Template ORDER BY TemplateID";
			// Returns an open reader over all templates in ID order; the caller must close it.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return dr;
		}

		/// <summary>
		/// 获取某一模板详细信息
		/// </summary>
		/// <param name="templateID">模板ID</param>
		/// <returns>返回该模板详细的信息对象</returns>
		public TemplateDetails GetTemplateDetials(int templateID)
		{
			// Name is bracketed in the SQL; the positional reads below depend on this column
			// order.
			string strSql = "SELECT TemplateID,[Name],Folder,Sort FROM Template WHERE	TemplateID = " + templateID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			// A missing template returns this default object, with TemplateID 0 and null Name and
			// Folder.
			TemplateDetails details = new TemplateDetails();

			if (dr.HasRows)
			{
				dr.Read();

				details.TemplateID = templateID;
				details.Name = dr.GetString(1);
				details.Folder = dr.GetString(2);
				details.Sort = dr.GetInt32(3);
			}

			dr.Close();

			return details;
		}

		/// <summary>
		/// 添加新模板
		/// </summary>
		/// <param name="name">模板名称</param>
		/// <param name="folder">目录</param>
		/// <param name="sort">排序</param>
		/// <returns>系统最新分配的TemplateID</returns>
		public int AddTemplate(string name, string folder, int sort)
		{
			// On an empty table, NULL becomes an empty string and then ID 1; otherwise the result
			// is the highest ID plus one, so 3 gives 4.
			string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(TemplateID) + 1 FROM Template").ToString();
			int newTemplateID = Int32.Parse(strSql == "" ? "1" : strSql.ToString());

			strSql = "INSERT INTO Template (TemplateID,[Name],Folder,Sort) VALUES (" +
                newTemplateID + ",'" + name.Replace("'", "''") + "','" + folder.Replace("'", "''") + "'," + sort + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// Sends the same statement with the same ID a second time; only if that also
				// throws is -1 returned.
				try
				{
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
				}
				catch
				{
					newTemplateID = -1;
				}
			}

			return newTemplateID;
		}


		/// <summary>
		/// 更新模板详细信息
		/// </summary>
		/// <param name="templateID">模板ID</param>
		/// <param name="name">模板名称</param>
		/// <param name="folder">目录</param>
		/// <param name="sort">排序</param>
		/// <returns>返回所影响的条数值</returns>
		public int UpdateTemplate(int templateID, string name, string folder, int sort)
		{
			// Overwrites the name, folder and sort of templateID; returns rows changed, 0 if the
			// ID is unknown, -1 on error.
			string strSql = "UPDATE Template SET	[Name] = '" + name.Replace("'", "''") + "',Folder = '" + folder.Replace("'", "''") + "',Sort = " + sort + " WHERE TemplateID = " + templateID;
			int result = 0;

			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除模板
		/// </summary>
		/// <param name="templateID">要删除的TemplateID</param>
		/// <returns>返回所影响的行数</returns>
		public int DeleteTemplate(int templateID)
		{
			// Rows removed: 0 for an unknown ID, -1 when the DELETE throws.
			string strSql = "DELETE FROM Template WHERE TemplateID = " + templateID;
			int result = 0;

			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
	}
}
