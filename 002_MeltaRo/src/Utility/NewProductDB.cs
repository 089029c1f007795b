/*
 * Maintains the NewProduct table of items for sale, through MeltaRoDB. Lists come in three forms:
 * open readers filtered by Number, Type or sold-out state; a paged DataTable from the listpagetext
 * stored procedure, which shows only Status 0 rows; and GetNewProductDetails for a single row.
 * UpdateNewProductAlreadyJoin adds to AlreadyJoin, while UpdateNewProduct overwrites it, and
 * ChangeStatus with 1 removes a product from the paged list. NewBuyDB.CreateOrders reads LowPrice
 * through GetNewProductValues.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Drawing.Imaging;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 新奇抢购数据访问类
	/// </summary>
	public class NewProductDB
	{	
		/// <summary>
		/// 查询新奇抢购产品列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewProducts(string number)
		{	
			string strSQL;
	
			// Only the ID and Picture columns come back; a null number is sent as an empty string.
			strSQL="SELECT NewProductID,Picture FROM NewProduct Where Number = @Number ORDER BY NewProductID";
			SqlParameter[] parms = { new SqlParameter("@Number", number == null ? "" : number) };
	
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, parms);
			return reader;
		}

		/// <summary>
		/// 查询新奇抢购产品列表
		/// </summary>
		/// <param name="type">新奇采购类型0抢购商品1新奇优惠2新奇特卖3新奇拍卖</param>
		/// <param name="number">新奇号码</param>
		/// <param name="already">0未抢购完或拍卖完1已抢购完或拍卖完</param>
		/// <returns></returns>
		public SqlDataReader GetNewProducts(int type, string number, int already)
		{	
			string strSQL;
	
			strSQL="SELECT * FROM NewProduct Where Type = " + type;
			// null also differs from "", so it adds the Number filter and, through the parameter
			// below, matches rows whose Number is empty. Only "" lists every number of the type.
			if(number != "")
				strSQL="SELECT * FROM NewProduct Where Type = " + type + " And Number = @Number";
			// Any value other than 1 adds no condition, so already 0 returns both finished and
			// unfinished items.
			if(already == 1)
				strSQL = strSQL + " And AlreadyJoin >= PeopleSum";
			strSQL = strSQL+" ORDER BY NewProductID";
			// The parameter is passed even when the SQL has no @Number; an unused parameter is
			// accepted by SQL Server.
			SqlParameter[] parms = { new SqlParameter("@Number", number == null ? "" : number) };
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, parms);
			return reader;
		}

		/// <summary>
		/// 获取新奇抢购采购商品
		/// </summary>
		/// <param name="type">新奇采购类型0抢购商品1新奇优惠2新奇特卖3新奇拍卖</param>
		/// <param name="CurPage">页索引</param>
		/// <param name="PageSize">每页大小</param>
		/// <param name="number">新奇号码</param>
		/// <param name="Products">返回记录总数</param>
		/// <returns>商品列表</returns>
		public DataTable GetNewProductsTable(int type, int CurPage, int PageSize, string number, ref int Products)
		{
			string strWhere="";
			string strOrder = " ORDER BY NewProductID";
			// "0" means every number of the type. Any other value filters on Number, and null
			// becomes ''. Example: type 2 and number "A1" give Type = 2 And Number = 'A1' AND
			// Status = 0.
			if(number == "0")
				strWhere="Type = "+type+" AND Status = 0";
			else
				strWhere="Type = "+type+" And Number = '"+(number == null ? "" : number.Replace("'","''"))+"' AND Status = 0";
			SqlParameter[] parms = {
								   new SqlParameter("@pagerows",System.Data.SqlDbType.Int),
								   new SqlParameter("@pageindex",System.Data.SqlDbType.Int),
								   new SqlParameter("@tab",System.Data.SqlDbType.NVarChar,500),
								   new SqlParameter("@keyid",System.Data.SqlDbType.NVarChar,50),
								   new SqlParameter("@total",System.Data.SqlDbType.NVarChar,3000),
								   new SqlParameter("@sort",System.Data.SqlDbType.NVarChar,50),
								   new SqlParameter("@kid",System.Data.SqlDbType.NVarChar,200),
								   new SqlParameter("@tt",System.Data.SqlDbType.NVarChar,50),
								   new SqlParameter("@rows",System.Data.SqlDbType.Int),
							   };
			// Values are set in declaration order: page size, page index, table, key column, the
			// where text, the order text, and "*" for both @kid and @tt.
			parms[0].Value = PageSize;
			parms[1].Value = CurPage;
			parms[2].Value = "NewProduct";
			parms[3].Value = "NewProductID";
			parms[4].Value = strWhere;
			parms[5].Value = strOrder;
			parms[6].Value = "*";
			parms[7].Value = "*";
			// @rows is the only output parameter; its value can be read into Products only after
			// ExecuteDataset has run.
			parms[8].Direction = System.Data.ParameterDirection.Output;
			DataSet ds = MeltaRo.DBUtility.MeltaRoDB.ExecuteDataset(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, System.Data.CommandType.StoredProcedure, "listpagetext", parms);
			Products =System.Convert.ToInt32(parms[8].Value);

			return ds.Tables[0];
		}

		/// <summary>
		/// 更新商品已抢购量
		/// </summary>
		/// <param name="newProductID">商品ID</param>
		/// <param name="alreadyJoin">抢购量</param>
		/// <returns></returns>
		public int UpdateNewProductAlreadyJoin(int newProductID, int alreadyJoin)
		{
			string strSQL;
			// The count is added to, not replaced: AlreadyJoin 5 with alreadyJoin 3 becomes 8, and
			// a negative value lowers it. The result is the number of rows affected, or -1 on
			// failure.
			strSQL="UPDATE NewProduct SET AlreadyJoin = AlreadyJoin + " + alreadyJoin +" WHERE NewProductID = "+newProductID+"";
			
			int returnvalue = 0;
			try
			{
				returnvalue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}
			return returnvalue;
		}

		/// <summary>
		/// 得到新奇抢购产品的值
		/// </summary>
		/// <returns></returns>
		public string GetNewProductValues(int newProductID, string args)
		{
			string args_value = "";
			// The lookup works as in NewNumberDB.GetNewNumberValues: no row or a NULL value yields
			// an empty string, which callers that parse the result must handle.
			string query = "SELECT "+QuoteColumn(args)+" FROM NewProduct where NewProductID = "+newProductID; 
			object temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query);
			if(temp != null)
			{		
				args_value = temp.ToString();
			}
			return args_value;
		}

		/// <summary>
		/// The name is wrapped in brackets with every ] doubled; null becomes [].
		/// </summary>
		private static string QuoteColumn(string name)
		{
			return "[" + (name == null ? "" : name.Trim()).Replace("]", "]]") + "]";
		}

		/// <summary>
		/// 更改抢购产品状态
		/// </summary>
		/// <param name="pID">抢购商品ID</param>
		/// <param name="newStatus">产品状态0正常1完成</param>
		public void ChangeStatus(int pID, int newStatus)
		{
			string strSql;
			// The Status docs use 1 for completed. GetNewProductsTable lists only Status 0, so
			// setting 1 drops the product from the paged list. Errors reach the caller.
			strSql="UPDATE NewProduct SET Status = " + newStatus + " WHERE NewProductID = " + pID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 查询新奇抢购产品列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewProducts()
		{	
			string strSQL;
			strSQL="SELECT * FROM NewProduct ORDER BY NewProductID";
	
			// The reader covers every product and is returned open for the caller to close.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			return reader;
		}

		/// <summary>
		/// 得到新奇抢购详细信息
		/// </summary>
		/// <param name="newProductID">新奇抢购ID</param>
		/// <returns>新奇抢购明细</returns>
		public NewProductDetails GetNewProductDetails(int newProductID)
		{
			string strSQL;
	
			// The column list fixes ordinals 1 to 15 read below.
			strSQL="SELECT NewProductID,ProductName,ProductNo,Picture,LowPrice,TopPrice,Range,PeopleSum,DateFrom,DateTo,Number,Discription,Type,AlreadyJoin,IsVote,Status FROM NewProduct WHERE\tNewProductID = " +  newProductID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			
			NewProductDetails newProductDetails = new NewProductDetails();
			// With no row, the returned object keeps its defaults, with NewProductID 0 and null
			// strings.
			if(reader.HasRows)
			{
				reader.Read();

				newProductDetails.NewProductID = newProductID;
				newProductDetails.ProductName = reader.GetString(1);
				newProductDetails.ProductNo = reader.GetString(2);
				newProductDetails.Picture = reader.GetString(3);
				newProductDetails.LowPrice = reader.GetDecimal(4);
				newProductDetails.TopPrice = reader.GetDecimal(5);
				newProductDetails.Range = reader.GetDecimal(6);
				newProductDetails.PeopleSum = reader.GetInt32(7);
				newProductDetails.DateFrom = reader.GetDateTime(8);
				newProductDetails.DateTo = reader.GetDateTime(9);
				newProductDetails.Number = reader.GetString(10);
				newProductDetails.Discription = reader.GetString(11);
				newProductDetails.Type = reader.GetInt32(12);
				newProductDetails.AlreadyJoin = reader.GetInt32(13);
				newProductDetails.IsVote = reader.GetInt32(14);
				newProductDetails.Status = reader.GetInt32(15);
			}
			reader.Close();
			return newProductDetails;
		}

		/// <summary>
		/// 增加一条新奇抢购产品表
		/// </summary>
		/// <param name="productName">产品名</param>
		/// <param name="productNo">产品编号</param>
		/// <param name="picture">图片</param>
		/// <param name="lowPrice">起始价格</param>
		/// <param name="topPrice">最高价格</param>
		/// <param name="range">加价幅度</param>
		/// <param name="peopleSum">抢购下限人数</param>
		/// <param name="dateFrom">起始时间</param>
		/// <param name="dateTo">终止时间</param>
		/// <returns>返回新奇抢购产品ID，-1 = 新奇抢购产品操作失败</returns>
		public int AddNewProduct(string productName, string productNo, string picture, decimal lowPrice, decimal topPrice, decimal range, int peopleSum, System.DateTime dateFrom, System.DateTime dateTo, string number, string discription, int type, int alreadyJoin, int isVote, int status)
		{
			
			// IDs are assigned as in NewNumberDB.AddNewNumber: NULL on an empty table becomes 1,
			// and this query runs outside the try.
			string query = "SELECT Max(NewProductID) + 1 FROM NewProduct"; 
			string strNewProductID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query).ToString();
			int newProductID = int.Parse(strNewProductID == ""? "1":strNewProductID.ToString());

			string strSQL;
	
			try
			{
				// Decimals and ints are concatenated as literals, strings have their quotes
				// doubled, and both dates use the "s" format. A null string argument throws inside
				// the try and yields -1.
				strSQL="INSERT INTO NewProduct (" + 
						 "NewProductID," + 
						 "ProductName," +  
						 "ProductNo," +  
						 "Picture," +  
						 "LowPrice," +  
						 "TopPrice," +  
						 "Range," +  
						 "PeopleSum," +  
						 "DateFrom," +
						 "DateTo," +
						 "Number," +
						 "Discription," +
						 "Type," +
						 "AlreadyJoin," +
						 "IsVote," +
						 "Status) VALUES (" + 
						 newProductID + ",'" + 
						 productName.Replace("'","''") + "','" +  
						 productNo.Replace("'","''") + "','" +  
						 picture.Replace("'","''") + "'," +  
						 lowPrice + "," +  
						 topPrice + "," +  
						 range + "," +  
						 peopleSum + ",'" +  
						 dateFrom.ToString("s") + "','" +  
						 dateTo.ToString("s") + "','" +  
						 number.Replace("'","''") + "','" +  
						 discription.Replace("'","''") + "'," +  
						 type + "," +  
						 alreadyJoin + "," +  
						 isVote + "," +  
						 status + ")";
				 MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				newProductID = -1;
			}
			return newProductID;
		}

		/// <summary>
		/// 更新一条新奇抢购产品
		/// </summary>
		/// <param name="newProductID">新奇抢购产品ID</param>
		/// <param name="productName">产品名</param>
		/// <param name="productNo">产品编号</param>
		/// <param name="picture">图片</param>
		/// <param name="lowPrice">起始价格</param>
		/// <param name="topPrice">最高价格</param>
		/// <param name="range">加价幅度</param>
		/// <param name="peopleSum">抢购下限人数</param>
		/// <param name="dateFrom">起始时间</param>
		/// <param name="dateTo">终止时间</param>
		/// <returns>返回影响行数，-1=操作失败</returns>
		public int UpdateNewProduct(int newProductID, string productName, string productNo, string picture, decimal lowPrice, decimal topPrice, decimal range, int peopleSum, System.DateTime dateFrom, System.DateTime dateTo, string number, string discription, int type, int alreadyJoin, int isVote, int status)
		{
			string strSQL;
	
			// Every column is overwritten, AlreadyJoin included, so an old count passed here
			// replaces increments made by UpdateNewProductAlreadyJoin. A null string argument
			// throws here, before the try.
			strSQL="UPDATE NewProduct SET" +
					 "\tProductName = '"  + productName.Replace("'","''") + 
					 "',ProductNo = '"  + productNo.Replace("'","''") + 
					 "',Picture = '"  + picture.Replace("'","''") + 
					 "',LowPrice = "  + lowPrice + 
					 ",TopPrice = "  + topPrice + 
					 ",Range = "  + range + 
					 ",PeopleSum = "  + peopleSum + 
					 ",DateFrom = '"  + dateFrom.ToString("s") + 
					 "',DateTo = '"  + dateTo.ToString("s") +
					 "',Number = '"  + number.Replace("'","''") +
					 "',Discription = '"  + discription.Replace("'","''") +
					 "',Type = "  + type +
					 ",AlreadyJoin = "  + alreadyJoin +
					 ",IsVote = "  + isVote + 
					 ",Status = "  + status +
					" WHERE NewProductID = " + newProductID;
			
			int returnvalue = 0;
			try
			{
				// The result is the number of rows affected, 0 for an unknown ID, or -1 on a
				// database error.
				returnvalue =MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}

			return returnvalue;
		}

		/// <summary>
		/// 删除新奇抢购产品
		/// </summary>
		/// <param name="newProductID">新奇抢购产品ID</param>
		/// <returns></returns>
		public int DeleteNewProduct(int newProductID)
		{
			string strSQL;
			strSQL="DELETE FROM NewProduct WHERE NewProductID = " + newProductID;
			
			int returnvalue = 0;
			try
			{
				// The result is the number of rows deleted or -1; this statement touches only
				// NewProduct, not NewBuy rows that refer to the item.
				returnvalue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}
			return returnvalue;

		}
	} // end of NewProductDB
} // end of namespace MeltaRo.Utility
