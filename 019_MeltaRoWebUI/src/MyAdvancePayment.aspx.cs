/*
 * Shows the signed-in member's advance-payment records in a paged DataGrid. Page_Load sends
 * visitors without a session user to the login page, ends the response for the anonymous account,
 * and on first load sets localized column headers and binds. Paging runs through the query string:
 * a page change redirects with ?page=N, and that new request binds with that index.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Data.SqlClient;

namespace MeltaRo.WebUI
{
	public class MyAdvancePayment : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(CurrentUser == null)
			{
				// Response.Redirect ends the response by default, so nothing after it runs for a
				// missing user.
				string s = "/" + ShopFolder + "Login.aspx?ReturnUrl=/" + ShopFolder + "MyAdvancePayment.aspx";
				Response.Redirect(s);
			}

			if(CurrentUser != null)
			{
				MemberDB memberDB = new MemberDB();
				// Loads the full member record into the public user field on every request,
				// postbacks included.
				user = memberDB.GetMemberDetails(CurrentUser.MemberID);

				if (CurrentUser.Name == "anonymous")
				{
					string s = "index." + config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + ShopFolder + s));
					Response.End();
				}
			}
			if(!this.IsPostBack)
			{
				BindAttributes();
				Bind();

			}
		}
		#endregion

		#region 绑定属性语言包
		private void BindAttributes()
		{
			// These indexes must match the column order declared for the grid, or the wrong
			// headers get the texts.
			this.dgList.Columns[0].HeaderText=GetResourceString("OrderEmail_SumPrice");
			this.dgList.Columns[1].HeaderText=GetResourceString("Remark");
			this.dgList.Columns[2].HeaderText=GetResourceString("Time");
			this.dgList.Columns[3].HeaderText=GetResourceString("Operator");

		}
		#endregion

		#region 绑定
		private void Bind()
		{
			AdvancePaymentDB advancePaymentDB = new AdvancePaymentDB();
			int pageIndex = 0;
			if(Request.QueryString["page"] != null)
			{
				// A non-numeric page value makes Int32.Parse throw.
				pageIndex = Int32.Parse(Request.QueryString["page"]);
			}
			// The index is set before DataSource and DataBind, so the grid shows the requested
			// page of the member's full table.
			this.dgList.CurrentPageIndex = pageIndex;
			this.dgList.DataSource = advancePaymentDB.GetPaymentsTable(CurrentUser.MemberID);
			this.dgList.DataBind();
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
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
		}
		#endregion

		#region 页索引改变时
		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Redirecting instead of rebinding keeps the page number in the URL, and Bind reads it
			// on the new first-load request.
			Response.Redirect("/" + WebUIBase.ShopFolder + "MyAdvancePayment.aspx?page=" + e.NewPageIndex);
		}
		#endregion

		public MemberDetails user = new MemberDetails();

	}
}
