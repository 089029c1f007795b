/*
 * Gives data access for gifts redeemed with points: plain and filtered Gift lists, two paging
 * procedures, single-gift detail mapping, and the add, update and delete procedures. The instance
 * methods return DataTables with Score renamed to GiftPoint, and the static ones return readers,
 * DataSets or GiftDetail objects. Any id list passed as text goes through ToIdList before it is
 * spliced into SQL. Callers of stored procedures read output values by array position once the
 * call has returned, so both the order inside each parameter array and the call-then-read order
 * are required.
 */
namespace MeltaRo.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using MeltaRo.Common;
    using MeltaRo.DBUtility;
    using MeltaRo.Entity;

    /// <summary>
    /// 数据访问类:Gift
    /// </summary>
    public class GiftDB
    {
        /// <summary>
        /// Returns every gift with only id, name and points, ordered by GiftID.
        /// </summary>
        public DataTable GetGiftTable()
        {
            // Every overload that returns GiftPoint aliases Score to that name, so callers bind to
            // GiftPoint and not to the column name.
            string strSql = "Select GiftID,GiftName,Score As GiftPoint From Gift Order By GiftID";
            // No parameters are needed because the statement text is fixed.
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// giftIDs is a comma-separated list; entries that are not integers are dropped, so "3,
        /// x,7" queries GiftID In (3,7).
        /// </summary>
        public DataTable GetGiftTable(string giftIDs)
        {
            // If no entry parses, ToIdList returns "" and the text becomes "In ()", which SQL
            // Server rejects, so the call throws.
            string strSql = "Select GiftID,GiftName,Score As GiftPoint From Gift Where GiftID In (" + ToIdList(giftIDs) + ") Order By GiftID";
            // Example: giftIDs "5,8" yields the text In (5,8) and a table with at most those two
            // gifts.
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// top of 0 means no limit; any other value goes straight into a Top clause, so a negative
        /// value produces invalid SQL.
        /// </summary>
        public DataTable GetAlreadyExchagedTable(int top)
        {
            // Example: top 10 gives Select  Top 10 * From Gift..., and top 0 leaves out the Top
            // clause, giving the whole table ordered by most exchanged.
            string strSql = "Select " + ((top == 0)?"":" Top " + top) + " * From Gift Order By AlreadyExchaged Desc";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// Searches gift names by substring and returns the same three columns as GetGiftTable.
        /// </summary>
        public DataTable GetGiftsTable(string keyword)
        {
            // keyword must not be null because Trim is called on it; an empty keyword becomes
            // "%%", which matches every gift.
            SqlParameter[] parms = { new SqlParameter("@keyword", "%" + keyword.Trim() + "%") };
            // Any % or _ inside keyword still acts as a LIKE wildcard, because only the outer %
            // signs are added here.
            string strSql ="Select GiftID,GiftName,Score As GiftPoint From Gift Where GiftName Like @keyword Order By GiftID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 获取礼品列表
        /// </summary>
        public static SqlDataReader GetGifts()
        {
            // Returns all Gift columns as an open reader, and the caller must close it.
            string strSql = "SELECT * FROM Gift ORDER BY GiftID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取礼品列表
        /// </summary>
        public static DataSet GetDSGifts()
        {
            DataSet ds = new DataSet();
            // Newest first by GiftID desc, the reverse of the order GetGifts uses.
            string strSql = "SELECT * FROM Gift ORDER BY GiftID desc";
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds;
        }


        /// <summary>
        /// 获取礼品列表
        /// </summary>
        public static DataSet GetDSGifts(string strID)
        {
            DataSet ds = new DataSet();
            // The same ToIdList filtering applies here: an id string with no valid integer gives
            // an empty set.
            string ids = ToIdList(strID);
            // Example: strID "4,abc,9" gives GiftID in (4,9), and strID "abc" gives 1 = 0, a table
            // with the Gift columns but no rows.
            string strSql = "SELECT * FROM Gift WHERE " + (ids == "" ? "1 = 0" : "GiftID in ("+ ids +")") + " ORDER BY GiftID";
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds;
        }


        /// <summary>
        /// Pages gifts joined with their products through the listpagetext procedure, and writes
        /// the total row count into Gifts.
        /// </summary>
        public static DataTable GetGiftsTable(int CurPage, int PageSize, string sort, ref int Gifts)
        {
			// Conditions 
			string strTempWhere = "1 = 1 " + " " + " and Gift.ProductID=Product.ProductID";
			// sort is passed to the procedure as a whole clause, so a non-empty value must include
			// ORDER BY itself, and null is sent as null rather than the default.
			string strTempOrder = ((sort == "") ? " ORDER BY GiftID" : sort);

			// Parameters
			SqlParameter[] parms = {
				new SqlParameter("@pagerows", SqlDbType.Int),
				new SqlParameter("@pageindex", SqlDbType.Int),
				new SqlParameter("@tab", SqlDbType.NVarChar, 50),
				new SqlParameter("@keyid", SqlDbType.NVarChar, 50),
				new SqlParameter("@total", SqlDbType.NVarChar, 4000),
				new SqlParameter("@sort", SqlDbType.NVarChar, 50),
				new SqlParameter("@kid", SqlDbType.NVarChar, 200),
				new SqlParameter("@tt", SqlDbType.NVarChar, 50),
				new SqlParameter("@rows",SqlDbType.Int)};
			// Page size and page number go in as the first two parameters, and the procedure reads
			// them by name.
			parms[0].Value = PageSize;
			parms[1].Value = CurPage;
			// The table list and the join condition in strTempWhere go together; changing one
			// without the other breaks the join.
			parms[2].Value = "Gift,Product";
			// GiftID is the key column the procedure pages on.
			parms[3].Value = "GiftID";
			parms[4].Value = strTempWhere;
			parms[5].Value = strTempOrder;
			// Columns that exist in both Gift and Product (ProductID, Score, Storage) are
			// qualified with Gift., and the other names must be unique across the join.
			parms[6].Value = "GiftID,Gift.ProductID,GiftName,Gift.Score,Gift.Storage,AlreadyExchaged,ImgFolder,ThumbnailImg";
			parms[7].Value = "*";
			// Only @rows is an output, and the rest are inputs.
			parms[8].Direction = ParameterDirection.Output;

			// Query
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);
            // Output parameters are read only after the call returns; Convert.ToInt32 turns a
            // DBNull output into 0.
            Gifts = Convert.ToInt32(parms[8].Value);
			// The page rows are the first table the procedure returns.
			return ds.Tables[0];
        }

		/// <summary>
		/// 获取礼品列表数据集
		/// </summary>
		/// <param name="cid">礼品分类标识</param>
		/// <param name="lowScore">礼品兑换所需积分下限</param>
		/// <param name="hightScore">礼品兑换所需积分上限</param>
		/// <param name="pageSize">每页显示的记录条数</param>
		/// <param name="pageNo">显示第pageNo页</param>
		/// <param name="sort">排序方式</param>
		/// <param name="position">导航条数据集</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalCount">总记录数</param>
		/// <param name="errorFlag">错误标志</param>
		/// <param name="errorMsg">错误信息</param>
		/// <returns> DataSet数据集</returns>
		public static DataSet GetGiftList(string cid, int lowScore, int hightScore, int pageSize, int pageNo, string sort, ref string position, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// The procedure binds these parameters by name, but the output reads below go by array
			// index, so the first five entries must keep their order.
			SqlParameter[] parms =
				{
					MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddOutParam("@position", SqlDbType.VarChar, 300),
					MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid),
					MeltaRoDB.AddInParam("@lowScore", SqlDbType.Int, 4, lowScore),
					MeltaRoDB.AddInParam("@hightScore", SqlDbType.Int, 4, hightScore),
					MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo),
					MeltaRoDB.AddInParam("@sort", SqlDbType.VarChar, 50, sort)
				};
			// The ref arguments below are assigned only after this call has filled the output
			// parameters.
			DataSet dataSet = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_GiftList_Select", parms);
			// Utils.Parse converts the output values from object, including the DBNull case.
			totalPage = Utils.Parse<int>(parms[0].Value);
			totalCount = Utils.Parse<int>(parms[1].Value);
			errorFlag = Utils.Parse<int>(parms[2].Value);
			errorMsg = Utils.Parse<string>(parms[3].Value);
			position = Utils.Parse<string>(parms[4].Value);
			// The returned set holds whatever result tables the procedure produced, while the
			// counts and navigation text travel through the ref arguments.
			return dataSet;
		}

        /// <summary>
        /// 获取礼品详情
        /// </summary>
        /// <param name="giftID">礼品标识</param>
        /// <returns> GiftDetail</returns>
        public static GiftDetail GetGiftDetail(int giftID)
        {
            SqlParameter[] parms = new SqlParameter[]{
				MeltaRoDB.AddInParam("@giftID",SqlDbType.Int,4,giftID)
            };
            // Only the short fields are selected, and GoodsID and GoodsNo are fetched but not
            // copied into the result.
            string strSql = "SELECT GiftID,GiftName,AlreadyExchaged,ProductID,ProductNo,GoodsID,GoodsNo,Score,Storage,CatID,LimitedNumber,ExchagedMembers FROM Gift WHERE GiftID =@giftID";

            // The reader is closed below only on the normal path; an exception during parsing
            // leaves it open.
            SqlDataReader rdGiftDetail = MeltaRoDB.ExecuteReader(CommandType.Text, strSql, parms);
            // A missing gift still returns an object rather than null, with GiftID left at its
            // default, so callers test GiftID to detect "not found".
            GiftDetail giftDetail = new GiftDetail();
            // HasRows is checked first, so for an unknown id Read is never called and the fields
            // keep their defaults.
            if (rdGiftDetail.HasRows == true)
            {
                // GiftID is a single-row filter, so only the first row is read.
                rdGiftDetail.Read();
                // GiftID comes from the argument rather than from the row. Description and the
                // other long text fields are not selected, so they stay unset here.
                giftDetail.GiftID = giftID;
                // Each field falls back to "" or 0 when the column is NULL.
                giftDetail.GiftName = Utils.Parse<string>(rdGiftDetail["GiftName"], "");
                giftDetail.AlreadyExchaged = Utils.Parse<int>(rdGiftDetail["AlreadyExchaged"], 0);
                giftDetail.ProductID = Utils.Parse<int>(rdGiftDetail["ProductID"], 0);
                giftDetail.ProductNo = Utils.Parse<string>(rdGiftDetail["ProductNo"], "");
                giftDetail.Score = Utils.Parse<int>(rdGiftDetail["Score"], 0);
                giftDetail.Storage = Utils.Parse<int>(rdGiftDetail["Storage"], 0);
                giftDetail.CatID = Utils.Parse<string>(rdGiftDetail["CatID"], "");
                giftDetail.LimitedNumber = Utils.Parse<int>(rdGiftDetail["LimitedNumber"], 0);
                giftDetail.ExchagedMembers = Utils.Parse<int>(rdGiftDetail["ExchagedMembers"], 0);
            }
            // The reader is closed on both paths: after a found row and after an empty result.
            rdGiftDetail.Close();
            return giftDetail;
        }

        /// <summary>
        /// 获取礼品详情
        /// </summary>
        /// <param name="dataTable">DataTable</param>
        /// <returns> GiftDetail</returns>
        public static GiftDetail GetGiftDetail(DataTable dataTable)
        {
            // Unlike the reader overload, this one returns null for an empty table and reads only
            // the first row.
            if (dataTable.Rows.Count > 0)
            {
                // Takes a table that already holds a full gift row, such as one filled by a detail
                // procedure, and maps its first row.
                GiftDetail giftDetail = new GiftDetail();
                // Here GiftID is read from the row, since there is no argument to copy it from.
                giftDetail.GiftID = Utils.Parse<int>(dataTable.Rows[0]["GiftID"], 0);
                giftDetail.GiftName = Utils.Parse<string>(dataTable.Rows[0]["GiftName"], "");
                giftDetail.AlreadyExchaged = Utils.Parse<int>(dataTable.Rows[0]["AlreadyExchaged"], 0);
                giftDetail.ProductID = Utils.Parse<int>(dataTable.Rows[0]["ProductID"], 0);
                giftDetail.ProductNo = Utils.Parse<string>(dataTable.Rows[0]["ProductNo"], "");
                giftDetail.Score = Utils.Parse<int>(dataTable.Rows[0]["Score"], 0);
                giftDetail.Storage = Utils.Parse<int>(dataTable.Rows[0]["Storage"], 0);
                giftDetail.CatID = Utils.Parse<string>(dataTable.Rows[0]["CatID"], "");
                giftDetail.LimitedNumber = Utils.Parse<int>(dataTable.Rows[0]["LimitedNumber"], 0);
                // The fields above match the reader overload, so both overloads fill the same core
                // properties the same way.
                giftDetail.ExchagedMembers = Utils.Parse<int>(dataTable.Rows[0]["ExchagedMembers"], 0);
                // The table must contain the detail columns Description through SkuMap; a missing
                // column throws an ArgumentException.
                giftDetail.Description = Utils.Parse<string>(dataTable.Rows[0]["Description"], "");
                giftDetail.PackingList = Utils.Parse<string>(dataTable.Rows[0]["PackingList"], "");
                giftDetail.AfterService = Utils.Parse<string>(dataTable.Rows[0]["AfterService"], "");
                giftDetail.Spec = Utils.Parse<string>(dataTable.Rows[0]["Spec"], "");
                giftDetail.SpecDesc = Utils.Parse<string>(dataTable.Rows[0]["SpecDesc"], "");
                // SkuMap is the last field mapped, and any other columns in the row are ignored.
                giftDetail.SkuMap = Utils.Parse<string>(dataTable.Rows[0]["SkuMap"], "");
                // An empty table gives null instead of an object, so callers of this overload test
                // for null.
                return giftDetail;
            }
            else
                return null;
        }

        /// <summary>
        /// 添加礼品
        /// </summary>
        /// <param name="giftDetail">GiftDetail</param>
        /// <param name="errorFlag">错误标志</param>
        /// <param name="errorMsg">错误信息</param>
        public static void AddGift(GiftDetail giftDetail, ref int errorFlag, ref string errorMsg)
        {
            // Output values are read by index after the call, so errorFlag and errorMsg must stay
            // at positions 0 and 1.
            SqlParameter[] parms = {
                                   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,100),
                                   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,giftDetail.ProductNo),
								   MeltaRoDB.AddInParam("@giftName",SqlDbType.NVarChar,50,giftDetail.GiftName),
								   MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,giftDetail.Score),
								   MeltaRoDB.AddInParam("@storage",SqlDbType.Int,4,giftDetail.Storage),
								   MeltaRoDB.AddInParam("@LimitedNumber",SqlDbType.Int,4,giftDetail.LimitedNumber),
								   MeltaRoDB.AddInParam("@CatID",SqlDbType.VarChar,20,giftDetail.CatID)
			               };

            // The procedure fills the output parameters, and the method returns nothing of its
            // own: results come back only through the ref arguments.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Gift_Add", parms);
            // errorFlag is read only after the call has returned, because output values are not
            // set before that.
            errorFlag = Convert.ToInt32(parms[0].Value);
            // ToString is called without a null check, so a null errorMsg output value throws
            // here.
            errorMsg = parms[1].Value.ToString();
        }

		/// <summary>
		/// 更新礼品信息
		/// </summary>
        /// <param name="giftDetail">GiftDetail</param>
		/// <param name="errorFlag">错误标志</param>
		/// <param name="errorMsg">错误信息</param>
        public static void UpdateGift(GiftDetail giftDetail, ref int errorFlag, ref string errorMsg)
        {
            // The parameter layout matches AddGift plus @giftID; indexes 0 and 1 must remain the
            // outputs.
            SqlParameter[] parms = {
                                   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
								   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,100),
								   MeltaRoDB.AddInParam("@giftID",SqlDbType.Int,4,giftDetail.GiftID),
                                   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,giftDetail.ProductNo),
								   MeltaRoDB.AddInParam("@giftName",SqlDbType.NVarChar,50,giftDetail.GiftName),
								   MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,giftDetail.Score),
								   MeltaRoDB.AddInParam("@storage",SqlDbType.Int,4,giftDetail.Storage),
								   MeltaRoDB.AddInParam("@LimitedNumber",SqlDbType.Int,4,giftDetail.LimitedNumber),
								   MeltaRoDB.AddInParam("@CatID",SqlDbType.VarChar,20,giftDetail.CatID)
			};
			// Which gift is changed is decided by giftDetail.GiftID; the other fields are sent as
			// they are.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Gift_Update", parms);
			errorFlag = Convert.ToInt32(parms[0].Value);
			// errorMsg is read the same way as in AddGift, by position 1.
			errorMsg = parms[1].Value.ToString();
		}

		/// <summary>
		/// 删除礼品
		/// </summary>
		/// <param name="giftID">礼品标识</param>
		/// <param name="errorFlag">错误标志</param>
		/// <param name="errorMsg">错误信息</param>
		public static void DeleteGift(int giftID, ref int errorFlag, ref string errorMsg)
		{
			// The same layout rule holds: outputs at 0 and 1.
			SqlParameter[] parms = {
				                   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
								   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,100),
								   MeltaRoDB.AddInParam("@giftID",SqlDbType.Int,4,giftID)
			};
			// Deletion is done entirely by the procedure, which reports its outcome through the
			// two outputs.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Gift_Delete", parms);
			errorFlag = Convert.ToInt32(parms[0].Value);
			// errorMsg is read the same way as in AddGift and UpdateGift.
			errorMsg = parms[1].Value.ToString();
		}

		/// <summary>
		/// 获取GiftRelateInfo关系数据集
		/// </summary>
		/// <param name="position">导航条数据集</param>
		/// <returns> DataSet数据集</returns>
		public static DataSet GetGiftRelateInfo(int giftID, ref string position)
		{
			// @position sits at index 0 because it is read back by index after the call.
			SqlParameter[] parms =
				{
				 	MeltaRoDB.AddOutParam("@position", SqlDbType.VarChar, 300),
					MeltaRoDB.AddInParam("@giftID", SqlDbType.Int, 4, giftID)
				};
			// The returned DataSet holds the related-info tables for the gift, and position
			// carries the navigation text.
			DataSet dataSet = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_GiftRelateInfo_Get", parms);
			// ToString runs before Parse, so a DBNull output becomes "" and not the fallback.
			position = Utils.Parse<string>(parms[0].Value.ToString(),"");
			return dataSet;
		}

        /// <summary>
        /// 获取礼品类别
        /// </summary>
        public static DataTable GetGiftCat()
        {
            // No ORDER BY, so the row order of the categories is whatever the server returns.
            string strSql = "Select CatID,CatName From GiftCat";

            return MeltaRoDB.ExecuteDataTable(CommandType.Text, strSql, null);

        }

		/// <summary>
		/// 获取用户选择的某礼品的最大兑换数量
		/// </summary>
		/// <param name="cartID">购物车标识</param>
		/// <param name="memberID">会员标识</param>
		/// <param name="gid">礼品标识</param> 
		/// <returns> 最大兑换数量</returns>
        public static int GetGiftCanExchageNum(string cartID, int memberID, int gid)
        {
            // The result is taken only from the output parameter; the returned dataset is thrown
            // away.
            SqlParameter[] parms = {
			                       MeltaRoDB.AddOutParam("@canexchangenum",SqlDbType.Int,4),
								   MeltaRoDB.AddInParam("@cartID",SqlDbType.VarChar,36,cartID),
								   MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
								   MeltaRoDB.AddInParam("@gid",SqlDbType.Int,4,gid)
			               };
            // The call is made only to fill @canexchangenum.
            MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_GiftCanExchageNum_Count", parms);
            // -1 means the output was missing or could not be parsed, which is a different result
            // from zero allowed.
            return Utils.Parse<int>(parms[0].Value,-1);
        }

        /// <summary>
        /// Keeps only entries that parse as int and re-emits their canonical form, so only digits
        /// and commas reach the SQL text; null input gives "".
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Null input returns "" at once, which callers treat as no ids.
            if (ids == null)
                return "";
            List<string> list = new List<string>();
            // Example: " 12 ,abc,007,-5" keeps 12, 7 and -5, because TryParse skips surrounding
            // spaces, drops leading zeros and accepts a sign; a value too large for int fails and
            // is dropped.
            foreach (string part in ids.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                    list.Add(id.ToString());
            }
            // Entries come back in input order and duplicates are kept, so "3,3" stays "3,3".
            return string.Join(",", list.ToArray());
        }
	}
}
