using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 订单货品明细
	/// </summary>
	public class OrderProductItemDetails
	{
		/// <summary>
		/// 订单明细ID
		/// </summary>
		public int OrderProductItemID;

		/// <summary>
		/// 订单货品ID
		/// </summary>
		public int OrderProductID;

		/// <summary>
		/// 数量
		/// </summary>
		public int Quantity;

		/// <summary>
		/// 货品明细ID
		/// </summary>
		public int FieldItemID;

		/// <summary>
		/// 货品明细名称
		/// </summary>
		public string FieldItemName;

		/// <summary>
		/// 单价
		/// </summary>
		public decimal ItemPrice;

		/// <summary>
		/// 添加时间
		/// </summary>
		public DateTime AddTime;

		/// <summary>
		/// One order line item: quantity and unit price for a product item within an order product.
		/// </summary>
		public OrderProductItemDetails()
		{
		}
	}
}
