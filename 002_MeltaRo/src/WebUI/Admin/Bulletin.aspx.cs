/*
 * Lists bulletins, read through ArticleDB, for admins with the "Bulletin" power. The list is
 * filtered by the keyword box, and a row is deleted by its data key. The grid is bound on the
 * first load, on search and after each delete. Each bind uses the current keyword, so the filter
 * stays in place.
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
	/// Bulletin 的摘要说明。
	/// </summary>
	public class Bulletin :AdminBase
	{
		protected TextBox txtKeyword;
		protected Button btnSearch;
		protected DataGrid dgList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			XPUtility.AdminDB adb=new XPUtility.AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Bulletin")<0)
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
			// The keyword is trimmed, and it is empty on the first load. The results are requested
			// in "desc" order.
			SqlDataReader dr=articleDB.GetArticles(txtKeyword.Text.Trim(),1,1,"desc");
			dgList.DataSource=dr;
			dgList.DataBind();
			// The reader is closed right after DataBind has read it. The hover attributes can only
			// be added once the items exist.
			dr.Close();
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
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
			this.btnSearch.Click+=new EventHandler(btnSearch_Click);
			this.dgList.DeleteCommand+=new DataGridCommandEventHandler(dgList_DeleteCommand);			
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Bind();			
		}

		private void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// The rebind reads txtKeyword again, so the filtered view survives the delete.
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
		private XPUtility.ArticleDB articleDB=new XPUtility.ArticleDB();
	}
}
