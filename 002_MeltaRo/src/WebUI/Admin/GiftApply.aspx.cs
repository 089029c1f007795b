/*
 * Lists gift orders for admins whose power string contains "GiftApply", and lets them page through
 * or delete orders. Page_Load checks the power and binds the grid only on first load. Paging and
 * deletion rebind through BindList, so the grid shows the data as it stands after each action.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// GiftApply 的摘要说明。
	/// </summary>
	public class GiftApply :AdminBase
	{
		/// <summary>
		/// Shared by binding and deletion for the whole request.
		/// </summary>
		GiftOrderDB giftOrderDB =new GiftOrderDB();
		protected System.Web.UI.WebControls.Label lblTitleInfo;
	 
		protected System.Web.UI.WebControls.DataGrid dgList;	
		private void Page_Load(object sender, System.EventArgs e)
		{  
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a plain substring test, so any power string that contains "GiftApply"
			// anywhere passes. On failure the message and redirect script are written, and
			// Response.End stops the page before anything is bound.
			if(admin.Power.IndexOf("GiftApply")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));	
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			if(!IsPostBack)
				BindList();
		} 
		
		private void BindList()
		{
			dgList.DataSource=giftOrderDB.GetDSGiftOrders();
			dgList.DataBind();
		}
		
		/// <summary>
		/// Turns a comma-separated list of gift IDs into their names, each followed by
		/// "&lt;br&gt;". For "3,7" it looks up gift 3, then gift 7, and returns
		/// "name3&lt;br&gt;name7&lt;br&gt;". An empty or non-numeric entry makes int.Parse throw.
		/// </summary>
		public string GetContent(string giftOrderID,string gifts)
		{
			string result="";
			string str=gifts;

            foreach (string id in str.Split(','))
            {
                GiftDB gift = new GiftDB();
                GiftDetails giftInfo = gift.GetGiftDetails(int.Parse(id));
                result = result + giftInfo.GiftName + "<br>";
            }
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
			dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The order's items are deleted before the order itself, and both calls use the row's
			// DataKeys value as the ID.
			giftOrderDB.DeleteGiftOrderItem(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			giftOrderDB.DeleteGiftOrder(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			BindList();
		}
		
		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new page index must be set before rebinding, or the grid would draw the old page
			// again.
			dgList.CurrentPageIndex=e.NewPageIndex;
			BindList();
		}		
	}
}
