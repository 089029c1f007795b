/*
 * Admin list of links, filtered by the type query value, for admins whose Power contains Link. It
 * binds the links to a grid, hides the sort arrows at the ends of the list, renders logos, and
 * deletes links. Bind and GetVisibility both pass the same type value to LinkDB, so it must stay
 * on the URL.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin {
public class Link : System.Web.UI.Page {

    protected System.Web.UI.WebControls.DataGrid dgList;

	LinkDB linkDB = new LinkDB();

    private void Page_Load(object sender, System.EventArgs e)
    {
        // 在此处放置用户代码以初始化页面
        AdminDB adminDB = new AdminDB();
        AdminDetails admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
        if (admin.Power.IndexOf("Link") < 0)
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
		SqlDataReader reader = linkDB.GetLinks(Request.QueryString["type"]);
		this.dgList.DataSource = reader;
		this.dgList.DataBind();
		reader.Close();

		for(int i=0;i<dgList.Items.Count;i++){
			dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
			dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
		}
	}

	/// <summary>
	/// Type U hides the row whose sort equals GetSort for "asc" within the current type, and type D
	/// the row equal to GetSort for "desc". Each call queries the database.
	/// </summary>
	public string GetVisibility(string sort,string type){
		string visibility = "visible";
		if(type=="U"){
			if(int.Parse(sort)==linkDB.GetSort(Request.QueryString["type"],"asc")){
				visibility = "hidden";
			}
		}
		if(type=="D"){
			if(int.Parse(sort)==linkDB.GetSort(Request.QueryString["type"],"desc")){
				visibility = "hidden";
			}
		}
		return visibility;
	}

	public string GetLogo(string url, string logo){
		string returnStr = "";
		// An empty logo yields an empty string, so rows without a logo show nothing. Both url and
		// logo are HTML-encoded before going into attributes.
		if(logo!=""){
			returnStr = "<a href=\""+System.Web.HttpUtility.HtmlEncode(url)+"\" target=_blank><img src=\""+System.Web.HttpUtility.HtmlEncode(logo)+"\" border='0'></a>";
		}
		return returnStr;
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
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);

        }

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e){
			linkDB.DeleteLink(int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString()));
			this.Bind();
		}

}
}
