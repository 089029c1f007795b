/*
 * Supplies a login or member panel: Page_Load loads configuration and sets NeedCode from it. On
 * the first load it also copies WebUtils.CurrentUser into user when one is present. GetLevel and
 * IsAdmin then build member-group text and an admin flag.
 */
namespace MeltaRo.WebUI
{
	using System;
	using MeltaRo.Utility;
	/// <summary>
	/// frmLogin 的摘要说明。
	/// </summary>
	public class frmLogin : System.Web.UI.Page
	{


		public MemberDetails user=new MemberDetails();
		public string NeedCode="";
		public ConfigDetails config=new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//从配置缓存中或数据库中获取配置信息
			ConfigDB xpConfig = new ConfigDB();
			this.config = xpConfig.GetSystemConfig();

			try
			{
				// Settings is '|'-separated, and a fourth field of "0" sets NeedCode to "none", as
				// in "1|1|1|0". Fewer fields or a null Settings land in the empty catch, which
				// leaves NeedCode empty.
				string[] bs=config.Settings.Split('|');
				if(bs[3].ToString()=="0")NeedCode="none";
			}
			catch{}

            if (!IsPostBack)
            {
                //获取当前会员
                if (WebUtils.CurrentUser != null) user = WebUtils.CurrentUser;
            }
		}

		//显示会员级别
		public string GetLevel(string groupID)
		{
			if(groupID=="0")
			{
				return "<br>";
			}
			else
			{
				//获取配置信息、会员等级信息
				MemberGroupDB xpMemberGroup = new MemberGroupDB();
				MemberGroupDetails memberGroup=xpMemberGroup.GetMemberGroupDetails(int.Parse(groupID));
				// Discount is divided by 10 and shown with one decimal, so a stored "85" becomes
				// "8.5". A non-numeric groupID or Discount throws.
				return GetResourceString("MemberLevel") + ":" + memberGroup.GroupName + "<br>(" + GetResourceString("DiscountInfo").Replace("{0}", string.Format("{0:f1}", decimal.Parse(memberGroup.Discount)/10)) + ")<br><br>";
			}
		}

		//判断是否是管理员（显示管理员才有的权限标志）
		public bool IsAdmin()
		{
			AdminDB myadmin=new AdminDB();
			if(myadmin.GetAdminCount(WebUtils.CurrentUser.MemberID)!=0)
				return true;
			else
				return false;
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
