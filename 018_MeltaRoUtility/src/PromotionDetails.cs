/*
 * Holds one promotion's settings as public fields: its active time window, the order amount range
 * it covers, text, coupon and type settings, status flags and the time it was added.
 */
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Promotion: Promotion Details.
	/// 用处:此类用来表示单个促销活动的详细信息范围.
	/// </summary>
	public class PromotionDetails
	{
		public int PromotionID;
		public int PromotionActivityID;
		public DateTime TimeBegin;
		public DateTime TimeEnd;
		public decimal OrderMoneyFrom;
		public decimal OrderMoneyTo;
		public string Description;
		public string Solution;
		public int CanUseCoupons;
		public DateTime AddTime;
		public string BasicType;
		public bool Status;
		public int Disabled;



		public PromotionDetails()	
		{

		}
	}
}
