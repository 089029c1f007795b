/*
 * Backs the admin navigation frame. On load it reads the system config and the current admin, and
 * the markup calls its helpers to pick link targets and to show only the menus the admin's Power
 * allows.
 */
using System;
using System.Data.OleDb;

namespace MeltaRo.WebUI.Admin {
public class Left : System.Web.UI.Page {

	public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
	public MeltaRo.Utility.AdminDetails admin = new MeltaRo.Utility.AdminDetails();

    private void Page_Load(object sender, System.EventArgs e)
    {
        // 在此处放置用户代码以初始化页面
        MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
        config = configDB.GetSystemConfig();

        MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
        admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
    }

	public string GetUrl(string url){
		if(url==""){
			return "VisitStat.aspx";
		}else{
			return url;
		}
	}

	public bool IsPowerIncluded(string power){
		// This is a plain substring test, so with Power "HelpCategory" a check for "Help" also
		// succeeds. admin is filled only in Page_Load, so calls must come after load.
		if(admin.Power.IndexOf(power)<0){
			return false;
		}else{
			return true;
		}
	}

        protected override void OnInit(EventArgs e)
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
            this.Load += new System.EventHandler(this.Page_Load);

        }
}
}
