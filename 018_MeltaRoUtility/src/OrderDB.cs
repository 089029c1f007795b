/*
 * Data access for orders: it builds SQL text over the Orders table and its lookup tables, runs it
 * through MeltaRoDB, and maps the rows it gets back into OrderDetails or OrderInfoDetails objects.
 * A Date property also keeps a six-character code based on today or on a given day. The export
 * queries return DataTables with display-ready Chinese status labels. GetOrders and GetOrdersToErp
 * hand back open SqlDataReader objects for the caller to read. The three mapping methods differ in
 * how they read each row: by column position, by column name with strict conversion, or by column
 * name with defaults.
 */
using System;
using System.Text;
using System.Collections.Generic;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Data.SqlClient;
using System.Data;
namespace MeltaRo.Utility
{
    public partial class OrderDB
    {
        #region 定义或得信息

        /// <summary>
        /// Backing value for Date, kept after Getdate has reordered it, so it is not plain yyMMdd;
        /// null until first read or set.
        /// </summary>
        private string date;
        /// <summary>
        /// 日期
        /// </summary>
        public string Date
        {
            // Computed on first read only; later reads return the cached value even if the day has
            // changed.
            get
            {
                if (date == null)
                {
                    date = DateTime.Now.ToString("yyMMdd");
                    date = Getdate(date);
                }
                return date;
            }
            set
            {
                // Only an eight-character yyyyMMdd value is accepted; null, blank or any other
                // length falls back to today.
                if (value == null || value.Trim().Length != 8)
                {
                    date = DateTime.Now.ToString("yyMMdd");
                    date = Getdate(date);
                }
                else
                {
                    // The string is split into yyyy-MM-dd for DateTime.Parse; a non-numeric or
                    // impossible day such as month 13 throws and lands in the catch, which also
                    // falls back to today.
                    try
                    {
                        string temp = value.Trim();
                        date = DateTime.Parse(temp.Substring(0, 4) + "-" + temp.Substring(4, 2) + "-" + temp.Substring(6, 2)).ToString("yyMMdd");//写入转化成yymmdd
                        date = Getdate(date);

                    }
                    catch
                    {
                        date = DateTime.Now.ToString("yyMMdd");
                        date = Getdate(date);
                    }
                }
            }
        }
        /// <summary>
        /// 转换日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public string Getdate(string date)
        {
            string temp = date, temp2 = date;
            temp = temp.Substring(0, 1);
            temp2 = temp2.Substring(1, 1);
            temp = temp2 + temp;
            temp2 = date.Substring(2, 4);
            temp = temp + temp2;
            return temp;
        }
        #endregion

