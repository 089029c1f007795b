/*
 * Plain data holder for one software download link, tying a named address and its hit count to a
 * software record by SoftID.
 */
using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 软件链接结构
    /// </summary>
    public class SoftLinkDetails
    {
        public int LinkID;
        public string LinkName;
        public string Address;
        public int Hits;
        public DateTime AddTime;
        public int SoftID;
        public int Special;
        public int UserLevel;

        public SoftLinkDetails()
        { }
    }
}
