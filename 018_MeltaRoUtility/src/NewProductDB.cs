/*
 * Data access for the NewProduct table. Its doc comments describe the rows as group-buy,
 * limited-purchase and flash-sale entries, each tied to a product, a campaign Number, a price
 * range, a head count and a date window. Reads return open readers, DataTables or filled
 * NewProductDetails objects, and paged reads go through the listpagetext stored procedure. Writes
 * build SQL text with single quotes doubled. Two list methods share one status filter: 0 not yet
 * started, 1 running, 2 ended. Insert, update and delete return -1 on failure, while ChangeStatus
 * lets exceptions through.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;//Please add references

namespace MeltaRo.Utility
{
    /// <summary>
    /// NewProduct DB 的摘要说明
    /// </summary>
    public class NewProductDB
    {
        /// <summary>
        /// 获得所有促销活动
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetNewProducts(string number)
        {
            string sql = "SELECT NewProductID,Picture FROM NewProduct Where Number = @Number ORDER BY NewProductID";
            // Returns only the id and picture for one Number. Number is passed as a parameter,
            // with null sent as an empty string, and the caller closes the reader.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter("@Number", number ?? ""));
        }

        /// <summary>
        /// 获得所有促销活动
        /// </summary>
        /// <param name="type">类型 1.团购 2.限购 3.秒杀</param>
        /// <returns></returns>
        public SqlDataReader GetNewProducts(int type, string number, int already)
        { 
            string sql = "SELECT * FROM NewProduct Where Type = " + type;
            // number != "" is also true for null, so a null takes this branch and matches rows
            // whose Number is empty. With "", the @Number parameter is still attached but goes
            // unused.
            if (number != "")
                sql = "SELECT * FROM NewProduct Where Type = " + type + " And Number = @Number";
            if (already == 1)
            {
                // already == 1 keeps only entries whose join count has reached the head count, so
                // AlreadyJoin 10 with PeopleSum 10 passes while 9 does not. Any other value adds
                // no filter.
                sql = sql + " And AlreadyJoin >= PeopleSum";
            }
            sql = sql + " ORDER BY NewProductID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter("@Number", number ?? ""));
        }


        /// <summary>
        /// 获得所有促销活动
        /// </summary>
        /// <param name="type">类型 1.团购 2.限购 3.秒杀</param>
        /// <param name="status">状态 0.尚未开始 1.正在进行 2.已经结束</param>
        /// <param name="top">读取条数</param>
        /// <returns></returns>
        public DataTable GetNewProductsTable(int type, int top, int status)
        { 
            // top is embedded as given, so 0 yields no rows. DateFrom < DateTo drops entries whose
            // window is empty or reversed in every status case.
            string sql = "SELECT Top " + top + " * FROM NewProduct Where Type = " + type + " AND DateFrom < DateTo";
            // The cases compare against the server clock through GetDate(). A row with Status 2
            // counts as ended even before DateTo, and a passed DateTo counts as ended whatever
            // Status holds. Values other than 0, 1 and 2 apply no time filter.
            switch (status)
            { 
                //尚未开始
                case 0:
                    sql = sql + " AND Status <> 2 AND DateFrom > GetDate()";
                    break;
                //正在进行
                case 1:
                    // Because both comparisons are strict, an entry whose DateFrom equals the
                    // server time at that instant is neither pending nor running.
                    sql = sql + " AND Status <> 2 AND DateFrom < GetDate() and GetDate() < DateTo";
                    break;
                //已经结束
                case 2:
                    sql = sql + " AND (Status = 2 OR DateTo < GetDate())";
                    break;
                default:
                    break;
            }
            // Newest ids come first.
            sql = sql + " ORDER BY NewProductID Desc";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }


 
        /// <summary>
        ///得到团购列表
        /// </summary>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">页大小</param>
        /// <param name="sort">排序</param>
        /// <param name="Products">返回Products</param>
        /// <returns></returns>
        public DataTable GetNewProductsTable(int type, int CurPage, int PageSize, string number, string sort, int status, ref int Products)
        {
            string strc = "";
            // A non-empty sort is used verbatim as the order clause, so it must include ORDER BY
            // itself, as the default does.
            string strOrder = (sort == "") ? " ORDER BY NewProductID" : sort;
            // The literal "0" selects every campaign of the type. Any other value, including "",
            // filters by Number with quotes doubled and null treated as empty.
            if (number == "0")
            {
                strc = "Type = "+type;
            }
            else
            { 
                strc = "Type = "+type+" And Number = '"+(number ?? "").Replace("'", "''")+"'";
            }

            // This is the same status filter as the Top overload, but without DateFrom < DateTo,
            // so reversed windows can appear here.
            switch (status)
            { 
                //尚未开始
                case 0:
                    strc = strc + " AND Status <> 2 AND DateFrom > GetDate()";
                    break;
                //正在进行
                case 1:
                    strc = strc + " AND Status <> 2 AND DateFrom < GetDate() and GetDate() < DateTo";
                    break;
                //已经结束
                case 2:
                    strc = strc + " AND (Status = 2 OR DateTo < GetDate())";
                    break;
                default:
                    break;
            }

            // The layout is positional and matches EventLogDB.GetList, except that @kid is
            // declared 200 characters long.
            SqlParameter[] paras = new SqlParameter[]
                               	{
                               		new SqlParameter("@pagerows",SqlDbType.Int),
                               		new SqlParameter("@pageindex",SqlDbType.Int),
                               		new SqlParameter("@tab",SqlDbType.NVarChar,50),
                               		new SqlParameter("@keyid",SqlDbType.NVarChar,50),
                               		new SqlParameter("@total",SqlDbType.NVarChar,4000),
                               		new SqlParameter("@sort",SqlDbType.NVarChar,50),
                               		new SqlParameter("@kid",SqlDbType.NVarChar,200),
                               		new SqlParameter("@tt",SqlDbType.NVarChar,50),
                               		new SqlParameter("@rows",SqlDbType.Int),
                               	};
            paras[0].Value = PageSize;
            paras[1].Value = CurPage;
            paras[2].Value = "NewProduct";
            paras[3].Value = "NewProductID";
            paras[4].Value = strc;
            paras[5].Value = strOrder;
            paras[6].Value = "*";
            paras[7].Value = "*";
            paras[8].Direction = ParameterDirection.Output;

            DataSet pc = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", paras);
            // Products receives the @rows output, and only the first result table is returned.
            Products = Convert.ToInt32(paras[8].Value);
            return pc.Tables[0];
        }


        /// <summary>
        /// 更新参加人数
        /// </summary>
        /// <param name="newProductID">活动ID</param>
        /// <param name="alreadyJoin">人数</param>
        /// <returns></returns>
        public int UpdateNewProductAlreadyJoin(int newProductID, int alreadyJoin)
        {
            // Adds the delta to the stored count, so 8 plus 3 gives 11 and a negative value lowers
            // it. The result is 0 when the id is not found and -1 when the command fails.
            string sql = "UPDATE NewProduct SET AlreadyJoin = AlreadyJoin + " + alreadyJoin + " WHERE NewProductID = " + newProductID;
            int iResult = 0;

            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }


        /// <summary>
        /// 获得活动参数返回string
        /// </summary>
        /// <param name="newProductID">活动ID</param>
        /// <param name="args">参数如"AlreadyJoin AS People" </param>
        /// <returns></returns>
        public string GetNewProductValues(int newProductID, string args)
        {
            string result = "";
            // args becomes the select list, as in "AlreadyJoin AS People", and ExecuteScalar
            // yields only the first column of the first row.
            string sql = "SELECT " + args + " FROM NewProduct where NewProductID = " + newProductID;

            object objVal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            // A missing row gives null and so "", and a NULL column gives DBNull whose text is
            // also empty, so both look the same as a stored empty string.
            if (objVal != null)
            {
                result = objVal.ToString();
            }

            return result;
        }

 
        /// <summary>
        /// 改变状态
        /// </summary>
        /// <param name="pID"></param>
        /// <param name="newStatus"></param>
        public void ChangeStatus(int pID, int newStatus)
        { 
            // There is no try here, so a database error propagates to the caller, unlike the other
            // write methods.
            string sql = "UPDATE NewProduct SET Status = " + newStatus + " WHERE NewProductID = " + pID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }


        /// <summary>
        /// 某活动时候已经添加同样数据
        /// </summary>
        /// <param name="number"></param>
        /// <param name="type"></param>
        /// <param name="productID"></param>
        public bool IsExistProductID(string number, int type, int productID)
        { 
            string sql = "Select Count(NewProductID) From NewProduct Where Number = @Number And ProductID = "+productID+" And Type = "+type;
            // Returns true for any non-zero count, so more than one matching row also gives true.
            // Number travels as a parameter.
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter("@Number", number ?? "")).ToString()=="0"?false:true;
        }


        /// <summary>
        /// 某活动商品
        /// </summary>
        /// <param name="number"></param>
        /// <param name="type"></param>
        /// <param name="productID"></param>
        /// <returns></returns>
        public NewProductDetails GetNewProductDetails(string number,int type,int productID)
        {
            // Looks up by campaign Number, product and type, and if several rows match, only the
            // first one read is used.
            string sql = "SELECT NewProductID,ProductID,ProductName,ProductNo,Picture,LowPrice,TopPrice,Range,PeopleSum,DateFrom,DateTo,Number,Description,Type,AlreadyJoin,IsVote,Status,MemberGroup FROM NewProduct Where Number = @Number And ProductID = " + productID + " And Type = " + type;
            SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter("@Number", number ?? ""));
            NewProductDetails newProductDetails = new NewProductDetails();
            try
            {
            if (rdr.HasRows)
            {
                rdr.Read();
                // Unlike the id overload, the key comes from column 0, so it stays 0 when nothing
                // matched. Every column must be non-NULL for the typed getters.
                newProductDetails.NewProductID = rdr.GetInt32(0);
                newProductDetails.ProductID = rdr.GetInt32(1);
                newProductDetails.ProductName = rdr.GetString(2);
                newProductDetails.ProductNo = rdr.GetString(3);
                newProductDetails.Picture = rdr.GetString(4);
                newProductDetails.LowPrice = rdr.GetDecimal(5);
                newProductDetails.TopPrice = rdr.GetDecimal(6);
                newProductDetails.Range = rdr.GetDecimal(7);
                newProductDetails.PeopleSum = rdr.GetInt32(8);
                newProductDetails.DateFrom = rdr.GetDateTime(9);
                newProductDetails.DateTo = rdr.GetDateTime(10);
                newProductDetails.Number = rdr.GetString(11);
                newProductDetails.Description = rdr.GetString(12);
                newProductDetails.Type = rdr.GetInt32(13);
                newProductDetails.AlreadyJoin = rdr.GetInt32(14);
                newProductDetails.IsVote = rdr.GetInt32(15);
                newProductDetails.Status = rdr.GetInt32(16);
                newProductDetails.MemberGroup = rdr.GetString(17);

            }
            }
            finally
            {
                rdr.Close();
            }
            return newProductDetails;
        }

        /// <summary>
        /// 获得所有NewProduct列表
        /// </summary>
        public SqlDataReader GetNewProducts()
        {
            string sql = "SELECT * FROM NewProduct ORDER BY NewProductID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// 获得一个NewProduct明细
        /// </summary>
        public NewProductDetails GetNewProductDetails(int newProductID)
        {
            string sql = "SELECT NewProductID,ProductID,ProductName,ProductNo,Picture,LowPrice,TopPrice,Range,PeopleSum,DateFrom,DateTo,Number,Description,Type,AlreadyJoin,IsVote,Status,MemberGroup FROM NewProduct WHERE NewProductID = " + newProductID;
            SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            NewProductDetails newProductDetails = new NewProductDetails();
            try
            {
            if (rdr.HasRows)
            {
                rdr.Read();
                // The key is copied from the argument only when a row was found, so an unknown id
                // returns an object with NewProductID 0.
                newProductDetails.NewProductID = newProductID;
                newProductDetails.ProductID = rdr.GetInt32(1);
                newProductDetails.ProductName = rdr.GetString(2);
                newProductDetails.ProductNo = rdr.GetString(3);
                newProductDetails.Picture = rdr.GetString(4);
                newProductDetails.LowPrice = rdr.GetDecimal(5);
                newProductDetails.TopPrice = rdr.GetDecimal(6);
                newProductDetails.Range = rdr.GetDecimal(7);
                newProductDetails.PeopleSum = rdr.GetInt32(8);
                newProductDetails.DateFrom = rdr.GetDateTime(9);
                newProductDetails.DateTo = rdr.GetDateTime(10);
                newProductDetails.Number = rdr.GetString(11);
                newProductDetails.Description = rdr.GetString(12);
                newProductDetails.Type = rdr.GetInt32(13);
                newProductDetails.AlreadyJoin = rdr.GetInt32(14);
                newProductDetails.IsVote = rdr.GetInt32(15);
                newProductDetails.Status = rdr.GetInt32(16);
                newProductDetails.MemberGroup = rdr.GetString(17);
            }
            }
            finally
            {
                rdr.Close();
            }
            return newProductDetails;
        }

        /// <summary>
        /// 添加一个NewProduct
        /// </summary>
        public int AddNewProduct(int productID, string productName, string productNo, string picture, decimal lowPrice, decimal topPrice, decimal range, int peopleSum, DateTime dateFrom, DateTime dateTo, string number, string Description, int type, int alreadyJoin, int isVote, int status, string memberGroup)
        {
            // On an empty table the NULL maximum arrives as DBNull with empty text, so numbering
            // starts at 1. This query runs outside the try, so its errors reach the caller.
            Object objResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(NewProductID) + 1 FROM NewProduct");
            string newID = objResult.ToString();
            if (newID == "") newID = "1";
            int intNewID = int.Parse(newID);

            // Dates use the "s" pattern. The decimals are embedded through their default text
            // form, and every string argument must be non-null because Replace runs before the
            // try.
            string sql = "INSERT INTO NewProduct (NewProductID,ProductID,ProductName,ProductNo,Picture,LowPrice,TopPrice,Range,PeopleSum,DateFrom,DateTo,Number,Description,Type,AlreadyJoin,IsVote,Status,MemberGroup) VALUES (" + intNewID + "," + productID + ",'" + productName.Replace("'", "''") + "','" + productNo.Replace("'", "''") + "','" + picture.Replace("'", "''") + "'," + lowPrice + "," + topPrice + "," + range + "," + peopleSum + ",'" + dateFrom.ToString("s") + "','" + dateTo.ToString("s") + "','" + number.Replace("'", "''") + "','" + Description.Replace("'", "''") + "'," + type + "," + alreadyJoin + "," + isVote + "," + status + ",'" + memberGroup.Replace("'", "''") + "')";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch{
                // The result is the new key on success and -1 when the insert fails.
                intNewID = -1;
            }
            return intNewID;
        }




        /// <summary>
        /// 修改一个NewProduct
        /// </summary>
        public int UpdateNewProduct(int newProductID, int productID, string productName, string productNo, string picture, decimal lowPrice, decimal topPrice, decimal range, int peopleSum, DateTime dateFrom, DateTime dateTo, string number, string Description, int type, int alreadyJoin, int isVote, int status, string memberGroup)
        {
            int iResult = 0;
            // Overwrites every column by key, including AlreadyJoin as an absolute value, whereas
            // UpdateNewProductAlreadyJoin adds to it.
            string sql = "UPDATE NewProduct Set ProductID = " + productID + ",ProductName = '" + productName.Replace("'", "''") + "',ProductNo = '" + productNo.Replace("'", "''") + "',Picture = '" + picture.Replace("'", "''") + "',LowPrice = " + lowPrice + ",TopPrice = " + topPrice + ",Range = " + range + ",PeopleSum = " + peopleSum + ",DateFrom = '" + dateFrom.ToString("s") + "',DateTo = '" + dateTo.ToString("s") + "',Number = '" + number.Replace("'", "''") + "',Description = '" + Description.Replace("'", "''") + "',Type = " + type + ",AlreadyJoin = " + alreadyJoin + ",IsVote = " + isVote + ",Status = " + status + ",MemberGroup = '" + memberGroup.Replace("'", "''") + "' Where NewProductID = " + newProductID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// 删除一个NewProduct
        /// </summary>
        public int DeleteNewProduct(int newProductID)
        {
            int iResult = 0;
            string sql = "DELETE FROM NewProduct Where NewProductID = " + newProductID;
            try
            {
                // Returns the affected-row count, so 0 means the key was not present.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }
    }
}
