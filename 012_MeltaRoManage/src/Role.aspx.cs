/*
 * Admin page for listing, adding, editing and deleting roles through RoleDB. Page_Load checks the
 * role permission and picks the mode from the Action query value. The roleid query value selects
 * the role to edit and, on save, decides between add and update. Save and cancel both return to
 * the Manage list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Data;

/*******************************************************
 * 文件名：Role.aspx.cs
 * 文件功能描述：角色管理页面
 *******************************************************/
namespace MeltaRo.Manage
{
    /// <summary>
    /// 角色管理
    /// </summary>
    public class Role : AdminBase
    {
        protected HtmlForm Form1;
        protected Label lblAction;
        protected DataGrid dgRole;
        protected TextBox txtRoleName;
        protected TextBox txtRemark;
        protected DropDownList ddlStatus;
        protected Button btnSave;
        protected Button btnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any mode handling.
            CheckPower(CurrentAdmin.Powers.Role);

            // -1 stands for no role; btnSave_Click reads the same parameter and treats -1 as an
            // add.
            int roleid = Utils.ReqIntParams("roleid",-1);

            // Mode setup runs only on first load so postbacks keep the typed values; a missing or
            // unknown Action leaves the grid and fields unbound.
            if (!IsPostBack)
            {
                if (Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"].Trim())
                    {
                        case "Manage":
                            lblAction.Text = "角色管理";
                            BindRoles();
                            break;
                        case "Add":
                            lblAction.Text = "角色添加";
                            break;
                        case "Modify":
                            lblAction.Text = "角色修改";
                            BindRoleDetail(roleid);
                            break;
                        default:
                            lblAction.Text = "";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 绑定角色
        /// </summary>
        private void BindRoles()
        {
            dgRole.DataSource = RoleDB.GetRoles();
            dgRole.DataBind();
        }

        /// <summary>
        /// 绑定角色明细
        /// </summary>
        /// <param name="roleid"></param>
        private void BindRoleDetail(int roleid)
        {
            // Expects at least one row; Rows[0] throws when roleid matches no role, for example
            // Modify opened without a roleid.
            DataTable dt = RoleDB.GetRoleDetail(roleid);
            txtRoleName.Text = Utils.Parse<string>(dt.Rows[0]["RoleName"], "");
            txtRemark.Text = Utils.Parse<string>(dt.Rows[0]["Remark"], "");
            // Status is written as its integer text, so it must match one of the ddlStatus item
            // values.
            ddlStatus.SelectedValue = Utils.Parse<int>(dt.Rows[0]["Status"], 0).ToString();
        }

        #region 按钮事件
        /// <summary>
        /// 保存角色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string roleName = txtRoleName.Text.Trim();
            string remark = txtRemark.Text.Trim();
            int status = Utils.GetIntValue(ddlStatus.SelectedValue, 0);

            // s and Prcmessage are filled through ref parameters by the RoleDB call; 0 is read as
            // success.
            int s=0;    //存储过程的输出：是否成功
            string Prcmessage=string.Empty;
            int modefy = Utils.ReqIntParams("roleid",-1);
            if (modefy.Equals(-1))
            {
                RoleDB.AddRole(roleName, remark, status, ref s, ref Prcmessage);
            }
            else
            {
                RoleDB.UpdateRole(modefy, roleName, remark, status, ref s,ref Prcmessage);
            }

            // 返回
            if (s.Equals(00000)){
                Response.Redirect("Role.aspx?Action=Manage");
            } 
            else{
                Utils.ShowMsg2(this,Prcmessage);
            }
        }

        /// <summary>
        /// 取消所做的更改并返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("Role.aspx?Action=Manage");
        }
        #endregion

        #region 列表事件
        protected void dgRole_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys holds each grid row's key, looked up by the clicked item's index.
            int roleid = int.Parse(dgRole.DataKeys[e.Item.ItemIndex].ToString());
            // Role 1 is the super administrator role and cannot be deleted from this grid.
            if (!roleid.Equals(1))
            {
                int responsecode = 0;
                string prcmessage = string.Empty;
                RoleDB.DeleteRole(roleid, ref responsecode, ref prcmessage);
                // The grid is rebound whatever the response code, and prcmessage is not shown to
                // the user.
                BindRoles();
            }
            else
            {
                Utils.ShowMsg2(this, "此为超级管理员角色，不能删除！");
            }
        }
        #endregion
    }
}
