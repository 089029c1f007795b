/*
 * Reads and writes the CatalogueVersion table, whose rows carry only an ID, a version name and a
 * remark, and maps one row to CatalogueVersionDetails. The methods list, read, add, update and
 * delete rows through MeltaRoDB in the same pattern as CatalogueDB. IDs are assigned as the
 * current maximum plus one, integers go into the SQL text and strings go in as parameters. Add,
 * update and delete return -1 when the statement throws.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 目录版本详细资料
	/// </summary>
	public class CatalogueVersionDetails
	{
		/// <summary>目录版本ID</summary>
		public int CatalogueVersionID;
		/// <summary>版本名称</summary>
		public string VersionName;
		/// <summary>备注</summary>
		public string Remark;
	}

	/// <summary>
	/// 目录版本操作工具类
	/// </summary>
	public class CatalogueVersionDB
	{
		/// <summary>
		/// 获取目录版本列表
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetCatalogueVersions()
		{
			// Returns all versions in ID order. The open reader is the caller's to read and close.
			string strSql="SELECT * FROM CatalogueVersion ORDER BY CatalogueVersionID";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
		}

		/// <summary>
		/// 获取目录版本详细资料
		/// </summary>
		/// <param name="catalogueVersionID">目录版本ID</param>
		/// <returns>CatalogueVersionDetails</returns>
		public CatalogueVersionDetails GetCatalogueVersionDetails(int catalogueVersionID)
		{
			// The three columns are read by position below, so their order here must not change.
			string strSql="SELECT CatalogueVersionID,VersionName,Remark FROM CatalogueVersion WHERE\tCatalogueVersionID = "+catalogueVersionID;

			SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			CatalogueVersionDetails catalogueVersionDetails=new CatalogueVersionDetails();
			// When no row matches, the returned object keeps its defaults: ID 0 and null strings.
			if(dr.HasRows)
			{
				dr.Read();
				catalogueVersionDetails.CatalogueVersionID=catalogueVersionID;
				catalogueVersionDetails.VersionName=dr.GetString(1);
				catalogueVersionDetails.Remark=dr.GetString(2);
			}
			dr.Close();
			
			return catalogueVersionDetails;
		}

		/// <summary>
		/// 添加目录版本
		/// </summary>
		/// <param name="versionName">版本名称</param>
		/// <param name="remark">备注</param>
		/// <returns>新目录版本ID 失败为-1</returns>
		public int AddCatalogueVersion(string versionName,string remark)
		{
			string strSql="SELECT Max(CatalogueVersionID) + 1 FROM CatalogueVersion";
			string strID=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString();
			// The new ID is the maximum ID plus one, so existing IDs 1, 2 and 5 give 6. An empty
			// scalar string, as from an empty table, gives 1.
			int catalogueVersionID=int.Parse(strID==""?"1":strID.ToString());

			strSql="INSERT INTO CatalogueVersion (CatalogueVersionID,VersionName,Remark) VALUES ("+catalogueVersionID+
				",@VersionName,@Remark)";
			SqlParameter[] parms=new SqlParameter[] {
				new SqlParameter("@VersionName",versionName),
				new SqlParameter("@Remark",remark)
			};
			
			// A failed insert returns -1 instead of the computed ID.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,parms);
			}
			catch
			{
				catalogueVersionID= -1;
			}
			return catalogueVersionID;
		}

		/// <summary>
		/// 更新目录版本信息
		/// </summary>
		/// <param name="catalogueVersionID">目录版本ID</param>
		/// <param name="versionName">版本名称</param>
		/// <param name="remark">备注</param>
		/// <returns>int</returns>
		public int UpdateCatalogueVersion(int catalogueVersionID,string versionName,string remark)
		{

			string strSql="UPDATE CatalogueVersion SET"+
				"\tVersionName = @VersionName"+
				",Remark = @Remark"+
				" WHERE CatalogueVersionID = "+catalogueVersionID;
			SqlParameter[] parms=new SqlParameter[] {
				new SqlParameter("@VersionName",versionName),
				new SqlParameter("@Remark",remark)
			};

			int result=0;
			try
			{
				// The result is the affected-row count: positive when a row matched, 0 when none
				// did, and -1 after a caught exception.
				result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,parms);
			}
			catch
			{
				result=-1;
			}
			return result;

		}


		/// <summary>
		/// 删除单个目录版本
		/// </summary>
		/// <param name="catalogueVersionID">目录版本ID</param>
		/// <returns>0则不成功 大于0则成功</returns>
		public int DeleteCatalogueVersion(int catalogueVersionID)
		{
			string strSql="DELETE FROM CatalogueVersion WHERE CatalogueVersionID = "+catalogueVersionID;

			int result=0;
			
			try
			{
				// The delete uses the same result convention as the update: rows removed, 0 if
				// none matched, or -1 on a caught exception.
				result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch
			{
				result=-1;
			}
			return result;

		}


	}
}
