/*
 * Reads and writes rows of the AD table through MeltaRoDB using the shared connection string:
 * lists come back as open SqlDataReaders, and a single ad is mapped into an ADDetails. AddAD
 * generates the next ADID itself, as the current maximum plus one, before inserting. Updates and
 * deletes report the affected row count. Write failures are caught and reported as -1, except in
 * ChangeInNavStatus, which swallows them and returns nothing. Name and Content are passed as SQL
 * parameters, while the integer and flag values are formatted directly into the command text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 广告数据库操作类
	/// </summary>
	public class ADDB
	{
		/// <summary>
		/// 获取所有的广告
		/// </summary>
		public SqlDataReader GetAllADs()
		{
			// Rows come back ordered by ADID; the caller owns the returned open reader and must
			// close it, as GetADDetails does with its own.
			string strSQL = "SELECT * FROM AD ORDER BY ADID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,strSQL);
		}
		/// <summary>
		/// 根据广告类型获取所有的广告
		/// </summary>
		/// <param name="type">广告类型</param>
		public SqlDataReader GetADs(int type)
		{
			// Filters by AdType only, so both enabled and disabled ads of that type are returned;
			// the caller must close the reader.
			string strSQL = "SELECT * FROM AD WHERE AdType = " + type + " ORDER BY ADID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,strSQL);
		}
		/// <summary>
		/// 根据广告类型获取所有的广告
		/// </summary>
		/// <param name="type">广告类型</param>
		/// <param name="isOpen">是否显示</param>
		public SqlDataReader GetADs(int type, bool isOpen)
		{
			// isOpen is written into the filter as the literal 1 or 0, e.g. GetADs(3, true)
			// selects rows with AdType = 3 AND IsOpen = 1.
			string strSQL = "SELECT * FROM AD WHERE AdType = " + type + " AND IsOpen = " + (isOpen?1:0) + " ORDER BY ADID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,strSQL);
		}
		/// <summary>
		/// 获取指定的广告详细信息
		/// </summary>
		/// <param name="aDID">广告ID</param>
		/// <returns>广告详细信息</returns>
		public ADDetails GetADDetails(int aDID)
		{
			// The explicit column list fixes the ordinals read below, so the indexes 1 to 8 must
			// change together with it.
			string strSQL = "SELECT ADID,[Name],Content,ADWidth,ADHight,ADTop,ADLeft,IsOpen,AdType FROM AD WHERE ADID =" + aDID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,strSQL);
			ADDetails adDetails = new ADDetails();

			// When no row matches, the returned ADDetails keeps its defaults (ADID 0, null
			// strings, zeros, false), so a missing ad shows up as ADID 0.
			if (dr.HasRows)
			{
				dr.Read();

				// ADID is taken from the argument rather than from column 0; the WHERE clause
				// makes the two equal.
				adDetails.ADID = aDID;
				adDetails.Name = dr.GetString(1);
				adDetails.Content = dr.GetString(2);
				adDetails.ADWidth = dr.GetInt32(3);
				adDetails.ADHight = dr.GetInt32(4);
				adDetails.ADTop = dr.GetInt32(5);
				adDetails.ADLeft = dr.GetInt32(6);
				// IsOpen is true only when the column's text form is exactly "1"; any other value,
				// including NULL, gives false.
				adDetails.IsOpen = (dr.GetValue(7).ToString()=="1")?true:false;
				adDetails.AdType=dr.GetInt32(8);
			}
			dr.Close();
			return adDetails;
		}
		/// <summary>
		/// 添加广告
		/// </summary>
		/// <param name="name">广告名称</param>
		/// <param name="content">广告内容</param>
		/// <param name="aDWidth">宽度</param>
		/// <param name="aDHight">高度</param>
		/// <param name="aDTop">顶部离图片(目标)的上边多少个像素(弹出窗口为屏幕的顶部到目标窗口顶部的距离)</param>
		/// <param name="aDLeft">左边离图片(目标)的左边多少个像素)</param>
		/// <param name="isOpen">是否启用</param>
		/// <param name="adType">广告类型</param>
		/// <returns>成功返回广告ID，错误返回-1</returns>
		public int AddAD(string name, string content, int aDWidth, int aDHight, int aDTop, int aDLeft, bool isOpen, int adType)
		{
			string strSQL = "SELECT Max(ADID) + 1 FROM AD";

			// This lookup and the parse below sit outside the try block, so a failure here
			// propagates to the caller instead of returning -1.
			string adID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSQL).ToString();
			// On an empty table MAX yields NULL, whose string form is empty, so numbering starts
			// at 1; with a current maximum of 41 the new ad gets 42.
			int aDID = int.Parse(adID==""?"1":adID.ToString());//生成一个新的ID

			// ADID is written explicitly, so the value returned on success is the ID actually
			// stored.
			strSQL = "INSERT INTO AD (ADID,[Name],Content,ADWidth,ADHight,ADTop,ADLeft,IsOpen,AdType) VALUES (" +
					  aDID + ",@Name,@Content," + aDWidth + "," +
					  aDHight + "," + aDTop + "," + aDLeft + "," + (isOpen?"1":"0") + "," + adType + ")";
			SqlParameter[] parms = new SqlParameter[]{new SqlParameter("@Name", SqlDbType.VarChar), new SqlParameter("@Content", SqlDbType.VarChar)};
			parms[0].Value = name;
			parms[1].Value = content;
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text ,strSQL, parms);
			}
			catch
			{
				// Any exception from the insert is reported as -1 in place of the generated ID.
				aDID = -1;
			}

			return aDID;
		}
		/// <summary>
		/// 更新广告
		/// </summary>
		/// <param name="aDID">广告ID</param>
		/// <param name="name">广告名称</param>
		/// <param name="content">广告内容</param>
		/// <param name="aDWidth">宽度</param>
		/// <param name="aDHight">高度</param>
		/// <param name="aDTop">顶部离图片(目标)的上边多少个像素(弹出窗口为屏幕的顶部到目标窗口顶部的距离)</param>
		/// <param name="aDLeft">左边离图片(目标)的左边多少个像素)</param>
		/// <param name="isOpen">是否启用</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int UpdateAD(int aDID, string name, string content, int aDWidth, int aDHight, int aDTop, int aDLeft, bool isOpen)
		{
			int returnValue = 0;

			// AdType is not part of the update, so an ad keeps its type; an aDID that matches no
			// row affects nothing and returns 0.
			string strSQL = "UPDATE AD SET [Name] = @Name,Content = @Content,ADWidth = " +
				aDWidth + ",ADHight = " + aDHight + ",ADTop = " + aDTop + ",ADLeft = " + aDLeft + ",IsOpen = " + (isOpen?"1":"0") + " WHERE ADID = " + aDID;
			SqlParameter[] parms = new SqlParameter[]{new SqlParameter("@Name", SqlDbType.VarChar), new SqlParameter("@Content", SqlDbType.VarChar)};
			parms[0].Value = name;
			parms[1].Value = content;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text ,strSQL, parms);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 删除广告
		/// </summary>
		/// <param name="aDID">广告ID</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int DeleteAD(int aDID)
		{
			int returnValue = 0;

			string strSQL = "DELETE FROM AD WHERE ADID = " + aDID;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text ,strSQL);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 更改状态
		/// </summary>
		/// <param name="adID">广告ID</param>
		/// <param name="newStatus">新状态</param>
		public void ChangeInNavStatus(int adID, int newStatus)
		{
			// newStatus goes into IsOpen as given, and errors are swallowed, so the caller learns
			// neither success nor how many rows changed.
			string strSQL = "UPDATE AD SET IsOpen =" + newStatus + " WHERE ADID = " + adID;
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text ,strSQL);
			}
			catch
			{
			}
		}
		/// <summary>
		/// 删除指定分类下的所有广告
		/// </summary>
		/// <param name="adcategoryID">分类ID</param>
		public int DeleteADByADCategoryID(int adcategoryID)
		{
			int returnValue = 0;

			// The category ID is matched against AdType, the same column GetADs filters on, so
			// this removes every ad of that type and returns how many were deleted.
			string strSQL = "DELETE FROM AD WHERE AdType = " + adcategoryID;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text ,strSQL);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 根据广告ID获取分类
		/// </summary>
		/// <param name="adID">广告ID</param>
		public int GetADCategoryIDByAdid(int adID)
		{
			int returnValue = 0;

			string strSQL = "SELECT AdType FROM AD WHERE ADID = " + adID;
			try
			{
				// Convert.ToInt32 turns a null scalar into 0, so the result is 0 when nothing
				// comes back; an exception, such as a failed conversion, gives -1.
				returnValue = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL));
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;


		}
	}
}
