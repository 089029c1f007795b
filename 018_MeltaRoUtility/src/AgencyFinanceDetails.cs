/*
 * Holds one agency finance record as public fields with no logic. The fields cover a period
 * number, start and end times, a member, the amounts Finance, Rate and Balance, an add time and a
 * remark.
 */
using System;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 类名：AgencyFinanceDetails
    /// 描述：AgencyFinance实例类
    /// </summary>
    public class AgencyFinanceDetails
    {
        public int AgencyFinanceID;
        public string PeriodNum;
        public DateTime StartTime;
        public DateTime EndTime;
        public int MemberID;
        public decimal Finance;
        public decimal Rate;
        public decimal Balance;
        public DateTime AddTime;
        public string Remark;
    }

}
