/*
 * Lists the signed-in member's purchases. Page_Load sends visitors with no user to the login page
 * with a return URL, and sends the "anonymous" user to the home page after a sign-in message.
 * Otherwise it binds the member's NewBuyDB rows to dgList on the first load only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 我的选购
	/// </summary>
	public class MyBuy : WebUIBase
	{
		protected Modules.Header Header1;
		protected Modules.MemberMenu MemberMenu1;
		protected HtmlForm Form1;
		protected DataGrid dgList;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 判断用户是否已登录
			if (CurrentUser == null)
			{
				string ReturnUrl = "Login.aspx?ReturnUrl=/"+ShopFolder+"MyBuy.aspx";
				// The ReturnUrl brings the user back to MyBuy.aspx after signing in.
				Response.Redirect("/" + ShopFolder + ReturnUrl);
			}
			else
			{
				// An "anonymous" user counts as not signed in; Response.End stops the request so
				// Bind is not reached.
				if (CurrentUser.Name == "anonymous")
				{
					string ReturnUrl = "index."+config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + ShopFolder + ReturnUrl));
					Response.End();
				}

				// On a postback the DataGrid keeps its earlier binding, so Bind is skipped.
				if (!IsPostBack)
				{
					Bind();
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// 设计器支持所必需的
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		private void Bind()
		{
			NewBuyDB xndb = new NewBuyDB();
			System.Data.DataTable dt = xndb.GetNewBuyTable(CurrentUser.MemberID);
			dgList.DataSource = dt;
			dgList.DataBind();

		}

	}
}
