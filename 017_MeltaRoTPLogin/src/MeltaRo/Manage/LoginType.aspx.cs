/*
 * Admin page for listing, editing and deleting the third-party login rows that SharedLoginDB
 * stores. Page_Load reads the Action query value on the first request only. Manage binds every row
 * into the grid, and Modify loads the row named by ShlonID into the text boxes. Saving checks the
 * name, key and secret, then updates that same row, so btnSave only writes when the page was
 * opened with Action=Modify. Deleting a grid row rebinds the grid, and cancelling redirects to the
 * Manage view.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;

/// <summary>
/// 第三方登录管理
/// </summary>
namespace MeltaRo.Manage
{
    public class LoginType : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DataGrid dgPayment;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtUrl;
        protected System.Web.UI.WebControls.TextBox txtapiKey;
        protected System.Web.UI.WebControls.TextBox txtapiKeySecret;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        /// <summary>
        /// One data-access object per page instance, used by every handler below.
        /// </summary>
        private MeltaRo.TPLogin.SharedLoginDB sharedloginDB = new MeltaRo.TPLogin.SharedLoginDB();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Fields are filled only on the first GET. On postback, view state keeps what the
            // administrator typed, and refilling here would overwrite those edits before
            // btnSave_Click reads them.
            if (!IsPostBack)
            {
                // With no Action value nothing is bound or filled, and an Action other than Manage
                // or Modify is ignored the same way.
                if (Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"].Trim())
                    {
                        case "Manage":
                            lblAction.Text = "开放平台登录管理";
                            BindPayments();
                            break;
                        case "Modify":
                            // ShlonID must parse as an integer or int.Parse throws before anything
                            // is shown.
                            MeltaRo.TPLogin.SharedLoginDetails details = sharedloginDB.GetSharedLoginDetails(int.Parse(Request.QueryString["ShlonID"]));
                            lblAction.Text = "开放平台登录修改";
                            txtName.Text = details.ShlonName.ToString();
                            txtUrl.Text = details.ShlonCallback.ToString();
                            txtapiKey.Text = details.apiKey.ToString();
                            txtapiKeySecret.Text = details.apiKeySecret.ToString();
                            txtTitle.Text = details.ShlonText.ToString();
                            break;
                    }
                }
            }
        }

        private void BindPayments()
        {
            // DataBind reads the whole reader, so it can be closed right away. The grid items
            // exist only after binding, which is why the attribute loop must come after it.
            System.Data.SqlClient.SqlDataReader reader = sharedloginDB.GetSharedLogins();
            dgPayment.DataSource = reader;
            dgPayment.DataBind();
            reader.Close();

            for (int i = 0; i < dgPayment.Items.Count; i++)
            {
                // Each bound row gets a light background while the pointer is over it and goes
                // back to white when the pointer leaves.
                dgPayment.Items[i].Attributes.Add("onMouseOver", "style.backgroundColor='#EDF6FF'");
                dgPayment.Items[i].Attributes.Add("onMouseOut", "style.backgroundColor='#ffffff'");
            }
        }

        protected void dgPayment_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // DataKeys is indexed by the clicked row's ItemIndex to get that row's key, which is
            // parsed as the ShlonID to delete. The grid is then rebound so the removed row
            // disappears.
            sharedloginDB.DeleteSharedLogin(int.Parse(dgPayment.DataKeys[e.Item.ItemIndex].ToString()));
            BindPayments();
        }
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("LoginType.aspx?Action=Manage");
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {

            // The three checks run in order and stop at the first empty field, so only one message
            // is shown. The callback URL and the title may be left empty.
            if (txtName.Text == "")
            {
                Utils.ShowMsg2(this, "开放平台名称必须提供");
                return;
            }

            if (txtapiKey.Text == "")
            {
                Utils.ShowMsg2(this, "appKey必须提供");
                return;
            }

            if (txtapiKeySecret.Text == "")
            {
                Utils.ShowMsg2(this, "apiKeySecret必须提供");
                return;
            }

            int result = 0;
            // Action is read again from the query string, which stays on the URL across the
            // postback. If it is absent, Trim throws. Any value other than Modify leaves result at
            // 0, so nothing is saved and no message appears.
            switch (Request.QueryString["Action"].Trim())
            {
                case "Modify":
                    // The status argument is the literal true, so saving through this page always
                    // stores the row as enabled (1).
                    result = sharedloginDB.UpdateSharedLogin(int.Parse(Request.QueryString["ShlonID"]),
                                                                txtName.Text,
                                                                true,
                                                                txtUrl.Text,
                                                                txtapiKey.Text,
                                                                txtapiKeySecret.Text,
                                                                txtTitle.Text);
                    break;
            }

            // UpdateSharedLogin returns the affected row count, or -1 if the statement threw. Only
            // a positive count shows the success message and redirects to the list; 0 or -1 leave
            // the form as it is with no feedback.
            if (result > 0)
            {
                Response.Write(Utils.ShowMsg("成功保存登录方法"));
                Response.Write(Utils.Redirect("LoginType.aspx?Action=Manage"));
            }
        }
    }
}
