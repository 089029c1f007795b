// Enums and constants that only the back office names (ShippingFree, Receipt, product_batch_update, ModifyPrice, Product, News, NewsAdd, NewsCategory); written from their callers, they were not in the files.
// Values follow the numbers the same code uses as literals: see the comment on each.
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 免运费方式（ShippingFree.FreeType）：0 不免费，1 按订单总额统一免费，2 按地区分别免费（ComOrder/ModifyPay 的 FreeType==0/1 判断）。
	/// Int constants, because ShippingFree compares them with the int FreeType and passes them to UpdateShippingFree(int,int,decimal).
	/// </summary>
	public class ShippingFreeType
	{
		public const int NotFree = 0;
		public const int Unity = 1;
		public const int Division = 2;
	}

	/// <summary>
	/// 事件记录的大类（EventLog.RootCatID）。Update：批量改价，记在商品类 5 下（同 Product.aspx 改价写的 5,53）
	/// </summary>
	public enum EventType
	{
		Update = 5
	}

	/// <summary>
	/// 事件记录的小类（EventLog.SubCatID，EventLog 页按其前缀筛选）。ModifyPrice：修改商品价格 53（同 Product.aspx）
	/// </summary>
	public enum EventOperationType
	{
		ModifyPrice = 53
	}

	/// <summary>
	/// 事件记录的大类（EventLog.RootCatID）：3 新闻资讯（同 NewsAdd 写的 3,3x）
	/// </summary>
	public enum InfoCategory
	{
		NewsManage = 3
	}

	/// <summary>
	/// 新闻类事件（EventLog.SubCatID）：34 添加，35 修改（同 NewsAdd），36 删除（3x 中唯一未用的号，37 审核、38 推荐已占）
	/// </summary>
	public enum EventLogType
	{
		AddInfo = 34,
		UpdateInfo = 35,
		DelInfo = 36
	}

	/// <summary>
	/// 收款、退款、发货单（Receipt）用到的数值
	/// </summary>
	public class EnumManager
	{
		/// <summary>
		/// 付款方式（ReceivePay.PayMethod）：0 预付款（AppRefundModify 退到预付款的 RefundType 1 写 PayMethod 0；列的缺省值也是 0），1 在线支付（支付通知写 1）
		/// </summary>
		public enum PaymentInterface
		{
			PreOrderPayment = 0
		}

		/// <summary>
		/// 订单付款状态：0 未付款，1 部分付款，2 已付清（同 ORDER_STATUS 的 NOT_PAY/NOT_PAYFOR_ALL/PAYED 与旧后台 OrderModify 写的 PayStatus 2）
		/// </summary>
		public enum OrderPayStatus
		{
			NotPay = 0,
			PartPay = 1,
			PayOffCompleted = 2
		}

		/// <summary>
		/// 订单发货状态：0 未发货，2 已发货（旧后台 OrderModify 写 ShippingStatus 2 并以 ShippingStatus==2 判断已发货）
		/// </summary>
		public enum OrderShippingStatus
		{
			NotShipped = 0,
			Shipped = 2
		}
	}
}

namespace MeltaRo.Entity
{
	/// <summary>
	/// 事件类型，作 EventLog.RootCatID 写入（News 删除新闻）：3 新闻资讯大类，同 NewsAdd 与 NewsCategory 的新闻事件。
	/// Int constants, because News passes them to AddEventLog(int,...) without a cast.
	/// </summary>
	public class EventType
	{
		public const int 删除 = 3;
	}

	/// <summary>
	/// 事件模块，作 EventLog.SubCatID 写入（News 删除新闻）：36 删除新闻，同 EventLogType.DelInfo（EventLog 页按前缀 3 列出）。
	/// </summary>
	public class EventModel
	{
		public const int 文章资讯 = 36;
	}
}

namespace MeltaRo.Manage
{
	/// <summary>
	/// 商品批量修改的方式（product_batch_update → ProductBLL → XpProc_Proc_BatchUpdate*）：数值即页面所传的 Sift*Type
	/// （SiftNameType/SiftDescType 1 前加、2 后加、3 改为、4 查找替换；SiftPricType 1 市场价、2 销售价、3 成本价；SiftWeightType 1 增加、2 改为）。
	/// </summary>
	public class EnumInfo
	{
		public enum BatchUpdateName
		{
			Prepend = 1,
			Append = 2,
			Modifi = 3,
			FindReplace = 4
		}

		public enum BatchUpdateDesc
		{
			Prepend = 1,
			Append = 2,
			Modifi = 3,
			FindReplace = 4
		}

		public enum BatchUpdatePriceType
		{
			MarketValue = 1,
			SalePrice = 2,
			CostPrice = 3
		}

		public enum BatchUpdateWeightType
		{
			Append = 1,
			Modifi = 2
		}

		/// <summary>
		/// 1 上下架（ShelveProduct），2 缺货（OutOfStockProduct），按页面的处理顺序
		/// </summary>
		public enum BatchUpdateIsforsaleType
		{
			Shelve = 1,
			OutOfStock = 2
		}
	}
}
