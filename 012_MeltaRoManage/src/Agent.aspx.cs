/*
 * Manages promotion agents. It lists and searches them, fills an edit form, saves new or changed
 * agents, deletes them and exports the list as a spreadsheet. Page_Load reads the aid id and
 * checks the Agent power on every request. On a first visit it branches on the ajax or Action
 * query value. The button handlers run on postback and use the same agentID field, where -1 means
 * a new agent. Searching is done by redirecting with type and keyword in the query string, which
 * BindAgents and the export read back.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
    /// <summary>
    /// The page's fields and handlers share state within one request only; agentID is set again by
    /// every Page_Load.
    /// </summary>
    public class Agent : AdminBase
    {
        protected DropDownList ddlAgentLevel;
        protected HtmlForm Form1;
        protected Label lblAction;
        protected DropDownList ddlSearch;
        protected TextBox txtKeyword;
        protected Button btnSearch;
        protected Button btnExcel;
        protected Button btnUpdate;
        protected DataGrid dgAgent;
        protected TextBox txtMemberName;
        protected TextBox txtAgentName;
        protected TextBox txtAgentPhone;
        protected TextBox txtAgentMobile;
        protected TextBox txtAgentAddress;
        protected TextBox txtAgentEmail;
        protected TextBox txtJumpUrl;
        protected TextBox txtAgentQQ;
        protected TextBox txtAgentMSN;
        protected TextBox txtPostalcode;
        protected TextBox txtIDCartNo;
        protected TextBox txtCompanyName;
        protected TextBox txtSiteName;
        protected TextBox txtSiteUrl;
        protected TextBox txtSiteType;
        protected TextBox txtSiteAbstruct;
        protected TextBox txtAccountName;
        protected TextBox txtBankAccount;
        protected TextBox txtBankName;
        protected TextBox txtAgentLink;
        protected RadioButtonList rblStatus;
        protected Button btnSave;
        protected Button btnCancel;
        public MeltaRo.Utility.AgentDetails agentDetails = new MeltaRo.Utility.AgentDetails();
        /// <summary>
        /// Set from the aid parameter on every load, including postbacks, so btnSave and btnExcel
        /// see the same id; -1 means no agent is selected.
        /// </summary>
        int agentID;
        /// <summary>
        /// type and keyWord hold the search choice read from the query string by BindAgents and
        /// btnExcel, or taken from the controls by btnSearch.
        /// </summary>
        int type;
        string keyWord;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The power check runs before any branch, so the ajax member-name check is also
            // restricted to admins with the Agent power.
            CheckPower(CurrentAdmin.Powers.Agent);
            agentID = Utils.ReqIntParams("aid", -1);
            if (!IsPostBack)
            {
                //检查会员名的有效性
                if (Request.QueryString["ajax"] != null)
                {
                    string doing = Request.QueryString["ajax"];
                    switch (doing)
                    {
                        case "CheckMemberName":
                            Response.Write(MemberDB.CheckMemberName(Utils.ReqStrParams("MemberName", "")));
                            break;
                    }
                    Response.End();
                }

                if (Request.QueryString["Action"] != null)
                {
                    string action = Request.QueryString["Action"].Trim();
                    switch (action)
                    {
                        case "Manage":
                            lblAction.Text = "推广员管理";
                            BindAgents();
                            break;
                        // Add and Modify both go through BindAgent; the form fields are filled
                        // only when GetAgentDetail returns a model.
                        case "Add":
                            lblAction.Text = "推广员添加";
                            BindAgent(agentID);
                            break;
                        case "Modify":
                            lblAction.Text = "修改";
                            BindAgent(agentID);
                            break;
                        case "Delete":
                            DeleteAgent(agentID);
                            break;
                        default:
                            lblAction.Text = "<font color=red>非法操作</font>";
                            break;
                    }
                }
            }
        }

        public void DeleteAgent(int aid)
        {
            // result and resultString are filled by DeleteAgent through ref.
            int result = 1;
            string resultString = "";
            AgentDB.DeleteAgent(aid, ref result, ref resultString);
            // Both branches do the same thing: show the returned message as a script alert, then
            // redirect to the list by script.
            if (result == 0)
            {
                Response.Write(Utils.ShowMsg(resultString));
                Response.Write(Utils.Redirect("Agent.aspx?Action=Manage"));
            }
            else
            {
                Response.Write(Utils.ShowMsg(resultString));
                Response.Write(Utils.Redirect("Agent.aspx?Action=Manage"));
            }
        }
        public void BindAgents()
        {
            int count = 0;
            // type is the index of the search option and is applied directly as
            // ddlSearch.SelectedIndex, so it must be within that list's range.
            type = Utils.ReqIntParams("type", 0);
            keyWord = Utils.ReqStrParams("keyword", "");

            ddlSearch.SelectedIndex = type;
            txtKeyword.Text = keyWord;

            // count is passed by value as 0 and is not read back; agent id 0 asks for the list
            // rather than one agent.
            DataTable agentTable = AgentDB.GetAgent(0, count, type, keyWord).Tables[0];
            dgAgent.DataSource = agentTable;

            dgAgent.DataBind();
        }

        public void BindAgent(int agentID)
        {
            int count = 0;
            // Reads the search controls as they stand, which on a first visit are their defaults.
            int searchSelected = ddlSearch.SelectedIndex;
            string keyWord = txtKeyword.Text.Trim();

            DataSet ds = new DataSet();
            ds = AgentDB.GetAgent(agentID, count, searchSelected, keyWord);
            DataTable dt = ds.Tables[0];
            // The second table of the same result supplies the level choices for the dropdown.
            DataTable levelTable = ds.Tables[1];
            // AppendDataBoundItems keeps the "0" placeholder added next, ahead of the bound
            // levels.
            ddlAgentLevel.AppendDataBoundItems = true;
            ListItem litem = new ListItem("选择推广员级别", "0");
            ddlAgentLevel.Items.Add(litem);
            ddlAgentLevel.DataSource = levelTable.DefaultView;
            ddlAgentLevel.DataTextField = "LevelName";
            ddlAgentLevel.DataValueField = "LevelID";
            ddlAgentLevel.DataBind();

            AgentDetail model = AgentDB.GetAgentDetail(dt);
            if (model != null)
            {
                txtMemberName.Enabled = false;
                txtMemberName.Text = model.MemberName;
                // The level list must already be bound at this point, or selecting the model's
                // LevelID fails.
                ddlAgentLevel.SelectedValue = model.LevelID.ToString();
                txtJumpUrl.Text = model.JumpUrl;
                txtAgentName.Text = model.AgentName;
                txtAgentName.Enabled = false;
                txtAgentPhone.Text = model.AgentPhone;
                txtAgentMobile.Text = model.AgentMobile;
                txtAgentAddress.Text = model.AgentAddress;
                txtAccountName.Text = model.AccountName;
                txtBankAccount.Text = model.BankAccount;
                txtBankName.Text = model.BankName;
                txtAgentName.Text = model.AgentName;
                txtAgentPhone.Text = model.AgentPhone;
                txtAgentMobile.Text = model.AgentMobile;
                txtAgentEmail.Text = model.AgentEmail;
                txtAgentAddress.Text = model.AgentAddress;
                txtAgentQQ.Text = model.AgentQQ;
                txtAgentMSN.Text = model.AgentMsn;
                txtIDCartNo.Text = model.IDCartNo;
                txtCompanyName.Text = model.CompanyName;
                txtPostalcode.Text = model.Postalcode;
                txtSiteName.Text = model.SiteName;
                txtSiteUrl.Text = model.SiteUrl;
                txtSiteType.Text = model.SiteType;
                txtSiteAbstruct.Text = model.SiteAbstruct;
                txtBankName.Text = model.BankName;
                txtAccountName.Text = model.AccountName;
                txtBankAccount.Text = model.BankAccount;
                string jumpurl = model.JumpUrl;
                // The link is the site host plus Jump.aspx with code set to the lowercased DES
                // encryption of the member name. A non-blank jump address is appended as url, e.g.
                // code=...&url=/promo.
                txtAgentLink.Text = Utils.GetHost() + "Jump.aspx?code=" + Utils.DESEncrypt(model.MemberName, "CHANGEME").ToLower()
                    + ((jumpurl.Trim() != "") ? "&url=" + jumpurl.Trim() : "");
                rblStatus.SelectedValue = model.Status.ToString();
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("Agent.aspx?Action=Manage");
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // The search choice goes into the query string so that BindAgents rebuilds the list on
            // the following GET request.
            type = ddlSearch.SelectedIndex;
            keyWord = txtKeyword.Text.Trim();
            Response.Redirect("Agent.aspx?Action=Manage&type=" + type + "&keyword=" + keyWord);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            // With an agent id, only that agent's rows are exported. Otherwise the export repeats
            // the list query that BindAgents uses.
            if (agentID != -1)
            {
                int count = 0;
                int searchSelected = ddlSearch.SelectedIndex;
                string keyWord = txtKeyword.Text.Trim();
                DataSet ds = AgentDB.GetAgent(agentID, count, searchSelected, keyWord);
                dt = ds.Tables[0];
            }
            else
            {
                int count = 0;
                type = Utils.ReqIntParams("type", 0);
                keyWord = Utils.ReqStrParams("keyword", "");

                ddlSearch.SelectedIndex = type;
                txtKeyword.Text = keyWord;

                dt = AgentDB.GetAgent(0, count, type, keyWord).Tables[0];
            }
            // hh is the 12-hour clock, so for example 14:05 on a given day gives a name ending in
            // 0205.
            string filename = "Agent" + "(" + DateTime.Now.ToString("yyyyMMddhhmm") + ")";
            CreateExcel(dt, filename);
            dt.Clear();
        }
        public void CreateExcel(DataTable dt, string FileName)
        {
            // Writes the table as GB2312-encoded tab-separated text sent as an .xls attachment,
            // which spreadsheet programs open as a sheet.
            HttpResponse response = ((Page)this.Page).Response;
            // 导出文件
            response.ContentEncoding = Encoding.GetEncoding("GB2312");
            response.ContentType = "application/ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8) + ".xls");
            this.EnableViewState = false;
            string colHeaders = "", ls_item = "";
            int i = 0;

            // An empty filter selects every row.
            DataRow[] myRow = dt.Select("");
            //创建标题
            colHeaders += "推广员名称\t会员账号\t地址\t电话\t开户银行\t银行账户\t银行账号\t";
            colHeaders += "\n";
            response.Write(colHeaders);

            foreach (DataRow row in myRow)
            {
                // Each line has seven fields, each followed by a tab, in the same order as the
                // header; the phone column is filled from AgentMobile.
                ls_item += ""
                    + row["AgentName"].ToString() + "\t"
                    + row["MemberName"].ToString() + "\t"
                    + row["AgentAddress"].ToString() + "\t"
                    + row["AgentMobile"].ToString() + "\t"
                    + row["BankName"].ToString() + "\t"
                    + row["AccountName"].ToString() + "\t"
                    + row["BankAccount"].ToString() + "\t";
                ls_item += "\n";
                response.Write(ls_item);
                ls_item = "";
            }
            // Ending the response here stops the rest of the page from being added to the
            // download.
            response.End();
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Every form field is trimmed into a new model; LevelID and Status must parse as
            // integers from the selected values.
            AgentDetail model = new AgentDetail();
            model.MemberName = txtMemberName.Text.Trim();
            model.LevelID = Convert.ToInt32(ddlAgentLevel.SelectedValue);
            model.AgentName = txtAgentName.Text.Trim();
            model.AgentPhone = txtAgentPhone.Text.Trim();
            model.AgentMobile = txtAgentMobile.Text.Trim();
            model.AgentEmail = txtAgentEmail.Text.Trim();
            model.AgentAddress = txtAgentAddress.Text.Trim();
            model.AgentQQ = txtAgentQQ.Text.Trim();
            model.AgentMsn = txtAgentMSN.Text.Trim();
            model.IDCartNo = txtIDCartNo.Text.Trim();
            model.CompanyName = txtCompanyName.Text.Trim();
            model.Postalcode = txtPostalcode.Text.Trim();
            model.SiteName = txtSiteName.Text.Trim();
            model.SiteUrl = txtSiteUrl.Text.Trim();
            model.SiteType = txtSiteType.Text.Trim();
            model.SiteAbstruct = txtSiteAbstruct.Text.Trim();
            model.BankName = txtBankName.Text.Trim();
            model.AccountName = txtAccountName.Text.Trim();
            model.BankAccount = txtBankAccount.Text.Trim();
            model.AddUser = CurrentAdmin.AdminID;
            model.AddUserName = CurrentAdmin.RealName;

            model.JumpUrl = txtJumpUrl.Text.Trim();
            model.Status = Convert.ToInt32(rblStatus.SelectedValue);
            int result = 0;
            string msg = string.Empty;

            if (agentID.Equals(-1))//新增
            {
                model.AddUser = CurrentAdmin.AdminID;
                model.AddUserName = CurrentAdmin.AdminName;
                AgentDB.AddAgent(model, ref result, ref msg);
            }
            else//编辑
            {
                model.AgentID = agentID;
                model.UpdateUser = CurrentAdmin.AdminID;
                model.UpdateUserName = CurrentAdmin.AdminName;
                AgentDB.UpdateAgent(model, ref result, ref msg);
            }

            // A result of 0 shows the message and returns to the list; any other result shows the
            // message and leaves the form as it is.
            if (result.Equals(0))
            {
                Response.Write(Utils.ShowMsg(msg));
                Response.Write(Utils.Redirect("Agent.aspx?Action=Manage"));
                Response.End();
            }
            else
            {
                Utils.ShowMsg2(this.Page, msg);
            }
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            int result = 0;
            string msg = string.Empty;
            // Takes no agent id or form values; only the result code and message come back through
            // ref.
            AgentDB.UpdateAgentLevelID(ref result, ref msg);

            if (result.Equals(0))
            {
                Response.Write(Utils.ShowMsg(msg));
                Response.Write(Utils.Redirect("Agent.aspx?Action=Manage"));
                Response.End();
            }
            else
            {
                Utils.ShowMsg2(this.Page, msg);
            }
        }
    }
}
