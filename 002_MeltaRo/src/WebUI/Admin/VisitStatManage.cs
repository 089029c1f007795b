/*
 * Edits the site's visit-statistics settings: the tool name, the tracking code and the login URL,
 * read from the inherited config and saved through ConfigDB.UpdateConfig with 1 as the first
 * argument. On first load the fields are filled from config, and each of rb1 to rb3 is checked
 * when its text equals the stored tool name. Each radio button's change handler fills in a preset
 * name and login URL. Save writes the label, code and URL; Cancel blanks both the form and the
 * stored values.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin 
{
	/// <summary>
	/// VisitStatManage 的摘要说明。
	/// </summary>
	public class VisitStatManage : MeltaRo.Utility.AdminBase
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

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{			
				txtCode.Text = config.StatsCode;
				txtLoginLine.Text = config.StatsLoginUrl;
				// rb4 is never checked on load, so a stored name that matches none of rb1 to rb3
				// leaves every button clear while lbName still shows it.
				rb1.Checked = rb1.Text == config.StatsToolName ? true : false;
				rb2.Checked = rb2.Text == config.StatsToolName ? true : false;
				rb3.Checked = rb3.Text == config.StatsToolName ? true: false;
				lbName.Text = config.StatsToolName;
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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
		#endregion

		private void rb1_CheckedChanged(object sender, System.EventArgs e)
		{
			lbName.Text = "我要啦-流量统计";
			txtLoginLine.Text = "http://www.51.la/login.asp";
		}

		private void rb2_CheckedChanged(object sender, System.EventArgs e)
		{
			lbName.Text = "武林榜-流量统计";
			txtLoginLine.Text = "http://www.50bang.com";
		}

		private void rb3_CheckedChanged(object sender, System.EventArgs e)
		{
			lbName.Text = "一统统计";
			txtLoginLine.Text ="http://beta.1tong.com.cn/?m=index";
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			ConfigDB configdb=new ConfigDB();
			// Saves lbName's text rather than the radio selection, so the name is whatever page
			// load or the last change handler put there.
			configdb.UpdateConfig(1, lbName.Text,txtCode.Text,txtLoginLine.Text.Trim());
			Response.Write(WebUtils.ShowMsg("保存成功"));
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			txtCode.Text = "";
			txtLoginLine.Text = "";
			rb1.Checked = false;
			rb2.Checked = false;
			rb3.Checked = false;
			lbName.Text = "";

			ConfigDB configdb=new ConfigDB();
			// Cancel writes empty strings to the stored settings as well as clearing the form.
			configdb.UpdateConfig(1, "","","");
			Response.Write(WebUtils.ShowMsg("清除成功"));
		}

		private void rb4_CheckedChanged(object sender, System.EventArgs e)
		{
			// "Other" leaves the login URL empty for the admin to type in.
			lbName.Text = "其它";
			txtLoginLine.Text = "";
		}
	}
}
