/*
 * Stores and reads EventLog rows, each recording a member, two category IDs, a description, an IP
 * and a time. EventLogDB embeds values in SQL text in the same way as the coupon code, fetches one
 * row into EventLogDetails, and pages the table through the listpagetext stored procedure. GetList
 * needs its caller to pass a where-fragment that starts with a connective such as AND. That call
 * also returns the total count through a ref argument. DeleteEventLog accepts a comma-separated ID
 * list that is first checked against a pattern.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;//Please add references

namespace MeltaRo.Utility
{
    /// <summary>
    /// EventLog 的摘要说明
    /// </summary>
    public class EventLogDetails
    {
        public int EventLogID;
        public int MemberID;
        public string MemberName;
        public int RootCatID;
        public int SubCatID;
        public string Description;
        public string IP;
        public DateTime AddTime;
    }

    /// <summary>
    /// EventLog 的摘要说明
    /// </summary>
    public class EventLogDB
    {
        /// <summary>
        /// 获得所有EventLog列表
        /// </summary>
        public SqlDataReader GetEventLogs()
        {
            string sql = "SELECT * FROM EventLog ORDER BY EventLogID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// 获得一个EventLog明细
        /// </summary>
        public EventLogDetails GetEventLogDetails(int eventLogID)
        {
            string sql = "SELECT EventLogID,MemberID,MemberName,RootCatID,SubCatID,Description,IP,AddTime FROM EventLog WHERE EventLogID = " + eventLogID;
            SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            EventLogDetails eventLogDetails = new EventLogDetails();
            // No match yields an unfilled EventLogDetails; EventLogID is only set inside this
            // branch, so it stays 0.
            if (rdr.HasRows)
            {
                rdr.Read();
                eventLogDetails.EventLogID = eventLogID;
                eventLogDetails.MemberID = rdr.GetInt32(1);
                eventLogDetails.MemberName = rdr.GetString(2);
                eventLogDetails.RootCatID = rdr.GetInt32(3);
                eventLogDetails.SubCatID = rdr.GetInt32(4);
                eventLogDetails.Description = rdr.GetString(5);
                eventLogDetails.IP = rdr.GetString(6);
                eventLogDetails.AddTime = rdr.GetDateTime(7);
            }
            rdr.Close();
            return eventLogDetails;
        }

        /// <summary>
        /// 添加一个EventLog
        /// </summary>
        public int AddEventLog(int memberID, string memberName, int rootCatID, int subCatID, string description, string iP, DateTime addTime)
        {
            // EventLogID is not in the column list, so this insert never chooses the key.
            string sql = "INSERT INTO EventLog (MemberID,MemberName,RootCatID,SubCatID,Description,IP,AddTime) VALUES (" + memberID + ",'" + memberName.Replace("'", "''") + "'," + rootCatID + "," + subCatID + ",'" + description.Replace("'", "''") + "','" + iP.Replace("'", "''") + "','" + addTime.ToString("s") + "')";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                return -1;
            }
            // Success returns 1 whatever number of rows was written, and the new row's ID is not
            // reported.
            return 1;
        }
        //获取分页数据
        public DataSet GetList(int CurPage, int PageSize, string strWhere, ref int totalCount)
        {
            // The 1=1 prefix lets strWhere be appended as-is, so it must begin with a connective:
            // " AND MemberID = 5" becomes " 1=1  AND MemberID = 5". An empty strWhere selects
            // every row.
            string strc = " 1=1 " + strWhere;
            string strOrder = " ORDER BY EventLogID DESC";

            // The values below are assigned by index, so this order must match the assignments,
            // and index 8 must stay the output parameter.
            SqlParameter[] paras = new SqlParameter[]
                               	{
                               		new SqlParameter("@pagerows",SqlDbType.Int),
                               		new SqlParameter("@pageindex",SqlDbType.Int),
                               		new SqlParameter("@tab",SqlDbType.NVarChar,50),
                               		new SqlParameter("@keyid",SqlDbType.NVarChar,50),
                               		new SqlParameter("@total",SqlDbType.NVarChar,4000),
                               		new SqlParameter("@sort",SqlDbType.NVarChar,50),
                               		new SqlParameter("@kid",SqlDbType.NVarChar,350),
                               		new SqlParameter("@tt",SqlDbType.NVarChar,50),
                               		new SqlParameter("@rows",SqlDbType.Int),
                               	};
            paras[0].Value = PageSize;
            paras[1].Value = CurPage;
            paras[2].Value = "EventLog";
            paras[3].Value = "EventLogID";
            // The @total parameter carries the where clause, not a count; the count comes back
            // through @rows.
            paras[4].Value = strc;
            paras[5].Value = strOrder;
            paras[6].Value = "*";
            paras[7].Value = "*";
            // Only @rows is an output; the other eight are inputs.
            paras[8].Direction = ParameterDirection.Output;

            DataSet pc = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", paras);
            // The output value is available only after the procedure has run, so it is read after
            // ExecuteDataset returns.
            totalCount = Convert.ToInt32(paras[8].Value);
            return pc;
        }
        /// <summary>
        /// 修改一个EventLog
        /// </summary>
        public int UpdateEventLog(int eventLogID, int memberID, string memberName, int rootCatID, int subCatID, string description, string iP, DateTime addTime)
        {
            int iResult = 0;
            string sql = "UPDATE EventLog Set MemberID = " + memberID + ",MemberName = '" + memberName.Replace("'", "''") + "',RootCatID = " + rootCatID + ",SubCatID = " + subCatID + ",Description = '" + description.Replace("'", "''") + "',IP = '" + iP.Replace("'", "''") + "',AddTime = '" + addTime.ToString("s") + "' Where EventLogID = " + eventLogID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// 删除一个EventLog
        /// </summary>
        public int DeleteEventLog(string ids)
        {
            int iResult = 0;
            // Only digits, minus signs, commas and whitespace pass, so "3, 7,12" is accepted and
            // anything containing letters or quotes returns -1 before any SQL is built.
            if (ids == null || !Regex.IsMatch(ids, @"^[-\d,\s]*$"))
                return -1;
            // An empty or whitespace-only ids passes the pattern but produces IN (), which SQL
            // Server rejects; the catch below then returns -1.
            string sql = "DELETE FROM EventLog Where EventLogID IN (" + ids + ")";
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }
    }
}
