/*
 * Lets a signed-in supplier see the store templates and choose one. A request that carries both a
 * "type" and an "action" query value is handled as a small command call that writes a plain-text
 * result and ends the response. An ordinary first load instead reads the supplier's current
 * template into currTemplate and binds every store template to the repeater.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Supplier;
using MeltaRo.Entity;
using MeltaRo.Utility;


namespace MeltaRo.Supplier
{
	/// <summary>
	///		Template 的摘要说明。
	/// </summary>
	public class Template : SupplierBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Repeater rptTemplate;
        /// <summary>
        /// Filled only on a first, non-command load; it stays null on postbacks.
        /// </summary>
        public string currTemplate;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // -1 stands for "no supplier"; the login redirect carries a ReturnUrl so the user can
            // come back to this page.
            int supplierID = CurrentSupplier == null ? -1 : CurrentSupplier.SupplierID;
            if (supplierID == -1)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx?ReturnUrl=/supplier/template.aspx"));
                Response.End();
            }
            string urlType = Utils.ReqStrParams("type", "");
            string action = Utils.ReqStrParams("action", "");
            // Both values must be non-empty, but only the action is inspected. An unknown action
            // writes nothing and still ends the response, so a command request never renders the
            // page.
            if (urlType.Length > 0 && action.Length > 0)
            {
                switch (action)
                {
                    case "SaveTemplate":
                        SaveTemplate();
                        break;
                }
                Response.End();
            }
            if (!IsPostBack)
            {
                currTemplate = SupplierDB.GetSupplierTemplate(supplierID);
                rptTemplate.DataSource = StoreTemplateDB.GetStoreTemplates();
                rptTemplate.DataBind();
            }

		}


		/// <summary>
		/// Reads the template name from "tname"; an empty name only writes an error text. A
		/// positive affected-row count clears the supplier cache through the base class before
		/// success is reported, and zero rows reports failure.
		/// </summary>
		private void SaveTemplate()
		{
            int supplierID = CurrentSupplier.SupplierID;
            string tname = Utils.ReqStrParams("tname", "");
            if (tname.Length > 0)
            {
                int affectRow = StoreTemplateDB.SaveTemplate(supplierID, tname);
                if (affectRow > 0)
                {
                    base.ClearSupplierCache();
                    Response.Write("操作成功");
                }
                else
                {
                    Response.Write("操作失败");
                }
            }
            else
            {
                Response.Write("模板名称不能为空");
            }
		}
	}
}
