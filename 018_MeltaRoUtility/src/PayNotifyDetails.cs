/*
 * Holds one payment notification record as public fields: the linked order ID and number, the
 * paying member, the amount, payer and receiver bank details, the pay type, pay and add times, an
 * attachment string, a remark, a status and a delete flag. It has no behavior of its own; other
 * code fills the fields and reads them.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.Security;
using System.Configuration;using System.Web.Mail;using System.Net;
using MeltaRo.Common;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Net.Mail;

namespace MeltaRo.Utility
{
    #region 支付通知
    /// <summary>
    /// 支付通知信息
    /// </summary>
    public class PayNotifyDetails
    {
        /// <summary>
        /// The empty constructor leaves every field at its default: zero for numbers, null for
        /// strings and DateTime.MinValue for both times.
        /// </summary>
        public PayNotifyDetails()
		{}
		public int PayNotifyID;
		/// <summary>
		/// 关联订单编号
		/// </summary>
		public int OrderID;
		/// <summary>
		/// 关联订单号
		/// </summary>
        public string OrderNo;
		public int MemberID;
		public string MemberName;
		/// <summary>
		/// 付款金额
		/// </summary>
		public decimal Amount;
		/// <summary>
		/// 付款人开户行
		/// </summary>
		public string PayerBank;
		/// <summary>
		/// 付款人账号
		/// </summary>
		public string PayerAccount;
		/// <summary>
		/// 付款人姓名
		/// </summary>
		public string PayerName;
		/// <summary>
		/// 收款人开户行
		/// </summary>
		public string ReceiverBank;
		/// <summary>
		/// 收款人账号
		/// </summary>
		public string ReceiverAccount;
		/// <summary>
		/// 收款人姓名
		/// </summary>
		public string ReceiverName;
		/// <summary>
		/// 支付类型
		/// </summary>
		public int PayType;
		/// <summary>
		/// 付款时间
		/// </summary>
		public DateTime PayTime;
		/// <summary>
		/// 添加时间
		/// </summary>
		public DateTime AddTime;
		/// <summary>
		/// 附加字段
		/// </summary>
		public string Attach;
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark;
		/// <summary>
		/// 处理状态
		/// </summary>
		public int Status;
		/// <summary>
		/// 删除标志
		/// </summary>
		public int IsDelete;
    }
    #endregion
}
