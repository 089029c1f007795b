/*
 * Lets an admin view and edit the download module's configuration: the site name and the
 * comma-separated lists of licence types, languages, software types, supported systems and default
 * systems. The first request loads the stored values into the text boxes. Save writes all six
 * back, and SoftwareAdd splits these lists on commas to build its choices.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
/// <summary>
/// 文件创建时间：2005-11-17 21:20
/// 功能说明：软件下载系统基本参数设置
/// </summary>
namespace MeltaRo.WebUI.Admin
{
	public class SoftwareConfig : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnSave;//保存按钮
		protected System.Web.UI.WebControls.TextBox txtSiteName;//网站名称
		protected System.Web.UI.WebControls.TextBox txtLicenceType;//授权方式列表
		protected System.Web.UI.WebControls.TextBox txtSoftwareLanguage;//软件语言列表
		protected System.Web.UI.WebControls.TextBox txtSoftwareType;//软件类型列表
		protected System.Web.UI.WebControls.TextBox txtSystem;//当前支持系统列表
		protected System.Web.UI.WebControls.TextBox txtDefaultSystem;//默认支持系统列表
		protected System.Web.UI.WebControls.Button btnCancel;//返回按钮
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			//初次加载时，执行操作
			if(!IsPostBack)
			{
				//软件下载系统参数操作类
				SoftDownConfigDB softConfigDB = new SoftDownConfigDB();
				//模块配置信息实体对象
				SoftDownConfigDetails softConfig = softConfigDB.GetSoftDownConfig();
				//显示加载的模块配置信息
				//显示站点名称
				this.txtSiteName.Text = softConfig.SiteName;
				//显示授权方式列表
				this.txtLicenceType.Text = softConfig.LicenceType;
				//显示软件语言列表
				this.txtSoftwareLanguage.Text = softConfig.SoftwareLanguage;
				//显示软件类型列表
				this.txtSoftwareType.Text = softConfig.SoftwareType;
				//显示当前支持系统列表
				this.txtSystem.Text = softConfig.System;
				//显示默认支持系统列表
				this.txtDefaultSystem.Text = softConfig.DefaultSystem;
			}
		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		// 保存基本配置信息
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//软件下载配置操作类
			SoftDownConfigDB softConfigDB = new SoftDownConfigDB();
			//执行配置中各列表框内容的修改
			softConfigDB.UpdateSoftDownConfig(
				txtSiteName.Text,//站点名称
				txtLicenceType.Text,//授权方式列表
				txtSoftwareLanguage.Text,//软件语言列表
				txtSoftwareType.Text,//软件类型列表
				txtSystem.Text,//支持操作系统列表
				txtDefaultSystem.Text);//默认支持操作系统列表
			// Text is saved exactly as typed, including spaces around commas. SoftwareAdd trims
			// only the system entries when matching, so a configured ' Freeware' would not match a
			// stored 'Freeware'.
			Response.Write(WebUtils.ShowMsg("修改成功"));
		}
	}
}
