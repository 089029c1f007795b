/*
 * Lists the signed-in supplier's express records. A visitor without a current supplier is sent to
 * the login page. On the first load the rows from ExpressDB are bound to dlExpress, and CreateLink
 * renders each row's action cell.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Supplier
{
    public class ExpressList : SupplierBase
    {
        protected UserControl Header1;
        protected Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected DataList dlExpress;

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
                BindExpress ();
            }

        }

        private void BindExpress()
        {
            // The empty table created here is replaced at once by the returned one.
            DataTable dt = new DataTable();
            dt = ExpressDB.GetExpressDetails(CurrentSupplier.SupplierID );
            dlExpress.DataSource = dt;
            dlExpress.DataBind();

        }

        /// <summary>
        /// A row flagged isuseful gets plain text. Any other row gets a link to ExpressAdd.aspx
        /// with action=set and its eid, which asks for that entry to become the most used one.
        /// </summary>
        public string CreateLink(bool isuseful , int eid)
        {
            if (isuseful)
            {
                return "最常用";
            }
            else
                return "<a  class=\"doSet\" href=\"ExpressAdd.aspx?action=set&eid="+eid+"\">设为最常用</a>";
        }

    
    }
} 
