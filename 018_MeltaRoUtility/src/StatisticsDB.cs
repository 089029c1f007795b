/*
 * Fetches the back-office summary text from the XpProc_MainStatisics_Get procedure through a
 * single NVarChar(1000) output parameter.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// StatisticsDB数据访问类
    /// </summary>
    public class StatisticsDB
    {
        /// <summary>
        /// 取得统计信息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetMainStatistics(ref string message)
        {
            SqlParameter[] parms = new SqlParameter[] { MeltaRoDB.AddOutParam("@message", SqlDbType.NVarChar, 1000) };
            try
            {
                // The returned dataset is discarded and only @message is used. Any exception
                // produces an empty string, which is both assigned to message and returned.
                MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_MainStatisics_Get", parms);
                message = Utils.Parse(parms[0].Value, "");
            }
            catch
            {
                message = "";
            }

            return message;
        }
    }
}
