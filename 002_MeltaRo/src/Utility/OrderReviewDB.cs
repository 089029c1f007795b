/*
 * Reads and writes rows of the OrderReview table through the static MeltaRoDB helpers, and uses
 * OrderReviewDetails as the in-memory form of one row. Each method builds its own SQL text and
 * runs it on MeltaRoDB.ConnectionString. It then returns a reader, a table, a details object, a
 * new ID or a row count; nothing is kept between calls. Methods that return SqlDataReader pass the
 * open reader to the caller, who must close it. The write methods turn any exception into -1, so
 * callers can tell failure from a zero-row result by its sign.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Net.Mail;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 用于OrderReviewDetails的实体类
	/// </summary>
	public class OrderReviewDetails
	{
		public int OrderReviewID;  // OrderReviewID - int
		public int OrderID;  // OrderID - int
		public string Body;  // Body - nvarchar(2000)
		public string Reply;  // Reply - nvarchar(2000)
		public int Type;  // Type - tinyint
		public DateTime AddTime;  // AddTime - datetime
		public string IP;  // IP - varchar(20)
		
		
	}
	
	/// <summary>
	/// 数据访问类:OrderReviewDB
	/// </summary>
	public class OrderReviewDB
	{
		/// <summary>
		/// 取得所有订单备注
		/// </summary>
		/// <returns>sqlDataReader</returns>
		public SqlDataReader GetOrderReviews()
		{
			// Rows are ordered by Reply text in ascending order first, so an empty Reply comes
			// before any written reply. AddTime DESC only orders rows that share the same Reply
			// value.
			string strSql = "SELECT * FROM OrderReview ORDER BY Reply,AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}
		/// <summary>
		/// 取得所有订单备注
		/// </summary>
		/// <returns>DataTable</returns>
		public DataTable GetOrderReviewsTable()
		{
			string strSql = "SELECT * FROM OrderReview ORDER BY Reply,AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// The single SELECT fills exactly one table, so Tables[0] holds every row.
			return ds.Tables[0];
		}

		/// <summary>
		/// 按订单备注查询取得订单备注细节
		/// </summary>
		/// <param name ="orderReviewID">OrderReviewID - int</param>
		/// <returns>OrderReviewDetails</returns>
		public OrderReviewDetails GetOrderReviewDetails(int orderReviewID)
		{
			// The columns below are read by position, so this column order must stay in step with
			// the GetXxx indexes.
			string strSql = "SELECT OrderReviewID,OrderID,Body,Reply,Type,AddTime,IP FROM OrderReview WHERE	OrderReviewID = " + orderReviewID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// When no row matches, an empty Details comes back with OrderID 0, null strings and
			// AddTime at DateTime.MinValue. A missing ID does not raise an exception.
			OrderReviewDetails Details = new OrderReviewDetails();
			if (reader.HasRows)
			{
				reader.Read();
				// The ID is taken from the argument rather than from column 0; for a matched row
				// the two are equal.
				Details.OrderReviewID = orderReviewID;
				Details.OrderID = reader.GetInt32(1);
				// GetString throws on DBNull, so Body, Reply and IP are expected to be non-null in
				// every row read here.
				Details.Body = reader.GetString(2);
				Details.Reply = reader.GetString(3);
				Details.Type = reader.GetInt32(4);
				Details.AddTime = reader.GetDateTime(5);
				Details.IP = reader.GetString(6);
			}
			// The reader is closed before returning, because Details already holds every value
			// that was needed.
			reader.Close();
			return Details;
		}

		/// <summary>
		/// 新增
		/// </summary>
		/// <param name ="orderID">OrderID - int</param>
		/// <param name ="body">Body - nvarchar(2000)</param>
		/// <param name ="reply">Reply - nvarchar(2000)</param>
		/// <param name ="type">Type - tinyint</param>
		/// <param name ="addTime">AddTime - datetime</param>
		/// <param name ="iP">IP - varchar(20)</param>
		/// <returns>The new OrderReviewID</returns>
		public int AddOrderReview(int orderID, string body, string reply, int type, DateTime addTime, string iP)
		{
			// On an empty table Max(...) + 1 is NULL, which ToString renders as an empty string,
			// and the next line maps that to ID 1. For example, with IDs 1 to 7 present the new ID
			// is 8.
			string strTemp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderReviewID) + 1 FROM OrderReview").ToString(); 
			int orderReviewID = int.Parse(strTemp == "" ? "1" : strTemp);/*获取ID最大值*/
			try
			{
				// Single quotes are doubled inside each string literal. addTime uses the sortable
				// "s" format (yyyy-MM-ddTHH:mm:ss), so SQL Server reads the date the same way
				// under any culture.
				string strSql = "INSERT INTO OrderReview (OrderReviewID,OrderID,Body,Reply,Type,AddTime,IP) VALUES (" + orderReviewID + "," + orderID + ",'" + body.Replace("'", "''") + "','" + reply.Replace("'", "''") + "'," + type + ",'" + addTime.ToString("s") + "','" + iP.Replace("'", "''") + "')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// Only a failure of the INSERT is caught here; an exception while reading the max
				// ID above reaches the caller.
				orderReviewID = -1;
			}
			return orderReviewID;
		}

		/// <summary>
		/// 更新订单备注
		/// </summary>
		/// <param name ="orderReviewID">OrderReviewID - int</param>
		/// <param name ="orderID">OrderID - int</param>
		/// <param name ="body">Body - nvarchar(2000)</param>
		/// <param name ="reply">Reply - nvarchar(2000)</param>
		/// <param name ="type">Type - tinyint</param>
		/// <param name ="addTime">AddTime - datetime</param>
		/// <param name ="iP">IP - varchar(20)</param>
		/// <returns>int</returns>
		public int UpdateOrderReview(int orderReviewID, int orderID, string body, string reply, int type, DateTime addTime, string iP)
		{
			int rowsAffected = 0;
			try
			{
				// Every column except the key is overwritten, so callers must pass the current
				// values of any fields they do not mean to change. The result is 1 for an existing
				// ID, 0 when none matches, and -1 on an exception.
				string strSql = "UPDATE OrderReview SET	OrderID = " + orderID + ",Body = '" + body.Replace("'", "''") + "',Reply = '" + reply.Replace("'", "''") + "',Type = " + type + ",AddTime = '" + addTime.ToString("s") + "',IP = '" + iP.Replace("'", "''") + "' WHERE OrderReviewID = " + orderReviewID;
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name ="orderReviewID">OrderReviewID - int</param>
		/// <returns>int</returns>
		public int DeleteOrderReview(int orderReviewID)
		{
			int rowsAffected = 0;
			try
			{
				// A count of 0 means no row had that ID, which is distinct from -1 for an
				// exception.
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
				"DELETE FROM OrderReview WHERE OrderReviewID = " + orderReviewID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

        public SqlDataReader GetOrderReviewsReply(int memberID)
        {
            // The join keeps only reviews on orders of the given member whose Reply is non-empty,
            // and returns the five newest. A NULL Reply is also excluded, because <> '' is not
            // true for NULL.
            string strSql = "SELECT top 5 * FROM OrderReview,Orders where OrderReview.OrderID = Orders.OrderID and Orders.MemberID = " + memberID + " and OrderReview.Reply <> '' ORDER BY OrderReview.AddTime desc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }
        /// <summary>
        /// 得到某个用户的订单咨询
        /// </summary>
        public DataTable GetOrderReviews(int memberID, int type, int orderID)
        {
            // SELECT * over both tables returns OrderID twice, so the OID alias gives callers one
            // unambiguous order ID column.
            string strSql = "SELECT *,Orders.OrderID as OID FROM OrderReview,Orders where OrderReview.OrderID = Orders.OrderID and Orders.MemberID = " + memberID;
            // Zero for type or orderID means that field is not filtered. For example, (5, 0, 0)
            // returns all of member 5's reviews, and (5, 2, 0) returns only those of type 2.
            if (type != 0) strSql += " and Type =" + type;
            if (orderID != 0) strSql += " and OrderReview.OrderID =" + orderID;
            strSql += " ORDER BY  OrderReview.AddTime desc";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return ds.Tables[0];
        }

        //计算未回复的客户咨询数
        /// <returns>int</returns>
        public int GetOrderReviewsNoReply()
        {
            int count = 0;
            try
            {
                // Only rows whose Reply is exactly empty are counted; rows with a NULL Reply are
                // not.
                string strSql = "SELECT Count(*) FROM OrderReview where Reply = ''";
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
                count = int.Parse(obj.ToString());
            }
            catch
            {
                // Any failure reports 0, which is the same value as having no unanswered reviews.
                count = 0;
            }
            return count;
        }

        //回复客户订单咨询
        public int UpdateOrderReview(int orderReviewID, string body, string reply)
        {
            // This overload changes only Body and Reply and leaves OrderID, Type, AddTime and IP
            // as stored. Its return codes match the full update.
            string strSql = "UPDATE OrderReview SET Body =  '" + body.Replace("'", "''") + "',Reply =  '" + reply.Replace("'", "''") + "' WHERE OrderReviewID = " + orderReviewID;
            int rowsAffected = 0;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                rowsAffected = -1;
            }
            return rowsAffected;
        }
	}
}
