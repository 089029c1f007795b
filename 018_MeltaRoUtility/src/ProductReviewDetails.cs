/*
 * Plain data holder with only public fields and no methods. Callers set and read every value
 * directly, and the DateTime fields hold DateTime.MinValue until assigned.
 */
using System;

namespace MeltaRo.Utility
{
	public class ProductReviewDetails
	{
		public int ProductReviewID;
		public int ProductID;
		public int MemberID;
		public string Title;
		public string Body;
		public int Score;
		public DateTime AddTime;
		public string IP;
		public int YesNum;
		public int NotNum;
		public int Status;
		public string MemberName;
		public int MemberScore;
		public int ReviewType;
		public bool IsToMessage;
        public int OrderID;
        public string OrderNo;
        public DateTime OrderTime;
        public int SupplierID;
		public bool IsReply;
        public int Auditor;
        public string AuditorName;
        public DateTime AuditTime;
        public string AuditorIP;
        public string AuditRemark; 
	}
}
