/*
 * Reads and maintains a tree of news categories in News_Category, where each row holds its
 * ParentID plus derived fields: ParentPath (the ancestor list starting at 0), ChildIDs (itself and
 * all descendants), Depth and RootID. The listing methods walk the tree recursively from ParentID
 * 0 into a DataTable, with each parent placed before its subtree. AddNewsCategory fills the
 * derived fields from the parent when it inserts a row, and the Reset methods rebuild them from
 * ParentID chains after the tree changes. DeleteNewsCategory relies on ChildIDs to remove a whole
 * subtree. Every statement goes through MeltaRoDB as SQL text.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Utility
{	
	public class NewsCategoryDB
	{
		/// <summary>
		/// Returns an open reader over every category row, including inactive ones, ordered by id;
		/// the caller must close it.
		/// </summary>
		public SqlDataReader GetNewsCategorys()
		{
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM News_Category ORDER BY CategoryID", null);
		}
		/// <summary>
		/// Returns an open reader over the active top-level categories (ParentID 0) in Sort order;
		/// the caller must close it.
		/// </summary>
		public SqlDataReader GetTopNewsCategories()
		{
			string sql = "SELECT * FROM News_Category WHERE ParentID = 0 and IsActive=1 ORDER BY Sort";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}
		/// <summary>
		/// Builds a flat table of the whole tree. The column order must match the reader ordinals
		/// that BindSubCategoriesToDataTable writes by index.
		/// </summary>
		public DataTable GetSortCategories(bool showAll)
		{
			DataTable dtCategories = new DataTable();
			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("CategoryName", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("ArticleNum", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));

			BindSubCategoriesToDataTable(0, dtCategories, showAll);

			return dtCategories;
		}
		/// <summary>
		/// Does a depth-first pre-order walk. Each row is added, then its children are queried and
		/// added before the next sibling, so a tree with 1 holding 4, and 2 beside it, comes out as
		/// 1, 4, 2. When showAll is false, an inactive category and its whole subtree are left out,
		/// because its children are never queried.
		/// </summary>
		private void BindSubCategoriesToDataTable(int parentID, DataTable dtCategories, bool showAll)
		{		
			string sql = "SELECT CategoryID,CategoryName,ArticleNum,Depth,Sort,ParentID,IsActive FROM News_Category WHERE ParentID = " + parentID + ((showAll ? "" : " AND IsActive = 1")) + " ORDER BY Sort";
		
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			while(reader.Read())
			{
				DataRow dr = dtCategories.NewRow();
				dr[0] = reader.GetInt32(0);
				dr[1] = reader.GetString(1);
				dr[2] = reader.GetInt32(2);
				dr[3] = reader.GetInt32(3);
				dr[4] = reader.GetInt32(4);
				dr[5] = reader.GetInt32(5);
				// Only a value whose text is exactly "1" becomes true. Any other value, including
				// DBNull, gives false.
				dr[6] = reader.GetValue(6).ToString() == "1" ? true : false;
				dtCategories.Rows.Add(dr);
			
				// Recursion opens a new reader for the child level while this reader is still
				// open. Each level closes its own reader after its loop.
				BindSubCategoriesToDataTable(reader.GetInt32(0), dtCategories, showAll);
			}
			reader.Close();
		}
		/// <summary>
		/// The same flat table as the other overload, but limited by rootID below the top level.
		/// </summary>
		public DataTable GetSortCategories(bool showAll, int rootID)
		{
			DataTable dtCategories = new DataTable();
			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("CategoryName", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("ArticleNum", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));

			BindSubCategoriesToDataTable(0, rootID, dtCategories, showAll);

			return dtCategories;
		}
		private void BindSubCategoriesToDataTable(int parentID, int rootID, DataTable dtCategories, bool showAll)
		{		
			string sql = "";
			// The top level (parentID 0) is not filtered by RootID, so every top-level category is
			// still listed. Only the deeper levels are limited to rows whose RootID equals rootID.
			if(parentID != 0)
			{
				sql = "SELECT CategoryID,CategoryName,ArticleNum,Depth,Sort,ParentID,IsActive FROM News_Category WHERE RootID = " + rootID + " AND ParentID = " + parentID + ((showAll ? "" : " AND IsActive = 1")) + " ORDER BY Sort";
			}
			else
			{
				sql = "SELECT CategoryID,CategoryName,ArticleNum,Depth,Sort,ParentID,IsActive FROM News_Category WHERE ParentID = " + parentID + ((showAll ? "" : " AND IsActive = 1")) + " ORDER BY Sort";
			}
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			while(reader.Read())
			{
				DataRow dr = dtCategories.NewRow();
				dr[0] = reader.GetInt32(0);
				dr[1] = reader.GetString(1);
				dr[2] = reader.GetInt32(2);
				dr[3] = reader.GetInt32(3);
				dr[4] = reader.GetInt32(4);
				dr[5] = reader.GetInt32(5);
				dr[6] = reader.GetValue(6).ToString() == "1" ? true : false;
				dtCategories.Rows.Add(dr);
			
				BindSubCategoriesToDataTable(reader.GetInt32(0), rootID, dtCategories, showAll);
			}
			reader.Close();
		}
		/// <summary>
		/// When no row matches, it returns a NewsCategoryDetails with default field values rather
		/// than null.
		/// </summary>
		public NewsCategoryDetails GetNewsCategoryDetails(int categoryID)
		{
			string sql = "SELECT CategoryID,CategoryName,ParentID,ParentPath,ChildIDs,Depth,RootID,Sort,Child,Readme,IsActive,ArticleNum FROM News_Category WHERE	CategoryID = " + categoryID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			NewsCategoryDetails newsCategoryDetails = new NewsCategoryDetails();
			if(reader.HasRows)
			{
				reader.Read();
				// CategoryID is taken from the argument, not from column 0, which holds the same
				// value.
				newsCategoryDetails.CategoryID = categoryID;
				newsCategoryDetails.CategoryName = reader.GetString(1);
				newsCategoryDetails.ParentID = reader.GetInt32(2);
				newsCategoryDetails.ParentPath = reader.GetString(3);
				newsCategoryDetails.ChildIDs = reader.GetString(4);
				newsCategoryDetails.Depth = reader.GetInt32(5);
				newsCategoryDetails.RootID = reader.GetInt32(6);
				newsCategoryDetails.Sort = reader.GetInt32(7);
				newsCategoryDetails.Child = reader.GetInt32(8);
				newsCategoryDetails.Readme = reader.GetString(9);
				newsCategoryDetails.IsActive = reader.GetValue(10).ToString() == "1" ? true : false;
				newsCategoryDetails.ArticleNum = reader.GetInt32(11);
			}
			reader.Close();
			return newsCategoryDetails;
		}
		/// <summary>
		/// Inserts a new category and returns its id. The id is Max(CategoryID)+1, and an empty
		/// scalar result is treated as 1. For a top-level category, RootID is the new id itself.
		/// Otherwise RootID is the parent's RootID, ParentPath is the parent's path plus the
		/// parent's id, and Depth is the parent's depth plus 1. For example, under parent 3 with
		/// path "0" and depth 0, the new row gets path "0,3" and depth 1.
		/// </summary>
		public int AddNewsCategory(string categoryName, int parentID, bool isActive, string readme)
		{
			string stmp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CategoryID) + 1 FROM News_Category", null).ToString();
			int id = int.Parse(stmp == "" ? "1" : stmp.ToString());
			int rootID = (parentID == 0 ? id : GetRootID(parentID));
			string parentPath = "0";
			int depth = 0;
			if(parentID != 0)
			{
				parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentPath FROM News_Category WHERE CategoryID = " + parentID, null).ToString() + "," + parentID.ToString();
				depth = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Depth FROM News_Category WHERE CategoryID = " + parentID, null).ToString()) + 1;
			}
		
			string sql;
			// The new row starts with ChildIDs equal to its own id, Sort equal to its id, and
			// Child and ArticleNum at 0. Single quotes in text are doubled so they stay inside the
			// SQL string literal.
			sql = "INSERT INTO News_Category (CategoryID,CategoryName,ParentID,ParentPath,ChildIDs,Depth,RootID,Sort,Child,Readme,IsActive,ArticleNum) VALUES (" + id + ",'" + categoryName.Replace("'", "''") + "'," + parentID + ",'" + parentPath.Replace("'", "''") + "','" + id + "'," + depth + "," + rootID + "," + id + ",0,'" + readme.Replace("'", "''") + "'," + ((isActive) ? "1" : "0") + ",0)";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			return id;
		}
		/// <summary>
		/// Returns 0 for id 0 without a query. For any other id, it parses the stored RootID.
		/// </summary>
		public int GetRootID(int categoryID)
		{
			if(categoryID != 0)
			{
				string stmp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT RootID FROM News_Category WHERE  CategoryID = " + categoryID, null).ToString();
				return int.Parse(stmp);
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// This and the following update methods return the affected row count, or -1 when any
		/// exception is raised.
		/// </summary>
		public int UpdateNewsCategory(int categoryID, string categoryName, int sort, bool isActive)
		{
			string sql;
			sql = "UPDATE News_Category SET	CategoryName = '" + categoryName.Replace("'", "''") + "',Sort = " + sort + ",IsActive = " + ((isActive) ? "1" : "0") + " WHERE CategoryID = " + categoryID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		public int UpdateNewsCategory(int categoryID, string categoryName, int sort, bool isActive, string readme)
		{		
			string sql;
			sql = "UPDATE News_Category SET	CategoryName = '" + categoryName.Replace("'", "''") + "',Sort = " + sort + ",IsActive = " + ((isActive) ? "1" : "0") +  ",ReadMe = '" + readme.Replace("'", "''") + "' WHERE CategoryID = " + categoryID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// Changes ParentID without touching ParentPath, Depth, RootID or ChildIDs;
		/// ResetAllNewsCategories is the method that recomputes those from ParentID.
		/// </summary>
		public int UpdateNewsCategoryInfo(int categoryID, string categoryName, int parentID, bool isActive, string readme)
		{		
			string sql;
			sql = "UPDATE News_Category SET	CategoryName = '" + categoryName.Replace("'", "''") + "',ParentID = " + parentID + ",IsActive = " + ((isActive) ? "1" : "0") +  ",ReadMe = '" + readme.Replace("'", "''") + "' WHERE CategoryID = " + categoryID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// The four text fields are sent as parameters, and a null argument is stored as DBNull.
		/// The numeric fields are written into the SQL text.
		/// </summary>
		public int UpdateNewsCategory(int categoryID, string categoryName, int parentID, string parentPath, string childIDs, int depth, int rootID, int sort, int child, string readme, bool isActive, int articleNum)
		{
			string sql;
			sql = "UPDATE News_Category SET	CategoryName = @CategoryName,ParentID = " + parentID + ",ParentPath = @ParentPath,ChildIDs = @ChildIDs,Depth = " + depth + ",RootID = " + rootID + ",Sort = " + sort + ",Child = " + child + ",Readme = @Readme,IsActive = " + ((isActive) ? "1" : "0") + ",ArticleNum = " + articleNum + " WHERE CategoryID = " + categoryID;
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@CategoryName", (object)categoryName ?? DBNull.Value),
				new SqlParameter("@ParentPath", (object)parentPath ?? DBNull.Value),
				new SqlParameter("@ChildIDs", (object)childIDs ?? DBNull.Value),
				new SqlParameter("@Readme", (object)readme ?? DBNull.Value)
			};
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
			}
			catch
			{
				result = -1;
			}
			return result;
		} 
		/// <summary>
		/// Splits the category's ChildIDs, which hold itself and its descendants, and removes each
		/// listed category's news and then its row.
		/// </summary>
		public void DeleteNewsCategory(int categoryID)
		{		
			string[] delParams = GetNewsCategoryDetails(categoryID).ChildIDs.Split(new char[] {','});
			foreach(string ids in delParams)
			{
				NewsDB newsDB = new NewsDB();
				newsDB.DeleteNewsByCategoryID(int.Parse(ids));
				DeleteOneCategory(int.Parse(ids));
			}
		}
		/// <summary>
		/// When a row was deleted, it sets NewsCatID back to 0 in the Category table wherever it
		/// pointed at this id.
		/// </summary>
		public int DeleteOneCategory(int categoryID)
		{
			int aResult = 0;
			try
			{
				aResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM News_Category WHERE CategoryID = " + categoryID, null);
				if(aResult > 0)
				{
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Category set NewsCatID = 0 where NewsCatID = " + categoryID, null);
				}
			}
			catch
			{
				aResult = -1;
			}
			return aResult;
		}
		/// <summary>
		/// Recomputes the derived fields around a moved category. It joins the old ParentPath, the
		/// new ParentPath and the subtree ids. For example, if 7 moved from under 3 to under 5 and
		/// has child 9, the list is "0,3,0,5,7,9". Zeros are skipped, and 3, 5, 7 and 9 each get
		/// their ChildIDs and ParentPath rebuilt.
		/// </summary>
		public void ResetAllNewsCategories(int categoryID)
		{		
			string parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentPath FROM News_Category WHERE CategoryID = " + categoryID, null).ToString();
			// The old path must be read before this call overwrites it, so that the former
			// ancestors' ChildIDs are also rebuilt.
			ResetNewsCategoryParentPath(categoryID);
			parentPath = parentPath + "," + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentPath FROM News_Category WHERE CategoryID = " + categoryID, null).ToString();
			string childIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIds FROM News_Category WHERE CategoryID = " + categoryID, null).ToString();
			string icatID = parentPath + "," + childIDs;
		
			foreach(string catIDStr in icatID.Split(new char[] {','}))
			{
				if(int.Parse(catIDStr.ToString()) != 0)
				{
					// An exception for one id is swallowed so the remaining ids are still
					// processed.
					try
					{
						ResetNewsCategoryChildIDs(int.Parse(catIDStr.ToString()));
						ResetNewsCategoryParentPath(int.Parse(catIDStr.ToString()));
					}
					catch
					{
					}
				}
			}
		}
		/// <summary>
		/// Stores the category's own id followed by all its descendants, depth-first and ordered by
		/// id within each level, for example "3,7,9".
		/// </summary>
		public void ResetNewsCategoryChildIDs(int catID)
		{
			string result = catID.ToString();
			result = ResetChildIDs(catID, result);
		
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE News_Category SET ChildIDs = '" + result + "' WHERE CategoryID = " + catID, null);
		}
		private string ResetChildIDs(int catID, string result)
		{
			SqlDataReader reader = GetSubChildIDs(catID);
			while(reader.Read())
			{
				int thisID = reader.GetInt32(0);
				result = result + "," + thisID.ToString();
				result = ResetChildIDs(thisID, result);
			}
			reader.Close();
			return result;
		}
		private SqlDataReader GetSubChildIDs(int catID)
		{
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CategoryID FROM News_Category WHERE ParentID = "+ catID + " ORDER BY CategoryID", null);
			return reader;
		}
		/// <summary>
		/// Walks up the ParentID chain to rebuild ParentPath, Depth and RootID. For example, with 7
		/// under 3 and 3 at the top level, the loop gives depth 1 and "3,", then "0,3," is trimmed
		/// to "0,3", and RootID becomes 3's stored RootID. For a top-level category, it gets path
		/// "0", depth 0 and its own id as RootID.
		/// </summary>
		public void ResetNewsCategoryParentPath(int catID)
		{
			int parentID = GetParentID(catID);
			int rootID = catID;
			string parentPath = "";
			int depth = 0;
			while(parentID != 0)
			{
				depth++;
				parentPath = parentID.ToString() + "," + parentPath;
				rootID = GetRootID(parentID);
				parentID = GetParentID(parentID);
			}
			parentPath = "0," + parentPath;
			parentPath = parentPath.Remove(parentPath.Length - 1, 1);
		
			string sql;
			sql = "UPDATE News_Category SET ParentPath = '" + parentPath + "',Depth = " + depth + ",RootID = " + rootID + " WHERE CategoryID = " + catID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}
		public int GetParentID(int catID)
		{
			int parentID = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentID FROM News_Category WHERE CategoryID = " + catID, null).ToString());
			return parentID;
		}
		/// <summary>
		/// 重设分类均含新闻数量
		/// </summary>
		private void ResetNewsCategoryNewsNum(int catID)
		{
			int newsNum = GetCategoryNewsNum(catID);
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE News_Category SET ArticleNum = " + newsNum + " WHERE CategoryID = " + catID, null);
		}
		/// <summary>
		/// For id 0, a subquery over all category ids replaces the ChildIDs list, so the count
		/// covers every article whose category exists in the table.
		/// </summary>
		private int GetCategoryNewsNum(int catID)
		{
			string childIDs = "";
			if(catID != 0)
			{
				childIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM News_Category WHERE CategoryID = " + catID, null).ToString();
			}
			else
			{
				childIDs = "SELECT CategoryID FROM News_Category";
			}
			int newsNum = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM News_Article WHERE CategoryID in (" + childIDs + ")",null);
			return newsNum;
		}
	}
}
