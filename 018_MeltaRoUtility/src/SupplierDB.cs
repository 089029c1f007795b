/*
 * Static data access for supplier records through MeltaRoDB, using stored procedures and
 * parameterized SQL against the supplier table. Reads map one row into a SupplierDetail, return a
 * scalar, or hand back a DataTable or open reader. Writes pass a SupplierDetail's fields as input
 * parameters and report the outcome through output parameters, which are read back by their
 * position in the parameter array. Only GetSupplierInfo uses the ASP.NET cache, keyed
 * "SupplierInfo" plus the ID, which SupplierBase.ClearSupplierCache removes. The other methods
 * query the database on each call.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    /// <summary>
    /// All members are static and keep no state of their own; the only shared state is the
    /// HttpContext cache entry used by GetSupplierInfo.
    /// </summary>
    public class SupplierDB
    {
        
        #region 供应商信息(supplier)
        /// <summary>
        /// 取供应商信息
        /// </summary>
        /// <param name="supplierID">供应商ID</param>
        /// <returns>SupplierDetail</returns>
        public static SupplierDetail GetSupplierInfo(int supplierID)
        {
            // A cached SupplierDetail is returned as is, so requests share the same object. It
            // stays until 15 minutes pass without a read or ClearSupplierCache removes it, so
            // edits made in between are not seen.
            string cacheName = "SupplierInfo" + supplierID.ToString();
            if (HttpContext.Current.Cache[cacheName] != null)
            {
                return (SupplierDetail)HttpContext.Current.Cache[cacheName];
            }
            SqlParameter[] parms = {MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, supplierID)
                                   };
            // The procedure has to return two result sets, the supplier row first and the
            // navigation bar table second. Without the second, Tables[1] throws.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_SupplierInfo_Get", parms);
            DataTable dt = ds.Tables[0];
            DataTable navBar = ds.Tables[1];

            #region 供应商绑定
            if (dt.Rows.Count > 0)
            {
                SupplierDetail supplier = new SupplierDetail();
                // The navigation table is attached as it came back from the procedure.
                supplier.NavBar = navBar;
                // Utils.Parse converts each column of the first row to the target type. Only row 0
                // is read, even if more rows come back.
                supplier.SupplierID = Utils.Parse<int>(dt.Rows[0]["SupplierID"]);
                supplier.SupplierName = Utils.Parse<string>(dt.Rows[0]["SupplierName"]);
                supplier.Logo = Utils.Parse<string>(dt.Rows[0]["Logo"]);
                supplier.Description = Utils.Parse<string>(dt.Rows[0]["Description"]);
                supplier.Address = Utils.Parse<string>(dt.Rows[0]["Address"]);
                supplier.AddTime = Utils.Parse<DateTime>(dt.Rows[0]["AddTime"]);
                supplier.Banner = Utils.Parse<string>(dt.Rows[0]["Banner"]);
                supplier.ContactInfo = Utils.Parse<string>(dt.Rows[0]["ContactInfo"]);
                supplier.PdtNum = Utils.Parse<int>(dt.Rows[0]["PdtNum"]);
                supplier.Reviews = Utils.Parse<int>(dt.Rows[0]["Reviews"]);
                supplier.PingFen = Utils.Parse<decimal>(dt.Rows[0]["PingFen"]);
                supplier.TopAD = Utils.Parse<string>(dt.Rows[0]["TopAD"]);
                supplier.Template = Utils.Parse<string>(dt.Rows[0]["Template"]);
                supplier.Reviews = Utils.Parse<int>(dt.Rows[0]["Reviews"]);
                supplier.Pj1 = Utils.Parse<decimal>(dt.Rows[0]["Pj1"]);
                supplier.Pj2 = Utils.Parse<decimal>(dt.Rows[0]["Pj2"]);
                supplier.Pj3 = Utils.Parse<decimal>(dt.Rows[0]["Pj3"]);
                supplier.Pj4 = Utils.Parse<decimal>(dt.Rows[0]["Pj4"]);
                supplier.Pj5 = Utils.Parse<decimal>(dt.Rows[0]["Pj5"]);
                supplier.PingFen = Utils.Parse<decimal>(dt.Rows[0]["PingFen"]);
                // Only a found supplier is cached, with a 15-minute sliding expiry and no absolute
                // limit. An ID with no row therefore queries the database again on every call.
                HttpContext.Current.Cache.Insert(cacheName, supplier, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(15), System.Web.Caching.CacheItemPriority.High, null);
                return supplier;
            }
            else
            {
                return null;
            }
            #endregion
        }

        /// <summary>
        /// 从supplier_shopadmin表里取出供应商全部信息
        /// </summary>
        /// <param name="supplierID">供应商ID</param>
        /// <returns>SupplierDetail</returns>
        public static SupplierDetail GetSupplierDetail(int supplierID)
        {
            // Unlike GetSupplierInfo, this skips the cache and fills the wider field set,
            // including phone, audit, password, bank and category fields.
            SqlParameter[] spParams = {
                                          MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, supplierID)
                                      };

            SqlDataReader myReader =
                MeltaRoDB.ExecuteReader(CommandType.StoredProcedure, "XpProc_Supplier_ShopAdmin_Select", spParams);
            try
            {
            // Only the first row is read; no row gives null.
            if (myReader.Read())
            {
                SupplierDetail supplierDetail = new SupplierDetail();

                // SupplierID comes from the argument, not from the reader.
                supplierDetail.SupplierID = supplierID;
                // Ordinal reads depend on the procedure's column order, e.g. the name at index 1
                // and AddTime at 8. Reordering the procedure's columns breaks them, and GetString,
                // GetDateTime, GetInt32 and GetDecimal throw on a NULL in those columns.
                supplierDetail.SupplierName = myReader.GetString(1);
                supplierDetail.Logo = myReader.GetString(2);
                supplierDetail.Description = myReader.GetString(3);
                supplierDetail.Address = myReader.GetString(4);
                supplierDetail.Phone = myReader.GetString(5);
                supplierDetail.Contacter = myReader.GetString(6);
                supplierDetail.Remark = myReader.GetString(7);
                supplierDetail.AddTime = myReader.GetDateTime(8);
                // Named reads through the Utils.GetDb*Value helpers take the given default when
                // the column is NULL, here an empty string.
                supplierDetail.Banner = Utils.GetDbStringValue(myReader["Banner"], "");
                supplierDetail.ContactInfo = Utils.GetDbStringValue(myReader["ContactInfo"], "");
                supplierDetail.Template= Utils.GetDbStringValue(myReader["Template"], "");
                supplierDetail.PdtNum = myReader.GetInt32(12);
                supplierDetail.Status = Utils.GetDbIntValue(myReader["Status"], 0);
                // NULL update, audit and expiry times default to the current local time rather
                // than a fixed value.
                supplierDetail.UpdateTime = Utils.GetDbDateTimeValue(myReader["UpdateTime"], DateTime.Now);
                supplierDetail.AuditTime = Utils.GetDbDateTimeValue(myReader["AuditTime"], DateTime.Now);
                supplierDetail.Auditor = Utils.GetDbIntValue(myReader["Auditor"], 0);
                supplierDetail.AuditorName = Utils.GetDbStringValue(myReader["AuditorName"], "");
                // Shut, Reviews and Pj1 to Pj5 are read by ordinal again, at 18 and 21 to 26, so
                // they share the column-order dependency.
                supplierDetail.Shut = myReader.GetInt32(18);
                supplierDetail.Password = Utils.GetDbStringValue(myReader["Password"], "");
                supplierDetail.ExpireTime = Utils.GetDbDateTimeValue(myReader["ExpireTime"], DateTime.Now);
                supplierDetail.Reviews = myReader.GetInt32(21);
                supplierDetail.Pj1 = myReader.GetDecimal(22);
                supplierDetail.Pj2 = myReader.GetDecimal(23);
                supplierDetail.Pj3 = myReader.GetDecimal(24);
                supplierDetail.Pj4 = myReader.GetDecimal(25);
                supplierDetail.Pj5 = myReader.GetDecimal(26);
                supplierDetail.Title = Utils.GetDbStringValue(myReader["Title"], "");
                supplierDetail.Keyword = Utils.GetDbStringValue(myReader["Keyword"], "");
                supplierDetail.Destn = Utils.GetDbStringValue(myReader["Destn"], "");
                supplierDetail.BankName = Utils.GetDbStringValue(myReader["BankName"], "");
                supplierDetail.BankAccount = Utils.GetDbStringValue(myReader["BankAccount"], "");
                supplierDetail.BankNo = Utils.GetDbStringValue(myReader["BankNo"], "");
                supplierDetail.BankAddress = Utils.GetDbStringValue(myReader["BankAddress"], "");
                supplierDetail.CategoryNo = Utils.GetDbStringValue(myReader["CategoryNo"], "");
                // BPRate falls back to 0.0 and TopAD to an empty string through Utils.Parse.
                supplierDetail.BPRate = Utils.Parse<Double>(myReader["BPRate"], 0.0);
                supplierDetail.PingFen = Utils.Parse<Decimal>(myReader["PingFen"]);
                supplierDetail.TopAD = Utils.Parse<string>(myReader["TopAD"], "");
                return supplierDetail;
            }
            else
            {
                return null;
            }
            }
            finally
            {
                // The finally block closes the reader on both return paths and also when a read
                // throws.
                myReader.Close();
            }
        }

        /// <summary>
        /// 获取商家的模板
        /// </summary>
        public static string GetSupplierTemplate(int supplierID)
        {
            SqlParameter[] spParams = {MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, supplierID)};
            string sql = "select Template from supplier where supplierid=@sid";            
            // The single Template column of the matching row is converted with
            // Utils.Parse<string>.
            return Utils.Parse<string>(MeltaRoDB.ExecuteScalar(CommandType.Text, sql, spParams));
        }

        /// <summary>
        /// 取供应商银行账户
        /// </summary>
        /// <param name="supplierID">供应商ID</param>
        /// <returns>供应商银行账户信息</returns>
        public static SupplierDetail GetBankInfo(int supplierID)
        {
            SqlParameter[] spParams = {
                                          MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, supplierID)
                                      };
            string sql = "select bankname,bankaccount,bankno,bankaddress from supplier where supplierid=@supplierid";
            SqlDataReader myReader = MeltaRoDB.ExecuteReader(CommandType.Text, sql, spParams);
            // The object is created before the read, so a SupplierDetail with only its constructed
            // defaults comes back when no row matches; this method never returns null.
            SupplierDetail supplierDetail = new SupplierDetail();
            if (myReader.Read())
            {
                // Only the four bank fields are filled, with NULL columns becoming empty strings;
                // the other fields keep their defaults.
                supplierDetail.BankName = Utils.GetDbStringValue(myReader["BankName"], "");
                supplierDetail.BankAccount = Utils.GetDbStringValue(myReader["BankAccount"], "");
                supplierDetail.BankNo = Utils.GetDbStringValue(myReader["BankNo"], "");
                supplierDetail.BankAddress = Utils.GetDbStringValue(myReader["BankAddress"], "");
                myReader.Close();
                return supplierDetail;
            }
            else
            {
                myReader.Close();
                return supplierDetail;
            }
        }

        /// <summary>
        /// 供应商列表
        /// </summary>
        public static SqlDataReader GetSuppliers()
        {
            // The caller owns the returned open reader and has to close it.
            string sql = "SELECT * FROM supplier ORDER BY SupplierID ";
            return MeltaRoDB.ExecuteReader(CommandType.Text, sql);
        }

        /// <summary>
        /// 添加供应商
        /// </summary>
        /// <param name="supplierDetail">供应商资料</param>
        /// <param name="errorFlag">错误标志</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="supplierID">供应商ID</param>
        public static void AddSupplier(SupplierDetail supplierDetail, ref int errorFlag, ref string errorMsg, ref int supplierID)
        {
            // The three output parameters come first, and their values are read back at indexes 0
            // to 2, so inserting a parameter ahead of them shifts those indexes. TopAD is not sent
            // here, unlike in UpdateSupplier.
            SqlParameter[] spParams = {
                                          MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                          MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                                          MeltaRoDB.AddOutParam("@supplierid", SqlDbType.Int, 4),
                                          MeltaRoDB.AddInParam("@supplierName", SqlDbType.NVarChar, 50, supplierDetail.SupplierName),
                                          MeltaRoDB.AddInParam("@logo", SqlDbType.NVarChar, 50, supplierDetail.Logo),
                                          MeltaRoDB.AddInParam("@description", SqlDbType.VarChar, 1000, supplierDetail.Description),
                                          MeltaRoDB.AddInParam("@address", SqlDbType.NVarChar, 200, supplierDetail.Address),
                                          MeltaRoDB.AddInParam("@phone", SqlDbType.NVarChar, 50, supplierDetail.Phone),
                                          MeltaRoDB.AddInParam("@contacter", SqlDbType.NVarChar, 50, supplierDetail.Contacter),
                                          MeltaRoDB.AddInParam("@remark", SqlDbType.NVarChar, 200, supplierDetail.Remark),
                                          MeltaRoDB.AddInParam("@banner", SqlDbType.VarChar, 200, supplierDetail.Banner),
                                          MeltaRoDB.AddInParam("@contactInfo", SqlDbType.VarChar, 500, supplierDetail.ContactInfo),
                                          MeltaRoDB.AddInParam("@auditor", SqlDbType.Int, 4, supplierDetail.Auditor),
                                          MeltaRoDB.AddInParam("@auditorName", SqlDbType.VarChar, 50, supplierDetail.AuditorName),
                                          MeltaRoDB.AddInParam("@expireTime", SqlDbType.DateTime, 8, supplierDetail.ExpireTime),
                                          MeltaRoDB.AddInParam("@password", SqlDbType.VarChar, 20, supplierDetail.Password),
                                          MeltaRoDB.AddInParam("@BankName", SqlDbType.VarChar, 50, supplierDetail.BankName),
                                          MeltaRoDB.AddInParam("@BankAccount", SqlDbType.VarChar, 10, supplierDetail.BankAccount),
                                          MeltaRoDB.AddInParam("@BankNo", SqlDbType.VarChar, 30, supplierDetail.BankNo),
                                          MeltaRoDB.AddInParam("@BankAddress", SqlDbType.VarChar, 50, supplierDetail.BankAddress),
                                          MeltaRoDB.AddInParam("@CategoryNo", SqlDbType.VarChar, 20, supplierDetail.CategoryNo),
                                          MeltaRoDB.AddInParam("@BPRate", SqlDbType.Float, 8, supplierDetail.BPRate)
                                      
                                      };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Supplier_ShopAdmin_Insert", spParams);

            // Utils.Parse is given defaults of 1, "添加商家失败!" and -1 for the flag, message and new
            // ID.
            errorFlag = Utils.Parse<int>(spParams[0].Value, 1);
            errorMsg = Utils.Parse<string>(spParams[1].Value, "添加商家失败!");
            supplierID = Utils.Parse<int>(spParams[2].Value, -1);
        }




        /// <summary>
        /// Sends the editable fields, including TopAD, for the given supplierID and returns the
        /// procedure's ErrorFlag output.
        /// </summary>
        public static int UpdateSupplier(int supplierID, SupplierDetail supplierDetail)
        {
            // ErrorFlag sits at index 0, the position the return statement reads.
            SqlParameter[] spParams = { 
										  MeltaRoDB.AddOutParam("@ErrorFlag",SqlDbType.Int,4),
                                          MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, supplierID),
                                          MeltaRoDB.AddInParam("@supplierName", SqlDbType.NVarChar, 50, supplierDetail.SupplierName),
                                          MeltaRoDB.AddInParam("@logo", SqlDbType.NVarChar, 50, supplierDetail.Logo),
                                          MeltaRoDB.AddInParam("@description", SqlDbType.VarChar, 1000, supplierDetail.Description),
                                          MeltaRoDB.AddInParam("@address", SqlDbType.NVarChar, 200, supplierDetail.Address),
                                          MeltaRoDB.AddInParam("@phone", SqlDbType.NVarChar, 50, supplierDetail.Phone),
                                          MeltaRoDB.AddInParam("@contacter", SqlDbType.NVarChar, 50, supplierDetail.Contacter),
                                          MeltaRoDB.AddInParam("@remark", SqlDbType.NVarChar, 200, supplierDetail.Remark),
                                          MeltaRoDB.AddInParam("@banner", SqlDbType.VarChar, 200, supplierDetail.Banner),
                                          MeltaRoDB.AddInParam("@contactInfo", SqlDbType.VarChar, 500, supplierDetail.ContactInfo),
                                          MeltaRoDB.AddInParam("@auditor", SqlDbType.Int, 4, supplierDetail.Auditor),
                                          MeltaRoDB.AddInParam("@auditorName", SqlDbType.VarChar, 50, supplierDetail.AuditorName),
                                          MeltaRoDB.AddInParam("@expireTime", SqlDbType.DateTime, 8, supplierDetail.ExpireTime),
                                          MeltaRoDB.AddInParam("@password", SqlDbType.VarChar, 20, supplierDetail.Password),
                                          MeltaRoDB.AddInParam("@BankName", SqlDbType.VarChar, 50, supplierDetail.BankName),
                                          MeltaRoDB.AddInParam("@BankAccount", SqlDbType.VarChar, 10, supplierDetail.BankAccount),
                                          MeltaRoDB.AddInParam("@BankNo", SqlDbType.VarChar, 30, supplierDetail.BankNo),
                                          MeltaRoDB.AddInParam("@BankAddress", SqlDbType.VarChar, 50, supplierDetail.BankAddress),
                                          MeltaRoDB.AddInParam("@CategoryNo", SqlDbType.VarChar,20, supplierDetail.CategoryNo),
                                          MeltaRoDB.AddInParam("@BPRate", SqlDbType.Float,8, supplierDetail.BPRate),
                                          MeltaRoDB.AddInParam("@TopAD", SqlDbType.NText,0, supplierDetail.TopAD)
                                      
                                      };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Supplier_ShopAdmin_Update", spParams);
            // Convert.ToInt32 is applied here with no default value, unlike the Utils.Parse calls
            // in AddSupplier and DeleteSupplier.
            return Convert.ToInt32(spParams[0].Value);
        }


        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="supplierID">供应商ID</param>
        /// <param name="errorFlag">错误编号</param>
        /// <param name="errorMsg">错误信息</param>
        public static void DeleteSupplier(int supplierID, ref int errorFlag, ref string errorMsg)
        {
            // The input ID comes first here, so the two outputs sit at indexes 1 and 2.
            SqlParameter[] spParams = {MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, supplierID),
                                       MeltaRoDB.AddOutParam("@ErrorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@ErrorMsg", SqlDbType.VarChar, 200)
                                   };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Supplier_ShopAdmin_Delete", spParams);
            // Defaults 1 and "删除失败!" are passed to Utils.Parse for the flag and message.
            errorFlag = Utils.Parse<int>(spParams[1].Value, 1);
            errorMsg = Utils.Parse<string>(spParams[2].Value, "删除失败!");
        }

        /// <summary>
        /// 取得商家的商品分类
        /// </summary>
        public static string GetSupplierCatNo(int sid)
        {
            SqlParameter[] parms = {MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)};
            string sql = "select categoryno from supplier where supplierid=@sid";            
            object categoryNo=MeltaRoDB.ExecuteScalar(CommandType.Text, sql, parms);
            // "-1" is the default handed to Utils.Parse for the category number.
            return Utils.Parse<string>(categoryNo, "-1");
        }

        /// <summary>
        /// 分页显示供应商
        /// </summary>
        /// <param name="totalCount">总数量(记录数目)</param>
        public static DataTable GetList(int CurPage, int PageSize, string keys, ref int totalCount)
        {
            // Sorting is fixed to the highest SupplierID first.
            string order = " order by SupplierID desc";
            // The listpagetext procedure receives the page size and index, the table and key
            // column, the caller's keys string unchanged as @total, the sort clause, the column
            // list and "*" as @tt. The output @rows comes last.
            SqlParameter[] parms ={
                              MeltaRoDB.AddInParam("@pagerows",SqlDbType.Int,4,PageSize),
                              MeltaRoDB.AddInParam("@pageindex",SqlDbType.Int,4,CurPage), 
                              MeltaRoDB.AddInParam("@tab",SqlDbType.NVarChar,50,"Supplier"),
                              MeltaRoDB.AddInParam("@keyid",SqlDbType.NVarChar,50,"SupplierID"),
                              MeltaRoDB.AddInParam("@total",SqlDbType.NVarChar,4000,keys),
                              MeltaRoDB.AddInParam("@sort",SqlDbType.NVarChar,50,order),
                              MeltaRoDB.AddInParam("@kid",SqlDbType.NVarChar,400,"SupplierID,SupplierName,Description,Address,Phone,Logo,Contacter"), 
                              MeltaRoDB.AddInParam("@tt",SqlDbType.NVarChar,50,"*"),
                              MeltaRoDB.AddOutParam("@rows",SqlDbType.Int,4)
                          };
            // Only the first result table is returned, holding the requested page.
            DataSet ds= MeltaRoDB.ExecuteDataset (CommandType.StoredProcedure, "listpagetext",parms);
            // The @rows output at index 8 gives the total count over all pages; reordering the
            // array breaks this index.
            totalCount = Convert.ToInt32(parms[8].Value.ToString());
            return ds.Tables[0];
        }       
        #endregion
    }
}
