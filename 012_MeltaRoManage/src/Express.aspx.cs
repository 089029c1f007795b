/*
 * Manages express (shipping) companies for an admin with shipping power, switching on the Action
 * query value. Manage binds the list to the grid, Add shows an empty form, and Modify loads one
 * record into the form. Delete and Set act at once and write an alert script plus a redirect
 * script back to Manage. The submit handler builds an ExpressDetail from the form. It inserts when
 * no eid was given and updates otherwise, then redirects to Manage as well.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class Express : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DataGrid dgExpress;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtTel;
        protected System.Web.UI.WebControls.TextBox txtQueryUrl;
        protected System.Web.UI.WebControls.TextBox txtSort;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.HiddenField hideUseful;
        /// <summary>
        /// Read from the eid query value on every request, including postbacks, with -1 when it is
        /// absent. The submit handler relies on it to choose between insert and update.
        /// </summary>
        protected int eid;
        protected string action;
        /// <summary>
        /// Each request creates a new instance. On postback ModifyExpress does not run, so the
        /// submit handler fills a fresh object rather than the loaded one.
        /// </summary>
        private ExpressDetail expressDetail = new ExpressDetail();

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Shipping);
            action = Utils.ReqStrParams("Action", "");
            eid = Utils.ReqIntParams("eid", -1);
            // On postback none of the action branches run, and the form values come from view
            // state.
            if (!IsPostBack)
            {
                if (action == "Manage")
                {
                    lblAction.Text = "物流公司管理";
                    BindExpress();
                }
                else if (action == "Add")
                {
                    lblAction.Text = "物流公司添加";
                }
                else if (action == "Modify" && eid != -1)
                {
                    lblAction.Text = "物流公司修改";
                    ModifyExpress(eid);
                }
                else if (action == "Delete" && eid != -1)
                {
                    DeleteExpress(eid);
                }
                else if(action=="Set" && eid != -1)
                {
                    SetUseful(eid);
                }
                else
                {
                    lblAction.Text = "<font color=red>非法操作</font>";
                }
            }
        }

        private void BindExpress()
        {
            DataTable dt = new DataTable();
            // Passes 0, the same value the submit handler stores as SupplierID.
            dt = ExpressDB.GetExpressDetails(0);
            dgExpress.DataSource = dt;
            dgExpress.DataBind();
        }

        private void ModifyExpress(int eid)
        {
            expressDetail = ExpressDB.GetExpressDetail(eid);
            // For a missing record the page writes an alert and a redirect, then Response.End
            // stops processing. The field copies below therefore never run against null.
            if (expressDetail == null)
            {
                Response.Write(Utils.ShowMsg("快递公司不存在"));
                Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
                Response.End();
            }
            txtName.Text = expressDetail.ExpressName;
            txtTel.Text = expressDetail.Tel;
            txtQueryUrl.Text = expressDetail.QueryUrl;
            txtSort.Text = Convert.ToString(expressDetail.Sort);
            // IsUseful round-trips through the hidden field so an edit keeps it, and
            // Convert.ToBoolean reads it back on submit.
            hideUseful.Value = Convert.ToString(expressDetail.IsUseful);
            btnSubmit.Text = "修改";
        }

        private void DeleteExpress(int eid)
        {
            int result = ExpressDB.DeleteExpressDetail(eid);
            // Only a negative result counts as failure, so 0 is reported as a successful delete.
            if (result < 0)
            {
                Response.Write(Utils.ShowMsg("删除失败"));
                Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("删除成功"));
                Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
            }
        }

        /// <summary>
        /// Returns plain text for the company already marked most used, and otherwise an anchor
        /// that requests the Set action for that eid.
        /// </summary>
        public string CreateLink(bool isuseful, int eid)
        {
            if (isuseful)
            {
                return "最常用";
            }
            else
            {
                return "<a  class=\"doSet\" href=\"Express.aspx?action=Set&eid=" + eid + "\">设为最常用</a>";
            }
        }

        private void SetUseful(int eid)
        {
            // The first argument is 0, the same value written to SupplierID on submit.
            int result = ExpressDB.SetUseful(0, eid);
            if (result < 0)
            {
                Response.Write(Utils.ShowMsg("设置最常用的快递公司失败"));
                Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("设置最常用的快递公司成功"));
                Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
            }
        }

        protected void btnSubmint_Click(object sender, EventArgs e)
        {
            string expressName = txtName.Text.Trim();
            string tel = txtTel.Text.Trim();
            string queryUrl = txtQueryUrl.Text.Trim();
            // Convert.ToInt32 throws a FormatException when the sort box is empty or not numeric.
            int sort = Convert.ToInt32(txtSort.Text.Trim());
            expressDetail.ExpressName = expressName;
            expressDetail.Tel = tel;
            expressDetail.QueryUrl = queryUrl;
            expressDetail.Sort = sort;
            expressDetail.IsUseful =Convert.ToBoolean(hideUseful.Value);
            expressDetail.SupplierID = 0;
            // When the URL has no eid, eid stays -1 and the record is inserted; otherwise the
            // record for that eid is updated.
            if (eid == -1)
            {
                int result = ExpressDB.AddExpressDetail(expressDetail);
                // Here only a positive result is success, so 0 is reported as failure, unlike in
                // DeleteExpress.
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("添加成功"));
                }
                else
                    Response.Write(Utils.ShowMsg("添加失败"));
            }
            else
            {
                int result = ExpressDB.UpdateExpressDetail(eid, expressDetail);
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                }
                else
                    Response.Write(Utils.ShowMsg("修改失败"));
            }
            // The redirect script is written after the message whatever the result, so the browser
            // returns to the Manage list either way.
            Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
        }

        //返回按钮
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Write(Utils.Redirect("Express.aspx?Action=Manage"));
        }
    }
}
