/*
 * Manages out-of-stock registrations: rows in OutStockReg that record a member's interest in a
 * product and whether they have been notified. Per-member lists join Product for name and price.
 * GetList pages through registrations joined to Product and Goods by way of the listpagetext
 * stored procedure, and reports the total through a ref argument. Add, update and delete calls
 * build SQL text and return -1 when the statement throws. New registration ids are the current
 * maximum plus one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class OutStockRegDB
	{
		public OutStockRegDB()
		{
		}

		/// <summary>
		/// 得到缺货登记列表
		/// </summary>
		/// <returns>缺货登记数据集。</returns>
		public DataSet GetOutStockRegs(int memberID)
		{
			// The comma join to Product adds ProductName and MemberPrice. Registrations whose
			// product row is missing are left out, and the newest id comes first.
			string strSql = "SELECT OutStockReg.*,ProductName,MemberPrice from Product,OutStockReg where Product.ProductID = OutStockReg.ProductID AND MemberID = " + memberID + " ORDER BY OutStockRegID DESC";
			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 读取值
		/// </summary>
		/// <param name="outStockRegID">缺货登记ID</param>
		public OutStockRegDetails GetOutStockRegDetails(int outStockRegID)
		{
			string strSql = "SELECT OutStockRegID,MemberID,ProductID,Email,MemberName,AddTime,NotifyTime,IsNotified,ProductSpecs,GoodsID FROM OutStockReg WHERE OutStockRegID = " + outStockRegID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			OutStockRegDetails outStockRegDetails = new OutStockRegDetails();
			// With no matching row, an empty OutStockRegDetails is returned rather than null.
			// GetString, GetInt32 and GetDateTime throw if their column is NULL.
			if (dr.HasRows)
			{
				dr.Read();
				outStockRegDetails.OutStockRegID = outStockRegID;
				outStockRegDetails.MemberID = dr.GetInt32(1);
				outStockRegDetails.ProductID = dr.GetInt32(2);
				outStockRegDetails.Email = dr.GetString(3);
				outStockRegDetails.MemberName = dr.GetString(4);
				outStockRegDetails.AddTime = dr.GetDateTime(5);
				outStockRegDetails.NotifyTime = dr.GetDateTime(6);
				// True only when the text of column 7 is exactly "1"; any other value, including
				// NULL, gives false.
				outStockRegDetails.IsNotified = dr.GetValue(7).ToString() == "1";
				outStockRegDetails.ProductSpecs = dr.GetString(8);
				outStockRegDetails.GoodsID = dr.GetInt32(9);
			}
			dr.Close();
			return outStockRegDetails;
		}

		/// <summary>
		/// 增加
		/// 异常：如果插入出错则返回-1。
		/// 异常：如果添加出现异常，则为-1。
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <param name="productID">产品ID</param>
		/// <param name="email">电子邮件</param>
		/// <param name="memberName">会员名称</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="notifyTime">通知时间</param>
		/// <param name="isNotified">是否已通知</param>
		/// <param name="productSpecs">产品规格</param>
		/// <param name="goodsID">产品型号ID</param>
		public int AddOutStockReg(int memberID, int productID, string email, string memberName, DateTime addTime, DateTime notifyTime, bool isNotified, string productSpecs, int goodsID)
		{
			// Uses the same id scheme as bids: the maximum plus one, or 1 when the table is empty.
			// Only the insert sits in the try, so an error in the id query or in building the
			// statement reaches the caller.
			string strID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OutStockRegID) + 1 FROM OutStockReg", null).ToString();
			int outStockRegID = int.Parse(strID == "" ? "1" : strID.ToString());
			string strSql = "INSERT INTO OutStockReg (OutStockRegID,MemberID,ProductID,Email,MemberName,AddTime,NotifyTime,IsNotified,ProductSpecs,GoodsID) VALUES (" + outStockRegID + "," + memberID + "," + productID + ",'" + email.Replace("'", "''") + "','" + memberName.Replace("'", "''") + "','" + addTime.ToString("s") + "','" + notifyTime.ToString("s") + "'," + (isNotified ? 1 : 0) + ",'" + productSpecs.Replace("'", "''") + "'," + goodsID + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				outStockRegID = -1;
			}
			return outStockRegID;
		}

		/// <summary>
		/// 得到缺货登记列表
		/// </summary>
		/// <returns>缺货登记数据集。</returns>
		public DataSet GetList(int CurPage, int PageSize, int isNotified, ref int totalCount)
		{
			// The where clause joins the three tables named in @tab and filters on the notified
			// flag. Only registrations whose ProductID and GoodsID both match a Goods row appear.
			string sqlWhere = "OutStockReg.ProductID=Product.ProductID and Product.ProductID = Goods.ProductID and OutStockReg.GoodsID = Goods.GoodsID AND IsNotified = " + isNotified;
			string orderBy = " ";
			orderBy = " ORDER BY OutStockRegID DESC";
			SqlParameter[] prams = {					
									   new SqlParameter("@pagerows", SqlDbType.Int),
									   new SqlParameter("@pageindex", SqlDbType.Int),
									   new SqlParameter("@tab", SqlDbType.NVarChar,50),
									   new SqlParameter("@keyid", SqlDbType.NVarChar,50),
									   new SqlParameter("@total", SqlDbType.NVarChar,4000),			    
									   new SqlParameter("@sort", SqlDbType.NVarChar,50),
									   new SqlParameter("@kid", SqlDbType.NVarChar,350),
									   new SqlParameter("@tt", SqlDbType.NVarChar,50),
									   new SqlParameter("@rows", SqlDbType.Int)
								   };
			// Values are set by index, so their order must match the parameter array above. Page
			// size and page number go to listpagetext unchanged.
			prams[0].Value = PageSize;
			prams[1].Value = CurPage;
			prams[2].Value = "OutStockReg,Product,Goods"; //表名
			prams[3].Value = "OutStockRegID"; //主键
			prams[4].Value = sqlWhere;
			prams[5].Value = orderBy;
			prams[6].Value = "OutStockReg.*,Product.ProductName,Product.ProductNo,Goods.Storage"; //*
			prams[7].Value = "*";
			// Only @rows is an output parameter; it is read after the procedure has run and handed
			// back through totalCount.
			prams[8].Direction = ParameterDirection.Output;
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", prams);
			totalCount = Convert.ToInt32(prams[8].Value);
			return ds;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public int UpdateOutStockReg(int outStockRegID, int memberID, int productID, string email, string memberName, DateTime addTime, DateTime notifyTime, bool isNotified)
		{
			int rowsAffected = 0;
			// ProductSpecs and GoodsID are not in the SET list, so they keep their stored values.
			string strSql = "UPDATE OutStockReg Set MemberID = " + memberID + ",ProductID = " + productID + ",Email = '" + email.Replace("'", "''") + "',MemberName = '" + memberName.Replace("'", "''") + "',AddTime = '" + addTime.ToString("s") + "',NotifyTime = '" + notifyTime.ToString("s") + "',IsNotified = " + (isNotified ? 1 : 0) + " Where OutStockRegID = " + outStockRegID;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 更新缺货登记信息
		/// </summary>
		public int UpdateStatus(int outStockRegID, DateTime notifyTime, bool isNotified)
		{
			int rowsAffected = 0;
			// Changes only the notification fields. Returns the affected row count, or -1 when the
			// statement throws.
			string strSql = "UPDATE OutStockReg Set NotifyTime = '" + notifyTime.ToString("s") + "',IsNotified = " + (isNotified ? 1 : 0) + " Where OutStockRegID = " + outStockRegID;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 删除缺货登记
		/// </summary>
		/// <param name="outStockRegIDs"></param>
		/// <returns></returns>
		public int DeleteOutStockReg(string outStockRegIDs)
		{
			int rowsAffected = 0;
			List<string> idList = new List<string>();
			// Each comma-separated entry is trimmed and kept only if it parses as an integer, then
			// rewritten from the parsed value, so "3, x,7" becomes IN (3,7). A null argument is
			// treated as empty text.
			foreach (string id in (outStockRegIDs ?? "").Split(','))
			{
				int value;
				if (int.TryParse(id.Trim(), out value))
				{
					idList.Add(value.ToString());
				}
			}
			// If no entry parses, the IN list is empty, the server rejects the statement, and the
			// method returns -1.
			string strSql = "DELETE FROM OutStockReg Where OutStockRegID IN (" + string.Join(",", idList) + ")";
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}
	}
}
