/*
 * Reads and writes the NewBuy table through the MeltaRoDB helper, with one row per member's buy
 * request on a NewProduct item, using SQL built by string concatenation. AddNewBuy inserts a
 * request and assigns its ID in the same transaction. ChangeCheckUp later sets its CheckUp flag,
 * and GetNewBuy lists a product's requests with CheckUp 1 rows first. CreateOrders turns one
 * request into an order through OrderDB.AddOrder, priced from the product's LowPrice via
 * NewProductDB, then writes the new order ID back onto the request with the two-argument
 * UpdateNewBuy. Methods that return a SqlDataReader leave it open for the caller to close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Drawing.Imaging;
using MeltaRo.DBUtility;


namespace MeltaRo.Utility
{
	/// <summary>
	///  抢购订单数据访问类
	/// </summary>
	public class NewBuyDB
	{
		/// <summary>
		/// 查询新奇抢购成功列表
		/// </summary>
		/// <param name="newProductID">新奇抢购ID</param>
		/// <returns></returns>
		public DataTable GetNewBuy(int newProductID)
		{	
			string strSQL;	
			// Sorting CheckUp descending puts rows with CheckUp 1 before rows with 0, then larger
			// BuySum first within each group; only the first table of the DataSet is returned.
			strSQL="SELECT * FROM NewBuy Where NewProductID = " + newProductID + " ORDER BY CheckUp desc, BuySum desc";
			DataSet ds=MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			return ds.Tables[0];
		}

		/// <summary>
		/// 更改抢购中奖状态
		/// </summary>
		/// <param name="newBuyID">抢购订单ID</param>
		/// <param name="checkUp">中奖状态</param>
		public void ChangeCheckUp(int newBuyID,int checkUp)
		{
			string strSql;
			// checkUp is written as given; AddNewBuy's docs use 1 for a win and 0 otherwise, and
			// GetNewBuy sorts on this value. Nothing here catches a database error, so it reaches
			// the caller.
			strSql="UPDATE NewBuy SET CheckUp = " + checkUp + " WHERE NewBuyID = " + newBuyID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 创建订单
		/// </summary>
		/// <param name="newBuyID">新奇抢购订单编号</param>
		/// <param name="newProductID">新奇抢购产品编号</param>
		public void CreateOrders(int newBuyID, int newProductID)
		{
			// These defaults are what AddOrder receives when no row has newBuyID: the read loop
			// never runs, so the order gets member 0, empty addresses, zero fees and the current
			// time, and UpdateNewBuy then matches no row.
			int _MemberID = 0;
			string _MemberCode = "";
			DateTime _OrderDate = DateTime.Now;
			DateTime _SendDate = DateTime.Now;
			string _ReceiverRealName = "";
			string _ReceiverTel = "";
			string _ReceiverMobile = "";
			string _ReceiverAddress = "";
			string _ReceiverZipCode = "";
			string _SenderRealName = "";
			string _SenderTel = "";
			string _SenderMobile = "";
			string _SenderAddress = "";
			string _SenderZipCode ="";
			string _Remark = "";
			//邮送费用
			decimal _MailFee = 0;
			//快递费用
			decimal _ExpressFee = 0;
			//保价费用
			decimal _InsureFee = 0;
			//物流公司Id
			string _TranSpID = "";
			//税费
			decimal _TotalTax = 0;
			//映射费
			decimal _TranMapFee = 0;			
			//物流单号
			int _TranSpNo =0;
			//品牌Id
			int _BrandID = 0;
			//付款方式 
			int _PaymentStyle = 0;
			decimal _ConsumePoint = 0;
			int _LuckNumber = 0;
			bool _IsPayed = false;
			string _PayConfirmedMan = "";
			bool _IsPayConfirmed = false;
			bool _IsWin = false;
			int _PrizeCount = 0;
			int _PrizeNumber = 0;
			bool _IsPrized = false;
			int _ChanceNumber = 1;
			string _DBundleCode = "";
			string _SendManCode = "";					
			int _SendManID = 0;					
			string _SendManName = "";					
			string query="SELECT * FROM NewBuy Where NewBuyID = " + newBuyID; 
			SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, query);
			while(rdr.Read())
			{
				// The ordinals follow the column list GetNewBuyDetails selects by name: 1
				// NewProductID, 2 ReceiverAddress, 3 ReceiverPostalCode, 4 ReceiverName, 5
				// ReceiverPhone, 6 BuySum, 7 MemberID, 11 Times. With SELECT * they depend on the
				// table keeping that column order.
				_MemberID = rdr.GetInt32(7);
				// The newProductID argument is used only as the member code text; the product
				// priced below is the one in the row's own column 1.
				_MemberCode = newProductID.ToString();
				_OrderDate = rdr.GetDateTime(11);
				_SendDate = rdr.GetDateTime(11);
				_ReceiverRealName = rdr.GetString(4);
				_ReceiverTel = rdr.GetString(5);
				_ReceiverMobile = "";
				_ReceiverAddress = rdr.GetString(2);
				_ReceiverZipCode = rdr.GetString(3);
				// The sender fields repeat the receiver's name, phone, address and postal code.
				_SenderRealName = rdr.GetString(4);
				_SenderTel = rdr.GetString(5);
				_SenderMobile = "";
				_SenderAddress = rdr.GetString(2);
				_SenderZipCode = rdr.GetString(3);
				_Remark = "";
				
				NewProductDB newProductDB = new NewProductDB();
				// GetNewProductValues returns LowPrice as text. If the product row is missing it
				// returns an empty string, decimal.Parse throws, and no order is created.
				decimal _LowPrice = decimal.Parse(newProductDB.GetNewProductValues(rdr.GetInt32(1),"LowPrice"));
				// Both the mail fee and the express fee are BuySum times LowPrice: BuySum 3 with
				// LowPrice 12.50 gives 37.50 for each.
				_MailFee = rdr.GetInt32(6) * _LowPrice;
				_ExpressFee = rdr.GetInt32(6) * _LowPrice;
				_InsureFee = 0;
				_TranSpID = "100";
				_TotalTax = 0;
				_TranMapFee = 0;			
				_TranSpNo =0;
				_BrandID = 0;
				_PaymentStyle = 0;
				_ConsumePoint = 0;
				// LuckNumber carries the requested quantity from column 6.
				_LuckNumber =rdr.GetInt32(6);
				_IsPayed = false;
				_PayConfirmedMan = "";
				_IsPayConfirmed = false;
				_IsWin = false;
				_PrizeCount = 0;
				_PrizeNumber = 0;
				_IsPrized = false;
				_ChanceNumber = 1;
				_DBundleCode = "";
				_SendManCode = "";					
				_SendManID = 0;					
				_SendManName = "";
			}
			rdr.Close();
			OrderDB orderDB = new OrderDB();
			// AddOrder returns the new order's ID; the three trailing literal arguments are the
			// same for every order created here.
			int newOrderID = orderDB.AddOrder(
				_MemberID,_MemberCode,_OrderDate,_SendDate.ToString(),_ReceiverRealName,_ReceiverTel,_ReceiverMobile,_ReceiverAddress,_ReceiverZipCode,_SenderRealName,
				_SenderTel,_SenderMobile,_SenderAddress,_SenderZipCode,_Remark,_MailFee,_ExpressFee,_InsureFee,_TranSpID,_TotalTax,
				_TranMapFee,_TranSpNo,_BrandID,_PaymentStyle,_ConsumePoint,_LuckNumber,_IsPayed,_PayConfirmedMan,_IsPayConfirmed,_IsWin,
				_PrizeCount,_PrizeNumber,_IsPrized,_ChanceNumber,_DBundleCode,_SendManCode,_SendManID,_SendManName,0,2,false);
			// The two-argument overload sets only OrderID. If AddOrder throws, this step never
			// runs and the request keeps its previous OrderID.
			this.UpdateNewBuy(newBuyID,newOrderID);
		}

		/// <summary>
		/// 更新订单ID(绑定)
		/// </summary>
		/// <param name="newBuyID">抢购订单ID</param>
		/// <param name="newOrderID">订单ID</param>
		public void UpdateNewBuy(int newBuyID,int newOrderID)
		{
			string strSql;
			// Only OrderID changes here; the twelve-argument overload below rewrites every column.
			strSql="Update NewBuy set OrderID = " + newOrderID + " Where NewBuyID = " + newBuyID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 查询新奇抢购订单列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetNewBuys()
		{	
			string strSQL;
	
			strSQL="SELECT * FROM NewBuy ORDER BY NewBuyID";
	
			// The reader is returned still open; the caller owns it and must close it.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			return reader;
		}


	

		/// <summary>
		/// 得到新奇抢购订单详细信息
		/// </summary>
		/// <param name="newBuyID">新奇抢购订单ID</param>
		/// <returns>新奇抢购订单明细</returns>
		public NewBuyDetails GetNewBuyDetails(int newBuyID)
		{
			string strSQL;
	
			// The explicit column list fixes the ordinals read below.
			strSQL="SELECT NewBuyID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BuySum,MemberID,MemberName,CheckUp,OrderID,Times FROM NewBuy WHERE\tNewBuyID = " +  newBuyID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			
			NewBuyDetails newBuyDetails = new NewBuyDetails();
			// With no matching row, the returned object keeps default values, including NewBuyID 0
			// rather than the requested ID, so a NewBuyID of 0 marks a miss.
			if(reader.HasRows)
			{
				reader.Read();

				newBuyDetails.NewBuyID    =     newBuyID;
				newBuyDetails.NewProductID    = reader.GetInt32(1);
				newBuyDetails.ReceiverAddress    = reader.GetString(2);
				newBuyDetails.ReceiverPostalCode    = reader.GetString(3);
				newBuyDetails.ReceiverName    = reader.GetString(4);
				newBuyDetails.ReceiverPhone    = reader.GetString(5);
				newBuyDetails.BuySum    = reader.GetInt32(6);
				newBuyDetails.MemberID    = reader.GetInt32(7);
				newBuyDetails.MemberName    = reader.GetString(8);
				newBuyDetails.CheckUp    = reader.GetInt32(9);
				newBuyDetails.OrderID    = reader.GetInt32(10);
				newBuyDetails.Times    = reader.GetDateTime(11);
			}
			reader.Close();

			return newBuyDetails;
		}

		/// <summary>
		/// 增加一条新奇抢购订单
		/// </summary>
		/// <param name="newProductID">新奇抢购产品ID</param>
		/// <param name="receiverAddress">收货地址</param>
		/// <param name="receiverPostalCode">收货邮编</param>
		/// <param name="receiverName">收货人</param>
		/// <param name="receiverPhone">收货电话</param>
		/// <param name="buySum">购买数量</param>
		/// <param name="memberID">会员ID</param>
		/// <param name="memberName">会员名称</param>
		/// <param name="checkUp">是否中奖(1:是 0:否)</param>
		/// <param name="orderID">订单编号</param>
		/// <param name="times">抢购时间</param>
		/// <returns>返回新奇抢购订单ID，-1 = 新奇抢购订单操作失败</returns>
		public int AddNewBuy(int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, int buySum, int memberID, string memberName, int checkUp, int orderID, System.DateTime times)
		{
			
			int newBuyID;

			string strSQL;
	
			// The statement is built inside the try, so a null string argument, which throws at
			// Replace, also ends in -1.
			try
			{
				// The whole batch runs at once. XACT_ABORT makes any runtime error roll back the
				// whole transaction, and UPDLOCK with HOLDLOCK keep the rows read by MAX locked
				// until COMMIT, so a concurrent call waits instead of reading the same maximum. On
				// an empty table ISNULL(MAX,0)+1 gives 1; with highest ID 41 it gives 42. Text
				// values have single quotes doubled so they stay inside their literals, and times
				// uses the sortable "s" format.
				strSQL="SET XACT_ABORT ON; BEGIN TRAN; DECLARE @NewBuyID int; " +
						 "SELECT @NewBuyID = ISNULL(MAX(NewBuyID),0) + 1 FROM NewBuy WITH (UPDLOCK, HOLDLOCK); " +
						 "INSERT INTO NewBuy (" + 
						 "NewBuyID," + 
						 "NewProductID," +  
						 "ReceiverAddress," +  
						 "ReceiverPostalCode," +  
						 "ReceiverName," +  
						 "ReceiverPhone," +  
						 "BuySum," +  
						 "MemberID," +  
						 "MemberName," +  
						 "CheckUp," +  
						 "OrderID," +  
						 "Times) VALUES (" + 
						 "@NewBuyID," + 
						 newProductID + ",'" +  
						 receiverAddress.Replace("'","''") + "','" +  
						 receiverPostalCode.Replace("'","''") + "','" +  
						 receiverName.Replace("'","''") + "','" +  
						 receiverPhone.Replace("'","''") + "'," +  
						 buySum + "," +  
						 memberID + ",'" +  
						 memberName.Replace("'","''") + "'," +  
						 checkUp + "," +  
						 orderID + ",'" +  
						 times.ToString("s") + "'); COMMIT TRAN; SELECT @NewBuyID";
				 // The batch ends with SELECT @NewBuyID, so ExecuteScalar returns the assigned ID.
				 newBuyID = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL));
			}
			catch(Exception ex)
			{
				// Any failure returns -1, whether from a null argument, a constraint or the
				// connection, and the exception is discarded.
				newBuyID = -1;
			}
			return newBuyID;
		}

		/// <summary>
		/// 更新一条新奇抢购订单
		/// </summary>
		/// <param name="newBuyID">新奇抢购订单ID</param>
		/// <param name="newProductID">新奇抢购产品ID</param>
		/// <param name="receiverAddress">收货地址</param>
		/// <param name="receiverPostalCode">收货邮编</param>
		/// <param name="receiverName">收货人</param>
		/// <param name="receiverPhone">收货电话</param>
		/// <param name="buySum">购买数量</param>
		/// <param name="memberID">会员ID</param>
		/// <param name="memberName">会员名称</param>
		/// <param name="checkUp">是否中奖(1:是 0:否)</param>
		/// <param name="orderID">订单编号</param>
		/// <param name="times">抢购时间</param>
		/// <returns>返回影响行数，-1=操作失败</returns>
		public int UpdateNewBuy(int newBuyID, int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, int buySum, int memberID, string memberName, int checkUp, int orderID, System.DateTime times)
		{
			string strSQL;
	
			// The statement is built outside the try, so a null string argument throws
			// NullReferenceException to the caller instead of returning -1. Quotes are doubled and
			// times uses the "s" format, as in AddNewBuy.
			strSQL="UPDATE NewBuy SET" +
					 "\tNewProductID = "  + newProductID + 
					",ReceiverAddress = '"  + receiverAddress.Replace("'","''") + 
					"',ReceiverPostalCode = '"  + receiverPostalCode.Replace("'","''") + 
					"',ReceiverName = '"  + receiverName.Replace("'","''") + 
					"',ReceiverPhone = '"  + receiverPhone.Replace("'","''") + 
					"',BuySum = "  + buySum + 
					",MemberID = "  + memberID + 
					",MemberName = '"  + memberName.Replace("'","''") + 
					"',CheckUp = "  + checkUp + 
					",OrderID = "  + orderID + 
					",Times = '"  + times.ToString("s") + 
					"' WHERE NewBuyID = " + newBuyID;
			
			int returnvalue = 0;
			try
			{
				// The result is the number of rows affected, which is 0 when no row has newBuyID.
				returnvalue =MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}

			return returnvalue;
		}

		/// <summary>
		/// 删除新奇抢购订单
		/// </summary>
		/// <param name="newBuyID">新奇抢购订单ID</param>
		/// <returns></returns>
		public int DeleteNewBuy(int newBuyID)
		{
			string strSQL;
			strSQL="DELETE FROM NewBuy WHERE NewBuyID = " + newBuyID;
			
			int returnvalue = 0;
			try
			{
				// The result is the number of rows deleted, 0 for an unknown ID, or -1 when the
				// statement throws.
				returnvalue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch(Exception ex)
			{
				returnvalue = -1;
			}
			return returnvalue;

		}
	} // end of NewBuyDB
} // end of namespace MeltaRo.Utility
