/*
 * Lists enabled union entries and supplies a promotion link for the page markup. Page_Load first
 * requires HaveAgent to accept the request URL, otherwise writing a redirect to Default.aspx. It
 * then requires a signed-in user before binding the repeater on the first request. GetMyAgentLink
 * builds a Jump.aspx link from the DES-encrypted agent number and an optional target URL. Both
 * values are looked up for the MemberID in the query string when present, otherwise for the
 * current user.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// MyUnion 的摘要说明。
	/// </summary>
	public class MyUnion : WebUIBase
	{
		protected Modules.Header Header1;
		protected Modules.MemberMenu MemberMenu1;

		protected HtmlForm Form1;
		protected System.Web.UI.WebControls.Repeater rptList;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;

		public MemberDetails user = new MemberDetails();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面		
			if(!HaveAgent(Request.Url.ToString()))
			{
				string redirectUrl = "/" + WebUIBase.ShopFolder + "Default.aspx";
				Response.Write(Utils.Redirect(redirectUrl));
				// Only Page_Load is left here; the page still renders, with the redirect script in
				// its output.
				return;
			}
			
			if(CurrentUser == null)
			{
				string redirectUrl = "Login.aspx?ReturnUrl=/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyUnion.aspx";
				Response.Redirect( redirectUrl);
			}
			else
			{
				if(!IsPostBack)
				{
					BindUnion();
				}
			}		
		}

		private void BindUnion()
		{
			UnionDB db = new UnionDB();
			// The argument 1 asks for enabled entries only.
			rptList.DataSource = db.GetUnions(1);//Status:1启用
			rptList.DataBind();
		}

		public string GetMyAgentLink()
		{
			string  url = GetAgentUrl();
			// The encrypted agent number is lower-cased. The url parameter is added only when the
			// stored URL is non-blank after trimming.
			return Utils.GetHost() + "Jump.aspx?code=" + Utils.DESEncrypt(this.GetAgentNoByMemberID(),"CHANGEME").ToLower() + (url.Trim() != "" ? "&url=" + url.Trim() : "");
		}

		/// <summary>
		/// 得到推广员推广链接的访问URL
		/// </summary>
		/// <returns></returns>
		private string GetAgentUrl()
		{
			AgentDB agentDB = new AgentDB();
			if(Request.QueryString["MemberID"] != null)
			{
				// A MemberID in the query string overrides the current user; int.Parse throws if
				// it is not numeric.
				return agentDB.GetAgentValues(int.Parse(Request.QueryString["MemberID"]),"Url");
			}
			return agentDB.GetAgentValues(CurrentUser.MemberID,"Url");
		}

		/// <summary>
		/// 获得推广员编号
		/// </summary>
		/// <returns></returns>
		public string GetAgentNoByMemberID()
		{
			AgentDB agentDB = new AgentDB();
			if(Request.QueryString["MemberID"] != null)
			{
				return agentDB.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"]));
			}
			return agentDB.GetAgentNoByMemberID(CurrentUser.MemberID );
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
