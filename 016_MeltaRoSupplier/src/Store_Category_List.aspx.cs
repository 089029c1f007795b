/*
 * Renders a supplier's store categories as HTML table rows and writes them straight into the
 * response. GetAllSubCategory loads the supplier's subcategories in their returned order. Depth-1
 * entries become visible top-level rows, and every deeper entry becomes a hidden, indented row
 * tagged with its parent's cid. A top-level row that has children carries that same cid on its
 * name span, so client-side script can toggle the matching child rows. Page_Load does no work on
 * either the first request or a postback.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Supplier.Modules;

namespace MeltaRo.Supplier
{
    public class Store_Category_List : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected SupplierMenu SupplierMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList showSum;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

            }
        }

        /// <summary>
        /// Output goes out through Response.Write, so the rows land wherever in the render the
        /// method is called. An empty result writes nothing at all.
        /// </summary>
        protected void GetAllSubCategory(int sid)
        {
            SubCategoryDetail[] scds = SubCategoryDB.GetAllSubCategorysBySid(sid);

            int count = scds.Length;
            if (count == 0)
                return;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < count; i++)
            {
                // Only depth 1 counts as top level. Every other depth is rendered as a child row
                // under its ParentID, so deeper levels are not nested further here.
                if (scds[i].Depth == 1)
                {
                    sb.Append("<TR>");

                    // Only categories with children get the "close mainTr" span and a cid
                    // attribute. That cid matches the "cat{ParentID}" class on the child rows,
                    // which is how the two are linked.
                    sb.Append((scds[i].Childs > 0 ? "<TD ><span class=\"left close mainTr\" cid=\"" + scds[i].Cid + "\">" : "<TD ><span class=\"left open\">") + HttpUtility.HtmlEncode(scds[i].CName) + "</span></TD>");
                    sb.Append("<TD class=\"left\">" + scds[i].Cid + "</TD>");
                    sb.Append("<TD class=\"left\">" + scds[i].Childs + "</TD>");
                    sb.Append("<TD class=\"left\">" + scds[i].Sort + "</TD>");
                    // The Stype flag chooses which of the two fixed labels is shown.
                    sb.Append("<TD class=\"left\">" + (scds[i].Stype == true ? "收起" : "展开") + "</TD>");
                    // When Childs > 0, the delete action is plain text instead of a link, so a
                    // category that still has subcategories cannot be deleted from this list. Only
                    // top-level rows offer the link for adding a subcategory.
                    sb.Append("<TD class='a'>[<A href='Store_Category_Add.aspx?cid=" + scds[i].Cid + "'>编辑</A>] " + (scds[i].Childs > 0 ? "<span>[删除]<span> " : "[<A href='Store_Category_Add.aspx?Action=del&cid=" + scds[i].Cid + "'>删除</A>] ") + "[<A href='Store_Category_Add.aspx?pid=" + scds[i].Cid + "'>增加子分类</A>]</TD>");

                    sb.Append("</TR>");
                }
                else
                {
                    // Child rows start with the "hide" class. For example, a child of cid 12 gets
                    // class "cat12 hide" and stays hidden until the script reveals it.
                    sb.Append("<TR class=\"cat" + scds[i].ParentID + " hide\">");
                    sb.Append("<TD> <span class=\"left\">");
                    sb.Append("&nbsp&nbsp&nbsp&nbsp" + HttpUtility.HtmlEncode(scds[i].CName) + "</span></TD>");
                    sb.Append("<TD class=\"left\">" + scds[i].Cid + "</TD>");
                    sb.Append("<TD class=\"left\">"+ scds[i].Childs+ "</TD>");
                    sb.Append("<TD class=\"left\">"+scds[i].Sort+"</TD>");
                    sb.Append("<TD class=\"left\"></TD>");
                    sb.Append("<TD class='a'>[<A href='Store_Category_Add.aspx?cid=" + scds[i].Cid + "'>编辑</A>] [<A href='Store_Category_Add.aspx?Action=del&cid=" + scds[i].Cid + "'>删除</A>]</TD>");

                    sb.Append("</TR>");
                }

            }

            Response.Write(sb.ToString());
        }
    }
}
