/*
 * Reads and writes the Article table, often joined to ArticleCategory on ArticleCategoryID. Search
 * methods pass the title keyword as the @Key parameter with % around it, choose the sort direction
 * only from "asc" or "desc", and concatenate the other values into the SQL text. Add, Update and
 * Delete each call ConfigDB.UpdateCacheFile("allpages.txt") after writing. Other helpers find
 * neighbouring or boundary article IDs for navigation, and ResetAllCategory recounts the articles
 * in each category into the category's Number column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;


namespace MeltaRo.Utility
{
    public class ArticleDB
    {

        public SqlDataReader GetArticles()
        {
            string sql = "SELECT * FROM Article ORDER BY ArticleID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        public ArticleDetails GetArticleDetails(int articleID)
        {
            string sql = "SELECT ArticleID,Title,Content,ArticleCategoryID,AddTime FROM Article WHERE	ArticleID = " + articleID;
            SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            ArticleDetails articleInfo = new ArticleDetails();
            // When no row matches, the result keeps its defaults: ID 0, null strings and the
            // default DateTime.
            if (rdr.HasRows)
            {
                rdr.Read();
                articleInfo.ArticleID = articleID;
                articleInfo.Title = rdr.GetString(1);
                articleInfo.Content = rdr.GetString(2);
                articleInfo.ArticleCategoryID = rdr.GetInt32(3);
                articleInfo.AddTime = rdr.GetDateTime(4);
            }
            rdr.Close();
            return articleInfo;
        }

        public int AddArticle(string title, string content, int articleCategoryID, DateTime addTime)
        {
            // As with categories, an empty table yields DBNull, which gives "" and then ID 1;
            // otherwise the ID is the largest ID plus 1.
            string sql = "SELECT Max(ArticleID) + 1 FROM Article";
            string maxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
            int ID = int.Parse(maxID == "" ? "1" : maxID.ToString());

            sql = "INSERT INTO Article (ArticleID,Title,Content,ArticleCategoryID,AddTime) VALUES ("
                + ID + ",'"
                + title.Replace("'", "''") + "','"
                + content.Replace("'", "''") + "',"
                + articleCategoryID + ",'"
                + addTime.ToString("s") + "')";
            // This insert is not inside a try block, so a failure throws to the caller before the
            // cache file is refreshed.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            ConfigDB db = new ConfigDB();
            db.UpdateCacheFile("allpages.txt");
            return ID;
        }

        public int UpdateArticle(int articleID, string title, string content, int articleCategoryID, DateTime addTime)
        {
            string sql = "UPDATE Article SET	Title = '" + title.Replace("'", "''")
                + "',Content = '" + content.Replace("'", "''")
                + "',ArticleCategoryID = " + articleCategoryID
                + ",AddTime = '" + addTime.ToString("s")
                + "' WHERE ArticleID = " + articleID;

            int rowsAffected = 0;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                rowsAffected = -1;
            }

            // The cache refresh also runs when the update failed and returned -1.
            ConfigDB db = new ConfigDB();
            db.UpdateCacheFile("allpages.txt");
            return rowsAffected;
        }

        public int DeleteArticle(int articleID)
        {
            string sql = "DELETE FROM Article WHERE ArticleID = " + articleID;
            int rowsAffected = 0;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                rowsAffected = -1;
            }
            // The cache is refreshed whether or not a row was deleted.
            ConfigDB db = new ConfigDB();
            db.UpdateCacheFile("allpages.txt");
            return rowsAffected;
        }

        public SqlDataReader GetArticles(string key, int categoryID, int type, string sort)
        {
            string sql = "";
            // A categoryID of 0 searches every category of the given type; otherwise the category
            // alone filters and type is not used.
            if (categoryID == 0)
            {
                sql = "SELECT * FROM Article,ArticleCategory where CategoryType =" + type + " and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }
            else
            {
                sql = "SELECT * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, KeyParameters(key));
        }

        public SqlDataReader GetArticles(string key, int categoryID, int type, string sort, int topNum)
        {
            string sql = "";
            string topstr = "";
            // A topNum of 0 leaves out the TOP clause, so all matches are returned.
            if (topNum != 0)
            {
                topstr = "TOP " + topNum;
            }
            if (categoryID == 0)
            {
                // Article.Sort ascending comes first, and ArticleID in the requested direction
                // only breaks ties.
                sql = "SELECT " + topstr + " * FROM Article,ArticleCategory where CategoryType =" + type + " and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY Article.Sort ASC, ArticleID " + SortDirection(sort);
            }
            else
            {
                sql = "SELECT " + topstr + " * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY Article.Sort ASC,ArticleID " + SortDirection(sort);
            }

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, KeyParameters(key));
        }

        public DataSet GetArticlesDS(string key, int categoryID, int type, string sort)
        {
            DataSet ds = new DataSet();
            string sql = "";
            if (categoryID == 0)
            {
                sql = "SELECT * FROM Article,ArticleCategory where CategoryType =" + type + " and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }
            else
            {
                sql = "SELECT * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql, KeyParameters(key));
            return ds;
        }


        /// <summary>
        /// The newest topNum articles from type 1 categories, with the highest ArticleID first.
        /// </summary>
        public SqlDataReader GetArticles(int topNum)
        {
            string sql = "SELECT Top " + topNum + " * FROM Article,ArticleCategory where CategoryType =1 and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID desc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        public SqlDataReader GetArticlesByCategoryID(int categoryID)
        {
            string sql = "SELECT * FROM Article WHERE ArticleCategoryID =" + categoryID + " ORDER BY ArticleID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Lowest ArticleID in the category, or 0 when it has none.
        /// </summary>
        public int GetTopArticleID(int categoryID)
        {
            string sql = "SELECT TOP 1 ArticleID FROM Article where ArticleCategoryID=" + categoryID + " ORDER BY ArticleID asc";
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

        public DataTable GetArticlesTable(string key, int categoryID, int type, string sort)
        {
            string sql = "";
            if (categoryID == 0)
            {
                // Same filters as GetArticles, but the first table is loaded fully into memory, so
                // no reader is left open.
                sql = "SELECT * FROM Article,ArticleCategory where CategoryType =" + type + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }
            else
            {
                sql = "SELECT * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }

            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql, KeyParameters(key));
            return ds.Tables[0];
        }

        public DataTable GetHelpIDsByCategoryID(int categoryID)
        {
            string sql = "SELECT ArticleID FROM Article WHERE ArticleCategoryID = " + categoryID + " ORDER BY ArticleID ASC ";
            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return ds.Tables[0];
        }

        /// <summary>
        /// Like GetArticlesTable, but limited to topnumber rows.
        /// </summary>
        public DataTable GetTopArticlesTable(string key, int categoryID, int type, string sort, int topnumber)
        {
            string sql = "";
            if (categoryID == 0)
            {
                sql = "SELECT top " + topnumber + " * FROM Article,ArticleCategory where CategoryType =" + type + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }
            else
            {
                sql = "SELECT top " + topnumber + " * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + "and Title like @Key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SortDirection(sort);
            }

            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql, KeyParameters(key));
            return ds.Tables[0];
        }

        /// <summary>
        /// "desc" gives the highest ArticleID in the category and anything else the lowest; 0 when
        /// it is empty.
        /// </summary>
        public int GetMaxMinArticleID(int categoryID, string sort)
        {
            string sql = "SELECT TOP 1 ArticleID FROM Article where ArticleCategoryID=" + categoryID + " ORDER BY ArticleID " + SortDirection(sort);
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
        /// Finds the adjacent article in a category. With IDs 4, 7 and 9 and articleID 7, "desc"
        /// gives 9 (the next larger ID) and "asc" gives 4 (the next smaller ID). The match is exact
        /// and case-sensitive, unlike SortDirection. When there is no neighbour, 0 is returned.
        /// </summary>
        public int GetArticleID(int categoryID, int articleID, string sort)
        {
            string sql = "SELECT top 1 ArticleID FROM Article where ArticleCategoryID=" + categoryID;
            if (sort == "desc")
            {
                sql += " and ArticleID > " + articleID + " order by ArticleID asc";
            }
            if (sort == "asc")
            {
                sql += " and ArticleID < " + articleID + " order by ArticleID desc";
            }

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
        /// The newest topNumber articles. A categoryID of 0 takes every category whose ID is 3 or
        /// more; otherwise only that category is used.
        /// </summary>
        public SqlDataReader GetNews(int categoryID, int topNumber)
        {
            string where = "";
            if (categoryID == 0)
                where = "where ArticleCategoryID >= 3";
            else
                where = "where ArticleCategoryID = " + categoryID;

            string sql = "SELECT top " + topNumber + " * FROM Article " + where + " ORDER BY ArticleID desc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Runs one count and one update per category while the ID reader is open; the using block
        /// closes the reader at the end.
        /// </summary>
        public void ResetAllCategory()
        {
            string sql = "SELECT ArticleCategoryID FROM ArticleCategory";
            using (SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql))
            {
                while (rdr.Read())
                    ResetArticleCategoryNum(rdr.GetInt32(0));
            }


        }

        public void ResetArticleCategoryNum(int catID)
        {
            // The count is fetched before the UPDATE text is built, and an empty category stores
            // 0.
            string sql = "UPDATE ArticleCategory SET [Number] = " + GetArticleCategoryNum(catID)
                + " WHERE ArticleCategoryID = " + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        private int GetArticleCategoryNum(int catID)
        {
            string sql = "SELECT COUNT(*) FROM Article WHERE ArticleCategoryID = " + catID;
            int href = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString());
            return href;
        }

        /// <summary>
        /// The % on both sides makes a substring match. A null key joins as "" and gives "%%",
        /// which matches every non-null title. Any % or _ inside the key still acts as a wildcard.
        /// </summary>
        private static SqlParameter[] KeyParameters(string key)
        {
            return new SqlParameter[] { new SqlParameter("@Key", "%" + key + "%") };
        }

        /// <summary>
        /// Any text other than "desc" in any case, null included, gives "asc", so only those two
        /// words are ever concatenated into ORDER BY.
        /// </summary>
        private static string SortDirection(string sort)
        {
            if (sort != null && sort.Trim().Equals("desc", StringComparison.OrdinalIgnoreCase))
                return "desc";
            return "asc";
        }

    }
}
