/*
 * Defines CatalogueDetails as a plain record of one Catalogue row. CatalogueDB lists, reads, adds,
 * updates and deletes those rows and changes their status through MeltaRoDB. Reads return an open
 * SqlDataReader, a DataSet or a filled CatalogueDetails, and writes return a new ID or an
 * affected-row count. Integers are written into the SQL text, while strings and the add time go in
 * as SqlParameters. Add, update and delete catch any exception and return -1, but UpdateStatus
 * lets exceptions reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 目录详细资料
	/// </summary>
	public class CatalogueDetails
	{
		/// <summary>目录ID</summary>
		public int CatalogueID;
		/// <summary>版本名称</summary>
		public string VersionName;
		/// <summary>分类ID</summary>
		public string CategoryIDs;
		/// <summary>地址</summary>
		public string Address ;
		/// <summary>邮编</summary>
		public string PostCode ;
		/// <summary>收货人</summary>
		public string ReceiverName;
		/// <summary>手机</summary>
		public string Mobile;
		/// <summary>电话</summary>
		public string Tel;
		/// <summary>电子邮件</summary>
		public string Email;
		/// <summary>备注</summary>
		public string Remark;
		/// <summary>状态</summary>
		public int Status;
		/// <summary>添加时间</summary>
		public DateTime AddTime;
	}

	/// <summary>
	/// 目录操作工具类
	/// </summary>
	public class CatalogueDB
	{
		/// <summary>
		/// 获取目录列表
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetCatalogues()
		{
			// Returns every catalogue regardless of Status, in ID order. The reader is returned
			// open for the caller to read and close.
			string strSql="SELECT * FROM Catalogue ORDER BY CatalogueID";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
		}

		/// <summary>
		/// 获取目录列表
		/// </summary>
		/// <param name="status">状态: 0为全部 否则按指定状态检索</param>
		/// <returns>DataSet</returns>
		public DataSet GetCatalogues(int status)
		{
			// A status of 0 drops the WHERE clause, so 0 cannot fetch only rows whose Status is 0.
			// For example, status 2 gives "SELECT * FROM Catalogue WHERE Status = 2 ORDER BY
			// CatalogueID".
			string where=status == 0?"": " WHERE Status = "+status;
			string strSql="SELECT * FROM Catalogue"+where+" ORDER BY CatalogueID";
				
			DataSet ds =new DataSet ();
			ds =MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			return ds;
		}

		/// <summary>
		/// 获取目录详细资料
		/// </summary>
		/// <param name="catalogueID">目录ID</param>
		/// <returns>CatalogueDetails</returns>
		public CatalogueDetails GetCatalogueDetails(int catalogueID)
		{
			// Values are read back by column position, so this column list must stay in the order
			// of the indexes below.
			string strSql="SELECT CatalogueID,VersionName,CategoryIDs,Address,PostCode,ReceiverName,Mobile,Tel,Email,Remark,Status,AddTime FROM Catalogue WHERE\tCatalogueID = "+catalogueID;

			SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			CatalogueDetails catalogueDetails=new CatalogueDetails();
			// When no row matches, every field keeps its default, CatalogueID 0 included, rather
			// than the method returning null.
			if(dr.HasRows)
			{
				// Every column read here must be non-null in the row, because GetString, GetInt32
				// and GetDateTime throw on a database NULL.
				dr.Read();
				catalogueDetails.CatalogueID=catalogueID;
				catalogueDetails.VersionName=dr.GetString(1);
				catalogueDetails.CategoryIDs=dr.GetString(2);
				catalogueDetails.Address=dr.GetString(3);
				catalogueDetails.PostCode=dr.GetString(4);
				catalogueDetails.ReceiverName=dr.GetString(5);
				catalogueDetails.Mobile=dr.GetString(6);
				catalogueDetails.Tel=dr.GetString(7);
				catalogueDetails.Email=dr.GetString(8);
				catalogueDetails.Remark=dr.GetString(9);
				catalogueDetails.Status=dr.GetInt32(10);
				catalogueDetails.AddTime=dr.GetDateTime(11);
			}
			dr.Close();
			
			return catalogueDetails;
		}

		/// <summary>
		/// 添加目录
		/// </summary>
		/// <returns>新目录ID 失败为-1</returns>
		public int AddCatalogue(string versionName,string categoryIDs,string address,string postCode,string receiverName,string mobile,string tel,string email,string remark,int status,DateTime addTime)
		{
			string strSql="SELECT Max(CatalogueID) + 1 FROM Catalogue";
			string strID=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString();
			// The new ID is the largest existing ID plus one. An empty scalar string, the form a
			// NULL maximum takes on an empty table, starts numbering at 1.
			int catalogueID=int.Parse(strID==""?"1":strID.ToString());

			// The ID and status are joined into the SQL as integers. The remaining text values and
			// addTime go in as parameters.
			strSql="INSERT INTO Catalogue (CatalogueID,VersionName,CategoryIDs,Address,PostCode,ReceiverName,Mobile,Tel,Email,Remark,Status,AddTime) VALUES ("+catalogueID+
				",@VersionName,@CategoryIDs,@Address,@PostCode,@ReceiverName,@Mobile,@Tel,@Email,@Remark,"+status+
				",@AddTime)";
			SqlParameter[] parms=new SqlParameter[] {
				new SqlParameter("@VersionName",versionName),
				new SqlParameter("@CategoryIDs",categoryIDs),
				new SqlParameter("@Address",address),
				new SqlParameter("@PostCode",postCode),
				new SqlParameter("@ReceiverName",receiverName),
				new SqlParameter("@Mobile",mobile),
				new SqlParameter("@Tel",tel),
				new SqlParameter("@Email",email),
				new SqlParameter("@Remark",remark),
				new SqlParameter("@AddTime",addTime)
			};
			
			// Any exception from the insert is caught and reported as -1 instead of the computed
			// ID.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,parms);
			}
			catch
			{
				catalogueID= -1;
			}
			return catalogueID;
		}

		/// <summary>
		/// 更新目录信息
		/// </summary>
		/// <param name="catalogueID">目录ID</param>
		/// <returns>int</returns>
		public int UpdateCatalogue(int catalogueID,string versionName,string categoryIDs,string address,string postCode,string receiverName,string mobile,string tel,string email,string remark,int status)
		{

			// All descriptive fields and Status are overwritten. CatalogueID and AddTime are not
			// changed.
			string strSql="UPDATE Catalogue SET"+
				"\tVersionName = @VersionName"+
				",CategoryIDs = @CategoryIDs"+
				",Address = @Address"+
				",PostCode = @PostCode"+
				",ReceiverName = @ReceiverName"+
				",Mobile = @Mobile"+
				",Tel = @Tel"+
				",Email = @Email"+
				",Remark = @Remark"+
				",Status = "+status+
				" WHERE CatalogueID = "+catalogueID;
			SqlParameter[] parms=new SqlParameter[] {
				new SqlParameter("@VersionName",versionName),
				new SqlParameter("@CategoryIDs",categoryIDs),
				new SqlParameter("@Address",address),
				new SqlParameter("@PostCode",postCode),
				new SqlParameter("@ReceiverName",receiverName),
				new SqlParameter("@Mobile",mobile),
				new SqlParameter("@Tel",tel),
				new SqlParameter("@Email",email),
				new SqlParameter("@Remark",remark)
			};

			int result=0;
			try
			{
				// Returns the affected-row count, which is 0 when no catalogue has this ID, or -1
				// after a caught exception.
				result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,parms);
			}
			catch
			{
				result=-1;
			}
			return result;

		}


		/// <summary>
		/// 删除单个目录
		/// </summary>
		/// <param name="catalogueID">目录ID</param>
		/// <returns>0则不成功 大于0则成功</returns>
		public int DeleteCatalogue(int catalogueID)
		{
			string strSql="DELETE FROM Catalogue WHERE CatalogueID = "+catalogueID;

			int result=0;
			
			try
			{
				// A result of 0 means no row had this ID, and -1 means an exception was caught.
				result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch
			{
				result=-1;
			}
			return result;

		}

		/// <summary>
		/// 更改状态
		/// </summary>
		/// <param name="catalogueID">目录ID</param>
		/// <param name="status">状态</param>
		/// <returns>0则不成功 大于0则成功</returns>
		public int UpdateStatus(int catalogueID,int status)
		{
			string strSql="UPDATE Catalogue SET Status = "+status+" WHERE CatalogueID = "+catalogueID;
			// Unlike the other writes, this has no try/catch, so a database exception reaches the
			// caller instead of becoming -1.
			int result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			
			return result;

		}


	}
}
