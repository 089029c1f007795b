/*
 * Lists the bids for one product, whose id comes from the PID query value, and lets an
 * administrator delete single bids. Page_Load first passes the request URL to WebUtils.Paimai. It
 * then requires the current member's admin Power string to contain PMProduct. Either failure
 * writes a message and ends the response, so Bind runs only for requests that pass both checks.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NewPMPDetails 的摘要说明。
	/// </summary>
	public class NewPMPDetails : MeltaRo.WebUI.Admin.AdminBase
	{
		#region 声明控件
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		#endregion
		private NewProductDB newProductDB=new NewProductDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//判断是否访问了未授权的地址
			if(WebUtils.Paimai(Request.Url.ToString())==false)
			{
				string strERR="right.aspx";

				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(strERR));
				// Response.End stops the request here, so nothing later in Page_Load runs.
				Response.End();
			}
			else
			{
				//判断是否有此权限
				AdminDB adminDB=new AdminDB();
				// IndexOf is a plain substring search, so a Power string containing PMProduct
				// anywhere passes.
				if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("PMProduct")<0)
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
		}
		#region 绑定
		private void Bind()
		{
			NewBidDB newBidDB=new NewBidDB();		
			System.Data.DataTable dataDs=new System.Data.DataTable();
			// PID must be present and numeric, otherwise this throws before the grid is bound.
			dataDs=newBidDB.GetNewBid(int.Parse(Request.QueryString["PID"].ToString()));
			dgList.DataSource=dataDs;
			dgList.DataBind();
		}
		#endregion

		public string GetNewProductName(int newProductID)
		{
			string name=string.Empty;

			// Returns whatever GetNewProductValues yields for the ProductName field of the given
			// id.
			name=newProductDB.GetNewProductValues(newProductID,"ProductName");
			return name;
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
			NewBidDB newBidDB=new NewBidDB();
			newBidDB.DeleteNewBid(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			// Bind re-reads PID from the URL after the delete, so the query string must still
			// carry it on the postback.
			Bind();
		}
	}
}
