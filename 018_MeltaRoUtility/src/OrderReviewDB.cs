/*
 * Reads and writes OrderReview rows, each holding an order ID, a body, a reply, a type, a time and
 * an IP. Unanswered reviews are those whose Reply is the empty string. The full listings sort by
 * Reply ascending so blank replies come first, then newest first. Member-specific queries join
 * OrderReview to Orders on OrderID and filter by Orders.MemberID. Writes concatenate SQL text with
 * quotes doubled and report -1 on failure, and inserts take the maximum ID plus one.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	public class OrderReviewDB
	{

		/// <summary>
		/// 取得OrderReview列表
		/// </summary>
		/// <returns>结果集</returns>
		public SqlDataReader GetOrderReviews()
		{
			// Blank replies sort ahead of answered ones, newest first among equal replies. The
			// reader is returned open for the caller to close.
			string sql = "SELECT * FROM OrderReview ORDER BY Reply,AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}

		/// <summary>
		/// 取得OrderReview列表
		/// </summary>
		/// <returns>结果集</returns>
		public DataTable GetOrderReviewsTable()
		{
			string sql = "SELECT * FROM OrderReview ORDER BY Reply,AddTime DESC";
			DataSet dsOrderReview = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			// Only the first table of the returned DataSet is used, since the statement has a
			// single SELECT.
			return dsOrderReview.Tables[0];
		}

		/// <summary>
		/// 得到OrderReview实体
		/// </summary>
		/// <param name="orderReviewID">OrderReviewID</param>
		/// <returns>OrderReview实体</returns>
		public OrderReviewDetails GetOrderReviewDetails(int orderReviewID)
		{
			string sql = "SELECT OrderReviewID,OrderID,Body,Reply,Type,AddTime,IP FROM OrderReview WHERE	OrderReviewID = " + orderReviewID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			OrderReviewDetails orderReviewInfo = new OrderReviewDetails();
			if (dr.HasRows)
			{
				dr.Read();
				// Taken from the argument, since the WHERE clause fixes it. The string and date
				// getters below throw if a matching row holds NULL in those columns.
				orderReviewInfo.OrderReviewID = orderReviewID;
				orderReviewInfo.OrderID = dr.GetInt32(1);
				orderReviewInfo.Body = dr.GetString(2);
				orderReviewInfo.Reply = dr.GetString(3);
				orderReviewInfo.Type = dr.GetInt32(4);
				orderReviewInfo.AddTime = dr.GetDateTime(5);
				orderReviewInfo.IP = dr.GetString(6);

			}
			dr.Close();
			return orderReviewInfo;
		}

		/// <summary>
		/// 增加一个OrderReview
		/// </summary>
		/// <returns>成功返回新增ID</returns>
        public int AddOrderReview(int orderID, string body, string reply, int type, DateTime addTime, string iP)
		{
			// Empty table gives "" and so ID 1. These lines sit outside the try, so their failures
			// propagate to the caller instead of becoming -1.
			string minID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderReviewID) + 1 FROM OrderReview").ToString();
            int orderReviewID = int.Parse(minID == "" ? "1" : minID.ToString());
			try
			{
				// The "s" format writes the time as culture-independent yyyy-MM-ddTHH:mm:ss text.
				// Because the statement is built inside the try, a null body, reply or iP yields
				// -1 rather than an exception.
				string sql = "INSERT INTO OrderReview (OrderReviewID,OrderID,Body,Reply,Type,AddTime,IP) VALUES (" + orderReviewID + "," + orderID + ",'" + body.Replace("'", "''") + "','" + reply.Replace("'", "''") + "'," + type + ",'" + addTime.ToString("s") + "','" + iP.Replace("'", "''") + "')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				orderReviewID = -1;
			}
			return orderReviewID;
		}

		/// <summary>
		/// 更新一个OrderReview
		/// </summary>
        public int UpdateOrderReview(int orderReviewID, int orderID, string body, string reply, int type, DateTime addTime, string iP)
		{
			int result = 0;
			try
			{
				// Overwrites every column, AddTime included, so passing a new time changes the
				// review's position in the time-ordered listings.
				string sql = "UPDATE OrderReview SET	OrderID = " + orderID + ",Body = '" + body.Replace("'", "''") + "',Reply = '" + reply.Replace("'", "''") + "',Type = " + type + ",AddTime = '" + addTime.ToString("s") + "',IP = '" + iP.Replace("'", "''") + "' WHERE OrderReviewID = " + orderReviewID;
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除一个OrderReview
		/// </summary>
		/// <param name="orderReviewID">要删除的行OrderReviewID</param>
		/// <returns>删除行数</returns>
		public int DeleteOrderReview(int orderReviewID)
		{
			int result = 0;
			try
			{
				// Returns rows deleted: 0 when the ID is absent, -1 on error.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM OrderReview WHERE OrderReviewID = " + orderReviewID);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 取得OrderReviewsReply列表
        /// </summary>
        /// <returns>结果集</returns>
        public SqlDataReader GetOrderReviewsReply(int memberID)
        {
            // Gives the five most recent answered reviews on the member's orders. Reply <> '' also
            // excludes NULL replies, because a comparison with NULL is never true.
            string sql = "SELECT top 5 * FROM OrderReview,Orders where OrderReview.OrderID = Orders.OrderID and Orders.MemberID = " + memberID + " and OrderReview.Reply <> '' ORDER BY OrderReview.AddTime desc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Zero for type or orderID means "no filter". For example, type 2 with orderID 0 appends
        /// only "and OrderReview.Type =2". The OID alias names the order ID once, since SELECT *
        /// returns OrderID from both tables.
        /// </summary>
        public DataTable GetOrderReviews(int memberID, int type, int orderID)
        {
            string sql = "SELECT *,Orders.OrderID as OID FROM OrderReview,Orders where OrderReview.OrderID = Orders.OrderID and Orders.MemberID = " + memberID;
            if (type != 0)
            {
                sql = sql + " and OrderReview.Type =" + type;
            }
            if (orderID != 0)
            {
                sql = sql + " and OrderReview.OrderID =" + orderID;
            }
            sql = sql + " ORDER BY  OrderReview.AddTime desc";
            DataSet dsOrderReview = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return dsOrderReview.Tables[0];
        }

        public int GetOrderReviewsNoReply()
        {
            int result = 0;
            try
            {
                // Counts reviews whose Reply is exactly ''; NULL replies are not counted.
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Count(*) FROM OrderReview where Reply = ''");
                result = int.Parse(obj.ToString());
            }
            catch
            {
                // Any failure also gives 0, so 0 cannot tell "none pending" from a failed query.
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 更新一个OrderReview
        /// </summary>
        public int UpdateOrderReview(int orderReviewID, string body, string reply)
        {
            // Changes only body and reply, leaving order, type, time and IP as stored.
            string sql = "UPDATE OrderReview SET Body =  '" + body.Replace("'", "''") + "',Reply =  '" + reply.Replace("'", "''") + "' WHERE OrderReviewID = " + orderReviewID;
            int result = 0;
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
        /// 更新一个OrderReview
        /// </summary>
        public int UpdateOrderReview(int orderReviewID, string reply)
        {
            // Sets the reply alone. Writing '' returns the review to the unanswered count.
            string sql = "UPDATE OrderReview SET Reply =  '" + reply.Replace("'", "''") + "' WHERE OrderReviewID = " + orderReviewID;
            int result = 0;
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
        /// 获取订单评论
        /// </summary>
        public DataTable GetReviews(int orderID)
        {
            // Lists every review of one order, newest first, with the same OID alias as the member
            // query.
            string sql = "SELECT *,Orders.OrderID as OID FROM OrderReview,Orders where OrderReview.OrderID = Orders.OrderID and Orders.OrderID = " + orderID + " ORDER BY  OrderReview.AddTime desc";
            return  MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

	}
}
