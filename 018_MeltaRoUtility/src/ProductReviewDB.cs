/*
 * Reads, writes, audits and deletes ProductReview rows, joining Product, NewProduct, Gift, Member,
 * PdtTag and ReviewReply when a listing needs them. Text queries are built by concatenating ints
 * and regex-checked id or column strings, while free text goes in as SqlParameters.
 * Stored-procedure wrappers read their output parameters back by fixed array index, so the order
 * inside each parameters array must not change. Several instance methods turn an exception into -1
 * or 0, while among the static wrappers only BatchAddPdtReview catches exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Data access for ProductReview rows. Instance methods build SQL text against
	/// MeltaRoDB.ConnectionString, while the static methods call stored procedures and report their
	/// outcome through ref errorFlag/errorMsg.
	/// </summary>
	public class ProductReviewDB
	{
		#region 产品相关的业务逻辑
		
		/// <summary>
		/// Picks one visible review (Status 2) per reviewed product and lists those reviews with
		/// product and member data. First it groups ProductReview by product. Next it runs one
		/// query per product, choosing a random review or, when most is true, the one with the most
		/// ReviewReply rows. Last it filters the chosen ids by category, brand and tags. If no
		/// product has a visible review, the returned DataTable is empty and has no columns.
		/// </summary>
		public DataTable GetCommentProducts(int catID, int brandID, bool isFresh, bool isHot, bool most, int top)
		{
			DataTable dt = new DataTable();
			string reviewIDs = "";		//最热门的评论ids
			// Each product that has any review, in any status, gets one pass of the loop below.
			string sql = "select productid from ProductReview group by productid";//按产品分组查询
			DataTable res = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			for(int i = 0; i < res.Rows.Count; i++)
			{
				// ORDER BY newid() makes the single row a random one, so repeated calls can pick
				// different reviews.
				sql = "select top 1 productreviewID from productreview where productid = " + res.Rows[i]["productid"].ToString()  + " And status = 2 order by newid()";
				if(most)
				{
					// The count column is the number of replies to each review, and sorting it
					// descending keeps the most-replied review.
					sql = "select top 1 productreviewID,(select count(productreviewID) from ReviewReply as bb where bb.productreviewID = productreview.productreviewID) As count from productreview where productid = " + res.Rows[i]["productid"].ToString()  + " And status = 2 order by count desc";
				}
				// ExecuteScalar returns null when a product has no status-2 review, and
				// Convert.ToString turns that result into an empty string. Only the empty-string case is handled below.
				string innerid = Convert.ToString(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null));
				// Builds a comma list with no leading comma: ids 12 and 40 take it from "" to "12"
				// to "12,40". An empty innerid leaves the list as it is.
				reviewIDs += ((innerid != "")? ((reviewIDs != "")? ",":"") + innerid : "");
			}
			if(reviewIDs != "")
			{
				string tops = "";
				// A top of 0 leaves out the TOP clause and returns every matching row.
				if(top != 0)
					tops = " Top " + top;
				// The count column counts all reviews of the row's product, whatever their status,
				// not just the chosen one.
				sql = "Select " + tops + " ProductReview.ProductID,ThumbnailImg,ImgFolder,ProductName,ProductReview.Title,ProductReview.Body,ProductReview.AddTime,(Select Name From Member Where Member.MemberID = ProductReview.MemberID) As MemberName,(select count(productid) from ProductReview as bb  where bb.ProductID = ProductReview.ProductID group by productid) as count From ProductReview,Product Where ProductReview.ProductID = Product.ProductID ";
				// Keeps products whose f_GetCategoryNo value begins with that of catID. The
				// Product.Status and IsForSale conditions are added only in this branch, so they
				// apply only when catID is non-zero.
				if(catID != 0)
					sql += " And " + Common.Utils.dbo + "f_GetCategoryNo(CategoryID) Like (Cast(" + Common.Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%') And Product.Status > -1 and IsForSale = 1 ";
				if(brandID != 0)
					sql += " And BrandID = " + brandID;
				// isHot requires a PdtTag row with TagID 2 and isFresh one with TagID 6; setting
				// both requires both tags.
				if(isHot)
					sql += " And Product.ProductID In (Select ProductID From PdtTag Where TagID = 2)";
				if(isFresh)
					sql += " And Product.ProductID In (Select ProductID From PdtTag Where TagID = 6)";
				// Restricts the listing to the ids picked in the loop and shuffles the result
				// again with newid().
				sql += " And productreviewID in (" + reviewIDs + ") order by newid()";
				dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			}
			return dt;
		}
		#endregion
		#region 得到礼品购物、心得
		/// <summary>
		/// 得到心得
		/// </summary>
		/// <returns></returns>
		public DataTable GetPdtReviews(int topNum, int productID, int reviewType, int memberID, bool showPName)
		{
			// Lists reviews of one reviewType, newest id first. A productID of 0 covers all
			// products and a topNum of 0 returns all rows. With showPName the query joins the
			// table that matches reviewType to get the item name and images; reviewType values
			// outside 1 to 4 add no join.
			string sql = "";
			// The leading space keeps the field list apart from the "top N" text that is put
			// directly in front of it when topNum is non-zero.
			string fieldstr = " ProductReview.*";//查询字段
			string tablestr = "ProductReview";//表名	
			string searchstr = "";//搜索条件
			
			// A non-zero memberID also shows that member's own Status 1 reviews next to the Status
			// 2 ones; memberID 0 shows Status 2 only.
			if(memberID != 0)
				searchstr += "(ProductReview.Status=2 or (ProductReview.Status=1 AND ProductReview.MemberID=" + memberID + "))";
			else
				searchstr += " ProductReview.Status=2";
			if(productID != 0)
				searchstr += " AND ProductReview.ProductID = " + productID;	
			searchstr += " AND ProductReview.ReviewType = " + reviewType;
			if(showPName)
			{
				switch(reviewType)
				{
					case 1://产品
						// The comma join with these WHERE conditions is an inner join, so a review
						// whose product has no matching Category row is dropped.
						tablestr += ",Product,Category";
						fieldstr += ",Product.ProductName,Product.ProductImg,Product.ThumbnailImg,Product.CategoryID,Category.CategoryNo,imgFolder,Img5,MemberPrice";
						searchstr += " AND Product.ProductID = ProductReview.ProductID and Product.CategoryID= Category.CategoryID";
						break;
					// Types 2 and 3 share the NewProduct table, matched on NewProductID.
					case 2:
					case 3://新品、热销
						tablestr += ",NewProduct";
						fieldstr += ",NewProduct.ProductName,Picture";
						searchstr += " AND NewProduct.NewProductID = ProductReview.ProductID";
						break;
					case 4://礼品
						tablestr += ",Gift";
						// GiftName is aliased to ProductName, the column name the other review
						// types return.
						fieldstr += ",Gift.GiftName as ProductName,ThumbnailImg";
						searchstr += " AND Gift.GiftID = ProductReview.ProductID";
						break;
				}
			}
			// For topNum 5, productID 0, memberID 0, reviewType 4 and showPName the text reads:
			// select top 5 ProductReview.*,Gift.GiftName as ProductName,ThumbnailImg from
			// ProductReview,Gift where ProductReview.Status=2 AND ProductReview.ReviewType = 4 AND
			// Gift.GiftID = ProductReview.ProductID ORDER BY ProductReviewID DESC.
			sql = "select " + ((topNum != 0)? "top " + topNum : "") + fieldstr + " from " + tablestr + " where " + searchstr + " ORDER BY ProductReviewID DESC";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}
		/// <summary>
		/// Loads one review by id into a ProductReviewDetails by column ordinal, so the SELECT
		/// column order must match the indexes read below. When no row matches, the model comes
		/// back with default values, including ProductReviewID 0. Columns 1 to 13 and 18 are read
		/// on the assumption that they are non-null; the guarded columns keep their defaults when
		/// NULL.
		/// </summary>
		public ProductReviewDetails GetProductReviewDetails(int productReviewID)
		{
			string sql = "SELECT ProductReviewID,ProductID,MemberID,Title,Body,Score,AddTime,IP,YesNum,NotNum,Status,MemberName,MemberScore,ReviewType,IsToMessage,OrderID,OrderNo,OrderTime,SupplierID,IsReply,Auditor,AuditorName,AuditTime,AuditorIP,AuditRemark" +
							" FROM ProductReview WHERE ProductReviewID = " + productReviewID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			
			ProductReviewDetails model = new ProductReviewDetails();
			if(reader.HasRows)
			{
				reader.Read();
				// The id comes from the argument rather than column 0, which the WHERE clause
				// makes equal to it.
				model.ProductReviewID = productReviewID;
				model.ProductID = reader.GetInt32(1);
				model.MemberID = reader.GetInt32(2);
				model.Title = reader.GetString(3);
				model.Body = reader.GetString(4);
				model.Score = reader.GetInt32(5);
				model.AddTime = reader.GetDateTime(6);
				model.IP = reader.GetString(7);
				model.YesNum = reader.GetInt32(8);
				model.NotNum = reader.GetInt32(9);
				model.Status = reader.GetInt32(10);
				model.MemberName = reader.GetString(11);
				model.MemberScore = reader.GetInt32(12);
				model.ReviewType = reader.GetInt32(13);
				// IsToMessage is true only when the stored value's text is "1". Any other value,
				// including NULL, gives false.
				model.IsToMessage = reader.GetValue(14).ToString() == "1";
				if(!reader.IsDBNull(15)) model.OrderID = reader.GetInt32(15);
				if(!reader.IsDBNull(16)) model.OrderNo = reader.GetString(16);
				if(!reader.IsDBNull(17)) model.OrderTime = reader.GetDateTime(17);
				model.SupplierID = Common.Utils.Parse<int>(reader.GetInt32(18),0);
				if(!reader.IsDBNull(19)) model.IsReply = reader.GetBoolean(19);
				if(!reader.IsDBNull(20)) model.Auditor = reader.GetInt32(20);
				if(!reader.IsDBNull(21)) model.AuditorName = reader.GetString(21);
				if(!reader.IsDBNull(22)) model.AuditTime = reader.GetDateTime(22);
				if(!reader.IsDBNull(23)) model.AuditorIP = reader.GetString(23);
				if(!reader.IsDBNull(24)) model.AuditRemark = reader.GetString(24);
			}
			reader.Close();
			return model;
		}
		/// <summary>
		/// 增加商品评论
		/// </summary>
		/// <param name="orderID">订单ID</param>
		/// <param name="orderProductID">订单综合ID</param>
		/// <param name="productID">商品ID</param>
		/// <param name="memberID">会员编号</param>
		/// <param name="title">标题</param>
		/// <param name="body">内容</param>
		/// <param name="score">评价等级</param>
		/// <param name="ip">ip地址</param>
		/// <param name="membername">会员昵称</param>
		/// <param name="memberScore">会员积分</param>	
		/// <param name="reviewType">评论类型</param>		
		/// <param name="isToMessage">是发送到消息区</param>
		///<param name="errorFlag">操作错误标识</param>
		///<param name="errorMsg">出错信息</param>
		public static void AddProductReview(int orderID, int orderProductID, int productID, int memberID, string title, string body, int score, string ip, string membername, int memberScore, int reviewType, bool isToMessage, ref int errorFlag, ref string errorMsg)
		{
			// The two output parameters sit at indexes 12 and 13, and the reads after the call
			// depend on those positions.
			SqlParameter[] parameters = {
										MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID),
										MeltaRoDB.AddInParam("@orderproductid",SqlDbType.Int,4,orderProductID),
										MeltaRoDB.AddInParam("@productID",SqlDbType.Int,4,productID),
										MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
										MeltaRoDB.AddInParam("@title",SqlDbType.VarChar,510,title),
										MeltaRoDB.AddInParam("@body",SqlDbType.NText,0,body),
										MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,score),
										MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,40,ip),
										MeltaRoDB.AddInParam("@memberName",SqlDbType.VarChar,100,membername),
										MeltaRoDB.AddInParam("@memberScore",SqlDbType.Int,4,memberScore),
										MeltaRoDB.AddInParam("@reviewType",SqlDbType.Int,4,reviewType),
										MeltaRoDB.AddInParam("@isToMessage",SqlDbType.TinyInt,1,isToMessage),
										MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
										MeltaRoDB.AddOutParam("@errorMessage",SqlDbType.NVarChar,100)
										};
			// No exception is caught here, so a failing call throws to the caller and leaves
			// errorFlag and errorMsg unchanged.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ProductReview_Insert", parameters);

			errorFlag = Convert.ToInt32(parameters[12].Value);
			errorMsg = parameters[13].Value.ToString();
		}
		/// <summary>
		/// Runs XpProc_ProductReview_Check for one order line, product and member and returns only
		/// its flag and message. Those outputs are read from indexes 4 and 5, so any new parameter
		/// goes after them or the reads must move.
		/// </summary>
		public static void CheckProductReview(int orderID, int orderProductID, int productID, int memberID, ref int errorFlag, ref string errorMsg)
		{
		   SqlParameter[] parameters = {
									   MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID),
									   MeltaRoDB.AddInParam("@orderProductID",SqlDbType.Int,4,orderProductID),
									   MeltaRoDB.AddInParam("@productID",SqlDbType.Int,4,productID),
									   MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
									   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.NVarChar,100)

								   };
		   MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ProductReview_Check", parameters);

		   errorFlag = Convert.ToInt32(parameters[4].Value);
		   errorMsg = parameters[5].Value.ToString();
		}
		/// <summary>
		/// 更新ProductReview表记录
		/// </summary>
		/// <returns>-1:失败；其他:影响的行数</returns>
		public int UpdateProductReview(int productReviewID, int productID, int memberID, string title, string body, int score, DateTime addTime, 
									   string iP, int yesNum, int notNum, int status, string memberName, int memberScore, int reviewType)
		{
			// Rewrites every editable column of one review. Numbers are inlined into the SQL,
			// while the strings and the date go in as parameters. It returns the number of rows
			// affected, 0 when no review has that id and -1 when the command throws.
			int result = 0;
			string sql = "UPDATE ProductReview Set ProductID = " + productID + ",MemberID = " + memberID + ",Title = @title,Body = @body" + 
						",Score = " + score + ",AddTime = @addTime,IP = @ip,YesNum = " + yesNum + ",NotNum = " + notNum + 
						",Status = " + status + ",MemberName = @memberName,MemberScore = " + memberScore + ",ReviewType = " + reviewType + " Where ProductReviewID = " + productReviewID;
			SqlParameter[] parameters = {
										new SqlParameter("@title", title),
										new SqlParameter("@body", body),
										new SqlParameter("@addTime", addTime),
										new SqlParameter("@ip", iP),
										new SqlParameter("@memberName", memberName)
									};
    		try
    		{
    		    result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sql,parameters);
    		}
    		catch
    		{
    		    result = -1;
    		}
    		return result;
		}
		/// <summary>
		/// 得到会员评论列表
		/// </summary>
		/// <param name="CurPage">当前页</param>
		/// <param name="PageSize">每页行数</param>
		/// <param name="status">是否评论 0＝未评论 1＝已评论</param>
		/// <param name="memberID">会员ID</param>
		/// <param name="totalCount">输出：总条数</param>
		/// <returns>DataSet</returns>
		public DataSet GetListByMember(int CurPage, int PageSize, int status, int memberID, ref int totalCount)
		{
			//SQL查询字符串
			string searchstr = " MemberID = " + memberID;//搜索条件
			string sortstr = " ORDER BY ProductReviewID DESC";
			
			// A status of 0 keeps Status 0 rows and 1 keeps Status 1 or 2. Any other value adds no
			// status filter and lists all of the member's reviews.
			switch(status)
			{
				case 0://未评论
					searchstr += " AND ProductReview.Status=0";
					break;
				case 1://已评论
					searchstr += " AND (ProductReview.Status=1 or ProductReview.Status=2)";
					break;
			}

			// Takes the item name from Product, NewProduct or Gift according to ReviewType. The
			// CASE has no ELSE, so it gives NULL for any other type.
			string productNameColumn = "(select case ReviewType when 1"+			
			" then (select ProductName from Product where ProductID = ProductReview.ProductID)"+
			" when 2 then (select ProductName from NewProduct where NewProductID = ProductReview.ProductID)"+
			" when 3 then (select ProductName from NewProduct where NewProductID = ProductReview.ProductID)"+
			" when 4 then (select GiftName from Gift where GiftID = ProductReview.ProductID)"+
			" end) as ProductName";
			SqlParameter[] parameters = {
				new SqlParameter("@pagerows", SqlDbType.Int),
				new SqlParameter("@pageindex", SqlDbType.Int),
				new SqlParameter("@tab", SqlDbType.NVarChar,50),
				new SqlParameter("@keyid", SqlDbType.NVarChar,50),
				new SqlParameter("@total", SqlDbType.NVarChar,4000),
				new SqlParameter("@sort", SqlDbType.NVarChar,50),
				new SqlParameter("@kid", SqlDbType.NVarChar, 500),
				new SqlParameter("@tt", SqlDbType.NVarChar, 50),
				new SqlParameter("@rows", SqlDbType.Int) };

			// These values feed listpagetext: page size and page number, table and key column, the
			// WHERE text in @total, the ORDER BY text, the column list in @kid and "*" in @tt.
			parameters[0].Value = PageSize;
			parameters[1].Value = CurPage;
			parameters[2].Value = "ProductReview";
			parameters[3].Value = "ProductReviewID";
			parameters[4].Value = searchstr;
			parameters[5].Value = sortstr;
			parameters[6].Value = "ProductReview.*," + productNameColumn;
			parameters[7].Value = "*";
			parameters[8].Direction = ParameterDirection.Output;
		   
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parameters);
			// @rows is the only output and is read back as the total row count after the call.
			totalCount = Convert.ToInt32(parameters[8].Value);
			return ds;
		}
		#endregion

		#region 通过存储过程,获取评论列表和评论总数
		/// <summary>
        /// 通过存储过程,获取评论列表和评论总数
        /// </summary>
        /// <param name="CurPage">当前页,从1算起</param>
        /// <param name="PageSize">每页含有的记录数</param>
		/// <param name="productID">产品ID 0为搜索全部</param>
		///<param name="score">评论等级 null为搜索全部</param>
		///<param name="status">评论显示状态 0未审核 1显示 2不显示 -1为搜索全部</param>
		///<param name="memberID">会员ID null为搜索全部</param>
		///<param name="reviewType">评论类型</param>
		///<param name="isGetMemberGroupInfo">是否获取会员分组信息</param>
		///<param name="isShowPName">是否返回产品名</param>
		///<param name="searchType">搜索类型</param>
		///<param name="keyword">关键词</param>		
		///<param name="startTime">开始时间</param>
		///<param name="endTime">结束时间</param>
        /// <param name="totalCount">返回总记录数</param>
		///<param name="errorFlag">操作错误标识</param>
		///<param name="errorMsg">出错信息</param>
		/// <returns>满足条件的记录集</returns>
		public static DataTable GetPdtReveiwList(int curPage, int pageSize, int productID, int? score, int status, int? memberID, int reviewType, bool isGetMemberGroupInfo, 
												 bool isShowPName,int? searchType,string keyword,string startTime,string endTime,ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// Hands filtering and paging to XpProc_PdtReviewList_Get. Its three outputs come
			// first, at indexes 0 to 2, and the reads after the call depend on that order.
			DataTable dt = new DataTable();
			SqlParameter[] parameters = {
										MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
										MeltaRoDB.AddOutParam("@totalCount",SqlDbType.Int,4),
										MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
										MeltaRoDB.AddInParam("@curPage",SqlDbType.Int,4,curPage),
										MeltaRoDB.AddInParam("@pageSize",SqlDbType.Int,4,pageSize),
										MeltaRoDB.AddInParam("@productID",SqlDbType.Int,4,productID),
										MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,score),
										MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
										MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
										MeltaRoDB.AddInParam("@reviewType",SqlDbType.Int,4,reviewType),
										MeltaRoDB.AddInParam("@isGetMemberGroupInfo",SqlDbType.Bit,1,isGetMemberGroupInfo),
										MeltaRoDB.AddInParam("@isShowPName",SqlDbType.Bit,1,isShowPName),
										MeltaRoDB.AddInParam("@searchType",SqlDbType.Int,4,searchType),
										MeltaRoDB.AddInParam("@keyword",SqlDbType.NVarChar,100,keyword),
										MeltaRoDB.AddInParam("@startTime",SqlDbType.VarChar,10,startTime),
										MeltaRoDB.AddInParam("@endTime",SqlDbType.VarChar,10,endTime)
									};
			dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtReviewList_Get", parameters);
			errorFlag = Convert.ToInt32(parameters[0].Value);
			totalCount = Convert.ToInt32(parameters[1].Value);
			errorMsg = parameters[2].Value.ToString();
			return dt;
		}
		#endregion


		#region 数量
		/// <summary>
		/// 会员是否可以评论
		/// </summary>
		/// <param name="productID">产品ID</param>
		/// <param name="memberID">会员ID</param>
		/// <returns>会员对该产品的评论数，失败时为0</returns>
		public int IsCanReview(int productID, int memberID)
		{
			// Returns how many reviews, of any status or type, this member has for this product.
			// An exception returns 0, the same as having no reviews.
			int result = 0;
			string sql = "SELECT COUNT(*) FROM ProductReview WHERE ProductID = " + productID + " AND MemberID = " + memberID;
			try
			{
				// COUNT(*) comes back as an int, which the direct cast relies on.
				result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
			}
			return result;			
			
		}
		#endregion
		#region 评论有用数量

		/// <summary>
		/// 更新指定列的值
		/// </summary>
		public int UpdateColumn(int productReviewID, string columnName, string strValue)
		{
			// Sets one named column of one review to strValue. columnName must be one or more
			// letters, digits or underscores: "YesNum" passes, while "YesNum=0" returns -1 before
			// any query runs. The value itself goes in as a parameter. It returns the rows
			// affected, 0 for an unknown id and -1 on exception.
			int result = 0;
			if(!Regex.IsMatch(columnName ?? "", @"^\w+$"))
				return -1;
			string sql = "UPDATE ProductReview Set " + columnName + " = @value Where ProductReviewID = " + productReviewID;
			SqlParameter[] parameters = {
										new SqlParameter("@value", strValue)
									};
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sql,parameters);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		#region 评分结果
		/// <summary>
		/// 增加评分
		/// </summary>
		/// <param name="productReviewID">评论ID</param>
		/// <param name="columnName">要加1的列名</param>
		/// <returns>-1:失败，其他:影响的行数</returns>
		public int UpdateVot(int productReviewID, string columnName)
		{
			// Adds one to a column of one review, so a YesNum of 3 becomes 4. The column name gets
			// the same word-character check as in UpdateColumn. It returns the rows affected, 0
			// for an unknown id and -1 on rejection or exception.
			int result = 0;
			if(!Regex.IsMatch(columnName ?? "", @"^\w+$"))
				return -1;
			string sql = "UPDATE ProductReview Set " + columnName + " = " + columnName + "+1 Where ProductReviewID = " + productReviewID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		#endregion

		#endregion
		/// <summary>
		/// 根据商品评论ID 删除商品评论记录
		/// </summary>		
		/// <returns>-1:失败；其他:删除的行数</returns>
		public int DeleteProductReview(string productReviewIDs)
		{
			// productReviewIDs may contain only digits, whitespace and commas, such as "3, 7,12";
			// anything else returns -1 without touching the database. A string the pattern accepts
			// but SQL rejects, such as "3,,7", fails in the command and also returns -1.
			int result = 0;
			if(!Regex.IsMatch(productReviewIDs ?? "", @"^[\d\s,]+$"))
				return -1;
			string sql = "DELETE FROM ProductReview Where ProductReviewID IN (" + productReviewIDs + ")";
			try
			{
                //删除评论回应
			    new ReviewReplyDB().DeleteReviewReplyByReviewID(productReviewIDs);

				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		#region 管理相关
		/// <summary>
		/// 修改商品评论相关信息
		/// </summary>
		/// <param name="prid">评论ID</param>
		/// <param name="status">状态 0：未审核 1：审核通过 2：不显示</param>
		/// <param name="auditor">审核管理员编号</param>
		/// <param name="auditorName">审核管理员名称</param>
		/// <param name="auditorIP">审核IP</param>
		/// <param name="remark">审核备注</param>
		public static void UpdateProductReview(int prid, int status, int auditor, string auditorName, string auditorIP, string remark, ref int errorFlag)
		{
			// Records an audit decision through XpProc_ProductReview_Update. The flag is read from
			// index 6, the last entry, so the parameters must keep this order. Exceptions are not
			// caught.
			SqlParameter[] parameters = {
										MeltaRoDB.AddInParam("@prid",SqlDbType.Int,4,prid),
										MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
										MeltaRoDB.AddInParam("@auditor",SqlDbType.Int,4,auditor),
										MeltaRoDB.AddInParam("@auditorName",SqlDbType.VarChar,20,auditorName),
										MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,20,auditorIP),
										MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,200,remark),
										MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4)
									};
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ProductReview_Update", parameters);
			errorFlag = Convert.ToInt32(parameters[6].Value);
		}
		/// <summary>
		/// 批量删除商品评论
		/// </summary>
		/// <param name="prids">评论ID，用逗号隔开</param>
		/// <param name="auditor">操作管理员编号</param>
		/// <param name="auditorName">操作管理员名称</param>
		/// <param name="auditorIP">操作IP</param>
		public static void DeleteProductReview(string prids, int auditor, string auditorName, string auditorIP, ref int errorFlag)
		{
			// Passes the id list to XpProc_ProductReview_Delete with no format check here and
			// reads its flag from index 0. Exceptions are not caught.
			SqlParameter[] parameters = {
										MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
										MeltaRoDB.AddInParam("@prids",SqlDbType.VarChar,300,prids),
										MeltaRoDB.AddInParam("@auditor",SqlDbType.Int,4,auditor),
										MeltaRoDB.AddInParam("@auditorName",SqlDbType.VarChar,20,auditorName),
										MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,20,auditorIP)
									};
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ProductReview_Delete", parameters);
			errorFlag = Convert.ToInt32(parameters[0].Value);
		}
		/// <summary>
		/// 根据商品IDs 得到评论的IDs ,用逗号隔开
		/// </summary>
		/// <param name="productIDs"></param>
		/// <returns></returns>
		public string GetReviewIDsByPID(string productIDs)
		{
			// Returns "" when productIDs is null or holds anything but digits, whitespace and
			// commas. Review ids are joined with commas and the trailing comma is cut off, so rows
			// 5 and 9 give "5,9," and then "5,9". DeleteProductReview(string) accepts that form.
			string reviews = "";
			if(!Regex.IsMatch(productIDs ?? "", @"^[\d\s,]+$"))
				return reviews;
			string sql = "select ProductReviewID from ProductReview where ProductID in (" + productIDs + ")";
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			while(reader.Read())
			{
				reviews += reader[0] + ",";
			}
			reader.Close();
			if(reviews != "")
			{
				reviews = reviews.Substring(0, reviews.Length - 1);
			}
			return reviews;
		}

		#endregion
		#region 得到评论报表
		/// <summary>
		/// 得到产品平均评分结果
		/// </summary>
		/// <param name="productID"></param>
		/// <returns></returns>
		public int GetReviewAvgScore(int productID)
		{
			// AVG over the integer Score column yields an integer, so scores 4 and 5 average to 4.
			// isnull turns the NULL of a product with no reviews into 0, which keeps the int cast
			// valid.
			string sql = "select isnull(avg(Score),0) from ProductReview where ProductID = " + productID;
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		/// <summary>
		/// 获取还没有评论的产品
		/// </summary>
		/// <returns></returns>
		public DataTable GetNotReviewProduct(int memberID)
		{
			// Only the member id is passed; which products count as unreviewed is decided by
			// XpProc_NotReviewProduct_Select.
			SqlParameter[] parameters = {
										MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID)
									};
			return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_NotReviewProduct_Select", parameters);
		}
		#endregion

		#region 会员评论相关
		public static void BatchAddPdtReview(int productID, string title, string body, int score, DateTime addtime, string memberName, string ip, int operatorID, string operatorName, ref int errorFlag, ref string errorMsg)
		{
			// Sends a review with its author name, time, IP and the operator's id and name to
			// XpProc_PdtReview_BatchAdd. The outputs sit at indexes 0 and 1.
			SqlParameter[] parameters = {
									   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
									   MeltaRoDB.AddInParam("@productID",SqlDbType.Int,4,productID),
									   MeltaRoDB.AddInParam("@title",SqlDbType.NVarChar,255,title),
									   MeltaRoDB.AddInParam("@body",SqlDbType.NText,0,body),
									   MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,score),
									   MeltaRoDB.AddInParam("@addTime",SqlDbType.DateTime,8,addtime),
									   MeltaRoDB.AddInParam("@memberName",SqlDbType.NVarChar,50,memberName),
									   MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,40,ip),
									   MeltaRoDB.AddInParam("@operatorID",SqlDbType.Int,4,operatorID),
									   MeltaRoDB.AddInParam("@operatorName",SqlDbType.VarChar,20,operatorName)
								   };

			try
			{
				MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PdtReview_BatchAdd", parameters);

				errorFlag = Convert.ToInt32(parameters[0].Value);
				errorMsg = parameters[1].Value.ToString();
			}
			catch(Exception)
			{
				// Any exception, including one raised while reading the outputs, sets errorFlag to
				// 1 and errorMsg to a fixed message.
				errorFlag = 1;
				errorMsg = "访问数据库出错";
			}
		}
		#endregion
	}
}
