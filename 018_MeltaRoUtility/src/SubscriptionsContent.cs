/*
 * Keeps subscription content entries in the SubscriptionsContent table, each holding a
 * subscription ID, an option ID, a name, free-text details, a member ID and a timestamp.
 * SubscriptionsContentDetails carries one row. SubscriptionsContentDB lists entries as DataTables
 * or as an open reader, loads one entry into a details object, and inserts, updates or deletes
 * rows through MeltaRoDB. The DataTable listings add display names looked up in Subscriptions,
 * SubscriptionsOptions and Member. New IDs are the current maximum plus one, and exceptions from
 * the write commands come back as -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// SubscriptionsContent实体类
    /// </summary>
    [Serializable]
    public class SubscriptionsContentDetails
    {
        /// <summary>
        /// 意向订阅ID
        /// </summary>
        public int SubscriptionsContentID;
        /// <summary>
        /// 意向计划ID
        /// </summary>
        public int SubscriptionsID;
        /// <summary>
        /// 意向计划选项ID
        /// </summary>
        public int SubscriptionsOptionsID;
        /// <summary>
        /// 意向订阅名称
        /// </summary>
        public string SubscriptionsContentName;
        /// <summary>
        /// 内容
        /// </summary>
        public string Details;
        /// <summary>
        /// 用户ID
        /// </summary>
        public int MemberID;
        /// <summary>
        /// 订阅日期
        /// </summary>
        public DateTime AddTime;
    }

    /// <summary>
    /// SubscriptionsContent数据访问类
    /// </summary>
    public class SubscriptionsContentDB
    {
        /// <summary>
        /// 获得数据集
        /// </summary>
        public DataTable GetSubscriptionsContent()
        {
            // Each correlated subquery adds one name column after the row's own columns. When the
            // referenced row is missing, the name comes back NULL and the entry is still listed.
            const string sqlSelect = "SELECT *,(Select SubscriptionsName From Subscriptions Where Subscriptions.SubscriptionsID = SubscriptionsContent.SubscriptionsID) As SubscriptionsName, (Select SubscriptionsOptionsName From SubscriptionsOptions Where SubscriptionsOptions.SubscriptionsOptionsID = SubscriptionsContent.SubscriptionsOptionsID) As SubscriptionsOptionsName, (Select Name From Member Where Member.MemberID = SubscriptionsContent.MemberID) As MemberName  FROM SubscriptionsContent ORDER BY SubscriptionsContentID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
        }

        /// <summary>
        /// 根据意向计划选项ID获得数据集
        /// </summary>
        /// <param name="subscriptionsOptionsID">意向计划选项ID</param>
        /// <returns>返回DataTable</returns>
        public DataTable GetSubscriptionsContent(int subscriptionsOptionsID)
        {
            // Returns only entries for the given option ID, each with its member's name. The
            // subscription and option names are not added here.
            string sqlSelect = "SELECT *,(Select Name From Member Where Member.MemberID = SubscriptionsContent.MemberID) As MemberName FROM SubscriptionsContent Where SubscriptionsOptionsID = " + subscriptionsOptionsID + " ORDER BY SubscriptionsContentID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
        }

        /// <summary>
        /// 获得数据集
        /// </summary>
        public SqlDataReader GetSubscriptionsContents()
        {
            const string sqlSelect = "SELECT * FROM SubscriptionsContent ORDER BY SubscriptionsContentID";
            // Returns an open reader without the looked-up name columns, and the caller must close
            // it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
        }

        /// <summary>
        /// 获得某个实体类
        /// </summary>
        public SubscriptionsContentDetails GetSubscriptionsContentDetails(int subscriptionsContentID)
        {
            // The select list fixes the column order, so the ordinal reads below depend on it.
            // Columns 1, 2 and 5 are ints, 3 and 4 are strings, and 6 is the date.
            string sqlSelect = "SELECT SubscriptionsContentID,SubscriptionsID,SubscriptionsOptionsID,SubscriptionsContentName,Details,MemberID,AddTime FROM SubscriptionsContent WHERE SubscriptionsContentID = " + subscriptionsContentID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
            var subscriptionsContentDetails = new SubscriptionsContentDetails();
            // If no row matches, the returned object keeps its defaults: zero IDs, null strings
            // and DateTime.MinValue.
            if (reader.HasRows)
            {
                reader.Read();
                subscriptionsContentDetails.SubscriptionsContentID = subscriptionsContentID;
                subscriptionsContentDetails.SubscriptionsID = reader.GetInt32(1);
                subscriptionsContentDetails.SubscriptionsOptionsID = reader.GetInt32(2);
                // GetString, GetInt32 and GetDateTime throw on NULL, so every column read here
                // must hold a value.
                subscriptionsContentDetails.SubscriptionsContentName = reader.GetString(3);
                subscriptionsContentDetails.Details = reader.GetString(4);
                subscriptionsContentDetails.MemberID = reader.GetInt32(5);
                subscriptionsContentDetails.AddTime = reader.GetDateTime(6);
            }
            reader.Close();
            return subscriptionsContentDetails;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int AddSubscriptionsContent(int subscriptionsID, int subscriptionsOptionsID, string subscriptionsContentName, string details, int memberID, DateTime addTime)
        {
            // MAX yields NULL on an empty table, and an empty text result is treated as that case,
            // starting at 1. Otherwise a maximum of 41 becomes 42. This query runs outside the
            // try, so its errors are not turned into -1.
            string subscriptionsContentID = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(SubscriptionsContentID) + 1 FROM SubscriptionsContent")).ToString();
            int sid = int.Parse((subscriptionsContentID == "") ? "1" : subscriptionsContentID.ToString());
            // Only the name and details are bound as parameters. The numeric IDs are written into
            // the text, and addTime becomes a quoted literal in the sortable "s" pattern
            // yyyy-MM-ddTHH:mm:ss, with no fractional seconds or offset.
            string sqlInsert = "INSERT INTO SubscriptionsContent (SubscriptionsContentID,SubscriptionsID,SubscriptionsOptionsID,SubscriptionsContentName,Details,MemberID,AddTime) VALUES (" + sid + "," + subscriptionsID + "," + subscriptionsOptionsID + ",@SubscriptionsContentName,@Details," + memberID + ",'" + addTime.ToString("s") + "')";
            SqlParameter[] parms = {
                                       new SqlParameter("@SubscriptionsContentName", subscriptionsContentName),
                                       new SqlParameter("@Details", details)
                                   };

            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlInsert, parms);
            }
            catch
            {
                // A failed insert returns -1 in place of the computed ID.
                sid = -1;
            }
            return sid;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public int UpdateSubscriptionsContent(int subscriptionsContentID, int subscriptionsID, int subscriptionsOptionsID, string subscriptionsContentName, string details, int memberID, DateTime addTime)
        {
            int count = 0;
            // Every column except the ID is overwritten, AddTime included, so a caller that wants
            // to keep the original time must pass it back in. The date uses the same "s" pattern
            // as the insert.
            string sqlUpdate = "UPDATE SubscriptionsContent Set SubscriptionsID = " + subscriptionsID + ",SubscriptionsOptionsID = " + subscriptionsOptionsID + ",SubscriptionsContentName = @SubscriptionsContentName,Details = @Details,MemberID = " + memberID + ",AddTime = '" + addTime.ToString("s") + "' Where SubscriptionsContentID = " + subscriptionsContentID;
            SqlParameter[] parms = {
                                       new SqlParameter("@SubscriptionsContentName", subscriptionsContentName),
                                       new SqlParameter("@Details", details)
                                   };
            try
            {
                // Gives the rows affected: 0 when no row has that ID, -1 on any exception.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlUpdate, parms);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public int DeleteSubscriptionsContent(int subscriptionsContentID)
        {
            int count = 0;
            string sqlDelete = "DELETE FROM SubscriptionsContent Where SubscriptionsContentID = " + subscriptionsContentID;
            try
            {
                // Same convention as the update: rows deleted, 0 for an unknown ID, -1 when the
                // command fails.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlDelete);
            }
            catch
            {
                count = -1;
            }
            return count;
        }
    }
}
