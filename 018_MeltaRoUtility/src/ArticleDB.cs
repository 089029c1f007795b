/*
 * Reads, writes and counts Article rows, joining ArticleCategory where a listing filters by
 * category type. AddArticle takes Max(ArticleID)+1 as the key and also stores it as Sort. After
 * writing, AddArticle (on success), UpdateArticle and DeleteArticle regenerate the allpages.txt
 * cache file through ConfigDB. The listing methods share one shape: category 0 filters by
 * CategoryType, any other ID by that category alone, titles match a bound LIKE parameter, and
 * SafeSort reduces the ID order to asc or desc. ResetAllCategory walks every category and stores
 * its article count in ArticleCategory.Number.
 */
using MeltaRo.Common;
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 文章管理
	/// </summary>
	public class ArticleDB
	{
		/// <summary>
		/// 获取所有文章
		/// </summary>
		/// <returns>所有文章</returns>
		public SqlDataReader GetArticles()
		{
			// Returns an open reader over all articles for the caller to close.
			string sqlText = "SELECT * FROM Article ORDER BY ArticleID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}
		/// <summary>
		/// 根据文章ID获取文章详细信息
		/// </summary>
		/// <param name="articleID">文章ID</param>
		/// <returns>文章详细信息</returns>
		public ArticleDetails GetArticleDetails(int articleID)
		{
			string sqlText = "SELECT ArticleID,Title,Content,ArticleCategoryID,AddTime,Sort " +
				"FROM Article " +
				"WHERE	ArticleID = " + articleID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText); 
			ArticleDetails articleModel = new ArticleDetails();
			// With no row the defaults remain (ID 0, null strings); a NULL Title or Content makes
			// GetString throw.
			if(reader.HasRows)
			{
				reader.Read();
				// The ID is taken from the argument, and ordinals 1 to 5 follow the SELECT list
				// above.
				articleModel.ArticleID = articleID;
				articleModel.Title = reader.GetString(1);
				articleModel.Content = reader.GetString(2);
				articleModel.ArticleCategoryID = reader.GetInt32(3);
				articleModel.AddTime =  reader.GetDateTime(4);
				articleModel.Sort =  reader.GetInt32(5);
			}
			reader.Close();
			return articleModel;
		}

		/// <summary>
		/// 添加文章
		/// </summary>
		/// <param name="title">文章标题</param>
		/// <param name="content">文章内容</param>
		/// <param name="articleCategoryID">所属类别ID</param>
		/// <param name="addTime">发布时间</param>
		/// <returns>文章ID</returns>
		public int AddArticle(string title,string content,int articleCategoryID,DateTime addTime)
		{
			// On an empty table MAX is NULL, whose DBNull text is empty, so the first ID is 1.
			string sqlText = "SELECT Max(ArticleID) + 1 FROM Article";
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlText).ToString();
			int id = int.Parse( (temp=="")?"1":temp.ToString());
			// Quotes in title and content are doubled, and the new ID also goes into Sort, e.g. ID
			// 42 gets Sort 42; a null title or content throws while this text is built.
			sqlText = "INSERT INTO Article (ArticleID,Title,Content,ArticleCategoryID,AddTime,Sort) VALUES (" +
				id + ",'" +
				title.Replace("'", "''") + "','" +
				content.Replace("'", "''")  + "'," +
				articleCategoryID + ",'" +
				addTime.ToString("s") + "'," +
				id  + ")";
			// This call is not wrapped in try: a failed insert throws to the caller, and the cache
			// file below is not regenerated.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);			
			ConfigDB dbConfig = new ConfigDB();
			dbConfig.UpdateCacheFile("allpages.txt");
			return id;
		}

		/// <summary>
		/// 更新文章
		/// </summary>
		/// <param name="articleID">文章ID</param>
		/// <param name="title">文章标题</param>
		/// <param name="content">文章内容</param>
		/// <param name="articleCategoryID">所属类别ID</param>
		/// <param name="addTime">发布时间</param>
		/// <returns>是否发生错误</returns>
		public int UpdateArticle(int articleID,string title,string content,int articleCategoryID,DateTime addTime)
		{
			string sqlText = "UPDATE Article SET	Title = '" + title.Replace("'", "''")  + "',Content = '" +
				content.Replace("'", "''")  + "',ArticleCategoryID = " + articleCategoryID + ",AddTime = '" + addTime.ToString("s") + 
				"' WHERE ArticleID = " + articleID;
			int retVal = 0;
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);				
			}
			catch
			{
				retVal= -1;
			}
			// Runs even when the update failed and retVal is -1.
			ConfigDB dbConfig = new ConfigDB();
			dbConfig.UpdateCacheFile("allpages.txt");
			return retVal;
		}

		/// <summary>
		/// 删除文章
		/// </summary>
		/// <param name="articleID">文章ID</param>
		/// <returns>是否发生错误</returns>
		public int DeleteArticle(int articleID)
		{
			string sqlText = "DELETE FROM Article WHERE ArticleID = " + articleID;
			int retVal = 0;
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);				
			}
			catch
			{
				retVal = -1;
			}
			// As in UpdateArticle, the cache file is regenerated whatever the delete returned.
			ConfigDB dbConfig = new ConfigDB();
			dbConfig.UpdateCacheFile("allpages.txt");
			return retVal;
		}
        /// <summary>
        /// 前台调用，获得相应类别的文章
        /// </summary>
        public SqlDataReader GetArticles(string key, int categoryID, int type, string sort,int topNum)
        {
            string sqlText = "";
            // A topNum of 0 leaves out TOP, so every match is returned.
            string topNumStr = (topNum != 0) ? "TOP " + topNum : "";
            // Category 0 lists all categories of the given CategoryType; any other ID lists that
            // category and ignores type.
            if (categoryID == 0)
            {
                // Ordered by Sort first, with ArticleID in the chosen direction breaking ties.
                sqlText = "SELECT "+topNumStr+" * FROM Article,ArticleCategory where CategoryType =" + type + 
                            " and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY Article.Sort ASC, ArticleID " + SafeSort(sort);
            }
            else
            {
                sqlText = "SELECT "+topNumStr+" * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + 
                            "and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY Article.Sort ASC,ArticleID " + SafeSort(sort);
            }
            // key is bound with % on both sides, so "news" matches any title containing it; a null
            // key gives "%%", which matches every non-null title.
            SqlParameter[] parameters = { new SqlParameter("@key", "%" + key + "%") };
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, parameters);
        }
        /// <summary>
        /// 后台调用，获取文章列表
        /// 如关键字为空控制文章类别
        /// </summary>
        public DataSet GetArticlesDS(string key, int categoryID, int type, string sort)
        {
            // Same filters as the front-end GetArticles, but with no TOP and ordered by ArticleID
            // alone.
            DataSet ds = new DataSet();
            string sqlText = "";
            if (categoryID == 0)
            {
                sqlText = "SELECT * FROM Article,ArticleCategory where CategoryType =" + type +
                            " and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SafeSort(sort);
            }
            else
            {
                sqlText = "SELECT * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID + 
                            "and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SafeSort(sort);
            }
            SqlParameter[] parameters = { new SqlParameter("@key", "%" + key + "%") };
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, parameters);
            return ds;
        }
		/// <summary>
		/// 获取最新信息
		/// </summary>
		/// <returns>最新信息</returns>
		public SqlDataReader GetArticles(int topNum)
        {
            // Unlike the overload above, topNum always follows TOP, so 0 returns no rows; only
            // CategoryType 1 articles are listed, newest ID first.
            string sqlText = "SELECT Top " + topNum + " * FROM Article,ArticleCategory where CategoryType =1 and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID desc";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);			
		}
        /// <summary>
        /// 获取文章信息
        /// </summary>
        /// <param name="categoryID">类别的ID</param>
        public SqlDataReader GetArticlesByCategoryID(int categoryID)
        {
            // Rows come in ascending ArticleID and the reader is returned open for the caller to
            // close.
            string sqlText = "SELECT * FROM Article WHERE ArticleCategoryID =" + categoryID + " ORDER BY ArticleID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
        }
        /// <summary>
        /// 根据类别获取该类别第一个资讯的ID
        /// </summary>
        /// <param name="categoryID">类别的ID</param>
        public int GetTopArticleID(int categoryID)
        {
            // Lowest ArticleID in the category; for an empty category ExecuteScalar returns null,
            // obj.ToString() throws, and the catch turns that into 0.
            string sqlText = "SELECT TOP 1 ArticleID FROM Article where ArticleCategoryID=" + categoryID + " ORDER BY ArticleID asc";
            int articleID = 0;
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
                articleID = int.Parse(obj.ToString());
            }
            catch
            {
                articleID = 0;
            }
            return articleID;
        }
        /// <summary>
        /// 后台调用获取文章列表
        /// </summary>
        /// <param name="type">1:文章资讯、2:文章评论、3:公告、8:帮助</param>
        public DataTable GetArticlesTable(string key, int categoryID,int type, string sort)
        {
            // Same query as GetArticlesDS, but only the first table of the result is returned.
            string sqlText = "";
            if (categoryID == 0)
            {
                sqlText = "SELECT * FROM Article,ArticleCategory where CategoryType =" + type +
                            "and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SafeSort(sort);
            }
            else
            {
                sqlText = "SELECT * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID +
                            "and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SafeSort(sort);
            }
            SqlParameter[] parameters = { new SqlParameter("@key", "%" + key + "%") };
            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, parameters);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获得相应类别的帮助ID
        /// </summary>
        public DataTable GetHelpIDsByCategoryID(int categoryID)
        {
            // Returns the IDs only, lowest first.
            string sqlText = "SELECT ArticleID FROM Article WHERE ArticleCategoryID = " + categoryID + " ORDER BY ArticleID ASC ";
            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
            return ds.Tables[0];
        }
        /// <summary>
        /// 后台调用获取文章列表,返回指定数目的文章
        /// </summary>
        /// <param name="type">1:文章资讯、2:文章评论、3:公告、8:帮助</param>
        /// <param name="topnumber">返回指定的数目的文章</param>
        public DataTable GetTopArticlesTable(string key, int categoryID, int type, string sort, int topnumber)
        {
            string sqlText = "";
            if (categoryID == 0)
            {
                // topnumber is always placed after TOP, so 0 yields an empty table.
                sqlText = "SELECT top " + topnumber + " * FROM Article,ArticleCategory where CategoryType =" + type +
                            "and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SafeSort(sort);
            }
            else
            {
                sqlText = "SELECT top " + topnumber + " * FROM Article,ArticleCategory where Article.ArticleCategoryID = " + categoryID +
                            "and Title like @key and Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID ORDER BY ArticleID " + SafeSort(sort);
            }
            SqlParameter[] parameters = { new SqlParameter("@key", "%" + key + "%") };

            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, parameters);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取某类别的最大，最小条文章ID
        /// </summary>
        public int GetMaxMinArticleID(int categoryID, string sort)
        {
            // A sort of "desc" gives the highest ID in the category and anything else the lowest,
            // e.g. IDs 3, 5, 9 give 9 or 3; an empty category gives 0.
            string sqlText = "SELECT TOP 1 ArticleID FROM Article where ArticleCategoryID=" + categoryID + " ORDER BY ArticleID " + SafeSort(sort);
            int articleID = 0;
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
                articleID = int.Parse(obj.ToString());
            }
            catch
            {
                articleID = 0;
            }
            return articleID;
        }
        /// <summary>
        /// 得到上下条文章的ID
        /// </summary>
        /// <param name="categoryID">类别的ID</param>
        /// <param name="articleID">本条文章的ID</param>
        /// <param name="sort">排序</param>
        /// <returns>上下条文章的ID</returns>
        public int GetArticleID(int categoryID, int articleID, string sort)
        {
            // Finds the neighbour of articleID in the category: "desc" picks the smallest greater
            // ID and "asc" the largest smaller one, e.g. with IDs 3, 5, 9 and articleID 5, desc
            // gives 9 and asc gives 3. No neighbour yields 0. The match is exact and
            // case-sensitive, unlike SafeSort; any other value adds neither condition nor ORDER
            // BY, so TOP 1 returns whichever row the server reads first.
            string sqlText = "SELECT top 1 ArticleID FROM Article where ArticleCategoryID=" + categoryID;
            if (sort == "desc")
            {
                sqlText += " and ArticleID > " + articleID + " order by ArticleID asc";
            }
            if (sort == "asc")
            {
                sqlText += " and ArticleID < " + articleID + " order by ArticleID desc";
            }
            int iArticleID = 0;
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
                iArticleID = int.Parse(obj.ToString());
            }
            catch
            {
                iArticleID = 0;
            }
            return iArticleID;
        }

        /// <summary>
        /// 获取资讯列表
        /// </summary>
        public SqlDataReader GetNews(int categoryID, int topNumber)
        {
            string sqlCategoryID = "";
            if (categoryID == 0)
            {
                // Category 0 means every category with ID 3 or above.
                sqlCategoryID = "where ArticleCategoryID >= 3";
            }
            else
            {
                sqlCategoryID = "where ArticleCategoryID = " + categoryID;
            }
            // topNumber always follows TOP, and rows come newest ID first.
            string sqlText = "SELECT top " + topNumber + " * FROM Article " + sqlCategoryID + " ORDER BY ArticleID desc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
        }

        /// <summary>
        /// 重置所有文章类别数量
        /// </summary>
        public void ResetAllCategory()
        {
            string sqlText = "SELECT ArticleCategoryID FROM ArticleCategory";
            // The using block closes the reader after the loop; each category row triggers a count
            // query and an update before the next row is read.
            using (SqlDataReader objReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText))
            {
                while (objReader.Read())
                {
                    ResetArticleCategoryNum(objReader.GetInt32(0));
                }
            }
        }
        /// <summary>
        /// 重置文章类别数量
        /// </summary>
        public void ResetArticleCategoryNum(int catID)
        {
            // The count is taken first and written as a literal, e.g. 7 articles give [Number] =
            // 7; the brackets quote the column name.
            string sqlText = "UPDATE ArticleCategory SET [Number] = " + GetArticleCategoryNum(catID) + " WHERE ArticleCategoryID = " + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlText);
        }
        /// <summary>
        /// 获得文章数量
        /// </summary>
        int GetArticleCategoryNum(int catID)
        {
            string sqlText = "SELECT COUNT(*) FROM Article WHERE ArticleCategoryID = " + catID;
            // COUNT(*) always returns a row, so an empty category gives 0 rather than null.
            int iCount = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlText).ToString());
            return iCount;
        }
        /// <summary>
        /// 排序方向只允许 asc 或 desc
        /// </summary>
        static string SafeSort(string sort)
        {
            // A trimmed, case-insensitive "desc" gives desc; null, empty or any other text, e.g.
            // "down", gives asc, so the result is only ever one of these two words.
            return (sort != null && sort.Trim().ToLower() == "desc") ? "desc" : "asc";
        }
    }
}
