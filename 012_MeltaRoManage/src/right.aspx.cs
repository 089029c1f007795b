/*
 * Builds the right-hand menu panel. For the menu id in the query string, it loads menu.xml, finds
 * the config/menu element with that id, and appends an HTML list item to result for each child
 * element whose Role the current admin has power for. Items build up in the public result string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// right 的摘要说明。
	/// </summary>
	public class right : AdminBase
	{
		protected HtmlForm Form1;
		public string result;		
		public AdminDetails admin = new AdminDetails();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			admin = CurrentAdmin;
			if(!IsPostBack)
			{
				if(Request.QueryString["id"]!=null)
				{
					// Apostrophes are removed because the value goes inside a single-quoted XPath
					// literal; "a'b" becomes "ab".
					string root=Request.QueryString["id"].ToString().Replace("'", "");
					try
					{
						XmlDocument xdoc = new XmlDocument();
						xdoc.Load(Server.MapPath("menu.xml"));
						
						// A missing file, an id with no matching menu, or a child without a Role
						// attribute throws and lands in the catch below. Any items already
						// appended stay in result.
						BuildTree(xdoc.SelectSingleNode("config/menu[@id='"+root+"']").ChildNodes);
					}
					catch
					{
						Response.Write("参数错误！");
					}
				}
			}
		}

		public void BuildTree(XmlNodeList XmlNodes)
		{
			for(int i=0;i<XmlNodes.Count;i++)
			{
				// Only element nodes are considered, so text and comment nodes are skipped.
				if(XmlNodes[i].NodeType==XmlNodeType.Element)
				{
					if(HavePower(XmlNodes[i].Attributes["Role"].Value))
					{
						string pic = null;
						string title = null;
						string des = null;

						// A missing optional attribute makes .Value throw on null, and the catch
						// turns that into an empty string.
						try
						{
							pic = XmlNodes[i].Attributes["pic"].Value;
						}
						catch
						{
							pic = "";
						}

						try
						{
							title = XmlNodes[i].Attributes["title"].Value;
						}
						catch
						{
							title = "";
						}
						

						try
						{
							des = XmlNodes[i].Attributes["description"].Value;
						}
						catch
						{
							des = "";
						}


						result += "<li><div class=\"icon\"><img src=\""+ pic +"\"></div><div class=\"desc\"><h1>"+title+"</h1><p>"+des+"</p></div></li>";
					}
				}
			}
		}
		
	}
}
