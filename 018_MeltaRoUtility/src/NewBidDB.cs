/*
 * Stores auction bids for new products in the NewBid table and turns a chosen bid into an order.
 * Queries list bids per product or per member, find the highest price and read one bid into
 * NewBidDetails, while adds, updates and deletes build SQL as text. CreateOrders reads the bid row
 * and passes its values to OrderDB.AddOrder. It then calls the two-argument UpdateNewBid to store
 * the returned order id on the bid. New bid ids are computed in code as the current maximum plus
 * one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// DataTransferObject of NewBidDB
	/// </summary>
	public class NewBidDetails
	{
		/// <summary>
		///竞拍ID
		/// </summary>
		public int NewBidID;

		/// <summary>
		///拍卖产品ID
		/// </summary>
		public int NewProductID;

		/// <summary>
		///竞拍地址
		/// </summary>
		public string ReceiverAddress;

		/// <summary>
		///竞拍邮码
		/// </summary>
		public string ReceiverPostalCode;

		/// <summary>
		///竞拍人
		/// </summary>
		public string ReceiverName;

		/// <summary>
		///联系电话
		/// </summary>
		public string ReceiverPhone;

		/// <summary>
		///竞拍金额
		/// </summary>
		public decimal BidPrice;

		/// <summary>
		///会员ID
		/// </summary>
		public int MemberID;

		/// <summary>
		///会员名称
		/// </summary>
		public string MemberName;

		/// <summary>
		///审核状态
		/// </summary>
		public int CheckUp;

		/// <summary>
		///生成订单ID, 为0时表示未生成订单
		/// </summary>
		public int OrderID;

		/// <summary>
		///竞拍时间
		/// </summary>
		public DateTime Times;
	}

	/// <summary>
	/// 新品竞拍数据层。
	/// </summary>
	public class NewBidDB
	{
		public NewBidDB()
		{
		}

		#region 得到新品竞拍
		/// <summary>
		/// 得到新品全部竞拍
		/// </summary>
		public DataTable GetNewBid(int newProductID)
		{
			// Returns the first table of the result: every bid for the product, highest NewBidID
			// first.
			string strSql = "SELECT * FROM NewBid Where NewProductID = " + newProductID + " ORDER BY NewBidID desc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}

		/// <summary>
		/// 得到会员全部竞拍
		/// </summary>
		public DataTable GetNewBidTable(int memberID)
		{
			// The comma join pairs each bid with its product row. SELECT * returns the columns of
			// both tables, so NewProductID appears twice.
			string strSql = "SELECT * FROM NewBid,NewProduct Where NewBid.NewProductID = NewProduct.NewProductID And MemberID = " + memberID + " ORDER BY NewBidID desc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds.Tables[0];
		}
		#endregion

		#region 更改审核状态
		/// <summary>
		/// 更改审核状态
		/// </summary>
		/// <param name="newBidID">竞拍ID</param>
		/// <param name="checkUp">状态</param>
		public void ChangeCheckUp(int newBidID, int checkUp)
		{
			// The affected-row count is discarded, so an unknown bid id changes nothing and gives
			// no signal.
			string strSql = "UPDATE NewBid SET CheckUp = " + checkUp + " WHERE NewBidID = " + newBidID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
		#endregion

		#region 获取最高出价
		/// <summary>
		/// 获取最高出价
		/// </summary>
		public decimal GetTopBidPrice(int newProductID)
		{
			string strSql = "SELECT Max(BidPrice) FROM NewBid Where NewProductID = " + newProductID;
			decimal result = 0.00m;
			object priceObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			// Max returns NULL when the product has no bids; the check then skips parsing and 0 is
			// returned. With bids of 120.50 and 99 the result is 120.50.
			if (priceObj != null && priceObj.ToString() != "")
			{
				result = decimal.Parse(priceObj.ToString());
			}
			return result;
		}
		#endregion

		#region 生成新品竞拍订单
		/// <summary>
		/// 生成新品竞拍订单
		/// </summary>
		public void CreateOrders(int newBidID, int newProductID)
		{
			//参数
			int memberID = 0;
			// Every order field starts at a default. If no bid row matches newBidID, the loop
			// below never runs and these defaults are what AddOrder receives.
			string productID = "";
			DateTime orderTime = DateTime.Now;
			DateTime orderPayTime = DateTime.Now;
			string receiverEmail = "";
			string receiverZip = "";
			string receiverAddress = "";
			string receiverName = "";
			string receiverPhone = "";
			string receiverMobile = "";
			string buyerEmail = "";
			string buyerZip = "";
			string buyerAddress = "";
			string buyerName = "";
			string buyerPhone = "";
			decimal subTotal = 0.00m;
			decimal payTotal = 0.00m;
			decimal discountAmount = 0.00m;

			string payWayCode = "";
			decimal freight = 0.00m;
			decimal packageFreight = 0.00m;
			int settlementID = 0;
			int invoiceType = 0;
			int invoiceTaxRate = 0;
			decimal prPrice = 0m;
			int quantity = 0;
			bool isPayOff = false;
			int payOffMemberID = 0;
			int orderFlag = 1;
			string invoiceName = "";
			string invoiceInfo = "";
			int invoiceTaxType = 0;
			string taxPayerID = "";

			//取出订购产品
			string sqlNewBid = "SELECT * FROM NewBid Where NewBidID = " + newBidID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlNewBid, null);
			while (dr.Read())
			{
				#region 生成新订单
				// Columns are read by position from SELECT *, so which value lands in each field
				// depends on the physical column order of NewBid. GetString, GetInt32 and
				// GetDateTime throw if the column they read is NULL.
				memberID = dr.GetInt32(7);
				productID = newProductID.ToString();
				orderTime = dr.GetDateTime(11);
				orderPayTime = dr.GetDateTime(11);
				receiverEmail = dr.GetString(4);
				receiverZip = dr.GetString(5);
				receiverAddress = "";
				receiverName = dr.GetString(2);
				receiverPhone = dr.GetString(3);
				receiverMobile = dr.GetString(4);
				buyerEmail = dr.GetString(5);
				buyerZip = "";
				buyerAddress = dr.GetString(2);
				buyerName = dr.GetString(3);
				buyerPhone = "";
				subTotal = dr.GetDecimal(6);
				payTotal = dr.GetDecimal(6);
				discountAmount = 0.00m;
				payWayCode = "100";
				freight = 0.00m;
				packageFreight = 0.00m;
				settlementID = 0;
				invoiceType = 0;
				invoiceTaxRate = 0;
				prPrice = 0.00m;
				quantity = 1;
				isPayOff = false;
				payOffMemberID = 0;
				orderFlag = 1;
				invoiceName = "";
				invoiceInfo = "";
				invoiceTaxType = 0;
				taxPayerID = "";
				#endregion
			}
			// The reader is closed before the order is created, so it is not held open while
			// AddOrder runs.
			dr.Close();

			OrderDB orderDB = new OrderDB();
			// AddOrder returns the new order id. The literal arguments after the bid values are
			// the same for every bid order.
			int OrderID = orderDB.AddOrder(
				memberID,
				productID,
				orderTime,
				orderPayTime.ToString(),
				receiverEmail,
				receiverZip,
				receiverAddress,
				receiverName,
				receiverPhone,
				receiverMobile,
				buyerEmail,
				buyerZip,
				buyerAddress,
				buyerName,
				buyerPhone,
				subTotal,
				payTotal,
				discountAmount,
				payWayCode,
				freight,
				packageFreight,
				settlementID,
				invoiceType,
				invoiceTaxRate,
				prPrice,
				quantity,
				isPayOff,
				0m,
				0m,
				0,
				payOffMemberID,
				"",
				"",
				orderFlag,
				invoiceName,
				invoiceInfo,
				invoiceTaxType,
				taxPayerID,
				0,
				3,
				"",
				"",
				"00",
				false,
				0,
				false,
				1,
				0,
				"",
				0,
				0m);

			// Links the bid to its order, replacing the 0 that marks a bid with no order. If
			// AddOrder throws, this step never runs and the bid stays unlinked.
			UpdateNewBid(newBidID, OrderID);
		}
		#endregion

		#region 更改竞拍订单对应关系
		/// <summary>
		/// 更改竞拍订单对应关系
		/// </summary>
		public void UpdateNewBid(int newBidID, int newOrderID)
		{
			// Changes only OrderID; the overload below rewrites every column.
			string strSql = "Update NewBid set OrderID = " + newOrderID + " Where NewBidID = " + newBidID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
		#endregion

		#region 获得竞拍实体表
		/// <summary>
		/// 获取竞拍信息
		/// </summary>
		public SqlDataReader GetNewBids()
		{
			string strSql = "SELECT * FROM NewBid ORDER BY NewBidID";
			// Returns an open reader, which the caller owns and must close, just as the other
			// readers in this class are closed after use.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 读取值
		/// </summary>
		/// <param name="newBidID">Primary Key</param>
		public NewBidDetails GetNewBidDetails(int newBidID)
		{
			// The column order in this SELECT fixes the ordinals 1 through 11 read below.
			string strSql = "SELECT NewBidID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BidPrice,MemberID,MemberName,CheckUp,OrderID,Times FROM NewBid WHERE	NewBidID = " + newBidID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			NewBidDetails newBidDetails = new NewBidDetails();
			// When no row matches, an empty NewBidDetails is returned rather than null, so callers
			// see NewBidID 0.
			if (dr.HasRows)
			{
				dr.Read();
				newBidDetails.NewBidID = newBidID;
				newBidDetails.NewProductID = dr.GetInt32(1);
				newBidDetails.ReceiverAddress = dr.GetString(2);
				newBidDetails.ReceiverPostalCode = dr.GetString(3);
				newBidDetails.ReceiverName = dr.GetString(4);
				newBidDetails.ReceiverPhone = dr.GetString(5);
				newBidDetails.BidPrice = dr.GetDecimal(6);
				newBidDetails.MemberID = dr.GetInt32(7);
				newBidDetails.MemberName = dr.GetString(8);
				newBidDetails.CheckUp = dr.GetInt32(9);
				newBidDetails.OrderID = dr.GetInt32(10);
				newBidDetails.Times = dr.GetDateTime(11);
			}
			dr.Close();
			return newBidDetails;
		}
		#endregion

		#region 增加、修改与删除
		/// <summary>
		/// 增加
		/// </summary>
		/// <param name="newProductID"></param>
		/// <param name="receiverAddress"></param>
		/// <param name="receiverPostalCode"></param>
		/// <param name="receiverName"></param>
		/// <param name="receiverPhone"></param>
		/// <param name="bidPrice"></param>
		/// <param name="memberID"></param>
		/// <param name="memberName"></param>
		/// <param name="checkUp"></param>
		/// <param name="orderID"></param>
		/// <param name="times"></param>
		public int AddNewBid(int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, decimal bidPrice, int memberID, string memberName, int checkUp, int orderID, DateTime times)
		{
			string strSql = "SELECT Max(NewBidID) + 1 FROM NewBid";
			string strID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
			// The next id is the current maximum plus one. An empty table makes Max return NULL,
			// and the check turns that into 1. With ids up to 41, the new bid gets 42.
			int newBidID = int.Parse(strID == "" ? "1" : strID.ToString());
			// Only the insert is guarded: a failed insert returns -1, while an error in the id
			// query above reaches the caller.
			try
			{
				// Single quotes in text values are doubled so they stay inside their SQL literals.
				// The time is written in the sortable s format, yyyy-MM-ddTHH:mm:ss.
				strSql = "INSERT INTO NewBid (NewBidID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BidPrice,MemberID,MemberName,CheckUp,OrderID,Times) VALUES (" + newBidID + "," + newProductID + ",'" + receiverAddress.Replace("'", "''") + "','" + receiverPostalCode.Replace("'", "''") + "','" + receiverName.Replace("'", "''") + "','" + receiverPhone.Replace("'", "''") + "'," + bidPrice + "," + memberID + ",'" + memberName.Replace("'", "''") + "'," + checkUp + "," + orderID + ",'" + times.ToString("s") + "')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				newBidID = -1;
			}
			return newBidID;
		}
		

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="newBidID"></param>
		/// <param name="newProductID"></param>
		/// <param name="receiverAddress"></param>
		/// <param name="receiverPostalCode"></param>
		/// <param name="receiverName"></param>
		/// <param name="receiverPhone"></param>
		/// <param name="bidPrice"></param>
		/// <param name="memberID"></param>
		/// <param name="memberName"></param>
		/// <param name="checkUp"></param>
		/// <param name="orderID"></param>
		/// <param name="times"></param>
		public int UpdateNewBid(int newBidID, int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, decimal bidPrice, int memberID, string memberName, int checkUp, int orderID, DateTime times)
		{
			// Every column except the key is rewritten from the arguments, so callers must pass
			// the current values for fields they don't mean to change.
			string strSql = "UPDATE NewBid SET	NewProductID = " + newProductID + ",ReceiverAddress = '" + receiverAddress.Replace("'", "''") + "',ReceiverPostalCode = '" + receiverPostalCode.Replace("'", "''") + "',ReceiverName = '" + receiverName.Replace("'", "''") + "',ReceiverPhone = '" + receiverPhone.Replace("'", "''") + "',BidPrice = " + bidPrice + ",MemberID = " + memberID + ",MemberName = '" + memberName.Replace("'", "''") + "',CheckUp = " + checkUp + ",OrderID = " + orderID + ",Times = '" + times.ToString("s") + "' WHERE NewBidID = " + newBidID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			// Returns the affected row count, which is 0 for an unknown id, or -1 when the
			// statement throws.
			return rowsAffected;
		}

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="newBidID">Primary Key</param>
		public int DeleteNewBid(int newBidID)
		{
			string strSql = "DELETE FROM NewBid WHERE NewBidID = " + newBidID;
			// Same result convention as UpdateNewBid: rows removed, or -1 when the statement
			// throws.
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}
		#endregion
	}
}