        /// <summary>
        /// Exports the given orders for a spreadsheet, one row per order, with the same columns and
        /// labels as GetExcelOrder.
        /// </summary>
        public DataTable GetExcelOrderPart(string orderIDs)
        {
            List<string> ids = new List<string>();
            // A null list is treated as empty; each comma-separated piece is trimmed and kept only
            // if it parses as an int, so "3, x,7" yields 3 and 7. Re-formatting through int means
            // only digits reach the SQL text.
            foreach (string id in (orderIDs ?? "").Split(','))
            {
                int value;
                if (int.TryParse(id.Trim(), out value))
                {
                    ids.Add(value.ToString());
                }
            }
            // Pay status labels depend on paytype. For paytype up to 4, status 0 is unpaid, 1 is
            // partly paid and 2 or more is paid. For paytype 5 or more, status up to 6 is unpaid.
            // Ship status is not shipped up to 3, being picked at 4, partly shipped at 5 and
            // shipped otherwise. A zero shipping or payment id gives an empty name instead of a
            // lookup. Ordertype 0 is an online order and anything else is a phone order.
            string strSql = "select orderno,ordertime,totalprice,receivername,isnull(receivermobile,''),isnull(ReceiverEmail,''),case when paytype <= 4 then case when status = 0 then '未付款' when status = 1 then '部分付款' when status >= 2 then '已付款' end when paytype >= 5 then case when status <= 6 then '未付款' when status = 1 then '已付款' end end as paystatus,case when status <= 3 then '未发货' when status = 4 then '正在配货' when status = 5 then '部分发货' else '已发货' end as shipstatus,case when shippingtype = 0 then '' else (select isnull(name,'') from shipping where shippingid = orders.shippingtype) end as shippingtype,case when paymenttype = 0 then case when paytype = 0 then '' else (select isnull(paytypename,'') from paytype where paytypeid = orders.paytype) end else (select isnull(name,'') from payment where paymentid = orders.paymenttype) end as paymenttype,(select isnull(name,'') from member where member.memberid = orders.memberid) as membername,case when ordertype = 0 then '网上订单' else '电话订单' end as orderfrom from orders where orderid in (" + string.Join(",", ids.ToArray()) + ")";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// Same export columns as GetExcelOrderPart, but strWhere is appended as-is after "where",
        /// so the caller supplies a complete, valid condition.
        /// </summary>
        public DataTable GetExcelOrder(string strWhere)
        {
            string strSql = "select orderno,ordertime,totalprice,receivername,isnull(receivermobile,''),isnull(ReceiverEmail,''),case when paytype <= 4 then case when status = 0 then '未付款' when status = 1 then '部分付款' when status >= 2 then '已付款' end when paytype >= 5 then case when status <= 6 then '未付款' when status = 1 then '已付款' end end as paystatus,case when status <= 3 then '未发货' when status = 4 then '正在配货' when status = 5 then '部分发货' else '已发货' end as shipstatus,case when shippingtype = 0 then '' else (select isnull(name,'') from shipping where shippingid = orders.shippingtype) end as shippingtype,case when paymenttype = 0 then case when paytype = 0 then '' else (select isnull(paytypename,'') from paytype where paytypeid = orders.paytype) end else (select isnull(name,'') from payment where paymentid = orders.paymenttype) end as paymenttype,(select isnull(name,'') from member where member.memberid = orders.memberid) as membername,case when ordertype = 0 then '网上订单' else '电话订单' end as orderfrom from orders where " + strWhere + "";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// Returns every order sorted by OrderID as an open reader; the caller is responsible for
        /// reading and closing it.
        /// </summary>
        public SqlDataReader GetOrders()
        {
            string strSql = "SELECT * FROM Orders ORDER BY OrderID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        /// <summary>
        /// Picks orders with IsToErp = 0 whose Status is 3 or higher but not 10, sorted by OrderID;
        /// like GetOrders, the reader is returned open.
        /// </summary>
        public SqlDataReader GetOrdersToErp()
        {
            string strSql = "SELECT * FROM Orders Where IsToErp = 0 and Status >= 3 and Status <> 10 ORDER BY OrderID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// Despite the name, the value returned is the order's LastModify column read as an int.
        /// </summary>
        public int GetOrderManagerMemberID(int orderID)
        {
            int iResult = 0;
            try
            {
                // Any failure, such as no matching row or a value that is not an integer, is
                // swallowed by the empty catch, so 0 means either no value or a stored 0.
                iResult = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT LastModify FROM Orders WHERE OrderID = " + orderID, null).ToString());

            }
            catch
            {
            }
            return iResult;
        }
        /// <summary>
        /// 取得订单详细
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public OrderDetails GetOrderDetails(int orderID)
        {
            // The typed getters below read by position, so the order of this column list must stay
            // in step with them; inserting or reordering a column shifts every later index.
            // NeedPayMoney and LessMoney sit last and are read by name.
            string strSql = "SELECT OrderID,MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,TaxPrice,CltCharge,PayType,Status,ManageHistory,LastModify,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,Type,Favourable,ZtdNo,IsToErp,OrderType,IsToMessage,AddMethod,UsedScore,ScoreAmount,BuyerMobile,ReceiverMobile,NeedPayMoney,LessMoney FROM Orders WHERE OrderID = " + orderID;
            SqlDataReader rs = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            OrderDetails od = new OrderDetails();
            // With no matching row, a new OrderDetails is returned with none of its fields filled
            // in from the database.
            if (rs.HasRows)
            {
                rs.Read();
                od.OrderID = orderID;
                // Typed getters such as GetString and GetInt32 throw on a database NULL, so these
                // columns must never hold NULL for this method to succeed.
                od.MemberID = rs.GetInt32(1);
                od.OrderTime = rs.GetDateTime(2);
                od.ShipTime = rs.GetString(3);
                od.BuyerName = rs.GetString(4);
                od.BuyerPhone = rs.GetString(5);
                od.BuyerEmail = rs.GetString(6);
                od.BuyerAddress = rs.GetString(7);
                od.BuyerPostalcode = rs.GetString(8);
                od.ReceiverName = rs.GetString(9);
                od.ReceiverPhone = rs.GetString(10);
                od.ReceiverEmail = rs.GetString(11);
                od.ReceiverAddress = rs.GetString(12);
                od.ReceiverPostalcode = rs.GetString(13);
                od.Remark = rs.GetString(14);
                od.TotalPrice = rs.GetDecimal(15);
                // Read by name through Utils.Parse with a default of 0, which lets a NULL or
                // unreadable value fall back instead of throwing.
                od.NeedPayMoney = Utils.Parse<decimal>(rs["NeedPayMoney"], 0);
                od.LessMoney = Utils.Parse<decimal>(rs["LessMoney"], 0);
                od.ProductPrice = rs.GetDecimal(16);
                od.CustomItemPrice = rs.GetDecimal(17);
                od.Discount = rs.GetString(18);
                od.ShipPrice = rs.GetDecimal(19);
                od.AdvancePayment = rs.GetDecimal(20);
                od.PaymentType = rs.GetInt32(21);
                od.ShippingType = rs.GetInt32(22);
                od.Score = rs.GetInt32(23);
                od.Weight = rs.GetDecimal(24);
                od.Quantity = rs.GetInt32(25);
                // The flag is true only when the value's text form is exactly "1"; the same test
                // is used for IsToErp and IsToMessage.
                od.NeedInvoice = rs.GetValue(26).ToString() == "1";
                od.TaxPrice = rs.GetDecimal(27);
                od.CltCharge = rs.GetDecimal(28);
                od.PayType = rs.GetInt32(29);
                od.Status = rs.GetInt32(30);
                od.ManageHistory = rs.GetString(31);
                od.LastModify = rs.GetInt32(32);
                od.OrderNo = rs.GetString(33);
                od.Code = rs.GetString(34);
                od.IsAgentF = rs.GetInt32(35);
                od.IsAgentFContent = rs.GetString(36);
                od.IsShippingFree = rs.GetInt32(37);
                od.Type = rs.GetInt32(38);
                od.Favourable = rs.GetString(39);
                od.ZtdNo = rs.GetString(40);
                od.IsToErp = rs.GetValue(41).ToString() == "1";
                od.OrderType = rs.GetInt32(42);
                od.IsToMessage = rs.GetValue(43).ToString() == "1";
                // These three are parsed from text by name, so a NULL becomes an empty string and
                // the parse throws.
                od.AddMethod = int.Parse(rs["AddMethod"].ToString());
                od.UsedScore = int.Parse(rs["UsedScore"].ToString());
                od.ScoreAmount = decimal.Parse(rs["ScoreAmount"].ToString());
                // The mobile numbers use Utils.Parse with an empty-string default, so they
                // tolerate NULL.
                od.BuyerMobile = Utils.Parse<string>(rs["BuyerMobile"], "");
                od.ReceiverMobile = Utils.Parse<string>(rs["ReceiverMobile"], "");
                rs.Close();
            }
            return od;
        }
        /// <summary>
        /// 获得订单信息
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static OrderDetails GetOrderDetails(DataTable dt)
        {
            OrderDetails od = new OrderDetails();
            // An empty table yields a new OrderDetails with nothing filled in from the data.
            if (dt.Rows.Count > 0)
            {
                od.OrderID = Convert.ToInt32(dt.Rows[0]["OrderID"]);
                // Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull, while
                // Convert.ToString turns DBNull into an empty string. As a result, text columns
                // tolerate NULL here but numeric and date columns do not.
                od.MemberID = Convert.ToInt32(dt.Rows[0]["MemberID"]);
                od.OrderTime = Convert.ToDateTime(dt.Rows[0]["OrderTime"]);
                od.ShipTime = Convert.ToString(dt.Rows[0]["ShipTime"]);
                od.BuyerName = Convert.ToString(dt.Rows[0]["BuyerName"]);
                od.BuyerPhone = Convert.ToString(dt.Rows[0]["BuyerPhone"]);
                od.BuyerEmail = Convert.ToString(dt.Rows[0]["BuyerEmail"]);
                od.BuyerAddress = Convert.ToString(dt.Rows[0]["BuyerAddress"]);
                od.BuyerPostalcode = Convert.ToString(dt.Rows[0]["BuyerPostalcode"]);
                od.ReceiverName = Convert.ToString(dt.Rows[0]["ReceiverName"]);
                od.ReceiverPhone = Convert.ToString(dt.Rows[0]["ReceiverPhone"]);
                od.ReceiverEmail = Convert.ToString(dt.Rows[0]["ReceiverEmail"]);
                od.ReceiverAddress = Convert.ToString(dt.Rows[0]["ReceiverAddress"]);
                od.ReceiverPostalcode = Convert.ToString(dt.Rows[0]["ReceiverPostalcode"]);
                od.Remark = Convert.ToString(dt.Rows[0]["Remark"]);
                od.TotalPrice = Convert.ToDecimal(dt.Rows[0]["TotalPrice"]);
                od.NeedPayMoney = Utils.Parse<decimal>(dt.Rows[0]["NeedPayMoney"], 0);
                od.LessMoney = Utils.Parse<decimal>(dt.Rows[0]["LessMoney"], 0);
                od.ProductPrice = Convert.ToDecimal(dt.Rows[0]["ProductPrice"]);
                od.CustomItemPrice = Convert.ToDecimal(dt.Rows[0]["CustomItemPrice"]);
                od.Discount = Convert.ToString(dt.Rows[0]["Discount"]);
                od.ShipPrice = Convert.ToDecimal(dt.Rows[0]["ShipPrice"]);
                od.AdvancePayment = Convert.ToDecimal(dt.Rows[0]["AdvancePayment"]);
                od.PaymentType = Convert.ToInt32(dt.Rows[0]["PaymentType"]);
                od.ShippingType = Convert.ToInt32(dt.Rows[0]["ShippingType"]);
                od.Score = Convert.ToInt32(dt.Rows[0]["Score"]);
                od.Weight = Convert.ToDecimal(dt.Rows[0]["Weight"]);
                od.Quantity = Convert.ToInt32(dt.Rows[0]["Quantity"]);
                // The flag is compared through its text form, so only a value that prints as "1"
                // counts as true.
                od.NeedInvoice = (Convert.ToString(dt.Rows[0]["NeedInvoice"]) == "1");
                od.TaxPrice = Convert.ToDecimal(dt.Rows[0]["TaxPrice"]);
                od.CltCharge = Convert.ToDecimal(dt.Rows[0]["CltCharge"]);
                od.PayType = Convert.ToInt32(dt.Rows[0]["PayType"]);
                od.Status = Convert.ToInt32(dt.Rows[0]["Status"]);
                od.ManageHistory = Convert.ToString(dt.Rows[0]["ManageHistory"]);
                od.LastModify = Convert.ToInt32(dt.Rows[0]["LastModify"]);
                od.OrderNo = Convert.ToString(dt.Rows[0]["OrderNo"]);
                od.Code = Convert.ToString(dt.Rows[0]["Code"]);
                od.IsAgentF = Convert.ToInt32(dt.Rows[0]["IsAgentF"]);
                od.IsAgentFContent = Convert.ToString(dt.Rows[0]["IsAgentFContent"]);
                od.IsShippingFree = Convert.ToInt32(dt.Rows[0]["IsShippingFree"]);
                od.Type = Convert.ToInt32(dt.Rows[0]["Type"]);
                od.Favourable = Convert.ToString(dt.Rows[0]["Favourable"]);
                od.ZtdNo = Convert.ToString(dt.Rows[0]["ZtdNo"]);
                od.IsToErp = (Convert.ToString(dt.Rows[0]["IsToErp"]) == "1");
                od.OrderType = Convert.ToInt32(dt.Rows[0]["OrderType"]);
                od.IsToMessage = (Convert.ToString(dt.Rows[0]["IsToMessage"]) == "1");
                od.AddMethod = Convert.ToInt32(dt.Rows[0]["AddMethod"]);
                od.UsedScore = Convert.ToInt32(dt.Rows[0]["UsedScore"]);
                od.ScoreAmount = Convert.ToDecimal(dt.Rows[0]["ScoreAmount"]);
                od.SupplierID = Convert.ToInt32(dt.Rows[0]["SupplierID"]);
                od.BuyerMobile = Utils.Parse<string>(dt.Rows[0]["BuyerMobile"], "");
                od.ReceiverMobile = Utils.Parse<string>(dt.Rows[0]["ReceiverMobile"], "");
                // The value is taken from the PayMentName column but stored in PayMemntName.
                od.PayMemntName = Utils.Parse<string>(dt.Rows[0]["PayMentName"], "");
                od.ShippingName = Utils.Parse<string>(dt.Rows[0]["ShippingName"], "");
                // CouponValue, like the other Utils.Parse reads, falls back to 0 when it cannot be
                // read as a decimal.
                od.CouponValue = Utils.Parse<decimal>(dt.Rows[0]["CouponValue"], 0);
            }
            return od;
        }

        /// <summary>
        /// 获得订单信息
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static OrderInfoDetails GetOrderInfoDetails(DataTable dt)
        {
            OrderInfoDetails od = new OrderInfoDetails();
            // An empty table gives back a new, unfilled OrderInfoDetails.
            if (dt.Rows.Count > 0)
            {
                // OrderID alone uses Convert.ToInt32, so it is the one field here that throws on
                // DBNull.
                od.OrderID = Convert.ToInt32(dt.Rows[0]["OrderID"]);
                od.MemberID = Utils.Parse<int>(dt.Rows[0]["MemberID"], 0);
                // Unlike the other reads here, OrderTime is parsed without an explicit default.
                od.OrderTime = Utils.Parse<DateTime>(dt.Rows[0]["OrderTime"]);
                od.ShipTime = Utils.Parse<string>(dt.Rows[0]["ShipTime"], "");
                od.BuyerName = Utils.Parse<string>(dt.Rows[0]["BuyerName"], "");
                od.BuyerPhone = Utils.Parse<string>(dt.Rows[0]["BuyerPhone"], "");
                od.BuyerMobile = Utils.Parse<string>(dt.Rows[0]["BuyerMobile"], "");
                od.BuyerEmail = Utils.Parse<string>(dt.Rows[0]["BuyerEmail"], "");
                od.BuyerAddress = Utils.Parse<string>(dt.Rows[0]["BuyerAddress"], "");
                od.BuyerPostalcode = Utils.Parse<string>(dt.Rows[0]["BuyerPostalcode"], "");
                od.ReceiverName = Utils.Parse<string>(dt.Rows[0]["ReceiverName"], "");
                od.ReceiverPhone = Utils.Parse<string>(dt.Rows[0]["ReceiverPhone"], "");
                od.ReceiverMobile = Utils.Parse<string>(dt.Rows[0]["ReceiverMobile"], "");
                od.ReceiverEmail = Utils.Parse<string>(dt.Rows[0]["ReceiverEmail"], "");
                od.ReceiverAddress = Utils.Parse<string>(dt.Rows[0]["ReceiverAddress"], "");
                od.ReceiverPostalcode = Utils.Parse<string>(dt.Rows[0]["ReceiverPostalcode"], "");
                od.Remark = Utils.Parse<string>(dt.Rows[0]["Remark"], "");
                od.TotalPrice = Utils.Parse<decimal>(dt.Rows[0]["TotalPrice"], 0);
                od.NeedPayMoney = Utils.Parse<decimal>(dt.Rows[0]["NeedPayMoney"], 0);
                od.LessMoney = Utils.Parse<decimal>(dt.Rows[0]["LessMoney"], 0);
                od.ProductPrice = Utils.Parse<decimal>(dt.Rows[0]["ProductPrice"], 0);
                od.CustomItemPrice = Utils.Parse<decimal>(dt.Rows[0]["CustomItemPrice"], 0);
                od.Discount = Utils.Parse<string>(dt.Rows[0]["Discount"], "");
                od.ShipPrice = Utils.Parse<decimal>(dt.Rows[0]["ShipPrice"], 0);
                od.AdvancePayment = Utils.Parse<decimal>(dt.Rows[0]["AdvancePayment"], 0);
                od.PaymentType = Utils.Parse<int>(dt.Rows[0]["PaymentType"], 0);
                od.ShippingType = Utils.Parse<int>(dt.Rows[0]["ShippingType"], 0);
                od.Score = Utils.Parse<int>(dt.Rows[0]["Score"], 0);
                od.Weight = Utils.Parse<decimal>(dt.Rows[0]["Weight"], 0);
                od.Quantity = Utils.Parse<int>(dt.Rows[0]["Quantity"], 0);
                // The flags are parsed as a byte with a default of 0 and count as true only when
                // the value equals 1, so NULL or non-numeric data reads as false.
                od.NeedInvoice = (Utils.Parse<byte>(dt.Rows[0]["NeedInvoice"], 0) == 1);
                od.TaxPrice = Utils.Parse<decimal>(dt.Rows[0]["TaxPrice"], 0);
                od.CltCharge = Utils.Parse<decimal>(dt.Rows[0]["CltCharge"], 0);
                od.PayType = Utils.Parse<int>(dt.Rows[0]["PayType"], 0);
                od.Status = Utils.Parse<int>(dt.Rows[0]["Status"], 0);
                od.ManageHistory = Utils.Parse<string>(dt.Rows[0]["ManageHistory"], "");
                od.LastModify = Utils.Parse<int>(dt.Rows[0]["LastModify"], 0);
                od.OrderNo = Utils.Parse<string>(dt.Rows[0]["OrderNo"], "");
                od.Code = Utils.Parse<string>(dt.Rows[0]["Code"], "");
                od.IsAgentF = Utils.Parse<int>(dt.Rows[0]["IsAgentF"], 0);
                od.IsAgentFContent = Utils.Parse<string>(dt.Rows[0]["IsAgentFContent"], "");
                od.IsShippingFree = Utils.Parse<int>(dt.Rows[0]["IsShippingFree"], 0);
                od.Type = Utils.Parse<int>(dt.Rows[0]["Type"], 0);
                od.Favourable = Utils.Parse<string>(dt.Rows[0]["Favourable"], "");
                od.ZtdNo = Utils.Parse<string>(dt.Rows[0]["ZtdNo"], "");
                od.IsToErp = (Utils.Parse<byte>(dt.Rows[0]["IsToErp"], 0) == 1);
                od.OrderType = Utils.Parse<int>(dt.Rows[0]["OrderType"], 0);
                od.IsToMessage = (Utils.Parse<byte>(dt.Rows[0]["IsToMessage"], 0) == 1);
                od.AddMethod = Utils.Parse<int>(dt.Rows[0]["AddMethod"], 0);
                od.UsedScore = Utils.Parse<int>(dt.Rows[0]["UsedScore"], 0);
                od.ScoreAmount = Utils.Parse<decimal>(dt.Rows[0]["ScoreAmount"], 0);
                od.ShippingName = Utils.Parse<string>(dt.Rows[0]["ShippingName"], "");
                // These shipping and payment-notification fields exist only on OrderInfoDetails;
                // each must still be a column of dt for the row indexer to succeed.
                od.QueryUrl = Utils.Parse<string>(dt.Rows[0]["QueryUrl"], "");
                od.PayNotifyID = Utils.Parse<int>(dt.Rows[0]["PayNotifyID"], 0);
                od.ShippingInvoiceID = Utils.Parse<int>(dt.Rows[0]["ShippingInvoiceID"], 0);
                od.ShipCompanyName = Utils.Parse<string>(dt.Rows[0]["ShipCompanyName"], "");
                od.ShippingNo = Utils.Parse<string>(dt.Rows[0]["ShippingNo"], "");
                // As in GetOrderDetails, the PayMentName column fills the PayMemntName property.
                od.PayMemntName = Utils.Parse<string>(dt.Rows[0]["PayMentName"], "");
                od.CouponValue = Utils.Parse<decimal>(dt.Rows[0]["CouponValue"], 0);
            }
            return od;
        }
    }
}
