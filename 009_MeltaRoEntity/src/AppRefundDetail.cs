/*
 * Holds one refund record: its own RID, the AID/ANo and OrderID/OrderNo it refers to, a refund
 * type and a Money amount, bank account fields, member contact data, and confirmation and refund
 * flags with their times. Every property is a plain get/set over a private field, with no
 * validation. Many property names match AppFormDetail, but nothing here copies values between the
 * two classes or checks them against each other.
 */
using System;

namespace MeltaRo.Entity
{
    public class AppRefundDetail
    {
        private int rid = default(int);
        private int aid = default(int);
        private string ano = default(string);
        private int orderid = default(int);
        private string orderno = default(string);
        /// <summary>
        /// refundtype is an int here, wider than the byte RefundType in AppFormDetail. Any value
        /// from that class therefore fits without a cast.
        /// </summary>
        private int refundtype = default(int);
        private decimal money = default(decimal);
        private string bankname = default(string);
        private string bankaccount = default(string);
        private string accountname = default(string);
        private int memberid = default(int);
        private string realname = default(string);
        private string mobile = default(string);
        /// <summary>
        /// As in AppFormDetail, IsConfirm is an int while IsRefunded is a bool. The nullable
        /// confirmtime, refundtime and addtime stay null until assigned, and no code here ties them
        /// to the flags.
        /// </summary>
        private int isconfirm = default(int);
        private DateTime? confirmtime = default(DateTime?);
        private bool isrefunded = default(bool);
        private DateTime? refundtime = default(DateTime?);
        private DateTime? addtime = default(DateTime?);
        public int RID { get { return this.rid; } set { this.rid = value; } }
        public int AID { get { return this.aid; } set { this.aid = value; } }
        public string ANo { get { return this.ano; } set { this.ano = value; } }
        public int OrderID { get { return this.orderid; } set { this.orderid = value; } }
        public string OrderNo { get { return this.orderno; } set { this.orderno = value; } }
        public int RefundType { get { return this.refundtype; } set { this.refundtype = value; } }
        public decimal Money { get { return this.money; } set { this.money = value; } }
        public string BankName { get { return this.bankname; } set { this.bankname = value; } }
        public string BankAccount { get { return this.bankaccount; } set { this.bankaccount = value; } }
        public string AccountName { get { return this.accountname; } set { this.accountname = value; } }
        public int MemberID { get { return this.memberid; } set { this.memberid = value; } }
        public string RealName { get { return this.realname; } set { this.realname = value; } }
        public string Mobile { get { return this.mobile; } set { this.mobile = value; } }
        public int IsConfirm { get { return this.isconfirm; } set { this.isconfirm = value; } }
        public DateTime? ConfirmTime { get { return this.confirmtime; } set { this.confirmtime = value; } }
        public bool IsRefunded { get { return this.isrefunded; } set { this.isrefunded = value; } }
        public DateTime? RefundTime { get { return this.refundtime; } set { this.refundtime = value; } }
        public DateTime? AddTime { get { return this.addtime; } set { this.addtime = value; } }
    }
}
