/*
 * Reads and writes rows of the PayNotify table through the MeltaRoDB helper, always against
 * MeltaRoDB.ConnectionString, building most statements as SQL text. Single-row lookups copy
 * columns by ordinal into a PayNotifyDetails entity, and inserts compute the next PayNotifyID
 * themselves before writing. Paged listing goes through the listpagetext stored procedure, which
 * reports the total row count through an output parameter. Removal is either a physical DELETE or
 * a soft delete that sets IsDelete to 1 on a list of IDs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility {
	/// <summary>
	/// 通知付款数据访问类
	/// </summary>
	public class PayNotifyDB {
		#region 实例方法
		/// <summary>
		/// 获取所有通知付款
		/// </summary>
		/// <returns>返回所有通知付款的数据读取器</returns>
		public SqlDataReader GetPayNotifys() {
			string strSql = "SELECT * FROM PayNotify ORDER BY PayNotifyID";

			// The reader is returned still open, so the caller owns it and must close it after
			// reading.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, (System.Data.SqlClient.SqlParameter[])null);
			return dr;
		}

		/// <summary>
		/// 根据编号获取通知付款详细
		/// </summary>
		/// <param name="payNotifyID">通知付款编号</param>
		/// <returns>返回payNotifyID的实体类</returns>
		public PayNotifyDetails GetPayNotifyDetails(int payNotifyID) {
			// The column order in this SELECT fixes the ordinals 0 to 18 read below, so adding or
			// reordering columns means updating every GetXxx index.
			string strSql = @"SELECT PayNotifyID,OrderID,OrderNo,MemberID,MemberName,Amount,PayerBank,PayerAccount,PayerName,ReceiverBank,ReceiverAccount,ReceiverName,PayType,PayTime,AddTime,Attach,Remark,Status,IsDelete FROM PayNotify WHERE PayNotifyID = " + payNotifyID;

			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, (System.Data.SqlClient.SqlParameter[])null);

			// When no row matches, the caller gets this freshly constructed entity rather than
			// null.
			PayNotifyDetails payNotifyDetail = new PayNotifyDetails();
			if (dr.HasRows) {
				dr.Read();
				// The ID comes from the argument rather than column 0; it equals the row's value
				// because the WHERE clause matched on it.
				payNotifyDetail.PayNotifyID = payNotifyID;
				// Each typed getter requires a non-NULL value of that exact SQL type in the
				// column, otherwise the read throws.
				payNotifyDetail.OrderID = dr.GetInt32(1);
				payNotifyDetail.OrderNo = dr.GetString(2);
				payNotifyDetail.MemberID = dr.GetInt32(3);
				payNotifyDetail.MemberName = dr.GetString(4);
				payNotifyDetail.Amount = dr.GetDecimal(5);
				payNotifyDetail.PayerBank = dr.GetString(6);
				payNotifyDetail.PayerAccount = dr.GetString(7);
				payNotifyDetail.PayerName = dr.GetString(8);
				payNotifyDetail.ReceiverBank = dr.GetString(9);
				payNotifyDetail.ReceiverAccount = dr.GetString(10);
				payNotifyDetail.ReceiverName = dr.GetString(11);
				payNotifyDetail.PayType = dr.GetInt32(12);
				payNotifyDetail.PayTime = dr.GetDateTime(13);
				payNotifyDetail.AddTime = dr.GetDateTime(14);
				payNotifyDetail.Attach = dr.GetString(15);
				payNotifyDetail.Remark = dr.GetString(16);
				payNotifyDetail.Status = dr.GetInt32(17);
				payNotifyDetail.IsDelete = dr.GetInt32(18);
			}
			dr.Close();
			return payNotifyDetail;
		}


		/// <summary>
		/// 根据订单编号获取通知付款详细
		/// </summary>
		/// <param name="orderID">订单编号</param>
		/// <returns>返回orderID对应的实体类</returns>
		public PayNotifyDetails GetPayNotifyDetailsByOID(int orderID) {
			string strSql = @"SELECT PayNotifyID,OrderID,OrderNo,MemberID,MemberName,Amount,PayerBank,PayerAccount,PayerName,ReceiverBank,ReceiverAccount,ReceiverName,PayType,PayTime,AddTime,Attach,Remark,Status,IsDelete FROM PayNotify WHERE OrderID = " + orderID;

			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, (System.Data.SqlClient.SqlParameter[])null);

			PayNotifyDetails payNotifyDetail = new PayNotifyDetails();
			// If several notifications share the OrderID, only the first row the server returns is
			// read, and no ORDER BY fixes which one that is.
			if (dr.HasRows) {
				dr.Read();
				payNotifyDetail.PayNotifyID = dr.GetInt32(0);
				payNotifyDetail.OrderID = dr.GetInt32(1);
				payNotifyDetail.OrderNo = dr.GetString(2);
				payNotifyDetail.MemberID = dr.GetInt32(3);
				payNotifyDetail.MemberName = dr.GetString(4);
				payNotifyDetail.Amount = dr.GetDecimal(5);
				payNotifyDetail.PayerBank = dr.GetString(6);
				payNotifyDetail.PayerAccount = dr.GetString(7);
				payNotifyDetail.PayerName = dr.GetString(8);
				payNotifyDetail.ReceiverBank = dr.GetString(9);
				payNotifyDetail.ReceiverAccount = dr.GetString(10);
				payNotifyDetail.ReceiverName = dr.GetString(11);
				payNotifyDetail.PayType = dr.GetInt32(12);
				payNotifyDetail.PayTime = dr.GetDateTime(13);
				payNotifyDetail.AddTime = dr.GetDateTime(14);
				payNotifyDetail.Attach = dr.GetString(15);
				payNotifyDetail.Remark = dr.GetString(16);
				payNotifyDetail.Status = dr.GetInt32(17);
				payNotifyDetail.IsDelete = dr.GetInt32(18);
			}
			dr.Close();
			return payNotifyDetail;
		}



		/// <summary>
		/// 添加通知付款 返回编号
		/// </summary>
		public int AddPayNotify(
			int orderID, 
			string orderNo, 
			int memberID, 
			string memberName, 
			decimal amount, 
			string payerBank, 
			string payerAccount, 
			string payerName, 
			string receiverBank, 
			string receiverAccount, 
			string receiverName, 
			int payType, 
			DateTime payTime, 
			DateTime addTime, 
			string attach, 
			string remark, 
			int status, 
			int isDelete) 
		{
			// MAX over an empty table yields NULL, which comes back as DBNull whose ToString is
			// empty, so the next line falls back to 1; with a current maximum of 41 the text is
			// "42" and the new ID is 42.
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PayNotifyID) + 1 FROM PayNotify", (System.Data.SqlClient.SqlParameter[])null).ToString();
			int payNotifyID = int.Parse(temp == "" ? "1" : temp.ToString());

			// Each string value has its single quotes doubled so it stays inside its quoted
			// literal. Dates use the "s" format, yyyy-MM-ddTHH:mm:ss, so fractional seconds are
			// dropped.
			string strSql = "INSERT INTO PayNotify (PayNotifyID,OrderID,OrderNo,MemberID,MemberName,Amount,PayerBank,PayerAccount,PayerName,ReceiverBank,ReceiverAccount,ReceiverName,PayType,PayTime,AddTime,Attach,Remark,Status,IsDelete) VALUES (" + payNotifyID + "," + orderID + ",'" + orderNo.Replace("'", "''") + "'," + memberID + ",'" + memberName.Replace("'", "''") + "'," + amount + ",'" + payerBank.Replace("'", "''") + "','" + payerAccount.Replace("'", "''") + "','" + payerName.Replace("'", "''") + "','" + receiverBank.Replace("'", "''") + "','" + receiverAccount.Replace("'", "''") + "','" + receiverName.Replace("'", "''") + "'," + payType + ",'" + payTime.ToString("s") + "','" + addTime.ToString("s") + "','" + attach.Replace("'", "''") + "','" + remark.Replace("'", "''") + "'," + status + "," + isDelete + ")";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, (System.Data.SqlClient.SqlParameter[])null);
			// The returned ID is the one computed above, not one read back from the database.
			return payNotifyID;
		}


		/// <summary>
		/// 更新通知付款
		/// </summary>
		public int UpdatePayNotify(
			int payNotifyID, 
			int orderID, 
			string orderNo, 
			int memberID, 
			string memberName, 
			decimal amount, 
			string payerBank, 
			string payerAccount, 
			string payerName, 
			string receiverBank, 
			string receiverAccount, 
			string receiverName, 
			int payType, 
			DateTime payTime, 
			DateTime addTime, 
			string attach, 
			string remark, 
			int status) 
		{
			int ret = 0;
			// IsDelete is absent from the SET list, so updating never changes the soft-delete
			// flag; only UpdataIsDelete sets it.
			string sql = "UPDATE PayNotify Set OrderID = " + orderID + ",OrderNo = '" + orderNo.Replace("'", "''") + "',MemberID = " + memberID + ",MemberName = '" + memberName.Replace("'", "''") + "',Amount = " + amount + ",PayerBank = '" + payerBank.Replace("'", "''") + "',PayerAccount = '" + payerAccount.Replace("'", "''") + "',PayerName = '" + payerName.Replace("'", "''") + "',ReceiverBank = '" + receiverBank.Replace("'", "''") + "',ReceiverAccount = '" + receiverAccount.Replace("'", "''") + "',ReceiverName = '" + receiverName.Replace("'", "''") + "',PayType = " + payType + ",PayTime = '" + payTime.ToString("s") + "',AddTime = '" + addTime.ToString("s") + "',Attach = '" + attach.Replace("'", "''") + "',Remark = '" + remark.Replace("'", "''") + "',Status = " + status + " Where PayNotifyID = " + payNotifyID;

			try {
				// Yields the affected row count, so 0 means no row had this PayNotifyID.
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, (System.Data.SqlClient.SqlParameter[])null);
			}
			catch {
				// Any exception is swallowed and reported as -1, which lets callers tell a failure
				// apart from 0 rows matched.
				ret = -1;
			}
			return ret;
		}


		/// <summary>
		/// 删除通知付款
		/// </summary>
		public int DeletePayNotify( int payNotifyID ) {
			int ret = 0;
			// This removes the row physically, unlike UpdataIsDelete, which only flags rows.
			string sql = "DELETE FROM PayNotify Where PayNotifyID = " + payNotifyID;

			try {
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, (System.Data.SqlClient.SqlParameter[])null);
			}
			catch {
				ret = -1;
			}
			return ret;
		}

		public DataSet GetList(string strWhere, int CurPage, int PageSize, ref int TotalCount) {
			// The "1=1" prefix lets strWhere be appended as-is, so callers must begin it with a
			// connective; for example " and Status=0" gives " 1=1  and Status=0".
			string total = " 1=1 ";
			total += strWhere;
			SqlParameter[] sqlpms = new SqlParameter[]{
													  new SqlParameter("@pagerows",SqlDbType.Int),
													  new SqlParameter("@pageindex",SqlDbType.Int),
													  new SqlParameter("@tab",SqlDbType.NVarChar,50),
													  new SqlParameter("@keyid",SqlDbType.NVarChar,50),
													  new SqlParameter("@total",SqlDbType.NVarChar,4000),
													  new SqlParameter("@sort",SqlDbType.NVarChar,50),
													  new SqlParameter("@kid",SqlDbType.NVarChar,200),
													  new SqlParameter("@tt",SqlDbType.NVarChar,50),
													  new SqlParameter("@rows",SqlDbType.Int)
												  };
			// Parameters are matched by array position below, so index n must stay aligned with
			// the nth declared parameter.
			sqlpms[0].Value = PageSize;
			sqlpms[1].Value = CurPage;
			sqlpms[2].Value = "PayNotify";
			sqlpms[3].Value = "PayNotifyID";
			sqlpms[4].Value = total;
			// Pages are ordered by PayNotifyID descending, so page 1 holds the newest IDs.
			sqlpms[5].Value = "order by PayNotifyID desc";
			sqlpms[6].Value = "*";
			sqlpms[7].Value = "*";
			// Only @rows is an output parameter; the procedure fills it with the total count of
			// matching rows.
			sqlpms[8].Direction = ParameterDirection.Output;

			DataSet pms = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", sqlpms);
			// The output value is readable only after the procedure has run, which is why it is
			// copied here rather than earlier.
			TotalCount = Convert.ToInt32(sqlpms[8].Value);
			return pms;
		}

		public int UpdateStatus(int paynotifyID, int status) {
			// No try/catch is used here, so database errors propagate to the caller; the return
			// value is the number of rows updated.
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update PayNotify set Status = " + status + " where PayNotifyID = " + paynotifyID, (System.Data.SqlClient.SqlParameter[])null);
		}

		/// <summary>
		/// Soft-deletes notifications by setting IsDelete to 1 for a comma-separated list of IDs
		/// and returns the affected row count.
		/// </summary>
		public int UpdataIsDelete(string ids) {
			List<string> idList = new List<string>();
			// A null argument is treated as empty text.
			foreach (string id in (ids ?? "").Split(',')) {
				int value;
				// Tokens that are not integers are dropped, and kept ones are re-formatted from
				// the parsed value; for example "3, x,5" becomes "3,5".
				if (int.TryParse(id.Trim(), out value))
					idList.Add(value.ToString());
			}
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update PayNotify set IsDelete = 1 where PayNotifyID IN (" + string.Join(",", idList.ToArray()) + ")", (System.Data.SqlClient.SqlParameter[])null);
		}
		#endregion

	}
}
