/*
 * Shows a signed-in member's own complaints in two grids, files new complaints and deletes listed
 * ones. Page_Load applies the login and anonymous checks first. With a CID query value it loads
 * that complaint, turns away other members and marks an unread reply as read. Without CID,
 * BindList fills both grids and the category list. The submit and both delete handlers write or
 * delete through the shared ComplaintDB and then reload MyComplaint.aspx, so the lists are rebuilt
 * from the database.
 */
#region Using Directives

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

using Discuz.Entity;
using Discuz.Forum;
using Discuz.Config;
using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion

namespace MeltaRo.WebUI
{
    public class MyComplaint : WebUIBase
    {
        /// <summary>
        /// One instance per request, shared by Page_Load, BindList and every event handler.
        /// </summary>
        ComplaintDB complaintDB = new ComplaintDB();

        /// <summary>
        /// Stays null unless the first request carries CID.
        /// </summary>
        public ComplaintDetails detail;

        #region Web 窗体设计器生成的代码

        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.TextBox txtOrderNo;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.TextBox txtBody;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.DataGrid dgList2;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 用户安全检查
            if (CurrentUser == null)
            {
                //用户未登录
                string status = "";
                if (Request.QueryString["Status"] != null)
                    status = "?Status=" + Request.QueryString["Status"];
                // With ShopFolder "shop/" and Status=1, the return URL becomes
                // "/shop/MyComplaint.aspx?Status=1".
                string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyComplaint.aspx" + status;
                Response.Redirect("/" + ShopFolder + url);
            }
            else if (CurrentUser.Name == "anonymous")
            {
                //匿名用户
                string gotoURL = "index." + config.html;
                // Unlike the branches around it, this one ends Page_Load after writing the notice
                // and the redirect script, without loading any complaint data.
                Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                Response.Write(Utils.Redirect("/" + ShopFolder + gotoURL));
            }
            else
            {
                if (!IsPostBack)
                {
                    if (Request.QueryString["CID"] != null)
                    {
                        // A CID that is not a whole number makes int.Parse throw before any
                        // ownership check runs.
                        detail = complaintDB.GetComplaintDetails(int.Parse(Request.QueryString["CID"]));  
                        if (detail.MemberID != CurrentUser.MemberID)
                        {
                            Response.Redirect("/" + ShopFolder + "MyComplaint.aspx");
                            return;
                        }
                        // Only a complaint with a non-blank reply that is still flagged 0 is
                        // marked read, so repeated views skip the update.
                        if (detail.Reply.Trim() != "" && detail.IsReadReply == 0)
                        {
                            complaintDB.UpdateRead(int.Parse(Request.QueryString["CID"]));                            
                        }
                    }
                    else
                        BindList();
                }
            }

            #endregion
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
            dgList2.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList2_DeleteCommand);
        }
        #endregion

        private void BindList()
        {
            // The same member query runs twice, with 0 and then 1 as the second argument, to split
            // the complaints between the two grids.
            dgList.DataSource = complaintDB.GetComplaintsByMember(CurrentUser.MemberID,0);
            dgList.DataBind();
            dgList2.DataSource = complaintDB.GetComplaintsByMember(CurrentUser.MemberID, 1);
            dgList2.DataBind();
            // Categories are bound only here, on a first request without CID. On postbacks the
            // dropdown keeps its items from view state, so they are not added twice.
            BindCategory();
        }

        private void BindCategory()
        {
            ComplaintCatDB complaintCategoryDB = new ComplaintCatDB();

            SqlDataReader sdr = complaintCategoryDB.GetComplaintCats();
            // The placeholder has value "0", so submitting without choosing a category still
            // parses cleanly to 0.
            ddlCategory.Items.Add(new ListItem("选择类别", "0"));

            while (sdr.Read())
            {

                ddlCategory.Items.Add(new ListItem(sdr["CatName"].ToString(), sdr["ComplaintCatID"].ToString()));
            }
            sdr.Close();
        }

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // Both date arguments receive the current time, the client IP comes from REMOTE_ADDR,
            // and the trailing numeric flags all start at 0.
            int intResult = complaintDB.AddComplaint(
                                        CurrentUser.MemberID,
                                        int.Parse(ddlCategory.SelectedValue),                                        
                                        txtOrderNo.Text.Trim(),
                                        txtTitle.Text,
                                        txtBody.Text,
                                        System.DateTime.Now,
                                        Request.ServerVariables["REMOTE_ADDR"],
                                        "",
                                        System.DateTime.Now,
                                        "",
                                        CurrentUser.Name,
                                        0,
                                        0,
                                        0,
                                        0);

            if (intResult > 0)
            {
                // The success notice appears only for a positive result, but the redirect script
                // below is written either way, so the page reloads whatever the outcome.
                Response.Write(Utils.ShowMsg("提交成功"));               
            }
            Response.Write(Utils.Redirect("/" + ShopFolder + "MyComplaint.aspx"));
        }

        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys is indexed by the clicked row's ItemIndex, which yields that row's
            // complaint ID. The redirect afterwards rebinds the grids without the deleted row.
            int CId = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
            complaintDB.DeleteComplaint(CId,false);
            Response.Redirect("/" + ShopFolder + "MyComplaint.aspx");
        }

        protected void dgList2_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Same steps as dgList_DeleteCommand, but keyed from dgList2's rows.
            int CId = int.Parse(dgList2.DataKeys[e.Item.ItemIndex].ToString());
            complaintDB.DeleteComplaint(CId, false);
            Response.Redirect("/" + ShopFolder + "MyComplaint.aspx");
        }
    }
}
