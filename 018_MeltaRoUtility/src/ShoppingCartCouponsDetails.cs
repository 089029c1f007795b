using System.Data.SqlClient;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility {
	/// <summary>
	/// ShoppingCartCouponsDetails的摘要说明
	/// </summary>
	public class ShoppingCartCouponsDetails {
		/// <summary>
		/// 特惠活动使用记录ID
		/// </summary>
		public int ShoppingCartCouponsID;
		/// <summary>
		/// 购物车ID
		/// </summary>
		public string CartID;
		/// <summary>
		/// 优惠券ID
		/// </summary>
		public int CouponsID;
		/// <summary>
		/// 优惠活动ID
		/// </summary>
		public int PromotionID;
		/// <summary>
		/// 优惠券码
		/// </summary>
		public string CouponsCode;
		/// <summary>
		/// 优惠活动类型
		/// </summary>
		public int PromotionType;
		/// <summary>
		/// 默认优惠金额
		/// </summary>
		public decimal Discount;
		/// <summary>
		/// 是否生效
		/// </summary>
		public int Status;
	}
}
