/*
 * Holds one record in auto-implemented properties with no logic. Unlike the other entities, it
 * declares no private backing fields.
 */
using System;

namespace MeltaRo.Entity
{
    public class TelaskDetail
    {
        public int TelAskID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string TelName { get; set; }

        /// <summary>
        /// 电话号码
        /// </summary>
        public string TelNo { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime AddTime { get; set; }

        public string Question { get; set; }

        public string AdminName { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Status is a bool here, unlike the int Status in the other entities, so it has only two
        /// states and defaults to false.
        /// </summary>
        public bool Status { get; set; }
    }
}
