/*
 * Reads and maintains the BuyLimit table of time-limited offers, each row joining a product to a
 * category with a limit price, a start and end time and a remaining quantity. Most methods build
 * one SQL statement and hand it to MeltaRoDB's ExecuteScalar, ExecuteNonQuery, ExecuteReader or
 * ExecuteDataTable helpers, while the static members and the batch update go through stored
 * procedures. Whether an offer is running is decided in SQL against the database server's
 * GetDate() clock. The write methods catch any exception and return -1, so callers have to check
 * the returned number rather than wait for an exception.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    public partial class BuyLimitDB
    {
        /// <summary>
        /// Returns the Quantity of the first row the query yields for the product, by turning the
        /// scalar to text and parsing it as an int.
        /// </summary>
        public int GetLimitedQuantity(int productID)
        {
            string cmdText = "select Quantity from BuyLimit where ProductID = " + productID;
            return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, cmdText).ToString());
        }

        /// <summary>
        /// 按类别Id获得出售时间数据表
        /// </summary>
        /// <param name="catID"></param>
        /// <returns></returns>
		public DataTable GetBuyLimits(int catID)
		{
			// Lists every offer row of one category joined to its product's name and member price,
			// in BuyLimitID order, whatever its time window or remaining stock.
			string cmdText = "SELECT BuyLimit.ProductID,ProductName,MemberPrice,LimitPrice,BuyLimit.StartTime,BuyLimit.EndTime,BuyLimit.Quantity FROM BuyLimit,Product Where BuyLimit.ProductID = Product.ProductID And BuyLimit.CategoryID = " + catID + " ORDER BY BuyLimitID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
		}

        /// <summary>
        /// 获得出售时间数据表
        /// </summary>
        /// <param name="top"></param>
        /// <returns></returns>
		public DataTable GetBuyLimitsTable(int top)
		{
			// Same columns as GetBuyLimits but across all categories, capped at the first top rows
			// by BuyLimitID.
			string cmdText = "SELECT Top " + top + " BuyLimit.ProductID,ProductName,MemberPrice,LimitPrice,BuyLimit.StartTime,BuyLimit.EndTime,BuyLimit.Quantity FROM BuyLimit,Product Where BuyLimit.ProductID = Product.ProductID ORDER BY BuyLimitID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
		}

        /// <summary>
        /// 修改商品可抢购数量
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
		public int ReduceBuyLimitQuantity(int productID,int quantity)
		{
			int result = 0;
			// The subtraction runs inside the one UPDATE statement, so the new quantity is
			// computed from the stored value rather than a value read earlier; with quantity 2 and
			// a stored 10 the row ends at 8.
			string cmdText = "UPDATE BuyLimit Set Quantity = Quantity - " + quantity + " Where ProductID = " + productID;
			try
			{
                // Result is the number of rows changed, so 0 means no BuyLimit row has this
                // product.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 按类别更新出售时间
        /// </summary>
        /// <param name="productIDs"></param>
        /// <param name="limitPrices"></param>
        /// <param name="startTimes"></param>
        /// <param name="endTimes"></param>
        /// <param name="quantitys"></param>
        /// <param name="catID"></param>
        /// <returns></returns>
		public int UpdateBuyLimits(string productIDs,string limitPrices,string startTimes,string endTimes,string quantitys,int catID)
		{
			int result = 0;
            // The list arguments are passed whole as text and P_BuyLimit does the splitting, so
            // all five strings must list their entries in the same order; productIDs and quantitys
            // are limited to 1000 characters, the others to 4000.
            SqlParameter[] parms = new SqlParameter[] {
                         new SqlParameter("@productIDs",SqlDbType.NVarChar,1000)
                        ,new SqlParameter("@limitPrices",SqlDbType.NVarChar,4000)
                        ,new SqlParameter("@startTimes",SqlDbType.NVarChar,4000)
                        ,new SqlParameter("@endTimes",SqlDbType.NVarChar,4000)
                        ,new SqlParameter("@quantitys",SqlDbType.NVarChar,1000)
                        ,new SqlParameter("@catID",SqlDbType.NVarChar,30)
             };

            parms[0].Value = productIDs;
            parms[1].Value = limitPrices;
            parms[2].Value = startTimes;
            parms[3].Value = endTimes;
            parms[4].Value = quantitys;
            // catID is sent as text because the parameter is declared NVarChar.
            parms[5].Value = catID.ToString();
			try
			{
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.StoredProcedure, "P_BuyLimit", parms);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 判断是否在出售时间内
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
		public bool IsInBuyLimitTime(int productID)
		{
			// Counts rows for the product whose window contains the server's current time, with
			// both ends included by BETWEEN, and that still have stock; any count other than "0"
			// gives true.
			string cmdText = "Select Count(*) From BuyLimit Where ProductID = " + productID + " And GetDate() Between StartTime And EndTime And Quantity > 0";
            return (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, cmdText).ToString() != "0");
		}

        public static DataTable GetBuyLimitedTable(string cid, string sort, int pageNo, int pageSize, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // The four output parameters sit at indexes 0 to 3 and are read back by those indexes
            // below, so adding or moving a parameter means changing the reads too.
            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@cid",SqlDbType.VarChar,20,cid),
                                       MeltaRoDB.AddInParam("@sort",SqlDbType.VarChar,50,sort),
                                       MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
                                       MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo)
                                   };
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtLimitTime_PageList_Get", parms);
            // Output values are read only after the procedure has run and the table has been
            // filled.
            totalPage = Utils.Parse<int>(parms[0].Value);
            totalCount = Utils.Parse<int>(parms[1].Value);
            errorFlag = Utils.Parse<int>(parms[2].Value);
            errorMsg = Utils.Parse<string>(parms[3].Value);
            return dt;
        }

        /// <summary>
        /// 获得下一个限时抢购时间
        /// </summary>
        /// <param name="catID"></param>
        /// <returns></returns>
		public SqlDataReader GetBuyLimitedTime(string catID)
		{
			// Top 1 ordered by BuyLimitID descending picks the newest offer row of the category.
			string cmdText = "SELECT Top 1 * FROM BuyLimit Where CategoryID = @catID ORDER BY BuyLimitID Desc";
            // A null catID is sent as DBNull so the parameter still gets a value.
            SqlParameter[] parms = { new SqlParameter("@catID", (object)catID ?? DBNull.Value) };
            // The reader comes back open, so the caller owns it and has to close or dispose it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText, parms);
		}

        /// <summary>
        /// 返回抢购商品
        /// </summary>
        /// <param name="catID"></param>
        /// <param name="top"></param>
        /// <returns></returns>
		public DataTable GetBuyLimitTable(int catID,int top)
		{
            // Keeps only offers of the category that are running now by the server clock, still
            // have stock and have Status above -1, newest first.
            string cmdText = "SELECT Top " + top + " BuyLimit.*,ProductName,ThumbnailImg,MarketPrice,Quantity " +
                                ",ImgFolder" +
                                 " FROM BuyLimit,Product Where BuyLimit.ProductID = Product.ProductID And BuyLimit.CategoryID = " + catID + " And GetDate() Between BuyLimit.StartTime And BuyLimit.EndTime And Quantity > 0 And Status > -1 ORDER BY BuyLimitID Desc";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
		}

        /// <summary>
        /// 返回已经抢购的商品
        /// </summary>
        /// <param name="catID"></param>
        /// <param name="top"></param>
        /// <param name="expired"></param>
        /// <returns></returns>
        public DataTable GetBuyLimitTable(int catID, int top, string expired)
		{
			// Same filters as the other overload except that only offers whose EndTime has already
			// passed are kept, plus a CategoryNo column computed by f_GetCategoryNo.
			string cmdText = "SELECT Top " + top + " BuyLimit.*," + Utils.dbo + "f_GetCategoryNo(BuyLimit.CategoryID) As CategoryNo,ProductName,ThumbnailImg,MarketPrice,Quantity FROM BuyLimit,Product Where BuyLimit.ProductID = Product.ProductID And BuyLimit.CategoryID = " + catID + " And GetDate() > BuyLimit.EndTime And Quantity > 0 And Status > -1 ORDER BY BuyLimitID Desc";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
		}

        /// <summary>
        /// 按商品删除抢购
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
		public int DeleteBuyLimitByProductID(int productID)
		{
			int result = 0;
			// Only ended offers are deleted, so running or future offers of the product are kept;
			// the result is the count of rows deleted, 0 when none had ended.
			string cmdText = "DELETE FROM BuyLimit Where ProductID = " + productID + " And GetDate() > EndTime";
			try
			{
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, cmdText);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 按类别删除抢购
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
		public int DeleteBuyLimitByCategoryID(int categoryID)
		{
			int result = 0;
			// Same rule as DeleteBuyLimitByProductID applied to a whole category: only offers past
			// their EndTime go.
			string cmdText = "DELETE FROM BuyLimit Where CategoryID = " + categoryID + " And GetDate() > EndTime";
			try
			{
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 获得出售时间
        /// </summary>
        /// <returns></returns>
		public SqlDataReader GetBuyLimits()
		{
			// Returns every BuyLimit row in BuyLimitID order through an open reader that the
			// caller must close.
			string cmdText = "SELECT * FROM BuyLimit ORDER BY BuyLimitID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
		}

        /// <summary>
        /// 获得抢购时间实体
        /// </summary>
        /// <param name="buyLimitID"></param>
        /// <returns></returns>
		public BuyLimitDetails GetBuyLimitDetails(int buyLimitID)
		{
			// GetInt32 and the other typed reads below go by column position, so the order of this
			// SELECT list has to stay as it is.
			string cmdText = "SELECT BuyLimitID,ProductID,LimitPrice,StartTime,EndTime,Quantity,CategoryID," + Utils.dbo + "f_GetCategoryNo(CategoryID) As CategoryNo FROM BuyLimit WHERE BuyLimitID = " + buyLimitID;
            using (SqlDataReader result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText))
            {
			BuyLimitDetails bld = new BuyLimitDetails();
			// When no row matches, an empty details object is returned. Callers have to tell
			// the empty result apart by its default ID values.
			if(result.HasRows)
			{
				result.Read();
				// The ID is copied from the argument rather than read from column 0.
				bld.BuyLimitID = buyLimitID;
				bld.ProductID = result.GetInt32(1);
				bld.LimitPrice = result.GetDecimal(2);
				bld.StartTime = result.GetDateTime(3);
				bld.EndTime = result.GetDateTime(4);
				bld.Quantity = result.GetInt32(5);
				bld.CategoryID = result.GetInt32(6);
				// CategoryNo is read as decimal, so f_GetCategoryNo has to return a decimal-typed
				// column or GetDecimal fails.
				bld.CategoryNo = result.GetDecimal(7);
			}
			return bld;
            }
		}

        /// <summary>
        /// 添加时间抢购商品
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="limitPrice"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="quantity"></param>
        /// <param name="categoryID"></param>
        /// <returns></returns>
		public int AddBuyLimit(int productID,decimal limitPrice,DateTime startTime,DateTime endTime,int quantity,int categoryID)
		{
            // The new key is worked out here as the largest existing BuyLimitID plus one, e.g. a
            // highest ID of 7 gives 8.
            string newID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(BuyLimitID) + 1 FROM BuyLimit").ToString();
            // An empty result, as a NULL maximum on an empty table turns into, starts the
            // numbering at 1.
            int buyLimitID = int.Parse(newID == "" ? "1" : newID.ToString());
			// Dates are written with the sortable "s" format, yyyy-MM-ddTHH:mm:ss, so the text
			// does not depend on the local date settings.
			string cmdText = "INSERT INTO BuyLimit (BuyLimitID,ProductID,LimitPrice,StartTime,EndTime,Quantity,CategoryID) VALUES (" + buyLimitID + "," + productID + "," + limitPrice + ",'" + startTime.ToString("s") + "','" + endTime.ToString("s") + "'," + quantity + "," + categoryID + ")";
			try
			{
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				buyLimitID = -1;
			}
			// Returns the new BuyLimitID on success and -1 when the insert threw.
			return buyLimitID;
		}

        /// <summary>
        /// 编辑时间抢购商品
        /// </summary>
        /// <param name="buyLimitID"></param>
        /// <param name="productID"></param>
        /// <param name="limitPrice"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="quantity"></param>
        /// <param name="categoryID"></param>
        /// <returns></returns>
		public int UpdateBuyLimit(int buyLimitID,int productID,decimal limitPrice,DateTime startTime,DateTime endTime,int quantity,int categoryID)
		{
			int result = 0;
			// Overwrites every editable column of the row; the result is the count of rows
			// changed, 0 when the BuyLimitID does not exist.
			string cmdText = "UPDATE BuyLimit Set ProductID = " + productID + ",LimitPrice = " + limitPrice + ",StartTime = '" + startTime.ToString("s") + "',EndTime = '" + endTime.ToString("s") + "',Quantity = " + quantity + ",CategoryID = " + categoryID + " Where BuyLimitID = " + buyLimitID;
			try
			{
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 删除抢购时间
        /// </summary>
        /// <param name="buyLimitID"></param>
        /// <returns></returns>
		public int DeleteBuyLimit(int buyLimitID)
		{
			int result = 0;
			// Removes the row whatever its time window, unlike the product and category deletes,
			// which keep offers that have not ended.
			string cmdText = "DELETE FROM BuyLimit Where BuyLimitID = " + buyLimitID;
			try
			{
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// Fetches the offer products of one category through XpProc_PdtLimitTime_Get, with top
        /// handed to the procedure as a parameter instead of being built into SQL text.
        /// </summary>
        public static DataTable GetLimitTimePdts(int catID, int top)
        {
            SqlParameter[] parms = {
                                       MeltaRoDB.AddInParam("@cid",SqlDbType.Int,4,catID),
                                       MeltaRoDB.AddInParam("@top",SqlDbType.Int,4,top)
                                   };

            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtLimitTime_Get", parms);
        }
    }
}
