/*
 * Shows the supplier's navigation bar entries in a grid, with buttons to add an entry, delete one
 * or save new sort values. Unlike pages that check login only on the first load, this one stops
 * every request, postbacks included, when no supplier is logged in. Saving the sort order writes
 * each row separately and then clears the supplier cache.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;


namespace MeltaRo.Supplier
{
    public partial class NavBarManager : SupplierBase
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Button btnAddNavBar;
        protected global::System.Web.UI.WebControls.Button btnSaveSort;
        protected global::System.Web.UI.WebControls.DataGrid dgNavBar;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
                this.Bind();
            }
        }

        private void Bind()
        {
            // The grid is filled from NavBarDB for the current supplier only, and rebinding
            // happens on first load and after a delete.
            this.dgNavBar.DataSource = NavBarDB.GetNavBar(CurrentSupplier.SupplierID);
            dgNavBar.DataBind();
        }

        protected void btnAddNavBar_Click(object sender, EventArgs e)
        {
            Response.Redirect("NavBarAdd.aspx");
        }

        protected void btnSaveSort_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.dgNavBar.Items.Count; i++)
            {
                try
                {
                    int NavBarID = int.Parse(dgNavBar.DataKeys[i].ToString());
                    // Sort inputs are read by the names sort1, sort2, … in grid row order, so row
                    // i pairs with the field "sort" + (i + 1). A missing or non-numeric value
                    // throws, and that row is silently skipped.
                    int sort = int.Parse(Request.Form["sort" + (i + 1).ToString()]);
                    NavBarDB.UpdateSort(NavBarID, sort);
                }
                catch
                {
                }
            }
            // The cache is cleared once after all rows are written, even when some rows were
            // skipped.
            base.ClearSupplierCache();
        }

        protected void dgNavBar_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The entry is deleted by its row's data key, and the grid is then rebound from
            // storage.
            NavBarDB.DeleteNavBar(int.Parse(dgNavBar.DataKeys[e.Item.ItemIndex].ToString()));
            this.Bind();
        }
    }
}
