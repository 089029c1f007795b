/*
 * Stores and retrieves member complaints in the Complaint table with SQL text, plus one paging
 * stored procedure for the admin list. Members add complaints, list their own by status, read
 * admin replies and mark them read; admins list by status, reply and delete. Deletion is
 * two-sided: each side sets its own flag, MemberDelete or AdminDelete, and the member and admin
 * lists filter on those flags. The row is removed only once both sides have deleted it. Category
 * names come from ComplaintCat, either through a subquery or through ComplaintCatDB.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    public class ComplaintDB
    {
        /// <summary>
        /// 获得投诉信息列表
        /// </summary>
        /// <returns>投诉信息列表</returns>
        public SqlDataReader GetComplaints()
        {
            // Returns an open reader over every row, without filtering on either delete flag; the
            // caller owns the reader and has to close it.
            string sql = "SELECT * FROM Complaint ORDER BY ComplaintID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 获得会员投诉信息列表
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="status">投诉状态</param>
        /// <returns>会员投诉信息列表</returns>
        public DataTable GetComplaintsByMember(int memberID, int status)
        {
            // The correlated subquery adds a CatName column from ComplaintCat for each row. Rows
            // the member has deleted are left out, while rows only the admin has deleted still
            // appear.
            string sql = "SELECT *,(select CatName from ComplaintCat where ComplaintCatID = CatID) as CatName FROM Complaint " +
                "WHERE MemberID = " + memberID + " AND Status = " + status + " AND MemberDelete = 0 ORDER BY ComplaintID";

            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 获得投诉信息详细
        /// </summary>
        /// <param name="complaintID">投诉编号</param>
        /// <returns>投诉信息详细</returns>
        public ComplaintDetails GetComplaintDetails(int complaintID)
        {
            // Columns are listed explicitly because the mapping below reads them by ordinal;
            // reordering this list changes which property each GetXxx call fills.
            string sql = "SELECT ComplaintID,MemberID,CatID,OrderNo,Title,Body,AddTime,IP,Reply,ReplyTime,AdminName,MemberName,Status,MemberDelete,AdminDelete,IsReadReply " +
                "FROM Complaint WHERE ComplaintID = " + complaintID;

            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            ComplaintDetails complaintDetails = new ComplaintDetails();
            // When no row matches, the result is a fresh ComplaintDetails rather than null, and
            // ComplaintID is set only when a row is found.
            if (reader.HasRows)
            {
                reader.Read();
                complaintDetails.ComplaintID = complaintID;
                // The typed getters throw on NULL or on a mismatched column type, so each column
                // read here has to hold a value of the expected type.
                complaintDetails.MemberID = reader.GetInt32(1);
                complaintDetails.CatID = reader.GetInt32(2);
                complaintDetails.OrderNo = reader.GetString(3);
                complaintDetails.Title = reader.GetString(4);
                complaintDetails.Body = reader.GetString(5);
                complaintDetails.AddTime = reader.GetDateTime(6);
                complaintDetails.IP = reader.GetString(7);
                complaintDetails.Reply = reader.GetString(8);
                complaintDetails.ReplyTime = reader.GetDateTime(9);
                complaintDetails.AdminName = reader.GetString(10);
                complaintDetails.MemberName = reader.GetString(11);
                complaintDetails.Status = reader.GetInt32(12);
                complaintDetails.MemberDelete = reader.GetInt32(13);
                complaintDetails.AdminDelete = reader.GetInt32(14);
                // CatName comes from a second query through ComplaintCatDB while this reader is
                // still open, using the CatID at ordinal 2 again.
                complaintDetails.CatName = new ComplaintCatDB().GetCatName(reader.GetInt32(2));
                complaintDetails.IsReadReply = reader.GetInt32(15);
            }
            // The reader is closed on both the found and the not-found path before returning.
            reader.Close();
            return complaintDetails;
        }

        /// <summary>
        /// 会员添加投诉
        /// </summary>
        /// <returns>投诉编号，-1为失败 </returns>
        public int AddComplaint(int memberID, int catID, string orderNo, string title, string body, DateTime addTime,
            string iP, string reply, DateTime replyTime, string adminName, string memberName, int status,
            int memberDelete, int adminDelete, int isReadReply)
        {
            string sql;
            //插入投诉
            // The ID is taken as Max(ComplaintID) + 1 (1 on an empty table) by the insert itself, not
            // read beforehand, so two members submitting at once don't both pick the same maximum.
            sql = "INSERT INTO Complaint (ComplaintID,MemberID,CatID,OrderNo,Title,Body,AddTime,IP,Reply,ReplyTime,AdminName,MemberName,Status,MemberDelete,AdminDelete,IsReadReply) " +
                "SELECT ISNULL(MAX(ComplaintID), 0) + 1," + memberID + "," + catID + ",@OrderNo,@Title,@Body,@AddTime,@IP,@Reply,@ReplyTime,@AdminName,@MemberName," +
                status + "," + memberDelete + "," + adminDelete + "," + isReadReply + " FROM Complaint; SELECT MAX(ComplaintID) FROM Complaint WHERE MemberID = " + memberID;
            SqlParameter[] prams = {
                                new SqlParameter("@OrderNo", orderNo),
                                new SqlParameter("@Title", title),
                                new SqlParameter("@Body", body),
                                new SqlParameter("@AddTime", addTime),
                                new SqlParameter("@IP", iP),
                                new SqlParameter("@Reply", reply),
                                new SqlParameter("@ReplyTime", replyTime),
                                new SqlParameter("@AdminName", adminName),
                                new SqlParameter("@MemberName", memberName)};
            try
            {
                // ExecuteScalar returns the first column of the first result set. The INSERT
                // produces none, so the value comes from the trailing SELECT: the highest
                // ComplaintID owned by this member, which is the row just inserted. Example: with
                // IDs 1 to 41 in the table, the insert takes 42 and the SELECT returns 42.
                return Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, prams));
            }
            catch
            {
                // Any exception, whether a constraint violation or a failed connection, is
                // reported only as -1, with no details.
                return -1;
            }
        }

        /// <summary>
        /// 管理员获得投诉列表
        /// </summary>
        /// <returns>投诉信息列表</returns>
        public DataSet GetList(int CurPage, int PageSize, int status, ref int totalCount)
        {
            // These fragments are passed to listpagetext as text. With status 2 the filter is "
            // Status = 2 AND AdminDelete = 0", so complaints the admin has deleted never show
            // here, even if the member still has them.
            string filter = " Status = " + status + " AND AdminDelete = 0";//列
            string sort = " ORDER BY ComplaintID DESC";//排序

            SqlParameter[] prams = new SqlParameter[9];
            prams[0] = new SqlParameter("@pagerows", SqlDbType.Int);
            prams[0].Value = PageSize;
            prams[1] = new SqlParameter("@pageindex", SqlDbType.Int);
            prams[1].Value = CurPage;
            prams[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
            prams[2].Value = "Complaint";
            prams[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
            prams[3].Value = "ComplaintID";
            prams[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
            prams[4].Value = filter;
            prams[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
            prams[5].Value = sort;
            prams[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 350);
            // @kid carries the column list, including the CatName subquery, while @tab and @keyid
            // name the table and its key column.
            prams[6].Value = "ComplaintID,CatID,OrderNo,Title,AddTime,MemberName,(select CatName from ComplaintCat where ComplaintCatID = CatID) as CatName";
            prams[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
            prams[7].Value = "*";
            prams[8] = new SqlParameter("@rows", SqlDbType.Int);
            prams[8].Direction = ParameterDirection.Output;
            DataSet dataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", prams);
            // @rows is an output parameter, so the total can only be read after ExecuteDataset has
            // returned.
            totalCount = Convert.ToInt32(prams[8].Value);
            return dataSet;
        }

        /// <summary>
        /// 管理员回复投诉
        /// </summary>
        /// <returns>影响行数</returns>
        public int UpdateComplaint(int complaintID, string reply, DateTime replyTime, string adminName, int status)
        {
            // Returns the rows affected: 0 when complaintID matches nothing and -1 when the
            // command throws. Status and complaintID are concatenated as integers, while the text
            // and date values go through parameters.
            int result = 0;
            string sql = "UPDATE Complaint Set Reply = @Reply,ReplyTime = @ReplyTime,AdminName = @AdminName" +
                ",Status = " + status + " Where ComplaintID = " + complaintID;
            SqlParameter[] prams = {
                                new SqlParameter("@Reply", reply),
                                new SqlParameter("@ReplyTime", replyTime),
                                new SqlParameter("@AdminName", adminName)};
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, prams);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 会员查看管理员回复
        /// </summary>
        /// <returns>影响行数</returns>
        public int UpdateRead(int complaintID)
        {
            int result = 0;
            // Sets the flag that GetComplaintReplyCount filters on, so afterwards this complaint
            // no longer counts as an unread reply.
            string sql = "UPDATE Complaint Set IsReadReply = 1 Where ComplaintID = " + complaintID;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 删除投诉
        /// </summary>
        /// <returns>影响行数</returns>
        public int DeleteComplaint(int complaintID, bool isAdmin)
        {
            string sql;
            sql = "select " + (isAdmin ? "MemberDelete" : "AdminDelete") + " from Complaint where ComplaintID = " + complaintID;
            // Reads the other side's delete flag: an admin delete checks MemberDelete, a member
            // delete checks AdminDelete. The cast assumes the column is a non-null int and the row
            // exists; a missing row yields null and 0 rows affected is returned.
            object tag = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            if (tag == null)
            {
                return 0;
            }
            int ftag = (int)tag;

            sql = "";
            int result = 0;
            // Only a value of exactly 1 means the other side has already deleted, and in that case
            // the row is removed for good. Example: a member deletes first, setting MemberDelete =
            // 1; a later admin delete reads that 1 and issues DELETE. Any other value only sets
            // this side's own flag.
            if (ftag == 1)
            {
                sql = "DELETE FROM Complaint Where ComplaintID = " + complaintID;
            }
            else
            {
                sql = "UPDATE Complaint SET " + (isAdmin ? "AdminDelete" : "MemberDelete") + " = 1 WHERE ComplaintID = " + complaintID;
            }
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            }
            catch
            {
                // Returns -1 on failure, otherwise the rows affected by whichever statement ran.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 获得客户未读回复
        /// </summary>
        /// <returns>未读回复数</returns>
        public int GetComplaintReplyCount(int memberID)
        {
            // datalength(Reply) <> 0 counts only complaints with a non-empty reply; a NULL Reply
            // gives a NULL length and is excluded as well. Complaints the member has deleted are
            // not counted.
            string sql = "select count(*) from Complaint where datalength(Reply) <> 0 and IsReadReply = 0 and MemberDelete = 0 and MemberID = " + memberID;
            // COUNT(*) always returns one int row, so the unboxing cast holds even when nothing
            // matches and the result is 0.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }
    }
}
