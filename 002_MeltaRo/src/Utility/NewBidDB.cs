/*
 * Works on NewBid rows: bids on a product, each with receiver contact text, a price, the bidding
 * member, a CheckUp value, a linked OrderID and a time. Besides plain CRUD, CreateOrders reads one
 * bid, maps its columns into a call to OrderDB.AddOrder, and then passes the returned order ID to
 * the two-argument UpdateNewBid, which stores it on the bid. GetTopBidPrice returns the highest
 * bid for a product, or zero. New bid IDs are the current maximum plus one, read before the
 * insert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	#region NewBidDetails C# 实体类定义
	public class NewBidDetails
	{
		public NewBidDetails()
		{}
		public int NewBidID;
		public int NewProductID;
		public string ReceiverAddress;
		public string ReceiverPostalCode;
		public string ReceiverName;
		public string ReceiverPhone;
		public decimal BidPrice;
		public int MemberID;
		public string MemberName;
		/// <summary>
		/// Written directly by ChangeCheckUp with whatever integer the caller passes.
		/// </summary>
		public int CheckUp;
		/// <summary>
		/// Filled in by CreateOrders after the order is added.
		/// </summary>
		public int OrderID;
		public DateTime Times;
	}
	#endregion
	public class NewBidDB
	{
		public DataTable GetNewBid(int newProductID)
		{
			// Bids come back newest first by descending ID, and only the first table of the
			// DataSet is returned.
			string strSql = "SELECT * FROM NewBid Where NewProductID = " +newProductID +" ORDER BY NewBidID desc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,strSql);

			return ds.Tables[0];		
		}
		
		public void ChangeCheckUp(int newBidID, int checkUp)
		{
			string strSql = "UPDATE NewBid SET CheckUp = " + checkUp + " WHERE NewBidID = "+newBidID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		public decimal GetTopBidPrice(int newProductID)
		{
			string strSql = "SELECT Max(BidPrice) FROM NewBid Where NewProductID = "+newProductID;
			// The result stays 0 when the product has no bids, because MAX over no rows gives
			// NULL, which arrives as null or as an empty string form. For example, bids of 120.5
			// and 99 give 120.5.
			decimal result = new decimal(0);
			Object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			if (obj!=null && obj.ToString()!="")
				result = decimal.Parse(obj.ToString());
			return result;
		}

		public void CreateOrders(int newBidID, int newProductID)
		{
			// These defaults are what AddOrder receives for every field the bid does not supply.
			// If no bid matches, the loop never runs and the order is still added with member 0
			// and zero amounts.
			int newMemberID = 0;
			string memberRank = "";
			DateTime orderDate = DateTime.Now;
			DateTime payDate = DateTime.Now;
			string shippingCompTel = "";
			string shippingCompName = "";
			string shippingCompAddress = "";
			string receiverName = "";
			string receiverPhone = "";
			string receiverMobile = "";
			string receiverPostCode = "";
			string receiverEmail = "";
			string receiverAddress = "";
			string receiverZip = "";
			string remark = "";
			decimal productAmount = new decimal(0);
			decimal orderAmount = new decimal(0);
			decimal discountPercent = new decimal(0);
			string discount = "";
			decimal discountAmount = new decimal(0);
			decimal orderCurrency = new decimal(0);
			int orderTypeID = 0;
			int rank = 0;
			int status = 0;
			decimal shippingCharge = new decimal(0);
			int orderEntryMode = 0;
			bool isLocked = false;
			string lockReason = "";
			bool noReceipt = false;
			bool noShipping = false;
			int payType = 0;
			int payStatus = 0;
			bool isSendSMS = false;
			int orderType = 1;
			string district = "";
			string location = "";
			int couponDetailID = 0;
			string supplierName = "";
			string sqlNewBid = "SELECT * FROM NewBid Where NewBidID = "+newBidID;
			SqlDataReader sqlReaderNewBid = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlNewBid);
			// SELECT * makes the ordinals positions in the table's own column order. With the
			// order listed in GetNewBidDetails, 2 to 5 are the receiver texts, 6 is BidPrice, 7 is
			// MemberID and 11 is Times.
			while (sqlReaderNewBid.Read())
			{
				newMemberID = sqlReaderNewBid.GetInt32(7);
				// The rank argument carries the product ID as text.
				memberRank = newProductID.ToString();
				// The bid's time serves as both the order date and the pay date.
				orderDate = sqlReaderNewBid.GetDateTime(11);
				payDate = sqlReaderNewBid.GetDateTime(11);
				// The same columns feed more than one order field; ordinal 4, for instance, fills
				// both shippingCompTel and receiverMobile.
				shippingCompTel = sqlReaderNewBid.GetString(4);
				shippingCompName = sqlReaderNewBid.GetString(5);
				shippingCompAddress = "";
				receiverName = sqlReaderNewBid.GetString(2);
				receiverPhone = sqlReaderNewBid.GetString(3);
				receiverMobile = sqlReaderNewBid.GetString(4);
				receiverPostCode = sqlReaderNewBid.GetString(5);
				receiverEmail = "";
				receiverAddress = sqlReaderNewBid.GetString(2);
				receiverZip = sqlReaderNewBid.GetString(3);
				remark = "";
				// The bid price becomes both the order amount and the product amount, with
				// discount "100" and no shipping charge.
				orderAmount = sqlReaderNewBid.GetDecimal(6);
				productAmount = sqlReaderNewBid.GetDecimal(6);
				discount = "100";
				shippingCharge = new decimal(0);
				orderEntryMode = 1;
			}        
			sqlReaderNewBid.Close();
			OrderDB order = new OrderDB();
			// Arguments are positional and must match AddOrder's parameter order. The trailing 0,
			// 2 and false are passed as fixed values.
			int orderID = order.AddOrder(newMemberID,memberRank,orderDate,payDate.ToString(),shippingCompTel,shippingCompName,
				shippingCompAddress,
				receiverName,receiverPhone,receiverMobile,receiverPostCode,receiverEmail,receiverAddress,receiverZip,remark,
				orderAmount,productAmount,discountPercent,discount,discountAmount,orderCurrency,orderTypeID,
				rank,status,shippingCharge,orderEntryMode,isLocked,lockReason,
				noReceipt,noShipping,payType,payStatus,isSendSMS,orderType,
				district,location,couponDetailID,supplierName,0,2,false);
			// Writes the order ID back so the bid points at the order created from it.
			UpdateNewBid(newBidID,orderID);
		}

		/// <summary>
		/// This overload changes only OrderID and is told apart from the full update by its
		/// argument count.
		/// </summary>
		public void UpdateNewBid(int newBidID, int newOrderID)
		{
			string strSql = "Update NewBid set OrderID = " +newOrderID + " Where NewBidID = "+newBidID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);

		}

		#region 基础方法

		public SqlDataReader GetNewBids()
		{
			string strSql = "SELECT * FROM NewBid ORDER BY NewBidID";
			// The reader is returned open, and the caller must close it.
			SqlDataReader sqlReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return sqlReader;
		}

		public NewBidDetails GetNewBidDetails(int newBidID)
		{
			string strSql = "SELECT NewBidID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BidPrice,MemberID,MemberName,CheckUp,OrderID,Times FROM NewBid WHERE	NewBidID = " + newBidID.ToString();
			SqlDataReader sqlReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			NewBidDetails newBidDetails = new NewBidDetails();

			// When no row matches, NewBidID stays 0, which callers can test for a miss.
			if (sqlReader.HasRows)
			{
				sqlReader.Read();
				//读取列值
				newBidDetails.NewBidID = newBidID;
				newBidDetails.NewProductID = sqlReader.GetInt32(1);
				newBidDetails.ReceiverAddress = sqlReader.GetString(2);
				newBidDetails.ReceiverPostalCode = sqlReader.GetString(3);
				newBidDetails.ReceiverName = sqlReader.GetString(4);
				newBidDetails.ReceiverPhone = sqlReader.GetString(5);
				newBidDetails.BidPrice = sqlReader.GetDecimal(6);
				newBidDetails.MemberID = sqlReader.GetInt32(7);
				newBidDetails.MemberName = sqlReader.GetString(8);
				newBidDetails.CheckUp = sqlReader.GetInt32(9);
				newBidDetails.OrderID = sqlReader.GetInt32(10);
				newBidDetails.Times = sqlReader.GetDateTime(11);

			}
			sqlReader.Close();
			return newBidDetails;
		}

		public int AddNewBid(int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, decimal bidPrice, int memberID, string memberName, int checkUp, int orderID, DateTime times)
		{
			
			string strSql = "SELECT Max(NewBidID) + 1 FROM NewBid";
			string strNewBidID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString(); 
			// The highest ID plus one is used, or 1 when an empty table makes MAX return an empty
			// value. The parse runs outside the try, so a failure here throws.
			int newBidID = int.Parse(strNewBidID==""?"1":strNewBidID.ToString());

			try
			{
				strSql = "INSERT INTO NewBid (NewBidID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BidPrice,MemberID,MemberName,CheckUp,OrderID,Times) VALUES (";
				strSql += newBidID;
				strSql += "," + newProductID;
				strSql += ",@ReceiverAddress";
				strSql += ",@ReceiverPostalCode";
				strSql += ",@ReceiverName";
				strSql += ",@ReceiverPhone";
				strSql += ","+ bidPrice;
				strSql += "," + memberID;
				strSql += ",@MemberName";
				strSql += "," + checkUp;
				strSql += "," + orderID;
				// The "s" format writes the time as year-month-day, then T, then
				// hour:minute:second, with no fraction or zone.
				strSql += ",'" + times.ToString("s") + "')";
				
				// Only the five text fields are parameters; the numbers and the time are already
				// in the SQL text.
				SqlParameter[] parameters = {
					new SqlParameter("@ReceiverAddress", receiverAddress),
					new SqlParameter("@ReceiverPostalCode", receiverPostalCode),
					new SqlParameter("@ReceiverName", receiverName),
					new SqlParameter("@ReceiverPhone", receiverPhone),
					new SqlParameter("@MemberName", memberName) };
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
			}
			catch
			{
				// The return value is -1 on failure; otherwise it is the new bid's ID.
				newBidID = -1;
			}
			
			return newBidID;
			

		}
		
		public int UpdateNewBid(int newBidID, int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, decimal bidPrice, int memberID, string memberName, int checkUp, int orderID, DateTime times)
		{
			// Every column is overwritten, including OrderID and Times, so callers must pass the
			// current values of any fields they mean to keep.
			string strSql = "UPDATE NewBid SET";
			strSql += "	NewProductID = "+ newProductID;
			strSql += ",ReceiverAddress = @ReceiverAddress";
			strSql += ",ReceiverPostalCode = @ReceiverPostalCode";
			strSql += ",ReceiverName = @ReceiverName";
			strSql += ",ReceiverPhone = @ReceiverPhone";
			strSql += ",BidPrice = " + bidPrice;
			strSql += ",MemberID = "+ memberID;
			strSql += ",MemberName = @MemberName";
			strSql += ",CheckUp = " + checkUp;
			strSql += ",OrderID = "+ orderID;
			strSql += ",Times = '" + times.ToString("s") + "'";
			strSql += " WHERE NewBidID = " +newBidID;

			int result = 0;
			try
			{
				SqlParameter[] parameters = {
					new SqlParameter("@ReceiverAddress", receiverAddress),
					new SqlParameter("@ReceiverPostalCode", receiverPostalCode),
					new SqlParameter("@ReceiverName", receiverName),
					new SqlParameter("@ReceiverPhone", receiverPhone),
					new SqlParameter("@MemberName", memberName) };
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
			}
			catch
			{
				result = -1;
			}
			return result;

		}

		public int DeleteNewBid(int newBidID)
		{
			string strSql = "DELETE FROM NewBid WHERE NewBidID = "+newBidID;
			int result = 0;
			try
			{
				// The row count is 0 when no bid has that ID, and -1 when an exception is caught.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		#endregion
	}
}
