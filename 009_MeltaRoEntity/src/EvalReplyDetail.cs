/*
 * Holds one reply record: its own EvalReplyID, the ShopEvalID and SupplierID it belongs to, the
 * body text, reply time, IP, an int status and a user name. Each value is exposed through a
 * pass-through property.
 */
using System;

namespace MeltaRo.Entity
{
    public class EvalReplyDetail
    {
        private int evalreplyid = default(int);
        private int shopevalid = default(int);
        private int supplierid = default(int);
        private string body = default(string);
        /// <summary>
        /// replytime is a non-nullable DateTime, so an unset record reads DateTime.MinValue rather
        /// than null. The only way to spot an unset time is to compare against that value.
        /// </summary>
        private DateTime replytime = default(DateTime);
        private string ip = default(string);
        private int status = default(int);
        private string username = default(string);
        public int EvalReplyID { get { return this.evalreplyid; } set { this.evalreplyid = value; } }
        public int ShopEvalID { get { return this.shopevalid; } set { this.shopevalid = value; } }
        public int SupplierID { get { return this.supplierid; } set { this.supplierid = value; } }
        public string Body { get { return this.body; } set { this.body = value; } }
        public DateTime ReplyTime { get { return this.replytime; } set { this.replytime = value; } }
        public string IP { get { return this.ip; } set { this.ip = value; } }
        public int Status { get { return this.status; } set { this.status = value; } }
        public string UserName { get { return this.username; } set { this.username = value; } }
    }
}
