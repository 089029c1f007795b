/*
 * Builds the HTML for the admin's left-hand menu. Page_Load loads menu.xml, selects the
 * config/menu element whose id attribute equals the "id" query value, and passes that element's
 * children to BuildTree. BuildTree walks them recursively and appends list items to the public
 * result string, which the page markup outputs. An element appears only when HavePower accepts its
 * Role attribute; when it does not, its children are skipped too.
 */
using System;
using System.Xml;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// Left 的摘要说明。
    /// </summary>
    public partial class Left : AdminBase
    {
        /// <summary>
        /// Public so the page markup can read it; Page_Load replaces it with CurrentAdmin.
        /// </summary>
        public AdminDetails admin = new AdminDetails();
        /// <summary>
        /// Accumulates HTML across all recursive BuildTree calls. It starts as null, and string
        /// concatenation treats null as empty.
        /// </summary>
        public string result;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            admin = CurrentAdmin; 
            if (Request.QueryString["id"] != null)
            {
                string id = Request.QueryString["id"].ToString();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Server.MapPath("menu.xml"));
                // If no menu has the given id, SelectSingleNode returns null and reading
                // ChildNodes throws NullReferenceException.
                BuildTree(xmlDoc.SelectSingleNode("config/menu[@id='" + id + "']").ChildNodes, true);
            }
        }

        public void BuildTree(XmlNodeList XmlNodes, bool isTopLevel)
        {
            // A nested level is wrapped in <ul>. The closing "</ul></li>" at the end also closes
            // the <li> that a top-level parent left open.
            if (!isTopLevel)
            {
                result = result + "<ul>";
            }

            for (int i = 0; i < XmlNodes.Count; i++)
            {
                // Only element nodes are rendered; comments and text nodes are skipped.
                if (XmlNodes[i].NodeType == XmlNodeType.Element)
                {
                    // Every rendered element must carry Role and title attributes, plus url when
                    // nested and icon when it is a top-level item with children. A missing
                    // attribute makes Value throw.
                    if (HavePower(XmlNodes[i].Attributes["Role"].Value))
                    {
                        if (XmlNodes[i].HasChildNodes)
                        {
                            if (isTopLevel)
                            {
                                // The top-level <li> is left open here; the recursive call below
                                // closes it with "</ul></li>".
                                result = result + "<li class=\"main_menu\"><img src=\"" + XmlNodes[i].Attributes["icon"].Value + "\" style=\"margin-top:-4px;margin-right:10px\" />" + XmlNodes[i].Attributes["title"].Value;
                            }
                            else
                            {
                                // A nested item with children is rendered as a complete link,
                                // followed by its own child list.
                                result = result + "<li class=\"sub_menu\"><a href=\"" + XmlNodes[i].Attributes["url"].Value + "\" target=\"right\">" + XmlNodes[i].Attributes["title"].Value + "</a></li>";
                            }
                            BuildTree(XmlNodes[i].ChildNodes, false);
                        }
                        else
                        {
                            if (isTopLevel)
                            {
                                // A top-level item without children is a plain title with no link.
                                result = result + "<li class=\"main_menu\">" + XmlNodes[i].Attributes["title"].Value + "</li>";
                            }
                            else
                            {

                                result = result + "<li class=\"sub_menu\"><a href=\"" + XmlNodes[i].Attributes["url"].Value + "\" target=\"right\">" + XmlNodes[i].Attributes["title"].Value + "</a></li>";
                            }
                        }
                    }
                }
            }

            if (!isTopLevel)
            {
                result = result + "</ul></li>";
            }
        }
    }
}
