/*
 * Carries one OrderReview row as plain public fields, with no behaviour or validation of its own.
 */
using System;

namespace MeltaRo.Utility
{
	#region OrderReviewDetails
	/// <summary>
	/// 表OrderReview实体类
	/// </summary>
	public class OrderReviewDetails
	{
		#region 公共属性定义

		public int OrderReviewID;
		public int OrderID;
		public string Body;
		public string Reply;
		public int Type;
		public DateTime AddTime;
		public string IP;
		#endregion
	}
	#endregion
}
