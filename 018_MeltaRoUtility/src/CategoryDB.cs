/*
 * Reads and writes rows of the Category table, directly and through stored procedures, and returns
 * names, numbers, detail objects, flat pages, tree-ordered tables and HTML option lists.
 * Categories link through CategoryNo and ParentNo. The DataTable tree builders walk downward by
 * selecting the rows whose ParentNo equals the current CategoryNo, adding each node just before
 * its subtree, so their output is in depth-first order. ID-to-number lookups such as GetCategoryNo
 * feed the writers, and ParentNo 1 is the value used for top-level rows. The flag-filtered tree
 * overload reads a copy of the whole table kept in the ASP.NET cache, and BuildCategory reads the
 * in-memory hashtable from CategoryDir instead of querying.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

using MeltaRo.Common;
using System.Text;

namespace MeltaRo.Utility
{
	/// <summary>
    /// Category数据访问公用类
	/// </summary>
    public partial class CategoryDB
	{
		/// <summary>
        /// 获取分类的名称
		/// </summary>
		/// <param name = "catID">分类ID</param>
		/// <returns>分类名称</returns>
		public string GetCategoryName (int catID)
		{
			string strSQL = "SELECT [Name] FROM Category WHERE CategoryID = " + catID;
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            // When no row has this ID, ExecuteScalar gives null and the 所有分类 label is returned, so
            // a caller cannot tell an unknown ID from the all-categories case by the text alone.
            string catName = obj == null ? "所有分类" : obj.ToString();
			return catName;
		}

        /// <summary>
        /// 获取分类的名称
        /// </summary>
        /// <param name = "catNo">分类编号</param>
        /// <returns>分类名称</returns>
        public string GetCategoryName(decimal catNo)
        {
            // Same lookup as the ID overload, but matched on CategoryNo; the decimal is written
            // into the SQL text as its ToString.
            string strSQL = "SELECT [Name] FROM Category WHERE CategoryNo = " + catNo;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            // An unmatched number falls back to the same 所有分类 label as the ID overload.
            string catName = obj == null ? "所有分类" : obj.ToString();
            return catName;
        }

        /// <summary>
        /// 获取分类号
        /// </summary>
        /// <param name = "catID">分类ID</param>
        /// <returns>分类号</returns>
        public decimal GetCategoryNo(int catID)
        {
            string strSQL = "SELECT CategoryNo FROM Category WHERE CategoryID = " + catID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            // A missing row yields 1, the ParentNo value GetSortCategories uses for top-level
            // rows, so an unknown ID resolves to the top-level number instead of failing;
            // UpdateCategoryNo passes both of its IDs through here and inherits this fallback.
            decimal catNo = obj == null ? 1 : decimal.Parse(obj.ToString());
            return catNo;
        }

        /// <summary>
        /// 获取分类ID
        /// </summary>
        /// <param name = "catNo">分类号</param>
        /// <returns>分类ID</returns>
        public int GetCategoryID(decimal catNo)
        {
            string strSQL = "SELECT CategoryID FROM Category WHERE CategoryNo = " + catNo;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            // 0 is returned when no category carries this number.
            int catID = obj == null ? 0 : int.Parse(obj.ToString());
            return catID;
        }

        /// <summary>
        /// 根据产品ID获取分类名称
        /// </summary>
        /// <param name="pID">产品ID</param>
        /// <returns>分类名称</returns>
        public string GetCatNameByPID(int pID)
        {
            // Joins Product to Category on CategoryID, so the name is that of the product's own
            // category; an unknown product ID falls back to 所有分类 like GetCategoryName.
            string strSQL = "SELECT [Name] FROM Category,Product WHERE Category.CategoryID = Product.CategoryID AND Product.ProductID = " + pID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            string catName = obj == null ? "所有分类" : obj.ToString();
            return catName;
        }

        /// <summary>
        /// 获取父级类别导航
        /// </summary>
        /// <param name = "catID">分类ID</param>
        /// <returns>父级类别路径</returns>
        public string GetParentPath(int catID)
        {
            // Returns the stored ParentPath text unchanged, for use as the parent navigation
            // trail.
            string strSQL = "SELECT ParentPath FROM Category WHERE CategoryID = " + catID;
            string catName = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL).ToString();
            return catName;
        }

        /// <summary>
        /// 获取类别列表（所有分类）
        /// </summary>
        /// <param name="CurPage">当前页码</param>
        /// <param name="PageSize">页面大小</param>
        /// <param name="Products">产品总数</param>
        /// <returns>DataTable类型的结果</returns>
        public DataTable GetSortCategories(int categoryID, int CurPage, int PageSize, ref int Products)
        {
            // ParentNo 1 limits the page to top-level categories, and IsDeleted = 0 drops
            // soft-deleted rows; the text has no leading WHERE and is handed to the listpagetext
            // procedure as @total.
            string strWhere = " IsDeleted = 0 AND ParentNo = " + 1;

            string strOrder = " ORDER BY Sort";
            // The procedure's arguments are positional in this array and are filled and read back
            // by index; slot 8 (@rows) is the only output and supplies the total count, so
            // reordering the array breaks the assignments below and the read of parameters[8].
            SqlParameter[] parameters = {
					new SqlParameter("@pagerows", SqlDbType.Int),
					new SqlParameter("@pageindex", SqlDbType.Int),
					new SqlParameter("@tab", SqlDbType.NVarChar,50),
					new SqlParameter("@keyid", SqlDbType.NVarChar,50),
					new SqlParameter("@total", SqlDbType.NVarChar,4000),
					new SqlParameter("@sort", SqlDbType.NVarChar,50),
					new SqlParameter("@kid", SqlDbType.NVarChar,200),
					new SqlParameter("@tt", SqlDbType.NVarChar,50),
					new SqlParameter("@rows", SqlDbType.Int)
					};

            parameters[0].Value = PageSize;
            parameters[1].Value = CurPage;
            // @tab and @keyid receive the table and key column names, @sort receives the ORDER BY
            // text and @kid the column list that the procedure pages over.
            parameters[2].Value = "Category";
            parameters[3].Value = "CategoryID";
            parameters[4].Value = strWhere;
            parameters[5].Value = strOrder;
            // The column order here must match the ordinal reads in the loop below: ordinal 0 is
            // CategoryID, 1 is CategoryNo, 2 is Name, and so on through Child at ordinal 13.
            parameters[6].Value = " CategoryID,CategoryNo,[Name],ProductNum,InNav,InBar,Depth,Sort,ParentNo,IsActive,IsDeleted,IsShow,ChildIDs,Child ";
            parameters[7].Value = "*";
            parameters[8].Direction = ParameterDirection.Output;
            // 需要产生的结果表结构
            DataTable dt = new DataTable();
            // The result table mirrors those fourteen columns in the same order, so row[n] and
            // reader ordinal n line up.
            dt.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dt.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
            dt.Columns.Add(new DataColumn("Name", typeof(string)));
            dt.Columns.Add(new DataColumn("ProductNum", typeof(int)));
            dt.Columns.Add(new DataColumn("InNav", typeof(bool)));
            dt.Columns.Add(new DataColumn("InBar", typeof(bool)));
            dt.Columns.Add(new DataColumn("Depth", typeof(int)));
            dt.Columns.Add(new DataColumn("Sort", typeof(int)));
            dt.Columns.Add(new DataColumn("ParentNo", typeof(decimal)));
            dt.Columns.Add(new DataColumn("IsActive", typeof(bool)));
            dt.Columns.Add(new DataColumn("IsDeleted", typeof(bool)));
            dt.Columns.Add(new DataColumn("IsShow", typeof(bool)));
            dt.Columns.Add(new DataColumn("ChildIDs", typeof(string)));
            dt.Columns.Add(new DataColumn("Child", typeof(int)));

            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parameters);
            ProductDB pi = new ProductDB();
            while (dr.Read())
            {
                DataRow row = dt.NewRow();
                row[0] = dr.GetInt32(0);
                row[1] = dr.GetDecimal(1);
                row[2] = dr.GetString(2);
                // ProductNum is not taken from the procedure's column 3; it is recounted for each
                // row by ProductDB.GetCatProductNum using the CategoryNo just stored in row[1],
                // which adds one query per category on the page.
                row[3] = pi.GetCatProductNum((decimal)row[1]);
                // A flag is true only when its value's text is exactly "1"; 0, DBNull (whose text
                // is empty) or any other text gives false.
                row[4] = dr.GetValue(4).ToString() == "1" ? true : false;
                row[5] = dr.GetValue(5).ToString() == "1" ? true : false;
                row[6] = dr.GetInt32(6);
                row[7] = dr.GetInt32(7);
                row[8] = dr.GetDecimal(8);
                row[9] = dr.GetValue(9).ToString() == "1" ? true : false;
                row[10] = dr.GetValue(10).ToString() == "1" ? true : false;
                row[11] = dr.GetValue(11).ToString() == "1" ? true : false;
                // ChildIDs is read by name through Utils.Parse with "" as the fallback, unlike the
                // ordinal reads around it.
                row[12] = Utils.Parse<string>(dr["ChildIDs"], "");
                row[13] = dr.GetInt32(13);
                dt.Rows.Add(row);
            }
            dr.Close();
            // listpagetext runs a second time without a reader to obtain the @rows output, whose
            // value is then read from parameters[8] into the ref argument Products.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parameters);
            Products = Convert.ToInt32(parameters[8].Value.ToString());
            return dt;
        }

        /// <summary>
        /// 根据条件获取类别列表206
        /// </summary>
        /// <param name="showAll">是否显示所有类别</param>
        /// <param name="inBar">是否在导航栏上</param>
        /// <param name="inNav">是否在主导航上</param>
        /// <param name="isActive">是否有效</param>
        /// <param name="isShow">是否前台可见</param>
        /// <returns>DataTable类型的结果</returns>
        public DataTable GetSortCategories(int catID, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow, bool isOnlyFirst)
        {
            DataTable dt_all = null;
            string strSQL;
            // The whole Category table, unfiltered and ordered by Sort, is kept in the ASP.NET
            // cache under dtcategories and shared by every request, so this method needs a current
            // HTTP request context. A call that finds the entry absent loads it, and later calls
            // filter that shared copy. Cache.Insert is given no dependency or expiration, and
            // nothing in this file removes the entry, so category changes made through this class
            // appear here only after the cache has dropped it.
            if (HttpContext.Current.Cache["dtcategories"] == null)
            {
                strSQL = "select CategoryID,Name,Depth,Child,CategoryNo,ParentNo,ProductNum,Sort,InNav,InBar,IsActive,IsDeleted,IsShow,Logo from Category ORDER BY Sort";
                dt_all = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
                HttpContext.Current.Cache.Insert("dtcategories", dt_all);
            }
            else
            {
                // Later calls reuse the cached table object itself; this method only reads it
                // through Select and never changes it.
                dt_all = (DataTable)HttpContext.Current.Cache["dtcategories"];
            }

            // The filter starts with AND because it is appended to the ParentNo condition in each
            // DataTable.Select; with inBar and isActive set it becomes " AND IsDeleted = 0  AND
            // InBar = 1 AND IsActive = 1 ".
            string strWhere = " AND IsDeleted = 0 ";
                   strWhere += inBar ? " AND InBar = 1" : "";
            strWhere += inNav ? " AND InNav = 1 " : "";
            strWhere += isActive ? " AND IsActive = 1 " : "";
            strWhere += isShow ? " AND IsShow = 1 " : "";
            // showAll discards every condition, including IsDeleted = 0, so deleted categories are
            // listed as well.
            strWhere = showAll ? "" : strWhere;

            // 顶级分类的分类编号
            string strTopCategoryNo = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select " + Utils.dbo + "f_GetCategoryNo(" + catID + ")").ToString();

            // 创建结果存储表
            DataTable dt = new DataTable();
            // Columns are filled by name in the recursive step, so the order here only sets the
            // column order callers see.
            dt.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dt.Columns.Add(new DataColumn("Name", typeof(string)));
            dt.Columns.Add(new DataColumn("Depth", typeof(int)));
            dt.Columns.Add(new DataColumn("Child", typeof(int)));
            dt.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
            dt.Columns.Add(new DataColumn("ParentNo", typeof(string)));
            dt.Columns.Add(new DataColumn("InNav", typeof(bool)));
            dt.Columns.Add(new DataColumn("IsActive", typeof(bool)));
            dt.Columns.Add(new DataColumn("IsShow", typeof(bool)));
            dt.Columns.Add(new DataColumn("ProductNum", typeof(int)));           
            dt.Columns.Add(new DataColumn("InBar", typeof(bool)));
            dt.Columns.Add(new DataColumn("Sort", typeof(int)));
            dt.Columns.Add(new DataColumn("IsDeleted", typeof(bool))); 
            dt.Columns.Add(new DataColumn("Logo", typeof(string)));
			///递归实现
            BindSubCategoriesToDataTable(strTopCategoryNo, strWhere, dt, dt_all, isOnlyFirst);
            // Rows arrive in dt depth-first: each category is followed directly by its filtered
            // descendants before its next sibling.
            return dt;
        }
		
		/// <summary>
        /// 通过递归的方式获得树型的分类信息 686 
		/// </summary>
		/// <param name = "parentno">分类号</param>
		/// <param name = "strWhere">查询条件</param>
		/// <param name = "dtCategories">结果表</param>
		private void BindSubCategoriesToDataTable(string parentno, string strWhere, DataTable dtCategories, DataTable dtAll, bool isOnlyFirst)
		{
            #region 708
            // The filter becomes, for example, "ParentNo = 5 AND IsDeleted = 0 "; parentno is
            // inserted as raw text, so it must be a numeric literal such as the ToString of a
            // CategoryNo. A category that fails the filter is never recursed into, so its whole
            // subtree is left out even if deeper rows would pass.
            DataRow[] drs = dtAll.Select("ParentNo = " + parentno + strWhere);
            for (int i = 0; i < drs.Length; i++)
            {
                DataRow row = dtCategories.NewRow();
                row["CategoryID"] = drs[i]["CategoryID"];
                row["Name"] = drs[i]["Name"];
                row["Depth"] = drs[i]["Depth"];
                row["Child"] = drs[i]["Child"];
                row["CategoryNo"] = drs[i]["CategoryNo"];
                row["ParentNo"] = drs[i]["ParentNo"];
                row["ProductNum"] = drs[i]["ProductNum"];
                row["Sort"] = drs[i]["Sort"];
                // As in the paged overload, only the text "1" makes a flag true.
                row["InNav"] = drs[i]["InNav"].ToString() == "1" ? true : false;
                row["InBar"] = drs[i]["InBar"].ToString() == "1" ? true : false;
                row["IsActive"] = drs[i]["IsActive"].ToString() == "1" ? true : false;
                row["IsDeleted"] = drs[i]["IsDeleted"].ToString() == "1" ? true : false;
                row["IsShow"] = drs[i]["IsShow"].ToString() == "1" ? true : false;
                row["Logo"] = drs[i]["Logo"];
                dtCategories.Rows.Add(row);

                // Recursion runs only for rows whose Child text is not "0" and only when
                // isOnlyFirst is false; with isOnlyFirst set, the result holds just the direct
                // children of the starting category. The child rows are added right after their
                // parent, which produces the depth-first order.
                if (drs[i]["Child"].ToString() != "0" && isOnlyFirst == false)
                {
                    BindSubCategoriesToDataTable(drs[i]["CategoryNo"].ToString(), strWhere, dtCategories, dtAll, isOnlyFirst);
                }
            }

            #endregion
		}
		
		/// <summary>
        /// 类别树型列表（depth为获取到几层,0无限获取）686 
        /// </summary>
        public DataTable GetSortCategories(int catID, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow, int depth)
        {
            // Each condition ends with AND so that the fixed IsDeleted = 0 clause can follow;
            // isShow alone gives "IsShow = 1 AND ". showAll clears the flags, but unlike the
            // cached overload deleted rows stay excluded here.
            string strWhere = inBar ? "InBar = 1 AND " : "";
                   strWhere += inNav ? "InNav = 1 AND " : "";
            strWhere += isActive ? "IsActive = 1 AND " : "";
            strWhere += isShow ? "IsShow = 1 AND " : "";
            strWhere = showAll ? "" : strWhere;

        	string strSql = "SELECT CategoryID,[Name],Depth,Child,CategoryNo,ParentNo";
		          // The LIKE prefix keeps only the rows whose CategoryNo text starts with the
		          // starting category's number as f_GetCategoryNo returns it, the same prefix rule
		          // the rate and top-category queries use for ancestry; the recursion then links
		          // these rows by ParentNo.
		          strSql +=" FROM Category WHERE "+strWhere+"IsDeleted = 0  AND CategoryNo like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%') ORDER BY Sort";

			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// 顶级分类的分类编号
            string CategoryNo = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select " + Utils.dbo + "f_GetCategoryNo(" + catID + ")").ToString();           
			// 创建结果存储表
			DataTable dtresult = new DataTable();
			// Only six columns are kept in this lighter tree, all filled by name in the recursive
			// step.
			dtresult.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtresult.Columns.Add(new DataColumn("Name", typeof(string)));
			dtresult.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtresult.Columns.Add(new DataColumn("Child", typeof(int)));
			dtresult.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
			dtresult.Columns.Add(new DataColumn("ParentNo", typeof(decimal)));
			

			// Walks down from the top number; the depth limit, not the Child count, decides when
			// to stop.
			BindSubCategoriesToDataTable(CategoryNo, dtresult, dt, depth);
            // Values were copied into new dtresult rows, so emptying the query table afterwards
            // leaves the result intact.
            dt.Clear();
			return dtresult;
		}

		/// <summary>
        /// 通过递归的方式获得树型的分类信息  
		/// </summary>
		/// <param name = "parentno">分类号</param>
		/// <param name = "dtCategories">结果表</param>
        /// <param name = "dt">取合适的数据库所存在的数据表</param>
		private void BindSubCategoriesToDataTable(string parentno, DataTable dtCategories, DataTable dt, int depth)
		{
			// An exception at any level is swallowed and ends the walk, so the caller receives
			// whatever rows were added before it.
			try {
				// There is no Child check, so a leaf still costs one Select, which returns nothing
				// and ends that branch.
				DataRow[] drs = dt.Select("ParentNo = " + parentno);
				for (int i = 0; i < drs.Length; i++)
				{
					DataRow row = dtCategories.NewRow();
					row["CategoryID"] = drs[i]["CategoryID"];
					row["Name"] = drs[i]["Name"];
					row["Depth"] = drs[i]["Depth"];
					row["Child"] = drs[i]["Child"];
					row["CategoryNo"] = drs[i]["CategoryNo"];
					row["ParentNo"] = drs[i]["ParentNo"];
					dtCategories.Rows.Add(row);

					// depth 0 means no limit; otherwise a row's children are added only while its
					// Depth is below depth - 1. With depth = 2, a row at Depth 0 gets its children
					// and a row at Depth 1 does not, so the result stops at Depth 1.
					if (int.Parse(drs[i]["Depth"].ToString()) < depth - 1 || depth == 0)
					{
						BindSubCategoriesToDataTable(drs[i]["CategoryNo"].ToString(), dtCategories,dt,depth);
					}
				}
			} catch {
			
			}
		
		}
		
        /// <summary>
        /// 获取导航栏显示的类别
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetCategoriesInBar()
        {
            // Returns null if opening the reader throws, so callers must test for null; a returned
            // reader is owned by the caller, who must close it.
            SqlDataReader dr = null;
            // Active, non-deleted bar categories are ordered by Depth first, so every shallower
            // entry precedes the deeper ones, and then by Sort within each depth.
            string sql = "SELECT * FROM Category WHERE IsActive = 1 AND IsDeleted = 0 AND InBar = 1 ORDER BY Depth,Sort";
            try
            {
                dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                
            }
            return dr;
        }

		/// <summary>
		/// 获取类别详细信息
		/// </summary>
		/// <param name = "categoryID">分类ID作为条件查询</param>
		/// <returns>结果以CategoryDetails的方式存储</returns>
		public CategoryDetails GetCategoryDetails(int categoryID)
		{
            string strSQL = "SELECT CategoryNo,[Name],ParentNo,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,ParentPath,ChildIDs,Depth,Child,Sort,IsDeleted,TypeID,IsShow,Hit,NewsCatID,ScoreRate FROM Category WHERE CategoryID = " + categoryID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			CategoryDetails ci = new CategoryDetails();

            // With no matching row the method returns a fresh CategoryDetails whose fields keep
            // whatever defaults that type gives them, and CategoryID is not set.
            if (dr.HasRows)
            {
                dr.Read();
                ci.CategoryID = categoryID;
                // Each column goes through Utils.Parse for its target type; the flag columns are
                // parsed as byte and compared with 1, so only a stored 1 counts as set.
                ci.CategoryNo = Utils.Parse<decimal>(dr["CategoryNo"]);
                ci.Name = Utils.Parse<string>(dr["Name"]);
                ci.ParentNo = Utils.Parse<decimal>(dr["ParentNo"]);
                ci.CanAdd = Utils.Parse<byte>(dr["CanAdd"]) == 1;
                ci.ProductNum = Utils.Parse<int>(dr["ProductNum"]);
                ci.ProductPageSize = Utils.Parse<int>(dr["ProductPageSize"]);
                ci.InBar = Utils.Parse<byte>(dr["InBar"]) == 1;
                ci.InNav = Utils.Parse<byte>(dr["InNav"]) == 1;
                ci.PicsAndCSS = Utils.Parse<string>(dr["PicsAndCSS"]);
                ci.Logo = Utils.Parse<string>(dr["Logo"]);
                ci.ProductAd = Utils.Parse<string>(dr["ProductAd"]);
                ci.HeadAd = Utils.Parse<string>(dr["HeadAd"]);
                ci.LastUpdate = Utils.Parse<DateTime>(dr["LastUpdate"]);
                ci.ParentPath = Utils.Parse<string>(dr["ParentPath"]);
                ci.ChildIDs = Utils.Parse<string>(dr["ChildIDs"]);
                ci.Depth = Utils.Parse<int>(dr["Depth"]);
                ci.Child = Utils.Parse<int>(dr["Child"]);
                ci.Sort = Utils.Parse<int>(dr["Sort"]);
                ci.IsDeleted = Utils.Parse<byte>(dr["IsDeleted"]) == 1;
                ci.IsShow = Utils.Parse<byte>(dr["IsShow"]) == 1;
                ci.Hit = Utils.Parse<int>(dr["Hit"]);
                ci.TypeID = Utils.Parse<int>(dr["TypeID"]);
                ci.NewsCatID = Utils.Parse<int>(dr["NewsCatID"]);
                ci.ScoreRate = Utils.Parse<double>(dr["ScoreRate"]);
            }
			// Only the single row for this ID is read before the reader is closed.
			dr.Close();
			return ci;
		}
		
		/// <summary>
        /// 更新类别排序
		/// </summary>
		/// <param name = "catID">类别ID</param>
		/// <param name = "sort">排序值</param>
		/// <returns>结果以受影响的行数表示</returns>
		public int UpdateCatSort(int catID, int sort)
		{
			// Returns the affected row count, which is 0 when no category has this ID.
			string strSQL = "UPDATE Category SET Sort = " + sort + " WHERE CategoryID=" + catID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
		}
		
		/// <summary>
        /// 改变显示在主导航的状态
		/// </summary>
		/// <param name = "catID">类别ID</param>
		/// <param name = "newStatus">状态值</param>
		/// <returns>结果以受影响的行数表示</returns>
		public int ChangeInNavStatus(int catID, bool newStatus)
		{
			// The bool is written as 1 or 0, matching the "1" tests the readers in this file apply
			// to the flag columns.
			string strSQL = "UPDATE Category SET	InNav = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
		}
		
		/// <summary>
        /// 改变显示在导航栏的状态
		/// </summary>
		/// <param name = "catID">类别ID</param>
		/// <param name = "newStatus">状态值</param>
		/// <returns>结果以受影响的行数表示</returns>
		public int ChangeInBarStatus(int catID, bool newStatus)
		{
			// Same pattern as ChangeInNavStatus, applied to the InBar column.
			string strSQL = "UPDATE Category SET	InBar = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
		}

        /// <summary>
        /// 改变是否在前台显示的状态
        /// </summary>
        /// <param name="catID">类别ID</param>
        /// <param name="newStatus">状态值</param>
        /// <returns>结果以受影响的行数表示</returns>
        public int ChangeIsShowStatus(int catID, bool newStatus)
        {
            // Same pattern, applied to IsShow, the front-end visibility flag that GetProductAD
            // requires.
            string strSQL = "UPDATE Category SET IsShow = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
        }

		/// <summary>
        /// 改变是否有效的状态
		/// </summary>
		/// <param name = "catID">类别ID</param>
		/// <param name = "newStatus">状态值</param>
		/// <returns>结果以受影响的行数表示</returns>
		public int ChangeActiveStatus(int catID, bool newStatus)
		{
			// Same pattern, applied to IsActive; GetCategoriesInBar and GetProductAD only return
			// rows with IsActive = 1.
			string strSQL = "UPDATE Category SET	IsActive = " + (newStatus ? "1" : "0") + " WHERE CategoryID = " + catID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
		}

        /// <summary>
        /// 更新类别
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="categoryDetail"></param>
        /// <param name="adminID"></param>
        /// <param name="adminName"></param>
        /// <param name="realName"></param>
        /// <param name="ip"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void UpdateCategory(int parentID, CategoryDetails categoryDetail, int adminID, string adminName, string realName, string ip, ref int errorFlag, ref string errorMsg)
        {
            // The two output parameters sit at indexes 0 and 1 and are read back by index after
            // the call, so any new parameter must go after them; booleans are sent as TinyInt 1 or
            // 0.
            SqlParameter[] parameters = {
                    MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
                    MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                    MeltaRoDB.AddInParam("@categoryID",SqlDbType.Int,4,categoryDetail.CategoryID),
                    MeltaRoDB.AddInParam("@name",SqlDbType.VarChar,100,categoryDetail.Name),
					MeltaRoDB.AddInParam("@typeid",SqlDbType.Int,4,categoryDetail.TypeID),
                    MeltaRoDB.AddInParam("@parentid",SqlDbType.Int,4,parentID),                                        
                    MeltaRoDB.AddInParam("@canadd",SqlDbType.TinyInt,1,categoryDetail.CanAdd ? 1 : 0),
                    MeltaRoDB.AddInParam("@productpagesize",SqlDbType.Int,4,categoryDetail.ProductPageSize),                    
                    MeltaRoDB.AddInParam("@inbar",SqlDbType.TinyInt,1,categoryDetail.InBar ? 1 : 0),
                    MeltaRoDB.AddInParam("@innav",SqlDbType.TinyInt,1,categoryDetail.InNav ? 1 : 0),
                    MeltaRoDB.AddInParam("@isactive",SqlDbType.TinyInt,1,categoryDetail.IsActive ? 1 : 0),
                    MeltaRoDB.AddInParam("@isdeleted",SqlDbType.TinyInt,1,categoryDetail.IsDeleted ? 1 : 0),
                    MeltaRoDB.AddInParam("@isshow",SqlDbType.TinyInt,1,categoryDetail.IsShow ? 1 : 0),                                        
                    MeltaRoDB.AddInParam("@picsandcss",SqlDbType.NText,0,categoryDetail.PicsAndCSS),
                    MeltaRoDB.AddInParam("@logo",SqlDbType.VarChar,510,categoryDetail.Logo),
                    MeltaRoDB.AddInParam("@productad",SqlDbType.NText,0,categoryDetail.ProductAd),
                    MeltaRoDB.AddInParam("@headad",SqlDbType.NText,0,categoryDetail.HeadAd),
                    MeltaRoDB.AddInParam("@brandids",SqlDbType.VarChar,8000,categoryDetail.BrandIDs),
			        MeltaRoDB.AddInParam("@newscatid",SqlDbType.Int,4,categoryDetail.NewsCatID),   
			        MeltaRoDB.AddInParam("@scorerate",SqlDbType.Decimal,18,2,categoryDetail.ScoreRate),   
					MeltaRoDB.AddInParam("@bprate",SqlDbType.Decimal,18,2,categoryDetail.BPRate),   
                    MeltaRoDB.AddInParam("@sort",SqlDbType.Int,4,categoryDetail.Sort),
                    MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID),
                    MeltaRoDB.AddInParam("@adminName",SqlDbType.VarChar,100,adminName),
                    MeltaRoDB.AddInParam("@realname",SqlDbType.VarChar,100,realName),
                    MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,20,ip)
            };
            // This ExecuteNonQuery overload takes no connection string, unlike the instance
            // methods above.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Category_Update", parameters);
            // Utils.Parse is given 1 and 更新失败 as fallbacks, so errorFlag and errorMsg carry the
            // procedure's own values only when it sets its outputs.
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "更新失败");
			// 更新静态页面
			ConfigDB cdb = new ConfigDB();	
			// The allpages.txt cache file is refreshed after every update, whether or not the
			// procedure reported an error.
			cdb.UpdateCacheFile("allpages.txt");
        }

        /// <summary>
        /// 添加类别
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="categoryDetail"></param>
        /// <param name="adminID"></param>
        /// <param name="adminName"></param>
        /// <param name="realName"></param>
        /// <param name="ip"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void AddCategory(int parentID, CategoryDetails categoryDetail, int adminID, string adminName, string realName, string ip, ref int errorFlag, ref string errorMsg)
        {
            // Same parameter layout as UpdateCategory without @categoryID and @sort; the two
            // outputs must stay at indexes 0 and 1 for the reads below.
            SqlParameter[] parameters = {
                    MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
                    MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                    MeltaRoDB.AddInParam("@name",SqlDbType.VarChar,100,categoryDetail.Name),
					MeltaRoDB.AddInParam("@typeid",SqlDbType.Int,4,categoryDetail.TypeID),
                    MeltaRoDB.AddInParam("@parentid",SqlDbType.Int,4,parentID),
                    MeltaRoDB.AddInParam("@canadd",SqlDbType.TinyInt,1,categoryDetail.CanAdd ? 1 : 0),
                    MeltaRoDB.AddInParam("@productpagesize",SqlDbType.Int,4,categoryDetail.ProductPageSize),                   
                    MeltaRoDB.AddInParam("@inbar",SqlDbType.TinyInt,1,categoryDetail.InBar ? 1 : 0),
                    MeltaRoDB.AddInParam("@innav",SqlDbType.TinyInt,1,categoryDetail.InNav ? 1 : 0),
                    MeltaRoDB.AddInParam("@isactive",SqlDbType.TinyInt,1,categoryDetail.IsActive ? 1 : 0),
                    MeltaRoDB.AddInParam("@isdeleted",SqlDbType.TinyInt,1,categoryDetail.IsDeleted ? 1 : 0),
                    MeltaRoDB.AddInParam("@isshow",SqlDbType.TinyInt,1,categoryDetail.IsShow ? 1 : 0),                    
                    MeltaRoDB.AddInParam("@picsandcss",SqlDbType.NText,0,categoryDetail.PicsAndCSS),
                    MeltaRoDB.AddInParam("@logo",SqlDbType.VarChar,510,categoryDetail.Logo),
                    MeltaRoDB.AddInParam("@productad",SqlDbType.NText,0,categoryDetail.ProductAd),
                    MeltaRoDB.AddInParam("@headad",SqlDbType.NText,0,categoryDetail.HeadAd),
                    MeltaRoDB.AddInParam("@brandids",SqlDbType.VarChar,8000,categoryDetail.BrandIDs),
			        MeltaRoDB.AddInParam("@newscatid",SqlDbType.Int,4,categoryDetail.NewsCatID),   
			        MeltaRoDB.AddInParam("@scorerate",SqlDbType.Decimal,18,2,categoryDetail.ScoreRate),      
					MeltaRoDB.AddInParam("@bprate",SqlDbType.Decimal,18,2,categoryDetail.BPRate),        					
                    MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID),
                    MeltaRoDB.AddInParam("@adminName",SqlDbType.VarChar,100,adminName),
                    MeltaRoDB.AddInParam("@realname",SqlDbType.VarChar,100,realName),
                    MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,20,ip)
            };
            // Unlike UpdateCategory, no cache file is refreshed after adding.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Category_Add", parameters);
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "添加失败");
        }

        /// <summary>
        /// 删除类别
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="adminID"></param>
        /// <param name="adminName"></param>
        /// <param name="realName"></param>
        /// <param name="ip"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void DeleteCategory(int categoryID, int adminID, string adminName, string realName, string ip, ref int errorFlag, ref string errorMsg)
        {
            // Outputs first again, at the indexes the two reads after the call use.
            SqlParameter[] parameters = {
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
					MeltaRoDB.AddInParam("@categoryID",SqlDbType.Int,4,categoryID),
					MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID),
					MeltaRoDB.AddInParam("@adminName",SqlDbType.VarChar,100,adminName),
					MeltaRoDB.AddInParam("@realname",SqlDbType.VarChar,100,realName),
					MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,20,ip)
			   };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Category_Delete" , parameters);
			// The fallbacks 1 and 删除失败 fill the ref arguments when Utils.Parse falls back.
			errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "删除失败");
        }

		/// <summary>
        /// 删除类别（调用XpProc_Category_Delete，该函数弃用）
		/// </summary>
		/// <param name = "categoryID">类别ID</param>
		/// <returns>
		/// 结果为受影响的行数
		/// <para>-2:表示对应的分类下有产品，不允许删除</para>
        /// <para>-3:表示对应的分类下有子分类存在，不允许删除</para>
		/// </returns>
		public int DeleteCategory(int categoryID)
		{
			// Returns -3 when the category has children, -2 when it still has products, and
			// otherwise the DELETE's row count; the checks run in that order, so a category with
			// both children and products reports -3.
			int returnValue = 0;
			CategoryDetails ci = GetCategoryDetails(categoryID);
			if (ci.Child <= 0)   // 不存在子分类
			{
				// 检索该分类下是否还有商品
				if (!HaveProduct(categoryID))
				{
					string strSQL = "DELETE FROM Category WHERE CategoryID = " + categoryID;
					returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
                    // Only a delete that removed a row triggers the parent recount, and top-level
                    // categories (ParentNo 1) skip it.
                    if (returnValue > 0)
                    {
                        // 更新父级类别的子类数	
                        if (ci.ParentNo != 1)
                        {
                            // The parent's number is derived from this category's own: CategoryNo
                            // is divided by Utils.MAX_VALUE, 0.5 is added, the "f0" format rounds
                            // to a whole number and 1 is subtracted. A quotient of 12.3 gives
                            // 12.8, rounded to 13, minus 1 = 12; a quotient of 12.9 gives 13.4,
                            // rounded to 13, minus 1 = 12 as well.
                            decimal pp = decimal.Parse((decimal.Divide(ci.CategoryNo, Utils.MAX_VALUE) + 0.5M).ToString("f0")) - 1;
                            // The parent's Child is reset to the number of rows that still name it
                            // as ParentNo, so the count reflects the deletion.
                            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update Category Set Child = (select count(CategoryID) from Category where ParentNo = " + pp + ") Where CategoryNo = " + pp);
                        }                       
                    }
				}				
				else
				{
					returnValue = -2;
				}
			}
			else
			{
				returnValue = -3;
			}
			return returnValue;
		}

	  /// <summary>
	  /// 检索分类下是否还有商品
	  /// </summary>
	  /// <param name = "categoryID">分类ID</param>
	  /// <returns>有：true;没有：false</returns>
	  private bool HaveProduct(int categoryID)
		{
			// Top 1 stops at the first product found; any product in the category makes the scalar
			// non-null and the result true.
			string strSQL = "Select Top 1 ProductID FROM Product WHERE CategoryID = " + categoryID + "ORDER BY ProductID";
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL) == null ? false : true;
		}
		
		/// <summary>
        /// 获得程序化列表的广告
		/// </summary>
		/// <param name = "categoryID">分类</param>
		/// <returns>结果以string类型返回</returns>
		public string GetProductAD(int categoryID)
		{
			string strAD = "";
            string strSQL = "SELECT ProductAd FROM Category WHERE CategoryID = " + categoryID + " AND IsDeleted = 0 AND IsActive = 1 AND IsShow = 1 ORDER BY Sort";
			try
			{
                // When no active, visible, non-deleted row matches, the scalar is null, ToString
                // throws and the catch leaves ""; any database error ends the same way.
                strAD = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL).ToString();
			}
			catch
			{
			}
			return strAD;
		}
		
		/// <summary>
        /// 批量更新分类的分类号
		/// </summary>
		/// <param name = "catID">分类ID</param>
		/// <param name = "ParentID">父级分类</param>
        /// <param name="multiple">子节点的层数</param>
		/// <returns>结果以受影响的行数表示（-1表示出错）</returns>
		public int UpdateCategoryNo(int catID, int ParentID, decimal multiple)
		{
			int count = 0;
			SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@CategoryNo",SqlDbType.Decimal,30),
                    new SqlParameter("@newParentNo",SqlDbType.Decimal,30),
                    new SqlParameter("@mul",SqlDbType.Decimal,30)
            };
			// Both IDs are first resolved to CategoryNo values; an unknown ID becomes 1 through
			// GetCategoryNo's fallback, so an unknown parent maps onto the top-level number.
			parameters[0].Value = GetCategoryNo(catID);
			parameters[1].Value = GetCategoryNo(ParentID);
			parameters[2].Value = multiple;
			try
			{
				// P_Category_Update_CategoryNo receives the old number, the new parent number and
				// multiple; the row count it reports is returned, or -1 if the call throws.
				count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.StoredProcedure, "P_Category_Update_CategoryNo", parameters);
			}
			catch
			{
				count = -1;
			}
			return count;
		}
		
		/// <summary>
        /// 根据类别ID获取相关新闻动态ID
		/// </summary>
		/// <param name = "catID">分类ID</param>
		/// <returns>新闻动态的分类ID</returns>
		public int GetNewsCatID(int catID)
		{
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select NewsCatID from Category where CategoryID = " + catID);
			// 0 when no category has this ID.
			return obj != null ? (int) obj : 0;
		}

		/// <summary>
        /// 获取分类路径
		/// </summary>
		/// <param name = "catID">分类ID</param>
        /// <param name="brandID"></param>
		/// <returns>分类路径</returns>
		public static string GetCategoryPath (int catID, int brandID)
		{
		    // @result is a 500-character output that p_get_category_path fills from the category
		    // and brand IDs, and its text becomes the return value.
		    SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@cid", SqlDbType.Int), 
                                                            new SqlParameter("@brandid",SqlDbType.Int), 
                                                            new SqlParameter("@result",SqlDbType.NVarChar,500) };
            parameters[0].Value = catID;
            parameters[1].Value = brandID;
		    parameters[2].Direction = ParameterDirection.Output;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"p_get_category_path",parameters);
		      
			return parameters[2].Value.ToString();
		}

		/// <summary>
        /// 获得分类积分率
		/// </summary>
		/// <param name = "categoryNo">分类号</param>
		/// <returns>分类积分率</returns>
		public static float GetCategoryScoreRate (string categoryNo)
		{
            // @prefix is the first four characters of the number plus %, so categoryNo must be at
            // least four characters long or Substring throws.
            SqlParameter[] parameters = new SqlParameter[] { MeltaRoDB.AddInParam("@categoryNo", SqlDbType.VarChar, 32, categoryNo),
                                                            MeltaRoDB.AddInParam("@prefix", SqlDbType.VarChar, 32, categoryNo.Substring(0, 4) + "%") };

            // Picks the category's own ScoreRate when it is positive, otherwise the nearest
            // ancestor with a positive rate. Candidates share the four-character prefix, are
            // shorter and appear at the start of categoryNo, and descending order puts the
            // longest, deepest match first. For "10011002" the candidates are its own row and
            // "1001"; if its own rate is 0, the rate of 1001 is returned.
            string strSQL = "SELECT top 1 ScoreRate FROM category where categoryno=@categoryNo and scorerate>0 or( categoryno like @prefix and len(categoryno)<len(@categoryNo) and charIndex(cast(categoryno as varchar(30)),@categoryno)=1 and scorerate>0)  order by categoryno desc";

            // When no row qualifies, the scalar is null and the rate is 0; otherwise the query
            // runs a second time to fetch the value that is parsed.
            return float.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, parameters) != null ? MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, parameters).ToString() : "0");
		}
		
		/// <summary>
        /// 获取分类分成率 V1.1
		/// </summary>
		/// <param name = "categoryNo">分类号</param>
		/// <returns>分类分成率</returns>
		public static float GetCategoryBPRate (string categoryNo)
		{
            SqlParameter[] parameters = new SqlParameter[] { MeltaRoDB.AddInParam("@categoryNo", SqlDbType.VarChar, 32, categoryNo) };

            string strSQL = "SELECT BPRate FROM category where categoryno=@categoryno";

            // A DBNull BPRate is read as 0; as in GetCategoryScoreRate, the query runs again to
            // fetch the value that is parsed.
            return float.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, parameters) != System.DBNull.Value ? MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, parameters).ToString() : "0");
		}

        /// <summary>
        /// 获取分类的附属信息
        /// </summary>
        /// <param name="cid">分类ID</param>
        /// <returns>DataSet类型</returns>
		public static DataSet GetCatRelateInfo(string cid)
		{
            SqlParameter[] parameters = new SqlParameter[] { MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid) };

            // Runs XpProc_CatRelateInfo_Select with the ID passed as text and returns its results
            // in one DataSet.
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CatRelateInfo_Select", parameters);
		}

        /// <summary>
        /// 获取所属顶级分类的分类ID
        /// </summary>
        /// <param name="cid">分类ID</param>
        public static int GetTopCategory(int cid)
        {
            SqlParameter[] parameters = new SqlParameter[] { MeltaRoDB.AddInParam("@cid", SqlDbType.Int, 4, cid) };

            // In SQL Server, SUBSTRING starting at 0 with length 5 yields the first four
            // characters, so the inner query cuts the category's number to its first four digits
            // and the outer query finds the category carrying that number, its top-level ancestor.
            string strSQL = "select categoryid from category where categoryno=(select substring(cast(categoryno as varchar),0,5) from category where categoryid=" + cid + ")";
            try
            {
                // Convert.ToInt32 of a null scalar, when no category has that number, gives 0, and
                // any exception, such as one from a DBNull, also returns 0.
                return Convert.ToInt32(MeltaRoDB.ExecuteScalar(CommandType.Text, strSQL));
            }
            catch
            {
                return 0;
            }
        }
        		

        /// <summary>
		/// 获取父级分类
		/// </summary>
		/// <param name = "parentno">父级分类的分类号</param>
		/// <returns>DataTable类型的结果</returns>
		public static DataTable GetParentCatInfo(decimal parentno)
		{
            SqlParameter[] parameters = new SqlParameter[] { MeltaRoDB.AddInParam("@parentno", SqlDbType.Decimal, 18, parentno) };

            // Returns the ID and name of the category whose CategoryNo equals parentno, or an
            // empty table when none does.
            string strSQL = "select categoryid,name from category where categoryno=@parentno";

            return MeltaRoDB.ExecuteDataTable(CommandType.Text, strSQL, parameters);          
		}

        /// <summary>
        /// 构建 Category 分类
        /// </summary>
        /// <returns>分类的HTML代码</returns>
        public static string BuildCategory(string catID, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow, bool isOnlyFirst)
        {
            StringBuilder result = new StringBuilder();
            // DirTable is a Hashtable of CategoryDetail objects keyed by category ID text, as the
            // lookups by catID and by formatted ChildList entries show.
            Hashtable htCategory = MeltaRo.Utility.CategoryDir.DirTable;
            // The starting category itself is not written; only its children and their subtrees
            // are.
            MeltaRo.Entity.CategoryDetail categroy = (MeltaRo.Entity.CategoryDetail)htCategory[catID];
            int childCount = categroy.ChildList.Count;
            for (int i = 0; i < childCount; i++)
            {
                // ChildList entries are formatted to strings because the keys are strings, and a
                // boxed int would not match a string key.
                MeltaRo.Entity.CategoryDetail detail = (MeltaRo.Entity.CategoryDetail)htCategory[string.Format("{0}", categroy.ChildList[i])];
                RecursivelyCategory(htCategory, detail, showAll, inBar, inNav, isActive,isShow, isOnlyFirst, result);
            }
            return result.ToString();
        }

        /// <summary>
        /// 通过递归的方式获取树型类别
        /// </summary>
        /// <param name="htCategory">分类哈希表</param>
        /// <param name="categoryDetail">分类信息</param>
        /// <param name="showAll">显示所有的分类</param>
        /// <param name="inBar">选取条件：IsInBar = 显示在导航栏上的分类</param>
        /// <param name="inNav">选取条件：IsInNav = 显示在主导航上的分类</param>
        /// <param name="isActive">选取条件：IsActive = 显示唯有效的分类</param>
        /// <param name="isShow">选取条件：IsShow = 显示前台可见的分类</param>
        /// <param name="result">递归追加</param>
        public static void RecursivelyCategory(Hashtable htCategory, MeltaRo.Entity.CategoryDetail categoryDetail, bool showAll, bool inBar, bool inNav, bool isActive,bool isShow, bool isOnlyFirst, StringBuilder result)
        {
            StringBuilder padLeft = new StringBuilder();
            // Unless showAll is set, a node must satisfy every requested flag. The flags are
            // compared with the string "1" through string.Equals, so only a string value of "1"
            // passes. A node that fails is skipped together with its entire subtree, because
            // recursion happens only inside this branch.
            if (showAll || ((!inBar || "1".Equals(categoryDetail.InBar)) && (!inNav || "1".Equals(categoryDetail.InNav)) && (!isActive || "1".Equals(categoryDetail.IsActive)) && (!isShow || "1".Equals(categoryDetail.IsShow))))
            {
                // Two &nbsp are added per Depth level; at Depth 2 the line reads <option
                // value="7">&nbsp&nbsp&nbsp&nbsp├Name</option>.
                for (int level = 0; level < Convert.ToInt32(categoryDetail.Depth); level++)
                {
                    padLeft.Append("&nbsp&nbsp");
                }

                result.Append("<option value=\"" + categoryDetail.CategoryID + "\">" + padLeft + "├" + categoryDetail.Name + "</option>");

                int childCount = categoryDetail.ChildList.Count;               
                // With isOnlyFirst set the children are not walked, so BuildCategory then lists
                // only the direct children of catID.
                if (childCount > 0 && isOnlyFirst == false)
                {                    
                    for (int i = 0; i < childCount; i++)
                    {
                        MeltaRo.Entity.CategoryDetail childDetail = (MeltaRo.Entity.CategoryDetail)htCategory[string.Format("{0}", categoryDetail.ChildList[i])];
                        RecursivelyCategory(htCategory, childDetail, showAll, inBar, inNav, isActive,isShow, isOnlyFirst, result);
                    }
                }
            }
        }
	}
}
