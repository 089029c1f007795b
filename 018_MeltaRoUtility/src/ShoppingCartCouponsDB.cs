/*
 * Reads and writes rows of the ShoppingCartCoupons table, each linking a cart ID to a coupon,
 * promotion, discount and status. Rows are addressed either by cart ID, for bulk delete, status
 * update and listing, or by the numeric ShoppingCartCouponsID. New IDs are computed in code rather
 * than by the database, under a lock shared by every instance. Most writes return -1 when the
 * execute call throws, instead of passing the exception on.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Text;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 数据访问类:ShoppingCartCoupons
	/// </summary>
	public class ShoppingCartCouponsDB
	{
		/// <summary>
		/// Because it is static, this one lock serializes ID allocation across all instances in the
		/// process.
		/// </summary>
		private static readonly object addShoppingCartCouponsLock = new object();
		#region  扩展方法
		/// <summary>
		/// 根据购物车ID删除一个数据记录
		/// </summary>
        public int DeleteShoppingCartCoupons(string cartID)
        {
            int returnValue = 0;
            string strSql = "DELETE FROM ShoppingCartCoupons Where CartID = @CartID";
            // A null cart ID is replaced with an empty string, so the query then matches only rows
            // whose CartID is empty.
            SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@CartID", cartID ?? string.Empty) };
            try
            {
                returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            }
            catch
            {
                // Any exception is swallowed and reported as -1, which callers must tell apart
                // from 0 rows deleted.
                returnValue = -1;
            }
            return returnValue;
        }
        /// <summary>
        /// 获取购物车ID下的购物车优惠券
        /// </summary>
        public SqlDataReader GetShoppingCartCouponss(string cartID)
        {
            string strSql = "SELECT * FROM ShoppingCartCoupons Where CartID = @CartID ORDER BY ShoppingCartCouponsID";
            SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@CartID", cartID ?? string.Empty) };
            // The reader is returned open; the caller reads it and must close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
        }
        /// <summary>
        /// 更新购物车优惠券状态
        /// </summary>
        public void UpdateShoppingCartCoupons(string cartID, int status)
        {
            string strSql;
            // status is written into the SQL text as an integer, while the cart ID goes in as a
            // parameter; every row of the cart gets the same status.
            strSql = "Update ShoppingCartCoupons Set Status = " + status + " Where CartID = @CartID";
            SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@CartID", cartID ?? string.Empty) };
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
        }
		/// <summary>
		/// 获得数据列表
		/// </summary>
        public SqlDataReader GetShoppingCartCouponss()
		{
			string strSql="SELECT * FROM ShoppingCartCoupons ORDER BY ShoppingCartCouponsID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 获取指定购物车优优惠券表
		/// </summary>
		public ShoppingCartCouponsDetails GetShoppingCartCouponsDetails(int shoppingCartCouponsID)
		{
            string strSql = "SELECT ShoppingCartCouponsID,CartID,CouponsID,PromotionID,CouponsCode,PromotionType,Discount,Status FROM ShoppingCartCoupons WHERE ShoppingCartCouponsID = " + shoppingCartCouponsID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            ShoppingCartCouponsDetails model = new ShoppingCartCouponsDetails();
            // When no row matches, the model is returned without any of its fields filled in.
            if (dr.HasRows)
            {
                dr.Read();
                // The ID is taken from the argument rather than read from column 0; ordinals 1 to
                // 7 follow the column order of the SELECT above.
                model.ShoppingCartCouponsID = shoppingCartCouponsID;
                model.CartID = dr.GetString(1);
                model.CouponsID = dr.GetInt32(2);
                model.PromotionID = dr.GetInt32(3);
                model.CouponsCode = dr.GetString(4);
                model.PromotionType = dr.GetInt32(5);
                model.Discount = dr.GetDecimal(6);
                model.Status = dr.GetInt32(7);
            }
            dr.Close();
            return model;
		}
		
		/// <summary>
		/// 增加一条数据
		/// </summary>
        public int AddShoppingCartCoupons(string cartID, int couponsID, int promotionID, string couponsCode, int promotionType, decimal discount, int status)
        {
            lock (addShoppingCartCouponsLock)
            {
                // On an empty table Max returns NULL, so the scalar's text is empty and the ID
                // falls to 1; with a current maximum of 41 the new row gets 42.
                string strDocID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ShoppingCartCouponsID) + 1 FROM ShoppingCartCoupons", null).ToString();
                int shoppingCartCouponsID = int.Parse(strDocID == "" ? "1" : strDocID.ToString());
                // Single quotes in the two string values are doubled, so a code like AB'C is
                // written into the SQL as 'AB''C'.
                string strSql = "INSERT INTO ShoppingCartCoupons (ShoppingCartCouponsID,CartID,CouponsID,PromotionID,CouponsCode,PromotionType,Discount,Status) VALUES (" + shoppingCartCouponsID + ",'" + cartID.Replace("'", "''") + "'," + couponsID + "," + promotionID + ",'" + couponsCode.Replace("'", "''") + "'," + promotionType + "," + discount + "," + status + ")";
            
                try
                {
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                }
                catch
                {
                    // If the insert throws, -1 replaces the computed ID as the return value.
                    shoppingCartCouponsID = -1;
                }
                return shoppingCartCouponsID;
            }
        }
		/// <summary>
		/// 更新一条数据
		/// </summary>
        public int UpdateShoppingCartCoupons(int shoppingCartCouponsID, string cartID, int couponsID, int promotionID, string couponsCode, int promotionType, decimal discount, int status)
        {
            int returnValue = 0;
            string strSql;
            // Overwrites every column of the row with the given ID; the result is the execute
            // call's return value, or -1 if it throws.
            strSql = "UPDATE ShoppingCartCoupons Set CartID = '" + cartID.Replace("'", "''") + "',CouponsID = " + couponsID + ",PromotionID = " + promotionID + ",CouponsCode = '" + couponsCode.Replace("'", "''") + "',PromotionType = " + promotionType + ",Discount = " + discount + ",Status = " + status + " Where ShoppingCartCouponsID = " + shoppingCartCouponsID;
            
            try
            {
                returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                returnValue = -1;
            }
            return returnValue;
        }

		/// <summary>
		/// 根据购物车优优惠券ID删除一个数据记录
		/// </summary>
		public int DeleteShoppingCartCoupons(int shoppingCartCouponsID)
		{
			int returnValue = 0;
			// Deletes by numeric ID; a missing ID yields whatever the execute call reports for no
			// match, not -1.
			string strSql="DELETE FROM ShoppingCartCoupons Where ShoppingCartCouponsID = "+shoppingCartCouponsID;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				returnValue =-1;
			}
			return returnValue;
		}
		#endregion
	}
}
