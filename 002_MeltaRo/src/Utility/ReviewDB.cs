/*
 * Data access for the Review table, which holds both product reviews and shop messages: ProductID
 * 0 marks a shop message and any other value a product. Every method builds a SQL text command and
 * passes it to the MeltaRoDB helper with its connection string, getting back a reader, the first
 * table of a DataSet, a scalar or a non-query result. Methods that return a SqlDataReader leave it
 * open, so the caller has to close it. Write and count methods catch every exception and report -1
 * or 0 instead, while the list and detail reads let exceptions reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Web;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 留言，评论访问类.
	/// </summary>
	public class ReviewDB
	{
		/// <summary>
		/// 读取全部留言.
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetReviews()
		{
			// Every column in ReviewID order, returned as an open reader for the caller to close.
			string strSql = "SELECT * FROM Review "
				+ "ORDER BY ReviewID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
		/// <summary>
		/// 读取留言详细信息.
		/// </summary>
		/// <param name="reviewID">留言ID</param>
		/// <returns></returns>
		public ReviewDetails GetReviewDetails(int reviewID)
		{
			// The columns are listed explicitly so the ordinal reads below line up: ordinal 1 is
			// ProductID and 12 is IsToMessage. Reordering this list means changing every GetXxx
			// index.
			string strSql = "SELECT ReviewID,ProductID,UserName,Email,HideEmail,Body,Reply,AddTime,IP,MemberID,Status,Score,IsToMessage FROM Review WHERE"
				+ "	ReviewID = " + reviewID;
			SqlDataReader reader = 
				MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			ReviewDetails details = new ReviewDetails();
			// With no matching row a fresh ReviewDetails with default fields is still returned, so
			// a missing review shows up as ReviewID 0 and strings left null, never as a null
			// object.
			if (reader.HasRows)
			{
				reader.Read();
				details.ReviewID = reviewID;
				details.ProductID = reader.GetInt32(1);
				details.UserName = reader.GetString(2);
				details.Email = reader.GetString(3);
				// The flag is true only when the value's text is exactly "1"; any other text gives
				// false.
				details.HideEmail = reader.GetValue(4).ToString()=="1"?true:false;
				details.Body = reader.GetString(5);
				details.Reply = reader.GetString(6);
				details.AddTime = reader.GetDateTime(7);
				details.IP = reader.GetString(8);
				details.MemberID = reader.GetInt32(9);
				details.Status = reader.GetInt32(10);
                details.Score = reader.GetInt32(11);
				details.IsToMessage = reader.GetValue(12).ToString()=="1"?true:false;
			}
			// The reader is closed here because it never leaves this method.
			reader.Close();
			return details;
		}
		/// <summary>
		/// 添加新留言.
		/// </summary>
		/// <param name="productID">商品ID(0为商店留言)</param>
		/// <param name="userName">昵称</param>
		/// <param name="email">电子邮件</param>
		/// <param name="hideEmail">隐藏电子邮件</param>
		/// <param name="body">留言内容</param>
		/// <param name="reply">答复</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="iP">IP</param>
		/// <param name="memberID">会员ID(0表示匿名用户)</param>
		/// <param name="status">审核情况</param>
		/// <returns></returns>
		public int AddReview(int productID, string userName, string email, bool hideEmail, string body, string reply, 
			DateTime addTime, string iP, int memberID, int status,int score,bool isToMessage)
		{
			// The next ID is the current maximum plus one, read in the insert's own locked batch.
			string strSql;
			int reviewID;
			// Building the command text is inside the try, so a null string argument failing at
			// Replace is reported as -1, like a database error. Text values go in single quotes
			// with apostrophes doubled, booleans become 1 or 0, and addTime uses the "s" pattern
			// yyyy-MM-ddTHH:mm:ss, which does not depend on culture.
			try
			{
				// XACT_ABORT ON rolls the whole transaction back on a runtime error, and TABLOCKX
				// with HOLDLOCK holds an exclusive table lock until COMMIT, so concurrent calls
				// wait for each other instead of reading the same maximum. ISNULL turns an empty
				// table's NULL maximum into 0, so the first review gets 1; with a current maximum
				// of 41 the new row gets 42.
				strSql = "SET XACT_ABORT ON; DECLARE @id int; BEGIN TRAN; "
					+ "SELECT @id = ISNULL(MAX(ReviewID),0) + 1 FROM Review WITH (TABLOCKX, HOLDLOCK); "
					+ "INSERT INTO Review (ReviewID,ProductID,UserName,Email,HideEmail,Body,Reply,AddTime,IP,MemberID,Status,Score,IsToMessage) VALUES ("
					+ "@id," 
					+ productID + ",'" 
					+ userName.Replace("'", "''") + "','" 
					+ email.Replace("'", "''") + "'," 
					+ (hideEmail ? "1" : "0") + ",'" 
					+ body.Replace("'", "''") + "','" 
					+ reply.Replace("'", "''") + "','" 
					+ addTime.ToString("s") + "','" 
					+ iP.Replace("'", "''")+ "'," 
					+ memberID + "," 
					+ status + "," 
					+ score + ","
                    + (isToMessage ? "1" : "0") 
					+ "); COMMIT TRAN; SELECT @id";
				// The trailing SELECT @id is the batch's scalar result, so the new ID comes back
				// without a second query.
				reviewID = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null));
			}
			catch
			{
				// -1 cannot be confused with a real ID, since IDs start at 1.
				reviewID = -1;
			}
			return reviewID;
		}
		/// <summary>
		/// 修改留言.
		/// </summary>
		/// <param name="reviewID">留言ID</param>
		/// <param name="body">留言内容</param>
		/// <param name="reply">答复</param>
		/// <param name="status">审核情况</param>
		/// <returns></returns>
		public int UpdateReview(int reviewID, string body, string reply, int status)
		{
			// Body, Reply and Status are overwritten together; doubled apostrophes keep quoted
			// text inside its literal.
			string strSql = "UPDATE Review SET Body = '" + body.Replace("'", "''") + "',"
				+ "Reply = '" + reply.Replace("'", "''") + "',"
				+ "Status = " + status + " WHERE ReviewID = " + reviewID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				// Any failure is reported as -1; otherwise the helper's non-query result is passed
				// back unchanged.
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// 修改留言.
		/// </summary>
		/// <param name="reviewID">留言ID</param>
		/// <param name="status">审核情况</param>
		/// <returns></returns>
		public int UpdateReview(int reviewID, int status)
		{
			// Only Status changes; Body and Reply keep their values.
			string strSql = "UPDATE Review SET Status = " + status + " WHERE ReviewID = " + reviewID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// 删除留言.
		/// </summary>
		/// <param name="reviewID">留言ID</param>
		/// <returns></returns>
		public int DeleteReview(int reviewID)
		{
			// The row is removed outright; the result follows the same convention as UpdateReview,
			// -1 on any exception.
			string strSql = "DELETE FROM Review WHERE ReviewID = " + reviewID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// 读取全部商品留言.
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetProductReviews()
		{
			// Sorting by Reply first puts rows with an empty reply ahead of answered ones, then
			// newest first within each group.
			string strSql = "SELECT * FROM Review where ProductID <> 0 ORDER BY Reply,AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 读取指定商品的留言（有评分）.
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns></returns>
		public DataTable GetProductReviewsHasScore(int productID)
		{
			// Only Status 1 rows with a non-zero Score, newest first.
			string strSql = "SELECT * FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0 "
				+ "ORDER BY AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}
		/// <summary>
		/// 读取商城未回复留言数量.
		/// </summary>
		/// <returns></returns>
		public int GetProductReviewsNoReply()
		{
			// Rows whose Reply is NULL are not counted, because NULL = '' is never true in SQL.
			string strSql = "SELECT Count(*) FROM Review where ProductID <> 0 and Reply = ''";
			int iResult = 0;
			try
			{
				object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
				// Any failure, including a result that does not parse, ends in the catch and gives
				// 0.
				iResult = int.Parse(result.ToString());
			}
			catch
			{
				iResult = 0;
			}
			return iResult;
		}

		/// <summary>
		/// 读取全部商店留言.
		/// </summary>
		/// <returns></returns>
		public DataTable GetFrontGuest()
		{
			// Only shop messages with Status 1, whereas GetGuest lists every status.
			string strSql = "SELECT * FROM Review WHERE ProductID = 0 and Status=1 ORDER BY AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}
		/// <summary>
		/// 读取全部商店留言.
		/// </summary>
		/// <returns></returns>
		public DataTable GetGuest()
		{
			// Uses the same Reply-then-AddTime order as GetProductReviews, so unanswered messages
			// come first.
			string strSql = "SELECT * FROM Review WHERE ProductID = 0 ORDER BY Reply,AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}
		/// <summary>
		/// 读取商店未回复留言数量.
		/// </summary>
		/// <returns></returns>
		public int GetGuestNoReply()
		{
			// Counts shop messages with an empty Reply; NULL replies are not counted.
			string strSql = "SELECT Count(*) FROM Review WHERE ProductID = 0 and Reply = ''";
			int iResult = 0;
			try
			{
				object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
				iResult = int.Parse(result.ToString());
			}
			catch
			{
				iResult = 0;
			}
			return iResult;
		}

		/// <summary>
		/// 读取最近指定商品的留言.
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns></returns>
		public SqlDataReader GetTop10ProductReviews(int productID)
		{
			// A fixed ten rows of Status 1, newest first; unlike GetProductReviews(int), this
			// returns an open reader.
			string strSql = "SELECT TOP 10 * FROM Review WHERE ProductID = "
				+ productID + " and Status =1 ORDER BY AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
		/// <summary>
		/// 读取指定商品的留言.
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns></returns>
		public DataTable GetProductReviews(int productID)
		{
			string strSql = "SELECT * FROM Review WHERE ProductID = " + productID + " and Status =1 "
				+ "ORDER BY AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 统计商品评分.
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns></returns>
		public int GetProductReviewsScore(int productID)
		{
            // SUM over no rows is NULL, and that fails to parse and falls into the catch, so a
            // product with no scored reviews reports 0.
            string strSql = "SELECT sum(Score) FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0";
			int iResult = 0;
			try
			{
				object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
				iResult = int.Parse(result.ToString());
			}
			catch
			{
				iResult = 0;
			}
			return iResult;
		}

        /// <summary>
        /// Averages the non-zero scores of Status 1 rows. Score is an integer column, so SQL
        /// Server's AVG returns an integer and drops the fraction: scores 5 and 4 give 4, not 4.5.
        /// With no scored rows the result is NULL and therefore 0, as in GetProductReviewsScore.
        /// </summary>
        public int GetAVGProductReviewsScore(int productID)
		{
            string strSql = "SELECT avg(Score) FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0";
			int iResult = 0;
			try
			{
				object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
				iResult = int.Parse(result.ToString());
			}
			catch
			{
				iResult = 0;
			}
			return iResult;
		}

		/// <summary>
		/// 获取DataTable格式的商品回复.
		/// </summary>
		/// <returns></returns>
		public DataTable GetProductReviewsTable()
		{
			string strSql = "SELECT * FROM Review where ProductID <> 0 ORDER BY Reply,AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}
		/// <summary>
		/// 获取首页留言ID最大的指定数量的留言信息.
		/// </summary>
		/// <param name="topNumber">前N条新留言</param>
		/// <returns></returns>
		public SqlDataReader GetDefaultReviews(int topNumber)
		{
			// Covers shop and product messages alike, ordered by AddTime with the newest first.
			string strSql = "SELECT TOP " + topNumber + " * FROM Review WHERE Status =1 ORDER BY AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 根据评论ID获取商品ID，如果是网站评论则为0
		/// </summary>
		/// <param name="reviewID">留言ID</param>
		/// <returns></returns>
		public int GetProductIDByReviewID(int reviewID)
		{
			string strSql="SELECT ProductID FROM Review where ReviewID="+reviewID;
			int retu=0;
			object obj=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			// A null scalar, meaning no matching row, leaves 0, the same value a shop message has.
			if (obj!=null)
				retu=int.Parse(obj.ToString());
			return retu; 
		}
		/// <summary>
		/// 读取商品评论
		/// </summary>
		/// <param name="top">读取的记录数</param>
		/// <returns></returns>
		public SqlDataReader GetProductReviewss(int top)
		{
			// Newest first; Reply only orders rows that share an AddTime.
			string strSql = "SELECT Top " + top + " * FROM Review where ProductID <> 0 and Status =1 ORDER BY AddTime Desc,Reply";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
        /// <summary>
        /// 最新发布的商品评论带图片路径
        /// </summary>
        /// <returns></returns>
		public DataTable GetNewPdtReview(int top)
		{
			// The join in the WHERE clause drops reviews whose ProductID has no Product row, so
			// fewer than top rows can come back.
			string strSql = "SELECT Top "+top+" Product.ProductID,Product.ThumbnailImg,Review.UserName,Review.Body,Review.AddTime "
				+"FROM Review,Product where Review.ProductID = Product.ProductID and Review.ProductID <> 0 and Review.Status =1 ORDER BY Review.AddTime Desc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}
		/// <summary>
		/// 读取网站评论
		/// </summary>
		/// <param name="top">读取的记录数</param>
		/// <returns></returns>
		public SqlDataReader GetReviewss(int top)
		{
			// Shop messages with Status 1, newest first; it has the same shape as
			// GetProductReviewss.
			string strSql = "SELECT Top " + top + " * FROM Review where ProductID = 0 and Status =1 ORDER BY AddTime Desc,Reply";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
	}
}
