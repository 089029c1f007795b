/*
 * Creates, updates, deletes and looks up orders and their line items as SQL text sent through
 * MeltaRoDB, with single quotes in string values doubled. AddOrder holds a static lock while it
 * takes the next OrderID as Max+1 and builds the order number from a configured rule through
 * GetOrderNo. A payment interface may then replace that number before the Orders row is inserted.
 * Line items are then copied into OrderProduct through AddOrderProduct from the cart, the
 * wholesale product or the new product. Read methods return either an open SqlDataReader or the
 * first table of a DataSet, and total methods return text with "0" as the fallback.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility {
	public partial class OrderDB {
		/// <summary>
		/// Shared by all instances because it is static, so that within this process only one
		/// AddOrder at a time runs the sequence of reading Max(OrderID)+1, inserting the order and
		/// adding its products.
		/// </summary>
		private static readonly object addOrderLock = new object();
		/// <summary>
		/// 添加一条订单记录
		/// </summary>
		public int AddOrder(int memberID, string cartID, DateTime orderTime, string shipTime, string buyerName, string buyerPhone, string buyerEmail, string buyerAddress, string buyerPostalcode, string receiverName, string receiverPhone, string receiverEmail, string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice, decimal productPrice, decimal customItemPrice, string discount, decimal shipPrice, decimal advancePayment, int paymentType, int shippingType, int score, decimal weight, int quantity, bool needInvoice, decimal taxPrice, decimal cltCharge, int payType, int status, string manageHistory, string lastModify, int ordersType, string areaCode, string code, int isAgentF, string isAgentFContent, int isShippingFree, int type, string favourable, string usedpromotion, string ztdNo, bool isToErp, int orderType, bool isToMessage, int addMethod, int groupID, string addressID, int usedScore, decimal scoreAmount)
        {
            lock (addOrderLock)
            {
            // On an empty table MAX yields NULL, which ExecuteScalar returns as DBNull and whose
            // ToString is "", so the next line maps that case to 1. For example, a largest OrderID
            // of 41 gives 42.
            string strScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, @"SELECT Max(OrderID) + 1 FROM Orders").ToString();
            int orderID = int.Parse((strScalar == "") ? "1" : strScalar.ToString());
            ConfigDB configDB = new ConfigDB();
            // Rule 1 from the config is a '|' separated text of template, time format and number
            // length, as GetOrderNo splits it.
            string strNumberRule = configDB.GetOrderNumberRule(1);
            // The area code is used only to build the number and is not written to a column of its
            // own.
            string orderNo = this.GetOrderNo(strNumberRule, orderID.ToString(), System.DateTime.Now, areaCode);
            PaymentDB pay = new PaymentDB();
            PaymentDetails pdt = pay.GetPaymentDetails(paymentType);
            // The payment interface of the chosen payment type can replace the configured number.
            // Each check below is a separate if, so a later match overwrites any earlier one.
            if (pdt.InterfaceID == (int)Payment.Alipay)
            {
                // Date is a member of this class and is used as it stands. The ID is padded to at
                // least four digits, so OrderID 42 gives Date followed by "0042".
                orderNo = Date + orderID.ToString().PadLeft(4, '0');
            }
            if (pdt.InterfaceID == (int)Payment.Quickpay)
            {
                // The number is today's date in yyMMdd form followed by six values from
                // ran.Next(9), each appended as text.
                Random ran = new Random();
                orderNo = System.DateTime.Now.ToString("yyMMdd");
                for (int i = 0; i < 6; i++)
                {
                    orderNo += ran.Next(9).ToString();
                }
            }
            if (pdt.InterfaceID == (int)Payment.Chinapay)
            {
                // Next(100000, 999999) gives a six-digit number. It is prefixed with the first '|'
                // segment of the payment's UserID.
                Random ran = new Random();
                string orderNum = ran.Next(100000, 999999).ToString();
                orderNo = pdt.UserID.Split('|')[0].ToString() + orderNum;
            }
            // ordersType, cartID, groupID and usedpromotion are not stored here; they only decide
            // where the line items come from. Only lastModify and addressID are checked for null,
            // and a null one is written as an empty quoted string, so every other string argument
            // must be non-null. OrderTime uses the "s" format, for example 2000-01-02T03:04:05 in
            // shape.
            string sql = @"INSERT INTO Orders (OrderID,MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,TaxPrice,CltCharge,PayType,Status,ManageHistory,LastModify,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,Type,Favourable,ZtdNo,IsToErp,OrderType,IsToMessage,AddMethod,AddressID,UsedScore,ScoreAmount) VALUES (" + orderID + "," + memberID + ",'" + orderTime.ToString("s") + "','" + shipTime.Replace("'", "''") + "','" + buyerName.Replace("'", "''") + "','" + buyerPhone.Replace("'", "''") + "','" + buyerEmail.Replace("'", "''") + "','" + buyerAddress.Replace("'", "''") + "','" + buyerPostalcode.Replace("'", "''") + "','" + receiverName.Replace("'", "''") + "','" + receiverPhone.Replace("'", "''") + "','" + receiverEmail.Replace("'", "''") + "','" + receiverAddress.Replace("'", "''") + "','" + receiverPostalcode.Replace("'", "''") + "','" + remark.Replace("'", "''") + "'," + totalPrice + "," + productPrice + "," + customItemPrice + ",'" + discount.Replace("'", "''") + "'," + shipPrice + "," + advancePayment + "," + paymentType + "," + shippingType + "," + score + "," + weight + "," + quantity + "," + (needInvoice ? 1 : 0) + "," + taxPrice + "," + cltCharge + "," + payType + "," + status + ",'" + manageHistory.Replace("'", "''") + "','" + (lastModify == null ? null : lastModify.Replace("'", "''")) + "','" + orderNo.Replace("'", "''") + "','" + code.Replace("'", "''") + "'," + isAgentF + ",'" + isAgentFContent.Replace("'", "''") + "'," + isShippingFree + "," + type + ",'" + favourable.Replace("'", "''") + "','" + ztdNo.Replace("'", "''") + "'," + (isToErp ? 1 : 0) + "," + orderType + "," + (isToMessage ? 1 : 0) + "," + addMethod + ",'" + (addressID == null ? null : addressID.Replace("'", "''")) + "'," + usedScore + "," + scoreAmount + ")";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            BuyLimitDB buyLimitDB = new BuyLimitDB();
            // Product orders come from either the shop cart or a single wholesale product. Any
            // other type is treated as a new-product pre-order, with cartID holding that product's
            // ID.
            if (type == (int)OrderType.Product)
            {
                if (ordersType == (int)CartType.Shop)
                {
                    ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
                    SqlDataReader sqlDataReader = null;
                    // Only the Directly and Group add methods assign a reader here, and the loop
                    // below needs one of them. With Group, only the items of the given groupID in
                    // the cart are read.
                    if (addMethod == (int)AddMethodType.Directly)
                    {
                        sqlDataReader = shoppingCartDB.GetItems(cartID);
                    }
                    else if (addMethod == (int)AddMethodType.Group)
                    {
                        sqlDataReader = shoppingCartDB.GetItems(cartID, groupID);
                    }
                    PresentDB preDB = new PresentDB();
                    // Each cart row becomes one OrderProduct row. Column 0 is the product ID, and
                    // the subtotal is DisMemberPrice times Quantity, so 12.50 × 3 gives 37.50. The
                    // item price comes from GetRecordItemPrice on the Items text, and the row is
                    // typed Product with no gift score.
                    while (sqlDataReader.Read())
                    {
                        //添加订单商品表
                        this.AddOrderProduct(orderID, sqlDataReader.GetInt32(0), sqlDataReader["Items"].ToString(), int.Parse(sqlDataReader["Quantity"].ToString()), decimal.Parse(sqlDataReader["MemberPrice"].ToString()), decimal.Parse(sqlDataReader["DisMemberPrice"].ToString()) * int.Parse(sqlDataReader["Quantity"].ToString()), shoppingCartDB.GetRecordItemPrice(sqlDataReader["Items"].ToString()), "", sqlDataReader["IsDiscount"].ToString() == "1" ? true : false, sqlDataReader["ProductName"].ToString(), sqlDataReader["ProductSpecs"].ToString(), sqlDataReader["ProductNo"].ToString(), sqlDataReader["ThumbnailImg"].ToString(), int.Parse(sqlDataReader["CategoryID"].ToString()), int.Parse(sqlDataReader["BrandID"].ToString()), int.Parse(sqlDataReader["GoodsID"].ToString()), int.Parse(sqlDataReader["UsedScore"].ToString()), (int)ProductSetType.Product, 0, (int)GiftGetType.None);
                        // While the product is inside a buy-limit period, its limited quantity is
                        // reduced by one for this cart row.
                        if (buyLimitDB.IsInBuyLimitTime(sqlDataReader.GetInt32(0)))
                        {
                            buyLimitDB.ReduceBuyLimitQuantity(sqlDataReader.GetInt32(0), 1);
                        }
                        //添加订单赠品表
                        DataTable dtPrePdts = preDB.GetPrePdts(int.Parse(sqlDataReader["ProductID"].ToString()), false);
                        // The presents that GetPrePdts lists for the cart product are recorded
                        // against this order, with the cart's ProductID as the parent product.
                        for (int i = 0; i < dtPrePdts.Rows.Count; i++)
                        {
                            AddOrderPresent(orderID, int.Parse(sqlDataReader["ProductID"].ToString()), int.Parse(dtPrePdts.Rows[i]["ProductID"].ToString()), dtPrePdts.Rows[i]["ProductName"].ToString(), int.Parse(dtPrePdts.Rows[i]["PresentNum"].ToString()), int.Parse(dtPrePdts.Rows[i]["Ptype"].ToString()));
                        }
                        // Gifts tied to the product are recorded the same way, with GiftID taking
                        // the place of ProductID.
                        DataTable dtPreGift = preDB.GetPreGifts(int.Parse(sqlDataReader["ProductID"].ToString()));
                        for (int j = 0; j < dtPreGift.Rows.Count; j++)
                        {
                            AddOrderPresent(orderID, int.Parse(sqlDataReader["ProductID"].ToString()), int.Parse(dtPreGift.Rows[j]["GiftID"].ToString()), dtPreGift.Rows[j]["GiftName"].ToString(), int.Parse(dtPreGift.Rows[j]["PresentNum"].ToString()), int.Parse(dtPreGift.Rows[j]["Ptype"].ToString()));
                        }

                    }
                    // Closes the product reader before the gift reader is opened and before the
                    // cart is cleared, since both read the same cart.
                    sqlDataReader.Close();
                    // Totals the quantities of gifts redeemed in the cart. It decides below
                    // whether any score has to be deducted.
                    int totalQua = 0; //礼品总数
                    //添加订单礼品表
                    SqlDataReader sqlDataReader_Gift = shoppingCartDB.GetGiftItems(cartID);
                    // Each redeemed gift becomes an OrderProduct row with zero prices, typed Gift
                    // and GiftGetType.From, and with its Integral stored as the gift score.
                    while (sqlDataReader_Gift.Read())
                    {
                        totalQua += int.Parse(sqlDataReader_Gift["Quantity"].ToString()); //累加礼品数量
                        // 添加兑换礼品订单表
                        this.AddOrderProduct(orderID, int.Parse(sqlDataReader_Gift["GiftID"].ToString()), "", int.Parse(sqlDataReader_Gift["Quantity"].ToString()), 0, 0, 0, "", false, sqlDataReader_Gift["GiftName"].ToString(), "", "", sqlDataReader_Gift["ThumbnailImg"].ToString(), 0, 0, 0, 0, (int)ProductSetType.Gift, int.Parse(sqlDataReader_Gift["Integral"].ToString()), (int)GiftGetType.From);
                    }
                    // The cart is cleared only after both readers have been consumed, because the
                    // readers take their rows from it.
                    sqlDataReader_Gift.Close();
                    //清空购物车
                    shoppingCartDB.ClearCart(cartID);
                    // 积分处理
                    if (totalQua > 0)
                    {
                        // The score to deduct is computed from the rows just written for this
                        // order, so it must run after the gift inserts above.
                        int giftScore = this.GetGiftScore(orderID);//返回订单总积分

                        MemberDB memberDB = new MemberDB();
                        // Passing the negated score takes it off the member's balance. For a
                        // giftScore of 300, -300 is applied.
                        memberDB.UpdateMemberScore(memberID, -giftScore);
                        //生成积分记录
                        ScoreLogDB scoreLogDB = new ScoreLogDB();
                        // The log stores the positive amount, and its text names the order number
                        // that was just generated.
                        scoreLogDB.AddScoreLog(memberID, giftScore, "兑换礼品生成订单[" + orderNo + "],扣除积分", MemberDB.GetMemberNameByMemberID(memberID), false, System.DateTime.Now);
                    }
                }
                else if (ordersType == (int)CartType.Wholesale)
                {
                    // For wholesale orders the cart ID field carries the product ID as text, and
                    // int.Parse throws if it is not numeric.
                    int proID = int.Parse(cartID);
                    ProductDB proDB = new ProductDB();
                    // A single OrderProduct row with quantity 1 is added, priced at productPrice
                    // for both unit and subtotal. It is marked discounted unless the discount text
                    // is exactly "100".
                    ProductDetails proInfo = proDB.GetProductDetails(proID);
                    //添加订单商品表
                    this.AddOrderProduct(orderID, proID, "", 1, productPrice, productPrice, 0, "", discount == "100" ? false : true, proInfo.ProductName, "", proInfo.ProductNo, proInfo.ThumbnailImg, proInfo.CategoryID, proInfo.BrandID, 0, 0, (int)ProductSetType.Product, 0, (int)GiftGetType.None);

                }
            }
            else
            {
                //新品预购
                int newproID = int.Parse(cartID);
                // The product named in cartID is looked up, but the row uses newInfo.ProductID.
                NewProductDB newDB = new NewProductDB();
                // The unit price is productPrice / quantity, so 300 over 3 gives 100. A quantity
                // of 0 makes the decimal division throw DivideByZeroException.
                NewProductDetails newInfo = newDB.GetNewProductDetails(newproID);
                //订单商品表
                this.AddOrderProduct(orderID, newInfo.ProductID, "", quantity, productPrice / quantity, productPrice, 0.00M, "", false, newInfo.ProductName, "", newInfo.ProductNo, "", 0, 0, 0, 0, (int)ProductSetType.Product, 0, (int)GiftGetType.None);
            }
            // Returns the numeric OrderID, not the order number; GetOrderNo(int) reads the number
            // back.
            return orderID;
            }
        }

        /// <summary>
        /// 获得订单编号
        /// </summary>
        public string GetOrderNo(int orderID)
        {
            // Reads back the order number that AddOrder stored for the given ID.
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT OrderNo FROM Orders WHERE OrderID = " + orderID).ToString();
        }

        public int GetOrderID(string orderNo)
        {
            // Looks up the ID by the exact order number. The scalar's text is parsed as an int.
            return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT OrderID FROM Orders WHERE OrderNo = " + "'" + (orderNo == null ? null : orderNo.Replace("'", "''")) + "'").ToString());
        }

        /// <summary>
        /// 根据订单编号和会员ID获得订单ID
        /// </summary>
        public int GetOrderID(string orderNo, int memberID)
        {
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT OrderID FROM Orders WHERE OrderNo = " + "'" + (orderNo == null ? null : orderNo.Replace("'", "''")) + "' AND MemberID = " + memberID);
            // Returns 0 when the number does not exist for that member. A match is unboxed
            // directly, so the column must hold an int.
            return obj != null ? (int)obj : 0;
        }

        /// <summary>
        /// 获得订单编号
        /// </summary>
        public string GetOrderNo(string numberRule, string orderID, DateTime orderTime, string areaCode)
        {
            // rule[0] is the template, rule[1] the time format and rule[2] the number length. With
            // fewer parts, the lookups below throw and are caught.
            string[] rule = numberRule.Split('|');
            // The default length is the ID's own length and the default format is yyMMdd. Because
            // length is parsed first, a bad or missing length also leaves the format at its
            // default, even when rule[1] is valid.
            int length = orderID.Length;
            string format = "yyMMdd";
            string time = orderTime.ToString("yyyy-MM-dd");
            string number = "";
            try
            {
                length = int.Parse(rule[2].Trim());
                format = rule[1].Trim();
            }
            catch { }
            // The ID is fitted to the length. With a length of 6, ID "42" becomes "000042", and
            // "1234567" loses its leading characters to become "234567".
            if (orderID.Length > length)
            {
                number = orderID.Remove(0, orderID.Length - length);
            }
            else
            {
                for (int i = 0; i < length - orderID.Length; i++)
                {
                    number += "0";
                }
                number += orderID;
            }
            try
            {
                // If the configured format makes ToString throw, the catch leaves time as the
                // yyyy-MM-dd text set above.
                time = orderTime.ToString(format);
            }
            catch { }
            // Only the all-capitalised and all-lowercase placeholders are replaced. With template
            // "{Area}{Time}{Number}", area "SH" and number "000042", the result is "SH", then the
            // time text, then "000042".
            return rule[0].Replace("{Area}", areaCode).Replace("{Time}", time).Replace("{Number}", number).Replace("{area}", areaCode).Replace("{time}", time).Replace("{number}", number);
        }

		/// <summary>
		/// 添加一条订单商品记录
		/// </summary>
		public int AddOrderProduct(int orderID, int productID, string items, int quantity, decimal unitPrice, decimal subPrice, decimal itemsPrice, string remark, bool isDiscount, string productName, string productSpecs, string productNo, string thumbnailImg, int categoryID, int brandID, int goodsID, int usedScore, int ptype, int giftScore, int giftGetType)
		{
            // The row ID is taken as Max+1 in the same way as OrderID, with an empty table giving
            // 1. When this is called from AddOrder, addOrderLock is already held.
            string strScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, @"SELECT Max(OrderProductID) + 1 FROM OrderProduct").ToString();
            int orderProductID = int.Parse((strScalar == "") ? "1" : strScalar.ToString());
            // Every string argument must be non-null, because each is quoted and has Replace
            // called on it.
            string sql = @"INSERT INTO OrderProduct (OrderProductID,OrderID,ProductID,Items,Quantity,UnitPrice,SubPrice,ItemsPrice,Remark,IsDiscount,ProductName,ProductSpecs,ProductNo,ThumbnailImg,CategoryID,BrandID,GoodsID,UsedScore,Ptype,GiftScore,GiftGetType) VALUES (" + orderProductID + "," + orderID + "," + productID + ",'" + items.Replace("'", "''") + "'," + quantity + "," + unitPrice + "," + subPrice + "," + itemsPrice + ",'" + remark.Replace("'", "''") + "'," + (isDiscount ? 1 : 0) + ",'" + productName.Replace("'", "''") + "','" + productSpecs.Replace("'", "''") + "','" + productNo.Replace("'", "''") + "','" + thumbnailImg.Replace("'", "''") + "'," + categoryID + "," + brandID + "," + goodsID + "," + usedScore + "," + ptype + "," + giftScore + "," + giftGetType + ")";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            // Returns the new OrderProductID, which AddOrderProductItem takes as its parent key.
            return orderProductID;
		}

		/// <summary>
		/// 添加一条订单货品记录
		/// </summary>
        public int AddOrderProductItem(int orderProductID, int quantity, int fieldItemID, string fieldItemName, decimal itemPrice, DateTime addTime)
		{
            // Uses the same Max+1 numbering as OrderProduct, but for OrderProductItem.
            string strScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, @"SELECT Max(OrderProductItemID) + 1 FROM OrderProductItem").ToString();
            int orderProductItemID = int.Parse((strScalar == "") ? "1" : strScalar.ToString());
			// A null fieldItemName is stored as an empty string. addTime is written with its
			// default culture-dependent ToString, not with the "s" format that OrderTime uses.
			string sql = @"INSERT INTO OrderProductItem (OrderProductItemID,OrderProductID,Quantity,FieldItemID,FieldItemName,ItemPrice,AddTime) VALUES (" + orderProductItemID + "," + orderProductID + "," + quantity + "," + fieldItemID + ",'" + (fieldItemName == null ? null : fieldItemName.Replace("'", "''")) + "'," + itemPrice + ",'" + addTime + "')";
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return orderProductItemID;
		}


		/// <summary>
		/// 修改一条订单记录
		/// </summary>
		public int UpdateOrder(int orderID, int memberID, DateTime orderTime, string shipTime, string buyerName, string buyerPhone, string buyerEmail, string buyerAddress, string buyerPostalcode, string receiverName, string receiverPhone, string receiverEmail, string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice, decimal productPrice, decimal shipPrice, decimal advancePayment, int paymentType, int shippingType, int score, decimal weight, int quantity, bool needInvoice, int status)
		{
			// Overwrites only the listed columns. Order number, discount, code and the other
			// fields set by AddOrder are left unchanged. A null shipTime is written as an empty
			// string, and the other strings must be non-null.
			string sql = "UPDATE Orders SET " +
				"	MemberID = " + memberID + "," +
				"	OrderTime = '" + orderTime.ToString("s") + "'," +
				"	ShipTime = '" + (shipTime == null ? null : shipTime.Replace("'", "''")) + "'," +
				"	BuyerName = '" + buyerName.Replace("'", "''") + "'," +
				"	BuyerPhone = '" + buyerPhone.Replace("'", "''") + "'," +
				"	BuyerEmail = '" + buyerEmail.Replace("'", "''") + "'," +
				"	BuyerAddress = '" + buyerAddress.Replace("'", "''") + "'," +
				"	BuyerPostalcode = '" + buyerPostalcode.Replace("'", "''") + "'," +
				"	ReceiverName = '" + receiverName.Replace("'", "''") + "'," +
				"	ReceiverPhone = '" + receiverPhone.Replace("'", "''") + "'," +
				"	ReceiverEmail = '" + receiverEmail.Replace("'", "''") + "'," +
				"	ReceiverAddress = '" + receiverAddress.Replace("'", "''") + "'," +
				"	ReceiverPostalcode = '" + receiverPostalcode.Replace("'", "''") + "'," +
				"	Remark = '" + remark.Replace("'", "''") + "'," +
				"	TotalPrice = " + totalPrice + "," +
				"	ProductPrice = " + productPrice + "," +
				"	ShipPrice = " + shipPrice + "," +
				"	AdvancePayment = " + advancePayment + "," +
				"	PaymentType = " + paymentType + "," +
				"	ShippingType = " + shippingType + "," +
				"	Score = " + score + "," +
				"	Weight = " + weight + "," +
				"	Quantity = " + quantity + "," +
				"	NeedInvoice = " + (needInvoice ? "1" : "0") + "," +
				"	Status = " + status + " WHERE OrderID = " + orderID + "";

			// The result is the affected row count, which is 0 when the OrderID does not exist.
			int res = 0;
			try
			{
				res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				// Any exception from the command is turned into -1 rather than thrown.
				res = -1;
			}
			return res;
		}

		/// <summary>
		/// 删除一条订单记录
		/// </summary>
		public int DeleteOrder(int orderID)
		{
			// Returns the affected row count, with -1 for any exception. Only the Orders row is
			// deleted by this statement.
			int res = 0;
			try
			{
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Orders WHERE OrderID = " + orderID);
            }
			catch
			{
				res = -1;
			}
			return res;
		}

		/// <summary>
		/// 删除多个订单
		/// </summary>
		public int DeleteOrders(string orderIDs)
		{
			// Accepts only digits, commas and whitespace, such as "3, 7,12". "3;7" returns -1
			// without querying. "," passes the check, but the SQL it produces fails and is caught
			// as -1.
			if (orderIDs == null || !Regex.IsMatch(orderIDs, @"^[\d,\s]+$"))
			{
				return -1;
			}
			int res = 0;
			try
			{
                res = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Orders WHERE OrderID IN (" + orderIDs + ")");
            }
			catch
			{
				res = -1;
			}
			return res;
		}

		/// <summary>
		/// 返回会员的订单记录集
		/// </summary>
        public SqlDataReader GetOrders(int memberID)
        {
            // The caller receives an open reader and is responsible for closing it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where MemberID=" + memberID + " ORDER BY OrderID DESC");
		}

        /// <summary>
        /// 返回下级代理的订单记录集
        /// </summary>
        public DataTable GetAgentOrdersTable(string code, string dateFrom, string dateTo)
        {
            // Joins each order to its member to add the member name. It keeps orders whose Code
            // equals the given code and whose OrderTime lies between the two dates cast to
            // smalldatetime, with both ends included. A null code compares against an empty
            // string.
            string sql = "SELECT *,Member.Name As MemberName FROM Orders,Member Where Orders.MemberID = Member.MemberID And Orders.Code='" + (code == null ? null : code.Replace("'", "''")) + "' AND (OrderTime between CAST('" + (dateFrom == null ? null : dateFrom.Replace("'", "''")) + "' AS smalldatetime) and CAST('" + (dateTo == null ? null : dateTo.Replace("'", "''")) + "' AS smalldatetime)) ORDER BY OrderID DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return ds.Tables[0];
        }

        /// <summary>
        /// 返回下级代理会员的订单记录集
        /// </summary>
        public DataTable GetSubAgentOrdersTable(int memberID, string dateFrom, string dateTo)
        {
            // Selects orders whose Code is the Name of a member whose code equals the Agent
            // membername for memberID. The innermost subquery is compared with '=', so it must
            // return at most one row.
            string sql = "SELECT * FROM Orders where Code in (select Name from Member where code = (select membername from Agent where MemberID = " + memberID + ")) AND (OrderTime between CAST('" + (dateFrom == null ? null : dateFrom.Replace("'", "''")) + "' AS smalldatetime) and CAST('" + (dateTo == null ? null : dateTo.Replace("'", "''")) + "' AS smalldatetime)) ORDER BY OrderID DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            return ds.Tables[0];
        }

        /// <summary>
        ///  返回Orders记录的总交易金额
        /// </summary>
        public string GetTotalMoney(string code, string dateFrom, string dateTo)
        {
            string totalMoneyStr = "0";
            // Only Finished orders are summed. When none match, SUM gives NULL, whose text is "",
            // so the method returns "0".
            string sql = "SELECT SUM(TotalPrice) FROM Orders where Code='" + (code == null ? null : code.Replace("'", "''")) + "' AND Status = " + (int)OrderStatus.Finished + " AND (OrderTime between CAST('" + (dateFrom == null ? null : dateFrom.Replace("'", "''")) + "' AS smalldatetime) and CAST('" + (dateTo == null ? null : dateTo.Replace("'", "''")) + "' AS smalldatetime))";
            Object objScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            if (objScalar != null && objScalar.ToString() != "")
            {
                totalMoneyStr = objScalar.ToString();
            }
            return totalMoneyStr;
        }

        /// <summary>
        /// 返回Orders记录的交易金额或积分
        /// type值为1：积分；其他：金额
        /// </summary>
        public string GetTotalMoney(string memberID, string dateFrom, string dateTo, string type)
        {
            string totalMoneyStr = "0";
            // A type of "1" sums Score and any other value sums ProductPrice. Unlike the dates,
            // the member ID is passed as a SqlParameter.
            string sql = "SELECT SUM(" + (type == "1" ? "Score" : "ProductPrice") + ") FROM Orders where MemberID=@MemberID AND Status = " + (int)OrderStatus.Finished + " AND (OrderTime between CAST('" + (dateFrom == null ? null : dateFrom.Replace("'", "''")) + "' AS smalldatetime) and CAST('" + (dateTo == null ? null : dateTo.Replace("'", "''")) + "' AS smalldatetime))";
            Object objScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter("@MemberID", memberID));
            if (objScalar != null && objScalar.ToString() != "")
            {
                totalMoneyStr = objScalar.ToString();
            }
            return totalMoneyStr;
        }

        /// <summary>
        ///  子代理商返回Orders记录的总交易金额
        /// </summary>
        public string GetSubTotalMoney(int memberID, string dateFrom, string dateTo)
        {
            string subTotalMoneyStr = "0";
            return subTotalMoneyStr;
        }

        /// <summary>
        /// 子代理商返回Orders记录的订单总数
        /// </summary>
        public string GetSubTotalOrdersSum(int memberID, string dateFrom, string dateTo)
        {
            string subTotalOrdersSumStr = "0";
            return subTotalOrdersSumStr;
        }

        /// <summary>
        /// 返回Orders记录的订单数
        /// </summary>
        public string GetTotalOrdersSum(string code, string dateFrom, string dateTo)
        {
            string totalOrdersSumStr = "0";
            // Counts orders in any status, unlike the Finished-only sum in GetTotalMoney.
            string sql = "SELECT Count(OrderID) FROM Orders where Code='" + (code == null ? null : code.Replace("'", "''")) + "' AND (OrderTime between CAST('" + (dateFrom == null ? null : dateFrom.Replace("'", "''")) + "' AS smalldatetime) and CAST('" + (dateTo == null ? null : dateTo.Replace("'", "''")) + "' AS smalldatetime))";
            Object objScalar = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            if (objScalar != null && objScalar.ToString() != "")
            {
                totalOrdersSumStr = objScalar.ToString();
            }
             return totalOrdersSumStr;
        }

        /// <summary>
        /// 返回会员的订单记录集
        /// </summary>
        public DataTable GetOrdersTable(int memberID, int topNum)
        {
            // A topNum of 0 returns every order, and 5 produces "SELECT  TOP 5 * ...".
            string topStr = topNum != 0 ? " TOP " + topNum : "";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT " + topStr + " * FROM Orders where MemberID=" + memberID + " ORDER BY OrderID DESC");
            return ds.Tables[0];
        }

        /// <summary>
        /// 返回会员所有该单号的订单记录集
        /// </summary>
        public DataTable GetOrdersTable(int memberID, string orderNo)
        {
            // LIKE with % on both sides matches the number anywhere, so "42" finds both "MR000042"
            // and "420001".
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where MemberID=" + memberID + " and OrderNo like '%" + (orderNo == null ? null : orderNo.Replace("'", "''")) + "%' ORDER BY OrderID DESC");
            return ds.Tables[0];
        }

        /// <summary>
        /// 返回所有订单记录集
        /// </summary>
        public DataTable GetOrdersTable(string orderNo)
        {
            // The same substring match, but across all members.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where OrderNo like '%" + (orderNo == null ? null : orderNo.Replace("'", "''")) + "%' ORDER BY OrderID DESC");
            return ds.Tables[0];
        }

        /// <summary>
        /// 返回订单商品信息（按照赠品类型）
        /// </summary>
        public SqlDataReader GetOrderItems(int orderID, int ptype, int gettype)
        {
            // ptype and gettype choose the kind of row. For example, Gift with From returns the
            // redeemed gifts that AddOrder stores.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM OrderProduct WHERE OrderID = " + orderID + " AND Ptype = " + ptype + " and GiftGetType = " + gettype + " ORDER BY OrderID DESC");
        }

        /// <summary>
        /// 在订单列表查询
        /// </summary>
        public SqlDataReader SearchOrders(string keys)
        {
            // keys is placed as written between the table name and ORDER BY, so it must be a
            // complete clause including its WHERE keyword. An empty keys returns every order.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders " + keys + " ORDER BY OrderID DESC");
        }

        /// <summary>
        /// 在订单列表查询
        /// </summary>
        public DataSet SearchOrdersTable(string keys)
        {
            // Uses the same keys clause as SearchOrders, but returns the whole DataSet instead of
            // an open reader.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders " + keys + " ORDER BY OrderID DESC");
            return ds;
        }
    }
}
