/*
 * Lists catalogue records from CatalogueDB, with paging and delete, for admins with the
 * "Catalogue" power. Load, delete and paging all bind with status 0, so they always show the same
 * list. GetStatus turns a status code string into coloured HTML for the grid.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using XPBase = MeltaRo.Config ;
using XPDBUtility = MeltaRo.DBUtility ;
using XPMD5  = MeltaRo.DBUtility.DataConvert ; 
using XPTool  = MeltaRo.DBUtility.Tools ;
using XPUtility   = MeltaRo.Utility ;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Catalogue 的摘要说明。
	/// </summary>
	public class Catalogue :AdminBase
	{
		protected Label lbTitle;

		protected DataGrid dgList;
		XPUtility.CatalogueDB catalogue=new XPUtility.CatalogueDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			XPUtility.AdminDB adb=new XPUtility.AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Catalogue")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
				Bind(0);
						
		}

		private void Bind(int status)
		{			
			// The hover attributes are added after DataBind, once the items of the current page
			// exist.
			dgList.DataSource=catalogue.GetCatalogues(status);			
			dgList.DataBind();			
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Codes "1", "2" and "3" each return two coloured labels; for example, "2" gives a blue
		/// label followed by a red one. Any other value, null included, returns an empty string.
		/// </summary>
		public string GetStatus(string status)
		{
			string st="";
			switch(status)
			{
				case "1":
					st="<font color=red>未确认</font> <font color=red>未发货</font>";
					break;
				case "2":
					st="<font color=blue>已确认</font> <font color=red>未发货</font>";
					break;
				case "3":
					st="<font color=blue>已确认</font> <font color=blue>已发货</font>";
					break;
			}
			return st;
		}

		#region Web Form 设计器生成的代码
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
			this.dgList.PageIndexChanged+=new DataGridPageChangedEventHandler(dgList_PageIndexChanged);
			this.dgList.DeleteCommand +=new DataGridCommandEventHandler(dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// DataKeys holds the keys of the rows on the current page, so ItemIndex picks the
			// clicked row's id.
			int catalogueID=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			catalogue.DeleteCatalogue(catalogueID);
			Bind(0);			
		}

		private void dgList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			// The new page index is set before rebinding, because the grid shows the new page only
			// after its data source is bound again.
			dgList.CurrentPageIndex=e.NewPageIndex;
			Bind(0);			
		}

	}
}
