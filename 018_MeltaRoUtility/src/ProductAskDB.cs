/*
 * Reads and writes product questions (ProductAsk rows), their replies, votes and hide flag in SQL
 * Server through the MeltaRoDB helper. ProductAskDetails is the plain row holder that
 * GetProductAskDetails fills. The instance methods build SQL text directly, and the static methods
 * pass typed parameters to stored procedures. The write methods signal failure by returning -1
 * instead of throwing, while the procedure-based methods return status through output parameters
 * that can be read only after the call returns. One update procedure and one list procedure are
 * each shared by two methods that send different parameter sets.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Mirrors the ProductAsk columns that GetProductAskDetails reads by ordinal. IsToMessage and
	/// IsHide are stored as 1 and 0 when AddProductAsk inserts a row.
	/// </summary>
	public class ProductAskDetails
	{
		public int ProductAskID, ProductID, MemberID;
		public string Body;
		public DateTime AddTime;
		public string IP, Reply;
		public DateTime ReplyTime;
		public string AdminName;
		public int YesNum, NotNum, Status;
		public string MemberName;
		public bool IsToMessage;
		public int SupplierID;
        public bool IsHide;
	}


	/// <summary>
	/// 产品咨询(ProductAsk)数据访问类
	/// </summary>
	public class ProductAskDB
	{
		/// <summary>
		/// Returns an open reader over every ProductAsk column in id order. The reader is returned
		/// unread, so the caller must close it.
		/// </summary>
		public System.Data.SqlClient.SqlDataReader GetProductAsks()
		{
			string commandText="SELECT * FROM ProductAsk ORDER BY ProductAskID";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
		}

		public ProductAskDetails GetProductAskDetails(int productAskID)
		{
			// The column order in this SELECT fixes the ordinals read below, where 0 is
			// ProductAskID and 15 is IsHide. Adding or moving a column means renumbering every Get
			// call.
			string commandText="SELECT ProductAskID,ProductID,MemberID,Body,AddTime,IP,Reply,ReplyTime,AdminName,YesNum,NotNum,Status,MemberName,IsToMessage ,SupplierID,IsHide" + 
				" FROM ProductAsk WHERE ProductAskID = "+productAskID;
			System.Data.SqlClient.SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
			// The object is created before the row check, so a missing id returns an object with
			// default fields (ids 0, strings null) rather than null. Callers have to inspect a
			// field, not the reference.
			ProductAskDetails productAskDetails=new ProductAskDetails();
			if (dr.HasRows)
			{
				dr.Read();

				// Copied from the argument instead of ordinal 0, which holds the same value
				// because of the WHERE clause.
				productAskDetails.ProductAskID = productAskID;
				productAskDetails.ProductID = dr.GetInt32(1);
				productAskDetails.MemberID = dr.GetInt32(2);
				productAskDetails.Body = dr.GetString(3);
				productAskDetails.AddTime = dr.GetDateTime(4);
				productAskDetails.IP = dr.GetString(5);
				productAskDetails.Reply = dr.GetString(6);
				productAskDetails.ReplyTime = dr.GetDateTime(7);
				productAskDetails.AdminName = dr.GetString(8);
				productAskDetails.YesNum = dr.GetInt32(9);
				productAskDetails.NotNum = dr.GetInt32(10);
				productAskDetails.Status = dr.GetInt32(11);
				productAskDetails.MemberName = dr.GetString(12);
				// True only when the column's text form is exactly "1". Any other value, including
				// 0, gives false.
				productAskDetails.IsToMessage = ((dr.GetValue(13).ToString()==("1"))?(true):(false));
				productAskDetails.SupplierID = dr.GetInt32(14);
                productAskDetails.IsHide = dr.GetBoolean(15);
			}
			// The reader is closed whether or not a row was found. The returned object holds only
			// copied values.
			dr.Close();
			return productAskDetails;
		}

		public int AddProductAsk(int productID, int memberID, string body, DateTime addTime, string iP, DateTime replyTime, string adminName, int yesNum, int notNum, int status, string memberName, bool isToMessage, int supplierID, bool isHide)
		{
			// Computes the next id as the current maximum plus one. For example, with ids up to 41
			// the scalar is 42. On an empty table MAX yields NULL, whose text is empty, and the
			// parse below then turns it into 1.
			string tempStr=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(ProductAskID) + 1 FROM ProductAsk").ToString();
			int productAskID=int.Parse((tempStr==("")?("1"):(tempStr.ToString())));

			// Reply is written as an empty literal because a new question has no reply text. Every
			// other value is passed as a parameter.
			string commandText="INSERT INTO ProductAsk (ProductAskID,ProductID,MemberID,Body,AddTime,IP,Reply,ReplyTime,AdminName,YesNum,NotNum,Status,MemberName,IsToMessage,SupplierID,IsHide) VALUES ("+
				"@ProductAskID,@ProductID,@MemberID,@Body,@AddTime,@IP,'',@ReplyTime,@AdminName,@YesNum,@NotNum,@Status,@MemberName,@IsToMessage,@SupplierID,@IsHide)";
			// The two booleans are converted to 1 and 0 for IsToMessage and IsHide.
			SqlParameter[] parms = new SqlParameter[]{
														 new SqlParameter("@ProductAskID", productAskID),
														 new SqlParameter("@ProductID", productID),
														 new SqlParameter("@MemberID", memberID),
														 new SqlParameter("@Body", body),
														 new SqlParameter("@AddTime", addTime),
														 new SqlParameter("@IP", iP),
														 new SqlParameter("@ReplyTime", replyTime),
														 new SqlParameter("@AdminName", adminName),
														 new SqlParameter("@YesNum", yesNum),
														 new SqlParameter("@NotNum", notNum),
														 new SqlParameter("@Status", status),
														 new SqlParameter("@MemberName", memberName),
														 new SqlParameter("@IsToMessage", isToMessage?1:0),
														 new SqlParameter("@SupplierID", supplierID),
														 new SqlParameter("@IsHide", isHide ? 1 : 0)};

			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText,parms);
			}
			catch
			{
				// Any failure in the insert makes the return value -1. On success the caller gets
				// the id computed above, not a value read back from the table.
				productAskID=-1;
			}

			return productAskID;
		}

		public int DeleteProductAsk(string productAskIDs)
		{
			int result=0;
			// Accepts only comma-separated runs of digits with optional spaces, such as "3,
			// 17,42". Null or anything else returns -1 without touching the database. The accepted
			// text is spliced directly into the IN list.
			if (productAskIDs == null || !Regex.IsMatch(productAskIDs, @"^\s*\d+\s*(,\s*\d+\s*)*$"))
			{
				return -1;
			}
			string commandText="DELETE FROM ProductAsk Where ProductAskID IN ("+productAskIDs+")";
			try
			{
				// Returns the number of rows deleted, which is 0 when none of the ids exist. An
				// exception becomes -1.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
			}
			catch
			{
				result=-1;
			}
			return result;
		}

		/// <summary>
		/// Follows the same pattern and validation as DeleteProductAsk but matches on ProductID, so
		/// it removes every question on the listed products.
		/// </summary>
		public int DeletePdtAskByPID(string productIDs)
		{
			int result=0;
			if (productIDs == null || !Regex.IsMatch(productIDs, @"^\s*\d+\s*(,\s*\d+\s*)*$"))
			{
				return -1;
			}
			string commandText="DELETE FROM ProductAsk Where ProductID IN ("+productIDs+")";
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
			}
			catch
			{
				result=-1;
			}
			return result;
		}

		/// <summary>
		/// 根据会员ID获取咨询分页列表
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetListByMemberID(int CurPage, int PageSize, int status, int memberID, ref int totalCount  )
		{
			// The leading 1=1 lets every later condition start with AND, whichever filters get
			// added.
			string _where =" 1=1 ";
			string _sort=" ";//字段排序		

			// Status 0 keeps only unanswered rows (status 0), and status 1 keeps status 1 or 2.
			// Any other value adds no status filter, so all of the member's questions are listed.
			switch(status)
			{
				case 0:	_where +=" and ProductAsk.Status=0";break;
				case 1: _where +=" and (ProductAsk.Status=1 or ProductAsk.Status=2)";break;
			} 
  	 
			// Joins Product so each row can carry ProductName. For status 1 and member 7 the
			// clause becomes: 1=1 and (ProductAsk.Status=1 or ProductAsk.Status=2) AND MemberID =
			// 7 AND Product.ProductID = ProductAsk.ProductID.
			_where += " AND MemberID = "+memberID+" AND Product.ProductID = ProductAsk.ProductID";

			_sort =" ORDER BY ProductAskID DESC" ;
			//声明参数
			SqlParameter[] parms = new SqlParameter[]{
														 new SqlParameter("@pagerows",SqlDbType.Int),						
				                                         new SqlParameter("@pageindex",SqlDbType.Int),						 
														 new SqlParameter("@tab",SqlDbType.NVarChar,50),
														 new SqlParameter("@keyid",SqlDbType.NVarChar,50),
														 new SqlParameter("@total",SqlDbType.NVarChar,4000),
														 new SqlParameter("@sort",SqlDbType.NVarChar,50),						 
														 new SqlParameter("@kid",SqlDbType.NVarChar,350),
														 new SqlParameter("@tt",SqlDbType.NVarChar,50),
														 new SqlParameter("@rows", SqlDbType.Int)};
			//执行时存储过程赋值
			parms[0].Value = PageSize;
			parms[1].Value = CurPage;			
			// The paging procedure receives the table list, key column, filter, sort and column
			// list as strings and builds the query from them.
			parms[2].Value = "ProductAsk,Product";
			parms[3].Value = "ProductAskID";
			// The WHERE text goes into the parameter named @total and the column list into @kid.
			// Names and array positions must stay in step with what listpagetext expects.
			parms[4].Value = _where;
			parms[5].Value = _sort;
			// ProductID, AddTime and Status carry a table prefix, which picks the ProductAsk copy
			// in the joined result.
			parms[6].Value = "ProductAskID,ProductAsk.ProductID,MemberID,Body,ProductAsk.AddTime,IP,Reply,ReplyTime,AdminName,YesNum,NotNum,ProductAsk.Status,MemberName,Product.ProductName";
			parms[7].Value = "*";
			
			parms[8].Direction = ParameterDirection.Output;
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"listpagetext", parms);
			
			// @rows is an output parameter, so its value exists only after ExecuteDataset has
			// returned.
			totalCount= Convert.ToInt32(parms[8].Value);
			return ds;
		}

		/// <summary>
		/// 投票
		/// </summary>
		/// <param name="productAskID">投票的咨询ID</param>
		/// <param name="columnName">(YesNum:有用,NotNum:无用)要增加的类型</param>
		/// <returns></returns>
		public int UpdateVot(int productAskID, string columnName)
		{
			int result=0;
			// The column name is spliced into the SQL, so only YesNum or NotNum (in any letter
			// case) is accepted. Anything else returns -1 and no query runs.
			if (!string.Equals(columnName, "YesNum", StringComparison.OrdinalIgnoreCase) && !string.Equals(columnName, "NotNum", StringComparison.OrdinalIgnoreCase))
			{
				return -1;
			}
			// The increment happens inside one UPDATE statement, so each call adds exactly one to
			// the stored count. The method returns 1 for an existing id, 0 when no row matches,
			// and -1 on failure.
			string commandText = "UPDATE ProductAsk Set "+columnName+" = "+columnName+"+1 Where ProductAskID = "+productAskID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
			}
			catch
			{
				result=-1;
			}
			return result;
		}

		/////////////////////////////////////////////////
        //扩展增加


		/// <summary>
		/// 更新产品的促销期号和促销结束日期
		/// </summary>
		/// <param name="productID">产品ID</param>
		/// <param name="piNo">促销期号</param>
		/// <param name="PiEndTime">促销结束日期</param>
		/// <returns>是否更新成功标识</returns>
		public int UpdatePromotionals(int productID, string piNo, string PiEndTime)
		{
			int result = 0;

			// Updates the Product table, not ProductAsk. The end date is passed as a string
			// parameter, so the server does the conversion.
			string commandText = "update Product set PiNo=@PiNo," +
				"PiEndTime=@PiEndTime where productID=" + productID;
			SqlParameter[] parms = new SqlParameter[]{
														 new SqlParameter("@PiNo", piNo),
														 new SqlParameter("@PiEndTime", PiEndTime)};

			try
			{
				// Returns the number of rows updated: 0 for an unknown product id, -1 on any
				// exception.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, commandText, parms);
			}
			catch
			{
				result = -1;
			}

			return result;
		}



		/// <summary>
		/// 用存储过程获得产品咨询详情
		/// </summary>
		/// <param name="productAskID"></param>
		/// <returns></returns>
		public static DataTable GetPdtAsk(int productAskID)
		{
			System.Data.SqlClient.SqlParameter[] prams ={
															MeltaRoDB.AddInParam("aid", System.Data.SqlDbType.Int, 4, productAskID)
														};

			// The only input is aid; the layout of the returned table is decided by
			// XpProc_PdtAsk_Select.
			return MeltaRoDB.ExecuteDataTable(System.Data.CommandType.StoredProcedure, "XpProc_PdtAsk_Select", prams);
		}

		/// <summary>
		/// 更新产品咨询(不能便是改产品和会员)
		/// </summary>
		/// <param name="paid">咨询ID</param>
		/// <param name="operatorID">操作员ID</param>
		/// <param name="realName">操作员姓名</param>
		/// <param name="reply">回复</param>
		/// <param name="status">状态</param>
        /// <param name="isHide">是否隐藏</param>
        /// <param name="isOnlyChangeHide">是否只有更新隐藏字段</param>
		/// <param name="errorFlag"></param>
		/// <param name="errorMsg"></param>
		public static void UpdateProductAsk(int paid, int operatorID, string realName, string reply, int status, bool isHide, bool isOnlyChangeHide, ref int errorFlag, ref string errorMsg)
		{
			// The two output parameters sit at indices 0 and 1, which is where the reads after the
			// call look. Reordering this array would read the wrong values.
			System.Data.SqlClient.SqlParameter[] prams ={
															MeltaRoDB.AddOutParam("errorflag", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddOutParam("errormsg", System.Data.SqlDbType.VarChar, 200),
															MeltaRoDB.AddInParam("paid", System.Data.SqlDbType.Int, 4, paid),
															MeltaRoDB.AddInParam("operatorid", System.Data.SqlDbType.Int, 4, operatorID),
															MeltaRoDB.AddInParam("realName", System.Data.SqlDbType.VarChar, 200, realName),
															MeltaRoDB.AddInParam("reply", System.Data.SqlDbType.VarChar, 1024, reply),
															MeltaRoDB.AddInParam("status", System.Data.SqlDbType.Int, 4, status),
															MeltaRoDB.AddInParam("ishide", System.Data.SqlDbType.Bit, 1, isHide),
                                                            MeltaRoDB.AddInParam("@isonlychangehide", System.Data.SqlDbType.Bit, 1, isOnlyChangeHide),
														};

			// Unlike the instance methods, this call does not catch exceptions, so they reach the
			// caller.
			MeltaRoDB.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "XpProc_PdtAsk_Update", prams);

			// Output values are read only after execution. Utils.Parse is given 1 and the message
			// 操作失败 as defaults in case the procedure leaves them unset.
			errorFlag = Utils.Parse(prams[0].Value, 1);
			errorMsg = Utils.Parse(prams[1].Value, "操作失败");
		}

		/// <summary>
		/// 用存储过程获得最近的产品咨询
		/// </summary>
		/// <param name="sid">分店ID</param>
		/// <returns></returns>
		public static DataTable GetNewPdtAsk(int sid)
		{
			System.Data.SqlClient.SqlParameter[] prams ={
															MeltaRoDB.AddInParam("sid", System.Data.SqlDbType.Int, 4, sid)
														};

			// Sends only sid. Which questions count as recent is decided inside
			// XpProc_NewPdtAsk_Select.
			return MeltaRoDB.ExecuteDataTable(System.Data.CommandType.StoredProcedure, "XpProc_NewPdtAsk_Select", prams);
		}

		/// <summary>
		/// 获得产品咨询列表(带搜索功能)
		/// </summary>
		/// <param name="pageNo">当前页</param>
		/// <param name="pageSize">每页个记录数</param>
		/// <param name="searchType">控制按哪个类型搜索(1:咨询的ID;2:咨询内容;3:回复内容;4:产品名称;5:产品编号;6:会员名称:7:根据条件查)</param>
		/// <param name="keyword">咨询的ID或者关健字</param>
		/// <param name="status">咨询状态(-1:不限 0:未回复 1:已回复 2:回复并悬挂为最新回复)</param>
        /// <param name="isHide">与状态表交集 前台是否隐藏(-1:不限 0:不隐藏 1:隐藏)</param>
		/// <param name="productName">产品名称(控制searchType为2时以下几类搜索有效1.根据咨询的ID搜索，2.根据咨询内容搜索 3.根据会员名称搜索)</param>
		/// <param name="productID">产品ID(控制searchType为2时以下几类搜索有效2.根据咨询内容搜索 3.根据会员名称搜索)</param>
		/// <param name="memberName">会员名(控制searchType为2时以下几类搜索有效1.根据咨询的ID搜索，2.根据咨询内容搜索)</param>
		/// <param name="startAddTime">咨询起始时间(控制searchType为2时以下几类搜索有效1.根据咨询的ID搜索，2.根据咨询内容搜索 3.根据会员名称搜索)</param>
		/// <param name="endAddTime">咨询终止时间(控制searchType为2时以下几类搜索有效1.根据咨询的ID搜索，2.根据咨询内容搜索 3.根据会员名称搜索)</param>
		/// <param name="startReplyTime">回复起始时间(控制searchType为2时以下几类搜索有效1.根据咨询的ID搜索，3.根据回复内容搜索)</param>
		/// <param name="endReplyTime">回复终止时间(控制searchType为2时以下几类搜索有效1.根据咨询的ID搜索，3.根据回复内容搜索)</param>
		/// <param name="supplierID">0:全部 -1:不查改字段:供应商ID(供应商看到的咨询数据-供应商只能看）</param>
		/// <param name="isBackGround">是否后台管理员</param>
		/// <param name="totalCount">总记录数</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="errorFlag">错误标识</param>
		/// <param name="errorMsg">错误信息</param>
		/// <returns></returns>
		public static DataTable GetProductAsk(int pageNo, int pageSize, int searchType, string keyword, int status, int isHide, string productName, int productID, string memberName, string startAddTime, string endAddTime, string startReplyTime, string endReplyTime, int supplierID, bool isBackGround, string sortType, ref int totalCount, ref int totalPage, ref int errorFlag, ref string errorMsg)
		{
			// Outputs occupy indices 0 to 3 (error flag, error message, total count, total page)
			// and are read by index after execution, so any new parameter belongs after them.
			// searchType tells the procedure how to interpret keyword, and the date bounds are
			// sent as VarChar(50) strings.
			System.Data.SqlClient.SqlParameter[] prams ={
															MeltaRoDB.AddOutParam("@errorFlag", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddOutParam("@errorMsg", System.Data.SqlDbType.VarChar, 200),
															MeltaRoDB.AddOutParam("@totalcount", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddOutParam("@totalpage", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddInParam("@pageNo", System.Data.SqlDbType.Int, 4, pageNo),
															MeltaRoDB.AddInParam("@PageSize", System.Data.SqlDbType.Int, 4, pageSize),
															MeltaRoDB.AddInParam("@searchType", System.Data.SqlDbType.Int, 4, searchType),
															MeltaRoDB.AddInParam("@keyword", System.Data.SqlDbType.VarChar, 50, keyword),
															MeltaRoDB.AddInParam("@status", System.Data.SqlDbType.Int, 4, status),
															MeltaRoDB.AddInParam("@ishide", System.Data.SqlDbType.Int, 4, isHide),
															MeltaRoDB.AddInParam("@productname", System.Data.SqlDbType.VarChar, 50, productName),
															MeltaRoDB.AddInParam("@productid", System.Data.SqlDbType.Int, 4, productID),
															MeltaRoDB.AddInParam("@membername", System.Data.SqlDbType.VarChar, 50, memberName),
															MeltaRoDB.AddInParam("@startaddtime", System.Data.SqlDbType.VarChar, 50, startAddTime),
															MeltaRoDB.AddInParam("@endaddtime", System.Data.SqlDbType.VarChar, 50, endAddTime),
															MeltaRoDB.AddInParam("@startreplytime", System.Data.SqlDbType.VarChar, 50, startReplyTime),
															MeltaRoDB.AddInParam("@endreplytime", System.Data.SqlDbType.VarChar, 50, endReplyTime),
															MeltaRoDB.AddInParam("@supplierid", System.Data.SqlDbType.Int, 4, supplierID),
															MeltaRoDB.AddInParam("@isbackground", System.Data.SqlDbType.Bit, 1, isBackGround),
															MeltaRoDB.AddInParam("@sorttype", System.Data.SqlDbType.VarChar, 50, sortType)
														};

			// Uses the same XpProc_PdtAsk_Get procedure as the shorter overload, which sends a
			// different parameter set, so the procedure is called with both shapes.
			DataTable dt = MeltaRoDB.ExecuteDataTable(System.Data.CommandType.StoredProcedure, "XpProc_PdtAsk_Get", prams);
			// If the procedure leaves these outputs unset, the counts default to 0 and the error
			// flag to 1.
			totalCount = Utils.Parse(prams[2].Value, 0);
			totalPage = Utils.Parse(prams[3].Value, 0);
			errorFlag = Utils.Parse(prams[0].Value, 1);
			errorMsg = Utils.Parse(prams[1].Value, "操作失败");
			return dt;
		}

		/// <summary>
		/// 获得产品咨询列表(带搜索功能前台老代码)
		/// </summary>
		/// <param name="pageNo">当前页</param>
		/// <param name="pageSize">每页个记录数</param>
		/// <param name="productID">产品ID</param>
		/// <param name="memberID">会员ID</param>
		/// <param name="isBackGround">是否后台管理员</param>
		/// <param name="totalCount">总记录数</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="errorFlag">错误标识</param>
		/// <param name="errorMsg">错误信息</param>
		/// <returns></returns>
		public static DataTable GetProductAsk(int pageNo, int pageSize, int productID, int memberID, bool isBackGround, string sortType, ref int totalCount, ref int totalPage, ref int errorFlag, ref string errorMsg)
		{
			// Sends only page, page size, product, member, back-office flag and sort, including
			// @memberid, which the search overload does not send. The output indices 0 to 3 match
			// that overload's reads.
			System.Data.SqlClient.SqlParameter[] prams ={
															MeltaRoDB.AddOutParam("@errorFlag", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddOutParam("@errorMsg", System.Data.SqlDbType.VarChar, 200),
															MeltaRoDB.AddOutParam("@totalcount", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddOutParam("@totalpage", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddInParam("@pageNo", System.Data.SqlDbType.Int, 4, pageNo),
															MeltaRoDB.AddInParam("@PageSize", System.Data.SqlDbType.Int, 4, pageSize),
															MeltaRoDB.AddInParam("@productid", System.Data.SqlDbType.Int, 4, productID),
															MeltaRoDB.AddInParam("@memberid", System.Data.SqlDbType.Int, 4, memberID),
															MeltaRoDB.AddInParam("@isbackground", System.Data.SqlDbType.Bit, 1, isBackGround),
															MeltaRoDB.AddInParam("@sorttype", System.Data.SqlDbType.VarChar, 50, sortType)
														};

			// Same procedure, and the outputs are read the same way and with the same defaults as
			// the search overload.
			DataTable dt = MeltaRoDB.ExecuteDataTable(System.Data.CommandType.StoredProcedure, "XpProc_PdtAsk_Get", prams);
			totalCount = Utils.Parse(prams[2].Value, 0);
			totalPage = Utils.Parse(prams[3].Value, 0);
			errorFlag = Utils.Parse(prams[0].Value, 1);
			errorMsg = Utils.Parse(prams[1].Value, "操作失败");
			return dt;
		}

		/// <summary>
		/// 产品咨询是否隐藏的操作(不能便是改产品和会员)
		/// </summary>
		/// <param name="paid">咨询ID</param>
        /// <param name="isOnlyChangeHide">是否只有更新隐藏字段</param>
		/// <param name="errorFlag"></param>
		/// <param name="errorMsg"></param>
        public static void UpdateIsHide(int paid, bool isOnlyChangeHide, ref int errorFlag, ref string errorMsg)
		{
			// Reuses XpProc_PdtAsk_Update with only the id and the hide-only flag, leaving out
			// reply, status and operator.
			System.Data.SqlClient.SqlParameter[] prams ={
															MeltaRoDB.AddOutParam("@errorFlag", System.Data.SqlDbType.Int, 4),
															MeltaRoDB.AddOutParam("@errorMsg", System.Data.SqlDbType.VarChar, 200),
															MeltaRoDB.AddInParam("@paid", System.Data.SqlDbType.Int, 4, paid),
                                                            MeltaRoDB.AddInParam("@isOnlyChangeHide", System.Data.SqlDbType.Bit, 1, isOnlyChangeHide)
														};

			// Exceptions from the procedure call are not caught here.
			MeltaRoDB.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "XpProc_PdtAsk_Update", prams);

			// Same defaults as UpdateProductAsk: flag 1 and the message 操作失败 when an output is
			// unset.
			errorFlag = Utils.Parse(prams[0].Value, 1);
			errorMsg = Utils.Parse(prams[1].Value, "操作失败");
		}
	}
}
