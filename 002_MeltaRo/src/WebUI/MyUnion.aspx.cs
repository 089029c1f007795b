/*
 * Serves the member's union page. Each request first loads the system settings, then handles
 * access: requests that WebUtils.Agent rejects get a written redirect to the shop's Default.aspx,
 * and visitors with no current user are sent to Login.aspx with a ReturnUrl back here. Only on the
 * first request is the repeater bound to UnionDB.GetUnions(1). The markup calls GetMyAgentLink,
 * which joins GetAgentNoByMemberID and GetAgentUrl; both use a MemberID query value when given,
 * otherwise the logged-in member.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class MyUnion : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater rptList;
		public MemberDetails user=new MemberDetails();
		public ConfigDetails config=new ConfigDetails();
		/// <summary>
		/// Builds the shop's base address from the request host, adding the port only when it is
		/// not 80; a request on port 8080 gets ":8080" before the slash and the ShopFolder setting.
		/// </summary>
		public string webSite="http://"+System.Web.HttpContext.Current.Request.Url.Host+((System.Web.HttpContext.Current.Request.Url.Port==80)?"":":"+System.Web.HttpContext.Current.Request.Url.Port)+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//获取系统设置
			ConfigDB configDB=new ConfigDB();
			this.config=configDB.GetSystemConfig();
			//防止不是从以下代理页进入的
			if(!WebUtils.Agent(Request.Url.ToString()))
			{
				string url="/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"Default.aspx";
				Response.Write(WebUtils.Redirect(url));
				return;
			}
			// Checked after the agent test, so a rejected request never reaches the login
			// redirect.
			if(WebUtils.CurrentUser==null)
			{
				string url="Login.aspx?ReturnUrl=/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"MyUnion.aspx";
				Response.Redirect(url);
				return;
			}
			if(!IsPostBack)
			{
				this.BindUnion();
			}
		}
      

		#region private methods
		private void BindUnion()
		{
			UnionDB db=new UnionDB();
			this.rptList.DataSource=db.GetUnions(1);
			this.rptList.DataBind();
		}

		public string GetMyAgentLink()
		{
			string url=this.GetAgentUrl();//网站地址
			// The url parameter is appended only when a stored Url exists, so an empty one leaves
			// just the code parameter.
			return WebUtils.GetHost()+"Jump.aspx?code="+this.GetAgentNoByMemberID()+((url!="")?"&url="+url:"");
		}

		//下级站点
		private string GetAgentUrl()
		{
			AgentDB agent=new AgentDB();
			if(Request.QueryString["MemberID"]!=null)
				return agent.GetAgentValues(int.Parse(Request.QueryString["MemberID"]),"Url");
			else
				return agent.GetAgentValues(WebUtils.CurrentUser.MemberID,"Url");
		}
		public string GetAgentNoByMemberID()
		{
			AgentDB agent=new AgentDB();
			if(Request.QueryString["MemberID"]!=null)
				return agent.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"]));
			else
				return agent.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
	}
}
