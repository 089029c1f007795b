/*
 * Reads and writes TelAsk records, mapping rows to and from TelaskDetail. Single-record reads,
 * inserts, updates and single deletes send their values as SqlParameters built with
 * MeltaRoDB.AddInParam. The bulk delete and the partial export instead put a comma-separated ID
 * list into the SQL text, after ToIDList has reduced it to integers. New records take the current
 * highest TelAskID plus one. GetList pages through the table with the listpagetext stored
 * procedure and reports the total count through an output parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;


namespace MeltaRo.Utility
{
    /// <summary>
    /// GetList is an instance method while every other member is static, so paging needs a TelAskDB
    /// instance.
    /// </summary>
    public class TelAskDB
    {
        /// <summary>
        /// 获取TelAsk详情
        /// </summary>
        /// <param name="telAskID"></param>
        /// <returns></returns>
        public static TelaskDetail GetTelAskDetail(int telAskID)
        {
            // The ID travels as an Int parameter rather than as part of the SQL text.
            SqlParameter[] parms ={
                                  MeltaRoDB.AddInParam("@telAskID",SqlDbType.Int,4,telAskID),
                                  };
            string cmdText = "SELECT TelAskID,Title,TelName,TelNo,AddTime,Question,AdminName,Remark,Status FROM TelAsk WHERE TelAskID = @telAskID";
            SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text,cmdText,parms);
            // Returns null when no row matches, and the reader is closed on both paths before
            // returning.
            if (reader.Read())
            {
                TelaskDetail telAskDetail = new TelaskDetail();
                // The ID comes from the argument. Other columns are read by name, so their order
                // in the SELECT does not matter, and each string read passes an empty string as
                // the fallback to Utils.Parse.
                telAskDetail.TelAskID         = telAskID;
                telAskDetail.Title            = Utils.Parse<String>(reader["Title"],"");
                telAskDetail.TelName          = Utils.Parse<String>(reader["TelName"],"");
                telAskDetail.TelNo            = Utils.Parse<String>(reader["TelNo"],"");
                telAskDetail.AddTime          = Utils.Parse<DateTime>(reader["AddTime"]);
                telAskDetail.Question         = Utils.Parse<String>(reader["Question"], "");
                telAskDetail.AdminName        = Utils.Parse<String>(reader["AdminName"],"");
                telAskDetail.Remark           = Utils.Parse<String>(reader["Remark"], "");
                // Status is true only when its text is exactly "1".
                telAskDetail.Status           = (Utils.Parse<String>(reader["Status"], "")=="1"?true:false);

                reader.Close();
                return telAskDetail;
            }
            else
            {
                reader.Close();
                return null;
            }
        }
        /// <summary>
        /// 获取所有TelAsk
        /// </summary>
        /// <returns></returns>
        public static SqlDataReader GetTelAsks()
        {
            string sqlText="SELECT * FROM TelAsk ORDER BY TelAskID ";
            // Returns an open reader over every column in ID order; the caller reads and closes
            // it.
            return MeltaRoDB.ExecuteReader(CommandType.Text, sqlText);
        }
        /// <summary>
        /// 增加TelAsk
        /// </summary>
        /// <param name="telAskDetail"></param>
        /// <returns></returns>
        public static int AddTelAsk(TelaskDetail telAskDetail)
        {
            // ISNULL turns an empty table into 0, so the first record gets ID 1; with a highest ID
            // of 41, the next is 42.
            string cmdText = "SELECT ISNULL(max(TelAskID),0) from TelAsk";
            SqlParameter[] parms = { };
            // The new ID is written into the caller's object before the insert, so the caller can
            // read it even though the method returns a row count.
            telAskDetail.TelAskID = int.Parse(MeltaRoDB.ExecuteScalar(CommandType.Text, cmdText, parms).ToString()) + 1;

            SqlParameter[] parms1 ={
                                  MeltaRoDB.AddInParam("@TelAskID",SqlDbType.Int,4,telAskDetail.TelAskID),
                                  MeltaRoDB.AddInParam("@title",SqlDbType.NVarChar,50,telAskDetail.Title),
                                  MeltaRoDB.AddInParam("@telName",SqlDbType.NVarChar,50,telAskDetail.TelName),
                                  MeltaRoDB.AddInParam("@telNo",SqlDbType.NVarChar,50,telAskDetail.TelNo),
                                  MeltaRoDB.AddInParam("@addTime",SqlDbType.DateTime,8,telAskDetail.AddTime),
                                  MeltaRoDB.AddInParam("@question",SqlDbType.NText,2048,telAskDetail.Question),
                                  MeltaRoDB.AddInParam("@adminName",SqlDbType.NVarChar,50,telAskDetail.AdminName),
                                  MeltaRoDB.AddInParam("@remark",SqlDbType.NText,2048,telAskDetail.Remark),
                                  MeltaRoDB.AddInParam("@status",SqlDbType.TinyInt,1,telAskDetail.Status),
                                  };
            string addSql = "insert into TelAsk(TelAskID,Title,TelName,TelNo,AddTime,Question,AdminName,Remark,Status) values (@TelAskID,@Title,@TelName,@TelNo,@AddTime,@Question,@AdminName,@Remark,@Status)";
            // Returns the count of inserted rows; exceptions are not caught here and reach the
            // caller.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, addSql, parms1);
        }
        /// <summary>
        /// 修改TelAsk
        /// </summary>
        /// <param name="telAskID"></param>
        /// <param name="telAskDetail"></param>
        /// <returns></returns>
        public static int UpdateTelAsk(int telAskID, TelaskDetail telAskDetail)
        {
            SqlParameter[] parms ={
                                  MeltaRoDB.AddInParam("@telAskID",SqlDbType.Int,4,telAskID),
                                  MeltaRoDB.AddInParam("@title",SqlDbType.NVarChar,50,telAskDetail.Title),
                                  MeltaRoDB.AddInParam("@telName",SqlDbType.NVarChar,50,telAskDetail.TelName),
                                  MeltaRoDB.AddInParam("@telNo",SqlDbType.NVarChar,50,telAskDetail.TelNo),
                                  MeltaRoDB.AddInParam("@addTime",SqlDbType.DateTime,8,telAskDetail.AddTime),
                                  MeltaRoDB.AddInParam("@question",SqlDbType.NText,2048,telAskDetail.Question),
                                  MeltaRoDB.AddInParam("@adminName",SqlDbType.NVarChar,100,telAskDetail.AdminName),
                                  MeltaRoDB.AddInParam("@remark",SqlDbType.NText,2048,telAskDetail.Remark),
                                  MeltaRoDB.AddInParam("@status",SqlDbType.TinyInt,1,telAskDetail.Status),
                                  };
            // Every field except TelAskID is overwritten from telAskDetail, including AddTime, so
            // the object must carry the stored values of fields that should stay the same.
            string cmdText = "update TelAsk set Title = @Title,TelName = @TelName,TelNo = @TelNo,AddTime = @AddTime,Question = @Question,AdminName = @AdminName,Remark = @Remark,Status = @Status where TelAskID = @telAskID";
            // Returns the affected-row count, which is 0 when no record has telAskID.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }
        /// <summary>
        /// 批量删除TelAsk
        /// </summary>
        /// <param name="telAskIDs"></param>
        /// <returns></returns>
        public static int DeleteTelAsk(string telAskIDs)
        {
            // ToIDList keeps only integer entries, so the IN list holds nothing but integers and
            // commas.
            string cmdText = "delete from TelAsk where TelAskID in(" + ToIDList(telAskIDs) + ")";
            // Returns how many of the listed records were deleted; IDs that do not exist are
            // simply not counted.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 删除TelAsk
        /// </summary>
        /// <param name="telAskID"></param>
        /// <returns></returns>
        public static int DeleteTelAsk(int telAskID)
        {
            SqlParameter[] parms ={
                                   MeltaRoDB.AddInParam("@telAskID",SqlDbType.Int,4,telAskID),  
                                   };
            // Single-record delete using the same parameter style as the reads.
            string cmdText = "delete from TelAsk where TelAskID =@telAskID";
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 返回分页列表
        /// </summary>
        /// <param name="keys">查询键</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">每页大小</param>
        /// <param name="totalCount">总数</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable GetList(string keys, int CurPage, int PageSize, ref int totalCount)
        {
            // Pages are ordered newest ID first.
            string order = " order by TelAskID desc";
            // The output parameter @rows must stay at index 8, because the total is read back from
            // parms[8] after execution.
            SqlParameter[] parms = 
                {
                    MeltaRoDB.AddInParam("@pagerows",SqlDbType.Int,4,PageSize),
                    MeltaRoDB.AddInParam("@pageindex",SqlDbType.Int,4,CurPage),
                    MeltaRoDB.AddInParam("@tab",SqlDbType.NVarChar,50,"TelAsk"),
                    MeltaRoDB.AddInParam("@keyid",SqlDbType.NVarChar,50,"TelAskID"),//ID关键字
                    MeltaRoDB.AddInParam("@total",SqlDbType.NVarChar,4000,keys),
                    MeltaRoDB.AddInParam("@sort",SqlDbType.NVarChar,50,order),
                    MeltaRoDB.AddInParam("@kid",SqlDbType.NVarChar,400,"TelAskID,Title,TelName,TelNo,AddTime,AdminName,Question,Remark,Status" ),
                    MeltaRoDB.AddInParam("@tt",SqlDbType.NVarChar,50,"*"),
                    MeltaRoDB.AddOutParam("@rows", SqlDbType.Int, 4)
                };
            DataSet ds = new DataSet();
            // The procedure fills the output parameter during execution, so totalCount is valid
            // only after this call returns.
            ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "listpagetext", parms);
            totalCount = Convert.ToInt32(parms[8].Value.ToString());
            // The first table holds the rows of the page, while totalCount reaches the caller
            // through the ref argument.
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取Excel中TelAsk数据
        /// </summary>
        /// <param name="telAskIDs"></param>
        /// <returns></returns>
        public static DataTable GetExcelTelAskPart(string telAskIDs)
        {
            // CONVERT style 120 formats the date as yyyy-mm-dd hh:mi:ss, and keeping 10 characters
            // leaves only the date. That column has no name in the result.
            string cmdText = "select TelAskID,Title,TelName,TelNo,convert(varchar(10), AddTime,120),Question,AdminName,Remark,Status from TelAsk where TelAskID in (" + ToIDList(telAskIDs) + ")";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 获取Excel中TelAsk数据
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public static DataTable GetExcelTelAsk(string keys)
        {
            SqlParameter[] parms ={
                                  MeltaRoDB.AddInParam("@keys",SqlDbType.NVarChar,4000,keys),
                                  };

            // keys follows the word where with no space in between, so it must supply the whole
            // condition, including a leading space.
            string cmdText = "select TelAskID,Title,TelName,TelNo,convert(varchar(10), AddTime,120),Question,AdminName,Remark,Status from TelAsk where" + keys;
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 只保留逗号分隔的整数ID
        /// </summary>
        private static string ToIDList(string ids)
        {
            // Splits on commas, trims each entry, keeps only what int.TryParse accepts and
            // rewrites each kept value in plain form. Example: "3, x, 007" gives "3,7"; null, or
            // input with no integers, gives an empty string.
            List<string> list = new List<string>();
            foreach (string id in (ids ?? "").Split(','))
            {
                int value;
                if (int.TryParse(id.Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list.ToArray());
        }
    }
}
