using System;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using System.Web;


namespace MeltaRo.Utility 
{
    /// <summary>
    /// 友情链接信息
    /// </summary>
    public class SoftLinkDetails
    {
        /// <summary>
        /// 链接ID
        /// </summary>
        public int LinkID;
        /// <summary>
        /// 链接名称
        /// </summary>
        public string LinkName;
        /// <summary>
        /// 链接地址
        /// </summary>
        public string Address;
        /// <summary>
        /// 点击量
        /// </summary>
        public int Hits;
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime;
        /// <summary>
        /// 适用软件ID
        /// </summary>
        public int SoftID;
        /// <summary>
        /// 是否特别链接
        /// </summary>
        public int Special;
        /// <summary>
        /// 允许会员等级查看
        /// </summary>
        public int UserLevel;
    }
}
