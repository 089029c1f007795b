/*
 * Wraps four agent-withdrawal stored procedures. One reads an agent's balance figures together
 * with a page of records, one files a withdrawal, one lists withdrawal records by filter, and one
 * sets the status of a record. Each method builds a SqlParameter array with the output slots first
 * and runs the procedure through MeltaRoDB. It then reads the outputs back by array index into the
 * ref arguments. Callers learn the outcome from errorFlag and errorMsg, not from a return value or
 * an exception.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    public class AgentDrawingDB
    {
        /// <summary>
        /// 获得与代理商提现相关信息
        /// </summary>
        public static DataTable GetAgentDrawingRelateInfo(int memberID, string issue, int pageSize, int pageNo, ref decimal finance, ref decimal canDrawing, ref decimal frozen, ref int totalpage, ref int errorFlag, ref string errorMsg)
        {
            // The six output parameters sit at indices 0 to 5 and are read back by position after
            // the call, so inserting or reordering entries here changes which value lands in
            // finance, canDrawing, frozen, totalpage and the error pair.
            SqlParameter[] prams ={
                MeltaRoDB.AddOutParam("@finance", SqlDbType.Decimal, 18, 2),
                MeltaRoDB.AddOutParam("@candrawing", SqlDbType.Decimal,18,2),
                MeltaRoDB.AddOutParam("@frozen", SqlDbType.Decimal,18,2),
                MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                MeltaRoDB.AddInParam("@issue", SqlDbType.VarChar, 50, issue),
                MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
                MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
                MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4, pageNo)
                                                                                                                                                                           };

            // The output values are read only after the procedure has run; the returned table
            // holds the page of records chosen by pageSize and pageNo.
            DataTable agentDrawingInfo = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AgentDrawingRelateInfo_Get", prams);
            // Each balance figure and totalpage is parsed with 0 as the default argument passed to
            // Utils.Parse.
            finance = Utils.Parse<decimal>(prams[0].Value, 0);
            canDrawing = Utils.Parse<decimal>(prams[1].Value, 0);
            frozen = Utils.Parse<decimal>(prams[2].Value, 0);
            totalpage = Utils.Parse<int>(prams[3].Value, 0);
            // Unlike the figures above, errorFlag is given 1 as its default, not 0, so an unparsed
            // flag is never taken as the same value as a 0 flag.
            errorFlag = Utils.Parse<int>(prams[4].Value, 1);
            errorMsg = Utils.Parse<string>(prams[5].Value, "");
            return agentDrawingInfo;
        }

        /// <summary>
        /// 添加代理商提取
        /// </summary>
        public static void AddAgentDrawing(int memberID, decimal drawFinance, ref int errorFlag, ref string errorMsg)
        {
            // Outputs again come first at indices 0 and 1, matching the reads after
            // ExecuteNonQuery; drawFinance is sized 18, 2 like the balance outputs of
            // GetAgentDrawingRelateInfo.
            SqlParameter[] prams ={
                MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                 MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
                 MeltaRoDB.AddInParam("@drawFinance", SqlDbType.Decimal, 18, 2, drawFinance)
                                 };
            // Nothing is returned, so whether the withdrawal was recorded is known only from
            // errorFlag and errorMsg set on the next lines.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_AgentDrawing_Add", prams);
            errorFlag = Utils.Parse<int>(prams[0].Value, 1);
            errorMsg = Utils.Parse<string>(prams[1].Value, "");

        }

        /// <summary>
        /// 获得代理商提现记录
        /// </summary>
        public static DataTable GetAgentDrawing(int type, string keyWord, DateTime? beginTime, DateTime? endTime,
            int status, ref int errorFlag, ref string errorMsg)
        {
            // beginTime and endTime are nullable and are passed to AddInParam as they are, so a
            // missing bound reaches it as null.
            SqlParameter[] prams ={
                    MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                     MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                      MeltaRoDB.AddInParam("@type", SqlDbType.Int, 4, type),
                      MeltaRoDB.AddInParam("@keyword", SqlDbType.VarChar, 100, keyWord),
                      MeltaRoDB.AddInParam("@begintime", SqlDbType.DateTime, 8, beginTime),
                      MeltaRoDB.AddInParam("@endTime", SqlDbType.DateTime, 8, endTime),
                      MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status)
                                 };
            // Returns the matching withdrawal records; the two error outputs at indices 0 and 1
            // are read only after the procedure has returned.
            DataTable drawingRecord = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AgentDrawing_Get", prams);
            errorFlag = Utils.Parse<int>(prams[0].Value, 1);
            errorMsg = Utils.Parse<string>(prams[1].Value, "");
            return drawingRecord;
        }

        /// <summary>
        /// 处理代理商提现
        /// </summary>
        public static void DoAgentDrawing(int drawingID, int status, string ip, int updateUser, string updateUserName,
            ref int errorFlag, ref string errorMsg)
        {
            // The record named by drawingID gets the new status, and the operator's id, name and
            // ip travel with it; only the two leading output slots are read back afterwards.
            SqlParameter[] prams ={
                MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                  MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                  MeltaRoDB.AddInParam("@drawingID", SqlDbType.Int, 4, drawingID),
                  MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
                   MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar, 50, ip),
                    MeltaRoDB.AddInParam("@updateUser", SqlDbType.Int, 4, updateUser),
                     MeltaRoDB.AddInParam("@updateUsername", SqlDbType.VarChar, 50, updateUserName)
                                 };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_AgentDrawing_Update", prams);
            errorFlag = Utils.Parse<int>(prams[0].Value, 1);
            errorMsg = Utils.Parse<string>(prams[1].Value, "");
        }
    }
}
