/*
 * Reads and maintains a tree of news categories in the News_Category table, where each row keeps
 * its ParentID plus stored copies of its ancestry (ParentPath, Depth, RootID) and of its subtree
 * (ChildIDs). The read methods either return an open SqlDataReader or build a DataTable by walking
 * the tree depth-first from ParentID 0. AddNewsCategory works out the new row's ancestry from its
 * parent, while the update methods write columns exactly as given. The Reset methods rebuild
 * ParentPath, Depth, RootID and ChildIDs by following ParentID links, and DeleteNewsCategory
 * relies on ChildIDs to remove a category, its subtree and their news. SQL text is built as
 * strings and run through MeltaRoDB with its connection string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class NewsCategoryDB
	{
      /// <summary>
      /// Returns the reader still open, with every column of every category ordered by ID; the
      /// caller must read and close it, as the methods below do with dr.Close().
      /// </summary>
      public SqlDataReader GetNewsCategorys()
		{
         string strSql = "SELECT * FROM News_Category ORDER BY CategoryID";

         SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

         return dr;
      }
      /// <summary>
      /// Top-level categories are those with ParentID 0; only active ones are returned, in Sort
      /// order, and the reader is left open for the caller to close.
      /// </summary>
      public SqlDataReader GetTopNewsCategories()
		{
         string strSql = "SELECT * FROM News_Category WHERE ParentID = 0 and IsActive=1 ORDER BY Sort";

         SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
         return dr;
      }
      public DataTable GetSortCategories(bool showAll)
		{
         // Column order must match the SELECT in BindSubCategoriesToDataTable, which fills rows by
         // index, not by name.
         DataTable dtCategories = new DataTable();
         dtCategories.Columns.Add(new DataColumn("CategoryID",typeof(int)));
         dtCategories.Columns.Add(new DataColumn("CategoryName", typeof(string)));
         dtCategories.Columns.Add(new DataColumn("ArticleNum", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));

         // Starting at ParentID 0 yields the whole tree in pre-order, each category followed
         // directly by its subtree and siblings in Sort order. Example: top-level A (Sort 1) with
         // children A1 and A2, and top-level B (Sort 2), give rows A, A1, A2, B.
         BindSubCategoriesToDataTable(0, dtCategories, showAll);

         return dtCategories;
      }
      private void BindSubCategoriesToDataTable(int parentID, DataTable dtCategories, bool showAll)
		{
         // With showAll false an inactive category is skipped together with its whole subtree,
         // because recursion only starts from rows that were returned.
         string strSql = "SELECT CategoryID,CategoryName,ArticleNum,Depth,Sort,ParentID,IsActive FROM News_Category WHERE ParentID = " + parentID.ToString() + (showAll?"":" AND IsActive = 1") + " ORDER BY Sort";

         SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
         DataRow row = dtCategories.NewRow();
         while (dr.Read())
			{
            row[0] = dr.GetInt32(0);
            row[1] = dr.GetString(1);
            row[2] = dr.GetInt32(2);
            row[3] = dr.GetInt32(3);
            row[4] = dr.GetInt32(4);
            row[5] = dr.GetInt32(5);
            // Only a value whose text is exactly "1" becomes true; any other value, including
            // NULL, becomes false.
            row[6] = (dr.GetValue(6).ToString() == "1")?true:false;//说明：防止"将类型“decimal”转换为类型“bool”thrown
            dtCategories.Rows.Add(row);
            // Recursing before the next Read places the children right after their parent row.
            BindSubCategoriesToDataTable(dr.GetInt32(0), dtCategories, showAll);
            // A fresh DataRow is needed for each category because a row already added to the table
            // cannot be added again; the last one created stays detached and is dropped.
            row = dtCategories.NewRow();
			}
         dr.Close();
      }
      public DataTable GetSortCategories(bool showAll,int rootID)
		{
         DataTable dtCategories = new DataTable();
         dtCategories.Columns.Add(new DataColumn("CategoryID",typeof(int)));
         dtCategories.Columns.Add(new DataColumn("CategoryName", typeof(string)));
         dtCategories.Columns.Add(new DataColumn("ArticleNum", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
         dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));

         // Passing 0 as parentID makes the first level list every top-level category; rootID only
         // narrows the levels below it.
         BindSubCategoriesToDataTable(0, rootID, dtCategories, showAll);

         return dtCategories;
      }
      private void BindSubCategoriesToDataTable(int parentID,int rootID, DataTable dtCategories, bool showAll)
		{
         string strSql;
         // Below the top level only children whose RootID equals rootID are read, so only that
         // root's subtree is expanded. Example: with rootID 4, top-level 4 and 6 are both listed,
         // but only 4's descendants follow, since 6's children carry RootID 6.
         if (parentID != 0)
			{
            strSql = "SELECT CategoryID,CategoryName,ArticleNum,Depth,Sort,ParentID,IsActive FROM News_Category WHERE RootID = " + rootID.ToString() + " AND ParentID = " + parentID.ToString() + (showAll?"":" AND IsActive = 1") + " ORDER BY Sort";
			}
			else
			{
            strSql = "SELECT CategoryID,CategoryName,ArticleNum,Depth,Sort,ParentID,IsActive FROM News_Category WHERE ParentID = " + parentID.ToString()+ (showAll?"":" AND IsActive = 1") + " ORDER BY Sort";
			}

         SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
         DataRow row = dtCategories.NewRow();
         while (dr.Read())
			{
            row[0] = dr.GetInt32(0);
            row[1] = dr.GetString(1);
            row[2] = dr.GetInt32(2);
            row[3] = dr.GetInt32(3);
            row[4] = dr.GetInt32(4);
            row[5] = dr.GetInt32(5);
            row[6] = (dr.GetValue(6).ToString() == "1")?true:false;
            dtCategories.Rows.Add(row);
            BindSubCategoriesToDataTable(dr.GetInt32(0), rootID, dtCategories, showAll);
            row = dtCategories.NewRow();
			}
         dr.Close();
      }
       public NewsCategoryDetails GetNewsCategoryDetails(int categoryID)
		{
         // The tab before CategoryID is only whitespace in the SQL text.
         string strSql = "SELECT CategoryID,CategoryName,ParentID,ParentPath,ChildIDs,Depth,RootID,Sort,Child,Readme," +
         "IsActive,ArticleNum FROM News_Category WHERE" +
						"\tCategoryID = " + categoryID;

         SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			NewsCategoryDetails categoryDetails = new NewsCategoryDetails();
			// When no row matches, the returned object is freshly constructed and this method sets
			// none of its fields.
			if (dr.HasRows)
			{
            dr.Read();
				// CategoryID is taken from the argument, not from column 0.
				categoryDetails.CategoryID = categoryID;
				// GetString and GetInt32 throw on NULL, so every column read here must hold a
				// value.
				categoryDetails.CategoryName = dr.GetString(1);
				categoryDetails.ParentID = dr.GetInt32(2);
				categoryDetails.ParentPath = dr.GetString(3);
				categoryDetails.ChildIDs = dr.GetString(4);
				categoryDetails.Depth = dr.GetInt32(5);
				categoryDetails.RootID = dr.GetInt32(6);
				categoryDetails.Sort = dr.GetInt32(7);
				categoryDetails.Child = dr.GetInt32(8);
				categoryDetails.Readme = dr.GetString(9);
				categoryDetails.IsActive = (dr.GetValue(10).ToString() == "1")?true:false;//说明：防止"将类型“decimal”转换为类型“bool”thrown
				categoryDetails.ArticleNum = dr.GetInt32(11);
			}
			dr.Close();
			return categoryDetails;
		}

		public int AddNewsCategory(string categoryName, int parentID, bool isActive, string readme)
		{
         //Get New ID
         string strSql = "SELECT Max(CategoryID) + 1 FROM News_Category";
         string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString();
         // If the scalar's text is empty, as with a NULL Max over an empty table, the new ID is 1;
         // otherwise a max of 12 gives 13.
         int newID = Int32.Parse(result == ""?"1":result.ToString());

			int rootID;
			// A top-level category is its own root; a child takes its parent's stored RootID.
			if (parentID == 0)
			{
				rootID = newID;
			}
			else
			{
            rootID = GetRootID(parentID);
			}

			//Insert a new record to database table
			//处理ParentPath
			string strParentPath = "0";
         int depth = 0;
			// A child's ParentPath is the parent's path plus the parent's ID, and its Depth is one
			// more. Example: parent 5 with ParentPath "0,2" and Depth 1 gives "0,2,5" and Depth 2;
			// top-level categories keep "0" and Depth 0.
			if (parentID != 0)
			{
               strParentPath = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT ParentPath FROM News_Category WHERE CategoryID = " +
					parentID.ToString())).ToString() + "," + parentID.ToString();
              //Update the depth of the news category
              depth = Int32.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT Depth FROM News_Category WHERE CategoryID = " +
                    parentID.ToString())).ToString()) + 1;
			}

			string strInsert;
         // The new row starts with ChildIDs and Sort equal to its own ID, and Child and ArticleNum
         // set to 0. Ancestors' ChildIDs are not updated here; ResetNewsCategoryChildIDs or
         // ResetAllNewsCategories rebuilds them. Single quotes are doubled so the text stays
         // inside its SQL literal.
         strInsert = "INSERT INTO News_Category (CategoryID,CategoryName,ParentID,ParentPath,ChildIDs,Depth,RootID,Sort,Child,Readme,IsActive,ArticleNum) VALUES (" +
             newID + ",'" +
            categoryName.Replace("'","''") + "'," +
            parentID + ",'" +
            strParentPath.Replace("'","''") + "','" +
            newID + "'," +
            depth + "," +
            rootID + "," +
            newID + ",0,'" +
            readme.Replace("'","''") + "'," +
            (isActive ? "1" : "0") + ",0)";

         MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strInsert);
			return newID;
		}

		public int GetRootID(int categoryID)
		{
			// ID 0 is the virtual root above the top-level categories and returns 0 without a
			// query.
			if (categoryID != 0)
			{
            string strRootID = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT RootID FROM News_Category WHERE " +
               " CategoryID = " + categoryID.ToString())).ToString();
				return Int32.Parse(strRootID);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Changes only name, Sort and IsActive; returns what ExecuteNonQuery returns, or -1 if it
		/// throws.
		/// </summary>
		public int UpdateNewsCategory(int categoryID, string categoryName, int sort, bool isActive)
		{
         string strSql = "UPDATE News_Category SET\tCategoryName = '"+
            categoryName.Replace("'","''") + "',Sort = " +sort  + ",IsActive = "+
            (isActive?"1":"0") + " WHERE CategoryID = " + categoryID;
			int result = 0;
			try
			{
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
      }
      /// <summary>
      /// Same as the overload above, but also writes ReadMe.
      /// </summary>
      public int UpdateNewsCategory(int categoryID, string categoryName, int sort, bool isActive, string readme)
      {
         string strSql = "UPDATE News_Category SET\tCategoryName = '" +
            categoryName.Replace("'", "''") + "',Sort = " + sort + ",IsActive = " +
             (isActive ? "1" : "0") + ",ReadMe = '" +
             readme.Replace("'", "''") + "' WHERE CategoryID = " + categoryID;
         int result = 0;
         try
         {
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
         }
         catch
         {
            result = -1;
         }
         return result;
		}

		/// <summary>
		/// Only ParentID changes here; ParentPath, Depth, RootID and every affected ChildIDs keep
		/// their old values until ResetAllNewsCategories runs for this category.
		/// </summary>
		public int UpdateNewsCategoryInfo(int categoryID, string categoryName, int parentID, bool isActive, string readme)
		{
         string strSql = "UPDATE News_Category SET\tCategoryName = '" +
            categoryName.Replace("'","''") + "',ParentID = " + parentID.ToString() + ",IsActive = " +
            (isActive?"1":"0") + ",ReadMe = '" +
            readme.Replace("'","''") + "' WHERE CategoryID = " + categoryID;
			int result = 0;
			try
			{
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// Writes every column exactly as passed, so the caller must supply ParentPath, ChildIDs,
		/// Depth and RootID that agree with the tree; returns -1 if the statement throws.
		/// </summary>
		public int UpdateNewsCategory(int categoryID,
        string categoryName,
        int parentID,
        string parentPath,
        string childIDs,
        int depth,
        int rootID,
        int sort,
        int child,
        string readme,
        bool  isActive,
        int articleNum)
		{
         string strSql = "UPDATE News_Category SET\tCategoryName = '" + categoryName.Replace("'", "''") +
            "',ParentID = " + parentID.ToString() +
            ",ParentPath = '" + parentPath.Replace("'", "''") +
            "',ChildIDs = '" + childIDs.Replace("'", "''") +
            "',Depth = " + depth.ToString() +
            ",RootID = " + rootID.ToString() +
            ",Sort = " + sort.ToString() +
            ",Child = " + child.ToString() +
            ",Readme = '" + readme.Replace("'", "''") + "'" +
            ",IsActive = " + (isActive ? "1" : "0") +
            ",ArticleNum = " + articleNum.ToString()+
            " WHERE CategoryID = " + categoryID;
			int result = 0;
			try
			{
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// ChildIDs lists the category itself followed by its descendants, so each of them loses
		/// its news first and then its row.
		/// </summary>
		public void DeleteNewsCategory(int categoryID)
		{
			//Get All the sub categories
			string [] strChildIDs = (this.GetNewsCategoryDetails(categoryID).ChildIDs).Split(',');
			for (int i = 0; i < strChildIDs.Length; i ++)
			{
				//Delete the Info in this category first
            NewsDB newsDB = new NewsDB();
            newsDB.DeleteNewsByCategoryID(Int32.Parse(strChildIDs[i]));
            //Then delete the category from database
            DeleteOneCategory(Int32.Parse(strChildIDs[i]));
			}
		}

		/// <summary>
		/// Removes just this row and leaves its news, its children and other rows' ChildIDs
		/// untouched; -1 means an exception was thrown.
		/// </summary>
		public int DeleteOneCategory(int categoryID)
		{
			int status = 0;
			try
			{
            status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM News_Category WHERE CategoryID = " + categoryID);
			}
			catch
			{
				status = -1;
			}
			return status;
      }

      /// <summary>
      /// Rebuilds the tree data around a category whose ParentID has already been changed in the
      /// table, for example by UpdateNewsCategoryInfo.
      /// </summary>
      public  void ResetAllNewsCategories(int categoryID) 
      {  
      // The ParentPath is read before it is recomputed so that the former ancestors can be
      // refreshed as well.
      string strParentPath=(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentPath FROM News_Category WHERE CategoryID = " + categoryID)).ToString();
      ResetNewsCategoryParentPath(categoryID);
      // Reading it again after the recompute adds the new ancestors.
      strParentPath = strParentPath + "," + (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentPath FROM News_Category WHERE CategoryID = " + categoryID)).ToString();
      string strChildIds =(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIds FROM News_Category WHERE CategoryID = " + categoryID)).ToString();
      // Example: category 7 moved from under 3 (old path "0,3") to under 5 (new path "0,5") with
      // ChildIDs "7,8" gives "0,3,0,5,7,8". So 3 drops 7 and 8 from its ChildIDs, 5 gains them,
      // and 7 and 8 get new paths and depths.
      string strParentPathArray=strParentPath+","+strChildIds;
       string[] ParentID=strParentPathArray.Split(',');
       for (int i=0;i<ParentID.Length;i++)
       {
           // The 0 entries stand for the virtual root and are skipped; an ID listed twice is
           // simply rebuilt twice.
           if (Int32.Parse(ParentID[i].ToString()) != 0)
           {
               // A failure for one ID is swallowed so the remaining IDs are still processed.
               try
               {
                   ResetNewsCategoryChildIDs(Int32.Parse(ParentID[i].ToString()));
                   ResetNewsCategoryParentPath(Int32.Parse(ParentID[i].ToString()));
               }
               catch
               {
               }
           }
       }         
     }

		//Childs
		public void ResetNewsCategoryChildIDs(int catID)
		{
			// The list starts with the category itself, then ResetChildIDs appends descendants
			// depth-first, with children in CategoryID order. Example: 2 with children 3 and 4,
			// where 3 has child 9, gives "2,3,9,4".
			string result = catID.ToString();
			result = ResetChildIDs(catID, result);
         MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE News_Category SET ChildIDs = '" +
            result + "' WHERE CategoryID = " + catID);
		}

		private string ResetChildIDs(int catID,string result) 
		{ 
         SqlDataReader dr = GetSubChildIDs(catID);
			int newCatID;
			while (dr.Read())
			{
            newCatID = dr.GetInt32(0);
            result = result + "," + newCatID.ToString();
            // Recursing right after appending a child keeps that child's subtree directly behind
            // it.
            result = ResetChildIDs(newCatID, result);
			}
         dr.Close();
			return result;
		}

		private System.Data.SqlClient.SqlDataReader GetSubChildIDs(int catID)
		{
         // Get the ChildID of the sub category
         System.Data.SqlClient.SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CategoryID FROM News_Category WHERE ParentID = " + catID + " ORDER BY CategoryID");
			return dr;
		}

		//Parent Path
		public void ResetNewsCategoryParentPath(int catID) 
		{ 
      // Walks up the ParentID links to the top and prepends each ancestor; RootID ends as the
      // topmost ancestor's stored RootID, or catID itself when the category has no parent.
      int parentID=GetParentID(catID);
            int rootID=catID;//Root ID
      string result ="";
                int depth = 0;
                while (parentID != 0)
                {
                    depth++;
                    result = parentID.ToString() + "," + result;
                    rootID = GetRootID(parentID);
                    parentID = GetParentID(parentID);
                }
                // Example: 9 under 3 under 2 builds "2,3," in two steps, becomes "0,2,3," and
                // loses the trailing comma, giving "0,2,3" with Depth 2; for a top-level category
                // "0," becomes "0" with Depth 0.
                result = "0," + result;
                result = result.Remove(result.Length - 1, 1);
                //Update the depth of the news category
                // Update the selected table
         MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE News_Category SET ParentPath = '" + result + 
                     "',Depth = " + depth + ",RootID = " + rootID + " WHERE CategoryID = " + catID);  
          }

		public int GetParentID(int catID)
		{
      // Parses the stored ParentID; 0 means a top-level category.
      int result=Int32.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentID FROM News_Category WHERE CategoryID = " 
                    + catID)).ToString());
      return result;
		}

		private void ResetNewsCategoryNewsNum(int catID)
		{
			// ArticleNum becomes the count of articles in this category and in every category
			// listed in its ChildIDs.
			int result = GetCategoryNewsNum(catID);
			// Update the selected table
         MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE News_Category SET ArticleNum = " +
            result + " WHERE CategoryID = " + catID); 
		}

		private int GetCategoryNewsNum(int catID)
		{
			string categoryIDs = "";
			// For a real category its ChildIDs string becomes the IN list, so "2,3,9" gives IN
			// (2,3,9); for 0 a subquery over every category ID is used, which counts articles in
			// any existing category.
			if (catID != 0)
            categoryIDs = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM News_Category WHERE CategoryID = " + catID)).ToString();
			else
				categoryIDs = "SELECT CategoryID FROM News_Category";
         // COUNT(*) yields a SQL int, so the boxed value unboxes directly to int.
         int result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT COUNT(*) FROM News_Article WHERE CategoryID in (" + categoryIDs + ")");
			return result;
		}
	}
}
