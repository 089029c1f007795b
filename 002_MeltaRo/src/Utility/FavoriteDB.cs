/*
 * Reads and writes Favorite rows, each linking a member id to a product id with the time it was
 * added. New ids are the table maximum plus one, or 1 for an empty table, and times are written as
 * sortable text. Lookups by member join the Product table, and the cleanup methods delete
 * favorites by product id or for every product whose Storage is zero or below. Writes return -1 on
 * failure, while GetCount and the list methods let errors reach the caller.
 */
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using MeltaRo.DBUtility;


	/// <summary>
	/// FavoriteDB 的摘要说明。
	/// </summary>
	public class FavoriteDB
	{
	
		#region 公共方法

		/// <summary>
		/// 获取收藏列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetFavorites()
		{
			string strSql = "SELECT * FROM Favorite ORDER BY FavoriteID";
			// The reader stays open, and the caller must close it.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 获取收藏详细信息
		/// </summary>
		/// <param name="favoriteID"></param>
		/// <returns></returns>
		public FavoriteDetails GetFavoriteDetails(int favoriteID)
		{			
			string strSql = "SELECT FavoriteID,MemberID,ProductID,AddTime FROM Favorite WHERE\tFavoriteID = " + favoriteID ;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			FavoriteDetails favoriteM = new FavoriteDetails();
			// With no row, the object keeps its defaults: ids 0 and AddTime DateTime.MinValue.
			if(reader.HasRows)
			{
				reader.Read();
				favoriteM.FavoriteID = favoriteID;
				favoriteM.MemberID = reader.GetInt32(1);
				favoriteM.ProductID = reader.GetInt32(2);
				favoriteM.AddTime = reader.GetDateTime(3);
			}
			reader.Close();
			return favoriteM;
		}

		/// <summary>
		/// 添加收藏
		/// </summary>
		/// <param name="memberID"></param>
		/// <param name="productID"></param>
		/// <param name="addTime"></param>
		/// <returns></returns>
		public int AddFavorite(int memberID, int productID, DateTime addTime)
		{
			// Max + 1 is NULL on an empty table and reads as an empty string, so the first
			// favorite gets id 1. This read sits outside the try, so its failure is thrown.
			string maxFavoriteID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(FavoriteID) + 1 FROM Favorite").ToString();

			int favoriteID = int.Parse(maxFavoriteID == "" ? "1" : maxFavoriteID.ToString());

			try
			{
				// The "s" format writes yyyy-MM-ddTHH:mm:ss with no fraction or zone, so
				// sub-second precision is dropped.
				string strSql = "INSERT INTO Favorite (FavoriteID,MemberID,ProductID,AddTime) VALUES (" + favoriteID + "," 
				+ memberID + "," + productID + ",'" + addTime.ToString("s") + "')";

				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				favoriteID = -1;
			}
			return favoriteID;
		}

		/// <summary>
		/// 更新收藏
		/// </summary>
		/// <param name="favoriteID"></param>
		/// <param name="memberID"></param>
		/// <param name="productID"></param>
		/// <param name="addTime"></param>
		/// <returns></returns>
		public int UpdateFavorite(int favoriteID, int memberID, int productID, DateTime addTime)
		{
			// Uses the same date format as AddFavorite. Returns the affected count, 0 for an
			// unknown id, or -1 on failure.
			string strSql = "UPDATE Favorite SET\tMemberID = " + memberID + ",ProductID = " + productID + ",AddTime = '" + addTime.ToString("s") + "' WHERE FavoriteID = " + favoriteID;

			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除某个收藏
		/// </summary>
		/// <param name="favoriteID"></param>
		/// <returns></returns>
		public int DeleteFavorite(int favoriteID)
		{
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM Favorite WHERE FavoriteID = " + favoriteID);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 根据会员ID、商品ID取商品数量（目的：重复的产品不再分享）
		/// </summary>
		/// <param name="memberID"></param>
		/// <param name="productID"></param>
		/// <returns></returns>
		public int GetCount(int memberID, int productID)
		{	
			string strSql = "SELECT Count(*) FROM Favorite WHERE ProductID = " + productID + " AND MemberID =" + memberID;
			// A count above 0 means this member already saved the product; errors are not caught.
			int  result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString());
			return result;
		}

		/// <summary>
		/// 根据会员ID取收藏
		/// </summary>
		/// <param name="memberID"></param>
		/// <returns></returns>
		public SqlDataReader GetFavorites(int memberID)
		{
			// SELECT * over both tables returns every Favorite and Product column, so ProductID
			// appears twice; rows come newest first.
			string strSql = "SELECT * FROM Favorite,Product where MemberID =" + memberID + " and Favorite.ProductID = Product.ProductID ORDER BY Favorite.AddTime desc";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		
		}

        public DataTable GetFavoritesTable(int memberID)
        {
            // Unlike GetFavorites(int), this skips products whose Status is -1 or lower. It adds
            // the alias PID so the product id has one unambiguous column name.
            string strSql = "SELECT *,Product.ProductID as PID FROM Favorite,Product where MemberID =" + memberID + " and Favorite.ProductID = Product.ProductID and Product.Status > -1 ORDER BY Favorite.AddTime desc";

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // Only the first table of the dataset is returned.
            return ds.Tables[0];
        }

		/// <summary>
		/// 通过产品ID删除收藏
		/// </summary>
		/// <param name="productID"></param>
		public int DeleteFavoriteByProductID(int productID)
		{
			int result = 0;
			try
			{
				// Removes every member's favorites for this product and returns the count deleted,
				// or -1.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM Favorite WHERE ProductID = " + productID );
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除收藏
		/// </summary>
		public int DeleteFavorite()
		{	
			int result = 0;
			try
			{
				// Deletes, across all members, the favorites whose product has Storage zero or
				// negative.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM Favorite WHERE ProductID in (select ProductID from Product where Storage<=0)");
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		#endregion
	}
}
