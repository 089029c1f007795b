/*
 * A plain data holder for one notice: the member, the amount, the payer and receiver bank details,
 * the pay and add times, an attachment, a remark and two integer flags. It has no logic of its
 * own.
 */
using System;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{	
	/// <summary>
	/// 汇款通知实体类
	/// </summary>	
	public class AdvNotifyDetails
	{
		public AdvNotifyDetails()
		{}
		#region Model
		public int AdvNotifyID;
		public int MemberID;
		public string MemberName;
		public decimal Amount;
		public string PayerBank;
		public string PayerAccount;
		public string PayerName;
		public string ReceiverBank;
		public string ReceiverAccount;
		public string ReceiverName;
		public DateTime PayTime;
		public DateTime AddTime;
		public string Attach;
		public string Remark;
		public int Status;
		public int IsDelete;
		#endregion Model
	}
}
