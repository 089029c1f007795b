/*
 * Provides data access for activity categories and their product links, for product reviews and
 * guest messages, and for members' receiver addresses, plus file-based settings for a
 * software-download section. Each Details class only holds fields, while each DB class builds SQL
 * text, runs it through MeltaRoDB with its shared connection string, and returns a Details object,
 * a DataTable, a count or an open SqlDataReader. Most write methods catch every exception and
 * return -1, and several count and score reads return 0 on failure, while the other reads let
 * exceptions propagate. New category, category-product and review IDs are computed as the table's
 * current maximum plus one. The download settings are read from, and written back in place to, a
 * config file under the application's base directory.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Runtime;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 活动栏目详细信息
	/// </summary>
	public class ActCatDetails
	{
		/// <summary>
		/// Data member for ActCatID
		/// </summary>
		public int ActCatID;
		/// <summary>
		/// Data member for CatName
		/// </summary>
		public string CatName;
		/// <summary>
		/// Data member for ActivityID
		/// </summary>
		public int ActivityID;
		/// <summary>
		/// Data member for ProducIDs
		/// </summary>
		public string ProductIDs;
	}
	/// <summary>
	/// 数据层类
	/// </summary>
	public class ActCatDB
	{
		/// <summary>
		/// 取得所有活动栏目
		/// </summary>
		public DataTable GetActCats(int activityID)
		{
			// Returns every column of each category belonging to the activity; an activity with no
			// categories gives an empty table.
			string sqlQuery = "SELECT * FROM ActCat WHERE ActivityID = "+activityID;
			return MeltaRo.DBUtility.MeltaRoDB.ExecuteDataTable(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
		}

		/// <summary>
		/// 取得活动栏目详细信息
		/// </summary>
		public ActCatDetails GetActCatDetails(int actCatID)
		{
			// Columns are selected in a fixed order because the reads below address them by
			// ordinal 1 to 3.
			string sqlQuery = "SELECT ActCatID,CatName,ActivityID,ProductIDs FROM ActCat WHERE ActCatID = "+actCatID;
			SqlDataReader reader = MeltaRo.DBUtility.MeltaRoDB.ExecuteReader(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			// When no row matches, this default object is returned, so a missing category shows as
			// ActCatID 0 with null name and product list.
			ActCatDetails actCatDetails = new ActCatDetails();
			if (reader.HasRows)
			{
				reader.Read();
				// The ID is copied from the argument rather than read from column 0, which holds
				// the same value because of the WHERE clause.
				actCatDetails.ActCatID = actCatID;
				actCatDetails.CatName = reader.GetString(1);
				actCatDetails.ActivityID = reader.GetInt32(2);
				// ProductIDs comes from the ActCat row itself; the category's product links are
				// kept separately in ActCatProduct, which AddActCatPdt fills and GetActCatPdtIDs
				// reads.
				actCatDetails.ProductIDs = reader.GetString(3);
			}
			// The reader is closed here, after every value has been copied out, because the
			// returned object does not keep it.
			reader.Close();

			return actCatDetails;
		}


		/// <summary>
		/// 添加活动栏目
		/// </summary>
		public int  AddActCat(string catName, int activityID, string productIDs, string sorts)
		{ 
		
			
			
			// The next category ID is the current highest plus one; with IDs 1, 2 and 5 present,
			// the new row gets 6.
			string sqlQuery2 = "SELECT Max(ActCatID) + 1 FROM ActCat";
			string resultStr2 = MeltaRo.DBUtility.MeltaRoDB.ExecuteScalar(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery2,null).ToString();
			// When the scalar's text is empty, as for a NULL maximum on an empty table, the first
			// category gets ID 1; this step sits outside the try, so its failures propagate.
			int actCatID = int.Parse((resultStr2=="") ? "1":resultStr2.ToString()); 
			//转换出错时设置为默认ID
			
				
				
			string sqlQuery = "INSERT INTO ActCat (ActCatID,CatName,ActivityID) VALUES (" +  actCatID + ",'" + catName.Replace("'", "''") + "'," +  activityID + ")";
			// The insert and the product links share this try, so a failure in either step,
			// including a sorts list shorter than productIDs, returns -1 instead of the new ID.
			try
			{
			
			  // The category row is written without its ProductIDs column; products are recorded
			  // only as ActCatProduct rows by the next call, which needs this row's ID.
			  MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			  //添加分类产品
			  AddActCatPdt(actCatID, productIDs, sorts);
                        }
			catch
			{
				// -1 marks failure; a real ID is always at least 1.
				actCatID = (-1);
                   
			}
			return actCatID;
		}
		/// <summary>
		/// 更新活动栏目
		/// </summary>
		/// <returns>更新操作的执行结果</returns>
		public int UpdateActCat(int actCatID, string catName, int activityID, string productIDs, string sorts)
		{
			// Stays 0 if the update matches no category; otherwise it becomes the row count of the
			// first statement.
			int resultCount = 0;
			
				
			// Single quotes in the name are doubled, so a name containing an apostrophe is stored
			// as written.
			string sqlQuery = "UPDATE ActCat Set CatName = '" + catName.Replace("'", "''") + "',ActivityID = " +  activityID + " Where ActCatID = " +  actCatID;
			try{
				// Only this statement's count is returned; the delete and re-insert of product
				// links below do not change it.
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
				//先删除后添加产品
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "delete from ActCatProduct where ActCatID = "+actCatID, null);
				//添加分类产品
				AddActCatPdt(actCatID, productIDs, sorts);
			}
			catch
			{
				// A failure in any of the three steps yields -1.
				resultCount = (-1);
			}
			return resultCount;
		}
		
		
		/// <summary>
		/// 添加活动栏目产品
		/// </summary>
		private void AddActCatPdt(int actCatID, string productIDs, string sorts)
		{
			//是否有产品
			if (productIDs != "")
			{
				// Products and sort values are paired by position: productIDs "12,7" with sorts
				// "3,1" gives product 12 with sort 3 and product 7 with sort 1.
				string[] p = productIDs.Split(',');
				// sorts must hold at least as many entries as productIDs; a shorter list makes
				// s[index] throw, which reaches the caller's catch.
				string[] s = sorts.Split(',');
				for (int index = 0; index < p.Length; index++)
				{
					// Each link row gets its ID just before its own insert, so the maximum already
					// includes rows added in earlier passes of this loop.
					string sqlQuery3 = "SELECT Max(ActCatProID) + 1 FROM ActCatProduct";
					string aa = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery3,null).ToString();
					//转换出错时设置为默认ID
					string actCatProID = (aa == "") ? "1" : aa;
					
					// Both numbers are parsed as integers and written back into the SQL text; "
					// 12" is accepted after Trim, while a non-numeric entry throws
					// FormatException.
					string sqlQuery4 = "insert into ActCatProduct "+
						"(ActCatProID,ActCatID,ProductID,Sort) values ("+
						actCatProID+","+
						actCatID+","+
						int.Parse(p[index].Trim())+","+
						int.Parse(s[index].Trim())+")";
					// Rows are inserted one at a time; if a later entry fails, link rows written
					// earlier in this call remain.
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery4,null);
				}
			}
		}
		//取得活动栏目当前产品ID
		public string GetActCatPdtIDs(int actCatID)
		{
			
			// Starts empty so a category with no listed products returns "".
			string pID = "";
			// Only links whose product exists, has Status 0 or more and IsForSale 1 are listed,
			// highest Sort first.
			string sqlQuery = "select ActCatProduct.ProductID From Product,ActCatProduct Where ActCatProduct.ProductID = Product.ProductID and ActCatID = "+actCatID +" and Status >= 0 and IsForSale = 1 order by ActCatProduct.Sort desc";
			SqlDataReader sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			while (sdr.Read())
			{
				// Each ID is followed by a comma; with products 5 then 9 the string reaches
				// "5,9,".
				pID += sdr[0]+",";
			}
			sdr.Close();
			if (pID != "")
			{
				// The trailing comma is removed, turning "5,9," into "5,9".
				pID = pID.TrimEnd(',');
			}  
			return pID;
		}

		/// <summary>
		/// 删除活动栏目
		/// </summary>
		/// <returns>删除操作的执行结果</returns>
		public int DeleteActCat(string actCatIDs, int actID) 
		{
			// Ends as the number of ActCat rows deleted, or -1 on failure.
			int resultCount = 0;

			//先删除关联产品
			try
			{
				// actCatIDs lists the categories to keep. Each entry is trimmed, parsed and
				// re-rendered, so " 4" becomes "4"; an empty or non-numeric entry throws and the
				// method returns -1 before anything is deleted.
				string safeActCatIDs = string.Join(",", Array.ConvertAll(actCatIDs.Split(','), id => int.Parse(id.Trim()).ToString()));
				// Product links go first, while the subquery can still find the categories through
				// ActCat; for activity 3 with categories 1, 2 and 4 and actCatIDs "1,4", only
				// category 2's links are removed.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, 
					"delete from ActCatProduct where ActCatID in (select ActCatID from ActCat where ActivityID = "+actID+")"+
					"  AND ActCatID Not In ("+safeActCatIDs+")",
					null);
			
				// The same categories are then deleted; the returned count covers only these rows,
				// 1 in the example above.
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
					"DELETE FROM ActCat Where ActivityID = "+actID + " AND ActCatID Not In ("+safeActCatIDs+")",null);
			
			}
			catch
			{
				resultCount =(-1);
			}
			return resultCount;
		}

		/// <summary>
		/// 根据栏目ID取得栏目产品信息
		/// </summary>
		public DataTable GetActCatPdts(int actCatID)
		{
			// Joins each link with its product under the same Status, IsForSale and Sort rules as
			// GetActCatPdtIDs; CategoryNo comes from the database function f_GetCategoryNo, whose
			// name is prefixed with the value of Utils.dbo.
			string sqlQuery = "select ActCatProduct.*,ProductName,CategoryID,"+MeltaRo.Common.Utils.dbo+"f_GetCategoryNo(CategoryID) As CategoryNo,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,SaleNum,ProductImg,ImgFolder,Img5 From Product,ActCatProduct Where ActCatProduct.ProductID = Product.ProductID and ActCatID = "+actCatID +" and Status >= 0 and IsForSale = 1 order by ActCatProduct.Sort desc";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
		}

	}//end class



	/// <summary>
	/// 首页配置文件：软件下载专区
	/// </summary>
	public class SoftDownConfigDetails
	{
		/// <summary>
		/// Data member for SiteName
		/// </summary>
		public string SiteName;
		/// <summary>
		/// Data member for LicenceType
		/// </summary>
		public string LicenceType;
		/// <summary>
		/// Data member for SoftwareLanguage
		/// </summary>
		public string SoftwareLanguage;
		/// <summary>
		/// Data member for SoftwareType
		/// </summary>
		public string SoftwareType;
		/// <summary>
		/// Data member for System
		/// </summary>
		public string System;
		/// <summary>
		/// Data member for DefaultSystem
		/// </summary>
		public string DefaultSystem;
	}

	/// <summary>
	/// 数据层类
	/// </summary>
	public class SoftDownConfigDB
	{
		/// <summary>
		/// 取得SoftDownConfig信息
		/// </summary>
		/// <returns>SoftDownConfigDetails</returns>
		public SoftDownConfigDetails GetSoftDownConfig()
		{
			// Settings with no entry in the file stay null in the returned object.
			SoftDownConfigDetails softDownConfigDetails = new SoftDownConfigDetails();

			XmlDocument XmlDoc = new XmlDocument();
			// The path is resolved against the application's base directory, so the file must sit
			// under files/localfiles there.
			string xmlPath = System.AppDomain.CurrentDomain.BaseDirectory + "files/localfiles/softdown.config";
			XmlDoc.Load(xmlPath); 
			// Index 1 is taken as the root element, which assumes exactly one node, such as an XML
			// declaration, comes before it; if that node is not named config, the settings object
			// comes back empty.
			XmlNode PNode = XmlDoc.ChildNodes[1];
			//节点名="config"
			if ( PNode.Name.ToLower() == "config") 
			{
				// Settings are read from the first child of the root, and each of its children
				// must carry Name and Value attributes.
				XmlNode CNode = PNode.ChildNodes[0];
				foreach (XmlNode CN in CNode)
				{
					// Names are matched after lower-casing, so "SiteName" and "sitename" both fill
					// SiteName; unknown names are ignored.
					switch(CN.Attributes["Name"].Value.ToLower())
					{
                        case "sitename":
                            softDownConfigDetails.SiteName = CN.Attributes["Value"].Value;
                            break;
                        case "licencetype":
                            softDownConfigDetails.LicenceType = CN.Attributes["Value"].Value;
                            break;
                        case "softwarelanguage":
                            softDownConfigDetails.SoftwareLanguage = CN.Attributes["Value"].Value;
                            break;
                        case "softwaretype":
                            softDownConfigDetails.SoftwareType = CN.Attributes["Value"].Value;
                            break;
                        case "system":
                            softDownConfigDetails.System = CN.Attributes["Value"].Value;
                            break;
                        case "defaultsystem":
                            softDownConfigDetails.DefaultSystem = CN.Attributes["Value"].Value;
                            break;
					}
				}
			}
			return softDownConfigDetails;
		}

		/// <summary>
		/// 更新系统设置
		/// </summary>
		public void UpdateSoftDownConfig(string siteName, string licenceType, string softwareLanguage, string softwareType, string system, string defautlSystem)
		{
			
			// Uses the same path and node layout as GetSoftDownConfig, so the two methods must be
			// changed together.
			string xmlPath = System.AppDomain.CurrentDomain.BaseDirectory + "files/localfiles/softdown.config";
			XmlDocument XmlDoc = new XmlDocument();
			XmlDoc.Load(xmlPath); 
			XmlNode PNode = XmlDoc.ChildNodes[1];
			//节点名="config"
			if ( PNode.Name.ToLower() == "config") 
			{
				XmlNode CNode = PNode.ChildNodes[0];
				// Only entries already in the file are updated; a setting with no element is not
				// added.
				foreach (XmlNode CN in CNode)
				{
					switch(CN.Attributes["Name"].Value.ToLower())
					{
                        case "sitename":
                            CN.Attributes["Value"].Value = siteName;
                            break;
                        case "licencetype":
                            CN.Attributes["Value"].Value = licenceType;
                            break;
                        case "softwarelanguage":
                            CN.Attributes["Value"].Value = softwareLanguage;
                            break;
                        case "softwaretype":
                            CN.Attributes["Value"].Value = softwareType;
                            break;
                        case "system":
                            CN.Attributes["Value"].Value = system;
                            break;
                        case "defaultsystem":
                            CN.Attributes["Value"].Value = defautlSystem;
                            break;
					}
				}
			}
			// The document is saved even when nothing matched, rewriting the file with its loaded
			// content.
			XmlDoc.Save(xmlPath);
		}
	}//end class

	/// <summary>
	/// 评论详细信息
	/// </summary>
	public class ReviewDetails
	{
		/// <summary>
		/// Data member for ReviewID
		/// </summary>
		public int ReviewID;
		/// <summary>
		/// Data member for ProductID
		/// </summary>
		public int ProductID;
		/// <summary>
		/// Data member for UserName
		/// </summary>
		public string UserName;
		/// <summary>
		/// Data member for Email
		/// </summary>
		public string Email;
		/// <summary>
		/// Data member for HideEmail
		/// </summary>
		public bool HideEmail;
		/// <summary>
		/// Data member for Body
		/// </summary>
		public string Body;
		/// <summary>
		/// Data member for Reply
		/// </summary>
		public string Reply;
		/// <summary>
		/// Data member for AddTime
		/// </summary>
		public DateTime AddTime;
		/// <summary>
		/// Data member for IP
		/// </summary>
		public string IP;
		/// <summary>
		/// Data member for MemberID
		/// </summary>
		public int MemberID;
		/// <summary>
		/// Data member for Status
		/// </summary>
		public int Status;
		/// <summary>
		/// Data member for Score
		/// </summary>
		public int Score;
	}
	/// <summary>
	/// 数据层类
	/// </summary>
	public class ReviewDB
	{
		/// <summary>
		/// 取得所有评论
		/// </summary>
		public SqlDataReader GetReviews()
		{
			// The reader is returned open; the caller reads and closes it, as the detail methods
			// here do with their own readers.
			string sqlQuery = "SELECT * FROM Review ORDER BY ReviewID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
		}
		/// <summary>
		/// 取得评论详细信息
		/// </summary>
		public ReviewDetails GetReviewDetails(int reviewID)
		{
			// The twelve columns are listed in the order the ordinal reads below expect; the "\t"
			// only separates WHERE from the condition.
			string sqlQuery = "SELECT ReviewID,ProductID,UserName,Email,HideEmail,Body,Reply,AddTime,IP,MemberID,Status,Score"+
				" FROM Review WHERE"+
				"\tReviewID = " + reviewID;

			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			// When no review matches, this object is returned with ReviewID 0, null strings and a
			// default AddTime.
			ReviewDetails reviewDetails = new ReviewDetails();
			if (reader.HasRows)
			{
				reader.Read();

				reviewDetails.ReviewID = reviewID;
				reviewDetails.ProductID = reader.GetInt32(1);
				reviewDetails.UserName = reader.GetString(2);
				reviewDetails.Email = reader.GetString(3);
				// HideEmail is true only when the text of the column value is exactly "1".
				reviewDetails.HideEmail = reader.GetValue(4).ToString()== "1";
				reviewDetails.Body = reader.GetString(5);
				reviewDetails.Reply = reader.GetString(6);
				reviewDetails.AddTime = reader.GetDateTime(7);
				reviewDetails.IP = reader.GetString(8);
				reviewDetails.MemberID = reader.GetInt32(9);
				reviewDetails.Status = reader.GetInt32(10);
				reviewDetails.Score = reader.GetInt32(11);

			}
			reader.Close();
			return reviewDetails;
		}

		/// <summary>
		/// 添加评论
		/// </summary>
		public int  AddReview(int productID, string userName, string email, bool hideEmail, string body, string reply, DateTime addTime, string iP, int memberID, int status, int score)
		{

			// Uses the same max-plus-one scheme as AddActCat: with highest ReviewID 41 the new
			// review gets 42, and an empty table starts at 1; this step is outside the try.
			string sqlQuery2 = "SELECT Max(ReviewID) + 1 FROM Review";
			string resultStr2 = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery2,null).ToString();
			int reviewID = int.Parse((resultStr2=="") ? "1":resultStr2.ToString()); //转换出错时设置为默认ID
			try
			{
				// Text fields have single quotes doubled, hideEmail becomes 1 or 0, and addTime is
				// written in the culture-independent "s" pattern yyyy-MM-ddTHH:mm:ss; a null text
				// argument makes Replace throw, which is caught and returns -1.
				string sqlQuery =
					"INSERT INTO Review (ReviewID,ProductID,UserName,Email,HideEmail,Body,Reply,AddTime,IP,MemberID,Status,Score) VALUES (" + 
					reviewID + "," +    productID + ",'" +    userName.Replace("'", "''") + "','" +    email.Replace("'", "''") + "'," +    (hideEmail ? "1" : "0") + ",'" +    body.Replace("'", "''") + "','" +    reply.Replace("'", "''") + "','" +    addTime.ToString("s") + "','" +    iP.Replace("'", "''") + "'," +    memberID + "," +    status + "," +    score + ")";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			}
			catch
			{
				reviewID = (-1);
			}
			return reviewID;
		}
		/// <summary>
		/// 更新评论
		/// </summary>
		/// <returns>更新操作的执行结果</returns>
		public int UpdateReview( int reviewID, string body, string reply, int status)
		{
			// Body and reply must not be null; the query is built before the try, so a null here
			// throws to the caller instead of returning -1.
			string sqlQuery =
				"UPDATE Review SET " +
				"Body = '" +    body.Replace("'", "''") + "'," +
				"Reply = '" +    reply.Replace("'", "''") + "'," +
				"Status = " +    status + 
				" WHERE ReviewID = " +    reviewID;
			int resultCount = 0;
			
			try
			{
				// The affected-row count is 0 when no review has this ID.
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			}
			catch
			{
				resultCount =(-1);
			}
			return resultCount;
			

		}
		/// <summary>
		/// 更新评论
		/// </summary>
		/// <returns>更新操作的执行结果</returns>
		public int UpdateReview( int reviewID, int status)
		{
			// Changes only Status and leaves body and reply as stored, so this overload has no
			// text to escape.
			string sqlQuery =
				"UPDATE Review SET " +
				"Status = " +    status + 
				" WHERE ReviewID = " +    reviewID;
			int resultCount = 0;
			
			try
			{
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			}
			catch
			{
				resultCount =(-1);
			}
			return resultCount;
		}
		/// <summary>
		/// 删除评论
		/// </summary>
		/// <returns>删除操作的执行结果</returns>
		public int DeleteReview(int reviewID)
		{

			// Returns the rows deleted: 0 for an unknown ID, -1 on error.
			string sqlQuery = "DELETE FROM Review WHERE ReviewID = " + reviewID;

			int resultCount = 0;
			try
			{
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			}
			catch
			{
				resultCount =(-1);
			}
			return resultCount;
		}

		/// <summary>
		/// 取得全部商品评论
		/// </summary>
		public SqlDataReader GetProductReviews()
		{
			// ProductID 0 marks guest messages, so <> 0 keeps product reviews; sorting by Reply
			// ascending puts reviews with an empty reply first, newest first among equal replies.
			string sqlQuery = "SELECT * FROM Review where ProductID <> 0 ORDER BY Reply,AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
		}

        /// <summary>
        /// 取得产品评论
        /// </summary>
		public DataTable GetProductReviewsHasScore(int productID)
		{
            // Only reviews with Status 1 and a nonzero score are included, newest first.
            string sqlQuery = "SELECT * FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0 ORDER BY AddTime DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			// The dataset's first table holds the query's only result set.
			return ds.Tables[0];
		}

		/// <summary>
		/// 取得尚无回复的商品评论数
		/// </summary>
		public int GetProductReviewsNoReply()
		{
			// A review counts as unanswered when Reply is the empty string; a NULL Reply is not
			// counted.
			string sqlQuery = "SELECT Count(*) FROM Review where ProductID <> 0 and Reply = ''";
			int count = 0;
			try
			{
				object tmpScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
				// Any failure, whether in the query or in parsing, leaves the count at 0.
				count = int.Parse(tmpScalar.ToString());
			}
			catch
			{
				count = 0;
			}

			return count;
		}


        /// <summary>
        /// 前台显示用户留言
        /// </summary>
        public DataTable GetFrontGuest()
        {
            // Guest messages are rows with ProductID 0; only those with Status 1 are returned
            // here.
            string sqlQuery = "SELECT * FROM Review WHERE ProductID = 0 and Status=1 ORDER BY AddTime DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            return ds.Tables[0];
        }


		/// <summary>
		/// 取得全部用户留言信息
		/// </summary>
		public DataTable GetGuest()
		{
            // Unlike GetFrontGuest, every status is included, with unanswered messages first.
            string sqlQuery = "SELECT * FROM Review WHERE ProductID = 0 ORDER BY Reply,AddTime DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            return ds.Tables[0];
		}

		/// <summary>
		/// 取得尚无回复的用户留言数
		/// </summary>
		public int GetGuestNoReply()
		{
			// Same count as GetProductReviewsNoReply, applied to guest messages with ProductID 0.
			string sqlQuery = "SELECT Count(*) FROM Review WHERE ProductID = 0 and Reply = ''";
			int count = 0;
			try
			{
				object tmpScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
				count = int.Parse(tmpScalar.ToString());
			}
			catch
			{
				count = 0;
			}

			return count;
		}

		/// <summary>
		/// 取得该产品最新评论
		/// </summary>
		public SqlDataReader GetTop10ProductReviews(int productID)
		{
			// At most ten Status 1 reviews of the product, newest first.
			string sqlQuery = "SELECT TOP 10 * FROM Review WHERE ProductID = " + productID + " and Status =1 ORDER BY AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
		}

		/// <summary>
		/// 取得满足条件的商品评论信息
		/// </summary>
		public DataTable GetProductReviews(int productID)
		{
			// Same filter as GetTop10ProductReviews without the limit, loaded into a table.
			string sqlQuery = "SELECT * FROM Review WHERE ProductID = " + productID + " and Status =1 ORDER BY AddTime DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 取得该商品评论的总部分总和
		/// </summary>
		public int GetProductReviewsScore(int productID)
		{
			// Scores 4, 5 and 3 give 12; with no matching reviews SUM returns NULL, whose text
			// does not parse, so the method returns 0.
			string sqlQuery = "SELECT sum(Score) FROM Review WHERE ProductID = " + productID+ " and Status =1 and Score <> 0";
			int count=0;
			try
			{
				object tmpScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
				count = int.Parse(tmpScalar.ToString());
			}
			catch
			{
				count = 0;
			}
			return count;
		}
        /// <summary>
        /// 取得该商品评论的平均分
        /// </summary>
        public int GetAVGProductReviewsScore(int productID)
        {
            // AVG over the integer Score column yields an integer, so scores 4 and 5 give 4; no
            // matching reviews give NULL and therefore 0.
            string sqlQuery = "SELECT avg(Score) FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0";
            int count = 0;
            try
            {
                object tmpScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
                count = int.Parse(tmpScalar.ToString());
            }
            catch
            {
                count = 0;
            }
            return count;
        }
		/// <summary>
		/// 取得全部商品评论
		/// </summary>
		public DataTable GetProductReviewsTable()
		{
			// Same query as GetProductReviews() without arguments, returned as a table instead of
			// an open reader.
			string sqlQuery = "SELECT * FROM Review where ProductID <> 0 ORDER BY Reply,AddTime DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
            return ds.Tables[0];
		}
		/// <summary>
		/// 取得指定数量的评论
		/// </summary>
		public SqlDataReader GetDefaultReviews(int topNumber)
		{
			// topNumber goes straight into TOP; 5 yields the five newest Status 1 entries, product
			// reviews and guest messages alike.
			string sqlQuery = "SELECT TOP " + topNumber + " * FROM Review WHERE Status =1 ORDER BY AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
		}

		/// <summary>
		/// 根据评论ID取得商品ID
		/// </summary>
		public int GetProductIDByReviewID(int reviewID)
		{
			string sqlQuery = "SELECT ProductID FROM Review where ReviewID=" + reviewID;
			int ProductID = 0;
			// For an unknown review the scalar is null and the method returns 0.
			object tmpScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
			if (tmpScalar != null)
			{
				ProductID = int.Parse(tmpScalar.ToString());
			}
			return ProductID;
		}

        /// <summary>
        /// 前台显示商品评论
        /// </summary>
        public SqlDataReader GetProductReviewss(int top)
        {
            // Newest first; Reply only orders entries that share the same AddTime.
            string sqlQuery = "SELECT Top " + top + " * FROM Review where ProductID <> 0 and Status =1 ORDER BY AddTime Desc,Reply";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }


        /// <summary>
        /// 前台显示用户留言
        /// </summary>
        public SqlDataReader GetReviewss(int top)
        {
            // Same as GetProductReviewss, applied to guest messages with ProductID 0.
            string sqlQuery = "SELECT Top " + top + " * FROM Review where ProductID = 0 and Status =1 ORDER BY AddTime Desc,Reply";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }

	}//end class

	/// <summary>
	/// 收货人地址详细信息
	/// </summary>
	public class ReceiverAddressDetails
	{
		/// <summary>
		/// Data member for ReceiverAddressID
		/// </summary>
		public int ReceiverAddressID;
		/// <summary>
		/// Data member for ReceiverAddressName
		/// </summary>
		public string ReceiverName;
		/// <summary>
		/// Data member for ReceiverAddress
		/// </summary>
		public string ReceiverAddress;
		/// <summary>
		/// Data member for ReceiverZip
		/// </summary>
		public string ReceiverZip;
		/// <summary>
		/// Data member for ReceiverPhone
		/// </summary>
		public string ReceiverPhone;
		/// <summary>
		/// Data member for ReceiverMobile
		/// </summary>
		public string ReceiverMobile;
		/// <summary>
		/// Data member for ReceiverEmail
		/// </summary>
		public string ReceiverEmail;
		/// <summary>
		/// Data member for MemberID
		/// </summary>
		public int MemberID;
		/// <summary>
		/// Data member for AddressID
		/// </summary>
		public string AddressID;
	}
	/// <summary>
	/// 数据层类
	/// </summary>
	public class ReceiverAddressDB
	{
		/// <summary>
		/// 取得所有收货人地址信息
		/// </summary>
		public SqlDataReader GetReceiverAddresss()
		{
			// All addresses of all members, in ID order; the reader is returned open for the
			// caller to close.
			string sqlQuery = "SELECT * FROM ReceiverAddress ORDER BY ReceiverAddressID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
		}
		/// <summary>
		/// 取得满足条件的收货人地址信息
		/// </summary>
		public SqlDataReader GetReceiverAddresss(int memberID)
		{
			string sqlQuery = "SELECT * FROM ReceiverAddress WHERE MemberID = " + memberID + " ORDER BY ReceiverAddressID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
		}
		/// <summary>
		/// 取得某会员的收货人地址数
		/// </summary>
		/// <param name="memberID">会员ID</param>
		public int GetReceiverAddressCount(int memberID)
		{
			string sqlQuery = "SELECT count(*) FROM ReceiverAddress WHERE MemberID = " + memberID;
			// The count is parsed from the scalar's text; unlike the review counts there is no
			// catch, so errors propagate.
			int AccountCount = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null).ToString());
			return AccountCount;
		}
		/// <summary>
		///  取得收货人地址信息详细信息
		/// </summary>
		public ReceiverAddressDetails GetReceiverAddressDetails(int receiverAddressID)
		{
			// The column order differs from the field order in ReceiverAddressDetails: MemberID is
			// ordinal 6, AddressID 7 and ReceiverEmail 8, matching the reads below.
			string sqlQuery = "SELECT ReceiverAddressID,ReceiverName,ReceiverAddress,ReceiverZip,ReceiverPhone,ReceiverMobile,MemberID,AddressID,ReceiverEmail FROM ReceiverAddress WHERE"+
				"\tReceiverAddressID = " + receiverAddressID;

			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			// If no row matches, this default object is returned with ReceiverAddressID 0.
			ReceiverAddressDetails receiverAddressDetails = new ReceiverAddressDetails();
			if (reader.HasRows)
			{
				reader.Read();
				receiverAddressDetails.ReceiverAddressID = receiverAddressID;
				receiverAddressDetails.ReceiverName = reader.GetString(1);
				receiverAddressDetails.ReceiverAddress = reader.GetString(2);
				receiverAddressDetails.ReceiverZip = reader.GetString(3);
				receiverAddressDetails.ReceiverPhone = reader.GetString(4);
				receiverAddressDetails.ReceiverMobile = reader.GetString(5);
				receiverAddressDetails.ReceiverEmail = reader.GetString(8);
				receiverAddressDetails.MemberID = reader.GetInt32(6);
				receiverAddressDetails.AddressID = reader.GetString(7);

			}
			reader.Close();
			return receiverAddressDetails;
		}
        //地址明细
        public DataTable GetAddrDetail(int addrID)
        {
            // Returns every column of the address as a table, empty when the ID is unknown.
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text, "select * from ReceiverAddress where ReceiverAddressID = "+addrID, null);
        }

		/// <summary>
		/// 添加收货人地址信息
		/// </summary>
		public int  AddReceiverAddress(string receiverName, string receiverAddress, string receiverZip, string receiverPhone, string receiverMobile, int memberID, string addressID, string receiverEmail)
		{
			// Unlike the other writes in this file, the values travel as typed parameters with the
			// sizes shown, so no quote doubling is applied.
			SqlParameter[] param = new SqlParameter[]{
														 MeltaRoDB.AddInParam("@ReceiverName",SqlDbType.NVarChar,50,receiverName),
														 MeltaRoDB.AddInParam("@ReceiverAddress",SqlDbType.NVarChar,200,receiverAddress),
														 MeltaRoDB.AddInParam("@ReceiverZip",SqlDbType.NVarChar,50,receiverZip),
														 MeltaRoDB.AddInParam("@ReceiverPhone",SqlDbType.NVarChar,50,receiverPhone),
														 MeltaRoDB.AddInParam("@ReceiverMobile",SqlDbType.NVarChar,50,receiverMobile),
														 MeltaRoDB.AddInParam("@MemberID",SqlDbType.Int,4,memberID),
														 MeltaRoDB.AddInParam("@AddressID",SqlDbType.NVarChar,50,addressID),
														 MeltaRoDB.AddInParam("@ReceiverEmail",SqlDbType.NVarChar,50,receiverEmail)
													 };
			// This ExecuteNonQuery overload takes no connection string and runs the stored
			// procedure; there is no catch, so failures propagate instead of returning -1.
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ReceiverAddress_Insert",param);
		}
		/// <summary>
		/// 更新收货人地址信息
		/// </summary>
		/// <returns>更新操作的执行结果</returns>
		public int UpdateReceiverAddress(int receiverAddressID, string receiverName, string receiverAddress, string receiverZip, string receiverPhone, string receiverMobile, int memberID, string addressID, string receiverEmail)
		{
			// Every text argument except receiverEmail must be non-null, since Replace is called
			// on it before the try; a null receiverEmail concatenates as empty and is stored as
			// ''.
			string sqlQuery =
				"UPDATE ReceiverAddress SET " +
				"ReceiverName = '" +    receiverName.Replace("'", "''") + "'," +
				"ReceiverAddress = '" +    receiverAddress.Replace("'", "''") + "'," +
				"ReceiverZip = '" +    receiverZip.Replace("'", "''") + "'," +
				"ReceiverPhone = '" +    receiverPhone.Replace("'", "''") + "'," +
				"ReceiverMobile = '" +    receiverMobile.Replace("'", "''") + "'," +
				"MemberID = " +    memberID + "," +
				"AddressID = '" +    addressID.Replace("'", "''") + "'," +
				"ReceiverEmail = '" +    (receiverEmail == null ? null : receiverEmail.Replace("'", "''")) + "'" +
				" WHERE ReceiverAddressID = " +    receiverAddressID;
			int resultCount = 0;
			
			try
			{
				// An affected-row count of 0 means no address has this ID.
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			}
			catch
			{
				resultCount =(-1);
			}
			return resultCount;
		}
		/// <summary>
		/// 删除收货人地址信息
		/// </summary>
		/// <returns>删除操作的执行结果</returns>
		public int DeleteReceiverAddress(int receiverAddressID)
		{
			// Removes the address by ID, returning the rows deleted, or -1 on error.
			string sqlQuery = "DELETE FROM ReceiverAddress WHERE ReceiverAddressID = " + receiverAddressID;
			int resultCount = 0;
			try
			{
				resultCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
			}
			catch
			{
				resultCount =(-1);
			}

			return resultCount;
		}

		/// <summary>
		/// 获取指定的收货人地址信息条数
		/// </summary>
		/// <returns>地址数</returns>
		public int GetMemberAddressCount(int memberID)
		{
			
			// COUNT(MemberID) gives the same number as GetReceiverAddressCount, because the filter
			// makes every counted MemberID non-null; errors propagate here too.
			string sqlQuery = "SELECT COUNT(MemberID) FROM ReceiverAddress where MemberID = " + memberID;
			int pddtCount = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null).ToString());
			return pddtCount;
		}

	}//end class
}
