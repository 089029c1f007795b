/*
 * A plain data holder for one money transfer record. It has public fields only, with no methods or
 * checks. The amount is decimal, and PayMethod and Status are bare integer codes.
 */
using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 收付款详细信息基本类
    /// </summary>
    public class ReceivePayDetails
    {
        public int ReceivePayID;
        public string OrderNo;
        public string MemberName;
        public string Bank;
        public string BankAccount;
        public string PayerName;
        public decimal Money;
        public int PayMethod;
        public string PaymentName;
        public string WorkPeople;
        public DateTime PayTime;
        public DateTime AddTime;
        public int Status;
        public string Remark;
        public bool IsReceive;
    }
}
