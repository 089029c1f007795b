/*
 * Lists the products a visitor viewed recently. The comma-separated product IDs in the 'recent'
 * cookie are cut down to a count, looked up through PdtDB.GetRecentViewPdt, and bound to a
 * Repeater or DataList inside this control. The host page must call BindNewylyViewProducts with
 * the count and the ID of that list control, because Page_Load binds nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
namespace MeltaRo.WebUI.Modules
{
    public partial class UserNewlyViewProducts : UserControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 绑定最近查看的商品
        /// </summary>
        /// <param name="topNum">显示商品数</param>
        /// <param name="controlName">控件名</param>
        public void BindNewylyViewProducts(int topNum, string controlName)
        {
            // With no cookie, or an empty one, the method returns without touching the list
            // control, so the control stays as its markup left it.
            if (Request.Cookies["recent"] != null)
            {
                string pdtId = Request.Cookies["recent"].Value;
                if (pdtId.Equals(""))
                    return;
                string pdtId_temp = pdtId;
                string[] result = pdtId_temp.Split(',');
                string pdtIDs = "";

                // Only the first topNum IDs are kept, in cookie order. For example, cookie
                // '5,9,12' with topNum 2 builds '5,9,' and drops the trailing comma to give '5,9'.
                // With fewer IDs than topNum the cookie value is passed on unchanged.
                if (result.Length < topNum)
                {
                    pdtIDs = pdtId;
                }
                else
                {
                    for (int i = 0; i < topNum; i++)
                    {
                        pdtIDs += result[i] + ",";
                    }
                    pdtIDs = pdtIDs.Remove(pdtIDs.Length - 1, 1);
                }
                ProductDB pdt = new ProductDB();
                DataTable dt = PdtDB.GetRecentViewPdt(pdtIDs);
                Control control = this.FindControl(controlName);
                // The match is on the exact runtime type name, so any other control type,
                // including a subclass of Repeater or DataList, is left unbound.
                switch (control.GetType().ToString())
                {
                    //如果控件类型为Repeater
                    case "System.Web.UI.WebControls.Repeater":
                        Repeater dg = (Repeater)control;
                        dg.DataSource = dt;
                        dg.DataBind();
                        dg.Visible = true;
                        break;
                    //如果控件类型为DataList
                    case "System.Web.UI.WebControls.DataList":
                        DataList dl = (DataList)control;
                        dl.DataSource = dt;
                        dl.DataBind();
                        dl.Visible = true;
                        break;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
    }
}
