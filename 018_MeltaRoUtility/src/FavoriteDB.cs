/*
 * Stores and queries favorite records, each linking a member to a product. The SQL text is built
 * by concatenating integer and date arguments into the statement. FavoriteDetails carries one
 * row's values. FavoriteDB inserts rows with a self-computed next ID, updates and deletes by ID,
 * reads single rows or open readers, joins favorites with products for display, and bulk-deletes
 * by product or by stock level. Its write methods catch exceptions and return -1 in their place.
 */
using System;
using System.Data;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 类名：FavoriteDetails
    /// 描述：Favorite实例类
    /// </summary>
    public class FavoriteDetails
    {
        public int FavoriteID;
        public int MemberID;
        public int ProductID;
        public DateTime AddTime;
    }

    /// <summary>
    /// 类名：FavoriteDB
    /// 描述：Favorite数据层
    /// </summary>
    public class FavoriteDB
    {
        #region 添加/修改/删除
        /// <summary>
        /// 添加一个指定的收藏夹记录到数据库中
        /// </summary>
        /// <param name="memberID">用户编号</param>
        /// <param name="productID">商品编号</param>
        /// <param name="addTime">添加时间</param>
        /// <param name="favCatID">用户收藏夹分类</param>
        /// <returns>成功返回收藏夹记录编号，失败返回-1;</returns>
        public int AddFavorite(int memberID, int productID, DateTime addTime,int favCatID)
        {
            // The next ID is Max(FavoriteID)+1. On an empty table Max yields NULL, ExecuteScalar
            // returns DBNull whose ToString is "", and the ternary then uses 1. With a largest ID
            // of 7 the string is "8" and the new row gets 8. This lookup is outside the try, so
            // its exceptions reach the caller.
            string strMax = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(FavoriteID) + 1 FROM Favorite").ToString();
            int favoriteID = int.Parse(strMax == "" ? "1" : strMax.ToString());
            try
            {
                // The "s" format writes the time in the culture-independent yyyy-MM-ddTHH:mm:ss
                // form.
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "INSERT INTO Favorite " +
                    "(FavoriteID,MemberID,ProductID,AddTime,FavCatID) VALUES (" + favoriteID + "," + memberID + ","
                    + productID + ",'" + addTime.ToString("s") + "',"+ favCatID + ")");
            }
            catch
            {
                // Any insert failure, whatever its cause, is reported as -1 in place of the
                // computed ID.
                favoriteID = -1;
            }

            return favoriteID;
        }

        /// <summary>
        /// 更新指定收藏夹记录
        /// </summary>
        /// <param name="favoriteID">收藏夹记录编号</param>
        /// <param name="memberID">用户编号</param>
        /// <param name="productID">商品编号</param>
        /// <param name="addTime">添加时间</param>
        /// <returns>成功返回1，失败返回-1;</returns>
        public int UpdateFavorite(int favoriteID, int memberID, int productID, DateTime addTime)
        {
            int count = 0;
            try
            {
                // Returns the affected-row count, so 0 means no row had that ID. FavCatID is not
                // changed by this update.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Favorite SET\tMemberID = " + memberID + ",ProductID = " + productID + ",AddTime = '" + addTime.ToString("s") + "' WHERE FavoriteID = " + favoriteID);
            }
            catch
            {
                count = -1;
            }

            return count;
        }

        /// <summary>
        /// 删除指定收藏夹记录
        /// </summary>
        /// <param name="favoriteID">收藏夹ID</param>
        /// <returns>成功返回1，失败返回-1</returns>
        public int DeleteFavorite(int favoriteID)
        {
            int count = 0;
            try
            {
                // The result is 1 when the row was deleted, 0 when the ID was absent and -1 on an
                // exception.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Favorite WHERE FavoriteID = " + favoriteID);
            }
            catch
            {
                count = -1;
            }
            
            return count;
        }
        #endregion

        public SqlDataReader GetFavorites()
        {
            // The returned reader is still open, and the caller must read it and close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Favorite ORDER BY FavoriteID");
        }

        public FavoriteDetails GetFavoriteDetails(int favoriteID)
        {

            // The column order in this SELECT fixes the ordinals used below: 1 to 3 for member,
            // product and time.
            SqlDataReader SqlDR = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT FavoriteID,MemberID,ProductID,AddTime FROM Favorite WHERE" +
                "\tFavoriteID = " + favoriteID);
            FavoriteDetails favoriteDetails = new FavoriteDetails();

            // When no row matches, the object comes back with default values: IDs of 0 and
            // DateTime.MinValue.
            if (SqlDR.HasRows)
            {
                SqlDR.Read();

                // FavoriteID is copied from the argument rather than read from ordinal 0.
                favoriteDetails.FavoriteID = favoriteID;
                favoriteDetails.MemberID = SqlDR.GetInt32(1);
                favoriteDetails.ProductID = SqlDR.GetInt32(2);
                favoriteDetails.AddTime = SqlDR.GetDateTime(3);
            }

            SqlDR.Close();

            return favoriteDetails;
        }

        #region FavoritesPage用函数
        /// <summary>
        /// 获取指定用户收藏指定产品的记录数
        /// </summary>
        /// <param name="memberID">用户ID</param>
        /// <param name="productID">产品ID</param>
        /// <returns>收藏记录数</returns>
        public int GetCount(int memberID, int productID)
        {
            // Count(*) always yields one number; 0 means the member has not saved that product.
            int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Count(*) FROM Favorite " +
                    "WHERE ProductID = " + productID + " AND MemberID =" + memberID).ToString());

            return result;
        }

        /// <summary>
        /// 获取某一用户的指定收藏夹里的商品信息
        /// </summary>
        /// <param name="memberID">用户编号</param>
        /// <param name="favCatID">用户收藏夹分类</param>
        /// <returns></returns>
        public DataTable GetFavoritesTable(int memberID,int favCatID)
        {
            // A favCatID of 0 drops the category filter and returns all of the member's favorites,
            // while 3 adds " AND FavCatID = 3". Only products with Status above -1 are joined in,
            // and the newest favorites come first. Common.Utils.dbo is prefixed to the
            // f_GetCategoryNo call.
            string sql = "SELECT Favorite.*,ProductName,CategoryID,"+Common.Utils.dbo+"f_GetCategoryNo(CategoryID) As CategoryNo,ProductNo,MarketPrice,MemberPrice,ThumbnailImg,Storage FROM Favorite,Product where MemberID =" +
                memberID + (favCatID!=0?" AND FavCatID = "+favCatID:"") + " and Favorite.ProductID = Product.ProductID and Product.Status > -1 " +
                "ORDER BY Favorite.AddTime desc";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return ds.Tables[0];
        }
        #endregion

        #region 批处理
        /// <summary>
        /// 删除指定商品的所有收藏夹记录
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <returns>成功返回删除的行数，失败返回-1</returns>
        public int DeleteFavoriteByProductID(int productID)
        {
            int count = 0;
            try
            {
                // Returns how many favorites of the product were removed, 0 when there were none.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Favorite WHERE ProductID = " + productID);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 删除库存不足商品的收藏夹记录
        /// </summary>
        /// <returns></returns>
        public int DeleteFavorite()
        {
            int count = 0;
            try
            {
                // Removes the favorites of every product whose Storage is zero or negative.
                // Returns the number of rows removed, or -1 on an error.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Favorite WHERE ProductID in (select ProductID from Product where Storage<=0)");
            }
            catch
            {
                count = -1;
            }
            return count;
        }
        #endregion
    }
}
