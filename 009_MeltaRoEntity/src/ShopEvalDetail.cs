/*
 * Holds one evaluation record: the member who wrote it with their name and score, a title and
 * body, two vote counts, a status, and the order and supplier it is tied to. It also carries reply
 * and audit details and six decimal values, Pj1 to Pj5 and PingFen. Every property reads and
 * writes a private field directly, with no validation and no derived values. EvalReplyDetail uses
 * the same ShopEvalID name for the record a reply points to, but no code here links the two.
 */
using System;

namespace MeltaRo.Entity
{
    public class ShopEvalDetail
    {
        private int shopevalid = default(int);
        private int memberid = default(int);
        private string title = default(string);
        private string body = default(string);
        /// <summary>
        /// addtime, receivetime and audittime are non-nullable DateTime fields, unlike the
        /// DateTime? times in AppFormDetail. A record whose AuditTime was never assigned therefore
        /// reports DateTime.MinValue, not null.
        /// </summary>
        private DateTime addtime = default(DateTime);
        private string ip = default(string);
        /// <summary>
        /// yesnum and notnum are plain ints with no increment method, so every change is a
        /// whole-value set. A caller that reads, adds one and writes back replaces whatever count
        /// was stored in between.
        /// </summary>
        private int yesnum = default(int);
        private int notnum = default(int);
        private int status = default(int);
        private string membername = default(string);
        private int memberscore = default(int);
        private bool istomessage = default(bool);
        private int orderid = default(int);
        private string orderno = default(string);
        private DateTime receivetime = default(DateTime);
        private int supplierid = default(int);
        /// <summary>
        /// isreply is a stored bool, not computed from any reply data, so it holds whatever value
        /// was last assigned.
        /// </summary>
        private bool isreply = default(bool);
        private int auditor = default(int);
        private string auditorname = default(string);
        private DateTime audittime = default(DateTime);
        private string auditorip = default(string);
        private string auditremark = default(string);
        /// <summary>
        /// Pj1 to Pj5 and PingFen are independent decimals that default to 0. PingFen is not
        /// computed from the other five here, so setting Pj1 to 4 leaves PingFen unchanged.
        /// </summary>
        private decimal pj1 = default(decimal);
        private decimal pj2 = default(decimal);
        private decimal pj3 = default(decimal);
        private decimal pj4 = default(decimal);
        private decimal pj5 = default(decimal);
        private decimal pingfen = default(decimal);
        public int ShopEvalID { get { return this.shopevalid; } set { this.shopevalid = value; } }
        public int MemberID { get { return this.memberid; } set { this.memberid = value; } }
        public string Title { get { return this.title; } set { this.title = value; } }
        public string Body { get { return this.body; } set { this.body = value; } }
        public DateTime AddTime { get { return this.addtime; } set { this.addtime = value; } }
        public string IP { get { return this.ip; } set { this.ip = value; } }
        public int YesNum { get { return this.yesnum; } set { this.yesnum = value; } }
        public int NotNum { get { return this.notnum; } set { this.notnum = value; } }
        public int Status { get { return this.status; } set { this.status = value; } }
        public string MemberName { get { return this.membername; } set { this.membername = value; } }
        public int MemberScore { get { return this.memberscore; } set { this.memberscore = value; } }
        public bool IsToMessage { get { return this.istomessage; } set { this.istomessage = value; } }
        public int OrderID { get { return this.orderid; } set { this.orderid = value; } }
        public string OrderNo { get { return this.orderno; } set { this.orderno = value; } }
        public DateTime ReceiveTime { get { return this.receivetime; } set { this.receivetime = value; } }
        public int SupplierID { get { return this.supplierid; } set { this.supplierid = value; } }
        public bool IsReply { get { return this.isreply; } set { this.isreply = value; } }
        public int Auditor { get { return this.auditor; } set { this.auditor = value; } }
        public string AuditorName { get { return this.auditorname; } set { this.auditorname = value; } }
        public DateTime AuditTime { get { return this.audittime; } set { this.audittime = value; } }
        public string AuditorIP { get { return this.auditorip; } set { this.auditorip = value; } }
        public string AuditRemark { get { return this.auditremark; } set { this.auditremark = value; } }
        public decimal Pj1 { get { return this.pj1; } set { this.pj1 = value; } }
        public decimal Pj2 { get { return this.pj2; } set { this.pj2 = value; } }
        public decimal Pj3 { get { return this.pj3; } set { this.pj3 = value; } }
        public decimal Pj4 { get { return this.pj4; } set { this.pj4 = value; } }
        public decimal Pj5 { get { return this.pj5; } set { this.pj5 = value; } }
        public decimal PingFen { get { return this.pingfen; } set { this.pingfen = value; } }
    }
}
