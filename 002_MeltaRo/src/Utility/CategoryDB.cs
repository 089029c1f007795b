/*
 * Reads and writes the Category table through the MeltaRoDB helper and returns the results as open
 * SqlDataReaders, DataTables, DataSets or a CategoryDetails object. Categories form a tree through
 * ParentID. Each row also stores ParentPath, a comma-separated list of ancestor IDs beginning with
 * 0, along with Depth and ChildIDs, which is its own ID followed by all its descendants. The add
 * and update methods set these columns for the row they write, and ResetAllCategory later rebuilds
 * them by walking ParentID links. ChildIDs then drives product counting and cascading deletes,
 * while Sort orders siblings and is swapped between neighbours by ChangeCatSort.
 */
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.SqlTypes;
	using System.Text;
	using System.Web;
	using MeltaRo.DBUtility;

	/// <summary>
	/// Holds no fields, so each call opens its own command through MeltaRoDB and any number of
	/// instances can be created, as ResetCategoryProductNum does.
	/// </summary>
	public class CategoryDB
	{
		#region 映射字段

		public string GetCategoryNameFromID(int catID)
		{
			// Returns the Name column of the row with this ID, converted to text through ToString
			// on the scalar result.
			string commandText = "SELECT [Name] FROM Category WHERE CategoryID = " + catID;
			string catName = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();
			return catName;
		}

		#endregion

		// 查询所有的子类

        //首页侧栏分类
        public DataTable GetSubCategoriesOnLeftNav(int categoryID)
        {
            // Stays null when the query throws, because the empty catch swallows the error, so
            // callers must handle a null table.
            DataTable result = null;
            // Selects direct children of categoryID that are not deleted, are shown in the
            // navigation and are active, ordered by their Sort value.
            string commandText = "SELECT * FROM Category WHERE ParentID = " + categoryID + " AND IsDeleted = 0 AND InNav = 1 AND IsActive = 1 ORDER BY Sort";

            try
            {
                result = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, commandText, null);
            }
            catch
            {
            }
            return result;
        }


		// 查询所有的子类
		public SqlDataReader GetAllSubCategories(int categoryID)
		{
			// The reader is returned open, and the caller must close it. On any exception the
			// method returns null.
			SqlDataReader result = null;
			// Same as the left-navigation query except that InNav is not required, so active
			// children hidden from navigation are included.
			string commandText = "SELECT * FROM Category WHERE ParentID = " + categoryID + " AND IsDeleted = 0 AND IsActive = 1 ORDER BY Sort";

			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}

		// 查询所有的子类
		public DataTable GetSortCategories(int categoryID,int CurPage,int PageSize,ref int Products)
		{
			// Passed as @total, this is the filter for the paging procedure: non-deleted direct
			// children of categoryID.
			string Tables = " IsDeleted = 0 AND ParentID = " + categoryID;
			string Sorts = " ORDER BY Sort";

            // Arguments for the listpagetext stored procedure: page size, page index, table name,
            // key column, filter, order, column list, @tt and the @rows output.
            SqlParameter[] parms = {
                            new SqlParameter("@pagerows",SqlDbType.Int),
		                    new SqlParameter("@pageindex",SqlDbType.Int),
		                    new SqlParameter("@tab",SqlDbType.NVarChar,500),
		                    new SqlParameter("@keyid",SqlDbType.NVarChar,50),
		                    new SqlParameter("@total",SqlDbType.NVarChar,3000),
		                    new SqlParameter("@sort",SqlDbType.NVarChar,50),
		                    new SqlParameter("@kid",SqlDbType.NVarChar,200),
		                    new SqlParameter("@tt",SqlDbType.NVarChar,50),
		                    new SqlParameter("@rows",SqlDbType.Int)};
            parms[0].Value = PageSize;
            parms[1].Value = CurPage;
            parms[2].Value = "Category";
            parms[3].Value = "CategoryID";
            parms[4].Value = Tables;
            parms[5].Value = Sorts;
            // The column order here must match the ordinal reads in the loop below, because
            // columns 0 to 10 are read by position.
            parms[6].Value = " CategoryID,[Name],ProductNum,InNav,InBar,Depth,Sort,ParentID,IsActive,IsDeleted,IsShow,ChildIDs ";


            parms[7].Value = "*";
            // @rows is filled by the procedure and becomes the value handed back through the
            // Products reference argument.
            parms[8].Direction = ParameterDirection.Output;


			// Same schema as GetSubCategories, so callers can bind either result the same way.
			// ChildNum replaces a stored column with a live count.
			DataTable dtCategories = new DataTable();
			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Name", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("ProductNum", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("InNav", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("InBar", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsDeleted", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsShow", typeof(bool)));
            dtCategories.Columns.Add(new DataColumn("ChildNum", typeof(int)));

			// Runs the paging procedure. Rows arrive in the Sort order given by @sort, limited to
			// the requested page.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.StoredProcedure ,"listpagetext",parms);
			ProductDB productDB = new ProductDB();

			// A fresh row is created before the loop and again after each Add, so every DataRow is
			// added to the table exactly once.
			DataRow row = dtCategories.NewRow();
			while (reader.Read())
			{
				row[0] = reader.GetInt32(0);
				row[1] = reader.GetString(1);
				// ProductNum is taken from ProductDB for each row rather than from column 2, which
				// costs one extra query per category.
				row[2] = productDB.GetCatProductNum((int) row[0]);
				// A flag becomes true only when the column's text form is exactly "1". Any other
				// text gives false.
				row[3] = (reader.GetValue(3).ToString() == "1" )?true : false ;
				row[4] = (reader.GetValue(4).ToString() == "1" ) ? true : false;
				row[5] = reader.GetInt32(5);
				row[6] = reader.GetInt32(6);
				row[7] = reader.GetInt32(7);
				row[8] = (reader.GetValue(8).ToString() == "1" ) ? true : false;
				row[9] = (reader.GetValue(9).ToString() == "1" ) ? true : false;
				row[10] = (reader.GetValue(10).ToString() == "1" ) ? true : false;
                // Counts every non-deleted direct child. With showAll true and isActive false, no
                // InBar, InNav or IsActive filter applies.
                row[11] = GetFirstSubCategoryCount((int)row[0], true, false, false, false, false);
				dtCategories.Rows.Add(row);
				row = dtCategories.NewRow();
			}
			
			// The reader is closed before the procedure runs again through ExecuteNonQuery with
			// the same parameter array, and @rows is read only after that second run.
			reader.Close();
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);

            // The output value is read as text and converted, so a page total such as "37" becomes
            // 37 in Products.
            Products = Convert.ToInt32(parms[8].Value.ToString());

			return dtCategories;
		}

		/// <summary>
		/// Builds a table with Logo and CategoryNo instead of ChildNum and fills it starting from
		/// the root parent 0.
		/// </summary>
		public DataTable GetSortCategories(bool showAll, bool inBar, bool inNav, bool isActive, bool isShow)
		{
			// 定义一个表格存储数据
			DataTable dtCategories = new DataTable();
			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Name", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("Logo", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("ProductNum", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("InNav", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("InBar", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsDeleted", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsShow", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));

			// new decimal(1, 0, 0, false, 0) is the value 1: the low 32 bits are 1, the sign is
			// positive and the scale is 0. It is the starting CategoryNo handed down with the
			// root.
			BindSubCategoriesToDataTable(0, dtCategories, showAll, inBar, inNav, isActive, isShow, (new decimal(1, 0, 0, false, 0)));
			return dtCategories;
		}



		/// <summary>
		/// Returns only the direct children of catID, one row each, with ChildNum holding each
		/// child's own count of non-deleted children.
		/// </summary>
		public DataTable GetSubCategories(int catID, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow)
		{
			// 定义一个表格存储数据
			DataTable dtCategories = new DataTable();
			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Name", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("ProductNum", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("InNav", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("InBar", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsDeleted", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsShow", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("ChildNum", typeof(int)));

			BindFirstSubCategoriesToDataTable(catID, dtCategories, showAll, inBar, inNav, isActive, isShow);
			return dtCategories;
		}
       
		private void BindFirstSubCategoriesToDataTable(int parentID, DataTable dtCategories, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow)
		{
			// Filter precedence: showAll clears every flag test, otherwise inBar wins over inNav.
			// For example, showAll false, inBar false and inNav true gives "InNav = 1 AND ".
			string showAllCategory=showAll ? "" : inBar ? "InBar = 1 AND " : inNav ? "InNav = 1 AND " : "";
			// When isActive is true, the IsActive = 1 test is appended. Deleted rows are always
			// excluded, and siblings come back ordered by Sort.
			string commandText = "SELECT CategoryID,[Name],ProductNum,InNav,InBar,Depth,Sort,ParentID,IsActive,IsDeleted,IsShow FROM Category WHERE " + showAllCategory + "IsDeleted = 0  AND ParentID = " + parentID + (isActive ?" AND IsActive = 1" : "") + (isActive ? " AND IsActive = 1" : "") + " ORDER BY Sort";

			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			ProductDB productDB = new ProductDB();

			// Same fill loop as the paged GetSortCategories. Columns are read by position, and
			// ProductNum and ChildNum each cost one query per row.
			DataRow row = dtCategories.NewRow();
			while (reader.Read())
			{
				row[0] = reader.GetInt32(0);
				row[1] = reader.GetString(1);
				row[2] = productDB.GetCatProductNum((int)row[0]);
				row[3] = (reader.GetValue(3).ToString() == "1" )?true : false ;
				row[4] = (reader.GetValue(4).ToString() == "1" ) ? true : false;
				row[5] = reader.GetInt32(5);
				row[6] = reader.GetInt32(6);
				row[7] = reader.GetInt32(7);
				row[8] = (reader.GetValue(8).ToString() == "1" ) ? true : false;
				row[9] = (reader.GetValue(9).ToString() == "1" ) ? true : false;
				row[10] = (reader.GetValue(10).ToString() == "1" ) ? true : false;
                row[11] = GetFirstSubCategoryCount((int)row[0], true, false, false, false, false);
				dtCategories.Rows.Add(row);
				row = dtCategories.NewRow();
			}
			
			reader.Close();
		}
        //取得第一层分类中,各层分类子个数
        private int GetFirstSubCategoryCount(int catID, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow)
        {
            // Uses the same flag precedence as BindFirstSubCategoriesToDataTable, so the count
            // matches what that method would list for the same flags.
            string showAllCategory = showAll ? "" : inBar ? "InBar = 1 AND " : inNav ? "InNav = 1 AND " : "";
            string commandText = "SELECT COUNT(*) FROM Category WHERE " + showAllCategory + "IsDeleted = 0  AND ParentID = " + catID + (isActive ? " AND IsActive = 1" : "") + (isActive ? " AND IsActive = 1" : "");
            // COUNT(*) comes back as an int, so the cast is direct. A category with no matching
            // children gives 0.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText, null);
        }

		// 查询所有的顶级分类
		public SqlDataReader GetTopCategories()
		{
			SqlDataReader result = null;
			// Root categories only (ParentID 0) that are in the navigation, active and not
			// deleted. Returns null if the query throws.
			string commandText = "SELECT * FROM Category WHERE ParentID = 0 AND InNav = 1 AND IsActive = 1 AND IsDeleted = 0 ORDER BY Sort";

			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}

		// 查询所有的顶级分类
		public SqlDataReader GetAllTopCategories()
		{
			SqlDataReader result = null;
			// Like GetTopCategories but without the InNav test, so active roots hidden from
			// navigation are included.
			string commandText = "SELECT * FROM Category WHERE ParentID = 0 AND IsActive = 1 AND IsDeleted = 0 ORDER BY Sort";

			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}

		// 查询所有的所有分类
		public SqlDataReader GetCategories()
		{
			SqlDataReader result = null;
			// Every non-deleted category at every depth, ordered by Sort only, so rows of
			// different levels are interleaved.
			string commandText = "SELECT * FROM Category WHERE  IsDeleted = 0 ORDER BY Sort";

			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}

        // 查询一条分类的所有的所有分类
        public DataTable GetCategories(int CID)
        {
            DataSet result = new DataSet();
            string commandText = "select CategoryID,Name,ProductAd,Logo from Category Where CategoryID = " + CID;
            result = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, commandText, null);
            // Returns the first table of the result, which has no rows when CID does not exist.
            return result.Tables[0];
        }

		// 查询所有要导航显示的所有分类
		public SqlDataReader GetCategoriesInBar()
		{
			SqlDataReader result = null;
			// Ordered by Depth first, so all roots come before their descendants, and siblings
			// then follow Sort.
			string commandText = "SELECT * FROM Category WHERE IsActive = 1 AND IsDeleted = 0 AND InBar = 1 ORDER BY Depth, Sort";

			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}
		
		public DataSet GetCategorys()
		{
			DataSet result = new DataSet();
			// Includes deleted and inactive rows and orders them by ID rather than by Sort.
			string commandText = "SELECT * FROM Category ORDER BY CategoryID";
			result = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		public DataSet GetCategorys(int categoryID)
		{
			DataSet result = new DataSet();
			// Returns only the CustomField column for one category, wrapped in a DataSet.
			string commandText = "SELECT CustomField FROM Category where CategoryID=" + categoryID;
			result = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		// 查询一个分类
		public CategoryDetails GetCategoryDetails(int categoryID)
		{
			// The column positions in this list are the ordinals read below. CustomField is 19 and
			// IsShow is 20.
			string commandText = "SELECT CategoryID,[Name],ParentID,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,ParentPath,ChildIDs,Depth,Child,Sort,IsDeleted,CustomField,IsShow FROM Category WHERE CategoryID = " + categoryID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			CategoryDetails details = new CategoryDetails();
			// When no row matches, a CategoryDetails with none of its fields set is returned.
			if (reader.HasRows)
			{
				reader.Read();
				// CategoryID is copied from the argument rather than from column 0.
				details.CategoryID = categoryID;
				details.Name = reader.GetString(1);
				details.ParentID = (int)reader.GetValue(2);
				details.CanAdd = (reader.GetValue(3).ToString() == "1") ? true : false;
				details.ProductNum = reader.GetInt32(4);
				details.ProductPageSize = reader.GetInt32(5);
				details.InBar = (reader.GetValue(6).ToString() == "1") ? true : false;
				details.InNav = (reader.GetValue(7).ToString() == "1") ? true : false;
				details.PicsAndCSS = reader.GetString(8);
				details.Logo = reader.GetString(9);
				details.ProductAd = reader.GetString(10);
				details.HeadAd = reader.GetString(11);
				details.LastUpdate = reader.GetDateTime(12);
				details.ParentPath = reader.GetString(13);
				details.ChildIDs = reader.GetString(14);
				details.Depth = reader.GetInt32(15);
				details.Child = reader.GetInt32(16);
				details.Sort = reader.GetInt32(17);
				details.IsDeleted = (reader.GetValue(18).ToString() == "1") ? true : false;
                details.IsShow = (reader.GetValue(20).ToString() == "1") ? true : false;
				// CustomField is read inside a try, so a value GetString cannot return, such as a
				// database NULL, becomes the empty string.
				try
				{
					details.CustomField = reader.GetString(19);
				}
				catch
				{
					details.CustomField = "";
				}
				
			}
			reader.Close();
			return details;
		}

		/// <summary>
		/// The user-supplied text fields are bound as parameters. The names here match the @
		/// placeholders in every insert and update statement that uses this helper.
		/// </summary>
		private static SqlParameter[] BuildTextParameters(string name, string customField, string picsAndCSS, string logo, string productAd, string headAd, string parentPath)
		{
			return new SqlParameter[] {
				new SqlParameter("@Name", name),
				new SqlParameter("@CustomField", customField),
				new SqlParameter("@PicsAndCSS", picsAndCSS),
				new SqlParameter("@Logo", logo),
				new SqlParameter("@ProductAd", productAd),
				new SqlParameter("@HeadAd", headAd),
				new SqlParameter("@ParentPath", parentPath)};
		}

		public int AddCategory(string name, string customField, int parentID, bool canAdd, int productNum, int productPageSize, bool inBar, bool inNav, string picsAndCSS, string logo, string productAd, string headAd, DateTime lastUpdate, int child,string brandIDs)
		{
			String commandText;
			string strID;
			int catID, intID;
			string parentPath = "0";
			int depth = 0;
			//取Category的最大ID
			commandText = "SELECT Max(CategoryID) + 1 FROM Category";
			strID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();
			// On an empty table MAX is NULL, whose text form is empty, so the first category gets
			// ID 1.
			strID = (strID == "") ? "1" : strID.ToString();
			intID = Int32.Parse(strID);
			// catID keeps the same value and is written as Sort, so a new category sorts after
			// siblings with smaller Sort values equal to older IDs.
			catID = intID;

			//取父结点路径数据
			if (parentID != 0)
			{
				commandText = "SELECT ParentPath FROM Category WHERE CategoryID = " + parentID;
				// The child's path is the parent's path plus the parent ID. A parent 5 with path
				// "0,2" gives "0,2,5".
				parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString() + "," + parentID.ToString();
				//取父结点深度数据
				commandText = "SELECT Depth FROM Category WHERE CategoryID = " + parentID;
				// Depth is one more than the parent's, so a child of a depth-1 parent gets depth
				// 2.
				depth = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString()) + 1;
			}

			int result = 0;
			// ChildIDs starts as just the new ID, and the row is inserted active, not deleted and
			// shown. The parent's ChildIDs is not touched here; ResetAllCategory on the new ID
			// rebuilds every ancestor's list.
			commandText = "INSERT INTO Category (CategoryID,[Name],CustomField,ParentID,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,ParentPath,ChildIDs,Depth,Child,Sort,IsActive,IsDeleted,IsShow) "
						  + "VALUES (" + intID + ",@Name,@CustomField," + parentID + "," + (canAdd ? "1" : "0") + ","
						  + productNum + "," + productPageSize + "," + (inBar ? "1" : "0") + "," + (inNav ? "1" : "0") + ",@PicsAndCSS,"
						  + "@Logo,@ProductAd,"
						  + "@HeadAd"
						  + ",'" + lastUpdate.ToString("s") + "',@ParentPath,'" + intID + "'," + depth + "," + child + "," + catID + ",1,0,1)";
			try
			{
				MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText, BuildTextParameters(name, customField, picsAndCSS, logo, productAd, headAd, parentPath));
				result = Int32.Parse(strID);
     			// brandIDs is a comma-separated list of integer IDs. "3,7" adds two category-brand
     			// links, each with 1 and the current time.
     			if(brandIDs != "")
				{
					//操作cat_brand表
					string[] brandIDArray = brandIDs.Split(',');
					CatProductDB catProductDB = new CatProductDB();
					for(int i = 0; i < brandIDArray.Length; i ++)
						catProductDB.AddCatBrand(result,Int32.Parse(brandIDArray[i]),1,System.DateTime.Now);
				}
			}
			catch
			{
				// 如果更新失败则返回－1
				result = -1;
			}
			return result;
		}

		public int AddTestCategory(int categoryID,string name, string customField, int parentID, bool canAdd, int productNum, int productPageSize, bool inBar, bool inNav, string picsAndCSS, string logo, string productAd, string headAd, DateTime lastUpdate, int child)
		{
			// The caller supplies the ID. It is stored as both CategoryID and Sort, and as the
			// only entry in ChildIDs.
			int catID = categoryID;//父种类的ID
			string parentPath = "0";
			int depth = 0;

			// The parent row is not read: parent 5 gives ParentPath "0,5" and depth 1, as though
			// the parent were a root.
			if (parentID != 0)
			{
				depth = 1;	
				parentPath = "0" + "," + parentID.ToString();				
			}

		    int result = 0;
			string commandText = "INSERT INTO Category (CategoryID,[Name],CustomField,ParentID,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,ParentPath,ChildIDs,Depth,Child,Sort,IsActive,IsDeleted,IsShow) "
						  + "VALUES (" + categoryID + ",@Name,@CustomField," + parentID + "," + (canAdd ? "1" : "0") + ","
						  + productNum + "," + productPageSize + "," + (inBar ? "1" : "0") + "," + (inNav ? "1" : "0") + ",@PicsAndCSS,"
						  + "@Logo,@ProductAd,"
						  + "@HeadAd"
						  + ",'" + lastUpdate + "',@ParentPath,'" + categoryID + "'," + depth + "," + child + "," + catID + ",1,0,1)";
			try
			{
				MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText, BuildTextParameters(name, customField, picsAndCSS, logo, productAd, headAd, parentPath));
				result = categoryID;
			}
			catch
			{
				// 如果更新失败则返回－1
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// Swaps catID's Sort value with that of the nearest non-deleted sibling in the given
		/// direction: "U" for up, "D" for down.
		/// </summary>
		public void ChangeCatSort(int catID,string type)
		{
			int changeCatID = 0;
			int sort = 0;
			int newSort = 0;
			int parentID = 0;

			string commandText = "SELECT Sort,ParentID FROM Category WHERE CategoryID=" + catID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			// If the category does not exist, newSort and parentID stay 0 and the neighbour
			// queries below search among root categories.
			while (reader.Read())
			{
			  newSort = reader.GetInt32(0);
			  parentID = reader.GetInt32(1);
			}
			reader.Close();
			switch(type)
			{
				case "U":
					// Takes the two siblings with Sort at or below the current value, highest
					// first. The first row is normally the category itself and the second is its
					// neighbour above.
					commandText = "SELECT TOP 2 CategoryID,Sort FROM Category WHERE ParentID = " + parentID + " AND IsDeleted = 0 AND Sort <= " + newSort + " ORDER BY Sort DESC";	
					break;
				case "D":
					commandText = "SELECT TOP 2 CategoryID,Sort FROM Category WHERE ParentID = " + parentID + " AND IsDeleted = 0 AND Sort >= " + newSort + " ORDER BY Sort";
					break;
			}

			reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			// The first Read skips the category's own row. The second reaches the neighbour. For
			// sibling sorts 10, 20, 30, moving 20 up picks the row with 10.
			reader.Read();
			if (reader.Read())
			{
				changeCatID = reader.GetInt32(0);
				sort = reader.GetInt32(1);
			}
			reader.Close();

			// When there is no neighbour, for example the first sibling moved up, changeCatID
			// stays 0 and no update runs.
			if (changeCatID != 0)
			{
				// Two separate updates exchange the values. In the example, the category gets 10
				// and the neighbour gets 20.
				this.UpdateCatSort(catID, sort);
				this.UpdateCatSort(changeCatID, newSort);
			}
		}

		public int UpdateCatSort(int catID, int sort)
		{
			// Returns the number of rows affected, which is 0 when the ID does not exist.
			string commandText = "UPDATE Category SET Sort = " + sort + " WHERE CategoryID=" + catID;
			int result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		/// <summary>
		/// Uses the same two-row queries as ChangeCatSort. It returns "visible" only when a
		/// neighbour exists in that direction, that is, when ChangeCatSort would actually swap.
		/// </summary>
		public string GetCatArrayVisibility(int sort,int parentID,string type)
		{
			string visibility = "hidden";
			string commandText = "";
			switch(type)
			{
				case "U":
					commandText = "SELECT TOP 2 CategoryID,Sort FROM Category WHERE ParentID = " + parentID + " AND IsDeleted = 0 AND Sort <= " + sort + " ORDER BY Sort DESC";	
					break;
				case "D":
					commandText = "SELECT TOP 2 CategoryID,Sort FROM Category WHERE ParentID = " + parentID + " AND IsDeleted = 0 AND Sort >= " + sort + " ORDER BY Sort";
					break;
			}

			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			reader.Read();
			// The first Read consumes the row at the given sort value itself, so only a second row
			// counts as a neighbour.
			if (reader.Read()) visibility = "visible";
			reader.Close();

			return visibility;
		}

		/// <summary>
		/// Sets InNav to 1 or 0 and returns the affected row count. The three methods that follow
		/// do the same for InBar, IsShow and IsActive.
		/// </summary>
		public int ChangeInNavStatus(int catID, bool newStatus)
		{
			string commandText = "UPDATE Category SET	InNav = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
			int result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		public int ChangeInBarStatus(int catID, bool newStatus)
		{
			string commandText = "UPDATE Category SET	InBar = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
			int result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

        public int ChangeIsShowStatus(int catID, bool newStatus)
        {
            string commandText = "UPDATE Category SET IsShow = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
            int result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText, null);
            return result;
        }

		public int ChangeActiveStatus(int catID, bool newStatus)
		{
			string commandText = "UPDATE Category SET	IsActive = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
			int result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		/// <summary>
		/// Rewrites one category's editable columns and recomputes ParentPath and Depth from the
		/// new parent. ProductNum, Sort, ChildIDs and IsActive are left unchanged.
		/// </summary>
		public void UpdateCategory(int categoryID, string name, string customField, int parentID, bool canAdd, string url, string color, int productPageSize, int listStyle, int categoryStyle, int categoryTemplateID, int productTemplateID, bool newWindow, bool inBar, bool inNav, string picsAndCSS, string logo, string productAd, string headAd, DateTime lastUpdate, int child,string brandIDs)
		{
			String commandText;
			string parentPath = "0";
			int depth = 0;
			int updateID = 0;

			// With parentID 0, the path stays "0" and depth stays 0, making the category a root.
			if (parentID != 0)
			{
				commandText = "SELECT ParentPath FROM Category WHERE CategoryID = " + parentID;

				parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString() + "," + parentID.ToString();
				commandText = "SELECT Depth FROM Category WHERE CategoryID = " + parentID;

				depth = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString()) + 1;
				commandText = "SELECT ParentID FROM Category WHERE CategoryID = " + parentID;

				updateID = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString());
			}

			// Only this row's ParentPath and Depth change here. Descendants keep their old values
			// until ResetAllCategory runs.
			commandText = "UPDATE Category SET	[Name] = @Name"
						  + ",CustomField = @CustomField"
                          + ",ParentID = " + parentID
						  + ",CanAdd = " + (canAdd ? "1" : "0")
						  + ",ProductPageSize = " + productPageSize
						  + ",InBar = " + (inBar ? "1" : "0")
						  + ",InNav = " + (inNav ? "1" : "0")
						  + ",PicsAndCSS = @PicsAndCSS"
						  + ",Logo = @Logo"
						  + ",ProductAd = @ProductAd"
						  + ",HeadAd = @HeadAd"
						  + ",LastUpdate = '" + lastUpdate.ToString("s")
						  + "',ParentPath = @ParentPath"
						  + ",Depth = " + depth
						  + ",Child = " + child
						  + " WHERE CategoryID = " + categoryID;

			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText, BuildTextParameters(name, customField, picsAndCSS, logo, productAd, headAd, parentPath));

            //Reload Brands
			CatProductDB catProductDB = new CatProductDB();
			// All existing brand links for the category are removed first, so the list in brandIDs
			// fully replaces them. An empty string leaves none.
			catProductDB.DeleteCatBrandByCatID(categoryID);
			if(brandIDs != "")
			{
				//操作cat_brand表
				string[] brandIDArray = brandIDs.Split(',');
				for(int i = 0; i < brandIDArray.Length; i ++)
					catProductDB.AddCatBrand(categoryID,Int32.Parse(brandIDArray[i]),1,System.DateTime.Now);
			}
			ConfigDB configDB = new ConfigDB();
			// Runs after the database writes, so the refreshed allpages.txt cache reflects the
			// updated category.
			configDB.UpdateCacheFile("allpages.txt");
		}
		
		/// <summary>
		/// Rebuilds ChildIDs and ParentPath for every ancestor, for the category itself and for all
		/// its descendants.
		/// </summary>
		public void ResetAllCategory(int categoryID)
		{
			try
			{
				string commandText = "SELECT ParentPath FROM Category WHERE CategoryID = " + categoryID;
				string parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();
				commandText = "SELECT ChildIds FROM Category WHERE CategoryID = " + categoryID;
				string childIds = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();

				// Ancestors come first, then the category and its stored descendants. Path "0,2"
				// and ChildIDs "5,9,11" give "0,2,5,9,11".
				String strIDs = parentPath + "," + childIds;
				string[] strArray;
				strArray = strIDs.Split(new Char[] { ',' });
				for(int i=0;i<strArray.Length;i++)
				{
					// The leading 0 stands for the root level and has no row, so it is skipped.
					if(Int32.Parse(strArray[i].ToString())!=0)
					{
						// Per-ID failures are swallowed so that the remaining IDs are still
						// processed. The outer catch swallows failures of the first two reads or
						// of parsing.
						try
						{
							ResetCategoryChildIDs(Int32.Parse(strArray[i].ToString()));
							ResetCategoryParentPath(Int32.Parse(strArray[i].ToString()));
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
		}

		public void ResetCategoryChildIDs(int catID)
		{
			// The list always starts with the category's own ID, which DeleteCategory and product
			// counting rely on.
			string results = catID.ToString();
			
			results = ResetChildIDs(catID, results);
			string commandText = "UPDATE Category SET ChildIDs = '" + results + "' "
				+ "WHERE CategoryID = " + catID;

			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
		}

		/// <summary>
		/// Appends descendants depth-first. If 2 has children 5 and 7, and 5 has child 9, the
		/// result is "2,5,9,7". ParentID links must form a tree for the recursion to end.
		/// </summary>
		private string ResetChildIDs(int catID, string result)
		{
			SqlDataReader reader = this.GetSubChildIDs(catID);
			while (reader.Read())
			{
				int subCatID = reader.GetInt32(0);
				result += ("," + subCatID);
				result = ResetChildIDs(subCatID, result);
			}
			reader.Close();
			return result;
		}

		private SqlDataReader GetSubChildIDs(int catID)
		{
			// 设置查询数据的语句
			string commandText = "SELECT CategoryID FROM Category WHERE ParentID = " + catID + " ORDER BY CategoryID";
			// 新建DataReader准备填充的数据
			SqlDataReader result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		public void ResetCategoryParentPath(int catID)
		{
			int parentID = GetParentID(catID);
			string results = "";
			int depth=0;
			// Walks up one parent at a time until ParentID is 0, prepending each ancestor and
			// counting the levels as depth.
			while(parentID != 0)
			{
				depth++;
				results = parentID + "," + results;
				parentID = GetParentID(parentID);
			}
			results = "0," + results;
			// Removes the trailing comma. For 9 under 5 under 2, the result is "0,2,5," trimmed to
			// "0,2,5" with depth 2. A root becomes "0" with depth 0.
			results = results.Remove(results.Length-1,1);
			string commandText = "UPDATE Category SET ParentPath = '" + results + "',Depth = " + depth + " "
				+ "WHERE CategoryID = " + catID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
		}

		private int GetParentID(int catID)
		{
			string strCommand = "SELECT ParentID FROM Category WHERE CategoryID = " + catID;
			// The scalar is parsed as text, so a missing category makes Int32.Parse throw.
			int parentID = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strCommand,null).ToString());
			return parentID;
		}

		public void ResetCategoryProductNum(int catID)
		{
			CategoryDB categoryDB = new CategoryDB();
			CategoryDetails categoryDetails = categoryDB.GetCategoryDetails(catID);

			string parentPath = categoryDetails.ParentPath;
			string commandText = "";

			// 设置内部类别的产品数量
			string[] strArray = parentPath.Split(',');
			CatProductDB catProductDB = new CatProductDB();
			// Starts at index 1 to skip the leading 0, so path "0,2,5" updates categories 2 and 5,
			// then the category itself below.
			for(int i = 1; i < strArray.Length; i++)
			{
				int subCatID = Int32.Parse(strArray[i]);
				// Each ancestor's ProductNum counts products across its whole subtree, so adding
				// one product raises every level above it.
				commandText = "UPDATE Category SET ProductNum = " + GetCategoryProductsNum(subCatID) + " WHERE CategoryID = " + subCatID;
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}

			// 设置当前类别的产品数量
			commandText = "UPDATE Category SET ProductNum = " + GetCategoryProductsNum(catID) + " WHERE CategoryID = " + catID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
		}

		private int GetCategoryProductsNum(int catID)
		{
			string strCatIDs = "";
			string commandText = "";
			// For catID 0, strCatIDs becomes a subquery text rather than an ID list. It is placed
			// inside IN (...) below to cover all in-navigation categories.
			if(catID!=0)
			{
				commandText = "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID;
				strCatIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();
			}
			else
				strCatIDs = "SELECT CategoryID FROM Category WHERE InNav = 1";
			// An empty stored ChildIDs is rebuilt from ParentID links and read again before
			// counting.
			if(strCatIDs.Trim()=="")
			{
				ResetCategoryChildIDs(catID);
				commandText = "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID;
				strCatIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();
			}

			// Counts each product once, even when it is linked to several categories in the list,
			// and only when its Status is above -1. ChildIDs "5,9" gives IN (5,9).
			commandText = "SELECT COUNT(*) FROM Product WHERE Status > -1 AND ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + strCatIDs + "))";

			int productNum = (int)(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null));
			return productNum;
		}

		public int DeleteCategory(int categoryID)
		{
			int result = 0;
			// Relies on the stored ChildIDs, the category plus its descendants, so descendants
			// missing from that list are not removed.
			string strCategoryIDs = GetCategoryDetails(categoryID).ChildIDs;
			string[] strIDs = strCategoryIDs.Split(new Char[] { ',' });
			// Rows are deleted one by one, and the sum of affected counts is returned, for example
			// 3 for a category with two listed descendants.
			foreach( string strID in strIDs )
				result += DeleteOneCategory(Int32.Parse(strID));

			return result;
		}

		private int DeleteOneCategory(int categoryID)
		{
			// Removes the row outright rather than setting IsDeleted.
			string commandText = "DELETE FROM Category WHERE CategoryID = " + categoryID;
			int result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			return result;
		}

		// 查询所有的分类
		public SqlDataReader GetOtherCategories()
		{
			SqlDataReader result = null;
			// Reads the joyocat table instead of Category, ordered by dept ascending. Returns null
			// if the query throws.
			String commandText = "SELECT * FROM joyocat order by dept asc";
			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}

		// 用于判断是否存在多个页面的商品类型
		public int GetCategoryCount(int catID)
		{
			String commandText = "SELECT count(*) FROM joyocat WHERE 'catid' = " + catID;
			int result = 0;
			try
			{
				// Returns the COUNT(*) result parsed from text, or 0 when the query or parsing
				// throws.
				result = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString());
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Inserts like AddCategory, but ParentPath stays "0" and Depth stays 0 whatever parentID
		/// is, no IsShow value is written and no brand links are added.
		/// </summary>
		public int AddJoYoCategory(string name, string customField, int parentID, bool canAdd, int productNum, int productPageSize, bool inBar, bool inNav, string picsAndCSS, string logo, string productAd, string headAd, DateTime lastUpdate, int child)
		{
			String commandText;
			string strID;
			int catID, intID;
			string parentPath = "0";
			int depth = 0;

			//取Category的最大ID
			commandText = "SELECT Max(CategoryID) + 1 FROM Category";
			strID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null).ToString();
			strID = (strID == "") ? "1" : strID.ToString();
			intID = Int32.Parse(strID);
			catID = intID;

			int result = 0;
			commandText = "INSERT INTO Category (CategoryID,[Name],CustomField,ParentID,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,ParentPath,ChildIDs,Depth,Child,Sort,IsActive,IsDeleted) "
						  + "VALUES (" + intID + ",@Name,@CustomField," + parentID + "," + (canAdd ? "1" : "0") + ","
						  + productNum + "," + productPageSize + "," + (inBar ? "1" : "0") + "," + (inNav ? "1" : "0") + ",@PicsAndCSS,"
						  + "@Logo,@ProductAd,"
						  + "@HeadAd"
						  + ",'" + lastUpdate.ToString("s") + "',@ParentPath,'" + intID + "'," + depth + "," + child + "," + catID + ",1,0)";
			try
			{
				MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText, BuildTextParameters(name, customField, picsAndCSS, logo, productAd, headAd, parentPath));
				// The new ID is returned on success. Any exception returns -1, as in AddCategory.
				result = Int32.Parse(strID);
			}
			catch
			{
				// 如果数据提交失败则返回－1
				result = -1;
			}
			return result;
		}
        //取得二级分类的促销广告
        public string GetProductAD(int categoryID)
        {
            string returnstr = "";
            // Reads the ad text only for a category that is not deleted, is active and is shown.
            string commandText = "SELECT ProductAd FROM Category WHERE CategoryID = " + categoryID + " AND IsDeleted = 0 AND IsActive = 1 AND IsShow = 1 ORDER BY Sort";
            try
            {
                // Any exception, including a failed ToString on the scalar result, leaves
                // returnstr as the empty string.
                returnstr = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText, null).ToString();
            }
            catch
            {
            }

            return returnstr;
        }



	}
}
