/*
 * Reads and writes the ArticleCategory table through the MeltaRoDB helper, building SQL text with
 * numbers concatenated in and single quotes in string values doubled. Readers are returned open,
 * so callers must close them. Write methods turn any exception into a -1 result instead of
 * throwing. The Sort column sets display order: new rows start with Sort equal to their ID, and
 * ChangeSort moves a category by swapping its Sort value with that of its nearest neighbour among
 * type 4 categories.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class ArticleCategoryDB
	{
		/// <summary>
		/// Every column of every category, ordered by ID; the caller owns and must close the
		/// reader.
		/// </summary>
		public SqlDataReader GetArticleCategorys()
		{
			string sql = "SELECT * FROM ArticleCategory ORDER BY ArticleCategoryID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}

		public ArticleCategoryDetails GetArticleCategoryDetails(int articleCategoryID)
		{
			string sql = "SELECT ArticleCategoryID,CategoryName,CategoryType,Url,NewWindow,Meta,CategoryAD,Number,Sort,Status FROM ArticleCategory WHERE	ArticleCategoryID = " + articleCategoryID;
			SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			ArticleCategoryDetails categoryInfo = new ArticleCategoryDetails();
			// When no row matches, the returned object keeps its defaults: ID 0, null strings and
			// false.
			if (rdr.HasRows)
			{
				rdr.Read();
				categoryInfo.ArticleCategoryID = articleCategoryID;
				categoryInfo.CategoryName = rdr.GetString(1);
				categoryInfo.CategoryType = rdr.GetInt32(2);
				categoryInfo.Url = rdr.GetString(3);
                // NewWindow is true only when the column's text form is exactly "1".
                categoryInfo.NewWindow = rdr.GetValue(4).ToString() == "1" ? true :false;
                categoryInfo.Meta = rdr.GetString(5);
                categoryInfo.CategoryAD = rdr.GetString(6);
                categoryInfo.Number = rdr.GetInt32(7);
				categoryInfo.Sort = rdr.GetInt32(8);
				categoryInfo.Status = rdr.GetInt32(9);
			}
			rdr.Close();
			return categoryInfo;
		}

		public int AddArticleCategory(string categoryName, int categoryType, string url, bool newWindow,string meta, string categoryAD, int number, int status)
		{
			// On an empty table Max returns NULL; ExecuteScalar then gives DBNull, whose ToString
			// is "", so the ID falls back to 1. If the largest ID is 7, the new ID is 8.
			string sql = "SELECT Max(ArticleCategoryID) + 1 FROM ArticleCategory";
			string maxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
			int ID = int.Parse(maxID == "" ? "1" : maxID.ToString());
            // Sort starts equal to the new ID, so the new category sorts after existing rows whose
            // Sort is lower than that ID.
            int sort = ID;
            sql = "INSERT INTO ArticleCategory (ArticleCategoryID,CategoryName,CategoryType,Url,NewWindow,Meta,CategoryAD,[Number],Sort,Status) VALUES ("
				+ ID + ",'" 
				+ categoryName.Replace("'", "''") + "'," 
				+ categoryType + ",'" 
                + url.Replace("'","''") + "'," 
                + (newWindow == true ? "1" : "0") + ",'"
                + meta.Replace("'","''") + "','"
                + categoryAD.Replace("'", "''") + "'," 
                + number + "," + sort + "," 
                + status + ")";

			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				// -1 tells the caller the insert failed; the computed ID is discarded.
				ID = -1;
			}
			return ID;
		}

        public int UpdateArticleCategory(int articleCategoryID, string categoryName, int categoryType, string url, bool newWindow,string meta, string categoryAD, int number, int sort, int status)
		{
			string sql = "UPDATE ArticleCategory SET CategoryName = '" + categoryName.Replace("'", "''") 
				+ "',CategoryType = " + categoryType 
				+ ",Url = '" + url.Replace("'", "''") 
				+ "',NewWindow = " + (newWindow == true ? "1" : "0")
                + ",Meta = '" + meta.Replace("'","''") 
                + "',CategoryAD = '" + categoryAD.Replace("'", "''") 
                + "',[Number] = " + number 
				+ ",Sort = " + sort 
				+ ",Status = " + status 
                + " WHERE ArticleCategoryID = " + articleCategoryID;

			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				// -1 marks a failed statement, unlike 0, which means no row had that ID.
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		public int DeleteArticleCategory(int articleCategoryID)
		{
			string sql = "DELETE FROM ArticleCategory WHERE ArticleCategoryID = " + articleCategoryID;

			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		public SqlDataReader GetArticleCategorysByType(int type)
		{
			// Sorted by Sort so lists come out in display order.
			string sql = "SELECT * FROM ArticleCategory WHERE CategoryType = " + type + " ORDER BY Sort asc";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		public SqlDataReader GetArticleCategorys(int type,int status)
		{
			string sql = "SELECT * FROM ArticleCategory WHERE CategoryType = " + type + " AND Status = " + status + " ORDER BY Sort asc";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}

        /// <summary>
        /// Returns the first table of the result: the IDs of active (Status 1) type 4 categories in
        /// display order.
        /// </summary>
        public DataTable GetHelpCategoryIDs()
        {
            string sql = "SELECT ArticleCategoryID FROM ArticleCategory WHERE CategoryType = 4 AND Status = 1 ORDER BY Sort asc";
            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return ds.Tables[0];
        }

		public DataSet GetArticleCategorysDS(int type,int status)
		{
			DataSet ds = new DataSet();
			string sql = "SELECT * FROM ArticleCategory WHERE CategoryType = " + type + " AND Status = " + status + " ORDER BY Sort asc";
			ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			return ds;
		}

		public int UpdateArticleCategoryNumber(int articleCategoryID, int number)
		{
			// Adds a delta to the stored count, so a negative number lowers it.
			string sql = "UPDATE ArticleCategory SET Number = Number + " + number + " WHERE ArticleCategoryID =" + articleCategoryID;

			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// Returns the first Sort value for a type in the requested direction: the largest for
		/// "desc", otherwise the smallest. No rows, or a value that does not parse, gives 0.
		/// </summary>
		public int GetSort(int type, string sort)
		{
			string sql = "SELECT TOP 1 Sort FROM ArticleCategory where CategoryType=" + type + " ORDER BY Sort " + SortDirection(sort);
			int ID = 0;
			try
			{
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
                ID = int.Parse(obj.ToString());
			}
			catch
			{
				ID = 0;
			}
			return ID;
		}

        /// <summary>
        /// Moves a type 4 category one place: "U" swaps it with the next lower Sort value and "D"
        /// with the next higher.
        /// </summary>
        public void ChangeSort(int categoryID, string type)
        {
            int targetID = 0;
            int targetSort = 0;
            int sort = 0;
            string sql = "SELECT Sort FROM ArticleCategory WHERE ArticleCategoryID=" + categoryID;
            SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            // If the ID is not found, sort stays 0.
            while (rdr.Read())
                sort = rdr.GetInt32(0);
            rdr.Close();

            switch (type)
            {
                case "U":
                    // With sorts 3, 5 and 8 and the category at 5, "U" reads rows 5 then 3, and
                    // "D" reads rows 5 then 8.
                    sql = "SELECT TOP 2 ArticleCategoryID,Sort FROM ArticleCategory WHERE CategoryType = 4 AND Sort <= " + sort + " ORDER BY Sort DESC";
                    break;
                case "D":
                    sql = "SELECT TOP 2 ArticleCategoryID,Sort FROM ArticleCategory WHERE CategoryType = 4 AND Sort >= " + sort + " ORDER BY Sort";
                    break;
                default:
                    break;
            }

            SqlDataReader rdr2 = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            // The first row is normally the category itself, so it is skipped and the second row
            // is taken as the neighbour.
            rdr2.Read();
            if (rdr2.Read())
            {
                targetID = rdr2.GetInt32(0);
                targetSort = rdr2.GetInt32(1);
            }
            rdr2.Close();
            // targetID stays 0 when the category is already first or last, and nothing is updated.
            if (targetID != 0)
            {
                // Each of the two rows takes the other's Sort value.
                UpdateCatSort(categoryID, targetSort);
                UpdateCatSort(targetID, sort);
            }
        }

        private void UpdateCatSort(int catID, int sort)
        {
            string sql = "UPDATE ArticleCategory SET Sort = " + sort + " WHERE ArticleCategoryID=" + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        public void ChangeInNavStatus(int catID,int newStatus)
        {
            // Writes the given status to a single category.
            string sql = "UPDATE ArticleCategory SET Status = " + newStatus + " WHERE ArticleCategoryID = " + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Only "desc", trimmed and in any case, gives descending order; null or any other text
        /// gives "asc", so the caller's text never reaches the ORDER BY clause.
        /// </summary>
        private static string SortDirection(string sort)
        {
            if (sort != null && sort.Trim().Equals("desc", StringComparison.OrdinalIgnoreCase))
                return "desc";
            return "asc";
        }


	}
}
