/*
 * Reads and writes two link tables, CatProduct (category to product) and CatBrand (category to
 * brand), by building SQL text from the arguments and running it through MeltaRoDB on the shared
 * MeltaRoDB.ConnectionString. CatProductDetails and CatBrandDetails only hold fields, and only
 * CatProductDetails is filled by a query here. Write methods catch every exception and return -1,
 * while existence checks, counts and lookups let exceptions reach the caller. GetCatProducts hands
 * back an open reader the caller must close, whereas GetCatProductDetails closes its own.
 * CatProductDB keeps no fields, so its methods can be called in any order.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	
	/// <summary>
	/// 栏目商品详细信息
	/// </summary>
	public class CatProductDetails
	{
	    public CatProductDetails(){}
		/// <summary>
		/// Declared decimal to match the decimal category parameters of most CatProductDB methods,
		/// while CatBrandDetails uses int.
		/// </summary>
		public decimal CategoryID;																	/* 栏目ID */
		public int ProductID;																	/* 商品ID */
		public int Sort;																		/* 排序 */
		public DateTime AddTime;																/* 添加时间 */
	}

    /// <summary>
    /// 栏目品牌详细信息
    /// </summary>
    public class CatBrandDetails
    {
        public CatBrandDetails() { }
        public int CategoryID;																	/* 栏目ID */
        public int BrandID;																	/* 品牌ID */
        public int Sort;																		/* 排序 */
        public DateTime AddTime;																/* 添加时间 */
    }

	/// <summary>
	/// 栏目商品数据库处理
	/// </summary>
	public class CatProductDB
	{
		
		/// <summary>
		/// 得到商品列表
		/// </summary>
		/// <returns>商品列表</returns>
		public SqlDataReader GetCatProducts()
		{
			// The reader is returned open and this method never closes it, so the caller must read
			// it and then close it.
			string strSql = "SELECT * FROM CatProduct ORDER BY CatProductID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取商品详细信息
		/// </summary>
		/// <param name="catProductID">栏目ID</param>
		/// <returns>商品详细信息</returns>
		public CatProductDetails GetCatProductDetails(int catProductID)
		{
			// The argument is matched against CategoryID, so a category with several products
			// gives several rows and only the first row returned is read.
			string strSql = "SELECT CategoryID,ProductID,Sort,AddTime FROM CatProduct WHERE	CategoryID = " + catProductID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			CatProductDetails catProductDetails = new CatProductDetails();
			// With no matching row the object keeps its defaults: CategoryID, ProductID and Sort
			// are 0 and AddTime is DateTime.MinValue.
			if(dr.HasRows)
			{
				
				dr.Read();
				// CategoryID is copied from the argument; column 0 is never read.
				catProductDetails.CategoryID = catProductID;
				catProductDetails.ProductID = dr.GetInt32 (1);
				catProductDetails.Sort = dr.GetInt32 (2);
				catProductDetails.AddTime = dr.GetDateTime (3);
			}
            // Reached on both paths, so the reader is closed whether or not a row was found.
            dr.Close();
			return catProductDetails;
		}
		
		/// <summary>
		/// 添加商品
		/// </summary>
		/// <param name="categoryID">栏目ID</param>
		/// <param name="productID">商品ID</param>
		/// <param name="sort">排序</param>
		/// <param name="addTime">添加时间</param>
		/// <returns>添加操作影响的行数</returns>
		public int AddCatProduct(decimal categoryID, int productID, int sort, DateTime addTime)
		{
			// addTime goes in as "s" (yyyy-MM-ddTHH:mm:ss) text, which SQL Server reads the same
			// under any culture or language setting.
			string cmdText = "INSERT INTO CatProduct (" + "CategoryID,ProductID,Sort,AddTime" + ") VALUES (" + categoryID + "," + productID + "," + sort + ",'" + addTime.ToString("s") + "')";
			// The try replaces -1 with the count ExecuteNonQuery returns, and the catch sets -1
			// again for any exception, so every kind of failure looks the same to the caller.
			int returnVal = -1;
			try
			{
				returnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, cmdText);
			}
			catch
			{
				returnVal = -1;
			}
			return returnVal;
		}
 
		/// <summary>
		/// 修改商品
		/// </summary>
		/// <param name="categoryID">栏目ID</param>
		/// <param name="productID">商品ID</param>
		/// <param name="sort">排序</param>
		/// <param name="addTime">添加时间</param>
		/// <returns>修改操作影响的行数</returns>
		public int UpdateCatProduct(decimal categoryID, int productID, int sort, DateTime addTime)
		{
			// Only the product's own link in the category is changed.
			string cmdText = "UPDATE CatProduct SET" + "	ProductID = " + productID + ",Sort = " + sort + ",AddTime = '" + addTime.ToString("s") + "' WHERE CategoryID = " + categoryID + " AND ProductID = " + productID;
			// The WHERE clause already pins ProductID, so setting it to the same value changes
			// nothing; only Sort and AddTime take new values, and a category-product pair with no
			// row gives 0.
			int returnVal = 0;
			try
			{
				returnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				returnVal = -1;
			}
			return returnVal;
		}
		/// <summary>
		/// 删除商品
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns>删除操作影响的行数</returns>
		public int DeleteCatProduct(int productID)
		{
			// Filters on ProductID alone, so the product is removed from every category it is
			// linked to, not just one.
			string cmdText = "DELETE FROM CatProduct WHERE ProductID = " + productID;
			int returnVal = 0;
			try
			{
				returnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, cmdText);
			}
			catch
			{
				returnVal = -1;
			}
			return returnVal;
		}

        /// <summary>
        /// 检测栏目和商品是不是已经存在
		/// </summary>
        /// <param name="categoryID">栏目ID</param>
		/// <param name="productID">商品ID</param>
		/// <returns>是否已经存在的标志 true:已经存在 false:不存在</returns>
        public bool IsCatProductExist(decimal categoryID, int productID)
        {
            // COUNT(*) always yields one row, so the scalar is parsed through its text form; a
            // failing query throws here instead of returning a flag.
            string cmdText = "SELECT COUNT(*) FROM CatProduct WHERE ProductID = " + productID + " AND CategoryID = " + categoryID;
            int catProductNum = int.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, cmdText)).ToString());
            return (catProductNum > 0);
        }

        /// <summary>
        /// 检测栏目和品牌是不是已经存在
        /// </summary>
        /// <param name="categoryID">栏目ID</param>
        /// <param name="brandID">品牌ID</param>
        /// <returns>是否已经存在的标志 true:已经存在 false:不存在</returns>
        public bool IsCatBrandExist(decimal categoryID, int brandID)
        {
            // Mirrors IsCatProductExist on CatBrand; a count of 2 for the same pair still gives
            // true, so duplicate links are not told apart from a single one.
            string cmdText = "SELECT COUNT(*) FROM CatBrand WHERE BrandID = " + brandID + " AND CategoryID = " + categoryID;
            int catProductNum = int.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, cmdText)).ToString());
            return (catProductNum > 0);
        }
		/// <summary>
		/// 根据栏目ID获取商品数量
		/// </summary>
		/// <param name="categoryID">栏目ID</param>
		/// <returns>商品数量</returns>
		public int GetProductNum(decimal categoryID)
		{
			string sqlCount = "SELECT count(*) FROM CatProduct WHERE CategoryID = " + categoryID;
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlCount);
			// A null scalar falls back to 0 products; any other value is parsed from its text,
			// e.g. 7 becomes 7.
			if(obj != null)
			{
				return int.Parse(obj.ToString());
			}
			else
			{
				return 0;
			}
		}

        /// <summary>
        /// 添加品牌
        /// </summary>
        /// <param name="categoryID">栏目ID</param>
        /// <param name="brandID">品牌ID</param>
        /// <param name="sort">排序</param>
        /// <param name="addTime">添加时间</param>
        /// <returns>添加操作影响的行数</returns>
        public int AddCatBrand(int categoryID, int brandID, int sort, DateTime addTime)
        {
            // categoryID is int here while the CatProduct methods take decimal.
            string cmdText = "INSERT INTO CatBrand (" + "CategoryID,BrandID,Sort,AddTime" + ") VALUES (" + categoryID + "," + brandID + "," + sort + ",'" + addTime + "')";
            int returnVal = -1;
            try
            {
                // Passing the int count through ToString and int.Parse gives back the same number;
                // only an exception changes the result to -1.
                returnVal = int.Parse((MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText)).ToString());
            }
            catch
            {
                returnVal = -1;
            }
            return returnVal;
        }

        /// <summary>
        /// 删除品牌
        /// </summary>
        /// <param name="brandID">品牌ID</param>
        /// <returns>删除操作影响的行数</returns>
        public int DeleteCatBrand(int brandID)
        {
            // Filters on BrandID only, so the brand is unlinked from every category at once.
            string cmdText = "DELETE FROM CatBrand WHERE BrandID = " + brandID;
            int returnVal = 0;
            try
            {
                returnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            }
            catch
            {
                returnVal = -1;
            }
            return returnVal;
        }

		/// <summary>
		/// 根据栏目删除品牌
		/// </summary>
		/// <param name="CategoryID">栏目ID</param>
		/// <returns>删除操作影响的行数</returns>
		public int DeleteCatBrandByCatID(int CategoryID)
		{
			// Removes all brand links of one category, the per-category counterpart of
			// DeleteCatBrand.
			string cmdText = "DELETE FROM CatBrand WHERE CategoryID = " + CategoryID;
			int returnVal = 0;
			try
			{
				returnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				returnVal = -1;
			}
			return returnVal;
		}

        /// <summary>
        /// 获取当前品牌第一个栏目ID
        /// </summary>
        /// <param name="brandID">品牌ID</param>
        /// <returns>栏目编号</returns>
        public decimal GetFirstBrandCategoryID(int brandID)
        {
            // The oldest link wins by AddTime ascending: a brand linked to category 8 and later to
            // category 3 gives 8. Links with equal AddTime have no defined order.
            string sqlCount = "SELECT Top 1 CategoryID FROM CatBrand WHERE BrandID = " + brandID + " order by AddTime asc";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlCount);
            // A null scalar returns 0; otherwise the value is parsed from its text as a decimal.
            if (obj != null)
            {
                return decimal.Parse(obj.ToString());
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 根据品牌ID获取栏目列表
        /// </summary>
        /// <param name="brandID">品牌ID</param>
        /// <returns>栏目列表</returns>
        public DataTable GetCategoryByBrand(int brandID)
        {
            // Joins Category to CatBrand on CategoryID and returns CategoryID, CategoryNo and
            // Name; a category linked twice to the brand appears twice.
            string sqlCount = "SELECT Category.CategoryID,Category.CategoryNo,Category.[Name] FROM Category,CatBrand WHERE Category.CategoryID = CatBrand.CategoryID AND CatBrand.BrandID = "
                + brandID + " order by Category.CategoryID";
            DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlCount);
            return dt;
        }
	}
}
