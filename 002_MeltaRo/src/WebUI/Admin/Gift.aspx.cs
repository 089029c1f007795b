/*
 * Lists the gifts in a paged DataGrid and deletes one from its row command, after checking that
 * the admin holds the "Gift" power. Every change rebinds the grid from GiftDB.
 */
using System;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class Gift : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgList;

		private GiftDB giftDB=new GiftDB();
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb=new AdminDB();
			AdminDetails ad=adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			if (ad.Power.IndexOf("Gift")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
				Bind();
		}

		private void Bind()
		{
			dgList.DataSource=giftDB.GetDSGifts();
			dgList.DataBind();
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
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Any failure in the delete or the rebind, such as a page index left past the end,
			// writes a redirect back to Gift.aspx so the list is loaded afresh.
			try
			{
				giftDB.DeleteGift(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
				Bind();
			}
			catch
			{
				Response.Write(WebUtils.Redirect("Gift.aspx"));
			}
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index is set before Bind because the grid selects the page's rows during
			// DataBind.
			dgList.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}
	}
}
