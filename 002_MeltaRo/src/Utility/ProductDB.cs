/*
 * Reads and writes shop products in SQL Server through the MeltaRoDB helpers, covering the Product
 * table, its category links in CatProduct and its custom fields in ProductCustomField and
 * CustomFieldItem, and it also clears shopping cart rows when items vanish. Most queries are built
 * as SQL text; free-text values pass through SqlText, ID lists through IdList, and some lookups
 * use SqlParameter. Listing methods share one pattern: they resolve a category subtree from
 * Category.ChildIDs, add status, sale and stock filters, then page with the listpagetext stored
 * procedure, which reports the total count in its @rows output. Custom field data is also stored
 * as pipe-delimited strings in Product columns, which GetProductDetails turns into DataTables.
 * Methods that return a SqlDataReader leave it open for the caller to close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Microsoft.VisualBasic;
using MeltaRo.DBUtility;

/// <summary>
///ProductDB 的摘要说明
/// </summary>
namespace MeltaRo.Utility
{
    /// <summary>
    /// Holds no fields, so every call is independent and each method opens its own command through
    /// MeltaRoDB with the shared connection string.
    /// </summary>
    public class ProductDB
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">字符串</param>
        private static string SqlText(string value)
        {
            // Doubles each single quote so that the value stays inside a quoted SQL literal:
            // O'Neil becomes O''Neil. A null input gives an empty string, which lets callers embed
            // optional values without a null check.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的ID集转换为整数ID列表
        /// </summary>
        /// <param name="ids">ID集</param>
        private static string IdList(string ids)
        {
            // A null list yields an empty string, so a caller's IN () clause receives no IDs.
            if (ids == null)
                return "";
            List<string> list = new List<string>();
            // Each piece is trimmed and round-tripped through int.Parse, so " 3, 07,,12" becomes
            // "3,7,12". Blank pieces are dropped, but a non-numeric piece throws FormatException
            // to the caller.
            foreach (string id in ids.Split(','))
            {
                if (id.Trim() != "")
                    list.Add(int.Parse(id.Trim()).ToString());
            }
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// 获取商品的自定义值
        /// </summary>
        /// <param name="productID">商品ID</param>
        public string GetProductFields(int productID)
        {
            // Returns the raw pipe-delimited CustomFieldValues text, the same format that
            // GetProductFieldValues parses into rows.
            string strSql = "SELECT CustomFieldValues FROM Product WHERE ProductID = " + productID;
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
        }
        /// <summary>
        /// 改变商品的虚拟状态
        /// </summary>
        /// <param name="productID">商品ID</param>
        public void ChangeProductVirtual(int productID, int isVirtual)
        {
            // Writes isVirtual as given, so callers pass 0 or 1; the value is not checked here.
            string strSql = "UPDATE Product SET IsVirtual = " + isVirtual + " WHERE ProductID = " + productID; ;

            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        /// <summary>
        /// 改变商品的热卖状态
        /// </summary>
        /// <param name="productID">商品ID</param>
        public int ChangeProductHot(int productID, int isHot)
        {
            string strSql = "UPDATE Product SET IsHot = " + isHot + " WHERE ProductID = " + productID;

            // The return value is the affected row count, which is 0 when no product has that ID.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 改变商品的特价状态
        /// </summary>
        /// <param name="productID">商品ID</param>
        public int ChangeProductSpecial(int productID, int isSpecial)
        {
            string strSql = "UPDATE Product SET IsSpecialOffer = " + isSpecial + " WHERE ProductID = " + productID;

            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 改变商品的推荐状态
        /// </summary>
        /// <param name="productID">商品ID</param>
        public int ChangeProductCommend(int productID, int commend)
        {
            string strSql = "UPDATE Product SET IsCommend = " + commend + " WHERE ProductID = " + productID;

            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 改变商品的状态
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="status">状态</param>
        public int ChangeProductStatus(int productID, int status)
        {
            // Status is stored as a plain integer; the listing queries treat values above -1 as
            // visible and -1 as the separate set that the admin search selects with status < 0.
            string strSql = "UPDATE Product SET Status = " + status + " WHERE ProductID = " + productID;

            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 改变商品的是否可销售
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="isForSale">是否可销售</param>
        public int ChangeProductIsForSale(int productID, int isForSale)
        {
            string strSql = "UPDATE Product SET IsForSale = " + isForSale + " WHERE ProductID = " + productID;

            // The flag is written first. Cart cleanup follows only when the product is withdrawn
            // from sale.
            int res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // Taking a product off sale also removes it from every shopping cart through
            // ShoppingCartDB, so carts cannot hold items that can no longer be bought. Setting it
            // back to 1 restores nothing.
            if (isForSale == 0)
            {
                ShoppingCartDB scDB = new ShoppingCartDB();
                scDB.ClearProductInCart(productID);
            }

            return res;
        }

        /// <summary>
        /// 获取某一分类以及子分类下的商品
        /// </summary>
        /// <param name="catID">分类ID</param>
        /// <param name="CurPage">当前页码</param>
        /// <param name="PageSize">每页显示记录数</param>
        /// <param name="Products">总记录数</param>
        /// <returns>Table</returns>
        public DataTable GetCategoryProductsTable(int catID, int CurPage, int PageSize, ref int Products)
        {
            string ChildIDs = "";
            string strWhere = "";
            string Sort = "";

            // A non-zero category reads its stored ChildIDs list, which is spliced straight into
            // an IN clause, so the column must hold comma-separated IDs. Category 0 uses a
            // subquery over all categories with InNav = 1 instead.
            if (catID != 0)
            {
                string strSql = "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID;
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            }
            else
                ChildIDs = "SELECT CategoryID FROM Category WHERE InNav = 1";
            // A product linked to several categories in the subtree appears once, because the
            // filter goes through an IN subquery on ProductID rather than a join.
            strWhere = "ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) and Status > -1 and IsForSale = 1";

            ConfigDB cDB = new ConfigDB();
            ConfigDetails cInfo = cDB.GetSystemConfig();
            // When the system config's StorageAlert is 3, products with no stock are left out of
            // the listing.
            if (cInfo.StorageAlert == 3)//停售
                strWhere += " and Storage > 0";

            // Recommended products come first, then higher Sort values; AddProduct seeds Sort with
            // the product ID, so newer products rank higher by default.
            Sort = " ORDER BY IsCommend DESC,Sort DESC";

            // The listpagetext parameters by position: page size, page index, table name, key
            // column, WHERE text, ORDER BY text, the two column selectors, and the output total.
            // The other paging methods fill the same nine slots in the same order.
            SqlParameter[] parm = new SqlParameter[9];
            parm[0] = new SqlParameter("@pagerows", System.Data.SqlDbType.Int);
            parm[0].Value = PageSize;
            parm[1] = new SqlParameter("@pageindex", System.Data.SqlDbType.Int);
            parm[1].Value = CurPage;
            parm[2] = new SqlParameter("@tab", System.Data.SqlDbType.NVarChar, 500);
            parm[2].Value = "Product";
            parm[3] = new SqlParameter("@keyid", System.Data.SqlDbType.NVarChar, 50);
            parm[3].Value = "ProductID";
            // @total carries the WHERE clause text, not a number; it is capped at 3000 characters,
            // so a very long ChildIDs list can hit that limit.
            parm[4] = new SqlParameter("@total", System.Data.SqlDbType.NVarChar, 3000);
            parm[4].Value = strWhere;
            parm[5] = new SqlParameter("@sort", System.Data.SqlDbType.NVarChar, 50);
            parm[5].Value = Sort;
            parm[6] = new SqlParameter("@kid", System.Data.SqlDbType.NVarChar, 200);
            parm[6].Value = "*";
            parm[7] = new SqlParameter("@tt", System.Data.SqlDbType.NVarChar, 50);
            parm[7].Value = "*";
            // @rows is output-only. The procedure writes the total matching count there, which is
            // copied into Products after execution.
            parm[8] = new SqlParameter("@rows", System.Data.SqlDbType.Int);
            parm[8].Direction = ParameterDirection.Output;


            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

            // The output parameter holds a value only after ExecuteDataset has run, so this read
            // must stay after the call.
            Products = System.Convert.ToInt32(parm[8].Value);

            return ds.Tables[0];
        }

        /// <summary>
        /// 获取邻近商品Productid|catid
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="catID">分类ID</param>
        /// <returns>Table</returns>
        public string GetNearProduct(int productID, int catID, string orderSort, string type)
        {
            // proID collects the product listed before the current one and IsNotExist the one
            // listed after it; both stay "0" when there is no such neighbour.
            string proID = "0";
            string IsNotExist = "0";
            bool isnext = false;
            string ChildIDs = "";
            string strWhere = "";
            string Commend = "";
            if (catID != 0)
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID, null).ToString();
            else
                ChildIDs = "SELECT CategoryID FROM Category WHERE InNav = 1";

            // Commend, Hot and Special add a flag filter and keep the caller's orderSort. New
            // replaces the ordering with newest ID first. Any other type adds no filter and uses
            // orderSort as given, which must therefore contain its own ORDER BY.
            switch (type)
            {
                case "Commend":
                    Commend = " and IsCommend = 1";
                    break;
                case "New":
                    orderSort = " Order By ProductID desc";
                    break;
                case "Hot":
                    Commend = " and IsHot = 1";
                    break;
                case "Special":
                    Commend = " and IsSpecialOffer = 1";
                    break;
            }

            strWhere = "ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) and Status > -1 and IsForSale = 1";

            ConfigDB cDB = new ConfigDB();
            ConfigDetails cInfo = cDB.GetSystemConfig();
            if (cInfo.StorageAlert == 3)//停售
                strWhere += " and Storage > 0";

            // Clauses are joined without separators, so Commend and orderSort must each begin with
            // a space, as the switch values do.
            string strSql = "SELECT ProductID FROM Product WHERE " + strWhere + Commend + orderSort;

            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // Walks the ordered IDs once. Every row before the current product overwrites proID,
            // and the row right after it is stored in IsNotExist before the loop stops.
            while (reader.Read())
            {
                if (isnext == true)
                {
                    IsNotExist = reader["ProductID"].ToString();
                    break;
                }
                else
                {
                    // IDs are compared as strings, which matches because both sides are the
                    // decimal form of an integer.
                    if (reader["ProductID"].ToString() == productID.ToString())
                        isnext = true;
                    else
                        proID = reader["ProductID"].ToString();
                }
            }
            reader.Close();
            // Result is "previous|next". With an order of 5, 8, 12, product 8 gives "5|12",
            // product 5 gives "0|8", and product 12 gives "8|0". A product absent from the list
            // gives the last ID and "0".
            return proID + "|" + IsNotExist;
        }

        /// <summary>
        /// 获取某一分类以及子分类下的商品
        /// </summary>
        /// <param name="catID">分类ID</param>
        /// <param name="CurPage">当前页码</param>
        /// <param name="PageSize">每页显示记录数</param>
        /// <param name="orderSort">排序</param>
        /// <param name="Products">总记录数</param>
        /// <param name="brandID">品牌</param>
        /// <returns>Table</returns>
        public DataTable GetCategoryProductsTable(int catID, int CurPage, int PageSize, string orderSort, ref int Products, string brandID)
        {
            string ChildIDs = "";
            string strWhere = "";

            if (catID != 0)
            {
                string strSql = "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID + "";
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            }
            else
                ChildIDs = "SELECT CategoryID FROM Category WHERE IsActive = 1";

            strWhere = "ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) and Status > -1 and IsForSale = 1";
            // A brandID of "0" means no brand filter; DeleteProductBrandID writes that same "0"
            // into products whose brand is removed.
            if (brandID != "0")
            {
                strWhere += " and Brand = '" + SqlText(brandID) + "'";
            }

            ConfigDB cDB = new ConfigDB();
            ConfigDetails cInfo = cDB.GetSystemConfig();
            if (cInfo.StorageAlert == 3)//停售
                strWhere += " and Storage > 0";

            SqlParameter[] parm = { 
									   new SqlParameter("@pagerows", System.Data.SqlDbType.Int),
									   new SqlParameter("@pageindex", System.Data.SqlDbType.Int),
									   new SqlParameter("@tab", System.Data.SqlDbType.NVarChar,500),
									   new SqlParameter("@keyid", System.Data.SqlDbType.NVarChar,50),
									   new SqlParameter("@total", System.Data.SqlDbType.NVarChar,3000),
									   new SqlParameter("@sort", System.Data.SqlDbType.NVarChar,50),
									   new SqlParameter("@kid", System.Data.SqlDbType.NVarChar,200),
                                       new SqlParameter("@tt", System.Data.SqlDbType.NVarChar,50),
									   new SqlParameter("@rows", System.Data.SqlDbType.Int)
								   };
            parm[0].Value = PageSize;
            parm[1].Value = CurPage;
            parm[2].Value = "Product";
            parm[3].Value = "ProductID";
            parm[4].Value = strWhere;
            // orderSort is passed unchanged as the @sort text and is limited to 50 characters by
            // the parameter size.
            parm[5].Value = orderSort;
            parm[6].Value = "*";
            parm[7].Value = "*";
            parm[8].Direction = ParameterDirection.Output;



            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

            // Products gets the total count over all pages, not the number of rows in the returned
            // page.
            Products = System.Convert.ToInt32(parm[8].Value);

            return ds.Tables[0];
        }

        /// <summary>
        /// 获取某一分类以及子分类下的商品
        /// </summary>
        /// <param name="catID">分类ID</param>
        /// <returns>Table</returns>
        public DataTable GetCategoryProductsTable(int catID)
        {
            string ChildIDs = "";
            if (catID != 0)
            {
                string strSql = "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID;
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            }
            else
                ChildIDs = "SELECT CategoryID FROM Category WHERE InNav = 1";

            // Builds the same category, status, sale and stock filter as the paged overloads but
            // returns every matching row at once, with no paging.
            string strSql1 = "SELECT * FROM Product WHERE ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) and Status > -1 and IsForSale = 1";

            ConfigDB cDB = new ConfigDB();
            ConfigDetails cInfo = cDB.GetSystemConfig();
            if (cInfo.StorageAlert == 3)//停售
                strSql1 += " and Storage > 0";

            strSql1 += " ORDER BY IsCommend DESC,Sort DESC";

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql1, null);
            return ds.Tables[0];
        }


        /// <summary>
        /// 获取商品
        /// </summary>
        /// <param name="catID">分类ID</param>
        /// <param name="type">得到商品的类型：推荐、热卖等</param>
        /// <param name="topNum">查询出的商品数量</param>
        /// <returns></returns>
        public SqlDataReader GetTopList(int catID, string type, int topNum)
        {
            string orderSql = "";
            // topNum is placed directly after TOP, so a value of 0 returns no rows.
            string strSql = "SELECT TOP " + topNum + " * FROM Product Where Status > -1 and IsForSale = 1";

            ConfigDB cDB = new ConfigDB();
            ConfigDetails cInfo = cDB.GetSystemConfig();
            if (cInfo.StorageAlert == 3)//停售
                strSql += " and Storage > 0";

            // Category 0 leaves the query unrestricted by category; the empty append is a no-op.
            if (catID == 0)
                strSql += "";
            else
            {
                CategoryDB cDB1 = new CategoryDB();
                // A non-zero category takes its ChildIDs from CategoryDB.GetCategoryDetails, not
                // from a direct query as the other methods do.
                strSql += " and ProductID in (SELECT Distinct(ProductID) FROM CatProduct WHERE CategoryID IN (" + cDB1.GetCategoryDetails(catID).ChildIDs + ")) ";
            }
            // Commend and Hot append a filter together with an ORDER BY Sort, so orderSql stays
            // empty for them. SpecialOffer filters without ordering. New and Hits only set the
            // ordering. Any other value adds neither, and a null type throws on Trim.
            switch (type.Trim())
            {
                case "Commend":
                    strSql += " and IsCommend = 1 Order By Sort desc";
                    break;
                case "Hot":
                    strSql += " and IsHot = 1 Order By Sort desc";
                    break;
                case "SpecialOffer":
                    strSql += " and IsSpecialOffer = 1 ";
                    break;
                case "New":
                    orderSql = " Order By ProductID DESC";
                    break;
                case "Hits":
                    orderSql = " Order By Hits DESC";
                    break;
            }
            strSql += orderSql;

            // Returns an open reader; the caller must close it to free the connection.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return reader;
        }

        /// <summary>
        /// 获取商品名称
        /// </summary>
        /// <param name="productID">商品ID</param>
        public string GetProductName(int productID)
        {
            string strSql = "SELECT [Name] FROM Product WHERE ProductID = " + productID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            // No matching product gives an empty name, not an exception.
            string productName = obj != null ? obj.ToString() : "";
            return productName;
        }

        /// <summary>
        /// 根据产品货号获取商品名称
        /// </summary>
        /// <param name="productNo">商品货号</param>
        public string GetProductName(string productNo)
        {
            string strSql = "SELECT [Name] FROM Product WHERE ProductNo = @ProductNo";
            // productNo is sent as a parameter; null is replaced by an empty string, so it matches
            // only products whose ProductNo is empty.
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };

            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);

            string productName = obj != null ? obj.ToString() : "";
            return productName;
        }
        /// <summary>
        /// 根据产品名称获取商品名称
        /// </summary>
        /// <param name="productName">商品名称</param>
        public string GetProductNameByAjax(string productName)
        {
            // Returns up to 15 names containing the typed text, in descending Sort order, for
            // suggestion lists.
            string strSql = "SELECT Top 15 [Name] FROM Product WHERE [Name] Like @Name ORDER BY Sort DESC";
            SqlParameter[] parms = { new SqlParameter("@Name", "%" + productName + "%") };
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            // Serialises the DataSet as XML with one element per name, which the caller sends back
            // as the response body.
            return ds.GetXml();
        }
        /// <summary>
        /// 获取商品批发价格
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <returns>批发价格</returns>
        public decimal GetProductPrice(int productID)
        {
            // Reads MemberPrice, the price members pay, and parses it with decimal.Parse from its
            // string form.
            string strSql = "SELECT MemberPrice FROM Product WHERE ProductID = " + productID;

            decimal price = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());
            return price;
        }

        /// <summary>
        /// 按关键字搜索后台商品
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="CurPage">当前页码</param>
        /// <param name="PageSize">分页大小</param>
        /// <param name="Products">总记录数</param>
        /// <returns></returns>
        public DataSet SearchProducts(string keyword, int catID, int CurPage, int PageSize, ref int Products, int status)
        {
            string strWhere = "";
            string Sort = " ";
            // Any status of 0 or more selects products with Status >= 0. A negative status selects
            // only those with Status = -1.
            if (status >= 0)
                strWhere += "Status >= 0 ";
            else
                strWhere += "Status = -1 ";
            if (catID != 0)
            {
                string ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID, null).ToString();
                // The keyword is matched anywhere in either the name or the product number.
                // SqlText keeps quotes inside the LIKE literal, but % and _ typed by the user
                // still act as wildcards.
                strWhere += " AND ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) AND ([Name] Like '%" + SqlText(keyword) + "%' or ProductNo Like '%" + SqlText(keyword) + "%') ";
            }
            else
            {
                strWhere += " AND ([Name] Like '%" + SqlText(keyword) + "%' or ProductNo Like '%" + SqlText(keyword) + "%') ";
            }

            Sort = " ORDER BY Sort DESC";
            SqlParameter[] parm = { 
									   new SqlParameter("@pagerows", System.Data.SqlDbType.Int),
									   new SqlParameter("@pageindex", System.Data.SqlDbType.Int),
									   new SqlParameter("@tab", System.Data.SqlDbType.NVarChar,500),
									   new SqlParameter("@keyid", System.Data.SqlDbType.NVarChar,50),
									   new SqlParameter("@total", System.Data.SqlDbType.NVarChar,3000),
									   new SqlParameter("@sort", System.Data.SqlDbType.NVarChar,50),
									   new SqlParameter("@kid", System.Data.SqlDbType.NVarChar,200),
                                       new SqlParameter("@tt", System.Data.SqlDbType.NVarChar,50),
									   new SqlParameter("@rows", System.Data.SqlDbType.Int)
								   };
            parm[0].Value = PageSize;
            parm[1].Value = CurPage;
            parm[2].Value = "Product";
            parm[3].Value = "ProductID";
            parm[4].Value = strWhere;
            parm[5].Value = Sort;
            // Unlike the storefront listings, this admin search asks the procedure for a fixed
            // column list instead of "*".
            parm[6].Value = "ProductID,[Name],MarketPrice,MemberPrice,ProductNo,Storage,ThumbnailImg,Sort,IsForSale,IsCommend,IsSpecialOffer,IsHot";
            parm[7].Value = "*";
            parm[8].Direction = ParameterDirection.Output;


            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

            Products = System.Convert.ToInt32(parm[8].Value);

            // Returns the whole DataSet; the page rows are in its first table.
            return ds;
        }

        /// <summary>
        /// 按关键字搜索商品
        /// </summary>
        /// <param name="keyword">关键字</param>
        public DataSet SearchProducts(string keyword, int catID)
        {
            string strSql = "";
            if (catID != 0)
            {
                string ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID, null).ToString();
                // The keyword is bound once as @Keyword and used for both the name and the product
                // number match. Unlike the storefront lists, IsForSale is not checked.
                strSql = "SELECT * FROM Product WHERE Status >= 0 AND ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) AND ([Name] Like @Keyword or ProductNo Like @Keyword) ORDER BY IsCommend DESC,Sort DESC";
            }
            else
            {
                strSql = "SELECT * FROM Product WHERE Status >= 0 AND ([Name] Like @Keyword or ProductNo Like @Keyword) ORDER BY IsCommend DESC,Sort DESC";
            }

            // Wraps the keyword in % on both sides; a null keyword becomes "%%", which matches
            // every non-null value.
            SqlParameter[] parms = { new SqlParameter("@Keyword", "%" + keyword + "%") };
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            return ds;
        }

        /// <summary>
        /// 随机获取同类商品
        /// </summary>
        /// <param name="catIDs">分类ID集</param>
        /// <param name="topNum">查询出的商品数量</param>
        /// <param name="currentProductID">当前商品ID</param>
        public DataSet SearchProductsRandom(string catIDs, int topNum, int currentProductID)
        {     
            string strSql = "";
            // Related products come from the subtrees of the given categories, leave out the
            // current product, and ORDER BY newid() returns them in a new random order on each
            // call.
            if (catIDs != "")
            {
                // The catIDs go through IdList, so a non-numeric entry throws FormatException
                // before any query runs.
                string ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID IN (" + IdList(catIDs) + ")", null).ToString();
                strSql = "SELECT TOP " + topNum + " * FROM Product WHERE Status >= 0 AND ProductID <> " + currentProductID + " AND ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) ORDER BY newid()";
            }
          
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return ds;
        }

        /// <summary>
        /// 获取商品
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetProducts()
        {
            // Returns every product row, including those not for sale or with negative status,
            // ordered by ID.
            DataSet reader = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Product ORDER BY ProductID", null);
            return reader;
        }


        public int GetProductsSum()
        {
            // Counts only visible, for-sale products; GetProducts(startID, endID) pages over this
            // same set.
            string strSql = "SELECT count(*) FROM Product where Status > -1 and IsForSale = 1";
            int res = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());
            return res;
                
        }

        /// <summary>
        /// Returns the IDs at 1-based positions startID through endID of the visible, for-sale
        /// products ordered by ProductID.
        /// </summary>
        public DataTable GetProducts(int startID, int endID)
        {
            string strSql = "";
            // Position 1 needs no exclusion subquery, so it takes the first endID rows directly.
            if (startID == 1)
                strSql = "select top " + endID + " ProductID from Product where Status > -1 and IsForSale = 1 order by ProductID";
            else
            {
                // Skips the first startID - 1 IDs and takes the next endID - startID + 1. For
                // startID 11 and endID 20 it excludes the top 10 and returns 10 rows, positions 11
                // to 20.
                int top = startID - 1;
                int n = endID - startID + 1;
                strSql = "select top " + n + " ProductID from Product where Status > -1 and IsForSale = 1 and ProductID not in (select top " + top + " ProductID from Product where Status > -1 and IsForSale = 1 order by ProductID) order by ProductID";
            }


            DataSet res = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            
            return res.Tables[0];
        }


        /// <summary>
        /// 所有商品数量 
        /// </summary>
        /// <returns>商品数量</returns>
        public int GetProductNum()
        {
            // Counts every product with Status above -1, whether for sale or not, unlike
            // GetProductsSum.
            string strSql = "SELECT COUNT(ProductID) FROM Product WHERE Status > -1";
            int num = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());
            return num;
        }

        /// <summary>
        /// 获取商品详细信息
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <returns>ProductDetails</returns>
        public ProductDetails GetProductDetails(int productID)
        {
            ProductDetails pInfo = new ProductDetails();

            // Column positions in this SELECT are what the indexed reader calls below depend on;
            // adding or reordering columns shifts every index after the change.
            string strSql = "SELECT ProductID,[Name],ProductNo,Brand,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,Storage,MiniNum,IsForSale,IsCommend,IsHot,IsSpecialOffer,AddTime,Status,Sort,IsVirtual,CanReview,IsDiscount,RelatedProductIDs,CustomFieldValues,RelatedImgs,Hits,Min,CustomChoice,SaleNum,Title,MetaKeywords,MetaDescription FROM Product WHERE	ProductID =" + productID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // When no row matches, a default ProductDetails with unset fields is returned, so
            // callers check a field such as Name rather than getting null.
            if (reader.HasRows)
            {
                reader.Read();

                pInfo.ProductID = productID;
                pInfo.Name = reader.GetString(1);
                pInfo.ProductNo = reader.GetString(2);
                pInfo.Brand = reader.GetString(3);
                pInfo.ShortDesc = reader.GetString(4);
                pInfo.Unit = reader.GetString(5);
                pInfo.Weight = reader.GetDecimal(6);
                pInfo.MarketPrice = reader.GetDecimal(7);
                pInfo.MemberPrice = reader.GetDecimal(8);
                pInfo.Score = reader.GetInt32(9);
                pInfo.ThumbnailImg = reader.GetString(10);
                pInfo.ProductImg = reader.GetString(11);
                pInfo.Description = reader.GetString(12);
                pInfo.Storage = reader.GetInt32(13);
                pInfo.MiniNum = reader.GetInt32(14);
                // Flag columns are turned into booleans by comparing their text with "1"; any
                // other text reads as false.
                pInfo.IsForSale = (reader.GetValue(15).ToString() == "1");
                pInfo.IsCommend = (reader.GetValue(16).ToString() == "1");
                pInfo.IsHot = (reader.GetValue(17).ToString() == "1");
                pInfo.IsSpecialOffer = (reader.GetValue(18).ToString() == "1");
                pInfo.AddTime = reader.GetDateTime(19);
                pInfo.Status = reader.GetInt32(20);
                pInfo.Sort = reader.GetInt32(21);
                pInfo.IsVirtual = (reader.GetValue(22).ToString() == "1");
                pInfo.CanReview = (reader.GetValue(23).ToString() == "1");
                pInfo.IsDiscount = (reader.GetValue(24).ToString() == "1");
                // These defaults stand if the guarded reads below throw, for example on a NULL
                // column, so the object is always returned filled.
                pInfo.RelatedProductIDs = "";
                pInfo.RelatedImgs = "";
                pInfo.Hits = 0;
                // Min is read outside the try blocks, so a NULL there throws out of the method.
                pInfo.Min = reader.GetInt32(29);
                try
                {
                    pInfo.RelatedProductIDs = reader.GetValue(25).ToString();
                    pInfo.RelatedImgs = reader.GetValue(27).ToString();
                    pInfo.Hits = reader.GetInt32(28);
                }
                catch
                {
                }
                try
                {
                    // CustomFieldValues and CustomChoice are parsed into tables. If the first
                    // parse throws, CustomChoice is never set and CustomFieldValues becomes null.
                    pInfo.CustomFieldValues = this.GetProductFieldValues(reader.GetString(26));
                    pInfo.CustomChoice = this.GetProductCustomChoice(reader.GetString(30));
                }
                catch
                {
                    pInfo.CustomFieldValues = null;
                }

                pInfo.SaleNum = reader.GetInt32(31);
                pInfo.Title = reader.GetString(32);
                pInfo.MetaKeywords = reader.GetString(33);
                pInfo.MetaDescription = reader.GetString(34);
            }
            // The reader is closed on both the found and the not-found path, but an exception
            // thrown above leaves it open.
            reader.Close();

            return pInfo;
        }

        /// <summary>
        /// 将自定义属性字符串转为DataTable
        /// </summary>
        /// <param name="strCustomChoice">自定义属性</param>
        /// <returns></returns>
        private DataTable GetProductCustomChoice(string strCustomChoice)
        {

            // Returns a table with no columns when the string has no entries, so callers should
            // test the row count or column count before reading columns.
            DataTable table = new DataTable();
            ProductFieldDB pdb = new ProductFieldDB();
            int i = 0;

            // Expected format: a leading piece, then "|FieldID^Value" entries. For example
            // "|3^Red|5^XL" splits into "", "3^Red" and "5^XL".
            string[] values = strCustomChoice.Split('|');
            if (values.Length > 1)
            {
                table.Columns.Add(new DataColumn("FieldID", typeof(int)));
                table.Columns.Add(new DataColumn("FieldName", typeof(string)));
                table.Columns.Add(new DataColumn("FieldValue", typeof(string)));
                table.Columns.Add(new DataColumn("CustomIndex", typeof(int)));

                // Starts at index 1 to skip the leading piece. CustomIndex counts only the rows
                // actually added, so a bad entry between two good ones does not leave a gap.
                for (int n = 1; n < values.Length; n++)
                {
                    if (values[n] != null && values[n] != "")
                    {
                        try
                        {
                            // A non-numeric FieldID or a missing ^ throws; the catch below drops
                            // that entry alone and keeps going.
                            int FieldID = int.Parse(values[n].ToString().Split('^')[0]);
                            // Looks up the field name through ProductFieldDB, one extra query per
                            // entry.
                            string FieldName = pdb.GetProductFieldName(FieldID);
                            string FieldValue = values[n].ToString().Split('^')[1];

                            DataRow newRow;
                            newRow = table.NewRow();
                            newRow[0] = FieldID;
                            newRow[1] = FieldName;
                            newRow[2] = FieldValue;
                            newRow[3] = i;
                            table.Rows.Add(newRow);
                            i++;
                        }
                        catch
                        {
                        }
                    }
                }
                return table;
            }		
            else
            {
                return table;
            }
        }

        /// <summary>
        /// 根据商品ID，获取已经存在的自定义属性
        /// </summary>
        /// <param name="pID">商品ID</param>
        /// <returns></returns>
        public string GetAlreadyCustomChoice(int pID)
        {
            string strSql = "SELECT CustomChoice FROM Product WHERE ProductID =" + pID;
            // Returns the raw CustomChoice string in the "|FieldID^Value" format that
            // GetProductCustomChoice parses.
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
        }

        /// <summary>
        /// 将字符串转为 DataTable
        /// </summary>
        /// <param name="strFieldValues">自定义属性</param>
        private DataTable GetProductFieldValues(string strFieldValues)
        {

            DataTable table = new DataTable();
            ProductFieldDB pdb = new ProductFieldDB();

            // Expected format is alternating IDs and values after a leading piece: "|3|Red|5|XL"
            // splits into "", "3", "Red", "5", "XL", so at least three pieces are needed for one
            // pair.
            string[] values = strFieldValues.Split('|');
            if (values.Length > 2)
            {
                table.Columns.Add(new DataColumn("FieldID", typeof(int)));
                table.Columns.Add(new DataColumn("FieldName", typeof(string)));
                table.Columns.Add(new DataColumn("FieldValue", typeof(string)));

                // Steps by two: n = 1 gives (3, Red) and n = 3 gives (5, XL). A trailing ID
                // without a value throws IndexOutOfRange, and the catch drops that pair.
                for (int n = 1; n < values.Length; n += 2)
                {
                    try
                    {
                        int FieldID = int.Parse(values[n].ToString());
                        string FieldName = pdb.GetProductFieldName(int.Parse(values[n].ToString()));

                        DataRow newRow;
                        newRow = table.NewRow();
                        newRow[0] = FieldID;
                        newRow[1] = FieldName;
                        newRow[2] = values[n + 1].ToString();
                        table.Rows.Add(newRow);
                    }
                    catch
                    {
                    }
                }
                return table;
            }
            else
            {
                return table;
            }
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="name">商品名称</param>
        /// <param name="categoryIDs">所属分类ID</param>
        /// <param name="productNo">货号</param>
        /// <param name="brand">品牌ID</param>
        /// <param name="customFieldValues">自定义属性</param>
        /// <returns>商品ID</returns>
        public int AddProduct(string name, string categoryIDs, ref string productNo, string brand, string customFieldValues, string shortDesc, string unit, decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, int storage, int miniNum, bool isForSale, bool isCommend, bool isHot, bool isSpecialOffer, DateTime addTime, int status, bool isVirtual, bool canReview, bool isDiscount, string relatedProductIDs, string relatedImgs, int min, string customChoice, int saleNum, string title, string metaKeywords, string metaDescription)
        {
            //求商品ID
            string strSql = "SELECT Max(ProductID) + 1 FROM Product";
            // The next ID is the current maximum plus one. An empty scalar text, as with an empty
            // table, starts the numbering at 1.
            string iProductID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int productID = int.Parse(iProductID == "" ? "1" : iProductID.ToString());

            //商品货号
            if (productNo == "")
            {
                ConfigDB cDB = new ConfigDB();
                string numberRule = cDB.GetProductNoRule(1);
                productNo = GetProductNo(numberRule, productID.ToString(), System.DateTime.Now);
            }

            //将商品排序字段sort的值设置为其商品id
            int proSort = productID;
            try
            {
                // Text fields have quotes doubled inline. AddTime uses the "s" format
                // (yyyy-MM-ddTHH:mm:ss), which SQL Server reads the same way under any language
                // setting. Hits and SaleNum start at 0, and the saleNum argument is not written.
                strSql = "INSERT INTO Product (ProductID,[Name],ProductNo,Brand,CustomFieldValues,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,Storage,MiniNum,IsForSale,IsCommend,IsHot,IsSpecialOffer,AddTime,Status,Sort,IsVirtual,CanReview,IsDiscount,RelatedProductIDs,RelatedImgs,Hits,[Min],CustomChoice,SaleNum,Title,MetaKeywords,MetaDescription) VALUES (" + productID + ",'" + name.Replace("'", "''") + "','" + productNo.Replace("'", "''") + "','" + brand.Replace("'", "''") + "','" + customFieldValues.Replace("'", "''") + "','" + shortDesc.Replace("'", "''") + "','" + unit.Replace("'", "''") + "'," + weight + "," + marketPrice + "," + memberPrice + "," + score + ",'" + thumbnailImg.Replace("'", "''") + "','" + productImg.Replace("'", "''") + "','" + description.Replace("'", "''") + "'," + storage + "," + miniNum + "," + (isForSale ? "1" : "0") + "," + (isCommend ? "1" : "0") + "," + (isHot ? "1" : "0") + "," + (isSpecialOffer ? "1" : "0") + ",'" + addTime.ToString("s") + "'," + status + "," + proSort + "," + (isVirtual ? "1" : "0") + "," + (canReview ? "1" : "0") + "," + (isDiscount ? "1" : "0") + ",'" + SqlText(relatedProductIDs) + "','" + SqlText(relatedImgs) + "',0," + min + ",'" + SqlText(customChoice) + "',0,'" + title.Replace("'", "''") + "','" + metaKeywords.Replace("'", "''") + "','" + metaDescription.Replace("'", "''") + "')";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

                // categoryIDs is a comma-separated list; each entry is trimmed and parsed, and a
                // CatProduct link is created for it.
                string[] catIDList = categoryIDs.Split(',');
                CatProductDB cpDB = new CatProductDB();
                CategoryDB cDB = new CategoryDB();
                for (int i = 0; i < catIDList.Length; i++)
                {
                    cpDB.AddCatProduct(int.Parse(catIDList[i].Trim()), productID, 1, System.DateTime.Now);
                }
            }
            catch
            {
                // Any exception, including a bad category ID after the product row has been
                // written, makes the method return -1 instead of the ID.
                productID = -1;
            }

            return productID;
        }

        /// <summary>
        /// 生成产品货号
        /// </summary>
        /// <param name="numberRule">货号规则</param>
        /// <param name="productID">商品ID</param>
        /// <param name="times">系统当前时间</param>
        /// <returns></returns>
        public string GetProductNo(string numberRule, string productID, DateTime times)
        {
            // The rule has the form "template|lead|timeFormat|length"; missing parts throw inside
            // the try below and keep the defaults.
            string[] numberRuleArray = numberRule.Split('|');
            int numberLength = productID.Length;
            string autoTime = "yymmdd";
            string leadString = "";
            string autoTimeStr = times.ToString("yyyy-MM-dd");
            string productNo = "";
            try
            {
                leadString = numberRuleArray[1].Trim();
                autoTime = numberRuleArray[2].Trim();
                numberLength = int.Parse(numberRuleArray[3].Trim());
            }
            catch
            {
            }

            // The number is fitted to numberLength. With length 6, ID "123" is padded to "000123",
            // and ID "1234567" loses its leading digits to become "234567".
            if (productID.Length > numberLength)
                productNo = productID.Remove(0, productID.Length - numberLength);
            else
            {
                for (int i = 0; i < numberLength - productID.Length; i++)
                    productNo += "0";
                productNo += productID;
            }


            try
            {
                // An invalid time format throws FormatException; the catch keeps the yyyy-MM-dd
                // text already built.
                autoTimeStr = times.ToString(autoTime);
            }
            catch
            {
            }

            // Fills {Lead}, {Time} and {Number} in the template, in capitalised or lower-case
            // spelling. With template "{Lead}{Number}", lead "P", length 6 and ID 123, the result
            // is "P000123".
            return numberRuleArray[0].Replace("{Lead}", leadString).Replace("{Time}", autoTimeStr).Replace("{Number}", productNo).Replace("{lead}", leadString).Replace("{time}", autoTimeStr).Replace("{number}", productNo);
        }

        /// <summary>
        /// 添加测试商品数据
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="name">商品名称</param>
        /// <param name="categoryIDs">所属分类ID</param>
        /// <param name="productNo">货号</param>
        /// <param name="brand">品牌ID</param>
        /// <param name="customFieldValues">自定义属性</param>
        /// <returns>商品ID</returns>
        public int AddTestProduct(int productID, string name, string categoryIDs, string productNo, string brand, string customFieldValues, string shortDesc, string unit, decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, int storage, int miniNum, bool isForSale, bool isCommend, bool isHot, bool isSpecialOffer, DateTime addTime, int status, bool isVirtual, bool canReview, bool isDiscount, string relatedProductIDs, string relatedImgs, int min)
        {
            //将商品排序字段sort的值设置为其商品id
            int proSort = productID;

            // Takes an explicit ID and one category ID, and writes neither CustomChoice nor the
            // SEO columns. Sort again equals the ID.
            string strSql = "INSERT INTO Product (ProductID,[Name],ProductNo,Brand,CustomFieldValues,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,Storage,MiniNum,IsForSale,IsCommend,IsHot,IsSpecialOffer,AddTime,Status,Sort,IsVirtual,CanReview,IsDiscount,RelatedProductIDs,RelatedImgs,Hits,[Min]) VALUES (" + productID + ",'" + name.Replace("'", "''") + "','" + productNo.Replace("'", "''") + "','" + brand.Replace("'", "''") + "','" + customFieldValues.Replace("'", "''") + "','" + shortDesc.Replace("'", "''") + "','" + unit.Replace("'", "''") + "'," + weight + "," + marketPrice + "," + memberPrice + "," + score + ",'" + thumbnailImg.Replace("'", "''") + "','" + productImg.Replace("'", "''") + "','" + description.Replace("'", "''") + "'," + storage + "," + miniNum + "," + (isForSale ? "1" : "0") + "," + (isCommend ? "1" : "0") + "," + (isHot ? "1" : "0") + "," + (isSpecialOffer ? "1" : "0") + ",'" + addTime + "'," + status + "," + proSort + "," + (isVirtual ? "1" : "0") + "," + (canReview ? "1" : "0") + "," + (isDiscount ? "1" : "0") + ",'" + SqlText(relatedProductIDs) + "','" + SqlText(relatedImgs) + "',0," + min + ")";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                CatProductDB cpDB = new CatProductDB();
                // categoryIDs must hold a single integer here, unlike AddProduct's comma list;
                // anything else throws and the method returns -1.
                cpDB.AddCatProduct(int.Parse(categoryIDs), productID, 1, System.DateTime.Now);
            }
            catch
            {
                productID = -1;
            }

            return productID;
        }

        /// <summary>
        /// 修改商品
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="categories">所属分类ID</param>
        /// <param name="name">商品名称</param>
        /// <param name="productNo">货号</param>
        /// <param name="brand">品牌ID</param>
        /// <param name="customFieldValues">自定义属性</param>
        /// <param name="shortDesc">商品简短描述</param>
        /// <param name="unit">计算单位</param>
        /// <param name="weight">重量</param>
        /// <param name="marketPrice">市场价格</param>
        /// <param name="memberPrice">会员价格</param>
        /// <param name="score">所需积分</param>
        /// <param name="thumbnailImg">商品缩略图</param>
        /// <param name="productImg">商品大图</param>
        /// <param name="description">详细描述</param>
        /// <param name="storage">库存增加量</param>
        /// <param name="miniNum">库存警告数量</param>
        /// <param name="isForSale">可销售</param>
        /// <param name="isCommend">推荐</param>
        /// <param name="isHot">热卖</param>
        /// <param name="isSpecialOffer">特价</param>
        /// <param name="addTime">添加时间</param>
        /// <param name="status">状态</param>
        /// <param name="isVirtual">虚拟商品</param>
        /// <param name="canReview">允许评论</param>
        /// <param name="isDiscount">享用会员优惠</param>
        /// <param name="relatedProductIDs">相关商品ID集</param>
        /// <param name="relatedImgs">相关商品Url集</param>
        /// <returns>影响行数</returns>
        public int UpdateProduct(int productID, string categories, string name, string productNo, string brand, string customFieldValues, string shortDesc, string unit, decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, int storage, int miniNum, bool isForSale, bool isCommend, bool isHot, bool isSpecialOffer, DateTime addTime, int status, bool isVirtual, bool canReview, bool isDiscount, string relatedProductIDs, string relatedImgs, int min, string customChoice, string title, string metaKeywords, string metaDescription)
        {
            // Storage is updated as Storage + storage, so the argument is a change in stock, not
            // the new total: stored 10 with storage 5 becomes 15. Hits, SaleNum and Sort are not
            // touched by the edit.
            string strSql = "UPDATE Product SET	[Name] = '" + name.Replace("'", "''") + "',ProductNo = '" + productNo.Replace("'", "''") + "',Brand = '" + brand.Replace("'", "''") + "',CustomFieldValues = '"
                + customFieldValues.Replace("'", "''") + "',ShortDesc = '" + shortDesc.Replace("'", "''") + "',Unit = '" + unit.Replace("'", "''") + "',Weight = "
                + weight + ",MarketPrice = " + marketPrice + ",MemberPrice = " + memberPrice + ",Score = "
                + score + ",ThumbnailImg = '" + thumbnailImg.Replace("'", "''") + "',ProductImg = '" + productImg.Replace("'", "''") + "',Description = '"
                + description.Replace("'", "''") + "',Storage = Storage + " + storage + ",MiniNum = " + miniNum + ",IsForSale = " + (isForSale ? "1" : "0") + ",IsCommend = "
                + (isCommend ? "1" : "0") + ",IsHot = " + (isHot ? "1" : "0") + ",IsSpecialOffer = " + (isSpecialOffer ? "1" : "0") + ",AddTime = '" + addTime.ToString("s") + "',Status = " + status + ",IsVirtual = " + (isVirtual ? "1" : "0") + ",CanReview = " + (canReview ? "1" : "0")
                + ",IsDiscount = " + (isDiscount ? "1" : "0") + ",RelatedProductIDs = '" + SqlText(relatedProductIDs) + "',RelatedImgs = '" + SqlText(relatedImgs) + "',[Min]=" + min + ",CustomChoice='" + SqlText(customChoice) + "',Title = '" + title.Replace("'", "''") + "',MetaKeywords = '" + metaKeywords.Replace("'", "''") + "',MetaDescription = '" + metaDescription.Replace("'", "''") + "'" + " WHERE "
                + "ProductID = " + productID;



            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                // The category links are replaced: every CatProduct row for the product is
                // deleted, then one is added per listed ID. A bad ID partway through leaves only
                // the links added before it.
                string[] catIDList = categories.Split(',');
                CatProductDB cpDB = new CatProductDB();
                cpDB.DeleteCatProduct(productID);
                CategoryDB cDB = new CategoryDB();
                for (int i = 0; i < catIDList.Length; i++)
                {
                    cpDB.AddCatProduct(int.Parse(catIDList[i].Trim()), productID, 1, System.DateTime.Now);
                }
            }
            catch
            {
                res = -1;
            }

            // The cached "Product"+ID entry is removed whether or not the update succeeded, so the
            // next read reloads from the database. This needs an active HttpContext.
            System.Web.HttpContext.Current.Cache.Remove("Product" + productID);

            return res;
        }

        /// <summary>
        /// 删除一个商品
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <returns>影响行数</returns>
        public int DeleteProduct(int productID)
        {
            // Deletes only the Product row; CatProduct links and custom field rows are left to
            // other methods.
            string strSql = "DELETE FROM Product WHERE ProductID = " + productID;
            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// 删除多个商品
        /// </summary>
        /// <param name="productIDs">商品ID集</param>
        /// <returns>影响行数</returns>
        public int DeleteProduct(string productIDs)
        {
            // The ID list goes through IdList, so a non-numeric entry throws FormatException
            // outside the try and is not reported as -1.
            string strSql = "DELETE FROM Product WHERE ProductID IN (" + IdList(productIDs) + ")";
            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// 根据查询条件获取商品列表
        /// </summary>
        /// <param name="keyword">关键词</param>
        /// <param name="highprice">最高价格</param>
        /// <param name="lowprice">最低价格</param>
        /// <param name="categoryID">所属分类ID</param>
        /// <param name="brandID">品牌ID</param>
        /// <param name="productType">商品类型</param>
        /// <param name="strFieldValues">自定义属性</param>
        /// <returns>DataSet</returns>
        public DataSet GetProducts(string keyword, string highprice, string lowprice, string categoryID, string brandID, string productType, string strFieldValues, int CurPage, int PageSize, string orderSort, ref int Products)
        {
            string ChildIDs = "";
            string strWhere = "";
            // strFieldValues is appended verbatim after the fixed conditions, so it must be empty
            // or a SQL fragment that begins with its own AND or OR.
            strWhere = "([Name] Like '%" + SqlText(keyword) + "%' or ProductNo Like '%" + SqlText(keyword) + "%') and Status > -1 and IsForSale = 1 " + strFieldValues;

            if (brandID != "0")
            {
                strWhere += "and Brand = '" + SqlText(brandID) + "'";
            }
            if (categoryID != "0")
            {
                // The category ID is bound as a parameter for the ChildIDs lookup; the ChildIDs
                // text it returns is then spliced into the IN clause.
                SqlParameter[] catParms = { new SqlParameter("@CategoryID", categoryID) };
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = @CategoryID", catParms).ToString();
                strWhere += " and ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + "))";
            }

            // Price bounds are inclusive and apply to MemberPrice. Empty strings skip a bound, and
            // non-numeric text throws FormatException from decimal.Parse.
            if (highprice != "")
                strWhere += " and MemberPrice <= " + decimal.Parse(highprice);
            if (lowprice != "")
                strWhere += " and MemberPrice >= " + decimal.Parse(lowprice);

           
            // Only commend, hot and specialoffer add a filter. new and hits fall through without
            // one, because here the ordering comes from orderSort.
            switch (productType.Trim().ToLower())
            {
                case "commend":
                    strWhere += " and IsCommend = 1 ";
                    break;
                case "hot":
                    strWhere += " and IsHot = 1 ";
                    break;
                case "specialoffer":
                    strWhere += " and IsSpecialOffer = 1 ";
                    break;
                case "new":
                    break;
                case "hits":
                    break;
            }

            SqlParameter[] parm = { 
									  new SqlParameter("@pagerows", System.Data.SqlDbType.Int),
									  new SqlParameter("@pageindex", System.Data.SqlDbType.Int),
									  new SqlParameter("@tab", System.Data.SqlDbType.NVarChar,500),
									  new SqlParameter("@keyid", System.Data.SqlDbType.NVarChar,50),
									  new SqlParameter("@total", System.Data.SqlDbType.NVarChar,3000),
									  new SqlParameter("@sort", System.Data.SqlDbType.NVarChar,50),
									  new SqlParameter("@kid", System.Data.SqlDbType.NVarChar,200),
                                      new SqlParameter("@tt", System.Data.SqlDbType.NVarChar,50),
									  new SqlParameter("@rows", System.Data.SqlDbType.Int)
								  };
            parm[0].Value = PageSize;
            parm[1].Value = CurPage;
            parm[2].Value = "Product";
            parm[3].Value = "ProductID";
            parm[4].Value = strWhere;
            parm[5].Value = orderSort;
            parm[6].Value = "*";
            parm[7].Value = "*";
            parm[8].Direction = ParameterDirection.Output;


            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

            // Products receives the total match count from the procedure's @rows output.
            Products = System.Convert.ToInt32(parm[8].Value);

            return ds;
        }

        /// <summary>
        /// Builds exactly the same WHERE text as the paged overload above but runs no query and
        /// returns the text itself; the paging arguments and Products have no effect here.
        /// </summary>
        public string GetProducts(string keyword, string highprice, string lowprice, string categoryID, string brandID, string productType, string strFieldValues, int CurPage, int PageSize, string orderSort, ref int Products, int tt)
        {
            string ChildIDs = "";
            string strWhere = "";
            strWhere = "([Name] Like '%" + SqlText(keyword) + "%' or ProductNo Like '%" + SqlText(keyword) + "%') and Status > -1 and IsForSale = 1 " + strFieldValues;

            if (brandID != "0")
            {
                strWhere += "and Brand = '" + SqlText(brandID) + "'";
            }

            if (categoryID != "0")
            {
                SqlParameter[] catParms = { new SqlParameter("@CategoryID", categoryID) };
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = @CategoryID", catParms).ToString();
                strWhere += " and ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + "))";
            }

            if (highprice != "")
                strWhere += " and MemberPrice <= " + decimal.Parse(highprice);
            if (lowprice != "")
                strWhere += " and MemberPrice >= " + decimal.Parse(lowprice);


            switch (productType.Trim().ToLower())
            {
                case "commend":
                    strWhere += " and IsCommend = 1 ";
                    break;
                case "hot":
                    strWhere += " and IsHot = 1 ";
                    break;
                case "specialoffer":
                    strWhere += " and IsSpecialOffer = 1 ";
                    break;
                case "new":
                    break;
                case "hits":
                    break;
            }

            return strWhere;
        }


        /// <summary>
        /// 根据查询条件获取商品列表
        /// </summary>
        /// <param name="keyword">关键词</param>
        /// <param name="highprice">最高价格</param>
        /// <param name="lowprice">最低价格</param>
        /// <param name="categoryID">所属分类ID</param>
        /// <param name="productType">商品类型</param>
        /// <param name="strFieldValues">自定义属性</param>
        /// <returns>DataSet</returns>
        public DataSet GetProducts(string keyword, string highprice, string lowprice, string categoryID, string productType, string strFieldValues)
        {
            string orderSql = "";
            string ChildIDs = "";

            // The keyword is a parameter, while strFieldValues is spliced in as SQL text, just as
            // in the paged search.
            string strSql = "SELECT * FROM Product where ([Name] Like @Keyword or ProductNo Like @Keyword) and Status > -1 and IsForSale = 1 " + strFieldValues;
            if (categoryID != "0")
            {
                SqlParameter[] catParms = { new SqlParameter("@CategoryID", categoryID) };
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = @CategoryID", catParms).ToString();
                strSql += " and ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + "))";
            }

            if (highprice != "")
                strSql += " and MemberPrice <= " + decimal.Parse(highprice);
            if (lowprice != "")
                strSql += " and MemberPrice >= " + decimal.Parse(lowprice);

            // Filter types also fix the ordering (Sort descending), while new and hits set only
            // the ordering. An unknown type leaves the rows unordered.
            switch (productType.Trim().ToLower())
            {
                case "commend":
                    strSql += " and IsCommend = 1 Order By Sort desc";
                    break;
                case "hot":
                    strSql += " and IsHot = 1 Order By Sort desc";
                    break;
                case "specialoffer":
                    strSql += " and IsSpecialOffer = 1 Order By Sort desc";
                    break;
                case "new":
                    orderSql = " Order By ProductID DESC";
                    break;
                case "hits":
                    orderSql = " Order By Hits DESC";
                    break;
            }
            strSql += orderSql;
            SqlParameter[] parms = { new SqlParameter("@Keyword", "%" + keyword + "%") };
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            return ds;
        }

        /// <summary>
        /// 获取最顶级或者最低级的商品Sort字段值
        /// </summary>
        /// <param name="sort">Asc/Desc</param>
        /// <returns>Sort</returns>
        public int GetSort(string keyword, int catID, string sort)
        {
            // Returns the lowest or highest Sort among visible, for-sale products that match the
            // keyword and category, the same set that ChangeSort moves within.
            string strSql = "";
            if (catID != 0)
            {
                string ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID, null).ToString();
                strSql = "SELECT TOP 1 Sort FROM Product WHERE Status >= 0 and IsForSale = 1 AND ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) AND [Name] Like @Keyword";
            }
            else
                strSql = "SELECT TOP 1 Sort FROM Product WHERE Status >= 0 and IsForSale = 1 AND [Name] Like @Keyword";
           
            // Only a trimmed, case-insensitive "DESC" gives the highest value; anything else,
            // including null, gives the lowest.
            strSql += " ORDER BY Sort " + (sort != null && sort.Trim().ToUpper() == "DESC" ? "DESC" : "ASC");
            int sortInt = 0;
            try
            {
                SqlParameter[] parms = { new SqlParameter("@Keyword", "%" + keyword + "%") };
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
                // With no matching rows the scalar is null, ToString throws, and the catch returns
                // 0.
                sortInt = int.Parse(obj.ToString());
            }
            catch
            {
                sortInt = 0;
            }

            return sortInt;
        }

        /// <summary>
        /// 调整商品位置
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="type">上移(U)/下移(D)</param>
        /// <param name="keyword">关键字</param>
        /// <param name="catID">分类ID</param>
        public void ChangeSort(int productID, string type, string keyword, int catID)
        {
            int protherProductID = 0;
            int protherSort = 0;
            int productSort = 0;
            // Reads the product's current Sort first; an unknown ID leaves it at 0.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Sort FROM Product WHERE ProductID=" + productID, null);
            while (reader.Read())
            {
                productSort = reader.GetInt32(0);
            }
            reader.Close();

            string strSql = "";
            if (catID != 0)
            {
                string ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID, null).ToString();
                // The neighbour is looked for within the same filters as the listing (status, sale
                // flag, category subtree and keyword), so the product swaps places only with one
                // visible on the same page.
                strSql = "SELECT TOP 2 ProductID,Sort FROM Product WHERE Status >= 0 and IsForSale = 1 AND ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) AND [Name] Like @Keyword";
            }
            else
                strSql = "SELECT TOP 2 ProductID,Sort FROM Product WHERE Status >= 0 and IsForSale = 1 AND [Name] Like @Keyword";

            // U takes rows with Sort at or above the current value in ascending order, and D those
            // at or below in descending order. Either way the first row is expected to be the
            // product itself and the second its nearest neighbour.
            switch (type)
            {
                case "U":
                    strSql += " and Sort >= " + productSort + " ORDER BY Sort";
                    break;
                case "D":
                    strSql += " and Sort <= " + productSort + " ORDER BY Sort DESC";
                    break;
            }
            SqlParameter[] parms = { new SqlParameter("@Keyword", "%" + keyword + "%") };
            SqlDataReader reader2 = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);



            // Skips the first row, taken to be the current product, and reads the neighbour from
            // the second. With Sorts 10 (current), 12 and 15, U reads 12.
            reader2.Read();
            if (reader2.Read())
            {
                protherProductID = reader2.GetInt32(0);
                protherSort = reader2.GetInt32(1);
            }
            reader2.Close();


            // With no neighbour the product is already at the end and nothing changes. Otherwise
            // the two Sort values are swapped, so in the example the current product gets 12 and
            // the other gets 10.
            if (protherProductID != 0)
            {
                UpdateSort(productID, protherSort);
                UpdateSort(protherProductID, productSort);
            }
        }

        /// <summary>
        /// 修改商品Sort字段值
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="sort">Sort</param>
        public int UpdateSort(int productID, int sort)
        {
            string strSql = "UPDATE Product SET Sort = " + sort + " WHERE ProductID=" + productID;
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 更改商品价格
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="marketPrice">市场价格</param>
        /// <param name="memberPrice">会员价格</param>
        public int UpdatePrice(int productID, decimal marketPrice, decimal memberPrice)
        {
            string strSql = "UPDATE Product SET MarketPrice = " + marketPrice + ",MemberPrice = " + memberPrice + " WHERE ProductID=" + productID;
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 更改商品库存量
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="number">要增加的库存量</param>
        public void UpdateStorage(int productID, int number)
        {
            // Adds number to the stored stock in one statement, so a negative number reduces it.
            string strSql = "UPDATE Product SET Storage = Storage + " + number + " WHERE ProductID=" + productID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 根据产品货号获取库存
        /// </summary>
        /// <param name="productNo">商品货号</param>
        public int GetStorage(string productNo)
        {
            string strSql = "Select Storage From Product Where ProductNo = @ProductNo";
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };

            // Parses the scalar as an integer; the product number must match a row for this to
            // succeed.
            return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms).ToString());
        }

        /// <summary>
        /// 根据产品货号判断库存是否低于库存警告线
        /// </summary>
        /// <param name="productNo">商品货号</param>
        public bool IsStorageAlert(string productNo)
        {
            // True only when exactly one product with this number has stock at or below its
            // warning level MiniNum. A MiniNum of -1, which the export writes as "不警告", matches
            // only negative stock.
            string strSql = "Select Count(ProductNo) From Product Where ProductNo = @ProductNo And MiniNum >= Storage";
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };

            return (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms).ToString() == "1");
        }

        /// <summary>
        /// 更改商品的销售量
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="number">要增加的销售量</param>
        public void UpdateSaleNum(int productID, int number)
        {
            // Increments SaleNum in the database; nothing here checks it against Storage.
            string strSql = "UPDATE Product SET SaleNum = SaleNum + " + number + " WHERE ProductID=" + productID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取相关商品
        /// </summary>
        /// <param name="aboutID">相关ID</param>
        /// <returns>DataSet</returns>
        public DataSet GetRelatedProducts(string aboutID)
        {
            // IDs are normalised through IdList, so malformed entries throw instead of reaching
            // the query.
            string strSql = "SELECT * FROM Product where ProductID in (" + IdList(aboutID) + ")";
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 更新商品相关图片
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="imgs">图片路径</param>
        /// <returns></returns>
        public int UpdateRelatedImgs(int productID, string imgs)
        {
            string strSql = "UPDATE Product SET RelatedImgs = '" + SqlText(imgs) + "' WHERE ProductID=" + productID;
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 累计商品点击数
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="hits">点击数</param>
        /// <returns>影响行数</returns>
        public int UpdateProductHits(int productID, int hits)
        {
            // hits is added to the stored count, so callers pass the increment, usually 1. Failure
            // is reported as -1.
            string strSql = "UPDATE Product SET	Hits = Hits + " + hits + " WHERE ProductID = " + productID;
            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// 根据商品ID字符串得到商品列表
        /// </summary>
        /// <param name="productsIDs">商品ID,ID.</param>
        public DataSet GetProductByProductIDs(string productsIDs)
        {
            string strSql = "SELECT * From Product Where Status >= 0 and IsForSale = 1 and (";
            // Adds " ProductID = n or" for each ID. The Remove below cuts the final "or", so "4,9"
            // becomes "(... ProductID = 4 or ProductID = 9 )". Blank or non-numeric pieces throw
            // in int.Parse.
            for (int i = 0; i < productsIDs.Split(',').Length; i++)
            {
                strSql += " ProductID = " + int.Parse(productsIDs.Split(',')[i].Trim()) + " or";
            }
            strSql = strSql.Remove(strSql.Length - 2, 2);
            strSql += ")";
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        ///根据商品ID字符串得到比较商品列表
        /// </summary>
        /// <param name="productsIDs">商品ID,ID.</param>
        public DataSet GetCompareProducts(string productsIDs)
        {
            DataSet ds = new DataSet();
            // Same OR-list construction as GetProductByProductIDs, limited to five products for a
            // comparison view.
            string strSql = "SELECT top 5 * From Product Where Status >= 0 and IsForSale = 1 and (";
            for (int i = 0; i < productsIDs.Split(',').Length; i++)
            {
                strSql += " ProductID = " + int.Parse(productsIDs.Split(',')[i].Trim()) + " or";
            }
            strSql = strSql.Remove(strSql.Length - 2, 2);
            strSql += ")";
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        /// <summary>
        /// 商品某个属性是否多选
        /// </summary>
        /// <param name="fieldID">商品属性ID</param>
        /// <returns>是否多选</returns>
        public bool IsFieldMultiple(int fieldID)
        {
            string strSql = "SELECT Multiple FROM ProductCustomField WHERE ProductCustomFieldID = " + fieldID;
            string sql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            // True only when the Multiple column's text is "1".
            return (sql == "1");
        }

        /// <summary>
        /// 获取商品属性的项
        /// </summary>
        /// <param name="items">属性项ID集</param>
        /// <returns>DataReader</returns>
        public SqlDataReader GetProductFieldItems(string items)
        {
            // Item IDs go through IdList. The open reader is handed to the caller, who must close
            // it.
            string strSql = "SELECT * FROM CustomFieldItem WHERE CustomFieldItemID IN (" + IdList(items) + ") ORDER BY CustomFieldItemID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取商品自定义属性
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <returns>DataReader</returns>
        public SqlDataReader GetProductCustomFields(string productID)
        {
            // ProductID is matched as text, because before a product is saved its fields are keyed
            // by a temporary ID (see AddProductFields).
            string strSql = "SELECT * FROM ProductCustomField WHERE ProductID = @ProductID ORDER BY ProductCustomFieldID";
            SqlParameter[] parms = { new SqlParameter("@ProductID", productID ?? "") };
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 获取系统现有自定义属性项
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetExistFieldItems()
        {
            // Lists the distinct name and price pairs across all fields and products.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "select DISTINCT ItemName,Price FROM CustomFieldItem", null);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取某一属性项
        /// </summary>
        /// <param name="fieldID">属性ID</param>
        /// <returns>DataTable</returns>
        public DataTable GetFieldItems(int fieldID)
        {
            string strSql = "SELECT * FROM CustomFieldItem WHERE FieldID = " + fieldID + " ORDER BY CustomFieldItemID";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return ds.Tables[0];
        }

        /// <summary>
        /// 当添加商品的时候，将所有的自定义属性加入到新添加的商品名下
        /// </summary>
        /// <param name="productID">新建商品ID</param>
        public void AddProductFields(int productID)
        {

            // Fields created while adding a product are filed under the current shopping cart ID
            // as a temporary product ID. This must run after the product row exists and receives
            // its new ID.
            ShoppingCartDB cDB = new ShoppingCartDB();
            string shopCart = cDB.GetShoppingCartId();

            // Moves the fields and then their items from the temporary ID to the new product ID;
            // both tables hold the ProductID as text.
            string strSql = "UPDATE ProductCustomField SET	ProductID = '" + productID + "' WHERE ProductID = '" + SqlText(shopCart) + "'";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            strSql = "UPDATE CustomFieldItem SET	ProductID = '" + productID + "' WHERE ProductID = '" + SqlText(shopCart) + "'";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 增加属性
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="fieldName">属性名</param>
        /// <param name="multiple">是否多选</param>
        /// <param name="countable">是否计数</param>
        /// <param name="itemNum">属性项数量</param>
        /// <param name="shopProductID">父商品ID</param>
        /// <returns>属性ID</returns>
        public int AddProductCustomField(string productID, string fieldName, bool multiple, bool countable, int itemNum, int shopProductID)
        {
            // The next field ID is the current maximum plus one, starting at 1 when the table is
            // empty.
            string strSql = "SELECT Max(ProductCustomFieldID) + 1 FROM ProductCustomField";
            string iFieldID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int fieldID = int.Parse(iFieldID == "" ? "1" : iFieldID.ToString());

            try
            {
                // itemNum is stored as given; AddCustomFieldItem later recomputes it from the
                // actual item count.
                strSql = "INSERT INTO ProductCustomField (ProductCustomFieldID,ProductID,FieldName,Multiple,Countable,ItemNum) VALUES (" + fieldID + ",'" + productID.Replace("'", "''") + "','" + fieldName.Replace("'", "''") + "'," + (multiple ? "1" : "0") + "," + (countable ? "1" : "0") + "," + itemNum + ")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                fieldID = -1;
            }

            return fieldID;
        }


        /// <summary>
        /// 增加属性
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <param name="fieldName">属性名</param>
        /// <param name="multiple">是否多选</param>
        /// <param name="countable">是否计数</param>
        /// <param name="itemNum">属性项数量</param>
        /// <param name="shopProductID">父商品ID</param>
        /// <param name="itemName">属性项名称</param>
        /// <param name="price">属性项价格</param>
        /// <param name="selected">属性项是否选中</param>
        /// <returns>属性ID</returns>
        public int AddProductCustomField(string productID, string fieldName, bool multiple, bool countable, int itemNum, int shopProductID, string itemName, decimal price, bool selected)
        {
            // Same ID scheme and insert as the first overload, but the field's first item is added
            // right after it.
            string strSql = "SELECT Max(ProductCustomFieldID) + 1 FROM ProductCustomField";
            string iFieldID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int fieldID = int.Parse(iFieldID == "" ? "1" : iFieldID.ToString());

            strSql = "INSERT INTO ProductCustomField (ProductCustomFieldID,ProductID,FieldName,Multiple,Countable,ItemNum) VALUES (" + fieldID + ",'" + productID.Replace("'", "''") + "','" + fieldName.Replace("'", "''") + "'," + (multiple ? "1" : "0") + "," + (countable ? "1" : "0") + "," + itemNum + ")";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                // AddCustomFieldItem catches its own errors and returns -1, so a failed item
                // insert still leaves this method returning the new field ID.
                AddCustomFieldItem(shopProductID, productID, fieldID, itemName, price, selected);
            }
            catch
            {
                fieldID = -1;
            }

            return fieldID;
        }

        /// <summary>
        /// 添加属性项
        /// </summary>
        /// <param name="shopProductID">父商品ID</param>
        /// <param name="productID">属性所属商品ID</param>
        /// <param name="fieldID">属性ID</param>
        /// <param name="itemName">属性项名称</param>
        /// <param name="price">属性项价格</param>
        /// <param name="selected">属性项是否选中</param>
        /// <returns>属性项ID</returns>
        public int AddCustomFieldItem(int shopProductID, string productID, int fieldID, string itemName, decimal price, bool selected)
        {
            // The next item ID is the current maximum plus one, starting at 1 when there are no
            // items.
            string strSql = "SELECT Max(CustomFieldItemID) + 1 FROM CustomFieldItem";
            string iItemID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int itemID = int.Parse(iItemID == "" ? "1" : iItemID.ToString());

            try
            {
                strSql = "INSERT INTO CustomFieldItem (CustomFieldItemID,ShopProductID,ProductID,FieldID,ItemName,Price,Selected) VALUES (" + itemID + "," + shopProductID + ",'" + productID.Replace("'", "''") + "'," + fieldID + ",'" + itemName.Replace("'", "''") + "'," + price + "," + (selected ? "1" : "0") + ")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                // After each insert the field's ItemNum is recounted from the table: a field with
                // 2 items gets 3.
                UpdateFieldNum(fieldID);
            }
            catch
            {
                itemID = -1;
            }

            return itemID;
        }

        /// <summary>
        /// 更新自定义属性项的数量
        /// </summary>
        /// <param name="fieldID">自定义属性ID</param>
        private void UpdateFieldNum(int fieldID)
        {
            // Counts the items actually stored for the field and writes that count to ItemNum, so
            // the stored number cannot drift from the real one.
            string strSql = "SELECT COUNT(CustomFieldItemID) FROM CustomFieldItem WHERE FieldID = " + fieldID;
            int num = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());

            strSql = "UPDATE ProductCustomField SET ItemNum = " + num + " WHERE ProductCustomFieldID = " + fieldID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 修改属性项
        /// </summary>
        /// <param name="customFieldItemID">属性项ID</param>
        /// <param name="shopProductID">父商品ID</param>
        /// <param name="productID">属性所属商品ID</param>
        /// <param name="fieldID">属性ID</param>
        /// <param name="itemName">属性项名称</param>
        /// <param name="price">属性项价格</param>
        /// <param name="selected">属性项是否选中</param>
        /// <returns>影响行数</returns>
        public int UpdateCustomFieldItem(int customFieldItemID, int shopProductID, string productID, int fieldID, string itemName, decimal price, bool selected)
        {
            // Rewrites every column of the item, including its field and owner, but leaves ItemNum
            // alone.
            string strSql = "UPDATE CustomFieldItem SET	ShopProductID = " + shopProductID + ",ProductID = '" + productID.Replace("'", "''") + "',FieldID = " + fieldID + ",ItemName = '" + itemName.Replace("'", "''") + "',Price = " + price + ",Selected = " + (selected ? "1" : "0") + " WHERE CustomFieldItemID = " + customFieldItemID;
            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// 删除属性项
        /// </summary>
        /// <param name="customFieldItemID">属性项ID</param>
        /// <returns>影响行数</returns>
        public int DeleteCustomFieldItem(int customFieldItemID)
        {
            // Shopping cart entries that use this item are cleared before the item row is deleted.
            RemoveCartProductAndFieldItems(customFieldItemID);
            string strSql = "DELETE FROM CustomFieldItem WHERE CustomFieldItemID = " + customFieldItemID;
            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// 修改属性
        /// </summary>
        /// <param name="productCustomFieldID">属性ID</param>
        /// <param name="fieldName">属性名</param>
        /// <param name="multiple">是否多选</param>
        /// <param name="countable">是否计数</param>
        /// <returns>影响行数</returns>
        public int UpdateProductCustomField(int productCustomFieldID, string fieldName, bool multiple, bool countable)
        {
            // Changes only the name and the two flags; ProductID and ItemNum are not touched.
            string strSql = "UPDATE ProductCustomField SET FieldName = '" + fieldName.Replace("'", "''") + "',Multiple = " + (multiple ? "1" : "0") + ",Countable = " + (countable ? "1" : "0") + " WHERE ProductCustomFieldID = " + productCustomFieldID;
            int res = 0;
            try
            {
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// 更新临时属性表,商品ID非全球唯一
        /// </summary>
        public void ClearTempCustomField(string tempID)
        {
            // Reads every field under the temporary ID and deletes each one, together with its
            // cart references, through DeleteProductCustomField. Column 0 of the SELECT * result
            // is the field ID.
            SqlDataReader reader = GetProductCustomFields(tempID);
            while (reader.Read())
            {
                this.DeleteProductCustomField(reader.GetInt32(0));
            }
            reader.Close();
        }

        /// <summary>
        /// 删除自定义属性
        /// </summary>
        /// <param name="productCustomFieldID">属性ID</param>
        public void DeleteProductCustomField(int productCustomFieldID)
        {
            // Before the field is deleted, each of its items is passed to
            // RemoveCartProductAndFieldItems so that carts drop entries using them.
            DataTable table = this.GetFieldItems(productCustomFieldID);
            for (int n = 0; n < table.Rows.Count; n++)
            {
                RemoveCartProductAndFieldItems(int.Parse(table.Rows[n]["CustomFieldItemID"].ToString()));
            }

            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM ProductCustomField WHERE ProductCustomFieldID = " + productCustomFieldID, null);
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM ProductCustomField WHERE ProductCustomFieldID = " + productCustomFieldID, null);
            return;
        }

        /// <summary>
        /// 当为商品修改或者删除属性项，如果有用户选择了该属性的话，将该用户购物车中
        /// 的该商品和该属性项一起删除。
        /// </summary>
        /// <param name="fieldItemID">属性项ID</param>
        private void RemoveCartProductAndFieldItems(int fieldItemID)
        {
            // Deletes whole cart records whose options include this item. This must come before
            // the next statement, whose delete of the option rows would otherwise empty the
            // subquery that finds the records.
            string strSql = "DELETE FROM ShoppingCart WHERE RecordID IN (SELECT RecordID FROM ShoppingCartProductItems WHERE FieldItemID = " + fieldItemID + ")";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // Deletes all option rows of those cart records, not only the one for this item, so no
            // orphaned options remain.
            strSql = "DELETE FROM ShoppingCartProductItems WHERE RecordID  IN (SELECT RecordID FROM ShoppingCartProductItems WHERE FieldItemID = " + fieldItemID + ")";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取属性项详细信息
        /// </summary>
        /// <param name="customFieldItemID">属性项ID</param>
        public CustomFieldItemDetails GetCustomFieldItemDetails(int customFieldItemID)
        {
            string strSql = "SELECT CustomFieldItemID,ShopProductID,ProductID,FieldID,ItemName,Price,Selected FROM CustomFieldItem WHERE	CustomFieldItemID = " + customFieldItemID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            // A missing item gives a default CustomFieldItemDetails rather than null.
            CustomFieldItemDetails cInfo = new CustomFieldItemDetails();

            if (reader.HasRows)
            {
                reader.Read();

                cInfo.CustomFieldItemID = customFieldItemID;
                cInfo.ShopProductID = reader.GetInt32(1);
                cInfo.ProductID = reader.GetString(2);
                cInfo.FieldID = reader.GetInt32(3);
                cInfo.ItemName = reader.GetString(4);
                cInfo.Price = reader.GetDecimal(5);
                cInfo.Selected = (reader.GetValue(6).ToString() == "1");
            }
            reader.Close();

            return cInfo;
        }

        /// <summary>
        /// 根据商品货号获取商品状态,库存,是否可销售
        /// </summary>
        /// <param name="productNo">商品货号</param>
        public SqlDataReader GetProductStatusByNo(string productNo)
        {
            string strSql = "SELECT Status,Storage,IsForSale FROM Product WHERE ProductNo = @ProductNo";
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };
            // Returns an open reader with Status, Storage and IsForSale for the product number;
            // the caller must close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 根据商品货号获取商品ID
        /// </summary>
        /// <param name="productNo">商品货号</param>
        /// <returns>商品ID</returns>
        public int GetProductIDByNo(string productNo)
        {
            string strSql = "SELECT ProductID FROM Product WHERE ProductNo = @ProductNo";
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            // No matching product gives 0.
            int productID = obj != null ? int.Parse(obj.ToString()) : 0;
            return productID;
        }
        /// <summary>
        /// 根据商品ID获取商品货号
        /// </summary>
        public string GetProductNoByID(int productID)
        {
            string strSql = "SELECT ProductNo FROM Product WHERE ProductID = " + productID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // No matching product gives an empty string.
            string productNo = obj != null ? obj.ToString() : "";
            return productNo;
        }

        /// <summary>
        /// 删除品牌时清空相关商品的品牌
        /// </summary>
        /// <param name="brandID">品牌ID</param>
        /// <returns>影响行数</returns>
        public int DeleteProductBrandID(string brandID)
        {
            // Products of the removed brand are reset to "0", the value that the listing methods
            // treat as no brand filter.
            string strSql = "UPDATE Product SET Brand = '0' WHERE Brand = @Brand";
            SqlParameter[] parms = { new SqlParameter("@Brand", brandID ?? "") };
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 判断商品货号是否存在
        /// </summary>
        /// <param name="productNo">商品货号</param>
        /// <returns>存在</returns>
        public bool IsExistProductNo(string productNo)
        {
            string strSql = "Select Count(ProductNo) From Product Where ProductNo = @ProductNo";
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };

            // True only when the count is exactly 1; no match, or several products sharing the
            // number, give false.
            return (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms).ToString() == "1");
        }

        /// <summary>
        /// 判断商品货号是否存在
        /// </summary>
        /// <param name="productNo">商品货号</param>
        /// <returns>存在</returns>
        public bool IsExistProductNo(string productNo, int productID)
        {
            // Leaves out the product being edited, so keeping its own number does not count as a
            // clash; any other match returns true.
            string strSql = "Select Count(ProductNo) From Product Where ProductNo = @ProductNo" + " And ProductID <>" + productID;
            SqlParameter[] parms = { new SqlParameter("@ProductNo", productNo ?? "") };

            int res = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            return (res > 0);
        }

        /// <summary>
        /// 获取某一分类以及子分类下的商品数量
        /// </summary>
        /// <param name="catID">分类ID</param>
        public int GetCatProductNum(int catID)
        {
            string ChildIDs = "";
            if (catID != 0)
            {
                string strSql = "SELECT ChildIDs FROM Category WHERE CategoryID = " + catID;
                ChildIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            }
            else
                ChildIDs = "SELECT CategoryID FROM Category WHERE InNav = 1";

            // Counts visible products in the subtree whether or not they are for sale, with
            // category 0 meaning all InNav categories.
            string strSql2 = "SELECT COUNT(*) FROM Product WHERE ProductID in (SELECT DISTINCT(ProductID) FROM CatProduct WHERE CategoryID IN (" + ChildIDs + ")) and Status > -1";
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql2, null);
        }

        /// <summary>
        /// 获取商品DataTable
        /// </summary>
        public DataTable GetExcelProduct(string productIDs, string outType)
        {
            DataTable table = new DataTable();
            table.Columns.Add(new DataColumn("Name", typeof(string)));
            table.Columns.Add(new DataColumn("ProductNo", typeof(string)));
            table.Columns.Add(new DataColumn("Brand", typeof(string)));
            table.Columns.Add(new DataColumn("ShortDesc", typeof(string)));
            table.Columns.Add(new DataColumn("Unit", typeof(string)));
            table.Columns.Add(new DataColumn("Weight", typeof(string)));
            table.Columns.Add(new DataColumn("MarketPrice", typeof(string)));
            table.Columns.Add(new DataColumn("MemberPrice", typeof(string)));
            table.Columns.Add(new DataColumn("Description", typeof(string)));
            table.Columns.Add(new DataColumn("Storage", typeof(string)));
            table.Columns.Add(new DataColumn("IsForSale", typeof(string)));
            table.Columns.Add(new DataColumn("IsCommend", typeof(string)));
            table.Columns.Add(new DataColumn("IsHot", typeof(string)));
            table.Columns.Add(new DataColumn("IsSpecialOffer", typeof(string)));
            table.Columns.Add(new DataColumn("IsDiscount", typeof(string)));
            table.Columns.Add(new DataColumn("CanReview", typeof(string)));
            table.Columns.Add(new DataColumn("Min", typeof(string)));
            table.Columns.Add(new DataColumn("Categorys", typeof(string)));
            table.Columns.Add(new DataColumn("ProductImg", typeof(string)));
            table.Columns.Add(new DataColumn("ThumbnailImg", typeof(string)));
            table.Columns.Add(new DataColumn("MiniNum", typeof(string)));

            // For "all" the list is empty and the query is replaced just below; otherwise the IDs
            // are normalised with IdList.
            string strSql = "SELECT Name,ProductNo,Brand,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Description,Storage,IsForSale,IsCommend,IsHot,IsSpecialOffer,IsDiscount,CanReview,Min,ProductImg,ThumbnailImg,MiniNum,ProductID From Product WHERE ProductID in (" + (outType == "all" ? "" : IdList(productIDs)) + ") Order by ProductID";
            if (outType == "all")
                strSql = "SELECT Name,ProductNo,Brand,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Description,Storage,IsForSale,IsCommend,IsHot,IsSpecialOffer,IsDiscount,CanReview,Min,ProductImg,ThumbnailImg,MiniNum,ProductID From Product Order by ProductID";
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            while (reader.Read())
            {
                DataRow newRow;
                newRow = table.NewRow();
                // Every value is wrapped in double quotes for CSV-style output.
                newRow[0] = "\"" + reader.GetString(0) + "\"";
                newRow[1] = "\"" + reader.GetString(1) + "\"";
                newRow[2] = "\"" + reader.GetString(2) + "\"";
                newRow[3] = "\"" + reader.GetString(3) + "\"";
                newRow[4] = "\"" + reader.GetString(4) + "\"";
                newRow[5] = "\"" + reader.GetDecimal(5).ToString() + "\"";
                newRow[6] = "\"" + reader.GetDecimal(6).ToString() + "\"";
                newRow[7] = "\"" + reader.GetDecimal(7).ToString() + "\"";
                newRow[8] = "\"" + reader.GetString(8) + "\"";
                newRow[9] = "\"" + reader.GetInt32(9).ToString() + "\"";
                // Flag columns are written as "是" when the value is 1 and "否" otherwise.
                newRow[10] = "\"" + (reader.GetValue(10).ToString() == "1" ? "是" : "否") + "\"";
                newRow[11] = "\"" + (reader.GetValue(11).ToString() == "1" ? "是" : "否") + "\"";
                newRow[12] = "\"" + (reader.GetValue(12).ToString() == "1" ? "是" : "否") + "\"";
                newRow[13] = "\"" + (reader.GetValue(13).ToString() == "1" ? "是" : "否") + "\"";
                newRow[14] = "\"" + (reader.GetValue(14).ToString() == "1" ? "是" : "否") + "\"";
                newRow[15] = "\"" + (reader.GetValue(15).ToString() == "1" ? "是" : "否") + "\"";
                newRow[16] = "\"" + reader.GetInt32(16).ToString() + "\"";
                // The reader's column order differs from the table's. Categorys comes from the
                // product ID in reader column 20, and the images and MiniNum sit one column later
                // in the table than in the SELECT.
                newRow[17] = "\"" + this.GetCategorysByProductID(reader.GetInt32(20)) + "\"";
                newRow[18] = "\"" + reader.GetString(17) + "\"";
                newRow[19] = "\"" + reader.GetString(18) + "\"";
                // A MiniNum of -1 is written as "不警告" instead of the number.
                newRow[20] = "\"" + (reader.GetInt32(19).ToString() == "-1" ? "不警告" : reader.GetInt32(19).ToString()) + "\"";
                table.Rows.Add(newRow);
            }
            reader.Close();

            return table;
        }

        /// <summary>
        /// 分类ID集
        /// </summary>
        /// <param name="productID">商品ID</param>
        /// <returns></returns>
        private string GetCategorysByProductID(int productID)
        {
            CatProductDB cpDB = new CatProductDB();
            // Uses CatProductDB.GetProductParentIDs to get the product's category IDs as one
            // string for the export column.
            return cpDB.GetProductParentIDs(productID);
        }

        public int GetCatIDByPdtID(int productID)
        {
            // Returns one of the product's categories, or 0 when it has none; TOP 1 has no ORDER
            // BY, so which category is returned is not fixed for a product in several categories.
            string strSql = "select top 1 CategoryID from CatProduct where ProductID = " + productID;
            object res = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return res != null ? int.Parse(res.ToString()) : 0;
        }
    }
}
