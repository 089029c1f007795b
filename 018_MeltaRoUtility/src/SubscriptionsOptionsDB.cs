/*
 * Reads and writes SubscriptionsOptions rows, each an option tied to a subscription through
 * SubscriptionsID, with SubscriptionsOptionsDetails as the single-row carrier. The listing methods
 * ending in "Optionss" return an open SqlDataReader that the caller must close, while the others
 * return a DataTable. A new id is the current maximum plus one, inserts and updates use the
 * private ExecuteText, and exceptions in the insert, update and delete statements come back as -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	#region 订阅细项实体类SubscriptionsOptionsDetails

    /// <summary>
    /// 订阅细项Details类。
    /// </summary>
    public class SubscriptionsOptionsDetails
    {
        public int SubscriptionsOptionsID;
        public int SubscriptionsID;
        public string SubscriptionsOptionsName;
    }
    #endregion

    #region 订阅细项信息操作类SubscriptionsOptionsDB
    /// <summary>
	/// 订阅细项信息操作类
	/// </summary>
	public class SubscriptionsOptionsDB
	{
        #region 分类ID获取分类细项列表GetSubscriptionsOptions(int subscriptionsID)

        /// <summary>
		/// 获取所有订阅细项列表
		/// </summary>
		/// <returns></returns>
        public DataTable GetSubscriptionsOptions()
        {
            // The inner join drops options whose SubscriptionsID has no Subscriptions row, and
            // rows are grouped by subscription, then by option id; SELECT * returns the columns of
            // both tables, so SubscriptionsID appears twice.
            string commandText = "SELECT * FROM SubscriptionsOptions,Subscriptions Where SubscriptionsOptions.SubscriptionsID = Subscriptions.SubscriptionsID ORDER BY Subscriptions.SubscriptionsID,SubscriptionsOptionsID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
        }


        /// <summary>
        /// 根据订阅ID获取订阅细项列表
        /// </summary>
        /// <param name="subscriptionsID">订阅ID</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetSubscriptionsOptionss(int subscriptionsID)
        {
            // Same query as GetSubscriptionsOptions(int) but returned as an open reader, which the
            // caller must close; unlike the parameterless DataTable form it reads only this table,
            // without the join.
            string commandText = "SELECT * FROM SubscriptionsOptions Where SubscriptionsID = " + subscriptionsID + " ORDER BY SubscriptionsOptionsID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
        }


        /// <summary>
        /// 根据订阅ID获取订阅细项列表
        /// </summary>
        /// <param name="subscriptionsID">订阅ID</param>
        /// <returns>DataTable</returns>
        public DataTable GetSubscriptionsOptions(int subscriptionsID)
        {
            // Reads only the options table, so an option is listed even if its subscription row is
            // gone; an unknown subscriptionsID gives an empty table.
            string commandText = "SELECT * FROM SubscriptionsOptions Where SubscriptionsID = " + subscriptionsID + " ORDER BY SubscriptionsOptionsID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
        }
        #endregion

        #region 获取所有SubscriptionsOptions信息GetSubscriptionsOptionss()

        /// <summary>
        /// 获取所有SubscriptionsOptions信息
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetSubscriptionsOptionss()
        {
            // Every option of every subscription, in id order, without the join used by the
            // parameterless DataTable method.
            string commandText = "SELECT * FROM SubscriptionsOptions ORDER BY SubscriptionsOptionsID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
        }
        #endregion
        #region 根据订阅细项ID获取订阅细项信息GetSubscriptionsOptionsDetails(int subscriptionsOptionsID)

        /// <summary>
		/// 根据订阅细项ID获取订阅细项信息
		/// </summary>
		/// <param name="subscriptionsOptionsID">订阅细项ID</param>
		/// <returns>SubscriptionsOptionsDetails</returns>
        public SubscriptionsOptionsDetails GetSubscriptionsOptionsDetails(int subscriptionsOptionsID)
        {
            string commandText = "SELECT SubscriptionsOptionsID,SubscriptionsID,SubscriptionsOptionsName FROM SubscriptionsOptions WHERE SubscriptionsOptionsID = " + subscriptionsOptionsID;
            SqlDataReader myReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
            SubscriptionsOptionsDetails mySubscriptionsOptionsDetails = new SubscriptionsOptionsDetails();
            // A missing id yields a SubscriptionsOptionsDetails with SubscriptionsOptionsID and
            // SubscriptionsID at 0 and a null name, rather than null.
            if ( myReader.HasRows )
            {
				myReader.Read();
				mySubscriptionsOptionsDetails.SubscriptionsOptionsID = subscriptionsOptionsID;
				// GetInt32 and GetString throw on NULL, so SubscriptionsID and
				// SubscriptionsOptionsName must be non-NULL in the stored row.
				mySubscriptionsOptionsDetails.SubscriptionsID = myReader.GetInt32(1);
				mySubscriptionsOptionsDetails.SubscriptionsOptionsName = myReader.GetString(2);
            }
            myReader.Close();
            return mySubscriptionsOptionsDetails;
        }
        #endregion

        #region 添加订阅细项AddSubscriptionsOptions(int SubscriptionsID,string SubscriptionsOptionsName)

        /// <summary>
		/// 添加订阅细项
		/// </summary>
		/// <param name="subscriptionsID">订阅id</param>
		/// <param name="subscriptionsOptionsName">细项信息</param>
		/// <returns>添加后的ID</returns>
        public int AddSubscriptionsOptions(int subscriptionsID, string subscriptionsOptionsName)
        {
            string subscriptionsOptionsID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(SubscriptionsOptionsID) + 1 FROM SubscriptionsOptions").ToString();
            // An empty scalar string, which DBNull.Value.ToString() yields when the table is empty
            // and Max is NULL, gives id 1; otherwise the id is max + 1, e.g. 40 gives 41.
            int id = int.Parse(subscriptionsOptionsID == "" ? "1" : subscriptionsOptionsID);
            string addSql = "INSERT INTO SubscriptionsOptions (SubscriptionsOptionsID,SubscriptionsID,SubscriptionsOptionsName) VALUES (@SubscriptionsOptionsID,@SubscriptionsID,@SubscriptionsOptionsName)";
            try
            {
                // subscriptionsID is stored as given; nothing here checks that it names an
                // existing subscription, and an option with an unknown one is left out of the
                // joined listing.
                ExecuteText(addSql,
                    new SqlParameter("@SubscriptionsOptionsID", id),
                    new SqlParameter("@SubscriptionsID", subscriptionsID),
                    new SqlParameter("@SubscriptionsOptionsName", subscriptionsOptionsName));
            }
            catch
            {
                // Only the insert is guarded; an exception there returns -1, while the id lookup
                // above can still throw.
                id = -1;
            }
            return id;
        }
        #endregion
        #region 更新订阅细项UpdateSubscriptionsOptions(int subscriptionsOptionsID,int subscriptionsID,string subscriptionsOptionsName)

        /// <summary>
		/// 更新订阅细项
		/// </summary>
        /// <param name="subscriptionsOptionsID">订阅细项ID</param>
        /// <param name="subscriptionsID">订阅ID</param>
        /// <param name="subscriptionsOptionsName">订阅细项名称</param>
		/// <returns>更新成功，返回>0的整数，出错返回-1</returns>
        public int UpdateSubscriptionsOptions(int subscriptionsOptionsID, int subscriptionsID, string subscriptionsOptionsName)
        {
            int rowsAffected = 0;
            // Setting a different SubscriptionsID moves the option to that subscription, so one
            // update can change both its owner and its name.
            string updateSql = "UPDATE SubscriptionsOptions Set SubscriptionsID = @SubscriptionsID,SubscriptionsOptionsName = @SubscriptionsOptionsName Where SubscriptionsOptionsID = @SubscriptionsOptionsID";
            try
            {
                rowsAffected = ExecuteText(updateSql,
                    new SqlParameter("@SubscriptionsID", subscriptionsID),
                    new SqlParameter("@SubscriptionsOptionsName", subscriptionsOptionsName),
                    new SqlParameter("@SubscriptionsOptionsID", subscriptionsOptionsID));
            }
            catch
            {
                // Positive count on success, 0 when no row has that id, -1 when the command threw.
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion
        #region 删除订阅细项DeleteSubscriptionsOptions(int subscriptionsOptionsID)

        /// <summary>
		/// 删除订阅细项
		/// </summary>
		/// <param name="subscriptionsOptionsID">订阅细项ID</param>
		/// <returns>删除成功，返回>0的整数，出错返回-1</returns>
        public int DeleteSubscriptionsOptions(int subscriptionsOptionsID)
        {
            int rowsAffected = 0;
            // No row is touched when the id is unknown, so 0 comes back then; -1 only when the
            // command throws.
            string sql = "DELETE FROM SubscriptionsOptions Where SubscriptionsOptionsID = " + subscriptionsOptionsID;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion

        /// <summary>
        /// Each call opens and disposes its own connection, so separate writes share no
        /// transaction. A parameter given a null string is sent as not supplied and fails the
        /// command, which the callers report as -1; DBNull.Value is needed to store NULL.
        /// </summary>
        private static int ExecuteText(string commandText, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(MeltaRoDB.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(commandText, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
    #endregion
}
