/*
 * Holds one application record in memory: the ids of the application and its order, applicant
 * contact data, refund type and amounts, bank and receiver details, and several flags, each with a
 * timestamp. Each public property reads and writes its own private field directly. No property
 * checks, converts or cross-checks anything, so values can be set in any order and in any
 * combination. Nothing is computed here; callers give the values their meaning.
 */
using System;

namespace MeltaRo.Entity
{
    public class AppFormDetail
    {
        /// <summary>
        /// Every field starts at its type's default: 0 for the int, byte and decimal fields, false
        /// for the bools, and null for the strings and the DateTime? fields. The explicit
        /// initializers set the same values the runtime would give anyway.
        /// </summary>
        private int aid = default(int);
        private string ano = default(string);
        private int orderid = default(int);
        private string orderno = default(string);
        private int memberid = default(int);
        private string applicant = default(string);
        private string mobile = default(string);
        /// <summary>
        /// refundtype is a byte, so it holds only 0 to 255. AppRefundDetail declares RefundType as
        /// int, so copying that value into this property needs an explicit cast. In an unchecked
        /// context a value such as 300 wraps to 44; in a checked context it throws.
        /// </summary>
        private byte refundtype = default(byte);
        private int type = default(int);
        private string reason = default(string);
        /// <summary>
        /// DeductMoney and RefundMoney are independent decimals. Neither is derived from the other,
        /// and neither is kept non-negative. For example, setting DeductMoney to 10 leaves
        /// RefundMoney at whatever it held.
        /// </summary>
        private decimal deductmoney = default(decimal);
        private decimal refundmoney = default(decimal);
        private string bankname = default(string);
        private string bankaccount = default(string);
        private string accountname = default(string);
        private string receivername = default(string);
        private string receiverphone = default(string);
        private string receiverpostalcode = default(string);
        private string receiveraddress = default(string);
        /// <summary>
        /// isconfirm, checkconfirm and iscompleted are ints rather than bools, so each can carry
        /// more than two states. A freshly created record reads 0 for all three.
        /// </summary>
        private int isconfirm = default(int);
        /// <summary>
        /// Each DateTime? time field stays null until assigned, so a reader can tell "never set"
        /// apart from a real time. Setting a flag does not fill its matching time, and setting a
        /// time does not set its flag, so the two can disagree.
        /// </summary>
        private DateTime? confirmtime = default(DateTime?);
        private bool isreturn = default(bool);
        private DateTime? returntime = default(DateTime?);
        private bool returnconfirm = default(bool);
        private int checkconfirm = default(int);
        private DateTime? checktime = default(DateTime?);
        private bool issend = default(bool);
        private DateTime? sendtime = default(DateTime?);
        private bool sendconfirm = default(bool);
        private bool canrefund = default(bool);
        private bool isrefunded = default(bool);
        private DateTime? refundtime = default(DateTime?);
        private int iscompleted = default(int);
        private int adduser = default(int);
        private string addusername = default(string);
        private DateTime? addtime = default(DateTime?);
        public int AID { get { return this.aid; } set { this.aid = value; } }
        public string ANo { get { return this.ano; } set { this.ano = value; } }
        public int OrderID { get { return this.orderid; } set { this.orderid = value; } }
        public string OrderNo { get { return this.orderno; } set { this.orderno = value; } }
        public int MemberID { get { return this.memberid; } set { this.memberid = value; } }
        public string Applicant { get { return this.applicant; } set { this.applicant = value; } }
        public string Mobile { get { return this.mobile; } set { this.mobile = value; } }
        public byte RefundType { get { return this.refundtype; } set { this.refundtype = value; } }
        public int Type { get { return this.type; } set { this.type = value; } }
        public string Reason { get { return this.reason; } set { this.reason = value; } }
        public decimal DeductMoney { get { return this.deductmoney; } set { this.deductmoney = value; } }
        public decimal RefundMoney { get { return this.refundmoney; } set { this.refundmoney = value; } }
        public string BankName { get { return this.bankname; } set { this.bankname = value; } }
        public string BankAccount { get { return this.bankaccount; } set { this.bankaccount = value; } }
        public string AccountName { get { return this.accountname; } set { this.accountname = value; } }
        public string ReceiverName { get { return this.receivername; } set { this.receivername = value; } }
        public string ReceiverPhone { get { return this.receiverphone; } set { this.receiverphone = value; } }
        public string ReceiverPostalcode { get { return this.receiverpostalcode; } set { this.receiverpostalcode = value; } }
        public string ReceiverAddress { get { return this.receiveraddress; } set { this.receiveraddress = value; } }
        public int IsConfirm { get { return this.isconfirm; } set { this.isconfirm = value; } }
        public DateTime? ConfirmTime { get { return this.confirmtime; } set { this.confirmtime = value; } }
        public bool IsReturn { get { return this.isreturn; } set { this.isreturn = value; } }
        public DateTime? ReturnTime { get { return this.returntime; } set { this.returntime = value; } }
        public bool ReturnConfirm { get { return this.returnconfirm; } set { this.returnconfirm = value; } }
        public int CheckConfirm { get { return this.checkconfirm; } set { this.checkconfirm = value; } }
        public DateTime? CheckTime { get { return this.checktime; } set { this.checktime = value; } }
        public bool IsSend { get { return this.issend; } set { this.issend = value; } }
        public DateTime? SendTime { get { return this.sendtime; } set { this.sendtime = value; } }
        public bool SendConfirm { get { return this.sendconfirm; } set { this.sendconfirm = value; } }
        public bool CanRefund { get { return this.canrefund; } set { this.canrefund = value; } }
        public bool IsRefunded { get { return this.isrefunded; } set { this.isrefunded = value; } }
        public DateTime? RefundTime { get { return this.refundtime; } set { this.refundtime = value; } }
        public int IsCompleted { get { return this.iscompleted; } set { this.iscompleted = value; } }
        public int AddUser { get { return this.adduser; } set { this.adduser = value; } }
        public string AddUserName { get { return this.addusername; } set { this.addusername = value; } }
        public DateTime? AddTime { get { return this.addtime; } set { this.addtime = value; } }
    }
}
