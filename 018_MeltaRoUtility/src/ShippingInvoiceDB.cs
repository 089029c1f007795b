/*
 * Reads and writes shipping invoice rows in SQL Server through the static MeltaRoDB helper,
 * rewrites ASP.NET request URLs, keeps an order operation log, and declares plain member data
 * holders. ShippingInvoiceDB builds each statement as text with the values written into it,
 * quoting strings by doubling single quotes, while OrderOpLogDB passes its values as
 * SqlParameters. Methods that return a SqlDataReader leave it open for the caller to close, and
 * the detail lookups close their own reader before returning. Neither data class keeps instance
 * state between calls. RewriterUtils merges the incoming query string into a target URL, rewrites
 * the request path, and expands "~" paths against an application path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Collections.Generic;

namespace MeltaRo.Utility
{
	/// <summary>
	/// ShippingInvoiceDB 的摘要说明。
	/// </summary>
	public class ShippingInvoiceDB
	{
		/// <summary>
		/// 取得发货单集合
		/// </summary>
		/// <param name="orderID">订单ID</param>
        /// <param name="type">订单类型 1为发货，0为退货</param>
		/// <returns></returns>
		public DataTable GetShippingInvoices(int orderID, int type)
		{
            // The left join puts the carrier name on each row as ShippingName and keeps invoices
            // whose ShippingID matches no Shipping row, with ShippingName NULL there; type is
            // compared directly with IsReturn, and rows come back in ascending ShippingInvoiceID
            // order.
            string strSql = "SELECT ShippingInvoice.*,Shipping.[Name] AS ShippingName FROM ShippingInvoice left join Shipping on ShippingInvoice.ShippingID = Shipping.ShippingID WHERE ShippingInvoice.OrderID = " + orderID + " AND ShippingInvoice.IsReturn = " + type + " ORDER BY ShippingInvoice.ShippingInvoiceID";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

        /// <summary>
		/// 取得发货单详细
		/// </summary>
		/// <param name="shippingInvoiceID">发货单ID</param>
		/// <returns></returns>
		public ShippingInvoiceDetails GetShippingInvoiceDetails(int shippingInvoiceID)
		{
            // The reads below go by ordinal, so they depend on this exact column order; adding or
            // moving a column means renumbering every GetXxx call that follows.
            string strSql = "SELECT ShippingInvoiceID,OrderID,MemberName,ShippingPrice,ShippingID,ShipCompanyName,ShippingNo,ReceiverName,Address,PostalCode,Tel,Email,Admin,AddTime,Remark,Status,IsReturn FROM ShippingInvoice WHERE ShippingInvoiceID = " + shippingInvoiceID;
			SqlDataReader reader =
				MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			ShippingInvoiceDetails shippingInvoiceDetails = new ShippingInvoiceDetails();
			// When no invoice has this ID, the object is returned as constructed, with no field
			// taken from the database.
			if (reader.HasRows) 
			{
				// Only the first row is read, and ordinal 0 is skipped because the ID is copied
				// from the argument.
				reader.Read();
				shippingInvoiceDetails.ShippingInvoiceID = shippingInvoiceID;
                shippingInvoiceDetails.OrderID = reader.GetInt32(1);
                // The typed getters need non-NULL values; a NULL in any of these string, decimal
                // or date columns throws rather than giving an empty value.
                shippingInvoiceDetails.MemberName = reader.GetString(2);
                shippingInvoiceDetails.ShippingPrice = reader.GetDecimal(3);
                shippingInvoiceDetails.ShippingID = reader.GetInt32(4);
                shippingInvoiceDetails.ShipCompanyName = reader.GetString(5);
                shippingInvoiceDetails.ShippingNo = reader.GetString(6);
                shippingInvoiceDetails.ReceiverName = reader.GetString(7);
                shippingInvoiceDetails.Address = reader.GetString(8);
                shippingInvoiceDetails.PostalCode = reader.GetString(9);
                shippingInvoiceDetails.Tel = reader.GetString(10);
                shippingInvoiceDetails.Email = reader.GetString(11);
                shippingInvoiceDetails.Admin = reader.GetString(12);
                shippingInvoiceDetails.AddTime = reader.GetDateTime(13);
                shippingInvoiceDetails.Remark = reader.GetString(14);
                shippingInvoiceDetails.Status = reader.GetInt32(15);
				// IsReturn is converted to a bool, so a bit column's True or False value, or a
				// numeric 1 or 0, maps directly.
				shippingInvoiceDetails.IsReturn = Convert.ToBoolean(reader.GetValue(16));
			}
			// The reader is closed here because it is not handed back to the caller.
			reader.Close();
			return shippingInvoiceDetails;
		}


        /// <summary>
        /// 取得发货单详细（单页不分页时用此方法）
        /// 同时、只有一张发货单有效，各处添加发货单时，应该先检查是否有发货单
        /// </summary>
        /// <param name="orderID">订单ID</param>
        /// <param name="isReturn">是否退货单</param>
        /// <returns></returns>
        public ShippingInvoiceDetails GetShippingInvoiceDetails(int orderID, bool isReturn)
        {
            // Uses the same column list and ordinals as the ID overload but filters by order and
            // return flag, with isReturn written into the SQL as the literal 1 or 0.
            string strSql = "SELECT ShippingInvoiceID,OrderID,MemberName,ShippingPrice,ShippingID,ShipCompanyName,ShippingNo,ReceiverName,Address,PostalCode,Tel,Email,Admin,AddTime,Remark,Status,IsReturn FROM ShippingInvoice WHERE OrderID = " + orderID + " and IsReturn = " + (isReturn ? "1" : "0");
            SqlDataReader reader =
            MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            ShippingInvoiceDetails shippingInvoiceDetails = new ShippingInvoiceDetails();
            if (reader.HasRows)
            {
                // The query has no ORDER BY, so if several invoices match, whichever row the
                // database returns first is used; the summary remark expects at most one per order
                // and type, so code that adds invoices checks here first.
                reader.Read();
                shippingInvoiceDetails.ShippingInvoiceID = reader.GetInt32(0);
                // OrderID comes from the argument and ShippingInvoiceID from ordinal 0, the
                // reverse of the other overload.
                shippingInvoiceDetails.OrderID = orderID;
                shippingInvoiceDetails.MemberName = reader.GetString(2);
                shippingInvoiceDetails.ShippingPrice = reader.GetDecimal(3);
                shippingInvoiceDetails.ShippingID = reader.GetInt32(4);
                shippingInvoiceDetails.ShipCompanyName = reader.GetString(5);
                shippingInvoiceDetails.ShippingNo = reader.GetString(6);
                shippingInvoiceDetails.ReceiverName = reader.GetString(7);
                shippingInvoiceDetails.Address = reader.GetString(8);
                shippingInvoiceDetails.PostalCode = reader.GetString(9);
                shippingInvoiceDetails.Tel = reader.GetString(10);
                shippingInvoiceDetails.Email = reader.GetString(11);
                shippingInvoiceDetails.Admin = reader.GetString(12);
                shippingInvoiceDetails.AddTime = reader.GetDateTime(13);
                shippingInvoiceDetails.Remark = reader.GetString(14);
                shippingInvoiceDetails.Status = reader.GetInt32(15);
                shippingInvoiceDetails.IsReturn = Convert.ToBoolean(reader.GetValue(16));
            }
            reader.Close();
            return shippingInvoiceDetails;
        }

		/// <summary>
		/// 添加发货单
		/// </summary>
		/// <param name="orderID"></param>
        /// <param name="memberName"></param>
		/// <param name="shippingPrice"></param>
		/// <param name="shippingID"></param>
		/// <param name="shipCompanyName"></param>
		/// <param name="shippingNo"></param>
		/// <param name="receiverName"></param>
        /// <param name="address"></param>
        /// <param name="postalCode"></param>
        /// <param name="tel"></param>
        /// <param name="email"></param>
        /// <param name="admin"></param>
        /// <param name="addTime"></param>
		/// <param name="remark"></param>
		/// <param name="status"></param>
        /// <param name="isReturn"></param>
		/// <returns></returns>
        public int AddShippingInvoice(int orderID, string memberName, decimal shippingPrice, int shippingID,
            string shipCompanyName, string shippingNo, string receiverName, string address, string postalCode, string tel, string email, string admin, DateTime addTime, string remark, int status, bool isReturn)
		{
			// The new ID is the largest existing ID plus one. For example, a highest ID of 7
			// yields "8" and so 8. On an empty table MAX gives NULL, ExecuteScalar returns
			// DBNull.Value, and its ToString is "", which the next line maps to 1.
			string maxID = MeltaRoDB.ExecuteScalar
				(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ShippingInvoiceID) + 1 FROM ShippingInvoice").ToString();
			int curMaxID = int.Parse(maxID == ""?"1":maxID.ToString());
            // Every string argument has its single quotes doubled, so a value it's is written as
            // 'it''s'; because Replace is called on each of them, none may be null. addTime uses
            // the "s" pattern yyyy-MM-ddTHH:mm:ss, which SQL Server reads the same under any
            // language setting, and isReturn is stored as 1 or 0.
            string strSql = "INSERT INTO ShippingInvoice (ShippingInvoiceID,OrderID,MemberName,ShippingPrice,ShippingID,ShipCompanyName,ShippingNo,ReceiverName,Address,PostalCode,Tel,Email,Admin,AddTime,Remark,Status,IsReturn) VALUES "
                + "(" + curMaxID + "," + orderID + ",'" + memberName.Replace("'", "''") + "'," + shippingPrice + "," + shippingID + ",'" + shipCompanyName.Replace("'", "''") + "','" + shippingNo.Replace("'", "''") + "','" + receiverName.Replace("'", "''") + "','" + address.Replace("'", "''") + "','" + postalCode.Replace("'", "''") + "','" + tel.Replace("'", "''") + "','" + email.Replace("'", "''") + "','" + admin.Replace("'", "''") + "','" + addTime.ToString("s") + "','" + remark.Replace("'", "''") + "'," + status + "," + (isReturn == true ? 1 : 0) + ")";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// Returns the ID worked out before the insert; it is not read back from the table.
			return curMaxID;
		}

		/// <summary>
		/// 更新发货单
		/// </summary>
		/// <param name="shippingInvoiceID">发货单ID</param>
		/// <param name="orderID">订单ID</param>
        /// <param name="memberName"></param>
		/// <param name="shippingPrice"></param>
		/// <param name="shippingID"></param>
		/// <param name="shipCompanyName"></param>
		/// <param name="shippingNo"></param>
		/// <param name="receiverName"></param>
        /// <param name="address"></param>
        /// <param name="postalCode"></param>
        /// <param name="tel"></param>
        /// <param name="email"></param>
        /// <param name="admin"></param>
        /// <param name="addTime"></param>
		/// <param name="remark"></param>
		/// <param name="status"></param>
		/// <param name="isReturn"></param>
		/// <returns></returns>
        public int UpdateShippingInvoice(int shippingInvoiceID, int orderID, string memberName, decimal shippingPrice, int shippingID,
            string shipCompanyName, string shippingNo, string receiverName, string address, string postalCode, string tel, string email, string admin, DateTime addTime, string remark, int status, bool isReturn)
		{
			int result = 0;
            // Overwrites every column of the row matching shippingInvoiceID, using the same
            // quoting and date format as AddShippingInvoice, so callers must pass every field and
            // not only the changed ones.
            string strSql = "UPDATE ShippingInvoice Set OrderID = " + orderID + ",MemberName = '" + memberName.Replace("'", "''") + "',ShippingPrice = " + shippingPrice + ",ShippingID = " + shippingID + ",ShipCompanyName = '" + shipCompanyName.Replace("'", "''") + "',ShippingNo = '" + shippingNo.Replace("'", "''") + "',ReceiverName = '" + receiverName.Replace("'", "''") + "',Address = '" + address.Replace("'", "''") + "',PostalCode = '" + postalCode.Replace("'", "''") + "',Tel = '" + tel.Replace("'", "''") + "',Email = '" + email.Replace("'", "''") + "',Admin = '" + admin.Replace("'", "''") + "',AddTime = '" + addTime.ToString("s") + "',Remark = '" + remark.Replace("'", "''") + "',Status = " + status + ",IsReturn = " + (isReturn == true ? 1 : 0) + " Where ShippingInvoiceID = " + shippingInvoiceID;
			try
			{
				// The result is the number of rows affected, which is 0 when no row has that ID.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// A failure while the statement runs comes back as -1 instead of an exception, so
				// callers have to test for -1 as well as 0.
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除发货单
		/// </summary>
		/// <param name="shippingInvoiceIDs">发货单ID集合</param>
		/// <returns></returns>
		public int DeleteShippingInvoice(string shippingInvoiceIDs)
		{
			int result = 0;
			List<string> ids = new List<string>();
			// Splits a comma list and keeps only parts that parse as Int32 after trimming, writing
			// each one out again as a number; for example " 3, x,07" becomes "3,7", and a null
			// argument is treated as an empty string.
			foreach (string part in (shippingInvoiceIDs ?? "").Split(','))
			{
				int id;
				if (int.TryParse(part.Trim(), out id))
				{
					ids.Add(id.ToString());
				}
			}
			// If no part is a valid ID the list becomes IN (), which SQL Server rejects, so the
			// catch below returns -1.
			string sqlStr = "DELETE FROM ShippingInvoice Where ShippingInvoiceID IN ("+string.Join(",", ids.ToArray())+")";
			try
			{
				// Returns the number of rows deleted; IDs that do not exist are ignored rather
				// than reported.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlStr);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 取得最近的发货单类型
		/// </summary>
		/// <param name="orderID">订单ID</param>
		/// <returns></returns>
		public string GetLastShipType(int orderID)
		{
		    // The default "1" is also what an order with no invoice at all returns.
		    string shipType = "1"; // 1为发货单 0为退货单
		    // Only the invoice with the highest ShippingInvoiceID for the order decides the
		    // result.
		    string strSql = "select top 1 IsReturn from ShippingInvoice where OrderID = "+orderID+" order by ShippingInvoiceID desc";
		    object shipTypeObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		    // ExecuteScalar gives null when no row matches; a NULL IsReturn arrives as DBNull,
		    // whose ToString is "", so it falls through to "0".
		    if (shipTypeObj != null)
		    {
		        // A bit column comes back as a boxed bool, whose ToString is "True" or "False";
		        // after lowering, True gives "1" and any other value gives "0".
		        if (shipTypeObj.ToString().ToLower() == "true")
		        {
		            shipType = "1";
		        }
		        else
		        {
		            shipType = "0";
		        }
		    }
		    else
		    {
		        shipType = "1"; // 1为发货单 0为退货单
		    }
		    return shipType;
		}


		/// <summary>
		/// 取得发货单配送公司集合
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetShipCompany()
		{
			// The != '' test also drops NULL names, since a comparison with NULL is not true in
			// SQL. The returned reader stays open and the caller must close it.
			string strSql = "select distinct(ShipCompanyName) from ShippingInvoice where ShipCompanyName != ''";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

        /// <summary>
        /// 获得发货单列表
        /// </summary>
        /// <param name="CurPage"></param>
        /// <param name="PageSize"></param>
        /// <param name="type">发送退货单还是发货单 1为发货单 0为退货单</param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataSet GetList(int CurPage, int PageSize, int type, ref int totalCount)
        {
            //---生成查询条件 
            string Strsql = "ShippingInvoice.OrderID = Orders.OrderID AND ShippingInvoice.ShippingID = Shipping.ShippingID AND IsReturn = " + type;
            // The sort text is handed to the procedure whole, with its leading space and the ORDER
            // BY keyword included.
            string SortExp = " ORDER BY ShippingInvoiceID DESC";//--排序方式 
            //----设置参数，使用存储过程 
            SqlParameter[] parameters ={new SqlParameter("@pagerows",SqlDbType.Int),
                                       new SqlParameter("@pageindex",SqlDbType.Int),
									   new SqlParameter("@tab",SqlDbType.NVarChar,50),
									   new SqlParameter("@keyid",SqlDbType.NVarChar,50),
									   new SqlParameter("@total",SqlDbType.NVarChar,4000),
									   new SqlParameter("@sort",SqlDbType.NVarChar,50),
                                       new SqlParameter("@kid", SqlDbType.NVarChar, 350),
									   new SqlParameter("@tt",SqlDbType.NVarChar,50),
									   new SqlParameter("@rows",SqlDbType.Int)};
            // Values are set by array position, so these indexes must stay in step with the order
            // of the parameter array above.
            parameters[0].Value = PageSize;
            parameters[1].Value = CurPage;
            // Joins three tables, with the join conditions held in Strsql; because they are plain
            // equalities, invoices without a matching order or shipping row do not appear.
            parameters[2].Value = "ShippingInvoice,Orders,Shipping";
            parameters[3].Value = "ShippingInvoiceID";
            parameters[4].Value = Strsql;
            parameters[5].Value = SortExp;
            parameters[6].Value = "ShippingInvoice.*,Orders.OrderNo,Shipping.[Name] AS ShippingName";
            parameters[7].Value = "*";
            // @rows is the only output parameter, and its value exists only after the procedure
            // has run.
            parameters[8].Direction = ParameterDirection.Output;
            //---执行查询，获得数据集
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parameters);
            // totalCount is read after ExecuteDataset because that is when the output value is
            // filled in.
            totalCount = System.Convert.ToInt32(parameters[8].Value);
            return ds;
        }
	}
}

#region 结束部分

#region URLRewriter_RewriteUrl
namespace URLRewriter {
    using System;
    using System.Text;
    using System.Web;
    /// <summary>
    /// Static helpers for request URL rewriting and for expanding paths that start with "~".
    /// </summary>
    internal class RewriterUtils {
        internal static void RewriteUrl(HttpContext context, string sendToUrl) {
            string sendToUrlLessQString = "";
            string filePath = "";
            // Calls the full overload and throws away the path and physical-file values it
            // returns.
            RewriteUrl(context, sendToUrl, out sendToUrlLessQString, out filePath);
        }
        internal static void RewriteUrl(HttpContext context, string sendToUrl, out string sendToUrlLessQString, out string filePath) {
            // Carries the current request's query string over to the target, joining with '?' when
            // the target has none and with '&' otherwise; for example, target "/a.aspx?x=1" with
            // request query "y=2" becomes "/a.aspx?x=1&y=2".
            if (context.Request.QueryString.Count > 0) {
                if (sendToUrl.IndexOf('?') == -1) {
                    sendToUrl = sendToUrl + "?" + context.Request.QueryString.ToString();
                } else {
                    sendToUrl = sendToUrl + "&" + context.Request.QueryString.ToString();
                }
            }
            string queryString = string.Empty;
            sendToUrlLessQString = sendToUrl;
            // The test is > 0, so a '?' at index 0 is not split off and the whole string is kept
            // as the path. In the example above, the path is "/a.aspx" and the query is "x=1&y=2".
            if (sendToUrl.IndexOf('?') > 0) {
                sendToUrlLessQString = sendToUrl.Substring(0, sendToUrl.IndexOf('?'));
                queryString = sendToUrl.Substring(sendToUrl.IndexOf('?') + 1);
            }
            filePath = string.Empty;
            // The physical file is mapped from the path without its query string.
            filePath = context.Server.MapPath(sendToUrlLessQString);
            // The request is rewritten with an empty path-info part and the merged query string.
            context.RewritePath(sendToUrlLessQString, string.Empty, queryString);
        }
        internal static string ResolveUrl(string appPath, string url) {
            // Any URL that is empty or does not start with '~' is returned unchanged.
            if ((url.Length == 0) || (url[0] != '~')) {
                return url;
            }
            // A lone "~" becomes the application path itself.
            if (url.Length == 1) {
                return appPath;
            }
            // For "~/img/a.gif", an application path of "/shop" gives "/shop/img/a.gif", and an
            // application path of "/" gives "/img/a.gif"; a backslash after '~' is treated the
            // same as '/'.
            if ((url[1] == '/') || (url[1] == '\\')) {
                if (appPath.Length > 1) {
                    return (appPath + "/" + url.Substring(2));
                }
                return ("/" + url.Substring(2));
            }
            // With no separator after '~', "~img" and an application path of "/shop" give
            // "/shop/img".
            if (appPath.Length > 1) {
                return (appPath + "/" + url.Substring(1));
            }
            // For a one-character application path such as "/", "~img" gives "/img".
            return (appPath + url.Substring(1));
        }
    }
}
#endregion
#endregion
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using MeltaRo.Entity;
	using MeltaRo.Common;
	using MeltaRo.DBUtility;

	/// <summary>
	/// OrderOpLogDB 的摘要说明。
	/// </summary>
	internal class OrderOpLogDB
	{
		/// <summary>
		/// 根据编号，取得订单操作日志详情
		/// </summary>
		/// <param name="id">编号</param>
		/// <returns></returns>
		public static OrderOpLogDetail GetOrderOpLogDetail(string id)
		{
			// The ID is bound as a VarChar(36) parameter rather than written into the SQL text.
			SqlParameter[] param = {
				MeltaRoDB.AddInParam("@id", SqlDbType.VarChar, 36, id)};

			string strSql =
				"SELECT "
				+ "ID,"
				+ "OrderID,"
				+ "OrderNo,"
				+ "PreStatus,"
				+ "PreStatusInfo,"
				+ "OPStatus,"
				+ "OPStatusInfo,"
				+ "Operator,"
				+ "OPName,"
				+ "OPTime,"
				+ "OPRule,"
				+ "OPDesc,"
				+ "OPRemark,"
				+ "Status "
				+ "FROM OrderOpLog "
				+ "WHERE ID = @id";
			SqlDataReader reader = 
				MeltaRoDB.ExecuteReader(CommandType.Text, strSql, param);
			// If no row matches, the method returns null; the reader is closed on both branches
			// before returning.
			if (reader.Read()) 
			{
				OrderOpLogDetail orderOpLogDetail =new OrderOpLogDetail();
				// The ID is copied from the argument, so ordinal 0 is not read.
				orderOpLogDetail.ID=id;
				orderOpLogDetail.OrderID=reader.GetInt32(1);
				orderOpLogDetail.OrderNo=reader.GetString(2);
				orderOpLogDetail.PreStatus=Utils.GetDbIntValue(reader.GetInt32(3),0);
				orderOpLogDetail.PreStatusInfo=Utils.GetDbStringValue(reader.GetString(4),"");
				orderOpLogDetail.OpStatus=Utils.GetDbIntValue(reader.GetInt32(5),0);
				orderOpLogDetail.OpStatusInfo=Utils.GetDbStringValue(reader.GetString(6),"");
				orderOpLogDetail.Operator=reader.GetInt32(7);
				orderOpLogDetail.OpName=Utils.GetDbStringValue(reader.GetString(8),"");
				orderOpLogDetail.OpTime=reader.GetDateTime(9);
				orderOpLogDetail.OpRule=Utils.GetDbStringValue(reader.GetString(10),"");
				orderOpLogDetail.OpDesc=Utils.GetDbStringValue(reader.GetString(11),"");
				orderOpLogDetail.OpRemark=Utils.GetDbStringValue(reader.GetString(12),"");
				orderOpLogDetail.Status=reader.GetInt32(13);
				reader.Close();
				return orderOpLogDetail;
			} 
			else
			{
				reader.Close();
				return null;
			}

		}

		/// <summary>
		/// 取得所有订单操作日志
		/// </summary>
		/// <returns></returns>
		public static SqlDataReader GetOrderOpLogs()
		{
			string strSql =
				"SELECT * "
				+ "FROM OrderOpLog "
				+ "ORDER BY ID ";
			// Returns an open reader over every log row ordered by ID, and the caller must close
			// it.
			return MeltaRoDB.ExecuteReader(CommandType.Text, strSql);
		}

		/// <summary>
		/// 增加一个订单操作日志
		/// </summary>
		/// <param name="orderOpLogDetail">订单操作日志</param>
		/// <returns></returns>
		public static int AddOrderOpLog(OrderOpLogDetail orderOpLogDetail)
		{

			SqlParameter[] param = {
				MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4, orderOpLogDetail.OrderID),
				MeltaRoDB.AddInParam("@orderNo", SqlDbType.VarChar, 50, orderOpLogDetail.OrderNo),
				MeltaRoDB.AddInParam("@preStatus", SqlDbType.Int, 4, orderOpLogDetail.PreStatus),
				MeltaRoDB.AddInParam("@preStatusInfo", SqlDbType.VarChar, 20, orderOpLogDetail.PreStatusInfo),
				MeltaRoDB.AddInParam("@oPStatus", SqlDbType.Int, 4, orderOpLogDetail.OpStatus),
				MeltaRoDB.AddInParam("@oPStatusInfo", SqlDbType.VarChar, 20, orderOpLogDetail.OpStatusInfo),
				MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4, orderOpLogDetail.Operator),
				MeltaRoDB.AddInParam("@oPName", SqlDbType.VarChar, 20, orderOpLogDetail.OpName),
				MeltaRoDB.AddInParam("@oPTime", SqlDbType.DateTime, 8, orderOpLogDetail.OpTime),
				MeltaRoDB.AddInParam("@oPRule", SqlDbType.VarChar, 50, orderOpLogDetail.OpRule),
				MeltaRoDB.AddInParam("@oPDesc", SqlDbType.VarChar, 200, orderOpLogDetail.OpDesc),
				MeltaRoDB.AddInParam("@oPRemark", SqlDbType.VarChar, 200, orderOpLogDetail.OpRemark),
				MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, orderOpLogDetail.Status)};

			// ID is not in the insert column list, so the new row's ID is not set by this code.
			string strSql =
				"insert into OrderOpLog(OrderID,OrderNo,PreStatus,PreStatusInfo,OPStatus,OPStatusInfo,Operator,OPName,OPTime,OPRule,OPDesc,OPRemark,Status) values (@OrderID,@OrderNo,@PreStatus,@PreStatusInfo,@OPStatus,@OPStatusInfo,@Operator,@OPName,@OPTime,@OPRule,@OPDesc,@OPRemark,@Status)";
			// Returns the number of rows inserted.
			return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, param);
		}

		/// <summary>
		/// 更新一个订单操作日志
		/// </summary>
		/// <param name="id">编号</param>
		/// <param name="orderOpLogDetail">订单操作日志</param>
		/// <returns></returns>
		public static int UpdateOrderOpLog(string id, OrderOpLogDetail orderOpLogDetail)
		{

			SqlParameter[] param = {
				MeltaRoDB.AddInParam("@id", SqlDbType.VarChar, 36, id),
				MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4, orderOpLogDetail.OrderID),
				MeltaRoDB.AddInParam("@orderNo", SqlDbType.VarChar, 50, orderOpLogDetail.OrderNo),
				MeltaRoDB.AddInParam("@preStatus", SqlDbType.Int, 4, orderOpLogDetail.PreStatus),
				MeltaRoDB.AddInParam("@preStatusInfo", SqlDbType.VarChar, 20, orderOpLogDetail.PreStatusInfo),
				MeltaRoDB.AddInParam("@oPStatus", SqlDbType.Int, 4, orderOpLogDetail.OpStatus),
				MeltaRoDB.AddInParam("@oPStatusInfo", SqlDbType.VarChar, 20, orderOpLogDetail.OpStatusInfo),
				MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4, orderOpLogDetail.Operator),
				MeltaRoDB.AddInParam("@oPName", SqlDbType.VarChar, 20, orderOpLogDetail.OpName),
				MeltaRoDB.AddInParam("@oPTime", SqlDbType.DateTime, 8, orderOpLogDetail.OpTime),
				MeltaRoDB.AddInParam("@oPRule", SqlDbType.VarChar, 50, orderOpLogDetail.OpRule),
				MeltaRoDB.AddInParam("@oPDesc", SqlDbType.VarChar, 200, orderOpLogDetail.OpDesc),
				MeltaRoDB.AddInParam("@oPRemark", SqlDbType.VarChar, 200, orderOpLogDetail.OpRemark),
				MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, orderOpLogDetail.Status)};

			// Overwrites every column of the log row whose ID matches, so all fields of
			// orderOpLogDetail must be filled in.
			string strSql =
				"update OrderOpLog set "
				+ "OrderID = @OrderID,"
				+ "OrderNo = @OrderNo,"
				+ "PreStatus = @PreStatus,"
				+ "PreStatusInfo = @PreStatusInfo,"
				+ "OPStatus = @OPStatus,"
				+ "OPStatusInfo = @OPStatusInfo,"
				+ "Operator = @Operator,"
				+ "OPName = @OPName,"
				+ "OPTime = @OPTime,"
				+ "OPRule = @OPRule,"
				+ "OPDesc = @OPDesc,"
				+ "OPRemark = @OPRemark,"
				+ "Status = @Status "
				+ "where ID = @id";
			// Returns the number of rows updated, which is 0 when no row has that ID.
			return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, param);
		}

		/// <summary>
		/// 删除一个订单操作日志
		/// </summary>
		/// <param name="id">编号</param>
		/// <returns></returns>
		public static int DeleteOrderOpLog(string id)
		{
            string strSql = "delete from OrderOpLog where ID = @id";
			SqlParameter[] param = {
				MeltaRoDB.AddInParam("@id", SqlDbType.VarChar, 36, id)};
			// Returns the number of rows deleted.
			return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, param);
		}

	}
}
namespace MeltaRo.Utility
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using MeltaRo.DBUtility;

    /// <summary>
    /// MemberDetails 的摘要说明。
    /// </summary>
    public class MemberDetails
    {
        /// <summary>
        /// Plain public fields with no logic, filled in and read by other code.
        /// </summary>
        public int MemberID;//用户ID
        public string Name;//用户名
        public string Password;//用户密码
        public string Email;//用户邮箱
        public bool HideEmail;//邮箱是否隐藏，当为true时表示不隐藏，为false时表示隐藏 
        public int GroupId;//用户组ID
        public string GroupName;//用户组名称
        public decimal Discount;//用户组折扣
        public string Remarks;//管理员备注信息
        public DateTime AddDate;//会员注册日期
        public string QQ;//QQ
        public string Phone;//联系电话
        public string MSN;//MSN
        public string Question;//密码提示问题
        public string Answer;//密码提示答案
        public bool Sex;//性别
        public DateTime Birthday;//生日
        public string Realname;//真实姓名
        public DateTime LastLog;//上次登录时间
        public int LogTimes;//累计登录次数
        public string Photo;//头像图片路径
        public string Introduction;//自我介绍
        public decimal AdvancePayment;//预付款,购物时使用,交易完成后添加记录
        public int Score;//用户的积分（消费积分）,购物时根据积分兑换规则进行兑换计算。
        public int Status;//会员状态，1为激活，2为未激活，3为冻结，4为删除
        public string Code;//邮箱认证校验码
        public decimal Finance;//会员理财(投资或分成)金额
        public int From;//会员来源,0：母后台会员，1：子后台会员, 2:子域名会员,3;APP会员   
        public int SupplierID;//公司ID
        public decimal Expenditure;//会员累计投资总额,
        public string CardNo;//身份证
        public string Mobile;//手机
        public string AddressIDs;//地址
        public string Address;
        public string PostCode;//邮政编码
        public decimal Spending;//会员消费金额
        public string Logo;//图片
    }

    /// <summary>
    /// 会员最后添加的一条地址详情
    /// </summary>
    public class MemberLastAddress
    {
        /// <summary>
        /// Two parallel sets of contact fields, one for the buyer and one for the receiver, held as
        /// plain strings.
        /// </summary>
        public string BuyerName;
        public string BuyerPhone;
        public string BuyerEmail;
        public string BuyerAddress;
        public string BuyerPostalcode;
        public string ReceiverName;
        public string ReceiverPhone;
        public string ReceiverEmail;
        public string ReceiverAddress;
        public string ReceiverPostalcode;
    }
}
