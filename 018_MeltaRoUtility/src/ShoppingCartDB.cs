/*
 * Keeps a shopper's cart in the ShoppingCart table, keyed by a GUID cart id held in the
 * MeltaRo_CartID cookie, with Ptype 1 rows for products and Ptype 2 rows for gifts. The add,
 * update and remove methods write those rows directly through MeltaRoDB. The totals, weight and
 * score methods run aggregate queries over the same rows. GetItems and GetFavourableContent price
 * the cart by building SQL fragments from three sources: the member group discount, the active
 * promotions, and the cart's stored coupon, with each promotion's Solution JSON read as
 * "key:value" strings. Both revalidate the coupon through CheckCoupons, which returns either a ^n
 * failure code or a caret-joined success record, and both store the verdict as flag 0 or 1 before
 * pricing. Methods that take no cart id read it from the cookie via GetShoppingCartId, so they
 * only work inside an HTTP request.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.DBUtility;
using MeltaRo.WebUI;
using MeltaRo.Entity;
using Jayrock.Json.Conversion;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 此类用来处理购物车的一些操作
    /// </summary>
    public  class ShoppingCartDB:WebUIBase
    {
         /// <summary>
         /// Runs the given text as a command and returns the open reader; the caller owns the
         /// reader and must close it.
         /// </summary>
         public System.Data.SqlClient.SqlDataReader TestSql(string sql)
        {
            System.Data.SqlClient.SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,sql);
            return reader;
        }
         #region 数据操作
         /// <summary>
         /// 得到购物车项信息列表
         /// </summary>
         /// <param name="cartID">购物车ID</param>
         /// <returns></returns>
       
         public SqlDataReader GetItems(string cartID)
         {
             // temp_Price collects SQL fragments appended to ProductName so each row carries its
             // discount labels. temp_Total collects multipliers applied to the buy-limit price.
             // Both stay empty when nothing applies, which leaves the query unchanged.
             string temp_Price = "";
             string temp_Total = "";
             // Only a signed-in member gets group discounts and promotions here; guests go
             // straight to the coupon step.
             if (CurrentUser != null)
             {
                 MemberGroupDB memberGroupDB = new MemberGroupDB();
                 MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(CurrentUser.GroupId);
                 string groupDis = memberGroupDetails.Discount;
                 // A Discount of "100" means full price, so no fragment is added. For "85" the
                 // label shows 8.50 (85 / 10, formatted f2) and the multiplier is 0.85, applied
                 // only to rows whose Product.IsDiscount is 1.
                 if (groupDis != "100")
                 {
                     temp_Price = temp_Price + " + (Case When Product.IsDiscount = 1 Then ('<br><font style=''color:#F3A81B;''>" + memberGroupDetails.GroupName + "折扣 -- " + (decimal.Parse(groupDis) / 10).ToString("f2") + "折</font>') Else '' End)";
                     temp_Total = temp_Total + " * (Case When Product.IsDiscount = 1 Then " + (decimal.Parse(groupDis) / 100).ToString("f2") + " Else 1 End)";
                 }
                 PromotionDB promotionDB = new PromotionDB();
                 // Each row is one candidate promotion: column 0 holds its id, column 6 its
                 // description and column 7 its Solution JSON.
                 DataTable promotiondt = promotionDB.GetPromotionTable();
                 if (promotiondt.Rows.Count > 0)
                 {
                     for (int i = 0; i < promotiondt.Rows.Count; i++)
                     {
                         // Rewrites the Solution object as a JSON string array so it can be read
                         // by position. {"PromotionType":"1","K":"0.9"} becomes
                         // ["PromotionType:1","K:0.9"], so the text after the colon gives the type
                         // from ary[0] and the value from ary[1].
                         string solution = promotiondt.Rows[i][7].ToString().Replace("\":\"", ":").Replace("{", "[").Replace("}", "]");
                         string[] ary = (string[])JsonConvert.Import(typeof(string[]), solution);
                         int pmtid = int.Parse(promotiondt.Rows[i][0].ToString());
                         PromotionMemberGroupDB promotionMemberGroupDB = new PromotionMemberGroupDB();
                         // Promotions not assigned to the member's group are skipped entirely.
                         if (promotionMemberGroupDB.IsCheckMemberGroup(pmtid, CurrentUser.GroupId))
                         {
                             string temp_pmtProductList = "";
                             PmtProductDB pmtProductDB = new PmtProductDB();
                             System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(pmtid);
                             while (pmtpdr.Read())
                             {
                                 // Builds a comma list of the promotion's product ids, such as
                                 // 3,8,12, to drop into an SQL In (...) clause.
                                 temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                             }
                             pmtpdr.Close();
                             // groupDis is reused from here on to hold the promotion value from
                             // ary[1], no longer the group discount.
                             groupDis = ary[1].Split(':')[1];
                             // Types 1 and 4 both label matching products, but only type 1 also
                             // multiplies their price by the promotion value. Type 4 changes no
                             // price here; GetTotalWeight leaves its products out of the weight
                             // instead.
                             if ((ary[0].Split(':')[1] == "1") || (ary[0].Split(':')[1] == "4"))
                             {
                                 // Single quotes in the description are doubled so the text stays
                                 // inside the SQL string literal.
                                 temp_Price = temp_Price + " + (Case When Product.ProductID In (" + temp_pmtProductList + ") Then ('<br><font style=''color:#F3A81B;''>促销活动 -- " + promotiondt.Rows[i][6].ToString().Replace("'", "''") + "</font>') Else '' End)";
                                 if (ary[0].Split(':')[1] == "1")
                                 {
                                     temp_Total = temp_Total + " * (Case When Product.ProductID In (" + temp_pmtProductList + ") Then " + groupDis + " Else 1 End)";
                                 }
                             }
                         }
                     }
                 }
             }

             // The cart's stored coupon is revalidated on every call against the undiscounted
             // total from GetTotalPrice. The verdict is saved before it affects any price.
             ShoppingCartCouponsDB shoppingCartCouponsDB = new ShoppingCartCouponsDB();
             SqlDataReader couponsReader = shoppingCartCouponsDB.GetShoppingCartCouponss(cartID);
             if (couponsReader.Read())
             {
                 string checkResult = CheckCoupons(couponsReader.GetString(4), GetTotalPrice(cartID).ToString());
                 // Every code from ^0 to ^7 is a rejection from CheckCoupons; any other string is
                 // its success record.
                 if (checkResult == "^0" || checkResult == "^1" || checkResult == "^2" || checkResult == "^3" || checkResult == "^4" || checkResult == "^5" || checkResult == "^6" || checkResult == "^7")
                 {
                     // Flag 0 marks the stored coupon as not applicable; the coupon row is
                     // updated, not deleted, so it is checked again on the next call.
                     shoppingCartCouponsDB.UpdateShoppingCartCoupons(cartID, 0);
                 }
                 else
                 {
                     shoppingCartCouponsDB.UpdateShoppingCartCoupons(cartID, 1);
                     // Column 5 holds the coupon's kind. Only kind 1, which is limited to listed
                     // products, changes per-row prices here; order-wide kinds take effect in
                     // GetFavourableContent.
                     if (couponsReader.GetInt32(5).ToString() == "1")
                     {
                         //按品牌
                         int pmtid = couponsReader.GetInt32(3);
                         string temp_pmtProductList = "";
                         PmtProductDB pmtProductDB = new PmtProductDB();
                         System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(pmtid);
                         while (pmtpdr.Read())
                         {
                             temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                         }
                         pmtpdr.Close();
                         // Column 6 is the coupon's multiplier and column 3 its promotion id,
                         // whose Description becomes the row label.
                         string temp = couponsReader.GetDecimal(6).ToString();
                         object pmtName = MeltaRo.Common.Utils.GetTableValues("Promotion", "Description", "PromotionID", couponsReader.GetInt32(3).ToString(), "");

                         temp_Price = temp_Price + " + (Case When Product.ProductID In (" + temp_pmtProductList + ") Then ('<br><font style=''color:#F3A81B;''>优惠券 -- " + pmtName.ToString().Replace("'", "''") + "</font>') Else '' End)";
                         // Multipliers compound per row. A buy-limit price of 100 with group 0.85,
                         // promotion 0.9 and coupon 0.95 gives 100 × 0.85 × 0.9 × 0.95 = 72.675 in
                         // DisMemberPrice.
                         temp_Total = temp_Total + " * (Case When Product.ProductID In (" + temp_pmtProductList + ") Then " + temp + " Else 1 End)";


                     }
                 }
             }
             couponsReader.Close();

             //先判断有无促销在执行
             string strSql = "SELECT Product.ProductID,Product.ProductName " + temp_Price + " As ProductName,Product.ProductNo,Product.BrandName,Product.ShortDesc,";
             strSql += "Product.Unit,Product.Weight,Product.MarketPrice,";
             // MemberPrice is the goods' buy-limit price at the current time. Price further down
             // is the product's stored MemberPrice column, which is a different value.
             strSql += MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(goods.goodsid,GetDate()) As MemberPrice,";
             strSql += "(ShoppingCart.Quantity * Goods.Score)as Score,Product.ThumbnailImg,";
             strSql += "Product.ProductImg,Product.Storage,Product.AarnNum,Product.IsForSale,";
             strSql += "Product.AddTime,Product.Status,Product.Sort,Product.IsVirtual,";
             strSql += "Product.CanReview,Product.IsDiscount,";
             strSql += "ShoppingCart.Quantity,ShoppingCart.Items,ShoppingCart.RecordID,ShoppingCart.ProductSpecs,Product.MemberPrice as Price,Product.MiniBuyNum,";
             // IsBuyLimited is 1 only when the product is flagged and at least one BuyLimit window
             // covers the current time.
             strSql += "Case when Product.IsBuyLimited = 1 And (Select Count(BuyLimitID) From BuyLimit Where BuyLimit.ProductID = Product.ProductID And GetDate() Between BuyLimit.StartTime And BuyLimit.EndTime) > 0 Then 1 Else 0 End As IsBuyLimited,";
             strSql += "Product.ThumbnailImg,Product.CategoryID,Product.BrandID,";
             // DisMemberPrice is the same buy-limit price multiplied by every fragment in
             // temp_Total; with no fragments it equals MemberPrice.
             strSql += MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(goods.goodsid,GetDate()) " + temp_Total + " As DisMemberPrice";
             strSql += ",goods.GoodsNo,ShoppingCart.GoodsID,ShoppingCart.ProductSpecs,Product.UseScore,ShoppingCart.UsedScore";
             // Only this cart's product lines (Ptype 1) are joined to Product and Goods, ordered
             // by RecordID. The reader is returned open for the caller to close.
             strSql += " FROM Product,ShoppingCart,Goods WHERE ShoppingCart.Ptype =1 AND Product.ProductID = ShoppingCart.ProductID AND ShoppingCart.GoodsID = Goods.GoodsID and Goods.ProductID = Product.ProductID AND ShoppingCart.CartID = @CartID Order By ShoppingCart.RecordID";
             System.Data.SqlClient.SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             return reader;
         }
         #region  赠品数据操作
         /// <summary>
         /// 赠品信息列表
         /// </summary>
         /// <param name="cartID">购物车ID</param>
         /// <returns></returns>
         public SqlDataReader GetGiftItems(string cartID)
         {
             // Gift lines store the gift id in ShoppingCart.ProductID, so they join to Gift on
             // that column. The open reader is the caller's to close.
             string strSql = "SELECT Gift.*,ShoppingCart.RecordID,ShoppingCart.Quantity from ShoppingCart,Gift where ShoppingCart.Ptype = 2 AND Gift.GiftID = ShoppingCart.ProductID AND ShoppingCart.CartID = @CartID Order By ShoppingCart.RecordID";
             SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             return reader;
         }
         #endregion
         /// <summary>
         /// 得到购物车项信息列表
         /// </summary>
         /// <param name="cartID">购物车ID</param>
         /// <returns></returns>
         public SqlDataReader GetItems(string cartID, int groupID)
         {
             // Prices the cart exactly like the other GetItems, but takes the group from groupID
             // instead of CurrentUser. This lets a cart be priced for a given group without a
             // signed-in member.
             string temp_Price = "";
             string temp_Total = "";
             // Any nonzero groupID adds the group label and multiplier, even for a Discount of
             // 100, which yields a 10.00 label and a 1.00 multiplier.
             if (groupID != 0)
             {
                 MemberGroupDB memberGroupDB = new MemberGroupDB();
                 MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(groupID);
                 decimal groupDis = decimal.Parse(memberGroupDetails.Discount);
                 temp_Price = temp_Price + " + (Case When Product.IsDiscount = 1 Then ('<br><font style=''color:#F3A81B;''>会员组折扣 -- " + (groupDis / 10).ToString("f2") + "折</font>') Else '' End)";
                 temp_Total = temp_Total + " * (Case When Product.IsDiscount = 1 Then " + (groupDis / 100).ToString("f2") + " Else 1 End)";
             }
             PromotionDB promotionDB = new PromotionDB();
             DataTable promotiondt = promotionDB.GetPromotionTable();
             if (promotiondt.Rows.Count > 0)
             {
                 for (int i = 0; i < promotiondt.Rows.Count; i++)
                 {
                     string solution = promotiondt.Rows[i][7].ToString().Replace("\":\"", ":").Replace("{", "[").Replace("}", "]");
                     string[] ary = (string[])JsonConvert.Import(typeof(string[]), solution);
                     int pmtid = int.Parse(promotiondt.Rows[i][0].ToString());
                     PromotionMemberGroupDB promotionMemberGroupDB = new PromotionMemberGroupDB();
                     // Promotions are evaluated for every caller here, groupID 0 included, whereas
                     // the other overload skips them for guests.
                     if (promotionMemberGroupDB.IsCheckMemberGroup(pmtid, groupID))
                     {
                         string temp_pmtProductList = "";
                         PmtProductDB pmtProductDB = new PmtProductDB();
                         System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(pmtid);
                         while (pmtpdr.Read())
                         {
                             temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                         }
                         pmtpdr.Close();
                         // A separate local holds the promotion value, distinct from the decimal
                         // group discount above.
                         string groupDis = ary[1].Split(':')[1];
                         if ((ary[0].Split(':')[1] == "1") || (ary[0].Split(':')[1] == "4"))
                         {
                             temp_Price = temp_Price + " + (Case When Product.ProductID In (" + temp_pmtProductList + ") Then ('<br><font style=''color:#F3A81B;''>促销活动 -- " + promotiondt.Rows[i][6].ToString().Replace("'", "''") + "</font>') Else '' End)";
                             if (ary[0].Split(':')[1] == "1")
                             {
                                 temp_Total = temp_Total + " * (Case When Product.ProductID In (" + temp_pmtProductList + ") Then " + groupDis + " Else 1 End)";
                             }
                         }
                     }
                 }
             }

             ShoppingCartCouponsDB shoppingCartCouponsDB = new ShoppingCartCouponsDB();
             SqlDataReader couponsReader = shoppingCartCouponsDB.GetShoppingCartCouponss(cartID);
             if (couponsReader.Read())
             {
                 string checkResult = CheckCoupons(couponsReader.GetString(4), GetTotalPrice(cartID).ToString());
                 if (checkResult == "^0" || checkResult == "^1" || checkResult == "^2" || checkResult == "^3" || checkResult == "^4" || checkResult == "^5" || checkResult == "^6" || checkResult == "^7")
                 {
                     shoppingCartCouponsDB.UpdateShoppingCartCoupons(cartID, 0);
                 }
                 else
                 {
                     shoppingCartCouponsDB.UpdateShoppingCartCoupons(cartID, 1);
                     if (couponsReader.GetInt32(5).ToString() == "1")
                     {
                         //按品牌
                         int pmtid = couponsReader.GetInt32(3);
                         string temp_pmtProductList = "";
                         PmtProductDB pmtProductDB = new PmtProductDB();
                         System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(pmtid);
                         while (pmtpdr.Read())
                         {
                             temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                         }
                         pmtpdr.Close();
                         string temp = couponsReader.GetDecimal(6).ToString();
                         object pmtName = MeltaRo.Common.Utils.GetTableValues("Promotion", "Description", "PromotionID", couponsReader.GetInt32(3).ToString(), "");

                         temp_Price = temp_Price + " + (Case When Product.ProductID In (" + temp_pmtProductList + ") Then ('<br><font style=''color:#F3A81B;''>优惠券 -- " + pmtName.ToString().Replace("'", "''") + "</font>') Else '' End)";
                         temp_Total = temp_Total + " * (Case When Product.ProductID In (" + temp_pmtProductList + ") Then " + temp + " Else 1 End)";


                     }
                 }
             }
             couponsReader.Close();
            
            //先判断有无促销在执行
             string strSql = "SELECT Product.ProductID,Product.ProductName " + temp_Price + " As ProductName,Product.ProductNo,Product.BrandName,Product.ShortDesc,";
             strSql += "Product.Unit,Product.Weight,Product.MarketPrice,";
             strSql += MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(goods.goodsid,GetDate()) As MemberPrice,";
             strSql += "(ShoppingCart.Quantity * Goods.Score)as Score,Product.ThumbnailImg,";
             strSql += "Product.ProductImg,Product.Storage,Product.AarnNum,Product.IsForSale,";
             strSql += "Product.AddTime,Product.Status,Product.Sort,Product.IsVirtual,";
             strSql += "Product.CanReview,Product.IsDiscount,";
             strSql += "ShoppingCart.Quantity,ShoppingCart.Items,ShoppingCart.RecordID,ShoppingCart.ProductSpecs,Product.MemberPrice as Price,Product.MiniBuyNum,";
             strSql += "Case when Product.IsBuyLimited = 1 And (Select Count(BuyLimitID) From BuyLimit Where BuyLimit.ProductID = Product.ProductID And GetDate() Between BuyLimit.StartTime And BuyLimit.EndTime) > 0 Then 1 Else 0 End As IsBuyLimited,";
             strSql += "Product.ThumbnailImg,Product.CategoryID,Product.BrandID,";
             strSql += MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(goods.goodsid,GetDate()) " + temp_Total + " As DisMemberPrice";
             strSql += ",goods.GoodsNo,ShoppingCart.GoodsID,ShoppingCart.ProductSpecs,Product.UseScore,ShoppingCart.UsedScore";
             strSql += " FROM Product,ShoppingCart,Goods WHERE ShoppingCart.Ptype =1 AND Product.ProductID = ShoppingCart.ProductID AND ShoppingCart.GoodsID = Goods.GoodsID and Goods.ProductID = Product.ProductID AND ShoppingCart.CartID = @CartID Order By ShoppingCart.RecordID";
             System.Data.SqlClient.SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             return reader;
         }

         /// <summary>
         /// 向购物车中添加项
         /// </summary>
         /// <param name="cartID">购物车ID</param>
         public int AddCartProduct(string cartID, int quantity, int productID, string items, DateTime addTime, string productSpecs, int goodsID, int ptype)
         {
             // Returns 1 from both branches; no other status is produced.
             string strSql = "";
             //首先检查购物车中是否已有该商品，如果有，修改商品数量，否则插入记录项
             strSql = "SELECT COUNT(RecordID) FROM ShoppingCart WHERE ProductID = " + productID + " AND CartID = @CartID AND GoodsID = " + goodsID + "";
             // A line is identified by product, goods and cart together. Ptype is not part of that
             // key, so an existing line with the same ids is merged whatever its type.
             int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             if (count > 0)
             {
                 //如果有相同的项，更新数量
				 strSql = "UPDATE ShoppingCart SET Quantity = ("+ quantity + " + ShoppingCart.Quantity) WHERE ProductID = " + productID + " AND CartID = @CartID AND GoodsID = " + goodsID + "";
                 MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             }
             else
             {
                 // The new RecordID is one more than the largest in the whole table, not per cart.
                 // When the table is empty the scalar's text is empty, and the check below turns
                 // that into 1.
                 strSql = "SELECT Max(RecordID) + 1 FROM ShoppingCart";
                 string tmp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
                 int recordID = int.Parse(tmp == "" ? "1" : tmp.ToString());

                 //插入
                 strSql = "INSERT INTO ShoppingCart (RecordID,CartID,Quantity,ProductID,Items,AddTime,ProductSpecs,GoodsID,Ptype) VALUES ("
                           + recordID + ",@CartID," + quantity + "," + productID + ",'','" + addTime.ToString("s") + "','" + productSpecs.Replace("'", "''") + "'," + goodsID + "," + ptype + ")";
                 MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             }
             return 1;
         }

         /// <summary>
         /// 更新购物车项数量
         /// </summary>
         /// <param name="recordID">购物车项ID</param>
         public int UpdateItem(int recordID, int quantity)
         {
             // Zero is rejected along with negatives, so a line cannot be set to 0 here; the
             // RemoveItem methods delete lines instead.
             if (quantity <= 0)
             {
                 throw new Exception("Quantity cannot be a negative number");
             }
             string strSql = "UPDATE ShoppingCart SET	Quantity = " + quantity + " WHERE RecordID = " + recordID + " AND CartID = @CartID";
             int returnStatus = 0;
             try
             {
                 // The cart id comes from the cookie, so only the current visitor's line with this
                 // RecordID can change. The result is rows affected, which is 0 when the record
                 // belongs to another cart.
                 returnStatus = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", GetShoppingCartId()));
             }
             catch
             {
                 // Any exception from the update is reported as -1 instead of being thrown.
                 returnStatus = -1;
             }
             return returnStatus;
         }

         /// <summary>
         /// 从购物车中删除项
         /// </summary>
         /// <param name="goodsID">货品ID</param>
         public int RemoveItem(string cartID, string goodsID, string ptype)
         {
             int returnStatus = 0;
             try
             {
                 // Deletes every line in the cart with this goods id and type and returns that
                 // count, or -1 if the command throws.
                 returnStatus = MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString, 
                 CommandType.Text,
                 "DELETE FROM ShoppingCart WHERE CartID = @CartID AND GoodsID = @GoodsID AND Ptype = @Ptype",
                 new SqlParameter("@CartID", cartID),
                 new SqlParameter("@GoodsID", goodsID),
                 new SqlParameter("@Ptype", ptype));
             }
             catch
             {
                 returnStatus = -1;
             }
             return returnStatus;
         }


         /// <summary>
         /// 从购物车中删除制定项
         /// </summary>
         /// <param name="itemID">购物车项ID</param>
         public void RemoveProductItem(int itemID)
         {
             // The cart lines linked to this field item are deleted before the link rows, because
             // the first delete's subquery reads those link rows.
             MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString,
                 CommandType.Text,
                 "DELETE FROM ShoppingCart WHERE RecordID IN (SELECT RecordID FROM ShoppingCartProductItems WHERE FieldItemID = " + itemID + ")");
             MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString,
                 CommandType.Text,
                 "DELETE FROM ShoppingCartProductItems WHERE FieldItemID = " + itemID);
         }

         /// <summary>
         /// 删除多个ReordID的数据
         /// </summary>
         /// <param name="productID">产品ID</param>
         public int RemoveItem(int productID)
         {
             int returnStatus = 0;
             try
             {
                 // Here the link rows go first, because their subquery reads ShoppingCart to find
                 // the RecordIDs. Both statements cover every cart, not only the current one.
                 MeltaRoDB.ExecuteNonQuery(
                     MeltaRoDB.ConnectionString,
                     CommandType.Text,
                     "DELETE FROM ShoppingCartProductItems WHERE RecordID IN (SELECT RecordID FROM ShoppingCart WHERE ProductID = " + productID + ")");
                 // Only the second statement's row count is returned. -1 means either statement
                 // threw, possibly after the first had already run.
                 returnStatus = MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString,
                 CommandType.Text,
                 "DELETE FROM ShoppingCart WHERE ProductID = " + productID);
             }
             catch
             {
                 returnStatus = -1;
             }
             return returnStatus;
         }

         /// <summary>
         /// Runs the same two deletes as RemoveItem(int) but has no status and no catch, so errors
         /// reach the caller.
         /// </summary>
         public void ClearProductInCart(int productID)
         {
             MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString,
                 CommandType.Text,
                 "DELETE FROM ShoppingCartProductItems WHERE RecordID IN (SELECT RecordID FROM ShoppingCart WHERE ProductID = " + productID + ")");
             MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString,
                 CommandType.Text,
                 "DELETE FROM ShoppingCart WHERE ProductID = " + productID);
         }

         public int RemoveItem()
         {
            //删除库存不足的商品
             string sqlStr = "DELETE FROM ShoppingCart WHERE ProductID in (select ProductID from Product where Storage<=0)";
             int returnStatus = 0;
             try
             {
                 // Removes, across all carts, every line whose ProductID matches a product with
                 // Storage of 0 or less. Returns that count, or -1 on error.
                 returnStatus = MeltaRoDB.ExecuteNonQuery(
                 MeltaRoDB.ConnectionString,
                 CommandType.Text,
                 sqlStr);
             }
             catch
             {
                 returnStatus = -1;
             }
             return returnStatus;
         }

         public int GetProductID(int recordID)
         {
             // Looks up a line by RecordID alone, across all carts. The scalar is parsed directly,
             // with no fallback value when no row matches.
             string sqlStr="select ProductID from  ShoppingCart  WHERE RecordID = "+recordID;
             int result = 0;
             result = int.Parse(MeltaRoDB.ExecuteScalar(
                MeltaRoDB.ConnectionString,
                CommandType.Text,
                sqlStr).ToString());
             return result;
         }
         #endregion

         #region 公共操作
         /// <summary>
         /// 生成购物车ID(临时用户的WishList数据标识)
         /// </summary>
         /// <returns></returns>
         public int GetTempID()
         {
             // Derives a number from the cookie's GUID by reading its second dash-separated group
             // as hex. For 1b4e28ba-2fa1-... that group is 2fa1, which gives 12193. The group has
             // four hex digits, so the result lies between 0 and 65535.
             string aa = "0x";
             string ab = GetShoppingCartId().Split('-')[1].Trim();
             string order = aa + ab;
             int TempUserID = System.Convert.ToInt32(order, 16);
             return TempUserID;
         }
         /// <summary>
         /// 得到购物车ID
         /// </summary>
         /// <returns></returns>
         public string GetShoppingCartId()
         {
             HttpContext current = HttpContext.Current;
             //检查客户端是否已经有CartID
             if (current.Request.Cookies["MeltaRo_CartID"] != null)
             {
                 return current.Request.Cookies["MeltaRo_CartID"].Value;
             }
             else
             {
                 // A first visit gets a fresh GUID in its default hyphenated form, which is the
                 // form GetTempID splits on.
                 Guid cartID = Guid.NewGuid();
                 HttpCookie cooky = new HttpCookie("MeltaRo_CartID");
                 //保存Cookies一个月时间
                 cooky.Value = cartID.ToString();
                 cooky.Expires = DateTime.Now.AddMonths(1);
                 current.Response.Cookies.Add(cooky);
                 // later calls in the same request must find the new id (as ASP.NET does; Mono does not copy it)
                 current.Request.Cookies.Set(cooky);
                 return cartID.ToString();
             }
         }
         /// <summary>
         /// Static twin of GetShoppingCartId for callers without an instance. Both use the same
         /// cookie name and logic, so a change to one must be made to the other.
         /// </summary>
         public static string GetCartId()
         {
             HttpContext current = HttpContext.Current;
             //检查客户端是否已经有CartID
             if (current.Request.Cookies["MeltaRo_CartID"] != null)
             {
                 return current.Request.Cookies["MeltaRo_CartID"].Value;
             }
             else
             {
                 Guid cartID = Guid.NewGuid();
                 HttpCookie cooky = new HttpCookie("MeltaRo_CartID");
                 //保存Cookies一个月时间
                 cooky.Value = cartID.ToString();
                 cooky.Expires = DateTime.Now.AddMonths(1);
                 current.Response.Cookies.Add(cooky);
                 // later calls in the same request must find the new id (as ASP.NET does; Mono does not copy it)
                 current.Request.Cookies.Set(cooky);
                 return cartID.ToString();
             }
         }
         /// <summary>
         /// 从购物车中清空购物车
         /// </summary>
         /// <param name="cartID">购物车ID</param>
         /// <returns></returns>
         /// <remarks>当订单成功提交后，可以调用这个类来删除购物车</remarks>
         public void ClearCart(string cartID)
         {
             // Removes every line of the cart, products and gifts alike.
             string strSql = "DELETE FROM ShoppingCart WHERE CartID = @CartID";
             MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
         }

         /// <summary>
         /// 得到购物车中的总数量
         /// </summary>
         /// <returns>如果购物车为空，返回0</returns>
         public int GetTotalQuantity(string cartID)
         {
             // Sums the units of products and gifts together. Any error, including an empty-cart
             // sum that does not parse, leaves the result at 0.
             string strSql = "SELECT SUM(Quantity) FROM ShoppingCart WHERE CartID = @CartID";
             int result = 0;
             try
             {
                 result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString());
             }
             catch { }
             return result;
         }

         /// <summary>
         /// 根据购物积分享受的方案类型得到购物车累计的积分
         /// </summary>
         /// <param name="cartID"></param>
         /// <returns></returns>
         public int GetCartScore(string cartID, int markUnit)
         {
             int result = 0;
             // Only markUnit 1 earns points, as the sum of Goods.Score × Quantity over product
             // lines. For example, lines of 10 × 2 and 5 × 1 give 25. markUnit -1, 0 and any other
             // value give 0.
             switch (markUnit)
             {
                 case -1:
                     result = 0;
                     break;
                 case 1:
                     string strSql = "SELECT SUM(Goods.Score * ShoppingCart.Quantity) FROM ShoppingCart,Product,goods WHERE ShoppingCart.GoodsID=Goods.GoodsID And ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID AND Ptype = 1";
                     string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
                     if (temp != "")
                     {
                         result = int.Parse(temp);
                     }
                     else
                     {
                         result = 0;
                     }
                     break;
                 case 0:
                 default:
                     result = 0;
                     break;
             }
             return result;
         }

         /// <summary>
         /// 得到购物车中赠品累计的积分
         /// </summary>
         /// <param name="cartID"></param>
         /// <returns></returns>
         public int GetCartGiftScore(string cartID)
         {
             int result = 0;
             // Gift lines are scored by Gift.Integral × Quantity; an empty result gives 0.
             string strSql = "SELECT SUM(Gift.Integral * ShoppingCart.Quantity) FROM ShoppingCart,Gift WHERE ShoppingCart.CartID = @CartID AND Gift.GiftID = ShoppingCart.ProductID AND Ptype = 2";
             string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             if (temp != "")
             {
                 result = int.Parse(temp);
             }
             else
             {
                 result = 0;
             }
             return result;
         }


         /// <summary>
         /// 得到购物车的总重量
         /// </summary>
         /// <returns></returns>
         public decimal GetTotalWeight(string cartID)
         {
             decimal result = 0;
             // Product weight is Weight × Quantity over product lines only, with gifts added
             // separately below.
             string strSql = "SELECT SUM(Product.Weight * ShoppingCart.Quantity) FROM ShoppingCart,Product WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID and Ptype =1 ";
             //购物车中的产品总重量需要和购物车显示时保持一致，同样需要判断满包邮的情况去除掉这部分重量，不计算物流费用
             strSql += " And ShoppingCart.ProductID Not In (Select ProductID From PmtProduct Where PromotionID In (Select PromotionID From Promotion,PromotionActivity Where CONVERT(nvarchar(10), GETDATE(),23) between Promotion.TimeBegin And Promotion.TimeEnd And charindex('\"PromotionType\":\"4\"',Solution) > 0 And " + (CurrentUser == null ? "0" : CurrentUser.GroupId.ToString()) + " In (Select MemberGroupID From PromotionMemberGroup Where Promotion.PromotionID = PromotionMemberGroup.PromotionID) And Promotion.PromotionActivityID = PromotionActivity.PromotionActivityID And Promotion.Status = 1 And PromotionActivity.Status = 1))";
             string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             if (temp != "")
             {
                 result = decimal.Parse(temp);
             }
             else
             {
                 result = 0M;
             }
             // Gift weight is added for every gift line; no promotion exclusion applies to gifts.
             strSql = "SELECT SUM(Gift.Weight * ShoppingCart.Quantity) FROM ShoppingCart,Gift WHERE ShoppingCart.CartID = @CartID AND Gift.GiftID = ShoppingCart.ProductID and Ptype = 2";
             string temp2 = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             result += temp2 != "" ? decimal.Parse(temp2) : 0M;
             return result;
         }

         /// <summary>
         /// 得到购物车中产品总值
         /// </summary>
         /// <returns>如果购物车为空，返回0</returns>
         public decimal GetTotalPrice(string cartID)
         {
             // Product lines are priced at the current buy-limit price times quantity. Custom
             // field items are added only when that sum exists, so a cart holding only gifts
             // reports 0.
             string strSql = "SELECT SUM(" + MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(Goods.GoodsID,GetDate()) * ShoppingCart.Quantity) FROM ShoppingCart,Product,Goods WHERE ShoppingCart.CartID = @CartID AND Goods.GoodsID = ShoppingCart.GoodsID AND Ptype =1 AND Product.ProductID = ShoppingCart.ProductID ";
             string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             if (result != "")
             {
                 return decimal.Parse(result) + GetCustomItemsTotalPrice(cartID);
             }
             else
             {
                 return 0;
             }
         }

         /// <summary>
         /// 得到购物车中自定义项总值
         /// </summary>
         /// <returns>如果购物车为空，返回0</returns>
         public decimal GetCustomItemsTotalPrice(string cartID)
         {
             decimal returnTotalPrice = 0;
             // Reads every line of the cart, gifts included, and multiplies each line's custom
             // item price by its quantity. Items "3,7" priced 2 and 5 on a quantity of 4 add 28.
             string strSql = "SELECT Items,Quantity FROM ShoppingCart WHERE CartID = @CartID";
             SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID));
             while (reader.Read())
             {
                 returnTotalPrice += GetRecordItemPrice(reader.GetString(0)) * reader.GetInt32(1);
             }
             reader.Close();
             return returnTotalPrice;
         }

         /// <summary>
         /// 得到购物车中打折后的产品总值
         /// </summary>
         /// <returns>如果购物车为空，返回0</returns>
         public decimal GetDiscountTotalPrice(string cartID, float discount)
         {
             // discount is a percentage: 85 prices each discountable line at 85% of its buy-limit
             // price times quantity. Unlike the overload below, this sum has no Ptype filter.
             string strSql = "SELECT SUM(" + MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(Goods.GoodsID,GetDate()) * ShoppingCart.Quantity*" + discount + "/100) FROM ShoppingCart,Product,Goods WHERE ShoppingCart.CartID = @CartID AND Goods.GoodsID = ShoppingCart.GoodsID AND Product.ProductID = ShoppingCart.ProductID AND Product.IsDiscount = 1";
             string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             if (result != "")
             {
                 return decimal.Parse(result);
             }
             else
             {
                 return 0;
             }
         }

         public decimal GetDiscountTotalPrice(string cartID)
         {
             // Sums the non-discountable lines (IsDiscount 0) at full buy-limit price, counting
             // product lines only; returns 0 when there are none.
             string strSql = "SELECT SUM(" + MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(Goods.GoodsID,GetDate()) * ShoppingCart.Quantity) FROM ShoppingCart,Product,Goods WHERE ShoppingCart.CartID = @CartID AND Goods.GoodsID = ShoppingCart.GoodsID AND Product.ProductID = ShoppingCart.ProductID AND Product.IsDiscount = 0 and Ptype = 1";
             string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             if (result != "")
             {
                 return decimal.Parse(result);
             }
             else
             {
                 return 0;
             }
         }



         /// <summary>
         /// 得到购物车项数量（购物车的行数）
         /// </summary>
         /// <returns>如果购物车项为空，返回0</returns>
         public int GetItemCount(string cartID)
         {
             // Counts lines, not units, of both types. A cart with lines of quantity 3 and 1 gives
             // 2 here but 4 from GetTotalQuantity.
             string strSql = "SELECT COUNT(ProductID) FROM ShoppingCart WHERE CartID = @CartID";
             string rowCount = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID)).ToString();
             if (rowCount != "")
             {
                 return int.Parse(rowCount);
             }
             else
             {
                 return 0;
             }
         }

         public decimal GetRecordItemPrice(string items)
         {
             // An empty Items string costs nothing. Otherwise each comma-separated id becomes its
             // own parameter, so "3, 7" gives @ItemID0 = 3 and @ItemID1 = 7 in the IN list. A
             // non-integer id throws FormatException.
             if (items.Length > 0)
             {
                 string[] ids = items.Split(',');
                 string[] names = new string[ids.Length];
                 SqlParameter[] parms = new SqlParameter[ids.Length];
                 for (int i = 0; i < ids.Length; i++)
                 {
                     names[i] = "@ItemID" + i;
                     parms[i] = new SqlParameter(names[i], int.Parse(ids[i].Trim()));
                 }
                 string strSql = "SELECT SUM(Price) FROM CustomFieldItem WHERE CustomFieldItemID IN (" + string.Join(",", names) + ")";
                 decimal result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms).ToString());
                 return result;
             }
             return 0;
         }
         #endregion

         #region 计算优惠
         /// <summary>
         /// Validates a coupon code for the current member and returns either a failure code or, on
         /// success, newTotal^type^value^couponsID^promotionID. Checks run in order and the first
         /// failure wins: ^6 an active promotion forbids coupons, ^0 no member, ^1 unknown or
         /// non-matching code, ^5 wrong group, ^2 already used, ^3 out of date, ^4 total outside
         /// the range, ^7 no listed product in the cart.
         /// </summary>
         public string CheckCoupons(string couponsCode, string totalPrice)
         {
             string returnContent = "";
             // Asks for the Count(*) of active, in-date promotions whose CanUseCoupons is 0. Any
             // positive count disables coupons for everyone with ^6.
             object p = MeltaRo.Common.Utils.GetTableValues("PromotionActivity,Promotion", "Count(*)", "CanUseCoupons", "0", " And PromotionActivity.PromotionActivityID = Promotion.PromotionActivityID And PromotionActivity.Status = 1 And Promotion.Status = 1 And CONVERT(nvarchar(10), GETDATE(),23) between Promotion.TimeBegin And Promotion.TimeEnd").ToString();
             if (Convert.ToInt32(p) > 0)
             {
                 returnContent = "^6";
             }
             else
             {
                 if (CurrentUser != null)
                 {
                    
                     CouponsDB couponsDB = new CouponsDB();
                     PromotionDB promotionDB = new PromotionDB();

                     // A code is a prefix followed by ten characters. For AB1234567890, the prefix
                     // AB must name an active Coupons row, and the whole code must be issued to
                     // this member or to MemberID 0. A code shorter than ten characters makes
                     // Remove throw.
                     string c1 = couponsCode.Remove(couponsCode.Length - 10, 10);
                     object ci = MeltaRo.Common.Utils.GetTableValues("Coupons", "CouponsID", "CouponsPrefix", c1, " And Status = 1");
                     object cmid = MeltaRo.Common.Utils.GetTableValues("CouponsMember", "CouponsID", "CouponsCode", couponsCode, " And (MemberID = " + CurrentUser.MemberID + " Or MemberID = 0)");
                     if (ci != null && cmid != null)
                     {
                         int couponsID = Convert.ToInt32(ci);
                         CouponsDetails couponsDetails = couponsDB.GetCouponsDetails(couponsID);
                         string couponsKey = couponsDetails.CouponsKey;
                         // Check digits: c3 is the five characters before the last five. It must
                         // equal the first five characters of DESEncrypt(last five, CouponsKey).
                         // In AB1234567890 that means 12345 is compared with the encryption of
                         // 67890.
                         string c2 = couponsCode.Substring(couponsCode.Length - 5, 5);
                         string c3 = couponsCode.Substring(couponsCode.Length - 10, 5);
                         string c4 = MeltaRo.Common.Utils.DESEncrypt(c2, couponsKey).Substring(0, 5);

                         if (c4 == c3)
                         {
                             PromotionMemberGroupDB promotionMemberGroupDB = new PromotionMemberGroupDB();
                             if (!(promotionMemberGroupDB.IsCheckMemberGroup(couponsDetails.PromotionID, CurrentUser.GroupId)))
                             {
                                 returnContent = "^5";
                             }
                             else
                             {
                                 CouponsUsedItemsDB couponsUsedItemsDB = new CouponsUsedItemsDB();
                                 // Coupons of Type 0 skip the used-code lookup, so the same code
                                 // can pass again. Other types fail with ^2 once the code is
                                 // recorded as used.
                                 if (couponsDetails.Type == 0 || !couponsUsedItemsDB.IsAlreadyUsed(couponsCode))
                                 {
                                     PromotionDetails promotionDetails = promotionDB.GetPromotionDetails(couponsDetails.PromotionID);
                                     DateTime beginTime = promotionDetails.TimeBegin;
                                     DateTime endTime = promotionDetails.TimeEnd;
                                     // Today is taken at midnight and compared with the promotion
                                     // dates, so a TimeEnd with no time part still accepts its own
                                     // day.
                                     DateTime currentTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                                     if (currentTime > endTime || currentTime < beginTime)
                                     {
                                         returnContent = "^3";
                                     }
                                     else
                                     {
                                         string solution = promotionDetails.Solution.Replace("\":\"", ":").Replace("{", "[").Replace("}", "]");
                                         string[] ary = (string[])JsonConvert.Import(typeof(string[]), solution);
                                         // Type 1 applies the value as a multiplier when the cart
                                         // holds a listed product. Type 2 multiplies the total and
                                         // type 3 subtracts from it, both only for totals from
                                         // OrderMoneyFrom up to but excluding OrderMoneyTo. Any
                                         // other type leaves the result empty.
                                         switch (ary[0].Split(':')[1])
                                         {
                                             case "1":
                                                 string temp_pmtProductList = "";
                                                 PmtProductDB pmtProductDB = new PmtProductDB();
                                                 System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(couponsDetails.PromotionID);
                                                 while (pmtpdr.Read())
                                                 {
                                                     temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                                                 }
                                                 pmtpdr.Close();

                                                 // flg records whether any product line of the cookie
                                                 // cart appears in the promotion's list. Both sides
                                                 // are passed through LeeAddSign before the substring
                                                 // search.
                                                 bool flg = false;
                                                 System.Data.SqlClient.SqlDataReader reader = GetShoppingCartProduct(GetShoppingCartId());
                                                 while (reader.Read())
                                                 {
                                                     if (MeltaRo.Common.Utils.LeeAddSign(temp_pmtProductList).IndexOf(MeltaRo.Common.Utils.LeeAddSign(reader["ProductID"].ToString())) > -1)
                                                     {
                                                         flg = true;
                                                     }
                                                 }
                                                 reader.Close();

                                                 if (flg)
                                                 {
                                                     // Example: totalPrice 200, value 0.9, couponsID 5
                                                     // and promotion 3 yield 180.00^1^0.9^5^3.
                                                     returnContent = (decimal.Parse(totalPrice) * decimal.Parse(ary[1].Split(':')[1])).ToString("f2") + "^" + ary[0].Split(':')[1] + "^" + ary[1].Split(':')[1] + "^" + couponsID + "^" + couponsDetails.PromotionID;
                                                 }
                                                 else
                                                 {
                                                     returnContent = "^7";
                                                 }
                                                 break;
                                             case "2":
                                                 if (decimal.Parse(totalPrice) >= promotionDetails.OrderMoneyFrom && decimal.Parse(totalPrice) < promotionDetails.OrderMoneyTo)
                                                 {
                                                     returnContent = (decimal.Parse(totalPrice) * decimal.Parse(ary[1].Split(':')[1])).ToString("f2") + "^" + ary[0].Split(':')[1] + "^" + ary[1].Split(':')[1] + "^" + couponsID + "^" + couponsDetails.PromotionID;
                                                 }
                                                 else
                                                 {
                                                     returnContent = "^4";
                                                 }
                                                 break;
                                             case "3":
                                                 if (decimal.Parse(totalPrice) >= promotionDetails.OrderMoneyFrom && decimal.Parse(totalPrice) < promotionDetails.OrderMoneyTo)
                                                 {
                                                     // Type 3 subtracts: total 200 and value 20 within
                                                     // range give 180.00^3^20 followed by the ids. A
                                                     // total exactly equal to OrderMoneyTo fails with ^4.
                                                     returnContent = (decimal.Parse(totalPrice) - decimal.Parse(ary[1].Split(':')[1])).ToString("f2") + "^" + ary[0].Split(':')[1] + "^" + ary[1].Split(':')[1] + "^" + couponsID + "^" + couponsDetails.PromotionID;
                                                 }
                                                 else
                                                 {
                                                     returnContent = "^4";
                                                 }
                                                 break;
                                         }
                                     }
                                 }
                                 else
                                 {
                                     returnContent = "^2";
                                 }
                             }
                         }
                         else
                         {
                             returnContent = "^1";
                         }
                     }
                     else
                     {
                         returnContent = "^1";
                     }
                 }
                 else
                 {
                     returnContent = "^0";
                 }
             }
             return returnContent;
         }

         /// <summary>
         /// Computes the discounted order total into newTotal, and sets couponsCode when a coupon
         /// is applied. Returns an HTML summary table, a caret, then the order-level promotions
         /// reached as pmtid,type pairs joined by |. A zero or negative total returns "^" with
         /// newTotal equal to total and couponsCode untouched.
         /// </summary>
         public string GetFavourableContent(decimal total, string cartID, ref decimal newTotal, ref string couponsCode, int groupID)
         {
             string returnContent = "";
             int tRowID = 1;
             string tid = "";
             // tt is the FROM/WHERE tail appended each time strSql runs, and it counts product
             // lines only.
             string tt = " FROM ShoppingCart,Product ,goods WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID AND Ptype =1 and shoppingcart.goodsid=goods.goodsid";

             decimal cp2 = 0;
             newTotal = total;

             if (total > 0)
             {
                 string temp_price = "";
                 MemberGroupDB memberGroupDB = new MemberGroupDB();
                 MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(groupID);
                 string groupDis = memberGroupDetails.Discount;
                 if (groupDis != "100")
                 {
                     // Here the multiplier is not formatted, so 85 gives 0.85 and 90 gives 0.9 in
                     // the SQL.
                     temp_price = " * (Case When Product.IsDiscount = 1 Then " + (decimal.Parse(groupDis) / 100) + " Else 1 End)";
                 }
                 // Until a coupon step changes it, strSql ends with the SUM's closing parenthesis.
                 // Each type 1 step removes that last character, inserts its multiplier inside the
                 // SUM and closes it again.
                 string strSql = "SELECT SUM(" + MeltaRo.Common.Utils.dbo + "f_BuyLimitPrice(Goods.goodsid,GetDate())" + temp_price + " * ShoppingCart.Quantity)";

                 PromotionDB promotionDB = new PromotionDB();
                 PromotionMemberGroupDB promotionMemberGroupDB = new PromotionMemberGroupDB();
                 System.Data.DataTable promotiondt = promotionDB.GetPromotionTable();
                 string solution = "";
                 if (promotiondt.Rows.Count > 0)
                 {
                     for (int i = 0; i < promotiondt.Rows.Count; i++)
                     {
                         int pmtid = int.Parse(promotiondt.Rows[i][0].ToString());
                         if (promotionMemberGroupDB.IsCheckMemberGroup(pmtid, groupID))
                         {
                             solution = promotiondt.Rows[i][7].ToString().Replace("\":\"", ":").Replace("{", "[").Replace("}", "]");
                             string[] ary = (string[])JsonConvert.Import(typeof(string[]), solution);
                             switch (ary[0].Split(':')[1])
                             {
                                 case "1":
                                     string temp_pmtProductList = "";
                                     PmtProductDB pmtProductDB = new PmtProductDB();
                                     System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(pmtid);
                                     while (pmtpdr.Read())
                                     {
                                         temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                                     }
                                     pmtpdr.Close();
                                     groupDis = ary[1].Split(':')[1];
                                     // Example: SUM(p * ShoppingCart.Quantity) becomes SUM(p *
                                     // ShoppingCart.Quantity * (Case When (ShoppingCart.ProductID
                                     // In (3,8)) Then 0.9 Else 1 End)). Several type 1 promotions
                                     // therefore compound per line.
                                     strSql = strSql.Remove(strSql.Length - 1, 1);
                                     strSql += " * (Case When (ShoppingCart.ProductID In (" + temp_pmtProductList + ")) Then " + groupDis + " Else 1 End))";
                                     // Each step reruns the whole aggregate and rounds the result
                                     // to two places. A result that does not parse sets newTotal
                                     // to 0.
                                     string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql + tt, new SqlParameter("@CartID", cartID)).ToString();
                                     try
                                     {
                                         newTotal = decimal.Parse(result);
                                     }
                                     catch
                                     {
                                         newTotal = 0;
                                     }
                                     newTotal = decimal.Parse(newTotal.ToString("f2"));
                                     break;
                                 case "2":
                                     // Types 2 and 3 are only reported here. When the running
                                     // newTotal lies from column 4 up to but excluding column 5, a
                                     // numbered line is added and pmtid,2| goes into tid. strSql
                                     // is left unchanged, so newTotal never includes their
                                     // discount.
                                     if (newTotal + cp2 >= decimal.Parse(promotiondt.Rows[i][4].ToString()) && (newTotal + cp2 < decimal.Parse(promotiondt.Rows[i][5].ToString())))
                                     {
                                         returnContent = returnContent + (tRowID == 1 ? "" : "<br />") + tRowID + ". " + promotiondt.Rows[i][6].ToString() + " <span class='protype'>(促销活动)</span>";
                                         tid = tid + pmtid + ",2|";
                                         tRowID++;
                                     }
                                     // The rerun replaces newTotal even when the range test fails.
                                     // With total 300 and group 0.85, a first type 2 row tests
                                     // 300, then leaves newTotal at 255 for the next row, so row
                                     // order decides which ranges are met.
                                     result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql + tt, new SqlParameter("@CartID", cartID)).ToString();
                                     try
                                     {
                                         newTotal = decimal.Parse(result);
                                     }
                                     catch
                                     {
                                         newTotal = 0;
                                     }
                                     newTotal = decimal.Parse(newTotal.ToString("f2"));
                                     break;
                                 case "3":
                                     if (newTotal + cp2 >= decimal.Parse(promotiondt.Rows[i][4].ToString()) && (newTotal + cp2 < decimal.Parse(promotiondt.Rows[i][5].ToString())))
                                     {
                                         returnContent = returnContent + (tRowID == 1 ? "" : "<br />") + tRowID + ". " + promotiondt.Rows[i][6].ToString() + " <span class='protype'>(促销活动)</span>";
                                         tid = tid + pmtid + ",3|";
                                         tRowID++;
                                     }
                                     result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql + tt, new SqlParameter("@CartID", cartID)).ToString();
                                     try
                                     {
                                         newTotal = decimal.Parse(result);
                                     }
                                     catch
                                     {
                                         newTotal = 0;
                                     }
                                     newTotal = decimal.Parse(newTotal.ToString("f2"));
                                     break;
                             }
                         }
                     }
                 }

                 ShoppingCartCouponsDB shoppingCartCouponsDB = new ShoppingCartCouponsDB();
                 SqlDataReader couponsReader = shoppingCartCouponsDB.GetShoppingCartCouponss(cartID);
                 if (couponsReader.Read())
                 {
                     // The coupon is checked against the original total, not the promotion-reduced
                     // newTotal.
                     string checkResult = CheckCoupons(couponsReader.GetString(4), total.ToString());
                     if (checkResult == "^0" || checkResult == "^1" || checkResult == "^2" || checkResult == "^3" || checkResult == "^4" || checkResult == "^5" || checkResult == "^6" || checkResult == "^7")
                     {
                         shoppingCartCouponsDB.UpdateShoppingCartCoupons(cartID, 0);
                     }
                     else
                     {
                         shoppingCartCouponsDB.UpdateShoppingCartCoupons(cartID, 1);
                         // Kind 1 adds its per-line multiplier inside the SUM and produces no
                         // summary line. Kinds 2 and 3 append after the closing parenthesis, so
                         // they act on the whole order. They must come after every type 1
                         // insertion, because the Remove above relies on the trailing parenthesis.
                         switch (couponsReader.GetInt32(5).ToString())
                         {
                             case "1":
                                 //按品牌
                                 int pmtid = couponsReader.GetInt32(3);
                                 string temp_pmtProductList = "";
                                 PmtProductDB pmtProductDB = new PmtProductDB();
                                 System.Data.SqlClient.SqlDataReader pmtpdr = pmtProductDB.GetPmtProducts(pmtid);
                                 while (pmtpdr.Read())
                                 {
                                     temp_pmtProductList = temp_pmtProductList + (temp_pmtProductList == "" ? "" : ",") + pmtpdr.GetInt32(0);
                                 }
                                 pmtpdr.Close();
                                 string temp = couponsReader.GetDecimal(6).ToString();
                                 strSql = strSql.Remove(strSql.Length - 1, 1);
                                 strSql += " * (Case When (ShoppingCart.ProductID In (" + temp_pmtProductList + ")) Then " + temp + " Else 1 End))";
                                 // couponsCode is handed back through the ref parameter only when
                                 // a coupon was actually built into strSql.
                                 couponsCode = couponsReader.GetString(4);
                                 break;
                             case "2":
                                 //按订单
                                 object pmtName = MeltaRo.Common.Utils.GetTableValues("Promotion", "Description", "PromotionID", couponsReader.GetInt32(3).ToString(), "");
                                 if (pmtName != null)
                                 {
                                     if (pmtName.ToString() != "")
                                     {
                                         returnContent += (tRowID == 1 ? "" : "<br />") + tRowID + ". " + pmtName.ToString() + " <span class='protype'>(优惠券)</span>";
                                         // The order coupon applies only when its promotion has a
                                         // non-empty Description; kind 2 then multiplies the order
                                         // sum, for example by 0.95.
                                         strSql += " * " + couponsReader.GetDecimal(6);
                                         couponsCode = couponsReader.GetString(4);
                                         tRowID++;
                                     }
                                 }
                                 break;
                             case "3":
                                 //按订单
                                 pmtName = MeltaRo.Common.Utils.GetTableValues("Promotion", "Description", "PromotionID", couponsReader.GetInt32(3).ToString(), "");
                                 if (pmtName != null)
                                 {
                                     if (pmtName.ToString() != "")
                                     {
                                         returnContent += (tRowID == 1 ? "" : "<br />") + tRowID + ". " + pmtName.ToString() + " <span class='protype'>(优惠券)</span>";
                                         // Kind 3 subtracts its value once from the order sum: a
                                         // 255 sum with value 20 gives 235.
                                         strSql += " - " + couponsReader.GetDecimal(6);
                                         couponsCode = couponsReader.GetString(4);
                                         tRowID++;
                                     }
                                 }
                                 break;
                         }
                     }
                 }
                 couponsReader.Close();
                 // The final query gives newTotal with group, type 1 promotions and the coupon
                 // applied. Order-level promotions listed in tid are not deducted from it.
                 string result2 = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql + tt, new SqlParameter("@CartID", cartID)).ToString();
                 try
                 {
                     newTotal = decimal.Parse(result2);
                 }
                 catch
                 {
                     newTotal = 0;
                 }
                 newTotal = newTotal + cp2;
                 newTotal = decimal.Parse(newTotal.ToString("f2"));
                 // The summary row appears only when at least one numbered line was added, that
                 // is, when tRowID moved past 1. tid loses its trailing |, so 12,2|15,3| becomes
                 // 12,2|15,3 after the caret.
                 returnContent = "<table><tr><td class='total_l'>原始总价：</td><td class='total_r'><span id='originaltotal'>" + total + "</span></td></tr>" + (tRowID == 1 ? "" : "<tr><td class='favorable_l'>当前享受的订单优惠：</td><td class='favorable_r'>" + returnContent + "</td></tr>") + "</table>^" + (tid == "" ? "" : tid.Remove(tid.Length - 1, 1));
             }
             return returnContent == "" ? "^" : returnContent;
         }


         public int UpdateQuantity(string gid, string quantity, string cartID)
         {
             // Sets the quantity on every line in the cart with this goods id, gifts included,
             // using the value as given, and returns rows affected.
             return MeltaRoDB.ExecuteNonQuery(
                    MeltaRoDB.ConnectionString,
                    CommandType.Text,
                    "update ShoppingCart set Quantity = @Quantity where CartID = @CartID and GoodsID = @GoodsID",
                    new SqlParameter("@Quantity", quantity),
                    new SqlParameter("@CartID", cartID),
                    new SqlParameter("@GoodsID", gid)
                    );
         }



         public SqlDataReader GetShoppingCartProduct(string cartID)
         {
             // Returns the product ids of the cart's product lines, as read by CheckCoupons. The
             // reader stays open for the caller to close.
             return MeltaRoDB.ExecuteReader(
                    MeltaRoDB.ConnectionString,
                    CommandType.Text,
                    "select ProductID From shoppingcart where cartID = @CartID and Ptype = 1",
                    new SqlParameter("@CartID", cartID));
         }

         #endregion

         #region 购物积分抵现金
         public int UpdateUsedScore(int recordID, int pid, int usedScore)
         {
             // Records the points a line spends in the cookie cart, matched on both RecordID and
             // ProductID. Returns rows affected, which is 0 when either does not match.
             string strSql = "update ShoppingCart set UsedScore = " + usedScore + " where CartID = @CartID and RecordID = " + recordID + " and ProductID = " + pid;
             return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", GetShoppingCartId()));
         }

         public int GetCartUsedScore(int recordID)
         {
             // Totals the spent points in the cookie cart. A nonzero recordID leaves that line
             // out: with lines spending 30, 20 and 10, passing the 20 line's id gives 40.
             string strSql = "select sum(UsedScore) from ShoppingCart where CartID = @CartID";
             if (recordID != 0)
             {
                 strSql += " and RecordID <> " + recordID;
             }
             string tmp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", GetShoppingCartId())).ToString();
             return tmp != "" ? int.Parse(tmp) : 0;
         }

         public int GetCartPdtScore(int recordID, int pid)
         {
             // Returns the most points a line may spend, UseScore × Quantity, found by RecordID
             // and ProductID without a cart filter. A missing row gives 0.
             string strSql = "select Product.UseScore * ShoppingCart.Quantity from ShoppingCart,Product where ShoppingCart.ProductID = Product.ProductID and RecordID = " + recordID + " and ShoppingCart.ProductID = " + pid;
             object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
             return result != null ? (int)result : 0;
         }


         #region 取得购物车内的商品/赠品件数
         /// <summary>
         /// 得到购物车内的商品/赠品件数
         /// </summary>
         /// <param name="ptype">1 商品 2 赠品</param>
         /// <returns></returns>
         public int GetQtyByPtype(int ptype)
         {
             // Sums units, not lines, of one type in the cookie cart, and returns 0 when the cart
             // has none of that type.
             string strSql = "SELECT SUM(Quantity) FROM ShoppingCart WHERE CartID = @CartID AND Ptype = " + ptype;
             string tmp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", GetShoppingCartId())).ToString();
             return tmp != "" ? int.Parse(tmp) : 0;

         }
         #endregion 
         #endregion
         /// <summary>
         /// Holds no state of its own; every method reads the database, the request cookie or
         /// CurrentUser at call time.
         /// </summary>
         public ShoppingCartDB()
         {
         }
    }
}
