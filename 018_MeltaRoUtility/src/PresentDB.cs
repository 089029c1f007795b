/*
 * Stores the links between a product and the items given away with it in the Present table. Ptype
 * 1 points GiftID at another Product row, and Ptype 2 points it at a Gift row. Callers read links
 * as raw readers, as a filled PresentDetails, or as DataTables split by type. They change links by
 * PresentID or by the product, gift and type triple. Integer arguments are concatenated straight
 * into the SQL, while ID list strings must first pass IsIdList.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
using MeltaRo.Common;
namespace MeltaRo.Utility
{
	#region 数据对象模型
	/// <summary>
	/// 赠品
	/// </summary>
	public class PresentDetails
	{	
		///		
		/// ProductID int not null ,
		///		
		/// GiftID int not null ,
		///		
		/// Type tinyint not null ,
		///		
		/// PresentNum int ,
		///		
		/// Status tinyint not null 
		/// 
		public int PresentID;
		/// <summary>
		/// The product that carries the present; the queries below join GiftID to Product when
		/// Ptype is 1 and to Gift when Ptype is 2.
		/// </summary>
		public int ProductID;
		public int GiftID;
		public int Ptype;
		public int Status;
        /// <summary>
        /// In PresentDB only AddPresent and UpdateNum write this count; UpdatePresent leaves it
        /// unchanged.
        /// </summary>
        public int PresentNum;
		
	}
	#endregion
	
	#region 逻辑类
	
	/// <summary>
	/// 业务逻辑类 PresentDB 的摘要说明
	/// </summary>
	public class PresentDB
	{
		/// <summary>
		/// 得到Present列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetPresents()
		{
			// Returns the reader still open; the caller reads and closes it, as GetPresentDetails
			// does with its own reader.
			string sqlQuery = "SELECT * FROM Present ORDER BY PresentID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
		}	
		
		/// <summary>
		/// 获取Present明细
		/// </summary>
		/// <param name="presentID"></param>
		/// <returns></returns>
		public PresentDetails GetPresentDetails(int presentID)
		{
			// This column list fixes the ordinals read below, from ProductID at 1 to PresentNum at
			// 5; PresentID is copied from the argument instead.
			string sqlQuery = "SELECT PresentID,ProductID,GiftID,Ptype,Status,PresentNum FROM Present WHERE PresentID = " + presentID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
			PresentDetails p = new PresentDetails();
			// With no matching row the caller gets a PresentDetails whose fields are all zero.
			if (dr.HasRows)
			{
				dr.Read();
                p.PresentID = presentID;
				p.ProductID = dr.GetInt32(1);			
				p.GiftID = dr.GetInt32(2);			
				p.Ptype = dr.GetInt32(3);			
				p.Status = dr.GetInt32(4);			
                p.PresentNum = dr.GetInt32(5);
			}
			dr.Close();
			return p;
		}
		
		/// <summary>
		/// 添加Present
		/// </summary>
		/// <param name="productID"></param>
		/// <param name="giftID"></param>
		/// <param name="ptype"></param>
		/// <param name="status"></param>
		/// <param name="presentNum"></param>
		/// <returns></returns>
		public int AddPresent(int productID, int giftID, int ptype, int status, int presentNum)
		{
			// The new ID is one past the current maximum, e.g. a top PresentID of 41 gives 42; an
			// empty scalar text starts numbering at 1.
			string mid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PresentID) + 1 FROM Present", null).ToString();
			int iResult = int.Parse(mid == ""?"1":mid.ToString());
			string sqlQuery = "INSERT INTO Present (PresentID,ProductID,GiftID,Ptype,Status,PresentNum) VALUES (" + 
                               iResult + "," + 
                               productID + "," + 
                               giftID + "," + 
                               ptype + "," + 
                               status + "," + 
                               presentNum +
                               ")";
            // A failed insert replaces the ID just computed with -1.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
			return iResult;
		}			
		
		/// <summary>
		/// 更改Present
		/// </summary>
		/// <param name="presentID"></param>
		/// <param name="productID"></param>
		/// <param name="giftID"></param>
		/// <param name="ptype"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public int UpdatePresent(int presentID, int productID, int giftID, int ptype, int status)
		{
			int iResult = 0;
			// PresentNum is not part of this update. The result is the affected row count: 0 when
			// no row has this PresentID, or -1 on error.
			string sqlQuery = "UPDATE Present Set " +
		                      "ProductID = " + productID + "," + 
		                      "GiftID = " + giftID + "," + 
		                      "Ptype = " + ptype + "," + 
		                      "Status = " + status + 
							  " Where PresentID = " + presentID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
			return iResult;
		}
		
		/// <summary>
		/// 获得赠品
		/// </summary>
		/// <param name="productID"></param>
		/// <param name="isAll"></param>
		/// <returns></returns>
		public DataTable GetPrePdts(int productID,bool isAll)
		{   
            string sqlQuery;
            // Ptype 1 links join to Product and skip products whose Status is not above 0. When
            // isAll is false, the storage function must also return more than 0, so gift products
            // without stock drop out.
            sqlQuery = "select Product.ProductID,Product.ProductName,ProductNo,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg, "+Utils.dbo+"f_getstorage(Product.ProductID) as Storage,PresentNum,Present.Ptype " +
                        "from Product,Present where Product.ProductID = Present.GiftID and Product.Status > 0 and Present.ProductID = " + productID + " and Ptype = 1" + (!isAll ? " and "+Utils.dbo+ "f_getstorage(Product.ProductID) > 0" : "");
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }
		
        /// <summary>
        /// 获取赠品
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public DataTable GetPreGifts(int productID)
        {       
            // Ptype 2 links join to the Gift table instead, with no status or stock filter.
            string sqlQuery = "select Gift.GiftID,GiftName,GiftDesc,ThumbnailImg,GiftPic,PresentNum,Present.Ptype from Gift,Present where Gift.GiftID = Present.GiftID and Present.ProductID = " + productID + " and Ptype = 2";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }

        /// <summary>
        /// 删除商品赠品
        /// </summary>
        /// <param name="productIDs"></param>
        /// <returns></returns>
        public int DeletePresent(string productIDs)
        {
            // A list that fails IsIdList yields 0, the same as deleting nothing, whereas the
            // three-argument overload yields -1.
            if (!IsIdList(productIDs))
                return 0;
            // Removes the listed products' own links plus any Ptype 1 link in which one of them is
            // the gift, so a product is cleared from both sides.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
                "delete from Present where ProductID in (" + productIDs + ") or (GiftID in (" + productIDs + ") and Ptype=1)", null
                );
        }

        /// <summary>
        /// 删除商品与赠品连接
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="giftIDs"></param>
        /// <param name="ptype"></param>
        /// <returns></returns>
        public int DeletePresent(int productID, string giftIDs, int ptype)
        {
            int iResult = 0;
            if (!IsIdList(giftIDs))
                return -1;
            // Only rows matching the product, a listed gift and the type are deleted, e.g. product
            // 5, "8,9", type 2 removes product 5's Gift links to 8 and 9.
            string sqlQuery = "delete from Present where ProductID = " + productID + " and GiftID in (" + giftIDs + ") and Ptype = " + ptype;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
            return iResult;
        }

        /// <summary>
        /// 修改商品和礼品的赠送数量
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="gID"></param>
        /// <param name="type"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public int UpdateNum(int productID, int gID, int type, int num)
        {
            // Keyed by the product, gift and type triple rather than PresentID. There is no try
            // here, so a database error reaches the caller instead of becoming -1.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
                "update Present set PresentNum = "+num+" where ProductID=" + productID + " and GiftID=" + gID + " and Ptype=" + type, null);
        }

        /// <summary>
        /// Accepts only comma-separated signed integers with optional spaces, e.g. "3, 7,-2". Null,
        /// an empty string or "3,,7" fail. Lists are pasted into IN clauses as text, so callers
        /// check them with this first.
        /// </summary>
        private static bool IsIdList(string ids)
        {
            return ids != null && Regex.IsMatch(ids, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$");
        }
	}
	#endregion
}
