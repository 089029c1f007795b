/*
 * Creates a poll, or edits one when a PollID is in the query string. Edit mode loads the poll into
 * the form and asks for confirmation before saving, because saving always writes a fresh all-zero
 * vote list. Poll items are entered one per line and stored joined by '\r'. The vote string holds
 * one "0" per item, separated by commas.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public partial class PollAdd : AdminBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The Poll permission is checked on every request, including postbacks, before any
            // form work happens.
            CheckPower(CurrentAdmin.Powers.Poll);
            if (!IsPostBack)
            {
                if (Request.QueryString["PollID"] != null)
                {
                    BindDetail();
                    // The confirm prompt exists because UpdatePoll receives the newly built
                    // all-zero vote string, so saving an edited poll resets its counts.
                    btnSave.Attributes.Add("onclick", "javascript:return confirm('本次操作将初始化投票数据,确认修改吗？');");
                }
            }
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void BindDetail()
        {
            // pollDB is a field initializer, so it already exists here even though it is declared
            // further down.
            MeltaRo.Utility.PollDetails poll = pollDB.GetPollDetails(int.Parse(Request.QueryString["PollID"]));

            this.lbTitle.Text = "投票编辑";

            txtTitle.Text = poll.Title;
            // Items are stored with bare '\r' separators; they are expanded back to "\r\n" so each
            // item shows on its own line in the textbox.
            txtItem.Text = poll.Items.Replace("\r", "\r\n");
            // The dropdown values "True" and "False" are the exact strings bool.Parse reads back
            // on save.
            ddlMultiple.SelectedValue = poll.Multiple == true ? "True" : "False";
            ddlinIndex.SelectedValue = poll.inIndex == true ? "True" : "False";


        }


        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        PollDB pollDB = new PollDB();

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (txtTitle.Text == "")
            {
                Common.Utils.ShowMsg2(this, "内容必须填写");
            }
            else if (txtItem.Text == "")
            {
                Common.Utils.ShowMsg2(this, "投票项必须填写");
            }
            else
            {
                string itemsTxt = txtItem.Text.Trim();
                // Splitting on '\r' counts one piece per line. For "A\r\nB\r\nC" there are 3
                // pieces, which gives the vote string "0,0,0".
                string[] szItems = itemsTxt.Split('\r');

                string votes = "";
                for (int i = 0; i < szItems.Length; i++)
                {
                    votes += "0,";
                }
                // Split always returns at least one element, so the trailing comma is always
                // removed.
                if (szItems.Length > 0)
                {
                    votes = votes.Remove(votes.Length - 1, 1);
                }

                if (Request.QueryString["PollID"] == null)
                {
                    // "\r\n" is collapsed to "\r" so the stored items match the separator used to
                    // count votes.
                    pollDB.AddPoll(txtTitle.Text.Trim(), txtItem.Text.Trim().Replace("\r\n", "\r"), votes, bool.Parse(ddlMultiple.SelectedItem.Value), bool.Parse(ddlinIndex.SelectedItem.Value));
                }
                else
                {
                    PollDetails details = pollDB.GetPollDetails(int.Parse(Request.QueryString["PollID"]));
                    pollDB.UpdatePoll(int.Parse(Request.QueryString["PollID"]), txtTitle.Text.Trim(), txtItem.Text.Trim().Replace("\r\n", "\r"), votes, bool.Parse(ddlMultiple.SelectedItem.Value), bool.Parse(ddlinIndex.SelectedItem.Value));
                }


                MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();


                Common.Utils.ShowMsg2(this, "操作成功!");

            }
        }

        /// <summary>
        /// Cancel reloads a blank form in create mode, and returns to Poll.aspx in edit mode.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (Request.QueryString["PollID"] == null)
            {
                Response.Redirect("PollAdd.aspx");
            }
            else
            {
                Response.Redirect("Poll.aspx");
            }
        }
    }
}
