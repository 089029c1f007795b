/*
 * Reads and writes rows of the Brand table and its CatBrand links through the MeltaRoDB helper,
 * building the SQL text in each call. Listing methods filter by Status and order by Sort.
 * Category-scoped queries match a brand when the f_GetCategoryNo value of one of its CatBrand rows
 * starts with the value for the requested category, so categories whose number extends that prefix
 * also match. AddBrand and UpdateBrand write the Brand row first and then set the CatBrand links
 * through CatProductDB. Methods that return a SqlDataReader leave closing it to the caller, and
 * ChangeBrandSort swaps Sort values with the neighbouring brand.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// [品牌数据库类]
	/// </summary>
	public class BrandDB{

		#region   句柄方式
		/// <summary>
		/// Runs the XpProc_CatBrand_Get stored procedure with no parameters; it is static, unlike
		/// the other members, so it needs no instance.
		/// </summary>
		public static DataSet GetCatBrands()
		{
			return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CatBrand_Get");
		}

		public SqlDataReader GetBrands()//取得所有已启用的品牌列表
		{
			// Status > -1 keeps every brand whose status is 0 or above, so only rows at -1 or
			// lower are left out.
			string query = "SELECT * FROM Brand WHERE Status > -1 ORDER BY Sort";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}
		public DataSet GetBrandsBySort()//按排序取得所有已启用的品牌列表
		{
			// Same query as GetBrands, but the rows are loaded into a DataSet, so no open reader
			// goes back to the caller.
			string query = "SELECT * FROM Brand WHERE Status > -1 ORDER BY Sort";
			DataSet ds=new DataSet();
			ds=MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, query);
			return ds;
		}

		/// <summary>
		/// 按排序取得所有已启用的品牌列表
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public DataTable GetBrandsBySort(int catID,int topNum)
		{
			string query = null;
			// catID 0 means no category filter. topNum 0 means no TOP clause; topNum 5 yields
			// "SELECT  TOP 5 BrandID,...".
			if (catID == 0)
			{
					query = "SELECT "+(topNum!=0 ? String.Concat(" TOP ",topNum):"")+" BrandID,BrandName,Logo,ActID FROM Brand ORDER BY Sort";
			}
			else
			{
				// The join with CatBrand can give one row per matching category link, so GROUP BY
				// folds them into one row per brand. Brand.Sort is in the group list so that ORDER
				// BY can use it.
				query = "SELECT "+(topNum!=0 ? String.Concat(" TOP ",topNum):"")+" Brand.BrandID,BrandName,Logo,ActID FROM Brand,CatBrand WHERE Brand.BrandID = CatBrand.BrandID and "+Utils.dbo+"f_GetCategoryNo(CatBrand.CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo("+catID+") As nvarchar(30)) + '%') group by Brand.BrandID,BrandName,Logo,Brand.Sort,ActID order by Brand.Sort";
			}
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}


		public SqlDataReader GetCatBrand(string categoryIDs)//取得指定类别的品牌
		{
			// categoryIDs is comma-separated, and each entry gets its own parameter and LIKE
			// clause; "3, 7" gives @CategoryID0='3' and @CategoryID1='7'. Split always returns at
			// least one entry, so parms[0] is always set.
			string[] ids=categoryIDs.Split(',');
			SqlParameter[] parms = new SqlParameter[ids.Length];
			string query = "SELECT * FROM Brand WHERE BrandID in (";
			query += "SELECT DISTINCT(BrandID) FROM CatBrand WHERE "+Utils.dbo+"f_GetCategoryNo(CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo(@CategoryID0) As nvarchar(30)) + '%') ";
			// The first condition is built outside the loop so that every later one can be
			// prefixed with Or.
			parms[0] = new SqlParameter("@CategoryID0", ids[0].Trim());
			for (int i=1;i<ids.Length;i++)
			{
				query += " Or "+Utils.dbo+"f_GetCategoryNo(CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo(@CategoryID"+i+") As nvarchar(30)) + '%') ";
				parms[i] = new SqlParameter("@CategoryID"+i, ids[i].Trim());
			}
			query +=")";
			SqlDataReader result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query, parms);
			return result;
		}



		/// <summary>
		/// Unlike GetCatBrand, this matches CatBrand.CategoryID exactly, with no prefix match, and
		/// keeps only brands with Status = 1.
		/// </summary>
		public SqlDataReader GetBrandByCat( string catIDs)//根据类别取得管理的品牌
		{
			string query = "SELECT * FROM Brand WHERE Status = 1 ";
			SqlParameter[] parms = null;
			// An empty catIDs leaves parms null and adds no category filter, so all Status = 1
			// brands come back.
			if (catIDs != "")
			{
				string[] ids = catIDs.Split(',');
				string[] names = new string[ids.Length];
				parms = new SqlParameter[ids.Length];
				for (int i = 0; i < ids.Length; i++)
				{
					names[i] = "@CategoryID" + i;
					parms[i] = new SqlParameter(names[i], ids[i].Trim());
				}
				// The names join into a list such as "@CategoryID0,@CategoryID1" inside IN.
				query += " AND BrandID IN (SELECT DISTINCT(BrandID) FROM CatBrand WHERE CategoryID IN ("+String.Join(",", names)+"))";
			}
			SqlDataReader result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query, parms);
			return result;
		}

		public DataTable GetBrandByCatDT(int cid)//根据类别取得管理的品牌
		{
			// Returns the same columns as the catID overload of GetBrandsBySort and uses the same
			// prefix match on one category, but with no ORDER BY.
			string query = "SELECT BrandID,BrandName,Logo,ActID FROM Brand WHERE BrandID in (";
			query += "SELECT DISTINCT(BrandID) FROM CatBrand WHERE "+Utils.dbo+"f_GetCategoryNo(CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo("+cid+") As nvarchar(30)) + '%'))";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}

		/// <summary>
		/// 取得分类的畅销品牌
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public DataTable GetTopSaleBrand(int catID)
		{
			// SaleNum counts the OrderProduct rows per brand through a correlated subquery.
			// Joining OrderProduct in the outer query keeps only brands with at least one such
			// row, and DISTINCT removes the repeated rows the joins produce. Only brands with
			// Status > 0 are included.
			string query = "select distinct(Brand.BrandID),BrandName,Logo,(select count(OrderProduct.BrandID) from OrderProduct where OrderProduct.BrandID = Brand.BrandID) as SaleNum from Brand,CatBrand,OrderProduct where Brand.Status > 0 and Brand.BrandID = CatBrand.BrandID and Brand.BrandID = OrderProduct.BrandID and Brand.BrandID in (select BrandID from CatBrand where "+Utils.dbo+"f_GetCategoryNo(CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo("+catID+") As nvarchar(30)) + '%')) order by SaleNum desc";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}
					
		/// <summary>
		/// 检查品牌名称是否存在
		/// </summary>
		/// <param name="brandName"></param>
		/// <param name="brandID"></param>
		/// <returns></returns>
		public bool IsBrandNameExist(string brandName,int brandID)
		{
			// Leaving out brandID lets an edited brand keep its own name; to check a new name,
			// pass an id that is not in the table.
			string query = "select count(*) from Brand where BrandID <> "+brandID+" and BrandName = @BrandName";
			SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@BrandName", brandName) };
			// A nonzero count means some other brand already uses the name.
			return ((int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query, parms) == 0 ? false : true);
		}

		public BrandDetails GetBrandDetails(int brandID)//取得品牌明细信息
		{
			// Columns are read by ordinal, so the select-list order must match the indexes used
			// below.
			string query = "SELECT BrandID,BrandName,Logo,Description,Sort,Status,Hit,AfterService,AD FROM Brand WHERE BrandID = "+brandID;
			SqlDataReader dataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query);
            BrandDetails brand = new BrandDetails();
			// If no row exists, the returned BrandDetails stays default-constructed rather than
			// null.
			if(dataReader.HasRows)
			{
				dataReader.Read();
				brand.BrandID = brandID;
				// GetString and GetInt32 throw on NULL values, so these columns must be non-NULL
				// in every row read here.
				brand.BrandName = dataReader.GetString(1);
				brand.Logo = dataReader.GetString(2);
				brand.Description =dataReader.GetString(3);
				brand.Sort = dataReader.GetInt32(4);
				brand.Status = dataReader.GetInt32(5);
				brand.Hit = dataReader.GetInt32(6);
				brand.AfterService = dataReader.GetString(7);
				brand.AD = dataReader.GetString(8);
			}
			
			dataReader.Close();
			return brand;
		}

		public int AddBrand(string brandName,string logo,string description,int status,string categoryIDs,string afterService,string ad)//增加品牌信息
		{
			// The new id is MAX + 1; when MAX is NULL the string comes back empty and the id
			// becomes 1.
			string query = "SELECT Max(BrandID) + 1 FROM Brand";			
            string maxid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query).ToString();
			int newBrandID = int.Parse(maxid==""?"1":maxid.ToString());//最大编号	
            // Sort is seeded with the new id, so id 12 gets Sort 12.
            int newSort = newBrandID;
			
			// Hit and ActID start at 0.
			query = "INSERT INTO Brand (BrandID,BrandName,Logo,Description,Sort,Status,Hit,AfterService,ActID,AD) VALUES ("+newBrandID+",@BrandName,@Logo,@Description,"+newSort+","+status+",0,@AfterService,0,@AD)";
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@BrandName", brandName),
				new SqlParameter("@Logo", logo),
				new SqlParameter("@Description", description),
				new SqlParameter("@AfterService", afterService),
				new SqlParameter("@AD", ad)
			};
			// Any exception, whether in the insert or in the category linking, makes the method
			// return -1. A failure during linking happens after the Brand row has already been
			// inserted.
			try
			{
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query, parms);

                if (categoryIDs != "")//将品牌加入到类
                {
                    string[] ids = categoryIDs.Split(',');
                    CatProductDB catProdcutDb = new CatProductDB();
                    for (int i = 0; i < ids.Length; i++)
                    {
                        // Each entry must parse as an int; otherwise the catch turns the result
                        // into -1.
                        catProdcutDb.AddCatBrand(int.Parse(ids[i].Trim()), newBrandID,1, DateTime.Now);
                    }
                }
			}
			catch
			{
                newBrandID = -1;
			}
			return newBrandID;
		}
		
		public int UpdateBrand( int brandID,string brandName,string logo,string description ,string categories,string afterService,string ad)
		{
			// Status and Sort are not touched here; Sort changes through UpdateBrandSort and
			// ChangeBrandSort.
			string query = "UPDATE Brand SET	BrandName = @BrandName,Logo = @Logo,Description = @Description,AfterService = @AfterService,AD = @AD WHERE BrandID = "+brandID;
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@BrandName", brandName),
				new SqlParameter("@Logo", logo),
				new SqlParameter("@Description", description),
				new SqlParameter("@AfterService", afterService),
				new SqlParameter("@AD", ad)
			};
			int count = 0;					
			try
			{
				count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query, parms);

                CatProductDB catProdcutDb = new CatProductDB();
                // All ids are parsed before DeleteCatBrand runs, so a non-numeric entry throws
                // before any links are removed.
                string[] ids = categories.Split(',');
                // An empty string splits into one empty entry, so the length is forced to 0 to
                // skip parsing.
                int[] catIDs = new int[categories != "" ? ids.Length : 0];
                for (int i = 0; i < catIDs.Length; i++)
                {
                    catIDs[i] = int.Parse(ids[i].Trim());
                }
                // DeleteCatBrand runs first, then each parsed id is added back, so the list passed
                // in replaces the brand's links.
                catProdcutDb.DeleteCatBrand(brandID);
                if (categories != "")//将品牌加入到类
                {
                    for (int i = 0; i < catIDs.Length; i++)
                    {
                        catProdcutDb.AddCatBrand(catIDs[i], brandID,1, DateTime.Now);
                    }
                }
			}
			catch
			{
				// The result is the number of rows changed by the Brand UPDATE, or -1 on any
				// exception, including one in the category step.
				count = -1;
			}
			return count;
		}
		

		public int DeleteBrand(int brandID)//删除品牌
		{
			// Returns the rows affected, 0 when the id does not exist, or -1 on an exception.
			string query = "DELETE FROM Brand WHERE BrandID = "+brandID;					
			int count = 0;					
			try
			{
				count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
			}
			catch
			{
				count = -1;
			}
			return count;
		}

		public string GetMinMaxSort()//取得最小最大排序
		{
			// The result has the form "min|max", such as "1|42"; CONVERT to nvarchar(4) caps each
			// part at four characters.
			string query = "SELECT CONVERT(nvarchar(4),Min(Sort)) + '|' + CONVERT(nvarchar(4),Max(Sort)) FROM Brand";			
            string sort = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query).ToString();
			
			return sort;
		}

		public void UpdateBrandSort(int brandID,int sort)//更新品牌的排序
		{
			string query = "UPDATE Brand SET Sort = "+sort+" WHERE BrandID = "+brandID;			
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}

		/// <summary>
		/// type "D" swaps with the next higher Sort and any other value with the next lower. With
		/// currentSort 5 and neighbours 3 and 8, "D" swaps with 8 and anything else with 3.
		/// </summary>
		public void ChangeBrandSort(int brandID,int currentSort,string type)//交换品牌的排序
		{
			int selectedBrandID=0;
			int selectedSort=0;
			string query="";
			if (type == "D")
			{
				query = "SELECT TOP 1 BrandID,Sort FROM Brand WHERE Sort > "+currentSort+" ORDER BY Sort ASC";
			}
			else
			{
				query = "SELECT TOP 1 BrandID,Sort FROM Brand WHERE Sort < "+currentSort+" ORDER BY Sort DESC";
			}
            SqlDataReader result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query);
			if ( result.Read() )
			{
				selectedBrandID = int.Parse(result[0].ToString());
				selectedSort = int.Parse(result[1].ToString());
			}
			result.Close();

			// selectedBrandID stays 0 when no neighbour exists in that direction, so nothing
			// changes.
			if(selectedBrandID !=0 )
			{
				// The neighbour takes currentSort and this brand takes the neighbour's old Sort.
				UpdateBrandSort(selectedBrandID,currentSort);				
			    UpdateBrandSort(brandID,selectedSort);				
			}
		}

		public string GetBrandName(int brandID)//根据品牌编号取得名称
		{
			string query = "SELECT [BrandName] FROM Brand WHERE BrandID = " + brandID;
            string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query).ToString();
			return result;
		}

		public string GetAfterService(int brandID)//根据品牌编号取得售后服务
		{
			string query = "SELECT AfterService FROM Brand WHERE BrandID = " + brandID;
			object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query);
			// A missing brand gives a null scalar, which is returned as an empty string.
			return (result == null) ? "" : result.ToString();
		}

		public SqlDataReader GetCatByBrand(int brandID)//根据品牌编号取得类别
		{
			// Keeps only categories whose Child column is 0; each row holds the category id, its
			// f_GetCategoryNo value as CategoryNo, and its name.
			string query = "select CatBrand.CategoryID,"+Utils.dbo+"f_GetCategoryNo(CatBrand.CategoryID) As CategoryNo,Category.[Name] from CatBrand,Category where Category.CategoryID = CatBrand.CategoryID and Child = 0 and BrandID = "+brandID;
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query);			
		}		
		#endregion
	}
}
