/*
 * A plain data holder for one link entry, with public fields and no logic: its name, URL, logo,
 * sort position and flags for home-page display and approval.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 链接详细
    /// </summary>
    public class LinkDetails
    {
		public int LinkID;							// 链接ID
		public string Name;							// 链接名称
		public string Url;							// 链接地址
		public string Remark;						// 链接图片描述
		public string Logo;							// 链接图片地址
		public DateTime AddTime;					// 添加时间
		public int Sort;							// 链接顺序
		public bool Home;							// 是否首页显示
		public bool Passed;							// 是否通过审核
    }
}
