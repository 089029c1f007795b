/*
 * Reads and writes delivery-company rows in the Express table through MeltaRoDB, next to
 * GiftDetails, which only holds gift fields. Each static method of ExpressDB builds its parameters
 * with MeltaRoDB.AddInParam and runs one text statement. Single-row reads turn columns into an
 * ExpressDetail through Utils.Parse with fallback values, and list reads return either an open
 * reader or a filled DataTable. Add, delete and SetUseful turn any exception into -1, while
 * UpdateExpressDetail lets it through. SetUseful keeps one default company per supplier by running
 * two updates in a fixed order.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 礼品详情
    /// </summary>
    public class GiftDetails
    {

        /// <summary>
        /// 获取或设置礼品编号
        /// </summary>
        public int GiftID;
        /// <summary>
        /// 获取或设置礼品名称
        /// </summary>
        public string GiftName;
        /// <summary>
        /// 获取或设置礼品介绍
        /// </summary>
        public string GiftDesc;
        /// <summary>
        /// 获取或设置产品缩略图
        /// </summary>
        public string ThumbnailImg;
        /// <summary>
        /// 获取或设置原礼品图
        /// </summary>
        public string GiftPic;
        /// <summary>
        /// 礼品相关商品
        /// </summary>
        public string RelatedImgs;
        /// <summary>
        /// 礼品兑换所需积分
        /// </summary>
        public int Integral;
        /// <summary>
        /// 礼品已兑换人数
        /// </summary>
        public int AlreadyExchaged;
        /// <summary>
        /// 礼品重量
        /// </summary>
        public decimal Weight;
    }
    /// <summary>
    /// 快递公司信息管理
    /// </summary>
    public class ExpressDB
    {
        /// <summary>
        /// 获取快递公司详细信息
        /// </summary>
        /// <param name="expressID">快递公司编号</param>
        /// <returns>ExpressDetail</returns>
        public static Entity.ExpressDetail GetExpressDetail(int expressID)
        {
            // Looks up one company by id and gives back null when no row matches, so callers must
            // test for null before they use the result.
            SqlParameter[] prams = {								   
								   MeltaRoDB.AddInParam("@expressID", SqlDbType.Int,4, expressID)};
            string strSql = "SELECT ExpressID,ExpressName,Tel,IsUseful,Sort,SupplierID,QueryUrl FROM Express  WHERE ExpressID = @expressID";

            // Both branches below close the reader before they return, because the reader never
            // leaves this method.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text, strSql, prams);
            if (reader.Read())
            {
                Entity.ExpressDetail eDetail = new Entity.ExpressDetail();
                // ExpressID is copied from the argument rather than read from the row, so it
                // always equals the lookup key.
                eDetail.ExpressID = expressID;
                eDetail.ExpressName = Utils.Parse<string>(reader["ExpressName"], "");
                eDetail.Tel = Utils.Parse<string>(reader["Tel"], "");
                // IsUseful falls back to false, so a NULL flag reads the same as a company that is
                // not the supplier's default.
                eDetail.IsUseful = Utils.Parse<bool>(reader["IsUseful"], false);
                // Sort and SupplierID fall back to -1 when the value is missing or cannot be
                // parsed, so -1 means not set and is kept apart from a real 0.
                eDetail.Sort = Utils.Parse<int>(reader["Sort"], -1);
                eDetail.SupplierID = Utils.Parse<int>(reader["SupplierID"], -1);
                eDetail.QueryUrl = Utils.Parse<string>(reader["QueryUrl"], "");
                reader.Close();
                return eDetail;
            }
            else
            {
                reader.Close();
                // A missing id gives null here, unlike GiftDB.GetGiftDetail(int), which returns an
                // empty object.
                return null;
            }
        }

        /// <summary>
        /// 获取快递公司列表
        /// </summary>
        public static SqlDataReader GetExpressDetails()
        {
            // Returns every company ordered by id as a live reader, and the caller must close it
            // because nothing here does.
            string strSql = "SELECT * FROM Express ORDER BY ExpressID ";
            return MeltaRoDB.ExecuteReader(CommandType.Text, strSql);
        }

        /// <summary>
        /// 添加快递公司
        /// </summary>
        /// <param name="expressDetail">快递公司详细信息实体</param>
        /// <returns>int</returns>
        public static int AddExpressDetail(Entity.ExpressDetail expressDetail)
        {
            // ExpressID is not among the supplied values, and the method returns the statement's
            // result rather than any new id.
            SqlParameter[] prams = {
                                    MeltaRoDB.AddInParam("@expressName", SqlDbType.VarChar,50, expressDetail.ExpressName),
                                    MeltaRoDB.AddInParam("@tel", SqlDbType.VarChar,50, expressDetail.Tel),
                                    MeltaRoDB.AddInParam("@isUseful", SqlDbType.Bit,1, expressDetail.IsUseful),
                                    MeltaRoDB.AddInParam("@sort", SqlDbType.Int,4, expressDetail.Sort),
                                    MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int,4, expressDetail.SupplierID),
                                    MeltaRoDB.AddInParam("@queryurl", SqlDbType.VarChar,400, expressDetail.QueryUrl)
                                   };
            string strSql = "insert into Express (ExpressName,Tel,IsUseful,Sort,SupplierID,QueryUrl) values (@ExpressName,@tel,@IsUseful,@Sort,@SupplierID,@queryurl)";

            try
            {
                // Returns whatever MeltaRoDB.ExecuteNonQuery reports for the insert.
                return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, prams);
            }
            catch
            {
                // Any exception is swallowed and reported as -1, so the caller sees a number and
                // never the error itself.
                return -1;
            }
        }

        /// <summary>
        /// 修改快递公司详细信息
        /// </summary>
        /// <param name="expressDetail">快递公司详细信息实体</param>
        /// <param name="expressID">快递公司编号</param>
        /// <returns>int</returns>
        public static int UpdateExpressDetail(int expressID, Entity.ExpressDetail expressDetail)
        {
            // The id is passed apart from the entity, so expressDetail.ExpressID plays no part in
            // which row changes.
            SqlParameter[] prams = {
								   MeltaRoDB.AddInParam("@expressID", SqlDbType.Int,4,expressID),
								   MeltaRoDB.AddInParam("@expressName", SqlDbType.VarChar,50, expressDetail.ExpressName),
                                   MeltaRoDB.AddInParam("@tel", SqlDbType.VarChar,50, expressDetail.Tel),
                                   MeltaRoDB.AddInParam("@isUseful", SqlDbType.Bit,1, expressDetail.IsUseful),
                                   MeltaRoDB.AddInParam("@sort", SqlDbType.Int,4, expressDetail.Sort),
                                   MeltaRoDB.AddInParam("@queryurl", SqlDbType.VarChar,400, expressDetail.QueryUrl)
                                   };
            // SupplierID is not in the SET list, so a company keeps its supplier through an update
            // even if the entity carries a different one.
            string strSql = "update Express  set ExpressName = @ExpressName,Tel = @Tel,IsUseful = @IsUseful,Sort = @Sort,queryurl=@queryurl where ExpressID = @expressID";

            // No try/catch here, unlike the add and delete methods, so database errors reach the
            // caller as exceptions.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, prams);
        }

        /// <summary>
        /// 删除快递公司详细信息
        /// </summary>
        /// <param name="expressID">快递公司编号</param>
        /// <returns>int</returns>
        public static int DeleteExpressDetail(int expressID)
        {
            SqlParameter[] prams = {
                                    MeltaRoDB.AddInParam("@expressID", SqlDbType.Int, 4, expressID)
                                   };
            // Removes at most the one row with this id, and an unknown id simply affects nothing.
            string strSql = "delete from Express  where ExpressID = @expressID";

            try
            {
                return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, prams);
            }
            catch
            {
                // As with add, -1 stands for any exception raised by the delete.
                return -1;
            }
        }

        /// <summary>
        /// 获取指定供应商发货的快递公司列表
        /// </summary>
        /// <param name="sid">供应商ID</param>
        public static System.Data.DataTable GetExpressDetails(int sid)
        {
            SqlParameter[] prams = { 
                                       MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid)
                                   };

            // Ordering by IsUseful desc puts the supplier's default company first, then the rest
            // by Sort, and an unknown sid gives an empty table.
            string strSql = "SELECT * FROM Express where SupplierID=@sid ORDER BY IsUseful desc ,sort ";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, strSql, prams);
        }

        /// <summary>
        /// 供应商设置默认配送物流
        /// </summary>
        /// <param name="sid">供应商ID</param>
        /// <param name="eid">快递公司编号</param>
        public static int SetUseful(int sid, int eid)
        {
            // The same array serves both statements below, and each statement names only the
            // parameters it uses.
            SqlParameter[] prams = {
                                       MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid),
                                       MeltaRoDB.AddInParam("eid",SqlDbType.Int,4,eid)
                                   };
            try
            {
                // Step one clears whatever default the supplier had, so that after step two at
                // most one of its rows is flagged.
                string strSql = "update Express set IsUseful=0 where supplierid=@sid and IsUseful=1";
                MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, prams);
                // Step two matches on supplier and express id together, so if eid belongs to
                // another supplier nothing is flagged and this supplier is left with no default.
                strSql = "update Express set IsUseful =1 where supplierid=@sid and expressid=@eid";
                // The returned count comes from this second statement only.
                return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, prams);
            }
            catch
            {
                // -1 can arrive after step one has already cleared the old default, because the
                // two statements run as separate calls.
                return -1;
            }
        }
    }
}
