/*
 * Reads and writes rows of the News_Article table through the static MeltaRoDB helpers, each
 * method making its own calls with MeltaRoDB.ConnectionString and keeping no state between calls.
 * SearchNews builds a filtered query from a keyword, a category subtree, a status and a sort
 * clause that IsSearchSortClause must accept first. The other readers return a DataTable, an
 * unread SqlDataReader or a NewsDetails filled by column position. The insert, update, delete and
 * hit-count methods catch any database exception and return -1 instead of throwing. GetNearIDs
 * walks the published articles of an article's category subtree to find its neighbours in display
 * order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 数据层：对数据库直接操作,用于News_Article表的相关操作
	/// </summary>
	public class NewsDB
	{
		/// <summary>
		/// 搜索新闻文章
		/// </summary>
		/// <param name="catID">新闻目录ID</param>
		/// <param name="status">文章状态</param>
		/// <param name="keyword">关键字</param>
		/// <param name="topNum">头部多少</param>
		/// <returns></returns>
		public DataSet SearchNews(string keyword, int catID, int topNum, int status, string sortby)
		{
			// A topNum of 0 means no row limit; topNum 10 gives " Top 10 " between SELECT and the
			// column list.
			string topSql = topNum == 0? "":" Top " + topNum + " ";
			// CategoryName comes from a correlated subquery on News_Category rather than the
			// stored column. The keyword is bound through @Keyword wrapped in %, so an empty
			// keyword gives '%%' and matches every non-null title.
			string sql = @"SELECT " + topSql + @" ArticleID,Title,Content,RootID,CategoryID,(select CategoryName from News_Category where News_Article.CategoryID = News_Category.CategoryID) as CategoryName,images,AddTime,Writer,ArticleFrom,Hits,Keys,IsHtml,IsHot,IsTop,IsShow,UserName,IsBest,IsCreate,EssayNum,isFormatRed,Status FROM News_Article WHERE IsShow >= 0 AND Title Like @Keyword ";
			if(catID != 0)
			{

				// If the category row is missing, ExecuteScalar yields null and ToString throws;
				// the empty catch then drops the category filter, and the search covers all
				// categories.
				try
				{
					// ChildIDs is used as a comma-separated ID list and pasted verbatim into IN
					// (...); for example, "3,7,9" becomes CategoryID in (3,7,9).
					string categoryIDs =	MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT ChildIDs FROM News_Category WHERE CategoryID = " + catID).ToString();
					sql += " AND CategoryID in (" + categoryIDs + ")";
				}
				catch
				{
				}
			}

			// Only 0, 1 and -1 add a Status filter; any other value, such as 2, leaves status
			// unfiltered.
			switch(status)
			{
				case 0:
					sql += " AND Status = 0 ";
					break;
				case 1:
					sql += " AND Status = 1 ";
					break;
				case -1:
					sql += " AND Status = -1 ";
					break;
			}
			// The clause is appended as raw SQL, so it must be empty or pass the check; a rejected
			// clause throws ArgumentException with the message "sortby".
			if(!IsSearchSortClause(sortby))
			{
				throw new ArgumentException("sortby");
			}
			// A null sortby concatenates as nothing and leaves the rows unordered. Otherwise the
			// untrimmed text is appended as given.
			sql += sortby;
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,sql,new SqlParameter[] { new SqlParameter("@Keyword", "%" + keyword + "%") });
			return ds;
		}

		/// <summary>
		/// 检查排序子句只包含 ORDER BY 及查询中的列
		/// </summary>
		private static bool IsSearchSortClause(string sortby)
		{
			// A null or blank clause is accepted and means no ordering.
			if(sortby == null || sortby.Trim().Length == 0)
			{
				return true;
			}
			// The trimmed text must begin with ORDER BY in any case, with whitespace between the
			// two words; everything after goes to group 1, and Singleline lets it span newlines.
			Match m = Regex.Match(sortby.Trim(), @"^ORDER\s+BY\s+(.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if(!m.Success)
			{
				return false;
			}
			// Whitelist of the SearchNews select list plus the CategoryName alias; a new sortable
			// column must be added both here and to that query.
			string[] columns = { "ArticleID","Title","Content","RootID","CategoryID","CategoryName","images","AddTime","Writer","ArticleFrom","Hits","Keys","IsHtml","IsHot","IsTop","IsShow","UserName","IsBest","IsCreate","EssayNum","isFormatRed","Status" };
			// Each comma-separated item is checked on its own: "ORDER BY AddTime DESC, Hits"
			// passes, while "ORDER BY AddTime," fails because its last item is empty.
			foreach(string part in m.Groups[1].Value.Split(','))
			{
				string[] words = part.Trim().Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				// One word is a bare column and two words are a column plus direction; "Hits DESC
				// x" has three words and is rejected.
				if(words.Length == 0 || words.Length > 2)
				{
					return false;
				}
				if(words.Length == 2 && string.Compare(words[1], "ASC", true) != 0 && string.Compare(words[1], "DESC", true) != 0)
				{
					return false;
				}
				// Square brackets are trimmed from both ends, so [Hits] matches Hits.
				string column = words[0].Trim('[', ']');
				bool known = false;
				foreach(string name in columns)
				{
					// The compare ignores case, so "hits" is accepted.
					if(string.Compare(name, column, true) == 0)
					{
						known = true;
						break;
					}
				}
				if(!known)
				{
					return false;
				}
			}
			return true;
		}
		
		#region 取新闻列表或公告ID
		/// <summary>
		/// 取得新闻文章
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewss()
		{
			// The reader is returned unread; reading and closing it is left to the caller.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,@"SELECT * FROM News_Article ORDER BY AddTime Desc");
		}

		/// <summary>
		/// 根据目录取得新闻文章
		/// </summary>
		/// <param name="catID">目录ID</param>
		/// <returns></returns>
		public SqlDataReader GetNewss(int catID)
		{
			// Filters on this exact CategoryID only, unlike SearchNews, which expands the
			// category's ChildIDs.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT * FROM News_Article where CategoryID=" + catID + " Order By AddTime Desc");
		}

		/// <summary>
		/// 取所有新闻文章ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetNewsIDs()
		{
			// The ExecuteDataset result holds the single SELECT's rows in Tables[0].
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT ArticleID FROM News_Article ORDER BY AddTime Desc");
			return ds.Tables[0];
		}

		/// <summary>
		/// 取所有新闻目录ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetNewsCategoryIDs()
		{
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT CategoryID FROM News_Category ORDER BY CategoryID");
			return ds.Tables[0];
		}

		/// <summary>
		/// 取所有公告文章ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetBulletinIDs()
		{
			// Queries the Article table rather than News_Article, keeping rows whose
			// ArticleCategoryID is 1.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT ArticleID FROM Article where ArticleCategoryID = 1 ORDER BY ArticleID");
			return ds.Tables[0];
		}


		/// <summary>
		/// 取得某目录的第一条文章ID
		/// </summary>
		/// <param name="catID">目录编号</param>
		/// <returns>返回文章ID</returns>
		public int GetTopNews(int catID)
		{
			int top = 0;
			// If the category has no article, ExecuteScalar returns null, which gives 0.
			top = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT TOP 1 ArticleID FROM News_Article where CategoryID=" + catID + " order by CategoryID"));

			return top;
		}

		/// <summary>
		/// 取得某目录第一条含图片的新闻记录
		/// </summary>
		/// <param name="catID">目录ID</param>
		/// <returns></returns>
		public NewsDetails GetCategoryFirstImageNews(int catID)
		{
			// Images <> '' excludes both empty and NULL image paths; the newest such article comes
			// first. CategoryName is read from the stored column here.
			string sql = "SELECT TOP 1 ArticleID,Title,Content,RootID,CategoryID,CategoryName,images,AddTime,Writer,ArticleFrom,Hits,Keys,IsHtml,IsHot,IsTop,IsShow,UserName,IsBest,IsCreate,EssayNum FROM News_Article WHERE\tCategoryID = " + catID + " AND Images <> '' ORDER BY AddTime DESC";
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sql);

			NewsDetails news = new NewsDetails();
			// When no row exists, the result is a NewsDetails with ArticleID 0, so callers test
			// ArticleID instead of null.
			if(dr.HasRows)
			{
				dr.Read();
				// Columns are read by ordinal and must match the select list order; any typed Get
				// call throws if that column is NULL.
				news.ArticleID = dr.GetInt32(0);
				news.Title = dr.GetString(1);
				news.Content = dr.GetString(2);
				news.RootID = dr.GetInt32(3);
				news.CategoryID = dr.GetInt32(4);
				news.CategoryName = dr.GetString(5);
				news.AddTime = dr.GetDateTime(7);
				news.Writer = dr.GetString(8);
				news.images = dr.GetString(6);
				news.ArticleFrom = dr.GetString(9);
				news.Hits = dr.GetInt32(10);
				news.Keys = dr.GetString(11);
				// Flag columns are compared as text "1"; NULL becomes DBNull, whose text is empty,
				// so it reads as false.
				news.IsHtml = dr.GetValue(12).ToString() == "1" ? true : false;
				news.IsHot = dr.GetValue(13).ToString() == "1" ? true : false;
				news.IsTop = dr.GetValue(14).ToString() == "1" ? true : false;
				news.IsShow = dr.GetValue(15).ToString() == "1" ? true : false;
				news.UserName = dr.GetString(16);
				news.IsBest = dr.GetValue(17).ToString() == "1" ? true : false;
				news.IsCreate = dr.GetValue(18).ToString() == "1" ? true : false;
				news.EssayNum = dr.GetInt32(19);
			}else
			{
				news.ArticleID = 0;
			}
			// The reader is closed before returning, whether or not a row was read.
			dr.Close();
			return news;
		}
		#endregion
	
		#region 取详细资料
		/// <summary>
		/// 取得某编号的信息
		/// </summary>
		/// <param name="articleID">编号</param>
		/// <returns></returns>
		public NewsDetails GetNewsDetails(int articleID)
		{
			// Also selects isFormatRed, Status and NewContent, which GetCategoryFirstImageNews
			// does not read.
			string sql = "SELECT ArticleID,Title,Content,RootID,CategoryID,CategoryName,images,AddTime,Writer,ArticleFrom,Hits,Keys,IsHtml,IsHot,IsTop,IsShow,UserName,IsBest,IsCreate,EssayNum,isFormatRed,Status,NewContent FROM News_Article WHERE\tArticleID = " + articleID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sql);

			NewsDetails news = new NewsDetails();
			// With no matching row, the NewsDetails is returned as constructed, with none of these
			// fields set.
			if(dr.HasRows)
			{						
				dr.Read();
				// ArticleID is taken from the argument, not from column 0.
				news.ArticleID = articleID;
				news.Title = dr.GetString(1);
				news.Content = dr.GetString(2);
				news.RootID = dr.GetInt32(3);
				news.CategoryID = dr.GetInt32(4);
				news.CategoryName = dr.GetString(5);
				news.images = dr.GetString(6);
				news.AddTime = dr.GetDateTime(7);
				news.Writer = dr.GetString(8);
				news.ArticleFrom = dr.GetString(9);
				news.Hits = dr.GetInt32(10);
				news.Keys = dr.GetString(11);
				news.IsHtml = dr.GetValue(12).ToString() == "1" ? true : false;
				news.IsHot = dr.GetValue(13).ToString() == "1" ? true : false;
				news.IsTop = dr.GetValue(14).ToString() == "1" ? true : false;
				news.IsShow = dr.GetValue(15).ToString() == "1" ? true : false;
				news.UserName = dr.GetString(16);
				news.IsBest = dr.GetValue(17).ToString() == "1" ? true : false;
				news.IsCreate = dr.GetValue(18).ToString() == "1" ? true : false;
				news.EssayNum = dr.GetInt32(19);
				news.isFormatRed = dr.GetInt32(20);
				news.Status = dr.GetInt32(21);
				news.NewContent = dr.GetString(22);
			}
			dr.Close();
			return news;
		}
		#endregion

		#region 增加一个文章
		/// <summary>
		/// 增加一条新闻记录
		/// </summary>
		/// <param name="title">标题</param>
		/// <param name="content">内容</param>
		/// <param name="rootID">父编号</param>
		/// <param name="categoryID"></param>
		/// <param name="categoryName"></param>
		/// <param name="images">图片路径</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="writer">作者</param>
		/// <param name="articleFrom">来自</param>
		/// <param name="hits">点击数</param>
		/// <param name="keys">关键字</param>
		/// <param name="isHtml">是否生成静态页</param>
		/// <param name="isHot">是否热门</param>
		/// <param name="isTop">是否推荐</param>
		/// <param name="isShow">是否审核</param>
		/// <param name="userName">创建人</param>
		/// <param name="isBest">是否显示</param>
		/// <param name="isCreate">是否生成首页</param>
		/// <param name="newContent">替换关键字内容</param>
		/// <returns></returns>
		public int AddNews(
			string title, 
			string content, 
			int rootID, 
			int categoryID, 
			string categoryName, 
			string images, 
			DateTime addTime, 
			string writer, 
			string articleFrom, 
			int hits, 
			string keys, 
			bool isHtml, 
			bool isHot, 
			bool isTop, 
			bool isShow, 
			string userName,
			bool isBest,
			bool isCreate,
			int essayNum,
			int isFormatRed,
			int status,
			string newContent)
		{
			// 设置新闻编号
			string checkID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(ArticleID) + 1 FROM News_Article").ToString();
			// On an empty table MAX is NULL and its text is empty, so the ID starts at 1; if the
			// max is 41, the new ID is 42.
			int articleID = int.Parse(checkID == "" ? "1" : checkID.ToString());

			// String values are placed in quotes with each ' doubled, so O'Neil becomes 'O''Neil'.
			// Booleans become 1 or 0, and addTime uses the "s" pattern, yyyy-MM-ddTHH:mm:ss. A
			// null string argument throws here, outside the try below.
			string sql = "INSERT INTO News_Article (" + 
				"ArticleID," + 
				"Title,"+ 
				"Content," + 
				"RootID," + 
				"CategoryID," + 
				"CategoryName," + 
				"images," + 
				"AddTime," + 
				"Writer," + 
				"ArticleFrom," + 
				"Hits," + 
				"Keys," + 
				"IsHtml," + 
				"IsHot," + 
				"IsTop," + 
				"IsShow," + 
				"UserName," + 
				"IsBest," + 
				"IsCreate," + 
				"EssayNum," + 
				"isFormatRed," + 
				"Status"			 +
				",NewContent)" + 

				" VALUES (" + 
				articleID + 
				",'" + title.Replace("'", "''") + 
				"','" + content.Replace("'", "''") + 
				"'," + rootID + 
				"," + categoryID + 
				",'" + categoryName.Replace("'", "''") +
				"','" + images.Replace("'", "''") + 
				"','" + addTime.ToString("s") + 
				"','" + writer.Replace("'", "''") + 
				"','" + articleFrom.Replace("'", "''") + 
				"'," + hits + 
				",'" + keys.Replace("'", "''") + 
				"'," + (isHtml ? "1" : "0") +
				"," + (isHot ? "1" : "0") +
				"," + (isTop ? "1" : "0") +
				"," + (isShow ? "1" : "0") +
				",'" + userName.Replace("'", "''") + 
				"'," + (isBest ? "1" : "0") +
				"," + (isCreate ? "1" : "0") +
				"," + essayNum + "," + isFormatRed + "," + status +

				",'" +newContent.Replace("'", "''")+"')";
			// Any failure of the insert returns -1 instead of the computed ID.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				articleID = -1;
			}
			return articleID;
		}
		#endregion

		#region 修改一个文章
		/// <summary>
		/// 更新一条新闻记录
		/// </summary>
		/// <param name="articleID">ID</param>
		/// <param name="title">标题</param>
		/// <param name="content">内容</param>
		/// <param name="rootID">父编号</param>
		/// <param name="categoryID"></param>
		/// <param name="categoryName"></param>
		/// <param name="images">图片路径</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="writer">作者</param>
		/// <param name="articleFrom">来自</param>
		/// <param name="hits">点击数</param>
		/// <param name="keys">关键字</param>
		/// <param name="isHtml">是否生成静态页</param>
		/// <param name="isHot">是否热门</param>
		/// <param name="isTop">是否推荐</param>
		/// <param name="isShow">是否审核</param>
		/// <param name="userName">创建人</param>
		/// <param name="isBest">是否显示</param>
		/// <param name="isCreate">是否生成首页</param>
		/// <param name="newCotent">替换关键字后内容</param>
		/// <returns></returns>

		public int UpdateNews(
			int articleID,
			string title, 
			string content, 
			int rootID, 
			int categoryID, 
			string categoryName, 
			string images, 
			DateTime addTime, 
			string writer, 
			string articleFrom, 
			int hits, 
			string keys, 
			bool isHtml, 
			bool isHot, 
			bool isTop, 
			bool isShow, 
			string userName,
			bool isBest,
			bool isCreate,
			int essayNum,
			int isFormatRed,
			int status,
			string newCotent)
		{
			// Every column except ArticleID is overwritten from the arguments, including Hits and
			// AddTime, with the same quoting as AddNews.
			string sql = "UPDATE News_Article SET" + 
				"\tTitle = '" + title.Replace("'", "''") + 
				"',Content = '" + content.Replace("'", "''") + 
				"',RootID = " + rootID + 
				",CategoryID = " + categoryID + 
				",CategoryName = '" + categoryName.Replace("'", "''") + 
				"',images = '" + images.Replace("'", "''") + 
				"',AddTime = '" + addTime.ToString("s") + 
				"',Writer = '" + writer.Replace("'", "''") +
				"',ArticleFrom = '" + articleFrom.Replace("'", "''") + 
				"',Hits = " + hits + 
				",Keys = '" + keys.Replace("'", "''") +
				"',IsHtml = " + (isHtml ? "1" : "0") +
				",IsHot = " + (isHot ? "1" : "0") +
				",IsTop = " + (isTop ? "1" : "0") +
				",IsShow = " + (isShow ? "1" : "0") +
				",UserName = '" + userName.Replace("'", "''") + 
				"',IsBest = " + (isBest ? "1" : "0") +
				",IsCreate = " + (isCreate ? "1" : "0") + 
				",EssayNum = " + essayNum + ",isFormatRed=" + isFormatRed + ",Status = " + status + 
				",NewContent = '" + newCotent.Replace("'", "''") 
				
				+ "' WHERE ArticleID = " + articleID;
			// The result is the count from ExecuteNonQuery: 1 for an updated row, 0 when no row
			// has that ID, and -1 when an exception was caught.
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
		#endregion

		#region 删除一条文章
		/// <summary>
		/// 删除某条记录
		/// </summary>
		/// <param name="articleID">ID</param>
		/// <returns></returns>
		public int DeleteNews(int articleID)
		{
			int rowsAffected = 0;
			try
			{
				// Returns 1 when the row is deleted, 0 when the ID is absent and -1 on any
				// exception.
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM News_Article WHERE ArticleID = " + articleID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}
		#endregion
	
		#region 根据目录类别索引删除文章
		/// <summary>
		/// 删除某类别中的所有文章
		/// </summary>
		/// <param name="categoryID">类别ID</param>
		/// <returns></returns>
		public int DeleteNewsByCategoryID(int categoryID)
		{
			int rowsAffected = 0;
			try
			{
				// Deletes only rows with exactly this CategoryID, not child categories, and
				// returns the number removed, or -1 on error.
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM News_Article WHERE CategoryID = " + categoryID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}


		/// <summary>
		/// 取得某目录的所有新闻编号
		/// </summary>
		/// <returns>新闻编号集</returns>
		public DataTable GetNewsIDsByCategoryID(int categoryID)
		{
			// No ORDER BY is given, so row order is whatever the database returns.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT ArticleID FROM News_Article WHERE CategoryID = " + categoryID);
			return ds.Tables[0];
		}
		#endregion

		#region 修改文章点击数
		/// <summary>
		/// 修改文章点击数
		/// </summary>
		/// <param name="articleID">文章ID</param>
		/// <param name="hits">点击数</param>
		/// <returns></returns>
		public int UpdateNewsHits(int articleID, int hits)
		{
			int ret =0;
			// hits is a delta added in SQL to the stored value: a stored 10 with hits 1 gives 11,
			// and a negative hits lowers the count.
			string strSql = "UPDATE News_Article SET" + 
							"\tHits = Hits + " + hits + 
							" WHERE ArticleID = " + articleID;
			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				ret =  -1;
			}
			return ret;
		}
		#endregion
		#region 新闻图片
		/// <summary>
		/// 新闻列表取得图片
		/// </summary>
		/// <param name="categoryID"></param>
		/// <returns></returns>
		public string GetNewsImage(int  categoryID)
		{
			// Considers only rows with IsShow = 1 and a non-empty image; a categoryID of 0
			// searches every category.
			string strSql ="SELECT top 1 images FROM News_Article where IsShow = 1 and images <> ''";
			if(categoryID != 0)
			{
				strSql = strSql +  " and CategoryID =" +categoryID.ToString();
			}
			// IsTop and IsHot carry no direction and so sort ascending; only AddTime is
			// descending.
			strSql += " order by IsTop,IsHot,AddTime desc";
			string imagePath ="";
			
				try
				{
					// With no matching row, obj is null and ToString throws; the catch turns this
					// into an empty path.
					object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
					imagePath =obj.ToString();
				}
				catch
				{
					imagePath ="";
				}

			return imagePath;
		}

		/// <summary>
		/// 新闻列表取得图片对应ID
		/// </summary>
		/// <param name="categoryID"></param>
		/// <returns></returns>
		public string GetNewsID(int  categoryID)
		{
			// Uses the same WHERE and ORDER BY as GetNewsImage and returns the ArticleID as text,
			// or "" when nothing matches.
			string strSql ="SELECT top 1 ArticleID FROM News_Article where IsShow = 1 and images <> ''";
			if(categoryID != 0)
			{
				strSql = strSql +  " and CategoryID =" +categoryID.ToString();
			}
			strSql += " order by IsTop,IsHot,AddTime desc";
			string newsID ="";
			
				try
				{
					object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
					newsID =obj.ToString();
				}
				catch
				{
					newsID ="";
				}

			return newsID;
		}
		#endregion

		#region 获得上下新闻，合并IDS
		/// <summary>
		/// 获得上下新闻
		/// </summary>
		/// <param name="articleID"></param>
		/// <returns></returns>
		public string GetNearIDs(string articleID)
		{
			string nextIDs = "";
			string preIDs = "";
			bool bp = false;
			// The article's category is looked up with a parameter, and that category's ChildIDs
			// define the set searched. A missing article or category makes ToString throw here,
			// uncaught.
			string categoryIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT ChildIDs FROM News_Category WHERE CategoryID = (select CategoryID from News_Article where ArticleID = @ArticleID)", new SqlParameter[] { new SqlParameter("@ArticleID", articleID) }).ToString();
			// Only rows with Status = 1 and IsShow >= 0 take part, in display order with IsTop
			// first and then the newest.
			string sql = "select ArticleID from News_Article where IsShow >= 0 and Status = 1 and CategoryID in (" + categoryIDs + ") Order By IsTop DESC,AddTime DESC";
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sql);
			// Trace with rows 5, 8, 3, 9 and articleID "3": nextIDs ends as 8, the row before the
			// match. The match sets bp, and the following row 9 becomes preIDs, so the result is
			// "8|9". If the article is first, nextIDs stays empty. If it is last, preIDs stays
			// empty. If it is not found, nextIDs holds the last row's ID.
			while(dr.Read())
			{
				if(bp)
				{
					preIDs  = dr["ArticleID"].ToString();
					break;
				}
				// IDs are compared as strings, so articleID must be in the same plain decimal
				// form, such as "3" and not "03".
				if(dr["ArticleID"].ToString() == articleID)
				{
					bp = true;
				}else
				{
					nextIDs = dr["ArticleID"].ToString();	
				}
			}
			dr.Close();
			// The two IDs are joined by "|", with either side empty when there is no neighbour in
			// that direction.
			return nextIDs + "|" + preIDs;
		}
		#endregion

		#region 获得文章标题，取DB表
        public string GetArticleTitle(int articleID)
        {
            // A missing article makes ExecuteScalar return null, and ToString then throws to the
            // caller.
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select Title from News_Article where ArticleID = " + articleID).ToString();
        } 
		#endregion
	}
}
