/*
 * Lists bulletins, filtered by the keyword box, for admins holding the "Bulletin" permission, and
 * lets each row be deleted. Bind is the single refresh path: first load, search and delete all go
 * through it.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Utility;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Bulletin 的摘要说明。
	/// </summary>
	public class Bulletin : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
	    private ArticleDB articleDB = new ArticleDB();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB aBoss = new AdminDB();
			if (aBoss.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Bulletin")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				Bind();
			}
		}
        private void Bind()
        {
            // The reader is bound and then closed at once. DataBind has already copied its rows
            // into grid items, so closing it does not empty the grid.
            SqlDataReader dr = articleDB.GetArticles(txtKeyword.Text.Trim(), 1, 1,"desc", 0);	//下标为1是类别ID为1,则为公告
            dgList.DataSource = dr;	
            dgList.DataBind();
            dr.Close();
			// Hover highlighting is added to each row after binding, because Items exist only once
			// DataBind has run.
			for (int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
            // DataKeys is indexed by the clicked row's ItemIndex to get its article ID. The grid
            // is then rebound so the deleted row disappears.
            articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
