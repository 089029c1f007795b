/*
 * Keeps replies to product reviews in the ReviewReply table. A single reply is read as a
 * ReviewReplyDetails, and the replies to one review as a reader or a DataTable. Rows are added,
 * updated and deleted whole, or changed one column at a time. New IDs are the current maximum plus
 * one. Text is embedded with single quotes doubled and dates in the "s" pattern, ID lists are
 * checked by IsIdList, and UpdateColumn passes its value as a parameter. Each writer returns -1
 * when the database call throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	#region 数据对象模型
	/// <summary>
	/// 商品评论
	/// </summary>
	public class ReviewReplyDetails
	{	
		///		
		/// ProductReviewID int not null ,
		///		
		/// MemberID int not null ,
		///		
		/// Body text ,
		///		
		/// ReplyTime datetime not null ,
		///		
		/// IP nvarchar(60) not null ,
		///		
		/// Status tinyint not null ,
		///		
		/// MemberName nvarchar(60) not null 
		/// 
		public int ReviewReplyID;
		/// <summary>
		/// The review this reply belongs to; GetReviewReplys, GetReviewReplysDT and
		/// DeleteReviewReplyByReviewID all select rows by it.
		/// </summary>
		public int ProductReviewID;
		public int MemberID;
		public string Body;
		public DateTime ReplyTime;
		public string IP;
		/// <summary>
		/// GetReviewReplysDT called with status 1 keeps only rows whose Status is 1.
		/// </summary>
		public int Status;
		public string MemberName;
		
	}
	#endregion
	
	#region 逻辑类
	
	/// <summary>
	/// 业务逻辑类 ReviewReplyDB 的摘要说明
	/// </summary>
	public class ReviewReplyDB
	{
		/// <summary>
		/// 得到指定评论的回复
		/// </summary>
		/// <param name="productReviewID"></param>
		/// <returns></returns>
		public SqlDataReader GetReviewReplys(int productReviewID)
		{
			// Returns every reply to the review in ascending ID order, on a reader that is still
			// open and that the caller closes.
			string sqlQuery = "SELECT * FROM ReviewReply WHERE ProductReviewID = " + productReviewID + " ORDER BY ReviewReplyID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
		}
        /// <summary>
        /// 得到指定评论的回复信息
        /// </summary>
        /// <param name="reviewReplyID"></param>
        /// <returns></returns>
        public ReviewReplyDetails GetReviewReplyDetails(int reviewReplyID)
        {
            // The ordinals read below follow this column list, from ProductReviewID at 1 to
            // MemberName at 7; the reply ID is copied from the argument.
            string sqlQuery = "SELECT ReviewReplyID,ProductReviewID,MemberID,Body,ReplyTime,IP,Status,MemberName FROM ReviewReply WHERE ReviewReplyID = " + reviewReplyID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            ReviewReplyDetails rr = new ReviewReplyDetails();
            // When no row matches, the result keeps zero numbers, null strings and
            // DateTime.MinValue.
            if (dr.HasRows)
            {
                dr.Read();
                rr.ReviewReplyID = reviewReplyID;
	            rr.ProductReviewID = dr.GetInt32(1);			
	            rr.MemberID = dr.GetInt32(2);			
	            rr.Body = dr.GetString(3);			
	            rr.ReplyTime = dr.GetDateTime(4);			
	            rr.IP = dr.GetString(5);			
	            rr.Status = dr.GetInt32(6);			
	            rr.MemberName = dr.GetString(7);			
            }
            dr.Close();
            return rr;
        }
		
		/// <summary>
		/// 添加评论回复信息
		/// </summary>
		/// <param name="productReviewID"></param>
		/// <param name="memberID"></param>
		/// <param name="body"></param>
		/// <param name="replyTime"></param>
		/// <param name="iP"></param>
		/// <param name="status"></param>
		/// <param name="memberName"></param>
		/// <returns></returns>
		public int AddReviewReply(int productReviewID, int memberID, string body, DateTime replyTime, string iP, int status, string memberName)
		{
			// The next ID is the maximum plus one, e.g. 99 becomes 100; an empty scalar text
			// starts numbering at 1.
			string mid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ReviewReplyID) + 1 FROM ReviewReply", null).ToString();
			int iResult = int.Parse(mid == "" ? "1" : mid.ToString());
			// Single quotes are doubled so each text stays one literal, e.g. it's becomes it''s.
			// The "s" pattern writes replyTime as yyyy-MM-ddTHH:mm:ss, independent of culture. A
			// null body, IP or member name throws at Replace before the try, so it surfaces as an
			// exception rather than -1.
			string sqlQuery = "INSERT INTO ReviewReply (ReviewReplyID,ProductReviewID,MemberID,Body,ReplyTime,IP,Status,MemberName) VALUES (" + 
                                    iResult + "," + 
                                    productReviewID + "," + 
                                    memberID + ",'" + 
                                    body.Replace("'", "''") + "','" + 
                                    replyTime.ToString("s") + "','" + 
                                    iP.Replace("'", "''") + "'," + 
                                    status + ",'" + 
                                    memberName.Replace("'", "''") + "'" + 
                                    ")";
            // A failed insert returns -1 in place of the ID just computed.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
			return iResult;
		}			
		
		/// <summary>
		/// 更改评论回复信息
		/// </summary>
		/// <param name="reviewReplyID"></param>
		/// <param name="productReviewID"></param>
		/// <param name="memberID"></param>
		/// <param name="body"></param>
		/// <param name="replyTime"></param>
		/// <param name="iP"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public int UpdateReviewReply(int reviewReplyID, int productReviewID, int memberID, string body, DateTime replyTime, string iP, int status)
		{
			int iResult = 0;
			// MemberName is not changed here. The result is the affected row count: 0 for an
			// unknown ID, or -1 on error.
			string sqlQuery = "UPDATE ReviewReply Set " +
                              "ProductReviewID = " + productReviewID + "," + 
                              "MemberID = " + memberID + "," + 
                              "Body = '" + body.Replace("'", "''") + "'," + 
                              "ReplyTime = '" + replyTime.ToString("s") + "'," + 
                              "IP = '" + iP.Replace("'", "''") + "'," + 
                              "Status = " + status + 
							  " Where ReviewReplyID = " + reviewReplyID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
			return iResult;
		}			
		
		/// <summary>
		/// 删除评论回复
		/// </summary>
		/// <param name="reviewReplyID"></param>
		/// <returns></returns>
		public int DeleteReviewReply(int reviewReplyID)
		{
			int iResult = 0;
			// Deletes one reply by its own ID; a result of 0 means no such row existed.
			string sqlQuery = "DELETE FROM ReviewReply Where ReviewReplyID = " + reviewReplyID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
			return iResult;
		}			

        /// <summary>
        /// 根据评论ID删除评论回复
        /// </summary>
        /// <param name="replyIDs"></param>
        /// <returns></returns>
        public int DeleteReviewReplyByReviewID(string replyIDs)
        {
            int iResult = 0;
            // The list is pasted into the IN clause, so it is checked first; a failing list
            // returns -1 without touching the database.
            if (!IsIdList(replyIDs))
                return -1;
            // The IDs in replyIDs are compared with ProductReviewID, so every reply to each listed
            // review is removed, e.g. "4,6" clears all replies to reviews 4 and 6.
            string sqlQuery = "DELETE FROM ReviewReply Where ProductReviewID IN (" + replyIDs + ")";
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
            return iResult;
        }

        /// <summary>
        /// 得到回复
        /// </summary>
        /// <param name="productReviewID"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public DataTable GetReviewReplysDT(int productReviewID, int status)
        {
            string sqlQuery = "SELECT * FROM ReviewReply WHERE ProductReviewID = " + productReviewID;
            // Only status 1 adds a filter; any other value, such as 0, returns every reply to the
            // review whatever its Status.
            switch (status)
            {
                case 1:
                    //审核成功
                    sqlQuery += " AND Status = 1";
                    break;
            }
            sqlQuery += " ORDER BY ReviewReplyID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }

        #region 更改单一资料
        /// <summary>
        /// 更改单一资料
        /// </summary>
        /// <param name="reviewReplyID"></param>
        /// <param name="columnName"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public int UpdateColumn(int reviewReplyID, string columnName, string strValue)
        {
            int iResult = 0;
            // A column name cannot be a SQL parameter, so it must be a plain identifier. For
            // example, Status passes but "Status = 1" fails, and a failing or null name returns
            // -1.
            if (columnName == null || !Regex.IsMatch(columnName, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                return -1;
            string sqlQuery = "UPDATE ReviewReply Set " + columnName + " = @Value Where ReviewReplyID = " + reviewReplyID;
            // The value travels as the @Value parameter, so quotes need no doubling; a value the
            // database cannot convert to the column's type ends in -1.
            SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@Value", strValue) };
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, parms);
            }
            catch { iResult = -1; }
            return iResult;
        }
        #endregion

        /// <summary>
        /// Accepts only comma-separated signed integers with optional spaces, e.g. "12, 15" passes
        /// and "12;15" fails.
        /// </summary>
        private static bool IsIdList(string ids)
        {
            return ids != null && Regex.IsMatch(ids, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$");
        }
	}
	#endregion
}
