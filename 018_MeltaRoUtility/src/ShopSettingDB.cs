/*
 * Fetches a shop's settings by running the XpProc_GetShopSettingBySid stored procedure with the
 * shop ID and a count of new products to include. Every result set the procedure returns comes
 * back together in one DataSet, using the MeltaRoDB overload that takes no connection string.
 */
using System.Data;
using System.Web;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Common;


namespace MeltaRo.Utility
{
    public class ShopSettingDB
    {

        #region Class


        /// <summary>
        /// 按店铺ID获取店铺信息(多个表)
        /// </summary>
        /// <param name="sid">店铺编号</param>
        /// <param name="topnum">取得新品的数量</param>
        /// <returns></returns>
        public static DataSet GetShopSettingBySid(int sid, int topnum)
        {
            SqlParameter[] cmdParms =
 {
                MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4,sid),
                MeltaRoDB.AddInParam("@topnum",SqlDbType.Int, 4,topnum),
			 };

            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_GetShopSettingBySid", cmdParms);
        }

        #endregion
    }
}
