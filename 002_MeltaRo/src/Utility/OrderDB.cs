/*
 * Data access for shop orders: it builds SQL text for the Orders, OrderProduct and
 * OrderProductItem tables, runs it through the MeltaRoDB helpers, and returns row counts, scalars,
 * open readers, DataTables or filled detail objects. Creating an order goes through AddOrder. It
 * picks the next OrderID, builds an order number from a configured rule or from the payment
 * interface, and inserts the order. It then calls AddOrderProduct for each line, which calls
 * AddOrderProductItem for each custom field item. Status updates append to a ManageHistory text
 * read back through GetOrderManageHistory, while LastModify holds the member ID that
 * GetOrderManagerMemberID returns. Most write methods return rows affected, or -1 when the call
 * throws.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
	
namespace MeltaRo.Utility
{
	/// <summary>
	/// OrderDB 的摘要说明。
	/// </summary>
	public class OrderDB
	{
		/// <summary>
		/// Cached date prefix for order numbers. It is null until the Date getter or setter first
		/// fills it; after that the getter returns the same text for the life of this instance.
		/// </summary>
		private string date;
		/// <summary>
		/// Static, so the lock in AddOrder is shared by every OrderDB instance in the process, not
		/// just one object.
		/// </summary>
		private static readonly object addOrderLock = new object();

		
		/// <summary>
		/// Date text in yyMMdd form with its first two characters swapped by Getdate; AddOrder puts
		/// it in front of the padded order ID for payment interface 10.
		/// </summary>
		public string Date
		{
			get
			{
				// Lazy fill: the first read uses today's date, and later reads reuse that cached
				// value even after the day changes.
				if (date == null)
				{
					date = DateTime.Now.ToString("yyMMdd");
					date=Getdate(date);
				}
				return date;
			}
			set
			{
				// Only a trimmed value of exactly 8 characters is parsed; anything else, including
				// null, falls back to today's date.
				if (value == null || value.Trim().Length != 8)
				{
					date = DateTime.Now.ToString("yyMMdd");
					date=Getdate(date);
				}
				else
				{
					try
					{
						String sDate = value.Trim();
						// The value is read as yyyyMMdd, rebuilt with dashes as yyyy-MM-dd so
						// DateTime.Parse accepts it, then written back as yyMMdd, which drops the
						// century digits before the swap.
						date=DateTime.Parse(sDate.Substring(0,4) + "-" + sDate.Substring(4,2) + "-" + sDate.Substring(6,2)  ).ToString("yyMMdd");
						date=Getdate(date);
					}
					catch
					{
						// Any parse failure, such as non-digits or an impossible month or day,
						// also falls back to today's date, so the setter always leaves a value.
						date = DateTime.Now.ToString("yyMMdd");
						date=Getdate(date);
					}
				}
			}
		}
		

		/// <summary>
		/// Swaps the first two characters and keeps characters 2 to 5, so "123456" becomes
		/// "213456". The input needs at least six characters or Substring throws, and anything past
		/// the sixth is dropped.
		/// </summary>
		public string Getdate(string date)
		{
			string abc=date;
			string abc1=date;
			abc=abc.Substring(0,1);
			abc1=abc1.Substring(1,1);
			// The second character (abc1) is placed before the first (abc); characters 2 to 5 are
			// appended next.
			abc=abc1+abc;
			abc1=date.Substring(2,4);
			abc=abc+abc1;
			return abc;
		}

		/// <summary>
		/// Wraps a string argument as a SqlParameter, turning null into an empty string so the
		/// parameter always carries a value.
		/// </summary>
		private static SqlParameter MakeParameter(string name, string value)
		{
			return new SqlParameter(name, (value == null) ? "" : value);
		}

		/// <summary>
		/// 增加一个订购商品记录。
		/// 增加前请确定以下条件：
		/// （1）数据库中没有记录相同ProductID的记录。
		/// （2）要增加的数据与订单匹配，即订单中存在要增加数据的OrderID记录。
		/// （3）待增加记录的OrderID和ProductID未占用。
		/// </summary>
		public int AddItemToOrder(int orderID, int productID, int quantity, decimal unitPrice, decimal subPrice, string remark)
		{
			// Numeric arguments go into the SQL text through their default ToString, while only
			// Remark is passed as a parameter; all four status flags start at 0.
			string strSql = "INSERT INTO OrderProduct (OrderID,ProductID,Quantity,UnitPrice,SubPrice,Remark,IsConfirmed,IsPayed,IsShipped,IsFinished) VALUES (" + orderID + "," + productID + "," + quantity + "," + unitPrice + "," + subPrice + ",@Remark,0,0,0,0)";
			int result = 0;
			try
			{
				// ExecuteNonQuery gives the count of inserted rows, normally 1.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@Remark", remark)});
			}
			catch
			{
				// -1 tells the caller the insert threw, whatever the cause.
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取全部或部分的订单列表。
		/// </summary>
		public SqlDataReader GetOrders()
		{
			// Returns an open reader over every order, lowest OrderID first; the caller closes it.
			string strSql = "SELECT * FROM Orders ORDER BY OrderID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取某个订单的处理人ID。
		/// </summary>
		public int GetOrderManagerMemberID(int orderID)
		{
			int result = 0;

			try
			{
				// LastModify is written by UpdateOrderManager and by the status-setting
				// UpdateOrder overloads. A missing order or a value that does not parse as int
				// lands in the empty catch, and the method returns 0.
				result=int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT LastModify FROM Orders WHERE OrderID = " + orderID).ToString());
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// 获取订单详细信息。
		/// </summary>
		public OrderDetails GetOrderDetails(int orderID)
		{
			// Each field below is read by its position in this column list, so adding or
			// reordering columns here means changing the ordinal reads to match.
			string strSql = "SELECT OrderID,MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,InvoiceHead,IsCancelled,IsConfirmed,PayStatus,ShippingStatus,IsFinished,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,IsToMessage FROM Orders WHERE	OrderID = " + orderID ;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			OrderDetails orderDetails = new OrderDetails();

			// When no row matches, the method returns a new OrderDetails with default values
			// rather than null.
			if(reader.HasRows)
			{
				reader.Read();
				// OrderID is taken from the argument, not read from column 0.
				orderDetails.OrderID = orderID;
				orderDetails.MemberID = reader.GetInt32(1);
				orderDetails.OrderTime = reader.GetDateTime(2);
				orderDetails.ShipTime = reader.GetString(3);
				orderDetails.BuyerName = reader.GetString(4);
				orderDetails.BuyerPhone = reader.GetString(5);
				orderDetails.BuyerEmail = reader.GetString(6);
				orderDetails.BuyerAddress = reader.GetString(7);
				orderDetails.BuyerPostalcode = reader.GetString(8);
				orderDetails.ReceiverName = reader.GetString(9);
				orderDetails.ReceiverPhone = reader.GetString(10);
				orderDetails.ReceiverEmail = reader.GetString(11);
				orderDetails.ReceiverAddress = reader.GetString(12);
				orderDetails.ReceiverPostalcode = reader.GetString(13);
				orderDetails.Remark = reader.GetString(14);
				orderDetails.TotalPrice = reader.GetDecimal(15);
				orderDetails.ProductPrice = reader.GetDecimal(16);
				orderDetails.CustomItemPrice = reader.GetDecimal(17);
				orderDetails.Discount = reader.GetString(18);
				orderDetails.ShipPrice = reader.GetDecimal(19);
				orderDetails.AdvancePayment = reader.GetDecimal(20);
				orderDetails.PaymentType = reader.GetInt32(21);
				orderDetails.ShippingType = reader.GetInt32(22);
				orderDetails.Score = reader.GetInt32(23);
				orderDetails.Weight = reader.GetDecimal(24);
				orderDetails.Quantity = reader.GetInt32(25);
				// Flag columns become bool by comparing their text form to "1"; any other value
				// gives false.
				orderDetails.NeedInvoice = (reader.GetValue(26).ToString() == "1") ? true : false;
				orderDetails.InvoiceHead = reader.GetString(27);
				orderDetails.IsCancelled = (reader.GetValue(28).ToString() == "1") ? true : false;
				orderDetails.IsConfirmed = (reader.GetValue(29).ToString() == "1") ? true : false;
				orderDetails.PayStatus = reader.GetInt32(30);
				orderDetails.ShippingStatus = reader.GetInt32(31);
				orderDetails.IsFinished = (reader.GetValue(32).ToString() == "1") ? true : false;
				orderDetails.OrderNo=reader.GetString(33);
				orderDetails.Code=reader.GetString(34);
				orderDetails.IsAgentF=reader.GetInt32(35);
				orderDetails.IsAgentFContent=reader.GetString(36);
				orderDetails.IsShippingFree=reader.GetInt32(37);
				orderDetails.IsToMessage = (reader.GetValue(38).ToString() == "1") ? true : false;
			}
			// The reader is closed on both paths, after the row has been copied out.
			reader.Close();
			return orderDetails;
		}

		/// <summary>
		/// 新增加一个订单记录。
		/// </summary>
		public int AddOrder(int memberID, string cartID, DateTime orderTime, string shipTime, string buyerName, string buyerPhone, string buyerEmail, string buyerAddress, string buyerPostalcode, string receiverName, string receiverPhone, string receiverEmail, string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice, decimal productPrice, decimal customItemPrice, string discount, decimal shipPrice, decimal advancePayment, int paymentType, int shippingType, int score, decimal weight, int quantity, bool needInvoice, string invoiceHead, bool isCancelled, bool isConfirmed, int payStatus, int shippingStatus, bool isFinished, int orderType, string areaCode, string code, int isAgentF, string isAgentFContent, int isShippingFree, int type, bool isToMessage)
		{
			// Every AddOrder call in the process runs inside this lock one at a time, from reading
			// the next OrderID through adding the order lines.
			lock (addOrderLock)
			{
			// Max(OrderID) + 1 is NULL on an empty Orders table; its text is then empty, and the
			// next line turns that into order 1.
			string newID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderID) + 1 FROM Orders").ToString();
			int orderID = int.Parse((newID == "") ? "1" : newID.ToString());

			#region "订单编码"

			// The default order number comes from number rule 1 in the configuration, expanded by
			// GetOrderNo with the new ID, the current time and the area code. The interface checks
			// below may replace it.
			ConfigDB configDB = new ConfigDB();
			string numberRule = configDB.GetOrderNumberRule(1);
			string orderNo = GetOrderNo(numberRule, orderID.ToString(), DateTime.Now, areaCode);

			//得到支付方式
			PaymentDB pdb=new PaymentDB();
			// The payment record chosen by paymentType decides which of the schemes below
			// overrides the rule-based number. When none of the interface IDs match, the
			// rule-based number is kept.
			PaymentDetails pdetails=pdb.GetPaymentDetails(paymentType);

			//针对汇款支付拼串生成订单编码字符串
			if (pdetails.InterfaceID == 10)
			{
				// For interface 10 the number is the swapped date from Date followed by the order
				// ID padded to four digits. For example, Date "213456" and order 27 give
				// "2134560027"; IDs longer than four digits are kept whole.
				orderNo = this.Date + orderID.ToString().PadLeft(4,'0');
			}
			//支付宝转账
			if (pdetails.InterfaceID == 12)
			{
				// For interface 12 the number is today's yyMMdd followed by six random digits;
				// Next(9) yields 0 to 8 for each digit.
				Random random=new Random();
				orderNo = DateTime.Now.ToString("yyMMdd");
				for(int i=0;i<6;i++) orderNo+= random.Next(9).ToString();
			}
			//增加腾付通订单编号处理
			if (pdetails.InterfaceID == 13)
			{
				Random random=new Random();
				// Next(100000, 999999) gives a six-digit number from 100000 to 999998. It is
				// appended to the first |-separated part of the payment record's UserID.
				string strRan= random.Next(100000, 999999).ToString();
				orderNo = pdetails.UserID.Split(new char[]{'|'})[0].ToString() + strRan;
			}

			//增加盈付通订单编号处理
			if (pdetails.InterfaceID == 3 || pdetails.InterfaceID == 6)
			{
				// For interfaces 3 and 6 the number becomes yyyyMMdd-UserIDpart-HHmmss, formatted
				// with invariant culture. An exception before the assignment leaves the earlier
				// number in place.
				try
				{
					string uid = pdetails.UserID.Split(new char[]{'|'})[0].ToString();
					DateTime dt = DateTime.Now;
					string dt1 = dt.ToString("yyyyMMdd",System.Globalization.DateTimeFormatInfo.InvariantInfo);
					string dt2 = dt.ToString("HHmmss",System.Globalization.DateTimeFormatInfo.InvariantInfo);
					orderNo = dt1 + "-" + uid + "-" + dt2;
				}
				catch
				{
				}
			} 

			#endregion

			// Text values are embedded as quoted literals with each single quote doubled, dates
			// use the sortable "s" format, and booleans become 1 or 0. LastModify starts at 0.
			// Every string argument must be non-null, since Replace is called on each.
			string strSql = "INSERT INTO Orders (OrderID,MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,InvoiceHead,IsCancelled,IsConfirmed,PayStatus,ShippingStatus,IsFinished,LastModify,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,IsToMessage) VALUES (" + orderID + "," + memberID + ",'" + orderTime.ToString("s") + "','" + shipTime.Replace("'","''") + "','" + buyerName.Replace("'","''") + "','" + buyerPhone.Replace("'","''") + "','" + buyerEmail.Replace("'","''") + "','" + buyerAddress.Replace("'","''") + "','" + buyerPostalcode.Replace("'","''") + "','" + receiverName.Replace("'","''") + "','" + receiverPhone.Replace("'","''") + "','" + receiverEmail.Replace("'","''") + "','" + receiverAddress.Replace("'","''") + "','" + receiverPostalcode.Replace("'","''") + "','" + remark.Replace("'","''") + "'," + totalPrice + "," + productPrice + "," + customItemPrice + ",'" + discount.Replace("'","''") + "'," + shipPrice + "," + advancePayment + "," + paymentType + "," + shippingType + "," + score + "," + weight + "," + quantity + "," + ((needInvoice) ? "1" : "0") + ",'" + invoiceHead.Replace("'","''") + "'," + ((isCancelled) ? "1" : "0") + "," + ((isConfirmed) ? "1" : "0") + "," + payStatus + "," + shippingStatus + "," + ((isFinished) ? "1" : "0") + ",0,'" + orderNo .Replace("'","''")+ "','" + code .Replace("'","''")+ "'," + isAgentF + ",'" + isAgentFContent .Replace("'","''")+ "'," + isShippingFree + "," + ((isToMessage) ? "1" : "0") + ")";
			// The order row is inserted before any lines, so the OrderProduct rows written next
			// refer to an order that already exists.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// Type 1 builds lines from a cart or a single product according to orderType; any
			// other type reads cartID as a NewProduct ID and adds one line for it.
			if(type==1)
			{
				if (orderType == 1)	//可BuyShopping
				{
					ShoppingCartDB sdb=new ShoppingCartDB();
					SqlDataReader dr;
					// Cart rows are read by column position: 0 product ID, 25 quantity, 8 unit
					// price, 26 item list, 24 discount flag, 1 name, 28 specs, 2 product number.
					dr=sdb.GetItems(cartID);
					while(dr.Read())
					{
						// The line subtotal is unit price times quantity, e.g. 12.50 × 3 = 37.50.
						// The items price comes from GetRecordItemPrice for the same item list.
						// Each line starts unconfirmed, unpaid, unshipped and unfinished.
						AddOrderProduct(orderID,dr.GetInt32(0),dr.GetString(26),dr.GetInt32(25),dr.GetDecimal(8),dr.GetDecimal(8) * dr.GetInt32(25),sdb.GetRecordItemPrice(dr.GetString(26)),"",false,false,false,false,((dr.GetValue(24).ToString() == "1") ? true : false),dr.GetString(1),dr.GetString(28),dr.GetString(2));
					}
					// The reader is closed before ClearCart, so the cart is emptied only after
					// every row has been copied into OrderProduct.
					dr.Close();
					sdb.ClearCart(cartID);
				}
				else if (orderType == 0)	//不可BuyShopping
				{
					//处理直接购买
					int productId=int.Parse(cartID);
					// For orderType 0, cartID carries a product ID. One line of quantity 1 is
					// added, priced at the whole productPrice, and marked discounted unless
					// discount is exactly "100". Other orderType values add no lines.
					ProductDB prodb=new ProductDB();
					ProductDetails pdetail=new ProductDetails();
					pdetail=prodb.GetProductDetails(productId);
					AddOrderProduct(orderID,productId,"",1,productPrice,productPrice,0,"",false,false,false,false,((discount == "100")?false:true),pdetail.Name,"",pdetail.ProductNo);
				}
			}
			else
			{
				//新品礼券购买
				int newProductId=int.Parse(cartID);
				// cartID is parsed as a NewProduct ID. The unit price is productPrice divided by
				// quantity, e.g. 90 over 3 gives 30, so quantity must not be 0.
				NewProductDB npdb=new NewProductDB();
				NewProductDetails npdetail=new NewProductDetails();
				npdetail=npdb.GetNewProductDetails(newProductId);
				AddOrderProduct(orderID,npdetail.NewProductID,"",quantity,productPrice/quantity,productPrice,0,"",false,false,false,false,false,npdetail.ProductName,"",npdetail.ProductNo);
			}
			// The return value is the new order's OrderID, not a row count.
			return orderID;
			}
		}
 
		/// <summary>
		/// 根据订单编号获取订单的订单条码。
		/// </summary>
		public string GetOrderNo(int orderID)
		{
			// Returns the stored OrderNo as text, using the numeric OrderID as the key.
			string strSql = "SELECT OrderNo FROM Orders WHERE OrderID = " + orderID;
			return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
		}

		/// <summary>
		/// 根据订单条码获取订单的订单编号。
		/// </summary>
		public int GetOrderID(string orderNo)
		{
			// Looks up by exact OrderNo passed as a parameter and parses the OrderID found as an
			// int; no fallback value is given.
			return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT OrderID FROM Orders WHERE OrderNo = @OrderNo", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)}).ToString());
		}

		/// <summary>
		/// 根据订单编码规则和几个相关变量，生成订单编码。
		/// </summary>
		public string GetOrderNo(string numberRule, string orderID, DateTime orderTime, string areaCode)
		{
			// numberRule has the shape "template|date format|digit count", for example
			// "{Area}{Time}{Number}|yyMMdd|5".
			string[] array = numberRule.Split(new char[]{'|'});

			// The defaults are as many digits as the ID already has, and the yyMMdd format; they
			// stay when the rule lacks its second or third part.
			int digits = orderID.Length;

			string format = "yyMMdd";

			string date = orderTime.ToString("yyyy-MM-dd");

			string sequence = "";

			try{
				// digits is parsed before format is read, so a missing or non-numeric third part
				// leaves the format at yyMMdd even when a second part is present.
				digits = int.Parse(array[2].Trim());
				format = array[1].Trim();
			}
			catch{}

			// Longer IDs keep only their last digits: ID "123456" with 4 digits gives "3456".
			if(orderID.Length > digits)
				sequence = orderID.Remove(0,orderID.Length - digits);
			else
			{
				// Shorter IDs are left-padded with zeros: ID "27" with 5 digits gives "00027".
				for(int i = 0; i < (digits - orderID.Length); i++)
				{
					sequence += "0";
				}

				sequence += orderID;
			}

			// An invalid format string keeps the yyyy-MM-dd text set above.
			try{ date = orderTime.ToString(format); }catch{}

			// The template is the rule's first part. Placeholders are replaced in capitalised or
			// lower-case form, so area A1, date text T and sequence 00027 turn
			// "{Area}-{time}-{Number}" into "A1-T-00027".
			return array[0]
				.Replace("{Area}",areaCode)
				.Replace("{Time}",date)
				.Replace("{Number}",sequence)
				.Replace("{area}",areaCode)
				.Replace("{time}",date)
				.Replace("{number}",sequence);
		}

		/// <summary>
		/// 新增加一个订单商品记录。
		/// </summary>
		public int AddOrderProduct(int orderID, int productID, string items, int quantity, decimal unitPrice, decimal subPrice, decimal itemsPrice, string remark, bool isConfirmed, bool isPayed, bool isShipped, bool isFinished, bool isDiscount, string productName,string productSpecs, string productNo)
		{
			// Same Max+1 ID scheme as AddOrder; an empty OrderProduct table yields ID 1.
			string newID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderProductID) + 1 FROM OrderProduct").ToString();
			int orderProductID = int.Parse((newID == "") ? "1" : newID.ToString());
			// Same literal rules as AddOrder: quotes doubled, booleans as 1 or 0. items, remark,
			// productName, productSpecs and productNo must all be non-null.
			string strSql = "INSERT INTO OrderProduct (OrderProductID,OrderID,ProductID,Items,Quantity,UnitPrice,SubPrice,ItemsPrice,Remark,IsConfirmed,IsPayed,IsShipped,IsFinished,IsDiscount,ProductName,ProductSpecs,ProductNo) VALUES (" + orderProductID + "," + orderID + "," + productID + ",'" + items.Replace("'","''") + "'," + quantity + "," + unitPrice + "," + subPrice + "," + itemsPrice  + ",'" + remark.Replace("'","''") + "'," + ((isConfirmed) ? "1" : "0") + "," + ((isPayed) ? "1" : "0") + "," + ((isShipped) ? "1" : "0") + "," + ((isFinished) ? "1" : "0") + "," + ((isDiscount) ? "1" : "0") + ",'" + productName.Replace("'","''") + "','" + productSpecs.Replace("'","''") + "','" + productNo.Replace("'","''") + "')";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			// items is a comma-separated list of custom field item IDs; each ID adds one
			// OrderProductItem row under the new line.
			if(items.Length > 0)
			{
				ProductDB pdb = new ProductDB();
				foreach(string fieldItemIDString in items.Split(new char[]{','}))
				{
					// Each piece must parse as an integer, so "3,7" works, but a trailing comma
					// leaves an empty piece that int.Parse rejects after the line is already
					// inserted.
					int fieldItemID = int.Parse(fieldItemIDString);

					CustomFieldItemDetails cfidetail = pdb.GetCustomFieldItemDetails(fieldItemID);

					// Each item is stored with quantity 1, and the name and price are copied from
					// the custom field item as it is at this moment.
					AddOrderProductItem(orderProductID,1,fieldItemID,cfidetail.ItemName,cfidetail.Price,DateTime.Now);
				}
			}

			// Returns the new OrderProductID, not a row count.
			return orderProductID;
		}

		/// <summary>
		/// 新增加一个订单商品明细记录。
		/// </summary>
		public int AddOrderProductItem(int orderProductID, int quantity, int fieldItemID, string fieldItemName, decimal itemPrice, DateTime addTime)
		{
			// The next OrderProductItemID follows the same Max+1 rule, starting at 1 on an empty
			// table.
			string newID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(OrderProductItemID) + 1 FROM OrderProductItem").ToString();
			int orderProductItemID = int.Parse((newID == "") ? "1" : newID.ToString());
			// A null item name is stored as an empty string; addTime is written in the sortable
			// "s" format.
			string strSql = "INSERT INTO OrderProductItem (OrderProductItemID,OrderProductID,Quantity,FieldItemID,FieldItemName,ItemPrice,AddTime) VALUES (" + orderProductItemID + "," + orderProductID + "," + quantity + "," + fieldItemID + ",'" + ((fieldItemName == null) ? "" : fieldItemName.Replace("'","''")) + "'," + itemPrice + ",'" + addTime.ToString("s") + "')";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return orderProductItemID;
		}

		/// <summary>
		/// 更新一个订单记录。
		/// 更新前请确定以下条件：
		/// （1）数据库中没有记录相同OrderID的记录。
		/// </summary>
		public int UpdateOrder(int orderID, int memberID, DateTime orderTime, string shipTime, string buyerName, string buyerPhone, string buyerEmail, string buyerAddress, string buyerPostalcode, string receiverName, string receiverPhone, string receiverEmail, string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice, decimal productPrice, decimal shipPrice, decimal advancePayment, int paymentType, int shippingType, int score, decimal weight, int quantity, bool needInvoice, string invoiceHead, bool isCancelled, bool isConfirmed, int payStatus, int shippingStatus, bool isFinished)
		{
			// Rewrites every listed column of one order. shipTime may be null and is then stored
			// as empty; every other string must be non-null. Returns rows affected, 0 when no
			// order matches, and -1 on any exception.
			string strSql = "UPDATE Orders SET	MemberID = " + memberID + ",OrderTime = '" + orderTime.ToString("s") + "',ShipTime = '" + ((shipTime == null) ? "" : shipTime.Replace("'","''")) + "',BuyerName = '" + buyerName.Replace("'","''") + "',BuyerPhone = '" + buyerPhone.Replace("'","''") + "',BuyerEmail = '" + buyerEmail.Replace("'","''") + "',BuyerAddress = '" + buyerAddress.Replace("'","''") + "',BuyerPostalcode = '" + buyerPostalcode.Replace("'","''") + "',ReceiverName = '" + receiverName.Replace("'","''") + "',ReceiverPhone = '" + receiverPhone.Replace("'","''") + "',ReceiverEmail = '" + receiverEmail.Replace("'","''") + "',ReceiverAddress = '" + receiverAddress.Replace("'","''") + "',ReceiverPostalcode = '" + receiverPostalcode.Replace("'","''") + "',Remark = '" + remark.Replace("'","''") + "',TotalPrice = " + totalPrice + ",ProductPrice = " + productPrice + ",ShipPrice = " + shipPrice + ",AdvancePayment = " + advancePayment + ",PaymentType = " + paymentType + ",ShippingType = " + shippingType + ",Score = " + score + ",Weight = " + weight + ",Quantity = " + quantity + ",NeedInvoice = " + ((needInvoice) ? "1" : "0") + ",InvoiceHead = '" + invoiceHead.Replace("'","''") + "',IsCancelled = " + ((isCancelled) ? "1" : "0") + ",IsConfirmed = " + ((isConfirmed) ? "1" : "0") + ",PayStatus = " + payStatus + ",ShippingStatus = " + shippingStatus + ",IsFinished = " + ((isFinished) ? "1" : "0") + " WHERE OrderID = " + orderID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}
		
		/// <summary>
		/// 删除一个订单记录。
		/// </summary>
		public int DeleteOrder(int orderID)
		{
			int result = 0;

			try
			{
				// Only the Orders row is removed; its OrderProduct and OrderReview rows are
				// handled separately by DeleteOrderProduct and DeleteOrderReviews.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Orders WHERE OrderID = " + orderID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取全部或部分的订单列表。
		/// </summary>
		public SqlDataReader GetOrders(int memberID)
		{
			// Same as GetOrders() but for one member, newest first; the caller closes the reader.
			string strSql = "SELECT * FROM Orders where MemberID=" + memberID+ " ORDER BY OrderID DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取全部的代理商的订单列表 TABLE
		/// </summary>
		public DataTable GetAgentOrdersTable(string code,string dateFrom,string dateTo)
		{
			// Dates arrive as strings and are cast to smalldatetime in SQL, so they must be in a
			// form SQL Server can convert; BETWEEN includes both end points.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where Code=@Code AND (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime)) ORDER BY OrderID DESC", new SqlParameter[]{MakeParameter("@Code", code), MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			return ds.Tables[0];

		}
		/// <summary>
		/// 取某代理商的所有二级代理商的订单集合
		/// </summary>
		public DataTable GetSubAgentOrdersTable(int memberID, string dateFrom, string dateTo)
		{
			// Two-level agent lookup: it finds the member's AgentID, then every agent whose
			// ParentAgent is that ID, and returns orders whose Code matches any of their AgentNo
			// values.
			string strSql = "SELECT * FROM Orders where Code in (select AgentNo from Agent where ParentAgent = "
				+ "(select AgentID from Agent where MemberID = "+memberID+")) "
				+ "AND (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime)) ORDER BY OrderID DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			return ds.Tables[0];

		}
		/// <summary>
		/// 获取代理商的销售金额
		/// </summary>
		public string GetTotalMoney(string code,string dateFrom,string dateTo)
		{
			// Only orders with PayStatus 2 in the date range are summed.
			string strSql = "SELECT SUM(TotalPrice) FROM Orders where Code=@Code AND PayStatus = 2 AND (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime))";
			string result = "0";
			Object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@Code", code), MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			// SUM over no rows is NULL, which comes back as empty text, so the result stays "0".
			if (obj != null && obj.ToString() != "")
			{
				result = obj.ToString();
			}
			return result;
		}
		public string GetSubTotalMoney(int memberID,string dateFrom,string dateTo)
		{
			// Same agent lookup as GetSubAgentOrdersTable, summing PayStatus 2 orders; "0" is
			// returned when nothing matches.
			string strSql = "SELECT SUM(TotalPrice) FROM Orders where Code in (select AgentNo from Agent where ParentAgent = "
				+"(select AgentID from Agent where MemberID = "+ memberID+")) "
				+ "AND PayStatus = 2 AND (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime))";

			string result = "0";
			Object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			if (obj != null && obj.ToString() != "")
			{
				result = obj.ToString();
			}
			return result;
		}
		/// <summary>
		/// 获取订单数量
		/// </summary>
		public string GetTotalOrdersSum(string code,string dateFrom,string dateTo)
		{
			// Counts every order for the code in the range, whatever its payment state.
			string strSql = "SELECT Count(*) FROM Orders where Code=@Code AND (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime))";
			string result = "0";
			Object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@Code", code), MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			if (obj != null && obj.ToString() != "")
			{
				result = obj.ToString();
			}
			return result;
		}
		public string GetSubTotalOrdersSum(int memberID,string dateFrom,string dateTo)
		{
			// Counts orders of the member's direct sub-agents, using the same agent lookup as
			// GetSubAgentOrdersTable.
			string strSql = "SELECT Count(*) FROM Orders where Code in (select AgentNo from Agent where ParentAgent = "
				+ "(select AgentID from Agent where MemberID = "+memberID+")) "
				+ "AND (OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime))";
			string result = "0";
			Object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			if (obj != null && obj.ToString() != "")
			{
				result = obj.ToString();
			}
			return result;
		}

		/// <summary>
		/// 获取全部或部分的订单列表。
		/// </summary>
		public DataTable GetOrdersTable(int memberID)
		{
			// DataTable form of GetOrders(memberID), newest first.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where MemberID=" + memberID + " ORDER BY OrderID DESC");
			return ds.Tables[0];
		}

		/// <summary>
		/// 获取订单表的记录
		/// </summary>
		public DataTable GetOrdersTable(int memberID, string orderNo)
		{
			// Partial match: orderNo is wrapped in % wildcards, so "27" finds every number
			// containing 27 for this member, and an empty or null orderNo matches all of them.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where MemberID=" + memberID + " and OrderNo like '%' + @OrderNo + '%' ORDER BY OrderID DESC", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)});
			return ds.Tables[0];
		}
		/// <summary>
		/// 根据订单号获取订单的处理状态。
		/// </summary>
		public DataTable GetOrderByNo(string orderNo)
		{
			// Only the five status columns are returned; zero rows means no order has this exact
			// number.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT IsConfirmed,PayStatus,ShippingStatus,IsFinished,IsCancelled FROM Orders where OrderNo = @OrderNo", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)});
			return ds.Tables[0];
		}
		/// <summary>
		/// 根据订单码取得订单表的记录
		/// </summary>
		public DataTable GetOrdersTable(string orderNo)
		{
			// Same partial match as the member overload, but across all members.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders where OrderNo like '%' + @OrderNo + '%' ORDER BY OrderID DESC", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)});
			return ds.Tables[0];
		}

		/// <summary>
		/// 获取全部或部分的订单项列表。
		/// </summary>
		public SqlDataReader GetOrderItems(int orderID)
		{
			// Opens a reader over the order's OrderProduct rows; the caller closes it.
			string strSql = "SELECT * FROM OrderProduct WHERE OrderID = " + orderID + " ORDER BY OrderID DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}
		
		/// <summary>
		/// 获取全部或部分的订单列表。
		/// </summary>
		public SqlDataReader SearchOrders(string keys)
		{
			// keys is placed as given between the table name and ORDER BY, so it must be empty or
			// a complete clause starting with WHERE.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders " + keys + " ORDER BY OrderID DESC");
		}

		/// <summary>
		/// 获取全部或部分的订单列表。
		/// </summary>
		public DataSet SearchOrdersTable(string keys)
		{
			// DataSet form of SearchOrders, with the same rule for keys.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Orders " + keys + " ORDER BY OrderID DESC");
			return ds;
		}
		/// <summary>
		/// 获取分页获取记录列表
		/// </summary>
		/// <param name="CurPage">当前页</param>
		/// <param name="PageSize">每页显示记录数</param>
		/// <param name="strWhere">查询条件(注意：不要加 where)</param>
		/// <param name="Counts">大小</param>
		public DataTable SearchOrdersTable(int CurPage,int PageSize,string strWhere,ref int Counts)
		{
			// Parameters for the listpagetext stored procedure, in the order it expects; @rows is
			// the only output and carries the total row count.
			SqlParameter[] parameters = { 
										  new SqlParameter("@pagerows", SqlDbType.Int),
										  new SqlParameter("@pageindex", SqlDbType.Int),
										  new SqlParameter("@tab",SqlDbType.NVarChar,50),
										  new SqlParameter("@keyid",SqlDbType.NVarChar,50),
										  new SqlParameter("@total",SqlDbType.NVarChar,2000),
										  new SqlParameter("@sort",SqlDbType.NVarChar,50),
										  new SqlParameter("@kid",SqlDbType.NVarChar,500),
										  new SqlParameter("@tt",SqlDbType.NVarChar,50),
										  new SqlParameter("@rows",SqlDbType.Int)
									  };
			parameters[0].Value = PageSize;//每页显示记录数
			parameters[1].Value = CurPage;//当前页
			parameters[2].Value = "Orders";//表名称
			parameters[3].Value = "OrderID";//ID
			parameters[4].Value = strWhere;//条件
			parameters[5].Value = " ORDER BY OrderID DESC";//排序
			// This is the column list the procedure selects, and its order fixes the ordinals read
			// into each row below. NeedPay is TotalPrice minus AdvancePayment, e.g. 100 − 30 = 70.
			parameters[6].Value = " OrderID,LastModify,OrderNo,OrderTime,ProductPrice,ShipPrice,TotalPrice,AdvancePayment,(TotalPrice-AdvancePayment) as NeedPay,ShippingType,PaymentType,MemberID,ReceiverName,ReceiverPhone,IsConfirmed,PayStatus,ShippingStatus,IsFinished,IsCancelled ";
			parameters[7].Value = "*";
			parameters[8].Direction = ParameterDirection.Output;
			// The result table swaps the ShippingType, PaymentType and MemberID codes for display
			// names; MemberID becomes MemberName.
			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("OrderID",typeof(int)));
			dt.Columns.Add(new DataColumn("LastModify",typeof(int)));
			dt.Columns.Add(new DataColumn("OrderNo",typeof(string)));
			dt.Columns.Add(new DataColumn("OrderTime",typeof(DateTime)));
			dt.Columns.Add(new DataColumn("ProductPrice",typeof(decimal)));
			dt.Columns.Add(new DataColumn("ShipPrice",typeof(decimal)));
			dt.Columns.Add(new DataColumn("TotalPrice",typeof(decimal)));
			dt.Columns.Add(new DataColumn("AdvancePayment",typeof(decimal)));
			dt.Columns.Add(new DataColumn("NeedPay",typeof(decimal)));
			dt.Columns.Add(new DataColumn("ShippingType",typeof(string)));
			dt.Columns.Add(new DataColumn("PaymentType",typeof(string)));
			dt.Columns.Add(new DataColumn("MemberName",typeof(string)));
			dt.Columns.Add(new DataColumn("ReceiverName",typeof(string)));
			dt.Columns.Add(new DataColumn("ReceiverPhone",typeof(string)));
			dt.Columns.Add(new DataColumn("IsConfirmed",typeof(int)));//已确认
			dt.Columns.Add(new DataColumn("PayStatus",typeof(int)));
			dt.Columns.Add(new DataColumn("ShippingStatus",typeof(int)));
			dt.Columns.Add(new DataColumn("IsFinished",typeof(int)));
			dt.Columns.Add(new DataColumn("IsCancelled",typeof(int)));
			// First run: the reader supplies the rows of the requested page.
			SqlDataReader rd = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"listpagetext",parameters);
			MemberDB mdb = new MemberDB();		
			ShippingDB sdb = new ShippingDB();
			PaymentDB pdb = new PaymentDB();
			while (rd.Read())
			{
				DataRow row = dt.NewRow();
				row[0] = rd.GetInt32(0);
				row[1] = rd.GetInt32(1);
				row[2] = rd.GetString(2);
				row[3] = rd.GetDateTime(3);
				row[4] = rd.GetDecimal(4);
				row[5] = rd.GetDecimal(5);
				row[6] = rd.GetDecimal(6);
				row[7] = rd.GetDecimal(7);
				row[8] = rd.GetDecimal(8);
				// Each row costs up to three extra lookups: shipping name, payment name and member
				// name.
				row[9] = sdb.GetShippingDetails(rd.GetInt32(9)).Name;
				// PaymentType 0 is shown as the fixed label 预付款 with no payment lookup.
				row[10] = (rd.GetInt32(10) == 0) ? "预付款" : pdb.GetPaymentDetails(rd.GetInt32(10)).Name;
				row[11] = mdb.GetMemberNameByMemberID(rd.GetInt32(11));
				row[12] = rd.GetString(12);
				row[13] = rd.GetString(13);
				// Status flags are parsed from their text form into ints.
				row[14] = int.Parse(rd.GetValue(14).ToString());
				row[15] = int.Parse(rd.GetValue(15).ToString());
				row[16] = int.Parse(rd.GetValue(16).ToString());
				row[17] = int.Parse(rd.GetValue(17).ToString());
				row[18] = int.Parse(rd.GetValue(18).ToString());
				dt.Rows.Add(row);
			}
			rd.Close();
			// The same procedure runs a second time with the same parameter array after the reader
			// is closed, and @rows is read from this run.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"listpagetext",parameters);
			// Counts receives the @rows output as an int.
			Counts = Convert.ToInt32(parameters[8].Value.ToString());
			return dt;
		}

		/// <summary>
		/// 取得指定个数的最新订单记录。
		/// </summary>
		public SqlDataReader GetNewOrders(int topNum)
		{
			// topNum goes into TOP as text; the query returns unconfirmed, uncancelled orders,
			// newest first, and the caller closes the reader.
			string strSql = "SELECT top " + topNum + " * FROM Orders where IsConfirmed=0 and IsCancelled=0 ORDER BY OrderID DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取未处理订单数。
		/// </summary>
		public int GetNewOrdersCount()
		{
			// Counts the same unconfirmed, uncancelled set as GetNewOrders; the scalar is cast
			// straight to int.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM Orders where IsConfirmed=0 and IsCancelled=0");
		}

		/// <summary>
		/// 获取今日入库数
		/// </summary>
		public int GetOrderCount(int dateDiff)
		{
			// dateDiff counts whole days back from today, so 0 is today and 1 is yesterday. A
			// DbType setting of SqlServer picks SQL Server syntax; any other value gets the
			// alternative datediff syntax.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="datediff(day,OrderTime,getdate())";
			else
				strSql="datediff('d',OrderTime,date())";

			// Cancelled orders are excluded. On SQL Server, dateDiff 0 produces the condition
			// datediff(day,OrderTime,getdate())=0.
			strSql = "SELECT COUNT(*) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +dateDiff;
			int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			return result;
		}
		
		/// <summary>
		/// 获取本年入库数
		/// </summary>
		public int GetYearOrderCount(int dateDiff)
		{
			// Here dateDiff counts calendar years back: 0 is this year, 1 is last year.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="datediff(year,OrderTime,getdate())";
			else
				strSql="datediff('yyyy',OrderTime,date())";

			strSql = "SELECT COUNT(*) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +dateDiff;
			int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			return result;
		}
		
		/// <summary>
		/// 获取本月入库数
		/// </summary>
		public int GetMonthOrderCount(int dateDiff)
		{
			// Here dateDiff counts months back: 0 is this month, 1 is the previous month.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="datediff(month,OrderTime,getdate())";
			else
				strSql="datediff('m',OrderTime,date())";

			strSql = "SELECT COUNT(*) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +dateDiff;
			int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			return result;
		}

		/// <summary>
		/// 获取销售总额
		/// </summary>
		public decimal GetSellTotal()
		{
			// Sums TotalPrice of all uncancelled orders. A NULL sum gives empty text,
			// decimal.Parse throws, and 0 is returned.
			string strSql = "SELECT SUM(TotalPrice) FROM Orders WHERE IsCancelled=0";
			decimal result = 0;
			try
			{
				result=decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			}
			catch{}
			return result;
		}

		/// <summary>
		/// 获取今日销售总额
		/// </summary>
		public decimal GetSellTotal(int dateDiff)
		{
			// Day offset as in GetOrderCount, but summing TotalPrice; any failure, including no
			// matching orders, returns 0.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="datediff(day,OrderTime,getdate())";
			else
				strSql="datediff('d',OrderTime,date())";

			strSql = "SELECT SUM(TotalPrice) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +dateDiff;
			decimal result = 0;
			try
			{
				result=decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			}
			catch{}
			return result;
		}
		
		/// <summary>
		/// 获取本年销售总额
		/// </summary>
		public decimal GetYearSellTotal(int dateDiff)
		{
			// Year offset as in GetYearOrderCount, summing TotalPrice and returning 0 on any
			// failure.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="datediff(year,OrderTime,getdate())";
			else
				strSql="datediff('yyyy',OrderTime,date())";

			strSql = "SELECT SUM(TotalPrice) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +dateDiff;
			decimal result = 0;
			try
			{
				result=decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			}
			catch{}
			return result;
		}
		
		/// <summary>
		/// 获取本月销售总额
		/// </summary>
		public decimal GetMonthSellTotal(int dateDiff)
		{
			// Month offset as in GetMonthOrderCount, summing TotalPrice and returning 0 on any
			// failure.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="datediff(month,OrderTime,getdate())";
			else
				strSql="datediff('m',OrderTime,date())";

			strSql = "SELECT SUM(TotalPrice) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +dateDiff;
			decimal result = 0;
			try
			{
				result=decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			}
			catch{}
			return result;
		}
		
		/// <summary>
		/// 获取某时段销售总额
		/// </summary>
		public decimal GetTimeSellTotal(int hour)
		{
			// hour is matched against the hour of OrderTime across all dates, so 14 sums every
			// uncancelled order placed from 14:00 to 14:59 on any day.
			string strSql="";

			//判断使用的数据库将进行相应的转换
			if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
				strSql="DATEPART(hh,OrderTime)";
			else
				strSql="DATEPART('h',OrderTime)";

			strSql = "SELECT SUM(TotalPrice) FROM Orders WHERE IsCancelled=0 and "+strSql +"=" +hour;
			try
			{
				return decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql).ToString());
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 删除订单的所有订购商品记录。
		/// </summary>
		public int DeleteOrderProduct(int orderID)
		{
			int result = 0;

			try
			{
				// Removes every OrderProduct line of the order; OrderProductItem rows are not
				// touched here.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM OrderProduct WHERE OrderID = " + orderID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 删除订单的所有评论信息。
		/// </summary>
		public int DeleteOrderReviews(int orderID)
		{
			int result = 0;
			try
			{
				// Removes every OrderReview row of the order; -1 signals that the delete threw.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM OrderReview WHERE OrderID = " + orderID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取订单处理历史。
		/// </summary>
		public string GetOrderManageHistory(int orderID)
		{
			string result = "";

			try
			{
				// Only a NullReferenceException from ToString on a null result is swallowed; any
				// other exception reaches the caller.
				result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ManageHistory FROM Orders WHERE OrderID = " + orderID).ToString();
			}
			catch (NullReferenceException)
			{
			}

			return result;
		}

		/// <summary>
		/// 获取订单处理历史。
		/// </summary>
		public string GetOrderManageHistory(string orderNo)
		{
			string result = "";

			try
			{
				// Unlike the int overload, every exception here is swallowed and the method
				// returns empty text.
				result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ManageHistory FROM Orders WHERE OrderNo = @OrderNo", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)}).ToString();
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// 更改某个订单的处理人ID。
		/// </summary>
		public int UpdateOrderManager(int orderID, int memberID)
		{
			int result = 0;

			try
			{
				// Sets LastModify, which GetOrderManagerMemberID reads back.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET LastModify = " + memberID + " WHERE OrderID = " + orderID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更改某个订单的支付状态。
		/// </summary>
		public int UpdateOrderPayStatus(int orderID, int payStatus, string newManageHistory)
		{
			// The existing history is read first and the new entry is appended after an HTML <br>.
			// For example, "paid" added to "created" gives "created<br>paid", and an order with no
			// history gets a leading <br>.
			newManageHistory = GetOrderManageHistory(orderID) + "<br>" + newManageHistory;

			int result = 0;

			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET PayStatus = " + payStatus + ",ManageHistory = '" + newManageHistory.Replace("'","''") + "' WHERE OrderID = " + orderID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更改某个订单的处理状态。
		/// </summary>
		public int UpdateOrder(int memberID, int orderID, bool isConfirmed, int payStatus, int shippingStatus, bool isFinished, bool isCancelled, string newManageHistory)
		{
			newManageHistory = GetOrderManageHistory(orderID) + "<br>" + newManageHistory;

			// Sets all five status fields, the handling member in LastModify and the extended
			// history in one statement.
			string strSql = "UPDATE Orders SET IsConfirmed = " + ((isConfirmed) ? "1" : "0") + ",PayStatus = " + payStatus + ",ShippingStatus = " + shippingStatus + ",IsFinished = " + ((isFinished) ? "1" : "0") + ",IsCancelled = " + ((isCancelled) ? "1" : "0") + ",LastModify = " + memberID + ",ManageHistory = '" + newManageHistory.Replace("'","''") + "' WHERE OrderID = " + orderID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更改某个订单的处理状态。
		/// </summary>
		public int UpdateOrderPayStatus(string orderNo, int payStatus)
		{
			int result = 0;

			try
			{
				// Matches by exact OrderNo and leaves ManageHistory and LastModify untouched; 0
				// rows affected means no order has that number.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET PayStatus = " + payStatus + " WHERE OrderNo = @OrderNo", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)});
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更改某个订单的处理状态。
		/// </summary>
		public int UpdateOrderShippingStatus(string orderNo, int shippingStatus)
		{
			int result = 0;

			try
			{
				// Same as UpdateOrderPayStatus by number, but for ShippingStatus only.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET ShippingStatus = " + shippingStatus + " WHERE OrderNo = @OrderNo", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)});
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更改某个订单为确认状态。
		/// </summary>
		public int UpdateOrderIsConfirmed(string orderNo, bool isConfirmed)
		{
			int result = 0;

			try
			{
				// Same pattern for IsConfirmed, written as 1 or 0.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Orders SET IsConfirmed = " + ((isConfirmed) ? "1" : "0") + " WHERE OrderNo = @OrderNo", new SqlParameter[]{MakeParameter("@OrderNo", orderNo)});
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取热卖商品。
		/// </summary>
		public System.Data.DataSet GetMaxSaleProduct(int topNumber, int catID)
		{
			//获取分类的子集合
			string childCats = "";
			// strWhere holds the whole SELECT statement, not only a condition.
			string strWhere = "";
			if(catID != 0)
			{
				// The category's ChildIDs text goes unchanged into an IN list, so it must be a
				// comma-separated ID list. A missing category leaves childCats empty and drops the
				// category filter.
				object oCat = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT ChildIDs FROM Category WHERE CategoryID = " + catID);
				childCats = (oCat == null)?"":oCat.ToString();
				
				//增加分类判断
				
				strWhere = "select top " + topNumber + " OrderProduct.ProductID,Product.ThumbnailImg,Product.Name,Product.MarketPrice,Product.MemberPrice,sum(OrderProduct.Quantity) from OrderProduct,Product,CatProduct where Product.Status <> -1 and Product.IsForSale =1 " + ((childCats != "") ? " and CatProduct.CategoryID in(" + childCats + ")" : "") + " and OrderProduct.ProductID = Product.ProductID and CatProduct.ProductID = Product.ProductID group by OrderProduct.ProductID,Product.ThumbnailImg,Product.Name,Product.MarketPrice,Product.MemberPrice order by sum(OrderProduct.Quantity) desc";
			}
			else
				strWhere = "select top " + topNumber + " OrderProduct.ProductID,Product.ThumbnailImg,Product.Name,Product.MarketPrice,Product.MemberPrice,sum(OrderProduct.Quantity) from OrderProduct,Product where Product.Status <> -1 and Product.IsForSale =1 and OrderProduct.ProductID = Product.ProductID group by OrderProduct.ProductID,Product.ThumbnailImg,Product.Name,Product.MarketPrice,Product.MemberPrice order by sum(OrderProduct.Quantity) desc";
			
			// Products are ranked by total quantity across all order lines; only products whose
			// Status is not -1 and that are on sale are included.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text,strWhere);
			//如果商品订单表中无记录取商品表中随机件的商品
			if(ds.Tables[0].Rows.Count == 0)
			{
				// Fallback when nothing has been sold: up to topNumber on-sale products in random
				// order via newid(), limited to the child categories when there are any. These
				// rows have no sixth quantity column.
				strWhere = "select top " + topNumber + " Product.ProductID,Product.ThumbnailImg,Product.Name,Product.MarketPrice,Product.MemberPrice from CatProduct,Product where Product.Status <> -1 and Product.IsForSale =1  " + ((childCats != "") ? " and CatProduct.CategoryID in(" + childCats + ")" : "") + " and CatProduct.ProductID = Product.ProductID order by newid()";
				ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text,strWhere);
			}
			return ds ;
		}

		/// <summary>
		/// 获取某个品牌以下热卖商品。
		/// </summary>
		public DataTable GetBrandTopSaleProduct(string brandID, int topNumber)
		{
			// count(Product.Brand) per product counts that product's order lines, not units; the
			// brand is matched through a parameter.
			string strSql = "select top " + topNumber + " Product.ProductID,count(Product.Brand) as quantity from Product,OrderProduct where Brand = @Brand and Product.ProductID = OrderProduct.ProductID and  Product.ProductID in (select ProductID from Product where Status <> -1 and IsForSale =1 ) group by Product.ProductID order by quantity desc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text,strSql, new SqlParameter[]{MakeParameter("@Brand", brandID)});
			return ds.Tables[0];
		}

		/// <summary>
		/// 后台创建订单时，增加一个订单记录。
		/// 增加前请确定以下条件：
		/// （1）数据库中没有记录相同OrderID的记录。
		/// </summary>
		public int UpdateOrder(int memberID, int orderID, int buyermemberID, string buyerName, string buyerPhone, string buyerEmail, string buyerAddress, string buyerPostalcode, string receiverName, string receiverPhone, string receiverEmail, string receiverAddress, string receiverPostalcode, string remark, decimal totalPrice, decimal productPrice, decimal shipPrice, decimal advancePayment, int paymentType, int shippingType, bool isCancelled, bool isConfirmed, int payStatus, int shippingStatus, bool isFinished, string newManageHistory)
		{
			// This overload also reassigns MemberID to buyermemberID and sets LastModify to
			// memberID. Text goes in as N'' Unicode literals, and newManageHistory replaces the
			// stored history instead of being appended to it.
			string strSql = "UPDATE Orders SET MemberID = " + buyermemberID + ",BuyerName = N'" + buyerName.Replace("'","''") + "',BuyerPhone = N'" + buyerPhone.Replace("'","''") + "',BuyerEmail = N'" + buyerEmail.Replace("'","''") + "',BuyerAddress = N'" + buyerAddress.Replace("'","''") + "',BuyerPostalcode = N'" + buyerPostalcode.Replace("'","''") + "',ReceiverName = N'" + receiverName.Replace("'","''") + "',ReceiverPhone = N'" + receiverPhone.Replace("'","''") + "',ReceiverEmail = N'" + receiverEmail.Replace("'","''") + "',ReceiverAddress = N'" + receiverAddress.Replace("'","''") + "',ReceiverPostalcode = N'" + receiverPostalcode.Replace("'","''") + "',Remark = N'" + remark.Replace("'","''") + "',TotalPrice = " + totalPrice + ",ProductPrice = " + productPrice + ",ShipPrice = " + shipPrice + ",AdvancePayment = " + advancePayment + ",PaymentType = " + paymentType + ",ShippingType = " + shippingType + ",IsCancelled = " + ((isCancelled) ? "1" : "0") + ",IsConfirmed = " + ((isConfirmed) ? "1" : "0") + ",PayStatus = " + payStatus + ",ShippingStatus = " + shippingStatus + ",IsFinished = " + ((isFinished) ? "1" : "0") + ",LastModify = " + memberID + ",ManageHistory = N'" + newManageHistory.Replace("'","''") + "' WHERE OrderID = " + orderID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 后台创建订单时，增加一个订单商品记录。
		/// 增加前请确定以下条件：
		/// （1）数据库中没有记录相同ID和OrderID的记录。
		/// </summary>
		public int UpdateOrderProduct(int orderProductID, int quantity, decimal unitPrice, decimal itemsPrice, decimal subPrice)
		{
			// Changes quantity and prices of one order line only; the order's own totals are not
			// recalculated here.
			string strSql = "UPDATE OrderProduct SET Quantity = " + quantity + ",UnitPrice = " + unitPrice + ",SubPrice = " + subPrice  + ",ItemsPrice = " + itemsPrice + " WHERE OrderProductID = " + orderProductID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取订单商品附加属性详细信息。
		/// </summary>
		public OrderProductItemDetails GetOrderProductItemDetails(int orderProductItemID)
		{
			// Fields are read by position in this column list. When no row matches, a default
			// OrderProductItemDetails is returned.
			string strSql = "SELECT OrderProductItemID,OrderProductID,Quantity,FieldItemID,FieldItemName,ItemPrice,AddTime FROM OrderProductItem WHERE	OrderProductItemID = " + orderProductItemID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			OrderProductItemDetails orderProductItemDetails = new OrderProductItemDetails();

			if(reader.HasRows)
			{
				reader.Read();
				orderProductItemDetails.OrderProductItemID = orderProductItemID;
				orderProductItemDetails.OrderProductID = reader.GetInt32(1);
				orderProductItemDetails.Quantity = reader.GetInt32(2);
				orderProductItemDetails.FieldItemID = reader.GetInt32(3);
				orderProductItemDetails.FieldItemName = reader.GetString(4);
				orderProductItemDetails.ItemPrice = reader.GetDecimal(5);
				orderProductItemDetails.AddTime = reader.GetDateTime(6);
			}
			reader.Close();
			return orderProductItemDetails;
		}

		/// <summary>
		/// 获取全部或部分的订单商品附加属性列表。
		/// </summary>
		public SqlDataReader GetOrderProductItems(int orderProductID)
		{
			string strSql = "SELECT * FROM OrderProductItem WHERE OrderProductID = "+ orderProductID + " ORDER BY OrderProductItemID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取全部或部分的代理商的佣金列表。
		/// </summary>
		public DataTable GetAgencyOrdersTable(string dateFrom,string dateTo, int type)
		{
			// type is appended to the table name, so type 2 reads AgencyIDFinance_2. Amounts are
			// summed per agent member, discount and identity, then cast to decimal(18,2).
			string strSql = "SELECT AgentMemberID, CAST(SUM(AgencyIDFinance) AS decimal(18,2)) AS MemberIDFinance,AgentDis,AgentIdentify FROM AgencyIDFinance_"+type 
				+ " Where OrderTime between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime) GROUP BY AgentMemberID,AgentDis,AgentIdentify";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)});
			return ds.Tables[0];
		}

		/// <summary>
		/// 获取Non_Payment
		/// </summary>
		public int GetNon_Payment(string dateFrom,string dateTo)
		{
			int result = 0;
			// Counts Non_Payment rows whose OrderTime falls in the range; any failure returns 0.
			string strSql = "SELECT Count(*) FROM Non_Payment where (OrderTime "
				+"between CAST(@DateFrom AS smalldatetime) and CAST(@DateTo AS smalldatetime))";
			try
			{
				result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSql, new SqlParameter[]{MakeParameter("@DateFrom", dateFrom), MakeParameter("@DateTo", dateTo)}).ToString());
			}
			catch{}
			return result;
		}
		/// <summary>
		/// 获取要导出的数据的TABLE
		/// </summary>
		public DataTable GetExport(string keys)
		{
			// keys follows "1=1 and", so it must be a non-empty condition without the WHERE
			// keyword. Codes become text labels in SQL: each flag shows its "done" label only for
			// value 1, and PaymentType 0 shows 预付款.
			string strSql="select "
			+" OrderNo,"
			+" OrderTime,"
			+" TotalPrice,"
			+" (select [Name] from Shipping WHERE ShippingID = orders.ShippingType) as ShippingType,"
			+" case when PaymentType=0 then '预付款' else (select [Name] from Payment where PaymentID = orders.PaymentType) end as PaymentType,"
			+" ReceiverName,"
			+" ReceiverPhone,"
			+" case when IsConfirmed=1 then '已确认' else '未确认' end as IsConfirmed,"
			+" case when PayStatus=1 then '已付款' else '未付款' end as PayStatus,"
			+" case when ShippingStatus=1 then '已发货' else '未发货' end as ShippingStatus,"
			+" case when IsFinished=1 then '已归档' else '未归档' end as IsFinished,"
			+" case when IsCancelled=1 then '已取消' else '未取消' end as IsCancelled,"
			+" (select [Name] from Member where Member.MemberID = orders.MemberID) as MemberName"
			+" from orders where 1=1 and " + keys;
			// Returns the helper's DataTable with one row per matched order.
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}
	}
}
