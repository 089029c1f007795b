/*
 * Fetches agent wealth figures through two stored procedures. Row data comes back as the method
 * result, and totals and status come back through ref arguments read from output parameters after
 * the call. Both methods are static and keep no state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 代理财富数据库操作类
    /// </summary>
    public class AgentFinanceDB
    {
        /// <summary>
        /// 获取代理财富统计信息
        /// </summary>
        /// <param name="beginTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="totalAgent">代理总数</param>
        /// <param name="totalFinance">总财富</param>
        /// <returns></returns>
        public static DataSet GetAgentFinance(DateTime? beginTime, DateTime? endTime, ref int totalAgent, ref decimal totalFinance)
        {
            // The outputs occupy indexes 0 and 1 so they can be read back by position once the
            // procedure has run.
            SqlParameter[] parms = 
           {
               MeltaRoDB.AddOutParam("@totalAgent", SqlDbType.Int, 4),
               MeltaRoDB.AddOutParam("@totalFinance", SqlDbType.Decimal, 18, 2),
               MeltaRoDB.AddInParam("@begintime", SqlDbType.DateTime, 8,beginTime),
               MeltaRoDB.AddInParam("@endtime", SqlDbType.DateTime, 8,endTime)
           };

            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_AgentFinance_Get", parms);
            totalAgent = Utils.Parse(parms[0].Value, 0);
            // The total uses 0M as its Parse default, which keeps the call typed as decimal.
            totalFinance = Utils.Parse(parms[1].Value, 0M);
            return ds;
        }

        /// <summary>
        /// 获取代理财富相关信息
        /// </summary>
        /// <param name="memberID">会员编号</param>
        /// <param name="finance">账户余额</param>
        /// <param name="canDrawing">可取现金额</param>
        /// <param name="frozen">冻结额</param>
        /// <param name="totalpage">总页数</param>
        /// <param name="errorFlag">错误编号，1找不到会员,0成功</param>
        /// <param name="errorMsg">错误消息</param>
        /// <returns></returns>
        public static DataTable GetAgentFinanceRelateInfo(int memberID, string issue, int pageSize, int pageNo, int status, ref decimal finance, ref decimal canDrawing, ref decimal frozen, ref int totalpage, ref int errorFlag, ref string errorMsg)
        {
            // The six outputs come first, in the order finance, candrawing, frozen, totalpage,
            // errorFlag, errorMsg, matching the indexes 0 to 5 read after the call.
            SqlParameter[] parms = 
           {
               MeltaRoDB.AddOutParam("@finance", SqlDbType.Decimal, 18, 2),
               MeltaRoDB.AddOutParam("@candrawing", SqlDbType.Decimal, 18, 2),
               MeltaRoDB.AddOutParam("@frozen", SqlDbType.Decimal, 18, 2),               
               MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
               MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
               MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
               MeltaRoDB.AddInParam("@issue", SqlDbType.VarChar, 50,issue),
               MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4,memberID),
               MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4,pageSize),
               MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4,pageNo),
               MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4,status)
               
           };

            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AgentFinanceRelateInfo_Get", parms);
            finance = Utils.Parse(parms[0].Value, 0M);
            canDrawing = Utils.Parse(parms[1].Value, 0M);
            frozen = Utils.Parse(parms[2].Value, 0M);
            totalpage = Utils.Parse(parms[3].Value, 0);
            // Unlike the other outputs, errorFlag defaults to 1, which per the docs means the
            // member was not found. An unreadable flag therefore counts as failure, not success.
            errorFlag = Utils.Parse(parms[4].Value, 1);
            errorMsg = Utils.Parse(parms[5].Value, "");
            return dt;
        }    
    }
}
