/*
 * Admin page for choosing a third-party visit statistics tool and storing its name, tracking code
 * and login address in system config record 1. On the first request it copies the stored values
 * into the form and checks whichever of the first three radio buttons has text equal to the stored
 * tool name. Each radio button's change handler then fills the name label and login box with a
 * preset. Save writes the label, code box and trimmed login box back through
 * ConfigDB.UpdateConfig. Cancel empties both the form and the stored record.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    /// <summary>
    /// 访问流量统计设置类
    /// </summary>
    public class VisitStatManage : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.RadioButton rb1;
        protected System.Web.UI.WebControls.RadioButton rb2;
        protected System.Web.UI.WebControls.TextBox txtCode;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Label lbName;
        protected System.Web.UI.WebControls.TextBox txtLoginLine;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.RadioButton rb4;
        protected System.Web.UI.WebControls.RadioButton rb3;

        // 载入事件
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 初始化
            if (!IsPostBack)
            {
                // Runs only on the first request, so on a postback the values the user has typed
                // are kept and a save does not reload and overwrite them.
                ConfigDB configDB = new ConfigDB();
                ConfigDetails configInfo = configDB.GetSystemConfig();

                this.txtCode.Text = configInfo.StatsCode;
                this.txtLoginLine.Text = configInfo.StatsLoginUrl;
                // Matching uses exact text, so a stored name equal to none of these three texts
                // leaves all of them unchecked, while lbName still shows that name.
                this.rb1.Checked = this.rb1.Text == configInfo.StatsToolName ? true : false;
                this.rb2.Checked = this.rb2.Text == configInfo.StatsToolName ? true : false;
                this.rb3.Checked = this.rb3.Text == configInfo.StatsToolName ? true : false;
                this.lbName.Text = configInfo.StatsToolName;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.rb1.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            this.rb2.CheckedChanged += new System.EventHandler(this.rb2_CheckedChanged);
            this.rb3.CheckedChanged += new System.EventHandler(this.rb3_CheckedChanged);
            this.rb4.CheckedChanged += new System.EventHandler(this.rb4_CheckedChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        // 我要啦统计工具选择
        private void rb1_CheckedChanged(object sender, System.EventArgs e)
        {
            // The label is what Save stores as the tool name; the code box is left for the user to
            // fill in.
            this.lbName.Text = "我要啦-流量统计";
            this.txtLoginLine.Text = "http://www.51.la/login.asp";
        }

        // 武林榜统计工具选择
        private void rb2_CheckedChanged(object sender, System.EventArgs e)
        {
            this.lbName.Text = "武林榜-流量统计";
            this.txtLoginLine.Text = "http://www.50bang.com";
        }
        //一统统计
        private void rb3_CheckedChanged(object sender, System.EventArgs e)
        {
            this.lbName.Text = "一统统计";
            this.txtLoginLine.Text = "http://beta.1tong.com.cn/?m=index";
        }

        // 保存按钮
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            // Uses record key 1. The label text is saved, not a radio button state, so the tool
            // saved is whatever Page_Load or the last change handler put in lbName.
            configDB.UpdateConfig(1, this.lbName.Text, this.txtCode.Text, this.txtLoginLine.Text.Trim());
            Response.Write(WebUtils.ShowMsg("保存成功"));
        }

        // 取消按钮
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Clears the form first so the page shown with the message matches the emptied record.
            this.txtCode.Text = "";
            this.txtLoginLine.Text = "";
            this.rb1.Checked = false;
            this.rb2.Checked = false;
            this.rb3.Checked = false;
            this.lbName.Text = "";

            ConfigDB configDB = new ConfigDB();
            // Overwrites the same record 1 with empty strings rather than removing it.
            configDB.UpdateConfig(1, "", "", "");
            Response.Write(WebUtils.ShowMsg("清除成功"));
        }

        // 其它选项
        private void rb4_CheckedChanged(object sender, System.EventArgs e)
        {
            // The login address is left empty for the user to type in.
            this.lbName.Text = "其它";
            this.txtLoginLine.Text = "";
        }

    }
}
