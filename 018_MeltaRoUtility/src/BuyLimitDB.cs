/*
 * Wraps the flash-sale stored procedures: a paged list of flash-sale products, one sale by its id,
 * placing a flash-sale entry for a member, and a member's paged entries. Each method fills
 * SqlParameter arrays through MeltaRoDB.AddOutParam and AddInParam, runs the procedure, and only
 * after it returns copies the output values into the caller's ref arguments with Utils.Parse. The
 * output parameters always come first in each array, and the reads go by those indexes, so the
 * array order and the reads have to change together.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    public partial class BuyLimitDB
    {
        public static DataSet GetSecKillPdt(int pageNo, int pageSize, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
                                       MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo)
                                   };

            // The whole DataSet is returned, so every result set the procedure produces reaches
            // the caller, not just the first.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PdtSecKill_PageList_Get", parms);

            totalPage = Utils.Parse<int>(parms[0].Value);
            totalCount = Utils.Parse<int>(parms[1].Value);
            errorFlag = Utils.Parse<int>(parms[2].Value);
            errorMsg = Utils.Parse<string>(parms[3].Value);
            return ds;
        }

        /// <summary>
        /// Returns the rows XpProc_PdtSecKill_Get yields for one sale id.
        /// </summary>
        public static DataTable GetSecKillPdt(int sid)
        {
            SqlParameter[] parms = {
                                       MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid)
                                   };

            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtSecKill_Get", parms);
        }

        public static void DoSecKill(int ruleID, int productID, int goodsID, int memberID, ref int balance, ref int errorFlag, ref string errorMsg)
        {
            // The client IP from Utils.GetIP is stored with the entry as @addip.
            string ip = Utils.GetIP();

            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@balance",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@ruleid",SqlDbType.Int,4,ruleID),
                                       MeltaRoDB.AddInParam("@productid",SqlDbType.Int,4,productID),
                                       MeltaRoDB.AddInParam("@goodsid",SqlDbType.Int,4,goodsID),
                                       MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID),
                                       MeltaRoDB.AddInParam("@addip",SqlDbType.VarChar,50,ip)
                                   };

            // Nothing is returned as a table; the outcome comes only through the balance, error
            // flag and message outputs read next.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_SecKill_Add", parms);

            // These indexes follow the array above, where the three outputs come first.
            balance = Utils.Parse<int>(parms[0].Value);
            errorFlag = Utils.Parse<int>(parms[1].Value);
            errorMsg = Utils.Parse<string>(parms[2].Value);
        }
        
        public static DataTable BindMemberSecKill(int memberID, int status, int pageNo, int pageSize, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
                                       MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
                                       MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
                                       MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo)
                                   };

            // The member and status filters are sent with the paging values; the totals and error
            // outputs are read back only after the table is filled.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_SecKillMember_Get", parms);

            totalPage = Utils.Parse<int>(parms[0].Value);
            totalCount = Utils.Parse<int>(parms[1].Value);
            errorFlag = Utils.Parse<int>(parms[2].Value);
            errorMsg = Utils.Parse<string>(parms[3].Value);
            return dt;
        }
    }
}
