/*
 * Loads a store page for the sid query parameter and gives the supplier record from SupplierDB to
 * the StoreNavBar control. If sid is missing or the supplier is unknown, it writes a message,
 * redirects to default.aspx and ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Store
{
    public class Protect : StoreBase
    {
        protected HtmlForm form1;
        protected Modules.StoreNavBar StoreNavBar1;

        protected SupplierDetail supplierDetail = new SupplierDetail();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // -1 marks an absent sid. Postbacks skip the lookup entirely, leaving
                // supplierDetail as the empty record created by its initializer.
                int sid = Utils.ReqIntParams("sid", -1);
                if (!sid.Equals(-1))
                {
                    supplierDetail = SupplierDB.GetSupplierInfo(sid);
                    if (supplierDetail == null)
                    {
                        Response.Write(Utils.ShowMsg("商家不存在"));
                        Response.Write(Utils.Redirect("default.aspx"));
                        Response.End();
                    }

                    StoreNavBar1.supplierDetail = supplierDetail;
                }
                else
                {
                    Response.Write(Utils.ShowMsg("商家不存在"));
                    Response.Write(Utils.Redirect("default.aspx"));
                    Response.End();
                }
            }
        }
    }
}
