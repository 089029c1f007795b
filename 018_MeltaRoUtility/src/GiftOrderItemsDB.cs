// GiftOrderItemsDB: moves the gift items of merged orders to the new order (OrderDB.AddComOrder), written from its caller after CouponsOrderItemsDB; the class was not in the files.
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class GiftOrderItemsDB
	{
		#region 修改礼品订单项

		/// <summary>
		/// Moves the GiftOrderItems rows of this member's mergeable orders (orderIDs, a comma list
		/// of integers) to newOrderID/orderNo, as CouponsOrderItemsDB.UpdateCouponsOrderItems does
		/// for coupons. Returns the rows moved, or -1 on a bad list or an error.
		/// </summary>
		public int UpdateGiftOrderItems(int memberID, int newOrderID, string orderIDs, string orderNo)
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
					MeltaRoDB.AddInParam("@newOrderID",SqlDbType.Int,4,newOrderID),
					MeltaRoDB.AddInParam("@orderNo",SqlDbType.NVarChar,4000,orderNo),
					MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID)
				};
			string sqlStr = "UPDATE GiftOrderItems Set OrderID = @newOrderID,OrderNo = @orderNo "
				+ "Where OrderID in (select OrderID from Orders where (Orders.Status = 0 or Orders.Status = 2 and PayType IN(5,6)) and MemberID = @memberID and OrderID in (" + safeOrderIDs + "))";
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
