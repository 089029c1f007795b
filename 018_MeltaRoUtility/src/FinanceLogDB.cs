/*
 * Fetches one page of a member's finance log through the XpProc_FinanceLog_Get stored procedure
 * and returns the rows as a DataTable. The page number, page size, a flag and a time range go in.
 * The current balance, total record count and total page count come back through output
 * parameters, which are copied into the caller's ref variables.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 资金流水帐
	/// </summary>
	public class FinanceLogDB
	{
        /// <summary>
        ///获取资金流水帐
        /// </summary>
        /// <param name="memberID">会员编号</param>
        /// <param name="pageNo">当前页码</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="flag">标志</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="currentFinance">当前余额</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="totalPage">总页数</param>
        public static DataTable GetFinanceLog(int memberID, int pageNo, int pageSize, int flag, DateTime beginTime, DateTime endTime, ref decimal currentFinance, ref int totalCount, ref int totalPage)
        {
            // The three outputs lead the array because they are read back by index 0, 1 and 2
            // below; reordering the array would break those reads.
            SqlParameter[] parmas = new SqlParameter[]{
                                    MeltaRoDB.AddOutParam("@currentFinance", SqlDbType.Decimal,18,2),
                                    MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                                    MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                                    MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID),
                                    MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo),
                                    MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
                                    MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,flag),
                                    MeltaRoDB.AddInParam("@beginTime",SqlDbType.DateTime,8,beginTime),
                                    MeltaRoDB.AddInParam("@endTime",SqlDbType.DateTime,8,endTime)
                                                                 };
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_FinanceLog_Get", parmas);
            // These reads follow ExecuteDataTable because output values are set only once the
            // procedure has run. Utils.Parse is given 0 as the default for each value.
            currentFinance = Utils.Parse<decimal>(parmas[0].Value, 0);
            totalCount = Utils.Parse<int>(parmas[1].Value, 0);
            totalPage = Utils.Parse<int>(parmas[2].Value, 0);
            return dt;
        }
	}
}
