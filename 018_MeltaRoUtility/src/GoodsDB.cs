/*
 * Queries and updates the Goods table through MeltaRoDB, where each row is a stocked item tied to
 * a product by ProductID. Lookups return a DataTable, an open SqlDataReader, a GoodsDetails
 * holding the ID, product and storage columns, or a single scalar. UpdateStorage changes stock by
 * a relative amount. UpdateGoods and the UpdatePackageGoods overloads set absolute values, and the
 * UpdatePackageGoods overloads apply them to every goods row of a product. All write methods
 * except UpdateStorage return the new ID or the affected row count, with -1 when the statement
 * throws. New IDs are one above the current maximum GoodsID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	public class GoodsDetails
	{
		public int GoodsID;
		public int ProductID;
		public int Storage;
	}

	/// <summary>
	/// GoodsDB差异访问数据库类
	/// </summary>
	public class GoodsDB
	{
		#region System

		/// <summary>
		/// 得到商品信息
		/// </summary>
		/// <param name="productID">产品ID</param>
		/// <returns>商品信息</returns>
		public DataTable GetGoods(int productID)
		{
			// Returns all goods rows of one product, in ascending GoodsID order.
			string queryString="SELECT * FROM Goods Where ProductID = "+productID+" ORDER BY GoodsID";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);
		}

		/// <summary>
		/// 根据商品编号返回商品名称
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <returns>商品名称</returns>
		public static string GetGoodsName(int goodsID)
		{
			// This method passes the ID as a SQL parameter and uses the ExecuteScalar overload
			// that takes no connection string.
			SqlParameter[] parms = new SqlParameter[]{
														 MeltaRoDB.AddInParam("@goodsID", SqlDbType.Int, 4, goodsID)
													 };

			string queryString = "SELECT GoodsName FROM goods WHERE goodsID = @goodsID";
			object result = MeltaRoDB.ExecuteScalar(CommandType.Text, queryString, parms);

			// The empty string is passed to Utils.GetStrValue as the fallback for the scalar
			// result.
			return Utils.GetStrValue(result, "");
		}
		/// <summary>
		/// 更新库存
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <param name="number">更新数量</param>
		public void UpdateStorage(int goodsID,int number)
		{
			// A positive number adds stock and a negative one removes it: Storage 5 with number -2
			// leaves 3.
			string dbString = "UPDATE Goods SET Storage = Storage + "+number+" WHERE GoodsID="+goodsID;
			if(number < 0)
			{
				// For removals the row changes only while Storage is above 0. Stock 0 with number
				// -1 updates nothing, but stock 1 with number -3 still goes to -2, because only
				// the old value is checked. The row count is discarded, so the caller cannot tell
				// which case happened.
				dbString += " AND Storage > 0";
			}

			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,dbString,null);
		}
		
		
		/// <summary>
		/// 根据goodsID得到商品信息
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <returns>商品信息(用于订单修改（objDataAdp.Fill(objDataTable)))</returns>
		public DataTable GetGoodss(int goodsID)
		{
			// Selects the same columns as GetGoods, but for a single GoodsID.
			string queryString="SELECT * FROM Goods Where GoodsID = "+goodsID+" ORDER BY GoodsID";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);
		}

		/// <summary>
		/// 得到所有商品信息
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetGoodss()
		{
			// The reader is returned open, so the caller must iterate and close it.
			string queryString="SELECT * FROM Goods ORDER BY GoodsID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);

		}

		/// <summary>
		/// 读取商品明细
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <returns>商品信息</returns>
		public GoodsDetails GetGoodsDetails(int goodsID)
		{
			string queryString = "SELECT GoodsID,ProductID,Storage FROM Goods WHERE GoodsID = "+goodsID;
			SqlDataReader dr= MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);

			// A missing GoodsID leaves every field of the returned object at 0.
			GoodsDetails goodsDetails = new GoodsDetails();
			// The finally block closes the reader even when a GetInt32 call throws, for example on
			// a NULL column.
			try
			{
			if(dr.HasRows)
			{
				dr.Read();
				goodsDetails.GoodsID = goodsID;
				goodsDetails.ProductID = dr.GetInt32(1);
				goodsDetails.Storage = dr.GetInt32(2);

			}
			}
			finally
			{
				dr.Close();
			}
			return goodsDetails;
		}

		/// <summary>
		/// 增加商品
		/// </summary>
		/// <param name="productID">产品编号</param>
		/// <param name="goodsNo">商品编号</param>
		/// <param name="marketPrice">市场价</param>
		/// <param name="memberPrice">会员价格</param>
		/// <param name="weight">重量</param>
		/// <param name="score">积分</param>
		/// <param name="mPicture">产品大图片</param>
		/// <param name="sPicture">产品中等图片</param>
		/// <param name="bPicture">产品小图片</param>
		/// <param name="storage">库存量</param>
		/// <returns>-1(添加出错),>0(商品编号)</returns>
		public int AddGoods(int productID,string goodsNo,decimal marketPrice,decimal memberPrice,decimal weight,int score,string mPicture,string sPicture,string bPicture,int storage)
		{
			// Uses the same next-ID rule as GetMaxGoodsID: a highest GoodsID of 41 gives 42, and
			// an empty-string result falls back to 1.
			object idObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT Max(GoodsID) + 1 FROM Goods"); 
			string Id = idObj.ToString();				
			int Id1 = int.Parse(Id == "" ? "1" : Id.ToString());

			// Each text value has its single quotes doubled before it is wrapped in quotes; the
			// numeric values are appended as they format in C#.
			string sqlString = "INSERT INTO Goods (GoodsID,ProductID,GoodsNo,MarketPrice,MemberPrice,Weight,Score,MPicture,SPicture,BPicture,Storage) VALUES ("+Id1+","+productID+",'"+goodsNo.Replace("'","''")+"',"+marketPrice+","+memberPrice+","+weight+","+score+",'"+mPicture.Replace("'","''")+"','"+sPicture.Replace("'","''")+"','"+bPicture.Replace("'","''")+"',"+storage+")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				// A failed insert returns -1 rather than the ID computed above.
				Id1 = -1;
			}
			return Id1;
		}
	
		/// <summary>
		/// 更新商品
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <param name="goodsNo">商品编号</param>
		/// <param name="marketPrice">市场价</param>
		/// <param name="memberPrice">会员价格</param>
		/// <param name="weight">重量</param>
		/// <param name="score">积分</param>
		/// <param name="mPicture">产品大图片</param>
		/// <param name="sPicture">产品中等图片</param>
		/// <param name="bPicture">产品小图片</param>
		/// <param name="storage">库存量</param>
		/// <returns>返回是否更新成功</returns>
		public int UpdateGoods(int goodsID,string goodsNo,decimal marketPrice,decimal memberPrice,decimal weight,int score,string mPicture,string sPicture,string bPicture,int storage)
		{
			int result = 0;
			// Overwrites every editable column, with Storage as an absolute value, and leaves
			// ProductID unchanged. Returns the changed row count: 0 for an unknown GoodsID, -1 on
			// exception.
			string sqlString = "UPDATE Goods Set GoodsNo = '"+goodsNo.Replace("'","''")+"',MarketPrice = "+marketPrice+",MemberPrice = "+memberPrice+",Weight = "+weight+",Score = "+score+",MPicture = '"+mPicture.Replace("'","''")+"',SPicture = '"+sPicture.Replace("'","''")+"',BPicture = '"+bPicture.Replace("'","''")+"',Storage = "+storage+" Where GoodsID = "+goodsID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 更新组合商品
		/// </summary>
		/// <param name="productID">组合产品编号</param>
		/// <param name="storage">库存数量</param>
		/// <returns>更新是否成功</returns>
		public int UpdatePackageGoods(int productID,int storage)
		{
			int result = 0;
			// Sets the same absolute Storage on every goods row of the product, so the result
			// counts all of them; a product with three goods rows gives 3.
			string sqlString = "UPDATE Goods Set Storage = "+storage+" Where ProductID = "+productID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 更新组合商品
        /// </summary>
        /// <param name="productID">组合产品编号</param>
        /// <param name="marketPrice">市场价</param>
        /// <param name="memberPrice">会员价格</param>
        /// <returns>更新是否成功</returns>
        public int UpdatePackageGoods(int productID,decimal marketPrice,decimal memberPrice)
        {
            int result = 0;
            // Applies both prices to every goods row of the product and leaves Storage unchanged.
            string sqlString = "UPDATE Goods Set marketPrice= "+marketPrice+" ,memberPrice= "+memberPrice+" Where ProductID = "+productID;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }


        /// <summary>
        /// 更新会员组合商品
        /// </summary>
        /// <param name="productID">会员组合产品编号</param>
        /// <param name="marketPrice">市场价</param>
        /// <param name="memberPrice">会员价格</param>
        /// <param name="storage">库存数量</param>
        /// <returns>更新是否成功</returns>
        public int UpdatePackageGoods(int productID, decimal marketPrice, decimal memberPrice, int storage)
        {
            int result = 0;
            // Writes storage and both prices to all goods rows of the product in one statement,
            // doing the work of the other two overloads together.
            string sqlString = "UPDATE Goods Set Storage = " + storage + ", marketPrice= " + marketPrice + " ,memberPrice= " + memberPrice + " Where ProductID = " + productID;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlString, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

		/// <summary>
		/// 删除商品
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <returns>是否删除</returns>
		public int DeleteGoods(int goodsID)
		{	
			int result = 0;
			// Returns the number of rows removed, 0 for an unknown GoodsID, or -1 on exception.
			string sqlString = "DELETE FROM Goods Where GoodsID = "+goodsID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 得到商品最大编号
		/// </summary>
		/// <returns>返回最大编号</returns>
		public int GetMaxGoodsID()
		{
			// ISNULL makes an empty table yield 1, so this gives the same value AddGoods would
			// pick; a highest ID of 41 gives 42. Nothing is inserted or reserved.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"select isnull(max(GoodsID)+1,1) from Goods", null);

		}
		
		/// <summary>
		/// 得到商品库存量
		/// </summary>
		/// <param name="goodsID">商品ID</param>
		/// <returns>商品库存量</returns> 
		public int GetStorage(int goodsID)
		{
			object val = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select Storage from Goods where GoodsID = "+goodsID);
			
			// A null scalar returns int.MinValue, which callers can tell apart from any real stock
			// level, including 0 and the negative values UpdateStorage can produce.
			if(val != null) return (int)val;
			
			return int.MinValue;
		}
		#endregion
	}
}
