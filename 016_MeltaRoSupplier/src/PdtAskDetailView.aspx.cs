/*
 * Shows one product question, chosen by the "aid" query value, to the supplier it belongs to and
 * lets that supplier reply or hide it. Page_Load first requires a logged-in supplier. It then
 * either runs the action named by "type" and ends the response, or loads the question into
 * DtPdtAsk for the page, or sends the browser to the list. Both write paths reload the question
 * and match its SupplierID against the current supplier before calling ProductAskDB.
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
    public class PdtAskDetailView : SupplierBase
    {
        protected UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtReply;
        protected Button btnSubmit;
        protected Button btnReset;
        protected Button btnBack;

        /// <summary>
        /// Filled by SetProductAsk and set back to null when the question belongs to another
        /// supplier.
        /// </summary>
        protected System.Data.DataTable DtPdtAsk;
        protected void Page_Load(object sender, EventArgs e)
        {
            //会员是否登录
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(SupplierBase.webSite + "SupplierLogin.aspx"));
                // Ending the response here keeps every later step from reaching CurrentSupplier
                // while it is null.
                Response.End();
            }

            // Both "type" and "aid" must pass Utils.request for this branch, and an unrecognised
            // type just ends the response with nothing written.
            if (Utils.request(Request.QueryString["type"]) & Utils.request(Request.QueryString["aid"]))
            {
                switch (Request.QueryString["type"])
                {

                    case "UpdateIsHide":
                        UpdateIsHide();
                        break;
                }

                // Ending here keeps the page markup out of the response, so the caller receives
                // only what the action wrote.
                Response.End();
            }
            else if (Utils.request(Request.QueryString["aid"]))
            {
                //得到产品提问内容
                SetProductAsk();
            }
            else
            {
                Response.Write(Utils.Redirect("PdtAskList.aspx"));
            }
        }

        #region 得到产品提问记录
        private void SetProductAsk()
        {
            try
            {
                DtPdtAsk = ProductAskDB.GetPdtAsk(int.Parse(Request.QueryString["aid"]));
                // Zero matching rows means the question belongs to another supplier, so it is
                // treated like a missing record.
                if (DtPdtAsk.Select("SupplierID = " + CurrentSupplier.SupplierID).Length == 0)
                {
                    DtPdtAsk = null;
                    Response.Write(Utils.ShowMsg("此记录不存在!"));
                    Response.Write(Utils.Redirect("PdtAskList.aspx"));
                }
            }
            catch
            {
                Response.Write(Utils.ShowMsg("此记录不存在!"));
                Response.Write(Utils.Redirect("PdtAskList.aspx"));
            }
        }
        #endregion

        #region 状态设置为隐藏
        private void UpdateIsHide()
        {
            int askID = Utils.ReqIntParams("aid", -1);
            int isSucc = 1;
            string resultStr = "操作失败";
            if (ProductAskDB.GetPdtAsk(askID).Select("SupplierID = " + CurrentSupplier.SupplierID).Length > 0)
                ProductAskDB.UpdateIsHide(askID, true, ref isSucc, ref resultStr);

            // The whole response body is this number; isSucc keeps its starting value 1 unless
            // UpdateIsHide changes it.
            Response.Write(isSucc);
        }
        #endregion

        #region 修改提问信息
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            int askID = Utils.ReqIntParams("aid", -1);
            string content = txtReply.Text.Trim();
            int isSucc = 1;
            string resultStr = "操作失败";
            if (ProductAskDB.GetPdtAsk(askID).Select("SupplierID = " + CurrentSupplier.SupplierID).Length > 0)
                ProductAskDB.UpdateProductAsk(askID, CurrentSupplier.SupplierID, CurrentSupplier.RealName, content, 1 , false,false,  ref isSucc, ref resultStr);
            // On 0 the message shows and the page reloads with the same aid; otherwise ShowMsg2
            // shows resultStr on this page.
            if (isSucc == 0)
            {
                Response.Write(Utils.ShowMsg(resultStr));
                Response.Write(Utils.Redirect("PdtAskDetailView.aspx?aid=" + Request.QueryString["aid"]));
            }
            else
            {

                Utils.ShowMsg2(this, resultStr);
            }
        }
        #endregion

        #region 重置
        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Reloading with the same aid drops any reply text typed so far.
            Response.Write(Utils.Redirect("PdtAskDetailView.aspx?aid=" + Request.QueryString["aid"]));
        }
        #endregion

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("PdtAskList.aspx");
        }
    }
}
