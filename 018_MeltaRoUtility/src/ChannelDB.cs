/*
 * Loads initial data sets by running two stored procedures, one with no arguments and one for a
 * channel number. Each method hands the procedure's error flag and message back through ref
 * parameters. Both follow the same steps: build the parameters, execute the procedure, then copy
 * the output values.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ChannelDB 的摘要说明
    /// </summary>
    public class ChannelDB
    {
        /// <summary>
        /// 默认数据集初始化
        /// </summary>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static DataSet DefaultInit(ref int errorFlag, ref string errorMsg)
        {
            // The outputs are read back from paras by position, so the order of this array must
            // match the reads below.
            SqlParameter[] paras ={
                             MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                             MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200)
                             };
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure,"XpProc_Default_Init", paras);
            // Output values exist only after ExecuteDataset has run, which is why they are copied
            // here. Parse is given 1 and an empty string as its fallback arguments.
            errorFlag = Common.Utils.Parse<int>(paras[0].Value, 1);
            errorMsg = Common.Utils.Parse<string>(paras[1].Value,"");
            return ds;
        }

        /// <summary>
        /// 频道数据集初始化
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static DataSet ChannelInit(int cid, ref int errorFlag, ref string errorMsg)
        {
            // The @cid input comes after the two outputs, so paras[0] and paras[1] still hold the
            // flag and the message.
            SqlParameter[] paras ={
                             MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                             MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                             MeltaRoDB.AddInParam("@cid",SqlDbType.Int,4,cid)
                             };
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure,"XpProc_Channel_Init", paras);
            errorFlag = Common.Utils.Parse<int>(paras[0].Value, 1);
            errorMsg = Common.Utils.Parse<string>(paras[1].Value,"");
            return ds;
        }
    }
}
