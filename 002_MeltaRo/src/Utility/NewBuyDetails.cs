/*
 * Holds one purchase row: product, receiver contact text, BuySum count, member, CheckUp value,
 * linked order ID and time, all as public fields.
 */
using System;

namespace MeltaRo.Utility
{
	#region NewBuyDetails C# 实体类定义
	public class NewBuyDetails
	{
		public NewBuyDetails()
		{}
		public int NewBuyID;
		public int NewProductID;
		public string ReceiverAddress;
		public string ReceiverPostalCode;
		public string ReceiverName;
		public string ReceiverPhone;
		public int BuySum;
		public int MemberID;
		public string MemberName;
		public int CheckUp;
		public int OrderID;
		public DateTime Times;
	}
	#endregion
}
