/*
 * Holds one Catalogue row as a plain record and reads, adds, edits and deletes Catalogue rows
 * through the MeltaRoDB helpers. Each SQL statement is built as text, with every string value
 * wrapped in single quotes and any quote inside it doubled. AddCatalogue picks the new CatalogueID
 * itself, as the current maximum plus one. AddCatalogue, UpdateCatalogue and DeleteCatalogue turn
 * a database exception into a -1 result, while UpdateStatus lets it reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 应用程序-目录信息详细类
	/// </summary>
	public class CatalogueDetails
	{
		/// <summary>
		/// 应用程序-目录标识
		/// </summary>
		public int CatalogueID;

		/// <summary>
		/// 应用程序-目录名称
		/// </summary>
		public string VersionName;

		/// <summary>
		/// 应用程序-目录下的类目标识字符串
		/// </summary>
		public string CategoryIDs;

		/// <summary>
		/// 送货地址
		/// </summary>
		public string Address;

		/// <summary>
		/// 邮政编码
		/// </summary>
		public string PostCode;

		/// <summary>
		/// 收货人
		/// </summary>
		public string ReceiverName;

		/// <summary>
		/// 收货人联系电话
		/// </summary>
		public string Mobile;

		/// <summary>
		/// 收货人联系座机
		/// </summary>
		public string Tel;

		/// <summary>
		/// 收货人Email
		/// </summary>
		public string Email;

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark;

		/// <summary>
		/// 应用程序-目录状态
		/// </summary>
		public int Status;

		/// <summary>
		/// 应用程序-目录申请时间
		/// </summary>
		public DateTime AddTime;

	}
	/// <summary>
	/// 应用程序-目录信息数据库访问类
	/// </summary>
	public class CatalogueDB
	{
		/// <summary>
		/// 获取应用程序-目录列表
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetCatalogues()
		{
			string strSql = "SELECT * FROM Catalogue ORDER BY CatalogueID";

			// The open reader goes back to the caller, who must close it, as GetCatalogueDetails
			// does with its own reader.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 依据应用程序-目录状态获取应用程序-目录
		/// </summary>
		/// <param name="status">1:未审核申请；2:已通过</param>
		/// <returns>DataSet数据集</returns>
		public DataSet GetCatalogues(int status)
		{
			string strStatus;
			// A status of 0 drops the filter and returns every row; for example, status 2 gives
			// "SELECT * FROM Catalogue WHERE Status = 2 ORDER BY CatalogueID ".
			if(status == 0)
				strStatus="";
			else
				strStatus=" WHERE Status = " + status;

			string strSql = "SELECT * FROM Catalogue" + strStatus + " ORDER BY CatalogueID ";
			DataSet MyDataSet=new DataSet();
			MyDataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            return MyDataSet;
		}

		/// <summary>
		/// 获取应用程序-目录详情
		/// </summary>
		/// <returns>CatalogueDetails</returns>
		public CatalogueDetails GetCatalogueDetails(int catalogueID)
		{
			// The reads below go by column position, so indexes 1 to 11 must keep matching the
			// order of this column list.
			string strSql="SELECT "
				+"CatalogueID,VersionName,CategoryIDs,Address,PostCode,ReceiverName,Mobile,"
				+"Tel,Email,Remark,Status,AddTime "
				+"FROM Catalogue WHERE"
				+"	CatalogueID = " + catalogueID
				;
			SqlDataReader MyRead = MeltaRo.DBUtility.MeltaRoDB.ExecuteReader(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			CatalogueDetails MyDetail=new CatalogueDetails();
			// With no matching row, the caller gets an empty record: CatalogueID 0, null strings,
			// Status 0 and DateTime.MinValue.
			if(MyRead.HasRows == true)
			{
				MyRead.Read();
				// The ID is copied from the argument, not from column 0, because the WHERE clause
				// already fixes it.
				MyDetail.CatalogueID = catalogueID;
				// GetString, GetInt32 and GetDateTime throw on a NULL column, so every selected
				// column must hold a value for this read to succeed.
				MyDetail.VersionName = MyRead.GetString(1);
				MyDetail.CategoryIDs = MyRead.GetString(2);
				MyDetail.Address = MyRead.GetString(3);
				MyDetail.PostCode = MyRead.GetString(4);
				MyDetail.ReceiverName = MyRead.GetString(5);
				MyDetail.Mobile = MyRead.GetString(6);
				MyDetail.Tel = MyRead.GetString(7);
				MyDetail.Email = MyRead.GetString(8);
				MyDetail.Remark = MyRead.GetString(9);
				MyDetail.Status = MyRead.GetInt32(10);
				MyDetail.AddTime = MyRead.GetDateTime(11);
			}
			MyRead.Close();
			return MyDetail;
		}

		/// <summary>
		/// 添加应用程序-目录
		/// </summary>
		/// <returns>int</returns>
		public int AddCatalogue(string versionName,string categoryIDs,string address,string postCode,string receiverName,string mobile,string tel,string email,string remark,int status,DateTime addTime)
		{
			// On an empty table MAX gives NULL, which comes back as DBNull and prints as "", so
			// the next line maps it to ID 1; with a maximum of 41 the new ID is 42.
			string strSql="SELECT Max(CatalogueID) + 1 FROM Catalogue";
			string strTemp =MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();

			int catalogueID = Int32.Parse(strTemp=="" ? "1":strTemp.ToString());

			// Doubling each single quote keeps the value inside its literal, so O'Neil becomes
			// 'O''Neil'. addTime is written in the sortable "s" form, yyyy-MM-ddTHH:mm:ss.
			strSql = "INSERT INTO Catalogue "
				+"(CatalogueID,VersionName,CategoryIDs,Address,PostCode,ReceiverName,Mobile,"
				+"Tel,Email,Remark,Status,AddTime) "
				+"VALUES ("
				+catalogueID
				+",'"+versionName.Replace("'","''")
				+"','"+categoryIDs.Replace("'","''")
				+"','"+address.Replace("'","''")
				+"','"+postCode.Replace("'","''")
				+"','"+receiverName.Replace("'","''")
				+"','"+mobile.Replace("'","''")
				+"','"+tel.Replace("'","''")
				+"','"+email.Replace("'","''")
				+"','"+remark.Replace("'","''")
				+"',"+status
				+",'"+addTime.ToString("s")+"')";
			try 
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch 
			{
				// A failed insert returns -1 in place of the computed ID, so callers must check
				// for it.
				catalogueID = -1;
			}

			return catalogueID;
		}

		/// <summary>
		/// 修改应用程序-目录(注：时间为最后修改时间)
		/// </summary>
		/// <returns>int</returns>
		public int UpdateCatalogue(int catalogueID,string versionName,string categoryIDs,string address,string postCode,string receiverName,string mobile,string tel,string email,string remark,int status)
		{
			// AddTime is not in the SET list, so an update leaves it unchanged.
			string strSql = "UPDATE Catalogue SET"
				+"	VersionName = '" +versionName.Replace("'","''")
				+"',CategoryIDs = '" +categoryIDs.Replace("'","''")
				+"',Address = '" +address.Replace("'","''")
				+"',PostCode = '" +postCode.Replace("'","''")
				+"',ReceiverName = '" +receiverName.Replace("'","''")
				+"',Mobile = '" +mobile.Replace("'","''")
				+"',Tel = '" +tel.Replace("'","''")
				+"',Email = '" +email.Replace("'","''")
				+"',Remark = '" +remark.Replace("'","''")
				+"',Status = " + status
				+ " WHERE CatalogueID = " + catalogueID;

			int tmpRes = 0;
			try
			{
				// The result is the number of rows changed: 0 if no row has this catalogueID, and
				// -1 when the statement throws.
				tmpRes = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			}
			catch
			{
				tmpRes = -1;
			}
			return tmpRes;
		}

		/// <summary>
		/// 删除应用程序-目录
		/// </summary>
		/// <returns>int</returns>
		public int DeleteCatalogue(int catalogueID)
		{
			string strSql = "DELETE FROM Catalogue WHERE CatalogueID = " + catalogueID;

			int tmpRes = 0;
			try
			{
				// The result is the number of rows deleted: 0 for an unknown ID, and -1 on an
				// exception.
				tmpRes = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				tmpRes = -1;
			}
			return tmpRes;
		}

		/// <summary>
		/// 更改应用程序-目录状态
		/// </summary>
		/// <returns>int</returns>
		public int UpdateStatus(int catalogueID,int status)
		{
			string strSql = "UPDATE Catalogue SET Status = " + status + " WHERE CatalogueID = " + catalogueID;
			int tmpRes;
			// There is no try block here, so a database exception goes to the caller instead of
			// becoming -1.
			tmpRes = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			return tmpRes;
		}
	}
}
