/*
 * Holds the data of one order as public fields: buyer and receiver contacts, price parts, payment
 * and shipping choices, status flags and order number; OrderDB.GetOrderDetails returns it.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class OrderDetails
	{
		public int OrderID;
		public int MemberID;
		public DateTime OrderTime;
		public string ShipTime;//配送时间
		public string BuyerName;
		public string BuyerPhone;
		public string BuyerEmail;
		public string BuyerAddress;
		public string BuyerPostalcode;
		public string ReceiverName;
		public string ReceiverPhone;
		public string ReceiverEmail;
		public string ReceiverAddress;
		public string ReceiverPostalcode;
		public string Remark;
		/// <summary>
		/// Price parts are decimals, while Discount is kept as text.
		/// </summary>
		public decimal TotalPrice;
		public decimal ProductPrice;
		public decimal CustomItemPrice;
		public string Discount;
		public decimal ShipPrice;
		public decimal AdvancePayment;
		public int PaymentType;
		public int ShippingType;
		public int Score;
		public decimal Weight;
		public int Quantity;
		public bool NeedInvoice;
		public string InvoiceHead;
		public bool IsCancelled;
		public bool IsConfirmed;
		/// <summary>
		/// PayStatus and ShippingStatus are integer codes whose values this class does not define.
		/// </summary>
		public int PayStatus;
		public int ShippingStatus;
		public bool IsFinished;
        public string OrderNo;
      public string Code;//保存接口产生的唯一screat code 值
      public int IsAgentF;//是否委托，0是默认值，不委托，1 表示委托
      public string IsAgentFContent;//委托内容
      public int IsShippingFree;//判断该订单是否配送费免费，0表示默认不免配送费，1表示该订单是免配送费的
      public bool IsToMessage;//是否发送短信
	}
}
