using System;

namespace MeltaRo.Entity
{
    /// <summary>
    /// 代理详细信息实体类
    /// </summary>
    public class AgentDetail
    {
        /// <summary>
        /// 代理ID
        /// </summary>
        public int AgentID { get; set; }
        /// <summary>
        /// 代理级别ID
        /// </summary>
        public int LevelID { get; set; }
        /// <summary>
        /// 代理会员ID
        /// </summary>
        public int MemberID { get; set; }
        /// <summary>
        /// 代理名称
        /// </summary>
        public string AgentName { get; set; }
        /// <summary>
        /// 代理电话号码
        /// </summary>
        public string AgentPhone { get; set; }
        /// <summary>
        /// 代理手机号码
        /// </summary>
        public string AgentMobile { get; set; }
        /// <summary>
        /// 代理电子邮箱地址
        /// </summary>
        public string AgentEmail { get; set; }
        /// <summary>
        /// 代理联系地址
        /// </summary>
        public string AgentAddress { get; set; }
        /// <summary>
        /// 代理QQ号码
        /// </summary>
        public string AgentQQ { get; set; }
        /// <summary>
        /// 代理MSN
        /// </summary>
        public string AgentMsn { get; set; }
        /// <summary>
        /// 代理身份证号码
        /// </summary>
        public string IDCartNo { get; set; }
        /// <summary>
        /// 代理单位名称
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 代理邮政编码
        /// </summary>
        public string Postalcode { get; set; }
        /// <summary>
        /// 代理网站名称
        /// </summary>
        public string SiteName { get; set; }
        /// <summary>
        /// 代理网站链接地址
        /// </summary>
        public string SiteUrl { get; set; }
        /// <summary>
        /// 代理网站类型
        /// </summary>
        public string SiteType { get; set; }
        /// <summary>
        /// 代理网站简介
        /// </summary>
        public string SiteAbstruct { get; set; }
        /// <summary>
        /// 代理开户银行名称
        /// </summary>
        public string BankName { get; set; }
        /// <summary>
        /// 代理开户名
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 代理银行账号
        /// </summary>
        public string BankAccount { get; set; }
        /// <summary>
        /// 代理跳转绑定URL地址
        /// </summary>
        public string JumpUrl { get; set; }
        /// <summary>
        /// 添加人
        /// </summary>
        public int AddUser { get; set; }
        /// <summary>
        /// 添加人姓名
        /// </summary>
        public string AddUserName { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? AddTime { get; set; }
        /// <summary>
        /// 更新人
        /// </summary>
        public int UpdateUser { get; set; }
        /// <summary>
        /// 更新人姓名
        /// </summary>
        public string UpdateUserName { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateTime { get; set; }
        /// <summary>
        /// 审核人
        /// </summary>
        public int Auditor { get; set; }
        /// <summary>
        /// 审核人姓名
        /// </summary>
        public string AuditorName { get; set; }
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? AuditTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName { get; set; }
    }
}
