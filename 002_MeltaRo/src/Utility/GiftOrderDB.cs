/*
 * Holds gift orders in GiftOrderDetails and runs reads and writes against the GiftOrder and
 * GiftOrderItem tables through the MeltaRoDB static helpers with concatenated SQL. An order and
 * its item rows are written by separate calls. AddGiftOrder returns the new order ID or -1, and
 * that ID is then passed to AddGiftOrderItem for each gift. Deleting also takes two calls:
 * DeleteGiftOrder removes only the order row, and DeleteGiftOrderItem removes all item rows of an
 * order. IDs in both tables are the current maximum plus one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 礼品订单详细
    /// </summary>
    public class GiftOrderDetails
    {
		public int GiftOrderID;							// 礼品订单ID
		public int MemberID;							// 会员ID
		public DateTime OrderTime;						// 下单时间
		public string ReceiverName;						// 收件人姓名
		public string ReceiverPhone;					// 收件人固定电话
		public string ReceiverEmail;					// 收件人Email
		public string ReceiverAddress;					// 收件人地址
		public string ReceiverPostalcode;				// 收件人邮编
		public int TotalIntegral;						// 总积分
		public string Gifts;							// 礼品
    }
    /// <summary>
    /// 礼品订单类
    /// </summary>
    public class GiftOrderDB
	{
		/// <summary>
		/// The reader is returned unclosed; the caller reads and closes it.
		/// </summary>
		public SqlDataReader GetGiftOrders()
		{
			string strSql = "SELECT * FROM GiftOrder ORDER BY GiftOrderID";
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return r;
		}

        public DataSet GetDSGiftOrders()
        {
            // Inner join with Member to add the member's Name, so an order whose MemberID has no
            // Member row is left out; newest IDs come first.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT GiftOrder.*,Member.Name FROM GiftOrder,Member WHERE GiftOrder.MemberID = Member.MemberID ORDER BY GiftOrderID DESC", null);
            return ds;
        }

		/// <summary>
		/// 得到礼品订单的详细信息
		/// </summary>
		/// <param name="giftOrderID">礼品订单ID</param>
		/// <returns>GiftOrderDetails</returns>
		public GiftOrderDetails GetGiftOrderDetails(int giftOrderID)
		{
			// Values are read by ordinal 1 to 9 in this column order, and the order ID comes from
			// the argument; with no match the returned object stays unfilled.
			string strSql = "SELECT GiftOrderID,MemberID,OrderTime,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,TotalIntegral,Gifts FROM GiftOrder WHERE\tGiftOrderID = " + giftOrderID;
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			GiftOrderDetails god = new GiftOrderDetails();

			if (r.HasRows)
			{
				// 读取记录
				r.Read();

				god.GiftOrderID = giftOrderID;
				god.MemberID = r.GetInt32(1);
				god.OrderTime = r.GetDateTime(2);
				god.ReceiverName = r.GetString(3);
				god.ReceiverPhone = r.GetString(4);
				god.ReceiverEmail = r.GetString(5);
				god.ReceiverAddress = r.GetString(6);
				god.ReceiverPostalcode = r.GetString(7);
				god.TotalIntegral = r.GetInt32(8);
				god.Gifts = r.GetString(9);
			}
            r.Close();
			return god;
		}

		/// <summary>
		/// 添加一个礼品订单, 若成功则返回大于0的ID, 反之返回-1
		/// </summary>
		public int AddGiftOrder(int memberID,DateTime orderTime,string receiverName,string receiverPhone,string receiverEmail,string receiverAddress,string receiverPostalcode,int totalIntegral,string gifts)
		{
			//读出一个新的礼品订单ID
            string sid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(GiftOrderID) + 1 FROM GiftOrder", null).ToString();
			// On an empty table the NULL maximum reads as an empty string and the ID becomes 1; a
			// maximum of 40 gives 41.
			int giftOrderID=int.Parse(sid == "" ? "1" : sid.ToString());

			//构建Insert语句
			string strSql;
			// OrderTime is written in the "s" sortable pattern yyyy-MM-ddTHH:mm:ss inside quotes,
			// a form SQL Server reads the same under any language setting, and fractions of a
			// second are dropped; MemberID and TotalIntegral go in unquoted, and text values have
			// single quotes doubled.
			strSql = "INSERT INTO GiftOrder (GiftOrderID,MemberID,OrderTime,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,TotalIntegral,Gifts) VALUES ("
						+ giftOrderID + "," 
						+ memberID + ",'" 
						+ orderTime.ToString("s") + "','" 
						+ receiverName.Replace("'", "''") + "','" 
						+ receiverPhone.Replace("'", "''") + "','" 
						+ receiverEmail.Replace("'", "''") + "','" 
						+ receiverAddress.Replace("'", "''") + "','" 
						+ receiverPostalcode.Replace("'", "''") + "'," 
						+ totalIntegral + ",'" 
						+ gifts.Replace("'", "''") + "')";

			try 
			{
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch 
			{
				giftOrderID = -1;
			}
			
			return giftOrderID;
		}

		/// <summary>
		/// 更新礼品订单信息
		/// </summary>
		/// <returns>影响的行数</returns>
		public int UpdateGiftOrder(int giftOrderID,int memberID,DateTime orderTime,string receiverName,string receiverPhone,string receiverEmail,string receiverAddress,string receiverPostalcode,int totalIntegral,string gifts)
		{
			//构建Update语句
			string strSql;
			// Rewrites every column except GiftOrderID and formats OrderTime as AddGiftOrder does;
			// returns rows affected, which is 0 for no match and -1 if the statement throws.
			strSql = "UPDATE GiftOrder SET"
				+"\tMemberID = "+ memberID
				+",OrderTime = '"+ orderTime.ToString("s") 
				+"',ReceiverName = '"+ receiverName.Replace("'", "''") 
				+"',ReceiverPhone = '"+ receiverPhone.Replace("'", "''") 
				+"',ReceiverEmail = '"+ receiverEmail.Replace("'", "''") 
				+"',ReceiverAddress = '"+ receiverAddress.Replace("'", "''") 
				+"',ReceiverPostalcode = '"+ receiverPostalcode.Replace("'", "''") 
				+"',TotalIntegral = "+ totalIntegral 
				+",Gifts = '"+ gifts.Replace("'", "''") 
				+"' WHERE GiftOrderID = "+giftOrderID;

			//被影响的行数
			int affectRows = 0;
			try 
			{
                affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch 
			{
				affectRows = -1;
			}
			return affectRows;
		}

		/// <summary>
		/// 删除一个礼品订单
		/// </summary>
		/// <param name="giftOrderID">礼品订单ID</param>
		/// <returns>被影响的行数</returns>
		public int DeleteGiftOrder(int giftOrderID)
		{
			//构建Delete语句
			string strSql = "DELETE FROM GiftOrder WHERE GiftOrderID = " + giftOrderID;

			//被影响的行数
			int affectRows = 0;
			// Only the GiftOrder row goes; its GiftOrderItem rows stay until DeleteGiftOrderItem
			// is called with the same ID.
			try 
			{
                affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch
			{
				affectRows = -1;
			}
			return affectRows;
		}

		/// <summary>
		/// 添加一个礼品订单详单, 若成功则返回大于0的ID, 反之返回-1
		/// </summary>
		public int AddGiftOrderItem(int giftOrderID,int giftID,string giftName,int integral)
		{
			//读出一个新的礼品订单详单ID
            string sid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(GiftOrderItemID) + 1 FROM GiftOrderItem", null).ToString();
			// GiftOrderItemID is numbered across the whole table, not per order; on an empty table
			// the first item gets 1.
			int giftOrderItemID=int.Parse(sid==""?"1":sid.ToString());

			//构建Insert语句
			string strSql;
			// giftOrderID is stored as given without a lookup, so the caller checks the
			// AddGiftOrder result before adding items.
			strSql = "INSERT INTO GiftOrderItem (GiftOrderItemID,GiftOrderID,GiftID,GiftName,Integral) VALUES ("
						+ giftOrderItemID + "," 
						+ giftOrderID + "," 
                        + giftID + ",'" 
						+ giftName.Replace("'", "''") + "'," 
						+ integral + ")";

			try 
			{
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch 
			{
				giftOrderItemID = -1;
			}
			
			return giftOrderItemID;
		}

		/// <summary>
		/// 删除一个礼品订单的所有详单
		/// </summary>
		/// <param name="giftOrderID">礼品订单ID</param>
		/// <returns>被影响的行数</returns>
		public int DeleteGiftOrderItem(int giftOrderID)
		{
			//构建Delete语句
			string strSql = "DELETE FROM GiftOrderItem WHERE GiftOrderID = " + giftOrderID;

			//被影响的行数
			int affectRows = 0;
			// Removes all item rows of the order at once; the count is how many were deleted, 0 if
			// it had none.
			try 
			{
                affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				affectRows = -1;
			}
			return affectRows;
		}
	}
}
