/*
 * Admin list of help categories (article category type 4) for admins whose Power contains
 * HelpCategory. It binds them to a grid, decides which sort arrows to hide, and deletes a category
 * together with every article filed under it.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin {
public class HelpCategory : System.Web.UI.Page {

    protected System.Web.UI.WebControls.DataGrid dgCategoryList;

    ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
	ArticleDB articleDB = new ArticleDB();

    private void Page_Load(object sender, System.EventArgs e)
    {
        // 在此处放置用户代码以初始化页面
        AdminDB adminDB = new AdminDB();
        AdminDetails admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
        if (admin.Power.IndexOf("HelpCategory") < 0)
        {
            Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
            Response.Write(WebUtils.Redirect("Main.aspx"));
            Response.End();
        }
        if (!Page.IsPostBack)
        {
            this.Bind();
        }
    }

	private void Bind(){
		// DataBind reads every row, so the reader can be closed afterwards, and the hover colours
		// are then added to each rendered row.
		SqlDataReader reader = articleCategoryDB.GetArticleCategorysByType(4, false);
		this.dgCategoryList.DataSource = reader;
		this.dgCategoryList.DataBind();
		reader.Close();

		for(int i=0;i<dgCategoryList.Items.Count;i++){
			dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
			dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
		}
	}

	/// <summary>
	/// Called from the grid markup for each row, and each call queries the database. Type U hides
	/// the row whose sort equals GetSort(4, "asc"), type D the row equal to GetSort(4, "desc"), and
	/// any other type stays visible.
	/// </summary>
	public string GetVisibility(string sort,string type){
		string visibility = "visible";
		if(type=="U"){
			if(int.Parse(sort)==articleCategoryDB.GetSort(4,"asc")){
				visibility = "hidden";
			}
		}
		if(type=="D"){
			if(int.Parse(sort)==articleCategoryDB.GetSort(4,"desc")){
				visibility = "hidden";
			}
		}
		return visibility;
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
            this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);

        }

		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e){
			// Articles are removed one by one before the category row itself, so none is left
			// filed under a deleted category.
			SqlDataReader reader = articleDB.GetArticlesByCategoryID(int.Parse(this.dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			while(reader.Read()){
				articleDB.DeleteArticle(int.Parse(reader["ArticleID"].ToString()));
			}
			reader.Close();
			articleCategoryDB.DeleteArticleCategory(int.Parse(this.dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			this.Bind();
		}

}
}
