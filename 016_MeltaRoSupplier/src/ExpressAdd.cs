/*
 * Serves the supplier page that adds, edits, deletes or marks as most used one shipping company
 * record. On first load, Page_Load reads the eid and action query values and dispatches on them.
 * The add action leaves the blank form and the mod action fills the form from the stored record.
 * The del and set actions act at once and answer with a message script and a redirect to
 * ExpressList.aspx. On submit, the handler copies the form into expressDetail and then adds a
 * record when eid is -1, or otherwise updates one after checking that it belongs to the logged-in
 * supplier.
 */
using System;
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
    public class ExpressAdd : SupplierBase
    {
        protected Label lblTitle;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected Label lblInfo;
        protected TextBox txtName;
        protected TextBox txtTel;
        protected TextBox txtQueryUrl;
        protected TextBox txtSort;
        protected HiddenField hideUseful;
        protected Button btnSubmit;
        protected UserControl Helper;
        protected UserControl Footer;

        /// <summary>
        /// Holds the query value eid, which is -1 when absent; on submit, -1 selects adding and any
        /// other value selects editing that record.
        /// </summary>
        protected int eid;
        protected string action;

        /// <summary>
        /// Starts as an empty object for adds, and ModifyExpress replaces it with the stored
        /// record. A postback runs on a new page instance, so the submit handler sets every field
        /// it saves.
        /// </summary>
        private ExpressDetail expressDetail = new ExpressDetail();

        protected void Page_Load(object sender, EventArgs e)
        {
            //会员是否登录
            if (CurrentSupplier == null)
            {
                // Response.End stops the request here, so no later line runs while CurrentSupplier
                // is null.
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(SupplierBase.webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            // Read on every request, postbacks included, so the submit handler sees the same eid
            // the page was opened with.
            eid = Utils.ReqIntParams("eid", -1);
            action = Utils.ReqStrParams("action", "");
            // Dispatch runs only on the first load; on a postback this is skipped and the button
            // handler does the work.
            if (!IsPostBack)
            {
                //添加物流
                if (action == "add")
                {
                    // Adding needs nothing loaded, so the form stays as the markup defines it.
                    return;
                }
                //修改物流
                if (action == "mod" && eid != -1)
                {
                    ModifyExpress(eid);
                    return;
                }
                //删除物流公司
                if (action == "del" && eid != -1)
                {
                    DeleteExpress(eid);
                    return;
                }
                //设置物流公司为最常用
                if (action == "set" && eid != -1)
                {
                    SetUseful(eid);
                    return;
                }
                // Reached for an unknown action, or for mod, del or set without an eid.
                Response.Write(Utils.ShowMsg("参数有误"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
                Response.End();
            }
        }

        //删除快递公司信息
        private void DeleteExpress(int eid)
        {
            ExpressDetail detail = ExpressDB.GetExpressDetail(eid);
            // A record owned by another supplier is treated the same as a missing one.
            if (detail == null || detail.SupplierID != CurrentSupplier.SupplierID)
            {
                Response.Write(Utils.ShowMsg("删除失败"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
                return;
            }
            int result = ExpressDB.DeleteExpressDetail(eid);
            // Any result of zero or more is reported as success.
            if (result >= 0)
            {
                result = ExpressDB.DeleteExpressDetail(eid);
                Response.Write(Utils.ShowMsg("删除成功"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("删除失败"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
            }
        }

        //修改快递公司信息
        private void ModifyExpress(int eid)
        {
            expressDetail = ExpressDB.GetExpressDetail(eid);
            // Response.End ends the request on failure, so the field copies below only run for a
            // record this supplier owns.
            if (expressDetail == null || expressDetail.SupplierID != CurrentSupplier.SupplierID)
            {
                Response.Write(Utils.ShowMsg("快递公司不存在"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
                Response.End();
            }
            txtName.Text = expressDetail.ExpressName;
            txtTel.Text = expressDetail.Tel;
            txtQueryUrl.Text = expressDetail.QueryUrl;
            txtSort.Text = Convert.ToString(expressDetail.Sort);
            // Convert.ToString on a bool gives "True" or "False", which Convert.ToBoolean in the
            // submit handler turns back into the flag.
            hideUseful.Value = Convert.ToString(expressDetail.IsUseful);
            lblTitle.Text = "修改物流公司信息";
            lblInfo.Text = "修改物流公司信息";
            btnSubmit.Text = "修改";
        }

        //设置常用快递
        private void SetUseful(int eid)
        {
            // Unlike delete and modify, no record is loaded first: the supplier ID and eid go
            // straight to ExpressDB.SetUseful. A result of zero or more counts as success.
            int result = ExpressDB.SetUseful(CurrentSupplier.SupplierID, eid);
            if (result >= 0)
            {
                Response.Write(Utils.ShowMsg("设置最常用的快递公司成功"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("设置最常用的快递公司失败"));
                Response.Write(Utils.Redirect("ExpressList.aspx"));
            }
        }

        protected void btnSubmint_Click(object sender, EventArgs e)
        {
            string expressName = txtName.Text.Trim();
            string tel = txtTel.Text.Trim();
            string queryUrl = txtQueryUrl.Text.Trim();
            // Convert.ToInt32 throws on an empty or non-numeric sort value, and nothing in this
            // handler catches it.
            int sort = Convert.ToInt32(txtSort.Text.Trim());
            expressDetail.ExpressName = expressName;
            expressDetail.Tel = tel;
            expressDetail.QueryUrl = queryUrl;
            expressDetail.Sort = sort;
            expressDetail.IsUseful = Convert.ToBoolean(hideUseful.Value);
            // The owner is always the logged-in supplier, never a value taken from the form.
            expressDetail.SupplierID = CurrentSupplier.SupplierID;
            //添加
            if (eid == -1)
            {
               int result = ExpressDB.AddExpressDetail(expressDetail);
               // Adding needs a result above zero to count as success, while delete and set accept
               // zero.
               if (result > 0)
               {
                   Response.Write(Utils.ShowMsg("添加成功"));
               }
               else
               {
                   Response.Write(Utils.ShowMsg("添加失败"));
               }
            }
            //修改
            else
            {
                ExpressDetail existing = ExpressDB.GetExpressDetail(eid);
                // The ownership check is repeated because eid comes from the query string again on
                // the postback.
                if (existing == null || existing.SupplierID != CurrentSupplier.SupplierID)
                {
                    Response.Write(Utils.ShowMsg("修改失败"));
                    Response.Write(Utils.Redirect("ExpressList.aspx"));
                    return;
                }

                int result = ExpressDB.UpdateExpressDetail(eid, expressDetail);
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("修改失败"));
                }
            }
            // Both the add path and the update path end with this redirect; only the ownership
            // failure returns earlier with its own.
            Response.Write(Utils.Redirect("ExpressList.aspx"));
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Write(Utils.Redirect("ExpressList.aspx"));
        }
    }
}
