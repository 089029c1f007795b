/*
 * Shows navigation bar entries in a paged grid and lets an administrator delete them, open
 * NavBarAdd.aspx, or save a new display order. Every change goes to NavBarDB and is followed by a
 * reload of the full data set through Bind. This keeps the grid in step with the database rather
 * than with view state.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NavBarManager 的摘要说明。
	/// </summary>
	public class NavBarManager : AdminBase
	{
		private NavBarDB navBarDB=new NavBarDB();

		#region 声明控件变量
		protected System.Web.UI.WebControls.Button btnSaveSort;
		#endregion

		protected System.Web.UI.WebControls.DataGrid dgNavBar;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnAddNavBar;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
				Bind();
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
			this.btnAddNavBar.Click += new System.EventHandler(this.btnAddNavBar_Click);
			this.btnSaveSort.Click += new System.EventHandler(this.btnSaveSort_Click);
			this.dgNavBar.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgNavBar_PageIndexChanged);
			this.dgNavBar.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgNavBar_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region 绑定
		private void Bind()
		{
			dgNavBar.DataSource=navBarDB.GetNavBarDS();
			dgNavBar.DataBind();
		}
		#endregion

		#region PageIndex
		private void dgNavBar_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			// The new page index must be set before Bind, because DataBind uses it to pick the
			// slice of rows to show.
			dgNavBar.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}
		#endregion

		#region OnDeleteCommand
		private void dgNavBar_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the row's position on the current page, and the key is parsed
			// as the entry id.
			navBarDB.DeleteNavBar(int.Parse(dgNavBar.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
		#endregion

		#region 保存排序
		private void btnSaveSort_Click(object sender, System.EventArgs e)
		{
			// Row i reads the posted field named sort plus i+1, so the first row uses sort1 and
			// the third uses sort3. A row whose id or sort value fails to parse is skipped by the
			// empty catch, and the other rows still save.
			for(int i=0;i<dgNavBar.Items.Count;i++)
			{
				try
				{
					int iID=int.Parse(dgNavBar.DataKeys[i].ToString());
					int iSort=int.Parse(Request.Form["sort"+(i+1).ToString()] );
					navBarDB.UpdateSort(iID,iSort);
				}
				catch{}
			}

			//更新生成html
			ConfigDB configDB=new ConfigDB();
			ConfigDetails configDs=configDB.GetSystemConfig();
			// Default.aspx under webSite is regenerated through WebUtils.CreateHtml only when the
			// system config's html setting is non-empty.
			if(configDs.html!="")
			{
				string ServerPath=webSite;
				string fileName="";
				fileName=ServerPath+@"Default.aspx";
				WebUtils.CreateHtml(fileName,"Index","");
			}
			
			Response.Write(WebUtils.ShowMsg("操作成功"));
			Response.Write(WebUtils.Redirect("NavBarManager.aspx"));
		}
		#endregion

		private void btnAddNavBar_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("NavBarAdd.aspx");
		}
	}
}
