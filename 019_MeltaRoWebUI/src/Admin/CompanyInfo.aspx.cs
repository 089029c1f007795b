/*
 * Lists every company information record in a grid and lets administrators delete rows. The grid
 * is filled from a table returned by the data layer on the first request and again after each
 * delete. The grid's DataKeys, indexed by the clicked row's position, give the id of the record to
 * remove.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CompanyInfo 的摘要说明。
	/// </summary>
	public class CompanyInfo : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgList;
	
		private CompanyInfoCatDB catDB=new CompanyInfoCatDB();
		private CompanyInfoDB infoDB=new CompanyInfoDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				Bind();
			}
				
		}

		private void Bind()
		{
			//绑定
			System.Data.DataTable dataTable=infoDB.GetCompanyInfosTable();
			dgList.DataSource = dataTable;
			dgList.DataBind();

			// Hover handlers are added after DataBind because the grid's Items collection is only
			// filled once binding has run.
			for(int i=0; i<dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion


		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The grid is rebound right after the delete so that the removed row disappears from
			// the list.
			infoDB.DeleteCompanyInfo(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
