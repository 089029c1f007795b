/*
 * Reads and maintains a category tree in SoftDown_Category, where ParentID 0 marks a top-level
 * row. Each row also stores the derived columns ChildIDs, ParentPath, Depth and SoftwareNum.
 * AddSoftCategory and the five-argument UpdateSoftCategory write the tree links and then call
 * ResetAllSoftCategories, which recomputes those columns row by row. The four-argument update and
 * DeleteSoftCategory leave them unchanged. Readers returned by the public Get methods stay open
 * for the caller to close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class SoftCategoryDB
	{
		/// <summary>
		/// 获得顶级分类列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetTopCategories()
		{
			string strSql = "SELECT * FROM SoftDown_Category WHERE ParentID = 0 ORDER BY Sort";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获得所有分类列表
		/// </summary>
		/// <param name="showAll">是否获取所有 false：只获取激活的</param>
		/// <returns></returns>
		public DataTable GetSortCategories(bool showAll)
		{
		    // The seven columns are filled by position in BindSubCategoriesToDataTable, so their
		    // order must match that SELECT list.
		    DataTable dtCategories = new DataTable();

			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(Int32)));
			dtCategories.Columns.Add(new DataColumn("CategoryName", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("SoftwareNum", typeof(Int32)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(Int32)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(Int32)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(Int32)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));
			
			// Starting at parent 0 gives a depth-first listing. With top-level A (Sort 1) and B
			// (Sort 2) and C under A, the rows come out A, C, B.
			BindSubCategoriesToDataTable(0, dtCategories, showAll);
			return dtCategories;
		}

		/// <summary>
		/// 递归绑定
		/// </summary>
		/// <param name="parentID"></param>
		/// <param name="dtCategories"></param>
		/// <param name="showAll"></param>
		private void BindSubCategoriesToDataTable(int parentID, DataTable dtCategories, bool showAll)
		{			
			// When showAll is false an inactive category is not returned, so its descendants are
			// never reached either, even active ones.
			string strSql = "SELECT CategoryID,CategoryName,SoftwareNum,Depth,Sort,ParentID,IsActive FROM SoftDown_Category WHERE ParentID = " + parentID + (showAll ? "" : " AND IsActive = 1") + " ORDER BY Sort";
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			while(dr.Read())
			{
				DataRow drNew = dtCategories.NewRow();
				
				drNew[0] = dr.GetInt32(0);
				drNew[1] = dr.GetString(1);
				drNew[2] = dr.GetInt32(2);
				drNew[3] = dr.GetInt32(3);
				drNew[4] = dr.GetInt32(4);
				drNew[5] = dr.GetInt32(5);
				drNew[6] = (dr.GetValue(6).ToString()=="1");

				// The row is added before recursing so its children land directly after it; the
				// recursion opens another reader while this one is still being read.
				dtCategories.Rows.Add(drNew);
				
				// 绑定子分类
				BindSubCategoriesToDataTable(dr.GetInt32(0), dtCategories, showAll);

				
			}
			dr.Close();
		}

		/// <summary>
		/// 获得所有分类列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetSoftCategories()
		{
			string strSql = "SELECT * FROM SoftDown_Category ORDER BY Sort";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获得下一个子分类列表
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public SqlDataReader GetSoftCategories(int catID)
		{
			string strSql = "SELECT * FROM SoftDown_Category WHERE ParentID = " + catID + " ORDER BY Sort";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}


		/// <summary>
		/// 获得分类详细信息
		/// </summary>
		/// <param name="categoryID"></param>
		/// <returns></returns>
		public SoftCategoryDetails GetSoftCategoryDetails(int categoryID)
		{
			// The tab after WHERE is the only whitespace between it and CategoryID.
			string strSql = "SELECT CategoryID,CategoryName,ParentID,ParentPath,ChildIDs,Depth,RootID,Sort,Child,Readme,IsActive,SoftwareNum FROM SoftDown_Category WHERE"
				+ "\tCategoryID = " + categoryID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			SoftCategoryDetails info = new SoftCategoryDetails();

			
			// With no matching row the object keeps its defaults, so CategoryID stays 0 and the
			// strings stay null.
			if (dr.HasRows)
			{           
				dr.Read();
				info.CategoryID = categoryID;
				info.CategoryName = dr.GetString(1);
				info.ParentID = dr.GetInt32(2);
				info.ParentPath = dr.GetString(3);
				info.ChildIDs = dr.GetString(4);
				info.Depth = dr.GetInt32(5);
				info.RootID = dr.GetInt32(6);
				info.Sort = dr.GetInt32(7);
				info.Child = dr.GetInt32(8);
				info.Readme = dr.GetString(9);
				info.IsActive = (dr.GetValue(10).ToString()=="1");
				info.SoftwareNum = dr.GetInt32(11);
			}           
			dr.Close();
			return info;
		}

		/// <summary>
		/// 增加一个分类
		/// </summary>
		/// <param name="categoryName"></param>
		/// <param name="parentID"></param>
		/// <param name="isActive"></param>
		/// <param name="readme"></param>
		/// <returns></returns>
		public int AddSoftCategory(string categoryName, int parentID, bool isActive, string readme)
		{
			// The new ID is the current maximum plus one, e.g. IDs 1 to 7 give 8. On an empty
			// table the scalar's text is empty and the ID falls back to 1.
			string strSql = "SELECT Max(CategoryID) + 1 FROM SoftDown_Category";
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			int categoryID = int.Parse(temp=="" ? "1" : temp.ToString());
			
			// Sort is set to the new ID, and RootID, Child and SoftwareNum are set to 0. A null
			// readme is stored as an empty string.
			strSql = "INSERT INTO " + "SoftDown_Category (CategoryID,CategoryName,ParentID,RootID,Sort,Child,Readme,IsActive,SoftwareNum) "
								   + "VALUES (" + categoryID + ",'" 
								   + categoryName.Replace("'", "''") + "'," 
								   + parentID + "," + "0," 
								   + categoryID + "," + "0" + ",'" 
								   + (readme ?? "").Replace("'", "''") + "'," 
								   + (isActive ? "1" : "0") + "," + "0)";
			
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			
			// The rebuild fills this row's derived columns and adds the new ID to every ancestor's
			// ChildIDs.
			ResetAllSoftCategories();
			
			return categoryID;
		}


		/// <summary>
		/// Counts software rows in the category's whole subtree. For a nonzero ID the stored
		/// ChildIDs text, such as "3,4,5,9", becomes the IN list, so ChildIDs must already be
		/// current. For 0 a subquery over every category is used.
		/// </summary>
		private int GetCategorySoftwareNum(int catID)
		{
			string strSql ="";
			if (catID!=0)
			{
				strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM SoftDown_Category WHERE CategoryID = " + catID).ToString();
			}
			else
			{		
				strSql ="SELECT CategoryID FROM SoftDown_Category";
			}
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM SoftDown_SoftInfo WHERE CategoryID in (" + strSql +")");

		}


		/// <summary>
		/// 重载所有分类ChildIDs、ParentPath 和 SoftwareNum
		/// </summary>
		public void ResetAllSoftCategories()
		{
			// ChildIDs is rebuilt before the software count because that count reads it back from
			// the table. Each step queries while this reader is still open.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CategoryID FROM SoftDown_Category Order BY ParentID");
			while(dr.Read())
			{
				ResetSoftCategoryChildIDs(dr.GetInt32(0));
				ResetSoftCategoryParentPath(dr.GetInt32(0));
				ResetSoftCategoryProductNum(dr.GetInt32(0));
			}
			dr.Close();
		}	
		/// <summary>
		/// 重载当前分类ParentPath 
		/// </summary>
		/// <param name="catID"></param>
		public void ResetSoftCategoryParentPath(int catID)
		{
			// Walks up the ParentID chain. For 9 under 5 under 3, result grows "5," then "3,5,"
			// with depth 2. The walk stops only at ParentID 0, so every chain must end at a
			// top-level category.
			int parentID = GetParentID(catID);
			string result = "";
			int depth=0;
			while(true) 
			{
				if(parentID == 0) break;
				depth++;
				result = parentID + "," + result;
				parentID = GetParentID(parentID);
				
			}
			// Prepending the root and dropping the trailing comma gives "0,3,5". For a top-level
			// category, "0," becomes "0" with depth 0.
			result = "0," + result;
			result = result.Remove(result.Length-1, 1);
			string sql ="UPDATE SoftDown_Category SET ParentPath = '" + result +"',Depth = "+ depth +" WHERE CategoryID = " + catID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);

		}
		/// <summary>
		/// 得到父分类ID
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public int GetParentID(int catID)
		{
			int parentID = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentID FROM SoftDown_Category WHERE CategoryID = " + catID).ToString());
			return parentID;
		}
	
	
		/// <summary>
		/// 重载当前分类ChildIDs
		/// </summary>
		/// <param name="catID"></param>
		public void ResetSoftCategoryChildIDs(int catID)
		{
			// The list starts with the category itself, so a leaf stores only its own ID.
			string result = catID.ToString();
			result = ResetChildIDs(catID, result);
			
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE SoftDown_Category SET ChildIDs = '" + result + "' WHERE CategoryID = " + catID);
		}

		/// <summary>
		/// Appends descendants depth-first, with children in CategoryID order. For 3 with children
		/// 4 and 5, and 9 under 5, "3" grows to "3,4,5,9".
		/// </summary>
		private string ResetChildIDs(int catID, string result)
		{
			SqlDataReader dr = GetSubChildIDs(catID);
			while(dr.Read())
			{
				int currentID = dr.GetInt32(0);
				result = result + "," + currentID;
				result = ResetChildIDs(currentID, result);
			}
			dr.Close();
			return result;
		}

		/// <summary>
		/// 返回此分类树下级所有分类列表
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		private SqlDataReader GetSubChildIDs(int catID)
		{
			string strSql = "SELECT CategoryID FROM SoftDown_Category WHERE ParentID = " + catID + " ORDER BY CategoryID";

			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dr;
		}


		/// <summary>
		/// 重载当前分类商品数
		/// </summary>
		/// <param name="catID"></param>
		private void ResetSoftCategoryProductNum(int catID)
		{
			
			int softwareNum = GetCategorySoftwareNum(catID);
			
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE SoftDown_Category SET SoftwareNum = " + softwareNum + " WHERE CategoryID = " + catID);
		}

		/// <summary>
		/// 更新分类 父类改变则重载所有分类ChildIDs、ParentPath
		/// </summary>
		/// <param name="categoryID"></param>
		/// <param name="categoryName"></param>
		/// <param name="parentID"></param>
		/// <param name="isActive"></param>
		/// <param name="readme"></param>
		/// <returns></returns>
		public int UpdateSoftCategory(int categoryID, string categoryName, int parentID, bool isActive, string readme)
		{
			// categoryName and readme must not be null, since Replace runs on each outside the try
			// block and no null fallback is applied.
			string strSql =   "UPDATE SoftDown_Category SET"
						+ "\tCategoryName = '" + categoryName.Replace("'", "''")
						+ "',ParentID = " + parentID
						+ ",Readme = '" + readme.Replace("'", "''")
						+ "',IsActive = " + (isActive ? "1" : "0")
						+ " WHERE CategoryID = " + categoryID;

			int returnFlag = 0;
			try
			{
				returnFlag = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// A failed update returns -1, yet the full rebuild below still runs.
				returnFlag = -1;
			}

			// A changed ParentID moves a whole subtree, so every category's derived columns are
			// recomputed.
			ResetAllSoftCategories();
			return returnFlag;
		}

		/// <summary>
		/// 更新分类名称, 排序,是否激活
		/// </summary>
		/// <param name="categoryID"></param>
		/// <param name="categoryName"></param>
		/// <param name="sort"></param>
		/// <param name="isActive"></param>
		/// <returns></returns>
		public int UpdateSoftCategory(int categoryID, string categoryName, int sort, bool isActive)
		{
			// Name, Sort and IsActive feed none of the derived columns, so no rebuild follows. A
			// database error is not caught here and reaches the caller.
			string strSql =   "UPDATE SoftDown_Category SET"
						+ "\tCategoryName = '" + categoryName.Replace("'", "''")
						+ "',Sort = " + sort
						+ ",IsActive = " + (isActive ? "1" : "0")
						+ " WHERE CategoryID = " + categoryID;

			int returnFlag = 0;
			returnFlag = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			

			return returnFlag;
		}


		/// <summary>
		/// 删除分类
		/// </summary>
		/// <param name="categoryID"></param>
		/// <returns>-1:商品列表中有此商品，删除失败</returns>
		public int DeleteSoftCategory(int categoryID)
		{
			int returnFlag = 0;
			try
			{
				// A category that is still a parent is not deleted (0); a delete refused by the
				// database becomes -1; derived columns of other categories are not rebuilt.
				returnFlag = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM SoftDown_Category WHERE CategoryID = @categoryID AND NOT EXISTS (SELECT CategoryID FROM SoftDown_Category WHERE ParentID = @categoryID)", new SqlParameter("@categoryID", categoryID));
			}
			catch
			{
				returnFlag = -1;
			}

			return returnFlag;
		}
		
	}
}
