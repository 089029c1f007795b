/*
 * Reads and changes the gift, product-line and score rows that belong to orders, and creates new
 * orders through stored procedures. Most methods build SQL text and run it through MeltaRoDB
 * helpers, and any comma-separated ID list from the caller first passes through SafeIdList, which
 * keeps only the entries that parse as integers. GetComOrderPresents groups gift rows by product
 * and gift. ComOrderPresent uses those groups to collapse duplicates: it deletes each repeated
 * group and re-inserts a single row through AddOrderPresent. AddOrder and AddSecKillOrder share
 * one parameter layout and hand the procedure's results back through ref arguments.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;
namespace MeltaRo.Utility
{
    public partial class OrderDB
    {
        /// <summary>
        /// 获得提交的多个订单的赠品的所有信息
        /// </summary>
        public DataTable GetComOrderPresents(int memberID,string orderIDs,string productID)
        {
            // Groups gift rows by product, gift, name and type. Sum counts the rows in a group,
            // and PresentNum is their integer average, so three rows of 2, 2 and 3 give Sum 3 and
            // PresentNum 7/3 = 2.
            string sql = "select ProductID,GiftID,PresentName,sum(PresentNum)/count(GiftID) as PresentNum,Ptype,count(GiftID) as Sum  from OrderPresent ";
               // A productID of "0" drops the product filter. SQL binds AND tighter than OR, so
               // the subquery keeps orders with Status 0, or with Status 2 and PayType 5 or 6.
               // Those orders must also belong to memberID and be named in orderIDs.
               sql += " where " +(productID!="0"? "ProductID = " + SafeIdList(productID) + " and " : "")+" OrderID In (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in (" + SafeIdList(orderIDs) + ")) ";
               sql += "group by ProductID,GiftID,PresentName,Ptype";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }
        /// <summary>
        /// 合并多个订单赠品
        /// </summary>
        private void ComOrderPresent(int orderID, int memberID)
        {
            // Passes "0" as the product so that gifts of every product in this one order are
            // grouped. If the order fails the status filter of GetComOrderPresents, the table is
            // empty and nothing changes.
            DataTable dt = GetComOrderPresents(memberID, orderID.ToString(), "0");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Only groups made of more than one row are touched; a group with a single row
                // stays as it is.
                if (int.Parse(dt.Rows[i]["Sum"].ToString())>1)
                {
                    // Deletes every row of the group by matching all four grouping columns. Quotes
                    // in the name are doubled so the text literal stays intact.
                    string sql = "delete from OrderPresent where OrderID = " + orderID + " and ProductID = " + dt.Rows[i]["ProductID"].ToString() + " and GiftID = " + dt.Rows[i]["GiftID"].ToString() + " and PresentName = '" + dt.Rows[i]["PresentName"].ToString().Replace("'", "''") + "' and Ptype = " + dt.Rows[i]["Ptype"].ToString();
                     MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
                     // Re-inserts one row carrying the group's averaged PresentNum, so three rows
                     // of quantity 2 become one row of quantity 2. The delete must run first, or
                     // the new row would match the delete and be removed along with the old ones.
                     AddOrderPresent(orderID, int.Parse(dt.Rows[i]["ProductID"].ToString()), int.Parse(dt.Rows[i]["GiftID"].ToString()), dt.Rows[i]["PresentName"].ToString(), int.Parse(dt.Rows[i]["PresentNum"].ToString()), int.Parse(dt.Rows[i]["Ptype"].ToString()));
                }
            }
        }
        /// <summary>
        /// 添加赠品
        /// </summary>
        private int AddOrderPresent(int orderID, int productID, int giftID, string presentName, int presentNum, int ptype)
        {
            // The next ID is the current maximum plus one. On an empty table Max gives NULL, whose
            // text is empty, so the ID falls back to 1 below.
            string nextIDText = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderPresentID) + 1 FROM OrderPresent", null).ToString();
            int id = int.Parse(nextIDText == "" ? "1" : nextIDText);
            // Quotes in presentName are doubled before the value goes into the text literal; the
            // numeric values are written in as plain numbers.
            string sql = "insert into OrderPresent (OrderPresentID,OrderID,ProductID,GiftID,PresentName,PresentNum,Ptype) values (" + id + "," + orderID + "," + productID + "," + giftID + ",'" + presentName.Replace("'", "''") + "'," + presentNum + "," + ptype + ")";
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 获得订单赠品
        /// </summary>
        /// <param name="orderIDs">订单ID</param>
        /// <param name="productID">商品ID</param>
        public DataTable GetOrderPresents(string orderIDs, int productID)
        {
            // Returns the gift rows of all listed orders for one product, sorted by Ptype so that
            // rows of the same type sit together.
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, "select * from OrderPresent where OrderID in (" + SafeIdList(orderIDs) + ") and ProductID = " + productID + " order by Ptype");
        }

        /// <summary>
        /// 删除 order的赠品信息	
        /// </summary>
        /// <param name="orderID">orderID</param>
       public int DeleteOrderPresents(int orderID) 
       {
            // Removes every gift row of the order regardless of product; the overload below
            // narrows the delete to a list of products.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "delete from OrderPresent where OrderID = " + orderID);
        }
        /// <summary>
        /// Deletes only the gift rows whose ProductID is in productIDs. SafeIdList drops any entry
        /// that is not an integer before the list reaches the IN clause.
        /// </summary>
        public int DeleteOrderPresents(int orderID, string productIDs)
        {
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "delete from OrderPresent where OrderID = " + orderID + " and ProductID IN (" + SafeIdList(productIDs) + ")");
        }
        /// <summary>
        /// 判断订单商品是否已存在
        /// </summary>
        public bool IsOrderProductExists(string orderID, string deletedGids)
        {
            // With an empty deletedGids the count covers all product lines of the order. Otherwise
            // the listed goods are left out, so the result says whether any other line remains.
            // For example, lines for goods 5 and 8 with deletedGids "5" still give true.
            string sql = "select count(*) from OrderProduct where OrderID=" + SafeIdList(orderID) + (deletedGids != "" ? " and GoodsID not in (" + SafeIdList(deletedGids) + ")" : "");
            // count(*) comes back as an int, which is what the direct cast relies on.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql) > 0;
        }
        /// <summary>
        /// Removes the order's product lines for the listed goods IDs and keeps every other line of
        /// the order.
        /// </summary>
        public int DeleteOrderProduct(int orderID, string goodsIDs)
        {
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "delete from OrderProduct where OrderID = " + orderID + " and GoodsID IN (" + SafeIdList(goodsIDs) + ")");
        }
        /// <summary>
        /// 修改订单项
        /// </summary>
        public int UpdateOrderProduct(int orderID, string productID, int quantity, decimal unitPrice, decimal subPrice, int goodsID)
        {
            // The row is matched on order, product and goods ID together, so a product that has
            // several goods IDs is updated one line at a time.
            string sql = "UPDATE OrderProduct SET Quantity = " + quantity + ",UnitPrice = " + unitPrice + ",SubPrice = " + subPrice + " WHERE OrderID = " + orderID + " and ProductID = " + SafeIdList(productID)+" and GoodsID = "+goodsID;
            int resutl = 0;
            try
            {
                resutl = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                // Any exception during the update is caught here and reported as -1 instead of
                // reaching the caller.
                resutl = -1;
            }
            return resutl;
        }
        /// <summary>
        /// 修改订单赠送积分
        /// </summary>
        public int UpdateOrderScore(int orderID, int addScore)
        {
            // Adds addScore to the Score already stored rather than overwriting it, so a negative
            // value lowers the score.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Orders set Score = Score + " + addScore + " where OrderID = " + orderID);
        }

        /// <summary>
        /// 获得订单项赠送积分
        /// </summary>
        public int GetGiftScore(int orderID)
        {
            // Sums GiftScore times Quantity over gift lines (Ptype 2) that have GiftGetType 1. A
            // line worth 10 points with quantity 3 adds 30.
            string giftScoreText = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select sum(GiftScore*Quantity) from OrderProduct where OrderID = " + orderID + " and Ptype = 2 and GiftGetType = 1").ToString();
            // When no line matches, the SUM is NULL, its text is empty, and the method returns 0.
            return giftScoreText != "" ? int.Parse(giftScoreText) : 0;
        }
        /// <summary>
        /// 获得合并订单的时候赠品积分
        /// </summary>
        public int GetComGiftScore(int memberID, string orderIDs)
        {
            string sql = "select sum(GiftScore) From OrderProduct ";
            // Uses the same order filter as GetComOrderPresents. It adds up GiftScore once per
            // gift line, without multiplying by Quantity and without a GiftGetType condition.
            sql += "Where OrderID In (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in (" + SafeIdList(orderIDs) + ")) and OrderProduct.Ptype = 2";
            string giftScoreText = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
            // An empty result, meaning no matching gift line, gives 0.
            return giftScoreText != "" ? int.Parse(giftScoreText) : 0;
        }
        /// <summary>
        /// 根据订单ID获取订单商品、赠品、配件的数量
        /// </summary>
        /// <param name="orderID">订单ID</param>
        /// <param name="ptype">商品类型(商品为-1，赠品为2，配件为3)</param>
        public int GetItemsNum(int orderID, int ptype,int gettype)
        {
            string sql, quantityText;
            // All three conditions apply together, so only lines with the given Ptype and the
            // given GiftGetType are counted.
            sql = "select sum(Quantity) from OrderProduct where OrderID = " + orderID + " and Ptype = " + ptype + " and GiftGetType = "+gettype;
            quantityText = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
            // A NULL sum from no matching lines reads as empty text and gives 0.
            return quantityText != "" ? int.Parse(quantityText) : 0;
        }

        /// <summary>
        /// 添加订单
        /// </summary>
        public static void AddOrder(int memberID, string memberName, string shipTime, string receiverName, string receiverMobile, string receiverPhone,
            string receiverEmail, string receiverAddress, string receiverPostalcode, int topAreaID, int subAreaID, int thirdAreaID,
            int isSaveAddr, int shipAddrID, string remark, int payType, int shippingType, int useAdvPay, int needInvoice, int invoiceType,
            string invoiceHead, byte isDetails, string invoiceContent, decimal taxRate, int orderType, int addMethod, int ztdID, string ztdNo, int opAdminID, string code, string addIP,int sid,int bankID,int period,
            ref int errorFlag, ref string errorMsg, ref int orderID, ref string orderNo, ref decimal usedScore, ref decimal scoreMoney, ref decimal advancePayment,
            ref decimal pdtPrice, ref decimal totalPrice)
        {
            string CartID = ShoppingCartDB.GetCartId();
            // The nine output parameters come first, at indexes 0 to 8, because the results are
            // read back by index after the call. Inserting a parameter ahead of them would shift
            // every read below. The cart ID from ShoppingCartDB is passed in as @cartID.
            SqlParameter[] parms = {
					MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
					MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
					MeltaRoDB.AddOutParam("@orderID",SqlDbType.Int,4),
					MeltaRoDB.AddOutParam("@orderNo",SqlDbType.VarChar,30),
					MeltaRoDB.AddOutParam("@usedScore",SqlDbType.Decimal,18),
					MeltaRoDB.AddOutParam("@scoreSubMoney",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddOutParam("@usedAdvPayment",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddOutParam("@pmtPdtPrice",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddOutParam("@totalPrice",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddInParam("@cartID",SqlDbType.NVarChar,36,CartID),
                    MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
                    MeltaRoDB.AddInParam("@membername",SqlDbType.NVarChar,100,memberName),
                    MeltaRoDB.AddInParam("@rName",SqlDbType.NVarChar,20,receiverName),
                    MeltaRoDB.AddInParam("@rEmail",SqlDbType.NVarChar,20,receiverEmail),
                    MeltaRoDB.AddInParam("@rMobile",SqlDbType.NVarChar,20,receiverMobile),
                    MeltaRoDB.AddInParam("@rPhone",SqlDbType.NVarChar,20,receiverPhone),
                    MeltaRoDB.AddInParam("@rPostalcode",SqlDbType.NVarChar,20,receiverPostalcode),
                    MeltaRoDB.AddInParam("@rAddress",SqlDbType.NVarChar,100,receiverAddress),
                    MeltaRoDB.AddInParam("@topAreaID",SqlDbType.Int,4,topAreaID),
                    MeltaRoDB.AddInParam("@subAreaID",SqlDbType.Int,4,subAreaID),
                    MeltaRoDB.AddInParam("@thirdAreaID",SqlDbType.Int,4,thirdAreaID),
                    MeltaRoDB.AddInParam("@isSaveAddress",SqlDbType.Int,4,isSaveAddr),
                    MeltaRoDB.AddInParam("@shipAddressID",SqlDbType.Int,4,shipAddrID),
                    MeltaRoDB.AddInParam("@payType",SqlDbType.Int,4,payType),
                    MeltaRoDB.AddInParam("@shippingID",SqlDbType.Int,4,shippingType),
                    MeltaRoDB.AddInParam("@shippingTime",SqlDbType.VarChar,50,shipTime),
                    MeltaRoDB.AddInParam("@code",SqlDbType.NVarChar,20,code),
                    MeltaRoDB.AddInParam("@useadvpay",SqlDbType.Int,4,useAdvPay),
                    MeltaRoDB.AddInParam("@needInvoice",SqlDbType.Int,4,needInvoice),
                    MeltaRoDB.AddInParam("@invoiceType",SqlDbType.Int,4,invoiceType),
                    MeltaRoDB.AddInParam("@invoiceHead",SqlDbType.NVarChar,50,invoiceHead),
                    MeltaRoDB.AddInParam("@isDetails",SqlDbType.TinyInt,4,isDetails),
                    MeltaRoDB.AddInParam("@invoiceContent",SqlDbType.NVarChar,300,invoiceContent),			
					MeltaRoDB.AddInParam("@taxRate",SqlDbType.Decimal,18,2,taxRate),
                    MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,300,remark),
                    MeltaRoDB.AddInParam("@orderType",SqlDbType.Int,4,orderType),
                    MeltaRoDB.AddInParam("@addMethod",SqlDbType.Int,4,addMethod),
                    MeltaRoDB.AddInParam("@ztdID",SqlDbType.Int,4,ztdID),
                    MeltaRoDB.AddInParam("@ztdNo",SqlDbType.VarChar,20,ztdNo),
					MeltaRoDB.AddInParam("@ztdAdminID",SqlDbType.Int,4,opAdminID),
					MeltaRoDB.AddInParam("@addIP",SqlDbType.VarChar,50,addIP),
                    MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,sid),
                    MeltaRoDB.AddInParam("@bankid",SqlDbType.Int,4,bankID),
                    MeltaRoDB.AddInParam("@period",SqlDbType.Int,4,period)};

            // This overload of ExecuteNonQuery takes no connection string, unlike the queries
            // above, and its return value is not used.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Make", parms);

            // Copies each output back into the ref arguments, passing 0 or an empty string as the
            // default to Utils.Parse. errorFlag and errorMsg carry the procedure's own status,
            // since nothing else from the call is checked here.
            errorFlag = Utils.Parse<int>(parms[0].Value, 0);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
            orderID = Utils.Parse<int>(parms[2].Value, 0);
            orderNo = Utils.Parse<string>(parms[3].Value, "");
            usedScore = Utils.Parse<decimal>(parms[4].Value, 0);
            scoreMoney = Utils.Parse<decimal>(parms[5].Value, 0);
            advancePayment = Utils.Parse<decimal>(parms[6].Value, 0);
            pdtPrice = Utils.Parse<decimal>(parms[7].Value, 0);
            totalPrice = Utils.Parse<decimal>(parms[8].Value, 0);
        }

        public static void AddSecKillOrder(int memberID, string memberName, string shipTime, string receiverName, string receiverMobile, string receiverPhone,
            string receiverEmail, string receiverAddress, string receiverPostalcode, int topAreaID, int subAreaID, int thirdAreaID,
            int isSaveAddr, int shipAddrID, string remark, int payType, int shippingType, int useAdvPay, int needInvoice, int invoiceType,
            string invoiceHead, byte isDetails, string invoiceContent, decimal taxRate, int orderType, int addMethod, int ztdID, string ztdNo, int opAdminID, string code, string addIP, int sid,
            ref int errorFlag, ref string errorMsg, ref int orderID, ref string orderNo, ref decimal usedScore, ref decimal scoreMoney, ref decimal advancePayment,
            ref decimal pdtPrice, ref decimal totalPrice)
        {
            string CartID = ShoppingCartDB.GetCartId();
            SqlParameter[] parms = {
					MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
					MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
					MeltaRoDB.AddOutParam("@orderID",SqlDbType.Int,4),
					MeltaRoDB.AddOutParam("@orderNo",SqlDbType.VarChar,30),
					MeltaRoDB.AddOutParam("@usedScore",SqlDbType.Decimal,18),
					MeltaRoDB.AddOutParam("@scoreSubMoney",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddOutParam("@usedAdvPayment",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddOutParam("@pmtPdtPrice",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddOutParam("@totalPrice",SqlDbType.Decimal,18,2),
					MeltaRoDB.AddInParam("@cartID",SqlDbType.NVarChar,36,CartID),
                    MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
                    MeltaRoDB.AddInParam("@membername",SqlDbType.NVarChar,100,memberName),
                    MeltaRoDB.AddInParam("@rName",SqlDbType.NVarChar,20,receiverName),
                    MeltaRoDB.AddInParam("@rEmail",SqlDbType.NVarChar,20,receiverEmail),
                    MeltaRoDB.AddInParam("@rMobile",SqlDbType.NVarChar,20,receiverMobile),
                    MeltaRoDB.AddInParam("@rPhone",SqlDbType.NVarChar,20,receiverPhone),
                    MeltaRoDB.AddInParam("@rPostalcode",SqlDbType.NVarChar,20,receiverPostalcode),
                    MeltaRoDB.AddInParam("@rAddress",SqlDbType.NVarChar,100,receiverAddress),
                    MeltaRoDB.AddInParam("@topAreaID",SqlDbType.Int,4,topAreaID),
                    MeltaRoDB.AddInParam("@subAreaID",SqlDbType.Int,4,subAreaID),
                    MeltaRoDB.AddInParam("@thirdAreaID",SqlDbType.Int,4,thirdAreaID),
                    MeltaRoDB.AddInParam("@isSaveAddress",SqlDbType.Int,4,isSaveAddr),
                    MeltaRoDB.AddInParam("@shipAddressID",SqlDbType.Int,4,shipAddrID),
                    MeltaRoDB.AddInParam("@payType",SqlDbType.Int,4,payType),
                    MeltaRoDB.AddInParam("@shippingID",SqlDbType.Int,4,shippingType),
                    MeltaRoDB.AddInParam("@shippingTime",SqlDbType.VarChar,50,shipTime),
                    MeltaRoDB.AddInParam("@code",SqlDbType.NVarChar,20,code),
                    MeltaRoDB.AddInParam("@useadvpay",SqlDbType.Int,4,useAdvPay),
                    MeltaRoDB.AddInParam("@needInvoice",SqlDbType.Int,4,needInvoice),
                    MeltaRoDB.AddInParam("@invoiceType",SqlDbType.Int,4,invoiceType),
                    MeltaRoDB.AddInParam("@invoiceHead",SqlDbType.NVarChar,50,invoiceHead),
                    MeltaRoDB.AddInParam("@isDetails",SqlDbType.TinyInt,4,isDetails),
                    MeltaRoDB.AddInParam("@invoiceContent",SqlDbType.NVarChar,300,invoiceContent),			
					MeltaRoDB.AddInParam("@taxRate",SqlDbType.Decimal,18,2,taxRate),
                    MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,300,remark),
                    MeltaRoDB.AddInParam("@orderType",SqlDbType.Int,4,orderType),
                    MeltaRoDB.AddInParam("@addMethod",SqlDbType.Int,4,addMethod),
                    MeltaRoDB.AddInParam("@ztdID",SqlDbType.Int,4,ztdID),
                    MeltaRoDB.AddInParam("@ztdNo",SqlDbType.VarChar,20,ztdNo),
					MeltaRoDB.AddInParam("@ztdAdminID",SqlDbType.Int,4,opAdminID),
					MeltaRoDB.AddInParam("@addIP",SqlDbType.VarChar,50,addIP),
                    MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,sid)};
                    

            // Runs the separate procedure with the parameters above; its results arrive only
            // through the output parameters read below.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderSecKill_Make", parms);

            errorFlag = Utils.Parse<int>(parms[0].Value, 0);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
            orderID = Utils.Parse<int>(parms[2].Value, 0);
            orderNo = Utils.Parse<string>(parms[3].Value, "");
            usedScore = Utils.Parse<decimal>(parms[4].Value, 0);
            scoreMoney = Utils.Parse<decimal>(parms[5].Value, 0);
            advancePayment = Utils.Parse<decimal>(parms[6].Value, 0);
            pdtPrice = Utils.Parse<decimal>(parms[7].Value, 0);
            totalPrice = Utils.Parse<decimal>(parms[8].Value, 0);
        }

        /// <summary>
        /// 只保留逗号分隔列表中的整数ID
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(ids)) return ids;
            List<string> list = new List<string>();
            foreach (string id in ids.Split(','))
            {
                int value;
                // Each entry is trimmed and kept only if it parses as an int, then written back in
                // its canonical form, so " 7, 08,x,3" becomes "7,8,3".
                if (int.TryParse(id.Trim(), out value)) list.Add(value.ToString());
            }
            // If no entry parses, the result is an empty string.
            return string.Join(",", list.ToArray());
        }
    }
}
