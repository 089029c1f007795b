/*
 * Admin page for subscription options. On first load the action query value picks the view: Add
 * fills the subscription drop-down, Modify also loads the chosen option into the form, and Manage
 * binds every option to the grid. Every request, postbacks included, first passes CheckPower for
 * the subscription right. Saving updates when an OptionsID is in the query string and inserts when
 * it is not, then writes a redirect script. A grid delete removes the option by the row's data key
 * and rebinds. The two DB objects are created fresh per request and shared by the bind, save and
 * delete methods.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    /// <summary>
    /// Options 的摘要说明。
    /// </summary>
    public class Options : AdminBase
    {
        #region WEB FORM定义
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.DropDownList ddlSubscriptions;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.DataGrid dgList;
        #endregion
        /// <summary>
        /// Replaced wholesale by BindInfo with the loaded option, and a new instance on every
        /// request, so nothing in it survives to the Save postback.
        /// </summary>
        private SubscriptionsOptionsDetails SubscriptionsOptionsDs = new SubscriptionsOptionsDetails();
        private SubscriptionsOptionsDB subscriptionsOptionsDB = new SubscriptionsOptionsDB();

        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Sits before the IsPostBack test, so Save, Cancel and grid deletes are gated by the
            // same right as the first load.
            CheckPower(CurrentAdmin.Powers.Subscription);
            if (!IsPostBack)
            {
                string action = Request.QueryString["action"];
                // An absent or unmatched action matches no case, which leaves the title empty and
                // nothing bound.
                switch (action)
                {
                    case "Add":
                        lbTitle.Text = "添加订阅选项";
                        BindSubscriptions();
                        break;
                    case "Modify":
                        lbTitle.Text = "修改订阅选项";
                        // Subscriptions are bound before BindInfo because BindInfo sets
                        // SelectedValue, which needs the matching item already in the list.
                        BindSubscriptions();
                        BindInfo();
                        break;
                    case "Manage":
                        lbTitle.Text = "管理订阅选项";
                        BindOptions();
                        break;
                }
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            // The designer method attaches the grid's DeleteCommand to dgList_DeleteCommand.
            InitializeComponent();
        }
       
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
         
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

        }
        #endregion

        /// <summary>
        /// 绑定订阅
        /// </summary>
        private void BindSubscriptions()
        {
            SubscriptionsDB pdb = new SubscriptionsDB();
            SqlDataReader dataReader = pdb.GetSubscriptionss();
            while (dataReader.Read())
            {
                ListItem Item1 = new ListItem(dataReader["SubscriptionsName"].ToString(), dataReader["SubscriptionsID"].ToString());
                ddlSubscriptions.Items.Add(Item1);
                // When Utils.request accepts the SubscriptionsID query value, the row whose ID
                // text equals it is preselected; for example, SubscriptionsID=3 selects the item
                // with value "3".
                if (Utils.request(Request.QueryString["SubscriptionsID"]))
                {
                    if (dataReader["SubscriptionsID"].ToString() == Request.QueryString["SubscriptionsID"])
                    {
                        Item1.Selected = true;
                    }
                }
            }
            dataReader.Close();
        }
        /// <summary>
        /// 绑定选项
        /// </summary>
        private void BindOptions()
        {

            DataTable dt = subscriptionsOptionsDB.GetSubscriptionsOptions();
            dgList.DataSource = dt;
            dgList.DataBind();
        }
        /// <summary>
        /// 绑定信息
        /// </summary>
        private void BindInfo()
        {
            // int.Parse throws when OptionsID is missing or not numeric, so the Modify view needs
            // a numeric OptionsID in its URL.
            SubscriptionsOptionsDs = subscriptionsOptionsDB.GetSubscriptionsOptionsDetails(int.Parse(Request.QueryString["OptionsID"]));

            txtName.Text = SubscriptionsOptionsDs.SubscriptionsOptionsName;
            // In WebForms, setting SelectedValue to a value that is not in the list throws, so the
            // option's subscription must be one that BindSubscriptions loaded.
            ddlSubscriptions.SelectedValue = SubscriptionsOptionsDs.SubscriptionsID.ToString();

        }
        /// <summary>
        /// 保存选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            int subscriptionsID = int.Parse(ddlSubscriptions.SelectedValue);
            int result;
            // The presence of OptionsID alone decides between update and insert; Modify URLs carry
            // it and Add URLs do not.
            if (Utils.request(Request.QueryString["OptionsID"]))
            {
                result = subscriptionsOptionsDB.UpdateSubscriptionsOptions(int.Parse(Request.QueryString["OptionsID"]), subscriptionsID, txtName.Text.Trim());
                // Only a positive count writes the success message; with zero no message is shown,
                // but the redirect below still runs.
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功！"));
                }
            }
            else
            {
                result = subscriptionsOptionsDB.AddSubscriptionsOptions(subscriptionsID, txtName.Text.Trim());
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("添加成功！"));
                }
            }

            // Written after either branch, so every save ends by sending the browser on, whether
            // or not a row changed.
            Response.Write(Utils.Redirect("Subscriptions.aspx?Action=Manage"));

        }

        /// <summary>
        /// 删除选项
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys is indexed by the clicked row's ItemIndex, so the grid needs DataKeyField
            // set to the option ID and the same row order as when it was rendered.
            int optionsID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());

            subscriptionsOptionsDB.DeleteSubscriptionsOptions(optionsID);
            // Rebinding refreshes the grid in this response, and the redirect script after it then
            // reloads the Manage view.
            BindOptions();

            Response.Write(Utils.Redirect("Options.aspx?Action=Manage"));
        }


        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Write(Utils.Redirect("Subscriptions.aspx?Action=Manage"));
        }
    }
}
