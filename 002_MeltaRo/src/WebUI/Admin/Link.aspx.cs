/*
 * Lists links of the type given in the query string for admins whose power contains "Link", and
 * lets them delete a link. The same type value drives the list query and the first/last sort
 * lookups that hide the move arrows.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// Link 的摘要说明。
	/// </summary>
	public class Link :AdminBase
	{
		LinkDB linkDB= new LinkDB();
		protected System.Web.UI.WebControls.DataGrid dgList;	
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a substring test, so any power string containing "Link" anywhere passes.
			if(admin.Power.IndexOf("Link")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
				
				
			}
			
			if(!IsPostBack)
			{
				Bind();
			}
		} 
		
		private void Bind()
		{
			// When type is absent from the query string, null is passed on.
			SqlDataReader reader=linkDB.GetLinks(Request.QueryString["type"]);
		
			dgList.DataSource=reader;
			dgList.DataBind(); 
			reader.Close();

			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}
		/// <summary>
		/// Hides the up arrow on the row holding the smallest sort for this type and the down arrow
		/// on the row with the largest. For example, with sorts 2, 5 and 9, row 2 hides up and row
		/// 9 hides down.
		/// </summary>
		public string GetVisibility(string sort,string type)
		{
			string result="visible";
			if(type=="U" && int.Parse(sort)==linkDB.GetSort(Request.QueryString["type"],"asc"))
				result="hidden"; 		
			if(type=="D" && int.Parse(sort)==linkDB.GetSort(Request.QueryString["type"],"desc"))
				result="hidden"; 		
			return result;
		}
		
		/// <summary>
		/// Returns an empty string when logo is empty. Otherwise it returns a link to url wrapping
		/// the logo image, with both values HTML-encoded before they go into attributes.
		/// </summary>
		public string GetLogo(string url,string logo)
		{
			string result="";
			if(logo!="")
				result="<a href=\""+HttpUtility.HtmlEncode(url)+"\" target=_blank><img src=\""+HttpUtility.HtmlEncode(logo)+"\" border='0'></a>"; 
			return result;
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
			// The row's DataKeys value is the link ID, and the grid is rebound after the delete.
			linkDB.DeleteLink(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			
			Bind();
		}
	}
}
