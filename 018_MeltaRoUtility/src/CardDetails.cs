/*
 * Plain data holder for one card record whose public fields carry identifiers, password, dates,
 * score, spending, period and status, with no validation or behaviour of its own.
 */
using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 会员卡信息
    /// </summary>
    public class CardDetails
    {
        public int CardID;
        public decimal CardNo;
        public string PassWord;
        public int AgentMemberID;
        public DateTime CreateDate;
        public DateTime ExpireDate;
        public DateTime ActiveDate;
        public int Score;
        public int MemberID;
        public decimal Spending;
        public string Period;
        public int Status;
    }
}
