/*
 * Reads and writes brand rows in the Brand table and the brand-to-category links in CatBrand,
 * building SQL text and running it through MeltaRoDB with its shared connection string. Listing
 * methods return either an open SqlDataReader or a filled DataSet. Add, update and delete return a
 * new ID or an affected-row count, and -1 when they catch an exception. Adding and updating a
 * brand also rewrites its CatBrand links through CatProductDB. The sort methods keep Brand.Sort as
 * the display order that listings sort by.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 品牌操作类
	/// </summary>
	public class BrandDB
	{
		/// <summary>
		/// 获取品牌列表
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetBrands()
		{
			// Brands with a Status of -1 or lower are left out, and rows come back in display
			// order by Sort.
			string strSql="SELECT * FROM Brand WHERE Status > -1 ORDER BY Sort";

			// The reader is returned open, so the caller reads and closes it, as GetBrandDetails
			// does with its own reader.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
		
		}

		/// <summary>
		/// 获取品牌列表
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetBrandsBySort()
		{
			// This uses the same filter and order as GetBrands, but the result is loaded fully
			// into a DataSet, so no reader stays open for the caller.
			string strSql="SELECT * FROM Brand WHERE Status > -1 ORDER BY Sort";

			DataSet ds =new DataSet ();
			ds =MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds;
		
		}

		/// <summary>
		/// 获取显示在导航栏中的品牌列表
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetBrandsBySort(int catID)
		{
			string catIDs="";
			string strSql="";
			// A nonzero catID limits the brands to that category's ChildIDs. Zero means every
			// category flagged InNav = 1.
			if (catID !=0)
			{
				strSql="SELECT ChildIDs FROM Category WHERE CategoryID = "+catID;
				// The ChildIDs text goes into the IN list unchanged, so it must already be a
				// comma-separated list of integer IDs.
				catIDs=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString();
			}
			else
			{
				// Here catIDs holds a subquery rather than a list of IDs. The statement below
				// wraps it in IN (...), so the database runs it as a nested query.
				catIDs="SELECT CategoryID FROM Category WHERE InNav = 1";
			}
			// IN over the CatBrand subquery returns each brand once, even when it is linked to
			// several of the categories. Unlike GetBrands, this query does not filter on Status
			// and sets no order.
			strSql="SELECT * FROM Brand WHERE BrandID in (SELECT DISTINCT(BrandID) FROM CatBrand WHERE CategoryID IN ("+catIDs+"))";
			SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			return dr;
		}
		
		///<summary>
		///获取分类相应的品牌
		///</summary>
		///<param name="categoryIDs">分类ID</param>
		///<returns>SqlDataReader</returns>
		public SqlDataReader GetCatBrand(string categoryIDs)
		{
			string strSql="";
			
			// The literal string "0" selects every brand of any Status, ordered by Sort. Any other
			// value is treated as a list of IDs.
			if (categoryIDs=="0")
			{
				strSql="SELECT * FROM Brand ORDER BY Sort";
			}
			else
			{
				// The IDs pass through ToIDList first, so only integer parts reach the IN list.
				// This branch sets no order.
				strSql="SELECT * FROM Brand WHERE BrandID in (SELECT DISTINCT(BrandID) FROM CatBrand WHERE CategoryID IN ("+ToIDList(categoryIDs)+"))";
			}

			SqlDataReader catBrandReader=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			return catBrandReader;

		}

		/// <summary>
		/// 将ID列表规范为只含整数的列表
		/// </summary>
		private static string ToIDList(string ids)
		{
			// Null input gives an empty string.
			if (ids==null)
			{
				return "";
			}
			List<string> list=new List<string>();
			// Each comma-separated part is trimmed and kept only if it parses as an int, so " 3,
			// x,07" becomes "3,7". Parts that fail, such as the empty one in "1,,2", are dropped.
			foreach (string part in ids.Split(new char[] {','}))
			{
				int id;
				if (int.TryParse(part.Trim(),out id))
				{
					list.Add(id.ToString());
				}
			}
			return string.Join(",",list.ToArray());
		}
		
		/// <summary>
		/// 获取品牌详细资料
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		/// <returns>BrandDetails</returns>
		public BrandDetails GetBrandDetails(int brandID)
		{
			// The columns are read back by position below, so this column order must match the
			// indexes passed to GetString and GetInt32.
			string strSql="SELECT BrandID,BrandName,Logo,Description,Sort,Status FROM Brand WHERE\tBrandID = "+brandID;

			SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			BrandDetails brandDetails =new BrandDetails();
			// When no row matches, the method returns an empty BrandDetails with default fields
			// rather than null.
			if(dr.HasRows)
			{
				dr.Read();
				// BrandID is copied from the argument, and column 0 is not read.
				brandDetails.BrandID=brandID;
				brandDetails.BrandName=dr.GetString(1);
				brandDetails.Logo=dr.GetString(2);
				brandDetails.Description=dr.GetString(3);
				brandDetails.Sort=dr.GetInt32(4);
				brandDetails.Status=dr.GetInt32(5);
			}
			dr.Close();
			
			return brandDetails;

		}

		/// <summary>
		/// 添加品牌
		/// </summary>
		/// <param name="brandName">品牌名称</param>
		/// <param name="logo">品牌Logo</param>
		/// <param name="description">品牌描述</param>
		/// <param name="status">状态</param>
		/// <param name="categoryIDs">分类ID列表</param>
		/// <returns>int</returns>
		public int AddBrand(string brandName,string logo,string description,int status,string categoryIDs)
		{
			string strSql="SELECT Max(BrandID) + 1 FROM Brand";
			string strID=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString();
			// The new ID is the current maximum plus one. An empty scalar string, the form a NULL
			// maximum takes on an empty table, starts numbering at 1.
			int brandID=int.Parse(strID==""?"1":strID.ToString());
			// Sort starts equal to the new ID, so ID 12 gets Sort 12. ChangeBrandSort can later
			// swap that value with a neighbour's.
			int sort=brandID;

			// Only the ID, sort and status integers are written into the SQL text. The three
			// strings go in as parameters.
			strSql="INSERT INTO Brand (BrandID,BrandName,Logo,Description,Sort,Status) VALUES ("+brandID+
				",@BrandName,@Logo,@Description,"+sort+
				","+status+
				")";
			SqlParameter[] parms=new SqlParameter[] {
				new SqlParameter("@BrandName",brandName),
				new SqlParameter("@Logo",logo),
				new SqlParameter("@Description",description)
			};

			// The Brand row is inserted first. Then one CatBrand link is added per comma-separated
			// category ID, each with the value 1 and the current time. Any exception in either
			// step turns the return value into -1, including an ID part that int.Parse rejects.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,parms);
				//添加品牌相应的分类
				string[] categoryIDArr=categoryIDs.Split(new char[] {','});
				CatProductDB catProductDB=new CatProductDB();
				for (int j=0;j<categoryIDArr.Length;j++)
				{
					catProductDB.AddCatBrand(int.Parse(categoryIDArr[j].Trim()),brandID,1,DateTime.Now);

				}

			}
			catch
			{
				brandID= -1;
			}
			return brandID;

		}
		
		/// <summary>
		/// 更新品牌信息
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		/// <param name="brandName">品牌名称</param>
		/// <param name="logo">品牌Logo</param>
		/// <param name="description">品牌描述</param>
		/// <param name="categories">品牌的关联分类ID列表</param>
		/// <returns>int</returns>
		public int UpdateBrand(int brandID,string brandName,string logo,string description,string categories)
		{

			// Only name, logo and description are changed. Sort and Status keep their values.
			string strSql="UPDATE Brand SET"+
				"\tBrandName = @BrandName"+
				",Logo = @Logo"+
				",Description = @Description"+
				" WHERE BrandID = "+brandID;
			SqlParameter[] parms=new SqlParameter[] {
				new SqlParameter("@BrandName",brandName),
				new SqlParameter("@Logo",logo),
				new SqlParameter("@Description",description)
			};
			int result=0;

			try
			{
				// result holds the affected-row count of the Brand UPDATE, which is 0 when no
				// brand has this ID. The method returns it unless an exception sets -1.
				result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,parms);
				//先删除品牌对应分类
				string[] categoryIDArr=categories.Split(new char[] {','});
				int[] categoryIDList=new int[categoryIDArr.Length];
				// All category IDs are parsed before the old links are deleted. A part that
				// int.Parse rejects therefore throws before any CatBrand row is touched.
				for (int j=0;j<categoryIDArr.Length;j++)
				{
					categoryIDList[j]=int.Parse(categoryIDArr[j].Trim());
				}
				CatProductDB catProductDB=new CatProductDB();
				// The existing links are removed and the parsed list is written back, so the given
				// list replaces the old one rather than merging with it.
				catProductDB.DeleteCatBrand(brandID);
				//添加品牌相应的分类
				CategoryDB categoryDB=new CategoryDB();
				for (int j=0;j<categoryIDArr.Length;j++){
					catProductDB.AddCatBrand(categoryIDList[j],brandID,1,DateTime.Now);
				}

			}
			catch
			{
				result=-1;
			}
			
			return result;

		}

		/// <summary>
		/// 删除品牌
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		/// <returns>0则不成功 大于0则成功</returns>
		public int DeleteBrand(int brandID)
		{
			// Returns the affected-row count, which is 0 when nothing matched, or -1 if an
			// exception was caught. This statement deletes from Brand only.
			string strSql="DELETE FROM Brand WHERE BrandID = "+brandID;

			int result=0;
			
			try
			{
				result=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch
			{
				result=-1;
			}
			return result;

		}

		/// <summary>
		/// 获取品牌排序号范围
		/// </summary>
		/// <returns>string</returns>
		public string GetMinMaxSort()
		{
			// Returns the lowest and highest Sort of all brands, of any Status, joined by a bar,
			// for example "1|12".
			string strSql="SELECT CONVERT(nvarchar(4),Min(Sort)) + '|' + CONVERT(nvarchar(4),Max(Sort)) FROM Brand";
			string result=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString();
			return result;
	
		}

		/// <summary>
		/// 修改品牌排序
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		/// <param name="sort">排序号</param>
		public void UpdateBrandSort(int brandID,int sort)
		{
			// The value is set without checking whether another brand already holds it.
			// ChangeBrandSort relies on this to swap two values in two calls.
			string strSql="UPDATE Brand SET Sort = "+sort+" WHERE BrandID = "+brandID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
	
		}

		/// <summary>
		/// 改变品牌排序
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		/// <param name="currentSort">当前排序号</param>
		/// <param name="type">D为下移 否则上移</param>
		public void ChangeBrandSort(int brandID,int currentSort,string type)
		{
			
			int newBrandID=0;
			int newSort=0;
			string strSql="";

			// Type "D" looks for the nearest larger Sort, which moves the brand down the list. Any
			// other type looks for the nearest smaller Sort.
			if (type=="D")
			{
				strSql="SELECT TOP 1 BrandID,Sort FROM Brand WHERE Sort > "+currentSort+" ORDER BY Sort ASC";
			}
			else
			{
				strSql="SELECT TOP 1 BrandID,Sort FROM Brand WHERE Sort < "+currentSort+" ORDER BY Sort DESC";
			}
			SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			// TOP 1 returns at most one row. If none comes back, the brand is already at that end
			// and newBrandID stays 0, so nothing changes.
			if(dr.Read())
			{
				newBrandID=int.Parse(dr[0].ToString());
				newSort=int.Parse(dr[1].ToString());
			}
			dr.Close();
			// For example, brand 5 at Sort 3 with type "D" finds brand 8 at Sort 4, so brand 8
			// gets 3 and brand 5 gets 4. The neighbour search ignores Status, so brands hidden
			// from the listings still count as neighbours.
			if (newBrandID!=0)
			{
				UpdateBrandSort(newBrandID,currentSort);
				UpdateBrandSort(brandID,newSort);
			}
	
		}

		/// <summary>
		/// 获取品牌名称
		/// </summary>
		/// <param name="brandID">品牌ID</param>
		/// <returns>品牌名称</returns>
		public string GetBrandName(int brandID)
		{
			string strSql = "SELECT [BrandName] FROM Brand WHERE BrandID = "+brandID;
			string brandName = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString();
			return brandName;
		}


	}
}
