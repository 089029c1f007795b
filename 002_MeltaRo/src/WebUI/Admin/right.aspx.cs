/*
 * Builds an HTML list of menu entries for the section named by the id query value, showing only
 * the entries whose Role the current administrator holds. Page_Load first loads the administrator
 * into admin, because IsPowerIncluded reads admin.Power. It then reads menu.xml and passes the
 * children of the matching config/menu node to BuildTree. BuildTree appends one list item per
 * allowed element to the public result field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// right 的摘要说明。
	/// </summary>
	public class right : AdminBase
	{
        public string result;
		public AdminDetails admin = new AdminDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{

            AdminDB adminDB = new AdminDB();
            // This runs on every request, before BuildTree, so that admin.Power is filled.
            admin =adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			if(!IsPostBack && Request.QueryString["id"] != null)
			{
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(Server.MapPath("menu.xml"));
                    // If no menu node matches, SelectSingleNode returns null and the ChildNodes
                    // access throws. Any error is rethrown carrying only its message.
                    BuildTree(xmldoc.SelectSingleNode("config/menu[@id='" + Request.QueryString["id"].ToString() + "']").ChildNodes);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
			}
		}

		public bool IsPowerIncluded(string power)
		{
			// This is a substring test on the administrator's power string.
			if(admin.Power.IndexOf(power)>=0)
				return true;
			return false;
		}

		public void BuildTree(XmlNodeList XmlNodes)
		{
			for(int i=0;i< XmlNodes.Count;i++)
			{
				// Non-element children such as comments are skipped, while every element must have
				// a Role attribute. Wrapping the role in pipes means a Role of "News" matches only
				// "|News|" inside Power.
				if(XmlNodes[i].NodeType==XmlNodeType.Element && IsPowerIncluded("|"+XmlNodes[i].Attributes["Role"].Value+"|"))
				{
					string pic=null;
					string title=null;
					string description=null;
					// A missing pic, title or description attribute makes the lookup throw, and
					// the catch puts an empty string in its place.
					try
					{
						pic=XmlNodes[i].Attributes["pic"].Value;
					}
					catch
					{
						pic = "";
					}
					try
					{
						title=XmlNodes[i].Attributes["title"].Value;
					}
					catch
					{
						title = "";
					}
					try
					{
						description=XmlNodes[i].Attributes["description"].Value;
					}
					catch
					{
						description = "";
					}

                    // The result field starts as null, and string concatenation treats null as
                    // empty, so the first entry needs no special case.
                    result += "<li><div class=\"icon\"><img src=\"" + pic + "\"></div><div class=\"desc\"><h1>" + title + "</h1><p>" + description + "</p></div></li>";
				}
			}

		}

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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
