/*
 * Shows the navigation bar entries from NavBarDB.GetNavBar(0) in a paged DataGrid, where an
 * administrator can delete an entry, save new sort values or go to the add page. Each change is
 * written to NavBarDB and then Bind runs again, so the grid always shows what is stored. Each
 * row's id comes from the grid's DataKeys.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// NavBarManager 的摘要说明。
	/// </summary>
	public class NavBarManager : AdminBase
	{
		protected MeltaRo.Manage.Modules.commond Commond1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnAddNavBar;
		protected System.Web.UI.WebControls.DataGrid dgNavBar;
		protected System.Web.UI.WebControls.Button btnSaveSort;

		#region "方法"
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				Bind();
			}
		}

		private void Bind()
		{
			dgNavBar.DataSource = NavBarDB.GetNavBar(0);
			dgNavBar.DataBind();
		}

		protected void dgNavBar_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgNavBar.CurrentPageIndex = e.NewPageIndex;
			Bind();
		}

		protected void dgNavBar_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the row's position on the current page, which is the same as
			// ItemIndex.
			int navBarID = int.Parse(dgNavBar.DataKeys[e.Item.ItemIndex].ToString());
			NavBarDB.DeleteNavBar(navBarID);
			Bind();
		}

		protected void btnSaveSort_Click(object sender, System.EventArgs e)
		{

			// Row i is matched with the posted field "sort" + (i + 1), so the first row reads
			// sort1. A row with a missing or non-numeric value, or one whose update fails, is
			// skipped without any message.
			for (int i = 0; i < dgNavBar.Items.Count; i++)
			{
				try
					{
						int id = int.Parse(dgNavBar.DataKeys[i].ToString());
						int Sort = int.Parse(Request.Form["sort"+(i+1).ToString()]);
						NavBarDB.UpdateSort(id,Sort);
					}
					catch
					{
					}
			}
			// After the loop the success message is always shown, even if some rows were skipped.
			SetMetaRefresh("操作成功!","NavBarManager.aspx");

		}

		protected void btnAddNavBar_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("NavBarAdd.aspx");
		}

		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgNavBar.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgNavBar_PageIndexChanged);
			this.dgNavBar.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgNavBar_DeleteCommand);

		}
		#endregion

	}
}
