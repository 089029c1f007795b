/*
 * Builds the admin side menu as an HTML string from menu.xml, showing only the items the current
 * admin's power allows. Page_Load loads the admin first, because BuildTree's filter reads
 * admin.Power. It then selects the menu whose id attribute equals the query-string id and walks
 * that menu's children. Each item is appended to result, which the page renders.
 */
using System;
using System.Xml; 
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// Left 的摘要说明。
	/// </summary>
	public class Left :AdminBase
	{
		public AdminDetails admin = new AdminDetails();
		public string result;
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adminDB =new AdminDB(); 
			admin=adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);

			if (Request.QueryString["id"] != null) 
			{
				string id = Request.QueryString["id"].ToString();
				try 
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.Load(Server.MapPath("menu.xml"));

					// This runs only when an id is given; otherwise result stays null.
					BuildTree(xmlDoc.SelectSingleNode("config/menu[@id='" + id + "']").ChildNodes, true);
				} 
				catch (Exception ex) 
				{
					throw new Exception(ex.Message);
				}
			}
		} 
		/// <summary>
		/// An empty URL falls back to VisitStat.aspx.
		/// </summary>
		public string GetUrl(string url)
		{
			if(url=="")
				return "VisitStat.aspx";
			else
				return url;
		}
		public bool IsPowerIncluded(string power)
		{
			// The power is wrapped in pipes, so "Link" matches "|Link|" but not "|LinkAdd|". The
			// stored power string therefore needs pipe delimiters, including at both ends.
			if(admin.Power.IndexOf("|"+power+"|")>=0)
				return true;
			else
				return false;
		}
	    /// <summary>
	    /// flag true means top level. Each element whose Role passes becomes an li, and nodes that
	    /// are not elements are skipped. A top-level item with children opens an li with its icon
	    /// and title, then recurses with flag false. The nested call wraps its items in ul and
	    /// closes the parent's li. Child items become links targeting the "right" frame.
	    /// </summary>
	    public void BuildTree(XmlNodeList XmlNodes, bool flag)
		{

			if (!flag) 
				result+="<ul>";
			for(int i=0;i<XmlNodes.Count;i++) 
				if(XmlNodes[i].NodeType == XmlNodeType.Element && IsPowerIncluded(XmlNodes[i].Attributes["Role"].Value)) 
					if (XmlNodes[i].HasChildNodes) 
					{
						if (flag) 
							result+=
								"<li class=\"main_menu\"><img src=\""+XmlNodes[i].Attributes["icon"].Value+"\" style=\"margin-top:-4px;margin-right:10px\" />" 
								+XmlNodes[i].Attributes["title"].Value;
						else 
							result+="<li class=\"sub_menu\"><a href=\"" + XmlNodes[i].Attributes["url"].Value + 
								"\" target=\"right\">" + XmlNodes[i].Attributes["title"].Value + "</a></li>";

						BuildTree(XmlNodes[i].ChildNodes, false);

					} 
					else 
						if (flag) 
							result+="<li class=\"main_menu\">" + XmlNodes[i].Attributes["title"].Value + "</li>";
						else 
							result+="<li class=\"sub_menu\"><a href=\"" + XmlNodes[i].Attributes["url"].Value + 
								"\" target=\"right\">" + XmlNodes[i].Attributes["title"].Value + "</a></li>";
			if (!flag) 
				result+="</ul></li>";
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
