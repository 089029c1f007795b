/*
 * Lists company information entries in a DataGrid that supports deletion. Bind loads a DataTable,
 * binds it, and then adds mouse-over highlight handlers to every rendered row. Deleting a row
 * removes the entry by the row's data key and then calls Bind again, so the list and its highlight
 * handlers are rebuilt.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.WebUI;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		CompanyInfo 的摘要说明。
	/// </summary>
	public class CompanyInfo : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgList;
		private CompanyInfoCatDB catDB = new CompanyInfoCatDB();
		private CompanyInfoDB infoDB = new CompanyInfoDB();
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
				Bind();
		}

		private void Bind()
		{
			DataTable table = infoDB.GetCompanyInfosTable();
			dgList.DataSource = table;
			dgList.DataBind();
			// Rows exist only after DataBind, and the attributes are lost on each rebind, so they
			// are added here every time the grid is bound.
			for(int i = 0;i < dgList.Items.Count;i++)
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
			// The key of the clicked row is parsed to an int and passed to DeleteCompanyInfo
			// before the grid is rebound.
			infoDB.DeleteCompanyInfo(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
