/*
 * Reads and writes orders and related rows through the MeltaRoDB helper. It covers paged order
 * searches, order counts and sales totals over day, month, year or hour windows, status and
 * history updates, deletion of order lines and reviews, and agency finance reports. The
 * date-window queries choose their datediff syntax from the DbType app setting, so that key must
 * exist before any of them runs. Management history is one text column: writers read it with
 * GetOrderManageHistory and store the old text, "<br>", then the new text. Most write methods turn
 * an exception into -1, every sales-total method turns one into 0, and the two methods returning a
 * SqlDataReader leave closing it to the caller.
 */
namespace MeltaRo.Utility
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using MeltaRo.DBUtility;

    /// <summary>
    /// 订单操作类。
    /// </summary>
	public partial class OrderDB
	{
        /// <summary>
        /// 搜索分页订单数据。
        /// </summary>
        public DataTable SearchOrdersTable(int CurPage, int PageSize, string strWhere, ref int Counts)
        {
            // Builds the input set for the listpagetext procedure. The code below fills it by
            // position, so the indexes 0 to 8 must stay in step with the order of this array, and
            // @rows must stay last because its output value is read back.
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@pagerows", SqlDbType.Int), new SqlParameter("@pageindex", SqlDbType.Int), new SqlParameter("@tab", SqlDbType.NVarChar, 50), new SqlParameter("@keyid", SqlDbType.NVarChar, 50), new SqlParameter("@total", SqlDbType.NVarChar, 2000), new SqlParameter("@sort", SqlDbType.NVarChar, 50), new SqlParameter("@kid", SqlDbType.NVarChar, 500), new SqlParameter("@tt", SqlDbType.NVarChar, 50), new SqlParameter("@rows", SqlDbType.Int) };
            parameters[0].Value = PageSize;
            parameters[1].Value = CurPage;
            parameters[2].Value = "Orders";
            parameters[3].Value = "OrderID";
            // The caller's filter text goes in as the @total value unchanged, so it has to be in
            // whatever form the procedure expects there.
            parameters[4].Value = strWhere;
            parameters[5].Value = " ORDER BY OrderID DESC";
            // Column list for the result. Subqueries turn ShippingType and PaymentType ids into
            // names and MemberID into MemberName, and NeedPayMoney is renamed NeedPay. A subquery
            // with no matching row yields NULL, because IsNull only covers a matching row whose
            // Name is null.
            parameters[6].Value = " OrderID,LastModify,OrderNo,OrderTime,ProductPrice,ShipPrice,TotalPrice,AdvancePayment,NeedPayMoney as NeedPay,(SELECT IsNull([Name],'') FROM Shipping WHERE ShippingID = ShippingType) As ShippingType,(SELECT IsNull([Name],'') FROM Payment WHERE PaymentID = PaymentType) As PaymentType,(Select Name From Member Where MemberID = Orders.MemberID) As MemberName,ReceiverName,ReceiverPhone,Status,PayType,SupplierID,ReceiverMobile ";
            parameters[7].Value = "*";
            // Only @rows is an output parameter; its value after the call becomes the total row
            // count.
            parameters[8].Direction = ParameterDirection.Output;
            DataTable table = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parameters);
            // The count goes through ToString, so a null output value would throw here rather than
            // give 0.
            Counts = Convert.ToInt32(parameters[8].Value.ToString());
            return table;
        }

        /// <summary>
        /// 从数据库中获得最新的订单列表。
        /// </summary>
        public SqlDataReader GetNewOrders(int topNum)
        {
            // topNum is put straight into the TOP clause. The query returns the newest Status 0
            // orders first, by descending OrderID.
            string strSQL = "SELECT top " + topNum + " * FROM Orders where Status = 0 ORDER BY OrderID DESC";
            // The open reader goes back to the caller, who must read and close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null);
        }

        /// <summary>
        /// 从数据库中获得新订单的个数。
        /// </summary>
        public int GetNewOrdersCount()
        {
            // Counts orders whose Status is 0, 1 or 2 (anything at or below 2), which is a wider
            // set than GetNewOrders, which lists Status 0 only.
            string strSQL = "SELECT COUNT(*) FROM Orders where Status <= 2";
            // The unboxing cast needs the scalar to be a boxed int, which COUNT(*) gives. There is
            // no catch here, so any failure reaches the caller.
            return (int) MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null);
        }

        /// <summary>
        /// 从数据库中获得一段时间范围订单总数。
        /// </summary>
        public int GetOrderCount(int dateDiff)
        {
            string opStr;
            // If the DbType key is missing, Trim on the null value throws. Any value other than
            // "SqlServer" selects the quoted-interval datediff form with date().
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(day,OrderTime,getdate())";
            else
                opStr = "datediff('d',OrderTime,date())";
            // Counts orders that are not Status 7 and whose day difference to today equals
            // dateDiff. For example, 0 means orders dated today and 1 means yesterday's.
            string strSQL = "SELECT COUNT(*) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            
            // No catch, so a database or parse failure goes to the caller.
            int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            return result;
        }

        /// <summary>
        /// 从数据库中获得一年的订单总数。
        /// </summary>
        public int GetYearOrderCount(int dateDiff)
        {
            string opStr;
            // Same dialect switch as GetOrderCount, but measured in years.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(year,OrderTime,getdate())";
            else
                opStr = "datediff('yyyy',OrderTime,date())";
            // datediff counts calendar-year boundaries crossed, not elapsed time. An order on
            // December 31 checked on January 1 gives 1, so dateDiff 0 means the current calendar
            // year.
            string strSQL = "SELECT COUNT(*) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            
            int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            return result;
        }

        /// <summary>
        /// 从数据库中获得一月的订单总数。
        /// </summary>
        public int GetMonthOrderCount(int dateDiff)
        {
            string opStr;
            // Month variant of the switch; dateDiff 0 is the current calendar month and 1 the
            // month before.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(month,OrderTime,getdate())";
            else
                opStr = "datediff('m',OrderTime,date())";
            // As with years, a single day across a month boundary already counts as 1.
            string strSQL = "SELECT COUNT(*) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;

            int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            return result;
        }

        /// <summary>
        /// 从数据库中获得某天的订单总数。
        /// </summary>
        public int GetDayOrderCount(int dateDiff)
        {
            string opStr;
            // Builds the same query as GetOrderCount, so both return the same count for the same
            // dateDiff.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(day,OrderTime,getdate())";
            else
                opStr = "datediff('d',OrderTime,date())";
            string strSQL = "SELECT COUNT(*) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            
            int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            return result;
        }

        /// <summary>
        /// 从数据库中获得所有订单总额。
        /// </summary>
        public decimal GetSellTotal()
        {
            // Sums TotalPrice over every order that is not Status 7, with no date limit.
            string strSQL = "SELECT SUM(TotalPrice) FROM Orders WHERE Status <> 7";
            decimal result = 0;

            try
            {
                // If the sum comes back empty or not numeric, as with no matching orders, Parse
                // throws and result stays 0. Any database error is also reported as 0.
                result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 从数据库中获得一段时间范围内订单总额。
        /// </summary>
        public decimal GetSellTotal(int dateDiff)
        {
            string opStr;
            // Day-window dialect switch, as in GetOrderCount.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(day,OrderTime,getdate())";
            else
                opStr = "datediff('d',OrderTime,date())";
            // Same filter as GetOrderCount, but sums TotalPrice instead of counting rows;
            // GetDaySellTotal builds the same query.
            string strSQL = "SELECT SUM(TotalPrice) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            decimal result = 0;

            try
            {
                // An empty sum or any failure leaves the initial 0.
                result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 从数据库中获得一年的订单总额。
        /// </summary>
        public decimal GetYearSellTotal(int dateDiff)
        {
            string opStr;
            // Year-window switch; see GetYearOrderCount for how boundaries are counted.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(year,OrderTime,getdate())";
            else
                opStr = "datediff('yyyy',OrderTime,date())";
            string strSQL = "SELECT SUM(TotalPrice) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            decimal result = 0;

            try
            {
                // Any exception, including an empty sum, gives 0.
                result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 从数据库中获得一月订单的总额。
        /// </summary>
        public decimal GetMonthSellTotal(int dateDiff)
        {
            string opStr;
            // Month-window switch; dateDiff 0 is the current calendar month.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(month,OrderTime,getdate())";
            else
                opStr = "datediff('m',OrderTime,date())";
            string strSQL = "SELECT SUM(TotalPrice) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            decimal result = 0;

            try
            {
                // Any exception, including an empty sum, gives 0.
                result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 从数据库中获得某天订单的总额。
        /// </summary>
        public decimal GetDaySellTotal(int dateDiff)
        {
            string opStr;
            // Day-window switch; the query matches GetSellTotal(int).
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "datediff(day,OrderTime,getdate())";
            else
                opStr = "datediff('d',OrderTime,date())";
            string strSQL = "SELECT SUM(TotalPrice) FROM Orders WHERE Status <> 7 and " + opStr + "=" + dateDiff;
            decimal result = 0;

            try
            {
                // Any exception, including an empty sum, gives 0.
                result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 从数据库中获得某时间订单的总额。
        /// </summary>
        public decimal GetTimeSellTotal(int hour)
        {
            string opStr;
            // Matches on hour of day only, across all dates. For example, hour 14 sums orders
            // placed from 14:00 to 14:59 on any day.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                opStr = "DATEPART(hh,OrderTime)";
            else
                opStr = "DATEPART('h',OrderTime)";
            string strSQL = "SELECT SUM(TotalPrice) FROM Orders WHERE Status <> 7 and " + opStr + "=" + hour;

            try
            {
                // The result is returned inside the try, so the catch path is the only place the 0
                // default comes from.
                decimal result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null).ToString());
                return result;
            }
            catch
            {
                // Reached on an empty sum or any database failure.
                decimal result = 0;
                return result;
            }
        }

        /// <summary>
        /// 从数据库中删除订单产品。
        /// </summary>
        public int DeleteOrderProduct(int orderID)
        {
            int result = 0;
            try
            { 
                // Deletes every OrderProduct row of the order. The return is the ExecuteNonQuery
                // value, or -1 on failure.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM OrderProduct WHERE OrderID = " + orderID, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 从数据库中删除订单评论。
        /// </summary>
        public int DeleteOrderReviews(int orderID)
        {
            int result = 0;

            try
            {
                // Same pattern as DeleteOrderProduct, for OrderReview rows.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM OrderReview WHERE OrderID = " + orderID, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 根据订单编号返回订单的历史记录。
        /// </summary>
        public string GetOrderManageHistory(int orderID)
        {
            string strHis = "";
            try
            {
                // Only NullReferenceException is caught, for example from a null scalar result.
                // Other exceptions reach the caller, and with them the two update methods that
                // call this.
                strHis = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ManageHistory FROM Orders WHERE OrderID = " + orderID, null).ToString();
            }
            catch (NullReferenceException) { }
            return strHis;
        }

        /// <summary>
        /// 根据订单编号返回订单的历史记录。
        /// </summary>
        public string GetOrderManageHistory(string orderNo)
        {
            string strHis = "";
            try
            {
                // A null orderNo is replaced by an empty string so the parameter always carries a
                // value. Unlike the int overload, this catches every exception and returns "".
                strHis = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ManageHistory FROM Orders WHERE OrderNo = @OrderNo", new SqlParameter[] { new SqlParameter("@OrderNo", orderNo ?? string.Empty) }).ToString();
            }
            catch { }
            return strHis;
        }

        /// <summary>
        /// 更新订单管理员（处理订单后调用）。
        /// </summary>
        public int UpdateOrderManager(int orderID, int memberID)
        {
            int result = 0;

            try
            { 
                // Records memberID in LastModify. The return is the ExecuteNonQuery value, or -1
                // if anything throws.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET LastModify = " + memberID + " WHERE OrderID = " + orderID, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 更新订单支付状态。
        /// </summary>
        public int UpdateOrderPayStatus(int orderID, int status, string newManageHistory)
        {
            int result = 0;

            try
            {
                // Appends to the existing history. For example, stored "A" plus new "B" gives
                // "A<br>B", and an order with no history gives "<br>B". This read and the write
                // below are two separate calls.
                newManageHistory = GetOrderManageHistory(orderID) + "<br>" + newManageHistory;
                // Single quotes are doubled so the history fits in the SQL literal; for example,
                // O'Neil becomes O''Neil. Status and orderID go in as numbers.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET Status = " + status + ",ManageHistory = '" + newManageHistory.Replace("'", "''") + "' WHERE OrderID = " + orderID, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 更新订单支付状态。
        /// </summary>
        public static int UpdateOrderStatus(int orderID, int status, int memberID, string opRemark, string transNum, string expressName, string pdtQuantity, string pdtIDs, string goodsIDs, string pdtNames)
        {
            SqlParameter[] parameterArray;
            try
            {
                // Holds one output flag and ten inputs for XpProc_OrdersStatus_Update. The flag
                // must stay at index 0 because its value is read back by position.
                SqlParameter[] parameters = new SqlParameter[] { 
                    MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4), 
                    MeltaRoDB.AddInParam("@orderid", SqlDbType.Int, 4, orderID), 
                    MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status), 
                    MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4, memberID), 
                    MeltaRoDB.AddInParam("@opremark", SqlDbType.VarChar, 200, opRemark) , 
                    MeltaRoDB.AddInParam("@transNum", SqlDbType.VarChar, 100, transNum), 
                    MeltaRoDB.AddInParam("@expressName", SqlDbType.VarChar, 100, expressName), 
                    MeltaRoDB.AddInParam("@pdtQuantity", SqlDbType.VarChar, 8000, pdtQuantity), 
                    MeltaRoDB.AddInParam("@pdtIDs", SqlDbType.VarChar, 8000, pdtIDs), 
                    MeltaRoDB.AddInParam("@goodsIDs", SqlDbType.VarChar, 8000, goodsIDs),
                    MeltaRoDB.AddInParam("@pdtNames", SqlDbType.VarChar, 8000, pdtNames)
                };
                parameterArray = parameters;
                // This ExecuteNonQuery overload takes no connection string, so the connection
                // comes from the helper.
                MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrdersStatus_Update", parameterArray);
                // Returns the procedure's @errorFlag. A DBNull flag makes Convert.ToInt32 throw,
                // which the catch turns into 1.
                return Convert.ToInt32(parameterArray[0].Value);
            }
            catch
            {
                // A thrown exception is reported as 1, so callers see it as the same number as a
                // procedure flag of 1.
                return 1;
            }
        }


        /// <summary>
        /// 更新订单支付状态。
        /// </summary>
        public static int UpdateOrderStatus(int orderID, int status, int memberID, string opRemark)
        {
            SqlParameter[] parameterArray;
            try
            {
                // Short form that sends only the flag, order, status, operator and remark
                // parameters to the same procedure as the longer overload.
                SqlParameter[] parameters = new SqlParameter[] { MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4), MeltaRoDB.AddInParam("@orderid", SqlDbType.Int, 4, orderID), MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status), MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4, memberID), MeltaRoDB.AddInParam("@opremark", SqlDbType.VarChar, 200, opRemark) };
                parameterArray = parameters;
                MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrdersStatus_Update", parameterArray);
                // Same result handling as the longer overload: the flag is read back and any
                // exception gives 1.
                return Convert.ToInt32(parameterArray[0].Value);
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// 更新订单支付状态。
        /// </summary>
        public int UpdateOrderPayStatus(string orderNo, int status)
        {
            int result = 0;

            try
            {
                // orderNo is passed as a parameter and status as a number. This builds the same
                // statement as UpdateOrderStatus(string, int).
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET Status = " + status + " WHERE OrderNo = @OrderNo", new SqlParameter[] { new SqlParameter("@OrderNo", orderNo ?? string.Empty) });
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 更新传输订单到Erp操作
        /// </summary>
        public int UpdateOrderIsToErp(int orderID)
        {
            int result = 0;

            try
            {
                // Sets IsToErp to 1 for the order. Running it again writes the same value.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET IsToErp = 1 WHERE OrderID = " + orderID, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 更新订单支付状态。
        /// </summary>
        public int UpdateOrderStatus(string orderNo, int status)
        {
            int result = 0;

            try
            {
                // Same SQL and return convention as UpdateOrderPayStatus(string, int).
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET Status = " + status + " WHERE OrderNo = @OrderNo", new SqlParameter[] { new SqlParameter("@OrderNo", orderNo ?? string.Empty) });
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 取得某品牌的热销商品列表（产品ID）。
        /// </summary>
        public DataTable GetBrandTopSaleProduct(string brandID, int topNumber)
        {
            // Takes the topNumber best-selling products of the brand by SaleNum, skipping Status
            // -1 and requiring IsForSale = 1.
            String strSql = "select top " + topNumber + " ProductID from Product where BrandID = @BrandID and Status <> -1 and IsForSale = 1 order by SaleNum desc";
            // A null brandID becomes an empty string, so it matches only rows with an empty
            // BrandID.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@BrandID", brandID ?? string.Empty) });
            return ds.Tables[0];
        }

        /// <summary>
        /// 更新订单。
        /// </summary>
        public int UpdateOrder(int memberID, int orderID, int buyermemberID, string buyerName, string buyerPhone, string buyerMobile, string buyerEmail, string buyerAddress, string buyerPostalcode, string receiverName, string receiverPhone, string receiverMobile, string receiverEmail, string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice, decimal productPrice, decimal shipPrice, decimal advancePayment, int shippingType, int status, string newManageHistory, int quantity, bool needInvoice, int payType, int paymentID, string ztdNo, decimal taxPrice)
        {
            // Extends the history the same way as UpdateOrderPayStatus, by reading it and
            // appending "<br>" plus the new text.
            newManageHistory = GetOrderManageHistory(orderID) + "<br>" + newManageHistory;
            
            // Every string argument has .Replace called on it, so a null for any of them throws
            // NullReferenceException. Most text columns use N'' literals, while BuyerMobile,
            // ReceiverMobile and ZtdNo use plain ones.
            string strSQL = 
            "UPDATE Orders SET MemberID = " + buyermemberID + 
            ",BuyerName = N'" + buyerName.Replace("'", "''") + "'" +
            ",BuyerPhone = N'" + buyerPhone.Replace("'", "''") + "'" +
            ",BuyerMobile ='" + buyerMobile.Replace("'", "''") + "'" +
            ",BuyerEmail = N'" + buyerEmail.Replace("'", "''") + "'" +
            ",BuyerAddress = N'" + buyerAddress.Replace("'", "''") + "'" +
            ",BuyerPostalcode = N'" + buyerPostalcode.Replace("'", "''") + "'" +
            ",ReceiverName = N'" + receiverName.Replace("'", "''") + "'" +
            ",ReceiverPhone = N'" + receiverPhone.Replace("'", "''") + "'" +
            ",ReceiverMobile ='" + receiverMobile.Replace("'", "''") + "'" +
            ",ReceiverEmail = N'" + receiverEmail.Replace("'", "''") + "'" +
            ",ReceiverAddress = N'" + receiverAddress.Replace("'", "''") + "'" +
            ",ReceiverPostalcode = N'" + receiverPostalcode.Replace("'", "''") + "'" +
            ",Remark = N'" + remark.Replace("'", "''") + "'" +
            ",TotalPrice = " + totalPrice + 
            ",ProductPrice = " + productPrice + 
            ",ShipPrice = " + shipPrice + 
            ",AdvancePayment = " + advancePayment +
            ",ShippingType = " + shippingType +
            ",Status = " + status +
            ",LastModify = " + memberID +
            ",ManageHistory = N'" + newManageHistory.Replace("'", "''") + "'" +
            ",Quantity = " + quantity +
            ",NeedInvoice = " + (needInvoice ? 1 : 0) +
            ",PayType = " + payType +
            ",PaymentType = " + paymentID +
            ",ZtdNo = '" + ztdNo.Replace("'", "''") + "'" +
            ",TaxPrice = " + taxPrice +
            " WHERE OrderID = " + orderID;
            int result = 0;

            // There is no try here, so unlike the other update methods, failures reach the caller
            // instead of becoming -1.
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null);
            
            return result;
        }

        /// <summary>
        /// 从数据库中读取订单中的某订货产品项的详细信息。
        /// </summary>
        public OrderProductItemDetails GetOrderProductItemDetails(int orderProductItemID)
        {
            // Columns are read below by ordinal, so this SELECT order must be kept if the list
            // changes.
            string strSQL = "SELECT OrderProductItemID,OrderProductID,Quantity,FieldItemID,FieldItemName,ItemPrice,AddTime FROM OrderProductItem WHERE	OrderProductItemID = " + orderProductItemID;

            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null);
            OrderProductItemDetails opItem = new OrderProductItemDetails();

            // With no matching row, the method returns a new details object with its default
            // values.
            if (dr.HasRows)
            {
                dr.Read();

                // The id is copied from the argument, not read from column 0.
                opItem.OrderProductItemID = orderProductItemID;
                opItem.OrderProductID = dr.GetInt32(1);
                opItem.Quantity = dr.GetInt32(2);
                opItem.FieldItemID = dr.GetInt32(3);
                // GetString, GetInt32 and the like throw on a DBNull value, so these columns need
                // values in the row.
                opItem.FieldItemName = dr.GetString(4);
                opItem.ItemPrice = dr.GetDecimal(5);
                opItem.AddTime = dr.GetDateTime(6);
            }

            // Closes the reader only on the normal path; an exception in the reads above skips
            // this line.
            dr.Close();

            return opItem;
        }

        /// <summary>
        /// 从数据库中读取订单中的某商品的所有详细信息列表。
        /// </summary>
        public SqlDataReader GetOrderProductItems(int orderProductID)
        {
            // Returns all item rows for the product in ascending item id order.
            string strSQL = "SELECT * FROM OrderProductItem WHERE OrderProductID = " + orderProductID + " ORDER BY OrderProductItemID";

            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, null);
            // The caller owns the open reader and must close it.
            return dr;
        }

        /// <summary>
        /// 店主系统根据时间范围取得有效订单列表
        /// </summary>
        public DataTable GetAgencyOrdersTable(string dateFrom, string dateTo, int agentidentity, string type)
        {
            // The table name is built from agentidentity; for example, 5 reads AgencyIDFinance_5.
            // When type is "1" the query sums score and scorefinance, otherwise productprice and
            // finance, rounded to two decimals. agentlevelrate is scaled to a percentage, so 0.05
            // becomes 5.00.
            string strSql = "SELECT agentid,memberid,membername,(CAST(SUM(" + (type == "1" ? "score" : "productprice") + ") AS decimal(18,2))) AS total, (CAST(SUM(" + (type == "1" ? "scorefinance" : "finance") + ") AS decimal(18,2))) AS finance,agentlevelname,"
                + "CAST(agentlevelrate * 100 AS decimal(18,2)) as agentlevelrate "
                + "FROM AgencyIDFinance_" + agentidentity + " Where OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime) And OrderStatus = 12 "
                + "GROUP BY agentid,memberid,membername,agentlevelname,agentlevelrate";
            // between includes both ends. The date strings are cast to smalldatetime inside SQL,
            // so text that cannot be cast makes the query fail.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@DateFrom", dateFrom ?? string.Empty), new SqlParameter("@DateTo", dateTo ?? string.Empty) });
            return ds.Tables[0];
        }


        /// <summary>
        /// 店主系统取得有效订单列表。
        /// </summary>
        public DataTable GetAgencyOrdersTable(int agentidentity)
        {
            // Lists every OrderStatus 12 row of the agency's table, with no date limit.
            string strSql = "Select OrderID,AgentID,MemberID,MemberName,ProductPrice FROM AgencyIDFinance_" + agentidentity + " Where OrderStatus = 12";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return ds.Tables[0];
        }

        /// <summary>
        /// 店主系统取得某时间范围的有效订单列表。
        /// </summary>
        public DataTable GetAgencyOrdersTable(int agentidentity, string dateFrom, string dateTo, int memberID)
        {
            // Per-member variant. memberID is placed inline as a number and the dates are passed
            // as parameters, with the newest orders first.
            string strSql = "SELECT OrderID,OrderNo,OrderTime,Score,ProductPrice,TotalPrice FROM AgencyIDFinance_" + agentidentity + " Where OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime) And MemberID = " + memberID + " Order By OrderID Desc";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@DateFrom", dateFrom ?? string.Empty), new SqlParameter("@DateTo", dateTo ?? string.Empty) });
            return ds.Tables[0];
        }

        /// <summary>
        /// 取得时间范围内的未付款订单数。
        /// </summary>
        public int GetNon_Payment(string dateFrom, string dateTo)
        {
            int result = 0;
            // Counts Non_Payment rows whose OrderTime falls in the range, including both ends.
            string strSQL = "SELECT Count(*) FROM Non_Payment where (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime))";
            try {
                // Any failure, including a bad date cast, leaves the result at 0.
                result = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, new SqlParameter[] { new SqlParameter("@DateFrom", dateFrom ?? string.Empty), new SqlParameter("@DateTo", dateTo ?? string.Empty) }).ToString());
            } catch {
            }
            return result;
        }

        /// <summary>
        /// 根据会员ID和订货产品ID查询该会员购买该订货产品的数量。
        /// </summary>
        public int GetMemberBuyNum(int productID, int memberID)
        {
            int result = 0;
            // Counts OrderProduct rows, not summed quantities. A product on three of the member's
            // Status 12 orders gives 3.
            string strSql = "SELECT COUNT(*) FROM OrderProduct WHERE OrderID IN (SELECT OrderID FROM Orders WHERE MemberID = " + memberID + " AND  Orders.Status = 12) AND ProductID = " + productID;
            try {
                // Any exception gives 0.
                result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            } catch {
            }
            return result;

        }

        /// <summary>
        /// 根据订单ID和订单基本信息中商品编码取得对应的商品信息中的商品名称。
        /// </summary>
        public string GetOrderProductName(int orderID, string productNo)
        {
            // orderID is inline and productNo is a parameter. If more than one row matches,
            // ExecuteScalar takes the first.
            string strSql = "select ProductName from OrderProduct where OrderID = " + orderID + " and ProductNo = @ProductNo";
            object OjbProdutName = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@ProductNo", productNo ?? string.Empty) });
            // A null scalar result becomes an empty string.
            return OjbProdutName != null ? OjbProdutName.ToString() : "";
        }
	}
}
