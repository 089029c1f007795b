/*
 * Reads and writes the CatProduct and CatBrand tables, which link category IDs to product IDs and
 * brand IDs, each link carrying a Sort value and an AddTime. Every method builds its SQL by
 * joining integer arguments, and dates formatted as text, into the statement, then passes it to
 * the MeltaRoDB helpers with the shared connection string. Write methods return the helper's
 * result, or -1 if the helper throws. Count queries answer "does this link exist" and "how many
 * products are in a category". The "first category" lookups pick the link with the oldest AddTime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// One CatProduct row; when no row is found the fields keep their defaults of 0 and
	/// DateTime.MinValue.
	/// </summary>
	public class CatProductDetails
	{
		public int CategoryID;
		public int ProductID;
		public int Sort;
		public DateTime AddTime;
	}

	public class CatBrandDetails
	{
		public int CategoryID;
		public int BrandID;
		public int Sort;
		public DateTime AddTime;
	}

	public class CatProductDB
	{
		/// <summary>
		/// The reader is returned still open, so the caller must read it and close it.
		/// </summary>
		public SqlDataReader GetCatProducts()
		{
			string sql = "SELECT * FROM CatProduct ORDER BY CatProductID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		public CatProductDetails GetCatProductDetails(int catProductID)
		{
			// The WHERE clause compares CategoryID with the argument, so when a category has
			// several products only the first row read is used.
			string sql = "SELECT CategoryID,ProductID,Sort,AddTime FROM CatProduct WHERE	CategoryID = " + catProductID;
			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			CatProductDetails catProductDetails = new CatProductDetails();
			
			// With no matching row the method returns a details object with default values rather
			// than null.
			if(reader.HasRows)
			{
				reader.Read();
				// CategoryID is copied from the argument rather than read from column 0.
				catProductDetails.CategoryID = catProductID;
				catProductDetails.ProductID = reader.GetInt32(1);
				catProductDetails.Sort = reader.GetInt32(2);
				catProductDetails.AddTime = reader.GetDateTime(3);
			}

			reader.Close();
			return catProductDetails;
		}
		public int AddCatProduct(int categoryID,int productID,int sort,DateTime addTime)
		{
			// ToString("s") writes the date in the sortable yyyy-MM-ddTHH:mm:ss pattern inside
			// quotes.
			string sql = "INSERT INTO CatProduct (CategoryID,ProductID,Sort,AddTime) VALUES (" + categoryID
				+ "," + productID
				+ "," + sort
				+ ",'" + addTime.ToString("s") + "')";
				
			// Stays -1 if the helper throws; otherwise it holds whatever ExecuteNonQuery returns.
			int status = -1;
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				status = -1;
			}
			return status;
		}
		/// <summary>
		/// Changes the sort and time of the product's link in that category.
		/// </summary>
		public int UpdateCatProduct(int categoryID,int productID,int sort,DateTime addTime)
		{
			// Setting ProductID to the same value the WHERE clause matches on leaves it unchanged.
			string sql = "UPDATE CatProduct SET	ProductID = " + productID + ",Sort = " + sort + ",AddTime = '" + addTime.ToString("s") + "' WHERE CategoryID = " + categoryID + " AND ProductID = " + productID;
			
			int status = 0;
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				status = -1;
			}
			
			return status;
		}
		public int DeleteCatProduct(int productID)
		{
			// Removes the product's links to every category, not just one.
			string sql = "DELETE FROM CatProduct WHERE ProductID = " + productID;
			
			int status = 0;
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				status = -1;
			}
			return status;
		}
		public bool IsCatProductExist(int categoryID,int productID)
		{
			string sql = "SELECT COUNT(*) FROM CatProduct WHERE ProductID = " + productID + " AND CategoryID = " + categoryID;
			
			// COUNT(*) always yields one value, which is converted to text and parsed back to an
			// int.
			int count = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString());
			
			// Any count of one or more, duplicates included, gives true.
			return (count > 0)?true:false;
		}
		public bool IsCatBrandExist(int categoryID,int brandID)
		{
			string sql = "SELECT COUNT(*) FROM CatBrand WHERE BrandID = " + brandID + " AND CategoryID = " + categoryID;
			
			int count = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString());
			
			return (count > 0)?true:false;
		}
		/// <summary>
		/// Builds a comma-separated list of category IDs; rows 3 and 7 give "3,7," and then "3,7"
		/// once the trailing comma is removed, and no rows give an empty string.
		/// </summary>
		public string GetProductParentIDs(int productID)
		{
			string parentIDs = "";
			string sql = "SELECT CategoryID FROM CatProduct WHERE ProductID = " + productID;
			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			while(reader.Read())
			{
				 parentIDs = parentIDs + reader.GetInt32(0).ToString() + ",";
			}
			// An empty string has length 0 and skips the trim, while any single ID such as "5,"
			// has length 2 or more.
			if(parentIDs.Length>1)
			{
				parentIDs = parentIDs.Remove(parentIDs.Length - 1,1);
			}
			reader.Close();
			return parentIDs;

		}
		/// <summary>
		/// 得到产品所属的第一个分类的ID
		/// </summary>
		/// <param name="productID">产品ID</param>
		public int GetFirstProductCategoryID(int productID)
		{
			string sql = "SELECT Top 1 CategoryID FROM CatProduct WHERE ProductID = " + productID + " order by AddTime asc";
			// ExecuteScalar gives null when the product has no link, so the method returns 0.
			object count = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			if(count != null)
				return int.Parse(count.ToString());
			else
				return 0;
		}
		/// <summary>
		/// 获得分类下的产品数
		/// </summary>
		/// <param name="categoryID">要获取产品数的分类ID</param>
		/// <returns>分类下的产品数</returns>
		public int GetProductNum(int categoryID)
		{
			string sql = "SELECT count(*) FROM CatProduct WHERE CategoryID = " + categoryID;
			// COUNT always returns a row, so the null branch only acts as a fallback and returns
			// 0.
			object count = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			if(count != null)
				return int.Parse(count.ToString());
			else
				return 0;
		}

		/// <summary>
		/// Works the same way as AddCatProduct, but writes to CatBrand.
		/// </summary>
		public int AddCatBrand(int categoryID,int brandID,int sort,DateTime addTime)
		{
			string sql = "INSERT INTO CatBrand (CategoryID,BrandID,Sort,AddTime) VALUES (" + categoryID
				+ "," + brandID
				+ "," + sort
				+ ",'" + addTime.ToString("s") + "')";
				
			int status = -1;
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				status = -1;
			}
			return status;
		}
		public int DeleteCatBrand(int brandID)
		{
			// Removes the brand's links to every category.
			string sql = "DELETE FROM CatBrand WHERE BrandID = " + brandID;
			
			int status = 0;
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				status = -1;
			}
			return status;
		}
		public int DeleteCatBrandByCatID(int CategoryID)
		{
			// Removes every brand link of one category.
			string sql = "DELETE FROM CatBrand WHERE CategoryID = " + CategoryID;
			
			int status = 0;
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				status = -1;
			}
			return status;
		}
		/// <summary>
		/// 得到品牌所属的第一个分类的ID
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		public int GetFirstBrandCategoryID(int brandID)
		{
			// As in GetFirstProductCategoryID, the oldest AddTime wins, and 0 means the brand has
			// no link.
			string sql = "SELECT Top 1 CategoryID FROM CatBrand WHERE BrandID = " + brandID + " order by AddTime asc";
			object count = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			if(count != null)
				return int.Parse(count.ToString());
			else
				return 0;
		}
	}
}
