/*
 * Welcome page of the installer. Its only action is the Next button, which is wired up in
 * InitializeComponent during OnInit and sends the browser to Step1.aspx.
 */
using System;
using System.Web.UI.WebControls;
namespace MeltaRo.Install
{
	/// <summary>
	///		Default 的摘要说明。
	/// </summary>
	public class Default : System.Web.UI.Page
	{
		protected Button Next;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Next.Click += new EventHandler(this.Next_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
        /// <summary>
        /// “下一步”按钮的点击事件，跳转到正式安装界面Step1
        /// </summary>
        private void Next_Click(object sender, System.EventArgs e)
        {
            // Relative redirect, so Step1.aspx is resolved in the same folder as this page.
            Response.Redirect("Step1.aspx");
        }
    }              
}
