/*
 * Carries one complaint record as plain public fields with no behavior of its own, so any field
 * the caller does not set keeps its type default: 0 for the ints, null for the strings and
 * DateTime.MinValue for AddTime and ReplyTime.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 用户投诉详细表
    /// </summary>
    public class ComplaintDetails
    {
        public int ComplaintID;
        public int MemberID;
        /// <summary>
        /// 表示类别为投诉
        /// </summary>
        public int CatID;
        public string OrderNo;
        public string Title;
        public string Body;
        public DateTime AddTime;
        public string IP;
        public string Reply;
        public DateTime ReplyTime;
        public string AdminName;
        /// <summary>
        /// 关联表，不是real column
        /// </summary>
        public string MemberName;
        public int Status;
        public int MemberDelete;
        public int AdminDelete;
        /// <summary>
        /// 关联属性
        /// </summary>
        public string CatName;
		public int IsReadReply;
    }
}
