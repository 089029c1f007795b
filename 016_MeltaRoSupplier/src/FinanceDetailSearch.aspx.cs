/*
 * Shows the signed-in supplier's finance details, grouped by settlement status, in a data list,
 * and turns each numeric status into a text label. Page_Load stops any request without a current
 * supplier before binding, so the binding step can always read the supplier's ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Supplier.Modules;
using MeltaRo.Utility;


namespace MeltaRo.Supplier
{
	/// <summary>
	///		FinanceDetailSearch 的摘要说明。
	/// </summary>
	public class FinanceDetailSearch : SupplierBase
	{
        protected System.Web.UI.UserControl Header1;
        protected Label lblTitleInfo;
        protected SupplierMenu SupplierMenu1;
        protected DataList dlBalanceDetail;

        protected void Page_Load(object sender, EventArgs e)
        {
            // With no supplier signed in, a message and a redirect to the login page are written
            // and the response is ended, so nothing below runs without a supplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            if (!IsPostBack)
            {
                // The list is bound only on the first load; postbacks do not query again.
                BindFinanceDetail("dlBalanceDetail");
            }

        }

        /// <summary>
        /// The datalist argument is ignored; dlBalanceDetail is always bound to the current
        /// supplier's grouped rows.
        /// </summary>
        protected void BindFinanceDetail(string datalist)
        {
            DataTable dt = FinanceDetailDB.GetFinanceDetailsGroupByStatus(CurrentSupplier.SupplierID);
            dlBalanceDetail.DataSource = dt;
            dlBalanceDetail.DataBind();
        }
        /// <summary>
        /// Maps settlement status codes -1 to 4 to their labels; any other value, for example 5,
        /// matches no case and returns an empty string.
        /// </summary>
        protected string GetStatus(int status)
        {
            string strReturn = "";
            switch (status)
            {
                case -1:
                    strReturn = "无需结款";
                    break;
                case 0:
                    strReturn = "不可结款";
                    break;
                case 1:
                    strReturn = "非到结款日(未结款)";
                    break;
                case 2:
                    strReturn = "本期可被结款(待结款)";
                    break;
                case 3:
                    strReturn = "本期可被结款(结款中)";
                    break;
                case 4:
                    strReturn = "结款完成";
                    break;
            }
            return strReturn;
        }
	}
}
