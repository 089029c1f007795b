/*
 * Reads and writes CouponsOrderItems rows through MeltaRoDB on MeltaRoDB.ConnectionString. Integer
 * arguments are concatenated straight into the SQL text, and string values are bound as
 * SqlParameter. The write methods catch any exception and return -1 instead of throwing. The list
 * methods hand back an open SqlDataReader, which the caller must close.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class CouponsOrderItemsDetails
	{
		public int CouponsOrderItemsID;
		public int OrderID;
		public string OrderNo;
		public int CouponsID;
		public string CouponsName;
		public int Sum;
	}

    public class CouponsOrderItemsDB
	{
        #region 更新优惠券订单项

		/// <summary>
		/// The increment runs inside the UPDATE itself, so no read-then-write happens here. The
		/// method returns ExecuteNonQuery's result, or -1 if the call throws.
		/// </summary>
		public int UpdateCouponsOrderItemsSum(int couponsOrderItemsID)
		{
			int retVal = 0;
			string sqlStr = "UPDATE CouponsOrderItems Set Sum = Sum + 1 Where CouponsOrderItemsID = " + couponsOrderItemsID;
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}

		#endregion

		#region 获取订单优惠券

		/// <summary>
		/// The reader comes back open and ordered by item ID, and the caller owns closing it.
		/// </summary>
		public SqlDataReader GetCouponsOrderItemss(int orderID)
		{
			string sqlStr = "SELECT * FROM CouponsOrderItems Where OrderID = " + orderID + " ORDER BY CouponsOrderItemsID";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
		}
		#endregion

		#region 删除订单优惠券

		/// <summary>
		/// Removes every item of the order in one statement, not just one row.
		/// </summary>
		public int DeleteCouponsOrderItems(int orderID)
		{
			int retVal = 0;
			string sqlStr = "DELETE FROM CouponsOrderItems Where OrderID = " + orderID;
			
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}
		#endregion
        #region 获取优惠券订单项集合

		public SqlDataReader GetCouponsOrderItemss()
		{
			string sqlStr = "SELECT * FROM CouponsOrderItems ORDER BY CouponsOrderItemsID";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
		}

		#endregion
        #region 获得优惠券订单项说明

		/// <summary>
		/// When no row matches, the method still returns a new details object with default fields
		/// (0 and null) rather than null. The reader ordinals follow the SELECT column order, with
		/// Sum bracketed as [Sum].
		/// </summary>
		public CouponsOrderItemsDetails GetCouponsOrderItemsDetails(int couponsOrderItemsID)
		{
			string sqlStr = "SELECT CouponsOrderItemsID,OrderID,OrderNo,CouponsID,CouponsName,[Sum] FROM CouponsOrderItems "
				+ "WHERE CouponsOrderItemsID = " + couponsOrderItemsID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			CouponsOrderItemsDetails couponsOrderItemsInfo = new CouponsOrderItemsDetails();
			if(reader.HasRows)
			{
				reader.Read();
				// The ID is copied from the argument rather than read from column 0; the two are
				// equal because the WHERE clause matches on it.
				couponsOrderItemsInfo.CouponsOrderItemsID = couponsOrderItemsID;
				couponsOrderItemsInfo.OrderID = reader.GetInt32(1);
				couponsOrderItemsInfo.OrderNo = reader.GetString(2);
				couponsOrderItemsInfo.CouponsID = reader.GetInt32(3);
				couponsOrderItemsInfo.CouponsName = reader.GetString(4);
				couponsOrderItemsInfo.Sum = reader.GetInt32(5);
			}
			reader.Close();
			return couponsOrderItemsInfo;
		}

		#endregion

		#region 生成新的优惠券订单项

		public int AddCouponsOrderItems(int orderID, string orderNo, int couponsID, string couponsName, int sum)
		{
			// The next ID is the current maximum plus one, so 41 gives 42. On an empty table MAX
			// returns NULL, ExecuteScalar yields DBNull, and its ToString is "", so the "1"
			// fallback applies. This query is outside the try, so a failure here throws instead of
			// returning -1.
			string strMaxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text
				,"SELECT Max(CouponsOrderItemsID) + 1 FROM CouponsOrderItems",null).ToString();
			int maxID = int.Parse(strMaxID == "" ? "1" : strMaxID.ToString());
			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@orderNo",SqlDbType.NVarChar,4000,orderNo),
					MeltaRoDB.AddInParam("@couponsName",SqlDbType.NVarChar,4000,couponsName)
				};
			string sqlStr = "INSERT INTO CouponsOrderItems (CouponsOrderItemsID,OrderID,OrderNo,CouponsID,CouponsName,[Sum]) VALUES ("
				+ maxID + ","
				+ orderID + ",@orderNo,"
				+ couponsID + ",@couponsName,"
				+ sum + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,param);
			}
			catch
			{
				// On success the caller gets the new item ID, and -1 marks a failed insert.
				maxID = -1;
			}
			return maxID;
		}

		#endregion

		#region 修改优惠券订单项

		/// <summary>
		/// Moves coupon items from several old orders onto newOrderID. Every comma-separated piece
		/// must parse as an integer, or the method returns -1 before touching the database. A null
		/// or empty orderIDs becomes a single "" piece, which fails to parse and also gives -1. For
		/// example, "3, 7" is rebuilt as "3,7".
		/// </summary>
		public int UpdateCouponsOrderItems(int memberID, int newOrderID, string orderIDs, string orderNo)
		{
			int retVal = 0;
			string safeOrderIDs = "";
			foreach (string id in (orderIDs ?? "").Split(','))
			{
				int parsedID;
				if (!int.TryParse(id.Trim(), out parsedID))
					return -1;
				safeOrderIDs += (safeOrderIDs == "" ? "" : ",") + parsedID;
			}
			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@orderNo",SqlDbType.NVarChar,4000,orderNo)
				};
			// AND binds tighter than OR, so an order qualifies if it has Status 0, or Status 2
			// with PayType 5 or 6. It must also belong to memberID and appear in the parsed list.
			string sqlStr = "UPDATE CouponsOrderItems Set OrderID = " + newOrderID + ",OrderNo = @orderNo "
				+ "Where OrderID in (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = " + memberID + " and OrderID in (" + safeOrderIDs + "))";
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,param);
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}

		#endregion
	}
}
