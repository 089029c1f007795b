/*
 * Data access for the News_Article table, with a few lookups in News_Category and Article. Each
 * method builds a SQL string, mostly by splicing integer IDs and quote-doubled text into it, and
 * runs it once through the MeltaRoDB helpers on the shared connection string. The class holds no
 * state, so calls may come in any order. Readers are handed back open to the caller. Write methods
 * swallow any exception and return -1, while read methods let errors through, except the two image
 * lookups, which return an empty string.
 */
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;

	using MeltaRo.DBUtility;	

	public class NewsDB
	{
		/// <summary>
		/// Searches titles by substring. topNum 0 means no row limit (5 gives " Top 5 "). sortby is
		/// appended as-is after the WHERE clause, so it must be empty or a full ORDER BY clause.
		/// catID 0 searches every category. Otherwise the category's ChildIDs text is inserted as
		/// the IN list, so it must be a comma-separated list of IDs.
		/// </summary>
		public DataSet SearchNews(string keyword,int catID,int topNum,string sortby)
		{
			string Top = topNum==0?"":" Top "+topNum + " ";
			string sql = "";
			if(catID!=0)
			{
				string catids=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT ChildIDs FROM News_Category WHERE CategoryID = " + catID,null).ToString();
				sql = "SELECT "+Top+" * FROM News_Article WHERE IsShow >= 0 AND CategoryID in (" + catids + ") AND Title Like @Keyword "+sortby;
			}
			else
			{
				sql = "SELECT "+Top+" * FROM News_Article WHERE IsShow >= 0 AND Title Like @Keyword "+sortby;
			}

			// The % wildcards on both sides turn the keyword into a contains-match, e.g. "rain"
			// matches "Heavy rain today".
			SqlParameter[] parms = { new SqlParameter("@Keyword", "%" + keyword + "%") };
			DataSet ds =  MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString ,CommandType.Text , sql , parms);
			return ds;
		}

		/// <summary>
		/// 读取新闻列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewss()
		{
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT * FROM News_Article ORDER BY NewsID" , null);
		}

		/// <summary>
		/// 读取特定类别新闻列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewss(int catID)
		{
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT * FROM News_Article where CategoryID=" + catID , null);
		}

		/// <summary>
		/// 读取新闻ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetNewsIDs()
		{
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT ArticleID FROM News_Article ORDER BY ArticleID" , null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 读取新闻类别ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetNewsCategoryIDs()
		{
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT CategoryID FROM News_Category ORDER BY CategoryID" , null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 读取公告ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetBulletinIDs()
		{
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT ArticleID FROM Article where ArticleCategoryID = 1 ORDER BY ArticleID" , null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 读取类别第一条新闻ID
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public int GetTopNews(int catID)
		{
			int articleID = 0;

			articleID = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT TOP 1 ArticleID FROM News_Article where CategoryID=" + catID + " order by CategoryID" , null));
			return articleID;
		}

		/// <summary>
		/// 读取类别第一个图片新闻
		/// </summary>
		/// <param name="catID"></param>
		/// <returns></returns>
		public NewsDetails GetCategoryFirstImageNews(int catID)
		{
			string sql = "SELECT TOP 1 ArticleID,Title,Content,RootID,CategoryID,CategoryName,images,AddTime,Writer,ArticleFrom,Hits,Keys,IsHtml,IsHot,IsTop,IsShow,UserName,IsBest,IsCreate,EssayNum"
				+ " FROM News_Article WHERE	CategoryID = "+catID+" AND Images <> '' ORDER BY AddTime DESC";
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text , sql , null);
			NewsDetails nd = new NewsDetails();
			if(r.HasRows)
			{
				r.Read();
				nd.ArticleID = r.GetInt32(0);
				nd.Title = r.GetString(1);
				nd.Content = r.GetString(2);
				nd.RootID = r.GetInt32(3);
				nd.CategoryID = r.GetInt32(4);
				nd.CategoryName = r.GetString(5);
				nd.AddTime = r.GetDateTime(7);
				nd.Writer = r.GetString(8);
				nd.images = r.GetString(6);
				nd.ArticleFrom = r.GetString(9);
				nd.Hits = r.GetInt32(10);
				nd.Keys = r.GetString(11);
				// The flag columns become true only when their text is exactly "1". Any other
				// value, including NULL, gives false.
				nd.IsHtml = r.GetValue(12).ToString()=="1"?true:false;
				nd.IsHot = r.GetValue(13).ToString()=="1"?true:false;
				nd.IsTop = r.GetValue(14).ToString()=="1"?true:false;
				nd.IsShow = r.GetValue(15).ToString()=="1"?true:false;
				nd.UserName = r.GetString(16);
				nd.IsBest = r.GetValue(17).ToString()=="1"?true:false;
				nd.IsCreate = r.GetValue(18).ToString()=="1"?true:false;
				nd.EssayNum = r.GetInt32(19);
			}
			else
			{
				nd.ArticleID = 0;
			}
			r.Close();

			return nd;
		}

		/// <summary>
		/// 读取新闻详情
		/// </summary>
		/// <param name="articleID"></param>
		/// <returns></returns>
		public NewsDetails GetNewsDetails(int articleID)
		{
			string sql = "SELECT ArticleID,Title,Content,RootID,CategoryID,CategoryName,images,AddTime,Writer,ArticleFrom,Hits,Keys,IsHtml,IsHot,IsTop,IsShow,UserName,IsBest,IsCreate,EssayNum,isFormatRed"
				+ " FROM News_Article WHERE	ArticleID = "+articleID;
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text , sql , null);
			NewsDetails nd = new NewsDetails();
			if(r.HasRows)
			{
				r.Read();
				nd.ArticleID = articleID;
				nd.Title = r.GetString(1);
				nd.Content = r.GetString(2);
				nd.RootID = r.GetInt32(3);
				nd.CategoryID = r.GetInt32(4);
				nd.CategoryName = r.GetString(5);
				nd.images = r.GetString(6);
				nd.AddTime = r.GetDateTime(7);
				nd.Writer = r.GetString(8);
				nd.ArticleFrom = r.GetString(9);
				nd.Hits = r.GetInt32(10);
				nd.Keys = r.GetString(11);
				nd.IsHtml = r.GetValue(12).ToString()=="1"?true:false;
				nd.IsHot = r.GetValue(13).ToString()=="1"?true:false;
				nd.IsTop = r.GetValue(14).ToString()=="1"?true:false;
				nd.IsShow = r.GetValue(15).ToString()=="1"?true:false;
				nd.UserName = r.GetString(16);
				nd.IsBest = r.GetValue(17).ToString()=="1"?true:false;
				nd.IsCreate = r.GetValue(18).ToString()=="1"?true:false;
				nd.EssayNum = r.GetInt32(19);
				nd.isFormatRed = r.GetInt32(20);
			}
			r.Close();

			return nd;
		}

		/// <summary>
		/// 添加新闻
		/// </summary>
		/// <returns></returns>
		public int AddNews(string title,string content,int rootID,int categoryID,string categoryName,string images,DateTime addTime,string writer,string articleFrom,int hits,string keys,bool isHtml,bool isHot,bool isTop,bool isShow,string userName,bool isBest,bool isCreate,int essayNum,int isFormatRed)
		{
			// The new ID is one above the current maximum, e.g. 41 gives 42. An empty table yields
			// NULL, and the empty string it turns into maps to ID 1.
			string m = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT Max(ArticleID) + 1 FROM News_Article",null).ToString();
			int articleID = int.Parse(m==""?"1":m.ToString());
			string sql = "INSERT INTO News_Article (ArticleID,Title,Content,RootID,CategoryID,CategoryName,images,AddTime,Writer,ArticleFrom,Hits,Keys,IsHtml,IsHot,IsTop,IsShow,UserName,IsBest,IsCreate,EssayNum,isFormatRed) VALUES ("
				+ articleID + ",'" + title.Replace("'","''") + "','" +content.Replace("'","''") + "'," + rootID + "," + categoryID + ",'" + categoryName.Replace("'","''") + "','" + images.Replace("'","''") + "','" + addTime.ToString("s") + "','" + writer.Replace("'","''") + "','" +articleFrom.Replace("'","''") 
				+ "'," + hits + ",'"+keys.Replace("'","''")+"'," + (isHtml?"1":"0") + "," + (isHot?"1":"0") + "," + (isTop?"1":"0") + "," + (isShow?"1":"0")+",'"+userName.Replace("'","''")+"',"+(isBest?"1":"0")+","+(isCreate?"1":"0")+","+essayNum+","+isFormatRed+")";
			
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text , sql , null);
			}
			catch
			{
				articleID = -1;
			}
			return articleID;
		}

		/// <summary>
		/// 更新新闻
		/// </summary>
		/// <returns></returns>
		public int UpdateNews(int articleID,string title,string content,int rootID,int categoryID,string categoryName,string images,DateTime addTime,string writer,string articleFrom,int hits,string keys,bool isHtml,bool isHot,bool isTop,bool isShow,string userName,bool isBest,bool isCreate,int essayNum,int isFormatRed)
		{
			string sql = "UPDATE News_Article SET\tTitle = '" + title.Replace("'","''") + "',Content = '" + content.Replace("'","''")
				+ "',RootID = " + rootID + ",CategoryID = " + categoryID + ",CategoryName = '" + categoryName.Replace("'","''") + "',images = '" + images.Replace("'","''") + "',AddTime = '" + addTime.ToString("s") 
				+ "',Writer = '" + writer.Replace("'","''") + "',ArticleFrom = '" + articleFrom.Replace("'","''") + "',Hits = " + hits + ",Keys = '" + keys.Replace("'","''") + "',IsHtml = " + (isHtml?"1":"0") + ",IsHot = " + (isHot?"1":"0")
				+ ",IsTop = " + (isTop?"1":"0") + ",IsShow = " + (isShow?"1":"0")+ ",UserName = '" + userName.Replace("'","''") + "',IsBest = " + (isBest?"1":"0") + ",IsCreate = " + (isCreate?"1":"0") + ",EssayNum = " + essayNum +",isFormatRed="+isFormatRed
				+ " WHERE ArticleID = " + articleID;
			int ret = 0;
			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text , sql , null);
			}
			catch
			{
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// 删除新闻
		/// </summary>
		/// <returns></returns>
		public int DeleteNews(int articleID)
		{
			int ret = 0;
			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text , "DELETE FROM News_Article WHERE ArticleID = " + articleID , null);
			}
			catch
			{
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// 根据类别ID删除新闻
		/// </summary>
		/// <returns></returns>
		public int DeleteNewsByCategoryID(int categoryID)
		{
			int ret = 0;
			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text , "DELETE FROM News_Article WHERE CategoryID = " + categoryID , null);
			}
			catch
			{
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// 根据类别ID读取新闻的ID
		/// </summary>
		/// <returns></returns>
		public DataTable GetNewsIDsByCategoryID(int categoryID)
		{
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString ,CommandType.Text , "SELECT ArticleID FROM News_Article WHERE CategoryID = " + categoryID , null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 更新点击数
		/// </summary>
		/// <param name="articleID"></param>
		/// <returns></returns>
		public int UpdateNewsHits(int articleID,int hits)
		{
			int ret = 0;
			string sql = "UPDATE News_Article SET	Hits = Hits + "+hits+" WHERE ArticleID = " + articleID;
			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text , sql , null);
			}
			catch
			{
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// 读取图片新闻的图片
		/// </summary>
		/// <param name="categoryID"></param>
		/// <returns></returns>
		public string GetNewsImage(int categoryID)
		{
			string sqlstr = "SELECT top 1 images FROM News_Article where IsShow = 1 and images <> ''";
			if (categoryID!=0) sqlstr += " and CategoryID ="+categoryID.ToString();
			sqlstr += " order by IsTop,IsHot,ArticleID desc";
			string imgsrc = "";
			try
			{
				object counts = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString ,CommandType.Text , sqlstr , null);
				// When no row matches and the scalar comes back null, ToString throws, and the
				// catch returns an empty string, just as it does for database errors.
				imgsrc = counts.ToString();
			}
			catch
			{
				imgsrc = "";
			}
			return imgsrc;
		}

		/// <summary>
		/// 读取图片新闻的ID
		/// </summary>
		/// <param name="categoryID"></param>
		/// <returns></returns>
		public string GetNewsID(int categoryID)
		{
			string sqlstr = "SELECT top 1 ArticleID FROM News_Article where IsShow = 1 and images <> ''";
			if (categoryID!=0) sqlstr += " and CategoryID ="+categoryID.ToString();
			sqlstr += " order by IsTop,IsHot,ArticleID desc";
			string newsID = "";
			try
			{
				object counts = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString ,CommandType.Text , sqlstr , null);
				newsID = counts.ToString();
			}
			catch
			{
				newsID = "";
			}
			return newsID;
		}

	}
}
