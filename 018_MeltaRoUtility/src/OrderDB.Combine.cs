/*
 * Reports order statistics, turns an order's pay type and status into a display label, updates
 * payment fields, finds neighbouring order ids, and merges several of a member's orders into one
 * new order. Most combine queries use the same eligibility filter: Status 0, or Status 2 with
 * PayType 5 or 6. AddComOrder drives the merge. It normalises the id list with ToIdList, inserts a
 * new Orders row, moves OrderProduct and OrderPresent rows to the new id, and collapses duplicate
 * lines through ComOrderProduct and GetComOrderItems. Only after that does it delete the source
 * orders' invoices and the source orders. GetComCart and GetComTotal let callers preview the
 * merged cart and its totals before the merge runs.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using MeltaRo.DBUtility;
using MeltaRo.Common;


namespace MeltaRo.Utility
{
	public partial class OrderDB
	{
        // Date is declared once, in OrderDB.cs (the fuller one, yyMMdd with Getdate); this repeat stays out.
        // public string Date { get; set; }

        public string SearchOrderStatistical(string from, string to, string ptype, string stype)
        {
            // Returns "count,finishedCount,totalPrice,finishedTotalPrice" for one filtered set of
            // orders, or "" if no row is read.
            string result = "";
            // Each filter is added only when its argument is non-empty. The same filters appear in
            // both subqueries and in the outer Where, so all four figures cover the same orders.
            // "Where 1 = 1" lets every outer filter start with " And".
            string query = @"Select Count(OrderID) As Total,(Select Count(OrderID) from Orders where Status = " + (int)ORDER_STATUS.SUCCESSED + (from != "" ? " And OrderTime >= @from" : "") + (to != "" ? " And OrderTime <= @to" : "") + (ptype != "" ? " And PaymentType = @ptype" : "") + (stype != "" ? " And ShippingType = @stype" : "") + @") As FinishedTotal,
						IsNull(Sum(TotalPrice),0) As TotalPrice,IsNull((Select Sum(TotalPrice) from Orders Where Status = " + (int)ORDER_STATUS.SUCCESSED + (from != "" ? " And OrderTime >= @from" : "") + (to != "" ? " And OrderTime <= @to" : "") + (ptype != "" ? " And PaymentType = @ptype" : "") + (stype != "" ? " And ShippingType = @stype" : "") + @"),0) As FinishedTotalPrice From Orders Where 1 = 1" + (from != "" ? " And OrderTime >= @from" : "") + (to != "" ? " And OrderTime <= @to" : "") + (ptype != "" ? " And PaymentType = @ptype" : "") + (stype != "" ? " And ShippingType = @stype" : "");
            // All four parameters are created even when their filter is absent from the text. The
            // from day gets " 00:00:00" and the to day gets " 23:59:59", so the whole of the to
            // day is included.
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@from", from + " 00:00:00"),
                new SqlParameter("@to", to + " 23:59:59"),
                new SqlParameter("@ptype", ptype),
                new SqlParameter("@stype", stype)
            };
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query, parms);
            // An empty result string tells the caller no row came back.
            if (reader.Read())
            {
                // The sums are wrapped in IsNull(...,0), so GetDecimal reads 0 rather than NULL
                // when nothing matches. For counts 12 and 5 and sums 340 and 120.5 the result is
                // "12,5,340.00,120.50".
                result += reader.GetInt32(0).ToString() + ",";
                result += reader.GetInt32(1).ToString() + ",";
                result += reader.GetDecimal(2).ToString("f2") + ",";
                result += reader.GetDecimal(3).ToString("f2");
            }
            reader.Close();
            return result;
        }

        /// <summary>
        /// Category overload that sums OrderProduct.SubPrice over all orders in the date range, and
        /// separately over SUCCESSED orders only. It returns "total,finishedTotal".
        /// </summary>
        public string SearchOrderStatistical(string from, string to, string catID)
        {
            string result = "";
            // A line matches when its category number starts with catID's category number: the
            // Cast plus '%' builds a LIKE prefix, so nested categories are included. Utils.dbo is
            // placed before each f_GetCategoryNo call.
            string query = @"Select IsNull(Sum(SubPrice),0) As Total,IsNull((Select Sum(SubPrice) From Orders,OrderProduct where Orders.Status = "
                + (int)ORDER_STATUS.SUCCESSED + (from != "" ? " And Orders.OrderTime >= @from" : "") + (to != "" ? " And Orders.OrderTime <= @to" : "") + @" And "+Utils.dbo
                +"f_GetCategoryNo(CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo(@catID) As nvarchar(30)) + '%') And Orders.OrderID = OrderProduct.OrderID),0) As FinishedTotal From Orders,OrderProduct Where 1 = 1" + (from != "" ? " And Orders.OrderTime >= @from" : "") + (to != "" ? " And Orders.OrderTime <= @to" : "") + @" And "
                + Utils.dbo + "f_GetCategoryNo(CategoryID) Like (Cast(" + Utils.dbo + "f_GetCategoryNo(@catID) As nvarchar(30)) + '%') And Orders.OrderID = OrderProduct.OrderID";
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@from", from + " 00:00:00"),
                new SqlParameter("@to", to + " 23:59:59"),
                new SqlParameter("@catID", catID)
            };
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query, parms);
            if (reader.Read())
            {
                // The decimals are written with plain ToString, so they keep the scale returned by
                // SQL rather than the two-decimal "f2" format of the other overload.
                result += reader.GetDecimal(0).ToString() + ",";
                result += reader.GetDecimal(1).ToString();
            }
            reader.Close();
            return result;
        }

		/// <summary>
		/// Returns at most ten products from SUCCESSED orders in the category subtree. Rows are
		/// grouped by product id, name and Hits, and ranked by summed quantity, with ties broken by
		/// Hits and then SubPrice.
		/// </summary>
		public DataTable SearchOrderTopStatistical(string from, string to, string catID)
        {
            string query = @"Select Top 10orderproduct.productid,OrderProduct.ProductName,Hits,Sum(OrderProduct.Quantity) As Quantity,Sum(SubPrice) As SubPrice From OrderProduct,Orders,Product Where "
                   + Utils.dbo +"f_GetCategoryNo(product.CategoryID) Like (Cast("+Utils.dbo+"f_GetCategoryNo(@catID) As nvarchar(30)) + '%') and OrderProduct.OrderID = Orders.OrderID and product.productid=orderproduct.productid And Orders.Status = " + (int)ORDER_STATUS.SUCCESSED + (from != "" ? " And Orders.OrderTime >= @from" : "") + (to != "" ? " And Orders.OrderTime <= @to" : "") + @" Group By OrderProduct.productid,orderproduct.productname,Hits Order By Quantity Desc,Hits Desc,SubPrice Desc";
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@from", from + " 00:00:00"),
                new SqlParameter("@to", to + " 23:59:59"),
                new SqlParameter("@catID", catID)
            };
			
            // Only the first table of the returned DataSet is used.
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, query, parms).Tables[0];
        }

		/// <summary>
		/// Maps payType and status to a Chinese label. Only ONLINE orders that are NOT_PAY and have
		/// a non-zero orderID get an extra pay-now link. A status outside the listed values returns
		/// "".
		/// </summary>
		public string GetStatusString(int orderID,int payType, int paymentID, int status)
		{
			string result = "";
			switch(payType)
			{
                case (int)PAY_TYPE.ONLINE:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
							result = "未付款";
							// An orderID of 0 gives the plain unpaid label with no link.
							if (orderID != 0)
							{
								string url = "Pay.aspx?OrderID="+orderID ;
								// Action is 2 when no payment is chosen yet (paymentID 0) and 1
								// otherwise. For example, orderID 57 with paymentID 0 gives
								// "Pay.aspx?OrderID=57&Action=2".
								if(paymentID == 0)
								{
									url+="&Action=2";
								}
								else
								{
									url+="&Action=1";
								}
								// The href is "/" + ShopFolder + url, so ShopFolder must be empty
								// or end in "/" for the path to join. "shop/" gives
								// "/shop/Pay.aspx?...".
								result +="-<a href=\"/"+ConfigurationSettings.AppSettings["ShopFolder"]+url+"\" class=\"pay_now\">立即支付</a>";
							}
							break;
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
							result = "部分付款";
							break;
                        case (int)ORDER_STATUS.PAYED:
							result = "已付款";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;
                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;
					};
					break;

                // CUSTOM_PAY, BILL_PAY, BANK_REMITTANCE and the default branch share the ONLINE
                // labels but never add a link.
                case (int)PAY_TYPE.CUSTOM_PAY:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
							result = "未付款";
							break;
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
							result = "部分付款";
							break;
                        case (int)ORDER_STATUS.PAYED:
							result = "已付款";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;
                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;
					};
					break;

                case (int)PAY_TYPE.BILL_PAY:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
							result = "未付款";
							break;
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
							result = "部分付款";
							break;
                        case (int)ORDER_STATUS.PAYED:
							result = "已付款";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;
                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;
					};
					break;

                case (int)PAY_TYPE.BANK_REMITTANCE:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
							result = "未付款";
							break;
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
							result = "部分付款";
							break;
                        case (int)ORDER_STATUS.PAYED:
							result = "已付款";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;
                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;
					};
					break;

                // For pay-on-arrival types, NOT_PAY, NOT_PAYFOR_ALL and PAYED all fall through to
                // the same "未确认" (unconfirmed) label, because payment state is not shown before
                // confirmation.
                case (int)PAY_TYPE.ARRIVAL_PAY:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
                        case (int)ORDER_STATUS.PAYED:
							result = "未确认";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;

                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;

					};
					break;

                // Uses the same label table as ARRIVAL_PAY, including the three grouped
                // unconfirmed statuses.
                case (int)PAY_TYPE.ARRIVAL_CONFIRM_PAY:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
                        case (int)ORDER_STATUS.PAYED:
							result = "未确认";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;

                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;
					};
					break;
				
				// Any payType not listed above gets the ordinary labels with no link.
				default:
					switch(status)
					{
                        case (int)ORDER_STATUS.NOT_PAY:
							result = "未付款";
							break;
                        case (int)ORDER_STATUS.NOT_PAYFOR_ALL:
							result = "部分付款";
							break;
                        case (int)ORDER_STATUS.PAYED:
							result = "已付款";
							break;
                        case (int)ORDER_STATUS.CONFIRMED:
							result = "已确认";
							break;
                        case (int)ORDER_STATUS.PICK_GOODS:
							result = "正在配货";
							break;
                        case (int)ORDER_STATUS.NOT_SHIPPING_ALL:
							result = "部分发货";
							break;
                        case (int)ORDER_STATUS.SHIPPED:
							result = "已发货";
							break;
                        case (int)ORDER_STATUS.SIGNED:
							result = "已签收";
							break;
                        case (int)ORDER_STATUS.WAITING_REIMBURSING:
							result = "等待退款";
							break;
                        case (int)ORDER_STATUS.REIMBURSED:
							result = "已退款";
							break;
                        case (int)ORDER_STATUS.CANCELED:
							result = "交易取消";
							break;
                        case (int)ORDER_STATUS.FAILED:
							result = "交易失败";
							break;
                        case (int)ORDER_STATUS.SUCCESSED:
							result = "交易完成";
							break;
					}
					break;
			}
			// result is still "" if status matched no case.
			return result;
		}

		/// <summary>
		/// The paymentID argument is written to the PaymentType column, unlike UpdatePayType, which
		/// writes PayType. The return value is the number of rows affected.
		/// </summary>
		public int UpdatePayment(int orderID,int paymentID)
		{
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Orders set PaymentType = " + paymentID + " where OrderID = " + orderID);
		}

		/// <summary>
		/// Sets the pay, shipping and status fields and recomputes TotalPrice on the server from
		/// the stored ProductPrice and CustomItemPrice plus the new shipping price. For example,
		/// 100 + 5 + 10 gives 115.
		/// </summary>
		public int UpdatePayType(int orderID, int payTypeID,int shippingID, decimal shippingPrice, string ztdNo, int status,int isShippingFree)
		{
			string query;
			
			// A null ztdNo concatenates as an empty string, so ZtdNo is stored as ''.
			query = "update Orders set PayType = " + payTypeID + ",ShippingType = " + shippingID + ",ShipPrice = " + shippingPrice + ",ZtdNo = '" + (ztdNo == null ? null : ztdNo.Replace("'","''")) + "',Status=" + status 
				+ ",TotalPrice = (ProductPrice+CustomItemPrice+" + shippingPrice + ")"
				+",IsShippingFree = " + isShippingFree + " where OrderID = " + orderID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}

        /// <summary>
        /// keys is inserted verbatim after "where" and is followed by " and", so it must be a
        /// complete condition such as "1=1". isNext looks for the largest smaller OrderID, and
        /// otherwise the smallest larger one.
        /// </summary>
        public int GetPreNextOrderID(int orderID, string keys, bool isNext)
        {
            string query = "select top 1 OrderID from Orders where " + keys;
            if (isNext)
                query += " and OrderID < " + orderID + " order by OrderID desc";
            else
                query += " and OrderID > " + orderID + " order by OrderID asc";
            // ExecuteScalar gives null when no row matches, which is returned as 0. The (int) cast
            // requires OrderID to come back as an int.
            object orderIDObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query);
            return (orderIDObj != null && orderIDObj.ToString() != "" ? (int)orderIDObj : 0);
        }

		/// <summary>
		/// True when the order passes the combine eligibility filter. count() always yields an int,
		/// so the unboxing cast holds.
		/// </summary>
		public bool GetIsCanCombine(int orderID)
		{
			string query = "select count(OrderID) from Orders where (Orders.Status = 0 or (Orders.Status = 2 and PayType IN(5,6))) and OrderID = " + orderID;
			return ((int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query) > 0);
		}

		/// <summary>
		/// Lists every eligible order of the member, which is the candidate set for a merge.
		/// </summary>
		public DataTable GetCombineOrders(int memberID)
		{
            string query = "select OrderID,OrderNo,TotalPrice,ProductPrice,OrderTime,ReceiverName,PayType,PaymentType,Status from Orders where (Orders.Status = 0 or (Orders.Status = 2 and PayType IN(5,6))) and MemberID = " + memberID;
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}

		/// <summary>
		/// The returned reader stays open. The caller must Close it, as GetComCart does after each
		/// row.
		/// </summary>
		public SqlDataReader GetPdtInfos(int productID)
		{
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "select ProductName,CategoryID,ProductNo,ThumbnailImg,Score from Product where ProductID = " + productID);
		}

		/// <summary>
		/// Builds the preview cart for one Ptype from the merged lines of the given orders. Each
		/// grouped line from GetComOrderItems is enriched with product details read through a
		/// second reader per row.
		/// </summary>
		public DataTable GetComCart(int memberID, string orderIDs, int ptype)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("ProductID", typeof(int));
			dt.Columns.Add("ProductName", typeof(string));
			dt.Columns.Add("ProductNo", typeof(string));
			dt.Columns.Add("UnitPrice", typeof(decimal));
			dt.Columns.Add("Quantity", typeof(int));
			dt.Columns.Add("ThumbnailImg", typeof(string));
			// CategoryID is typed decimal here and parsed with decimal.Parse below.
			dt.Columns.Add("CategoryID", typeof(decimal));
			dt.Columns.Add("Score", typeof(int));
			dt.Columns.Add("ProductSpecs", typeof(string));
			dt.Columns.Add("GoodsID", typeof(int));
			dt.Columns.Add("UsedScore", typeof(int));
			dt.Columns.Add("GiftScore", typeof(int));

			OrderDB odb = new OrderDB();
			SqlDataReader dr = odb.GetComOrderItems(memberID, orderIDs, ptype);
			while(dr.Read())
			{
				DataRow row = dt.NewRow();
				// Values go through ToString and Parse, so a NULL column becomes "" and Parse
				// throws a FormatException.
				row["ProductID"] = int.Parse(dr["ProductID"].ToString());
				// UnitPrice is the group average from GetComOrderItems. Lines priced 10 and 12
				// give 11.
				row["UnitPrice"] = decimal.Parse(dr["UnitPrice"].ToString());
				row["Quantity"] = int.Parse(dr["Quantity"].ToString());
				row["ProductSpecs"] = dr["ProductSpecs"].ToString();
				row["GoodsID"] = int.Parse(dr["GoodsID"].ToString());
				row["UsedScore"] = int.Parse(dr["UsedScore"].ToString());
				row["GiftScore"] = int.Parse(dr["GiftScore"].ToString());

				SqlDataReader pdr = odb.GetPdtInfos(int.Parse(dr["ProductID"].ToString()));
				// If the product row no longer exists, ProductName, ProductNo, ThumbnailImg,
				// CategoryID and Score stay DBNull in the cart row.
				if(pdr.Read())
				{
					row["ProductName"] = pdr["ProductName"].ToString();
					row["ProductNo"]= pdr["ProductNo"].ToString();
					row["ThumbnailImg"] = pdr["ThumbnailImg"].ToString();
					row["CategoryID"] = decimal.Parse(pdr["CategoryID"].ToString());
					row["Score"] = int.Parse(pdr["Score"].ToString());
				}
				pdr.Close();
				dt.Rows.Add(row);
			}
			dr.Close();
			return dt;
		}

		/// <summary>
		/// Sums any Orders column over the member's eligible orders in orderIDs. A "]" in the name
		/// is doubled inside the brackets so it stays part of the identifier.
		/// </summary>
		public object GetComTotal(int memberID, string orderIDs, string columnName)
		{
			// Without parentheses SQL binds AND before OR, so this filter equals the parenthesised
			// one used elsewhere.
			object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select sum([" + columnName.Replace("]", "]]") + "]) from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = "+memberID+" and OrderID in (" + ToIdList(orderIDs) + ")");
			// A NULL sum returns a boxed int 0, while a real sum returns the column's own type, so
			// callers must convert rather than cast.
			return (result != null && result.ToString() != "" ? result : 0);
		}

		/// <summary>
		/// Splits on commas, trims, parses each entry as an int and rejoins them, so " 3, 7,12"
		/// becomes "3,7,12". An empty entry, an empty input or a non-number throws FormatException,
		/// and a value past int range throws OverflowException.
		/// </summary>
		private static string ToIdList(string ids)
		{
			string[] parts = ids.Split(',');
			for (int i = 0; i < parts.Length; i++)
				parts[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			return string.Join(",", parts);
		}
		/// <summary>
		/// Creates the combined order and moves the sub-orders' content into it. Every string
		/// argument must be non-null, because each is quoted through Replace.
		/// </summary>
		public int AddComOrder(int memberID, int orderID, string subOrderIDs,
			string shipTime, string receiverName, string receiverPhone, string receiverEmail,
			string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice,
			decimal productPrice, string discount, decimal shipPrice, decimal advancePayment, int paymentType,
			int shippingType, int score, decimal weight, int quantity, bool needInvoice, decimal taxPrice,
			decimal cltCharge, int payType, int status, string manageHistory, string lastModify, string areaCode,
			string code, int isAgentF, string isAgentFContent, int isShippingFree, int type, string favourable, string ztdNo, int usedScore, decimal scoreAmout)
		{
			// The list is normalised once here. The helpers normalise it again, which leaves
			// "3,7,12" unchanged.
			subOrderIDs = ToIdList(subOrderIDs);
			// Max(OrderID) + 1 is NULL on an empty table, which ToString turns into "", so the
			// fixed fallback id is used.
			string orderIDCom = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderID) + 1 FROM Orders").ToString();
			int newOrderID = int.Parse((orderIDCom == "" ? "3221813" : orderIDCom.ToString()));
            // The default order number is built from the orderID argument, not from newOrderID.
            string orderNo = GetOrderNo(orderID);

            PaymentDB pdb = new PaymentDB();
            PaymentDetails pd = pdb.GetPaymentDetails(paymentType);
            // The number is Date followed by orderID padded to four digits: 57 gives Date +
            // "0057". Longer ids such as 12345 are not cut.
            if (pd.InterfaceID == 10)
            {
                orderNo = Date + orderID.ToString().PadLeft(4, '0');                
            }
            // random.Next(9) yields 0 to 8, so each of the six digits after the yyMMdd stamp is in
            // that range.
            if (pd.InterfaceID == 12)
            {
                Random random = new Random();
                orderNo = DateTime.Now.ToString("yyMMdd");
                for (int i = 0; i < 6; i++)
                    orderNo += random.Next(9).ToString();
            }
            // Uses the first "|"-separated segment of the payment's UserID plus a number from
            // 100000 to 999998.
            if (pd.InterfaceID == 13)
            {
                Random random = new Random();
                string randomDigits = random.Next(100000, 999999).ToString();
                orderNo = pd.UserID.Split('|')[0].ToString() + randomDigits;
            }
			
			// Buyer fields are stored empty; CustomItemPrice, IsToErp, OrderType and IsToMessage
			// are stored as 0. OrderTime uses the sortable "s" format, and quotes in string values
			// are doubled.
			string query = @"INSERT INTO Orders (OrderID,MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,
			BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,
			Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,TaxPrice,
			CltCharge,PayType,Status,ManageHistory,LastModify,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,Type,Favourable,ZtdNo,
            IsToErp,OrderType,IsToMessage,UsedScore,ScoreAmount) VALUES ("
			
			+newOrderID+","+memberID+",'"+DateTime.Now.ToString("s")+"','"+shipTime.Replace("'","''")+"','','','','','','"
			+receiverName.Replace("'","''")+"','"+receiverPhone.Replace("'","''")+"','"+receiverEmail.Replace("'","''")+"','"+receiverAddress.Replace("'","''")
			+"','"+receiverPostalcode.Replace("'","''")+"','"+remark.Replace("'","''")+"',"+totalPrice+","+productPrice+","+0+",'"+discount.Replace("'","''")+"',"+shipPrice+","+advancePayment+","+paymentType+","
			+shippingType+","+score+","+weight+","+quantity+","+(needInvoice?1:0)+","+taxPrice+","
			+cltCharge+","+payType+","+status+",'"+manageHistory.Replace("'","''")+"','"+lastModify.Replace("'","''")+"','"+orderNo+"','"+code.Replace("'","''")+"',"
			+isAgentF+",'"+isAgentFContent.Replace("'","''")+"',"+isShippingFree+","+type+",'"+favourable.Replace("'","''")+"','"+
			ztdNo.Replace("'","''")+"',0,0,0,"+usedScore+","+scoreAmout+")";

			// newOrderID is returned whether or not the insert affected a row.
			int ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
			if(ret > 0)
			{
				// The order of these steps matters. The move queries select source ids through
				// Orders with the eligibility filter, so they must run before DeleteOrders.
				// ComOrderProduct also reads through that filter, so the new order itself must be
				// inserted with an eligible Status and PayType for its duplicate lines to be
				// merged.
				UpdateOrderProduct(memberID, newOrderID, subOrderIDs);
				ComOrderProduct(newOrderID, memberID);
				new CouponsOrderItemsDB().UpdateCouponsOrderItems(memberID, newOrderID, subOrderIDs, orderNo);
				new GiftOrderItemsDB().UpdateGiftOrderItems(memberID, newOrderID, subOrderIDs, orderNo);
				UpdateOrderPresent(memberID, newOrderID, subOrderIDs);
				ComOrderPresent(newOrderID, memberID);
				new OrderInvoiceDB().DeleteInvoiceByOrderID(subOrderIDs);
				DeleteOrders(subOrderIDs);
			}
			return newOrderID;
		}
        /// <summary>
        /// Reassigns OrderPresent rows from the eligible source orders to the new order and returns
        /// the count of rows updated.
        /// </summary>
        private int UpdateOrderPresent(int memberID, int newOrderID, string orderIDs)
        {
            string query = @"update OrderPresent set OrderID = " + newOrderID + " where OrderID in (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in ("+ToIdList(orderIDs)+"))";
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
        }
		/// <summary>
		/// Same reassignment for OrderProduct rows. Ineligible or foreign ids in the list are left
		/// untouched by the subquery.
		/// </summary>
		private int UpdateOrderProduct(int memberID, int newOrderID, string orderIDs)
		{
			string query = @"update OrderProduct set OrderID = " + newOrderID + " where OrderID in (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in ("+ToIdList(orderIDs)+"))";
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);			
		}

		/// <summary>
		/// Groups lines by product id, specs, goods id and the descriptive columns. Sum counts the
		/// lines merged into a group, while UnitPrice and GiftUnitScore are per-line averages
		/// (total divided by line count). The returned reader is open and must be closed by the
		/// caller.
		/// </summary>
		public SqlDataReader GetComOrderItems(int memberID, string orderIDs, int ptype)
		{
			string query = @"Select ProductID,ProductName,ProductNo,ThumbnailImg,CategoryID,BrandID,Sum(Quantity) As Quantity,Sum(UnitPrice)/Count(ProductID) As UnitPrice,Sum(SubPrice) As SubPrice,Count(ProductID) As Sum,";
			query += "ProductSpecs,GoodsID,Sum(UsedScore) as UsedScore,Sum(GiftScore)/Count(ProductID) as GiftUnitScore,Sum(GiftScore) as GiftScore ";
			query += "From OrderProduct ";
			query += @"Where OrderID In (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in ("+ToIdList(orderIDs)+")) and OrderProduct.Ptype = "+ptype+" Group By ProductID,ProductSpecs,GoodsID,ProductName,ProductNo,ThumbnailImg,CategoryID,BrandID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query);
		}

		/// <summary>
		/// Total quantity of one Ptype across the eligible orders. A NULL sum becomes "" and is
		/// returned as 0.
		/// </summary>
		public int GetQtyByPtype(int memberID, string orderIDs, int ptype)
		{
			string query = "select sum(Quantity) From OrderProduct ";
			query += @"Where OrderID In (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in (" + ToIdList(orderIDs) + ")) and OrderProduct.Ptype = "+ptype;
			string qty = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, query).ToString();
			return (qty != "" ? int.Parse(qty): 0);
		}

		/// <summary>
		/// Collapses duplicate lines in the new order. Each group with more than one line is
		/// deleted and replaced by a single line carrying the group totals. For example, lines of 2
		/// at 10 (SubPrice 20) and 1 at 10 (SubPrice 10) become one line of 3 at 10 with SubPrice
		/// 30.
		/// </summary>
		private void ComOrderProduct(int orderID, int memberID)
		{
			// Passing orderID as the id list limits the grouping to the new order. Ptype 1 lines
			// are handled first, then Ptype 2.
			SqlDataReader dr = GetComOrderItems(memberID,orderID.ToString(),1);
			while(dr.Read())
			{
				// Groups of a single line are already unique and are left as they are.
				if(int.Parse(dr["Sum"].ToString()) > 1)
				{
					// The delete removes every Ptype 1 line matching the group's identifying
					// columns. The AddOrderProduct call then writes the one merged line with the
					// summed quantity, SubPrice and UsedScore and the averaged unit price.
					string query = @"delete from OrderProduct where OrderID = " + orderID + " and ProductID = "+dr["ProductID"].ToString()+" and ProductName = '"+dr["ProductName"].ToString().Replace("'","''")+"' and ProductNo = '"+dr["ProductNo"].ToString().Replace("'","''")+"' and ThumbnailImg = '"+dr["ThumbnailImg"].ToString().Replace("'","''")+"' and CategoryID = "+dr["CategoryID"].ToString()+" and BrandID = "+dr["BrandID"].ToString()+" and GoodsID = "+dr["GoodsID"].ToString()+" and Ptype = 1";
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
					AddOrderProduct(orderID, int.Parse(dr["ProductID"].ToString()), "", int.Parse(dr["Quantity"].ToString()), decimal.Parse(dr["UnitPrice"].ToString()), decimal.Parse(dr["SubPrice"].ToString()), 0, "", false
						,dr["ProductName"].ToString(), dr["ProductSpecs"].ToString(), dr["ProductNo"].ToString(), dr["ThumbnailImg"].ToString(), int.Parse(dr["CategoryID"].ToString()), int.Parse(dr["BrandID"].ToString()), int.Parse(dr["GoodsID"].ToString()), int.Parse(dr["UsedScore"].ToString()), 1, 0, 0);
				}
			}
			dr.Close();
			// The Ptype 2 pass deletes on product id, name and number only. The replacement line
			// has zero prices and carries the averaged GiftUnitScore.
			SqlDataReader dr2 = GetComOrderItems(memberID,orderID.ToString(),2);
			while(dr2.Read())
			{
				if(int.Parse(dr2["Sum"].ToString()) > 1)
				{
					string query = @"delete from OrderProduct where OrderID = " + orderID + " and ProductID = "+dr2["ProductID"].ToString()+" and ProductName = '"+dr2["ProductName"].ToString().Replace("'","''")+"' and ProductNo = '"+dr2["ProductNo"].ToString().Replace("'","''")+"' and Ptype = 2";
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, query);
					AddOrderProduct(orderID, int.Parse(dr2["ProductID"].ToString()), "", int.Parse(dr2["Quantity"].ToString()), 0, 0, 0, "", false
						,dr2["ProductName"].ToString(), "", dr2["ProductNo"].ToString(), dr2["ThumbnailImg"].ToString(), 0, 0, 0, 0, 2, int.Parse(dr2["GiftUnitScore"].ToString()), 1);
				}
			}
			// Each reader is closed before the next one opens or the method returns.
			dr2.Close();
		}
	}
}
