/*
 * Runs three stored procedures over members' group-buy reservations: a paged listing, a batch
 * order build and a batch delete. Each static method fills a SqlParameter array in a fixed order,
 * passes it to a MeltaRoDB call, and afterwards reads output values back from that same array by
 * index. Each index that is read must therefore match where that parameter sits in the
 * initializer. No state is kept between calls.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class MemberBookTGDB
    {
        /// <summary>
        /// 返回用户预定的团购商品列表
        /// </summary>
        /// <param name="curPage">页码</param>
        /// <param name="pageSize">每页记录</param>
        /// <param name="gid">团购活动ID</param>
        /// <param name="status">状态</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>DataTable</returns>
        public static DataTable GetMemberBookTG(int curPage, int pageSize, int gid, int status, ref int totalCount)
        {
            // totalcount is at index 1 and is the value read back.
            SqlParameter[] prams ={
				MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@gid",SqlDbType.Int,4,gid),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
                MeltaRoDB.AddInParam("@pageindex",SqlDbType.Int,4,curPage),
                MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize)
			};
            // curPage and pageSize reach the procedure unchanged as @pageindex and @pagesize, and
            // this method does no range check, so page base and limits are whatever the procedure
            // applies.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_MemberBookTG_Get", prams);
            // totalCount receives prams[1], which is the @totalcount output.
            totalCount = Utils.Parse<int>(prams[1].Value);
            return dt;
        }

        /// <summary>
        /// 批量生成订购单
        /// </summary>
        /// <param name="uids">用户预约团购商品ID列表，用,隔开</param>
        /// <param name="memberID">用户ID</param>
        /// <param name="errorFlag">错误代码</param>
        /// <param name="errorMsg">错误说明</param>
        public static void BatchCreateOrders(string uids, int memberID, ref int errorFlag, ref string errorMsg)
        {
            // uids is sent as one VarChar of up to 8000 characters, e.g. "3,7,12", so the whole
            // batch goes in a single call and any splitting of the list is left to the procedure.
            SqlParameter[] prams ={
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@uids",SqlDbType.VarChar,8000,uids),
                MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID)
			};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderTG_BatchMake", prams);
            // Here index 0 is @errorflag and index 1 is @errorMsg, unlike GetMemberBookTG where
            // index 1 is the count; reordering the initializer would swap what these reads return.
            errorFlag = Utils.Parse<int>(prams[0].Value);
            errorMsg = Utils.Parse<string>(prams[1].Value);
        }

        /// <summary>
        /// 批量删除用预订团购商品
        /// </summary>
        /// <param name="uids">用户预定团购商品ID列表，用,隔开</param>
        /// <param name="errorFlag">错误代码</param>
        /// <param name="errorMsg">错误说明</param>
        public static void BatchDeleteMemberBookTG(string uids, ref int errorFlag, ref string errorMsg)
        {
            // Same layout as BatchCreateOrders without @memberid, so indexes 0 and 1 again give
            // the error code and message.
            SqlParameter[] prams ={
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@uids",SqlDbType.VarChar,8000,uids)
			};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_MemberBookTG_Delete", prams);
            errorFlag = Utils.Parse<int>(prams[0].Value);
            errorMsg = Utils.Parse<string>(prams[1].Value);
        }
    }
}
