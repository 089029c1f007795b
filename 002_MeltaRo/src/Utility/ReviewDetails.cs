using System;
using System.Data.SqlClient;
using Discuz.Forum;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 评论实体
    /// </summary>
    public class ReviewDetails
    {
        #region Model
        /// <summary>
        /// 评论编号
        /// </summary>
        public int ReviewID;
        /// <summary>
        /// 产品编号
        /// </summary>
        public int ProductID;
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName;
        /// <summary>
        /// 电子邮件
        /// </summary>
        public string Email;
        /// <summary>
        /// 是否隐藏电子邮箱
        /// </summary>
        public bool HideEmail;
        /// <summary>
        /// 评论内容
        /// </summary>
        public string Body;
        /// <summary>
        /// 评论回复
        /// </summary>
        public string Reply;
        /// <summary>
        /// 评论时间
        /// </summary>
        public DateTime AddTime;
        /// <summary>
        /// IP
        /// </summary>
        public string IP;
        /// <summary>
        /// 会员编号
        /// </summary>
        public int MemberID;
        /// <summary>
        /// 状态（0：匿名，1：已审核，2：未审核）
        /// </summary>
        public int Status;
        /// <summary>
        /// 评分（0：5分，1：4分，2：3分，3：2分，4：1分）
        /// </summary>
        public int Score;
        /// <summary>
        /// 是否转到短信
        /// </summary>
        public bool IsToMessage;
        #endregion Model
    }
}
