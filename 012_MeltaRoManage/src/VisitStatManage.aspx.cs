/*
 * Edits the site's visit-statistics settings: the tracking code, the chosen tool's login address
 * and the tool name. On first load the fields come from config, and the radio button whose text
 * equals the stored tool name is checked. Each radio handler sets the displayed name and login
 * address. btnSave_Click stores lbName, txtCode and the trimmed txtLoginLine through
 * ConfigDB.UpdateConfig with first argument 1, and btnCancel_Click clears the form and stores
 * empty values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// VisitStatManage 的摘要说明。
    /// </summary>
    public partial class VisitStatManage : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.RadioButton rb1;
        protected System.Web.UI.WebControls.RadioButton rb2;
        protected System.Web.UI.WebControls.RadioButton rb3;
        protected System.Web.UI.WebControls.RadioButton rb4;
        protected System.Web.UI.WebControls.Label lbName;
        protected System.Web.UI.WebControls.TextBox txtCode;
        protected System.Web.UI.WebControls.TextBox txtLoginLine;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                txtCode.Text = config.StatsCode;
                txtLoginLine.Text = config.StatsLoginUrl;

                // Only rb1 to rb3 are compared, so rb4 is never checked on load. A stored "other"
                // name still shows through lbName.
                rb1.Checked = rb1.Text == config.StatsToolName;
                rb2.Checked = rb2.Text == config.StatsToolName;
                rb3.Checked = rb3.Text == config.StatsToolName;
                // lbName holds the tool name that btnSave_Click stores, so it is filled from
                // config here.
                lbName.Text = config.StatsToolName;
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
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

        /// <summary>
        /// Sets the name and login address that btnSave_Click will store; the tracking code keeps
        /// whatever was typed.
        /// </summary>
        protected void rb1_CheckedChanged(object sender, System.EventArgs e)
        {
            lbName.Text = "我要啦-流量统计";
            txtLoginLine.Text = "http://www.51.la/login.asp";
        }

        protected void rb2_CheckedChanged(object sender, System.EventArgs e)
        {
            lbName.Text = "武林榜-流量统计";
            txtLoginLine.Text = "http://www.50bang.com";
        }

        protected void rb3_CheckedChanged(object sender, System.EventArgs e)
        {
            lbName.Text = "一统统计";
            txtLoginLine.Text = "http://beta.1tong.com.cn/?m=index";
        }

        /// <summary>
        /// Label text survives postbacks through view state, so the name set by a radio handler in
        /// an earlier request is what gets saved.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            ConfigDB m = new ConfigDB();
            // The tracking code is stored as typed; only the login address is trimmed.
            m.UpdateConfig(1, lbName.Text, txtCode.Text, txtLoginLine.Text.Trim());
            MeltaRo.Common.Utils.ShowMsg2(this, "保存成功");
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            txtCode.Text = "";
            txtLoginLine.Text = "";
            rb1.Checked = false;
            rb2.Checked = false;
            rb3.Checked = false;
            lbName.Text = "";

            ConfigDB m = new ConfigDB();
            // The reset is saved at once with the same first argument, so clearing takes effect
            // without pressing save.
            m.UpdateConfig(1, "", "", "");

            MeltaRo.Common.Utils.ShowMsg2(this, "清除成功");
        }

        protected void rb4_CheckedChanged(object sender, System.EventArgs e)
        {
            // The "other" choice clears the login address so the admin can type one in.
            lbName.Text = "其它";
            txtLoginLine.Text = "";
        }
    }
}
