/*
 * Maps rows of the OrderInvoice table to OrderInvoiceDetails and writes them back through SQL text
 * built by concatenation. An entity can be filled in two ways: by querying on an order ID through
 * a reader, or from an already-loaded DataTable. Both take only the first row and set IsDetails by
 * comparing the value's text with "1". Inserts pick their ID as the current maximum plus one, and
 * every write returns -1 on failure. Deletion by order accepts a comma-separated ID list, which is
 * checked number by number before being placed into an IN clause.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// OrderInvoiceDetails 的摘要说明。
	/// </summary>
	public class OrderInvoiceDetails
	{
		public int OrderInvoiceID;
		public int OrderID;
		public int InvoiceType;
		public string InvoiceHead;
		/// <summary>
		/// Written as 1 or 0 by the write methods, and read back as true only when the stored
		/// value's text is "1".
		/// </summary>
		public bool IsDetails;
		public string InvoiceContent;

	}

	public class OrderInvoiceDB
	{
		/// <summary>
		/// 得到OrderInvoice实例
		/// </summary>
		/// <param name="orderID">订单ID</param>
		/// <returns>OrderInvoice实例</returns>
		public OrderInvoiceDetails GetOrderInvoiceDetails(int orderID)
		{
			string sql = "SELECT OrderInvoiceID,OrderID,InvoiceType,InvoiceHead,IsDetails,InvoiceContent FROM OrderInvoice WHERE OrderID = " + orderID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			OrderInvoiceDetails orderInvoiceInfo = new OrderInvoiceDetails();
			// Only the first row is mapped if an order has several invoices. With no row, an
			// all-default entity is returned.
			if (dr.HasRows)
			{
				dr.Read();
				orderInvoiceInfo.OrderInvoiceID = dr.GetInt32(0);
				orderInvoiceInfo.OrderID = dr.GetInt32(1);
				orderInvoiceInfo.InvoiceType = dr.GetInt32(2);
				orderInvoiceInfo.InvoiceHead = dr.GetString(3);
				// Any text other than "1" yields false.
				orderInvoiceInfo.IsDetails = dr.GetValue(4).ToString() == "1";
				orderInvoiceInfo.InvoiceContent = dr.GetString(5);
			}
			dr.Close();
			return orderInvoiceInfo;
		}

        /// <summary>
        /// 得到OrderInvoice实例
        /// </summary>
        /// <returns>OrderInvoice实例</returns>
        public static OrderInvoiceDetails GetOrderInvoiceDetails(DataTable dt)
        {
            // Static and free of database calls. The table must carry every named column, and
            // Convert.ToInt32 throws on a DBNull, while Convert.ToString turns DBNull into "".
            OrderInvoiceDetails orderInvoiceInfo = new OrderInvoiceDetails();
            if (dt.Rows.Count > 0)
            {
                orderInvoiceInfo.OrderInvoiceID = Convert.ToInt32(dt.Rows[0]["OrderInvoiceID"]);
                orderInvoiceInfo.OrderID = Convert.ToInt32(dt.Rows[0]["OrderID"]);
                orderInvoiceInfo.InvoiceType = Convert.ToInt32(dt.Rows[0]["InvoiceType"]);
                orderInvoiceInfo.InvoiceHead = Convert.ToString(dt.Rows[0]["InvoiceHead"]);
                orderInvoiceInfo.IsDetails = Convert.ToString(dt.Rows[0]["IsDetails"]) == "1";
                orderInvoiceInfo.InvoiceContent = Convert.ToString(dt.Rows[0]["InvoiceContent"]);
            }
            return orderInvoiceInfo;
        }
        /// <summary>
        /// 取得OrderInvoice列表
        /// </summary>
        /// <returns>结果集</returns>
        public SqlDataReader GetOrderInvoices()
        {
            string sql = "SELECT * FROM OrderInvoice ORDER BY OrderInvoiceID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

		/// <summary>
		/// 增加一个OrderInvoice
		/// </summary>
		/// <returns>成功返回新增ID</returns>
        public int AddOrderInvoice(int orderID, int invoiceType, string invoiceHead, bool isDetails, string invoiceContent)
		{
			// Max over an empty table is NULL, whose text "" becomes ID 1. Otherwise IDs up to 12
			// give 13. These two lines run outside the try, so their failures propagate.
			string minID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderInvoiceID) + 1 FROM OrderInvoice").ToString();
			int orderInvoiceID = int.Parse(minID == "" ? "1" : minID.ToString());
			// The flag is emitted as 1 or 0 so the "1" comparison on read maps it back. Both
			// strings have their quotes doubled, and null strings throw here, before the try.
			string sql = "INSERT INTO OrderInvoice (OrderInvoiceID,OrderID,InvoiceType,InvoiceHead,IsDetails,InvoiceContent) VALUES (" + orderInvoiceID + "," + orderID + "," + invoiceType + ",'" + invoiceHead.Replace("'", "''") + "'," + (isDetails ? "1" : "0") + ",'" + invoiceContent.Replace("'", "''") + "')";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				orderInvoiceID = -1;
			}
			return orderInvoiceID;
		}

		/// <summary>
		/// 更新一个OrderInvoice
		/// </summary>
		/// <returns>成功则返回更新个数</returns>
		public int UpdateOrderInvoice(int orderInvoiceID, int orderID, int invoiceType, string invoiceHead, bool isDetails, string invoiceContent)
		{
			int result = 0;
			// Every column except the key is overwritten, so callers must pass the full current
			// values, not just the changed ones.
			string sql = "UPDATE OrderInvoice Set OrderID = " + orderID + ",InvoiceType = " + invoiceType + ",InvoiceHead = '" + invoiceHead.Replace("'", "''") + "',IsDetails = " + (isDetails ? "1" : "0") + ",InvoiceContent = '" + invoiceContent.Replace("'", "''") + "' Where OrderInvoiceID = " + orderInvoiceID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 按照OrderID删除OrderInvoice
        /// </summary>
        public int DeleteInvoiceByOrderID(string orderIDs)
        {
            int result = 0;
            // Null is treated as empty, and "" splits into one empty piece that fails parsing, so
            // the method returns -1 without touching the database. "3, 5,7" passes because each
            // piece is trimmed; "3," fails on its empty last piece.
            foreach (string id in (orderIDs ?? "").Split(','))
            {
                int value;
                if (!int.TryParse(id.Trim(), out value))
                {
                    // A malformed list gives the same -1 as a database error.
                    return -1;
                }
            }
            // The original string, spaces included, goes into the IN list; this is valid once
            // every piece has parsed as an integer.
            string sql = "DELETE FROM OrderInvoice Where OrderID in (" + orderIDs + ")";
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                result = -1;
            }
            return result;
        }


	}
}
