/*
 * Runs one stored procedure that returns ordered-product rows for the given member, name, type and
 * order number, and passes the procedure's error code and message back through the ref arguments.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 用户订购产品数据访问
    /// </summary>
    public class OrderProductDB
    {
        /// <summary>
        ///  用户订购产品数据访问
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="orderNo"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static DataTable GetOrderProduct(int? memberID ,string name,int type,string orderNo,ref int errorFlag,ref string errorMsg)
        {

            // memberID is an int?, so the caller may pass null for it while the other inputs take
            // plain values.
            SqlParameter[] prams ={
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
                    MeltaRoDB.AddInParam("@name",SqlDbType.VarChar,200,name),
                    MeltaRoDB.AddInParam("@type",SqlDbType.Int,4,type),
                    MeltaRoDB.AddInParam("@orderNo",SqlDbType.VarChar,50,orderNo),
			};
            // The empty DataTable created here is replaced by the procedure's result on the next
            // line.
            DataTable dt = new DataTable();
            dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_OrderProduct_Get", prams);
            // Outputs are read by position after the call: index 0 is @errorFlag and index 1 is
            // @errorMsg.
            errorFlag = Utils.Parse<int>(prams[0].Value, 1);
            errorMsg = Utils.Parse<string>(prams[1].Value, "");
            return dt;
        }
    }
}
