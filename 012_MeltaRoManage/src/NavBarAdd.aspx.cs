/*
 * Adds or edits one navigation-bar entry. A NavBarID in the query string puts both Page_Load and
 * btnSave_Click into edit mode: the first load copies the stored entry into the form, and saving
 * updates that ID. Without a NavBarID, saving adds a new entry. Either way the admin is sent back
 * to NavBarManager.aspx with a result message.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 导航栏编辑页
    /// </summary>
    public class NavBarAdd : AdminBase
    {
        protected MeltaRo.Manage.Modules.commond Commond1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.CheckBox cbInside;
        protected System.Web.UI.WebControls.TextBox txtLink;
        protected System.Web.UI.WebControls.DropDownList ddlTarget;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;

        #region 加载事件
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["NavBarID"] != null)
                {
                    // A non-numeric NavBarID makes int.Parse throw.
                    NavBarDetails navBarInfo = NavBarDB.GetNavBarDetails(int.Parse(Request.QueryString["NavBarID"]));                    

                    btnSave.Text = "修改";
                    txtName.Text = navBarInfo.NavBarName;                    
                    txtLink.Text = navBarInfo.Link;
                    ddlTarget.SelectedValue = navBarInfo.Target ;
                    txtRemark.Text = navBarInfo.Remark;

                    if (navBarInfo.Inside)
                    {
                        cbInside.Checked = true;
                    }
                    else
                    {
                        cbInside.Checked = false;
                    }
                }
            }
        }




        #endregion

        #region 按钮事件
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            string strName = txtName.Text.Trim();
            string strLink = txtLink.Text.Trim();
            string strTarget = ddlTarget.SelectedValue;
            string strRemark = txtRemark.Text.Trim();
            // The Inside checkbox is stored as 1 or 0.
            int inside = cbInside.Checked ? 1 : 0;
            // New entries are always added with 0 for this last argument.
            int strAfter = 0;

            int Result = 0;
            // An empty name after trimming stops the save with a message, and nothing is written.
            if (strName == "")
            {
                Utils.ShowMsg2(this, "导航栏名称不能为空!");
            }
            else
            {
                if (Request.QueryString["NavBarID"] != null)
                {
                    Result = NavBarDB.UpdateNavBar(int.Parse(Request.QueryString["NavBarID"].ToString()), strName, strLink, strTarget, strRemark,inside);
                }
                else
                {
                    Result = NavBarDB.AddNavBar(strName, strLink, strTarget, strRemark, inside, strAfter);
                }
                // Only -1 counts as failure; any other return, including 0, reports success.
                if (Result != -1)
                {
                    SetMetaRefresh("操作成功!", "NavBarManager.aspx");
                }
                else
                {
                    SetMetaRefresh("操作失败!", "NavBarManager.aspx");
                }
              
            }
        }

        /// <summary>
        /// Leaves without saving anything.
        /// </summary>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("NavBarManager.aspx");
        }
        #endregion
}
}
