/*
 * Page that loads the system configuration into the public config field on the first GET only; on
 * postbacks config stays a fresh ConfigDetails.
 */
namespace MeltaRo.WebUI {
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.DBUtility;
	using MeltaRo.Utility;
	using MeltaRo.Common;
    using MeltaRo.WebUI.Modules;


	public class New : System.Web.UI.Page {
		protected MeltaRo.WebUI.Modules.Header Header1;
		public ConfigDetails config = new ConfigDetails();
		protected System.Web.UI.WebControls.Repeater rptCat;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e) {
			if(!IsPostBack){
				ConfigDB cdb = new ConfigDB();
				config = cdb.GetSystemConfig();

			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e) {
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			// Here InitializeComponent runs before base.OnInit, the reverse of the other pages;
			// its body is empty, so the order has no effect.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent() {    

		}
		#endregion

	}
}
