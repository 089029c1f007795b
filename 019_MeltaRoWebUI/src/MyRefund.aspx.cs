/*
 * Lets a signed-in member file refund applications and see earlier ones. Page_Load redirects a
 * missing user to login or ends the response for the anonymous one. On first load, a request with
 * both a type and an Action query value is an AJAX call that writes JSON and ends; any other
 * request binds the application list. btnSubmit_Click builds an AppFormDetail from the form, saves
 * it through AppFormDB.AddAppForm and redirects back to MyRefund.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.WebUI
{
	public class MyRefund : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox txtOrderNo;
		protected System.Web.UI.WebControls.TextBox txtApplicant;
		protected System.Web.UI.WebControls.RadioButtonList rblRefundType;
		protected System.Web.UI.WebControls.TextBox txtBankName;
		protected System.Web.UI.WebControls.TextBox txtBankAccount;
		protected System.Web.UI.WebControls.TextBox txtBankAccount2;
		protected System.Web.UI.WebControls.TextBox txtAccountName;
		protected System.Web.UI.WebControls.TextBox txtReason;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		#region 页面加载时
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(CurrentUser == null)
			{
				string sCallBackUrl = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyRefund.aspx";
				// Builds /{ShopFolder}Login.aspx?ReturnUrl=/{ShopFolder}MyRefund.aspx.
				Response.Redirect("/" + ShopFolder + sCallBackUrl);
			}
			else
			{
				if (CurrentUser.Name == "anonymous")
				{
					string s = "index." + config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + ShopFolder + s));
					Response.End();
				}
				if (!Page.IsPostBack)
				{
					// type is only checked for presence and Action picks the handler. An unknown
					// Action still ends the response, with an empty body.
					if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
					{
						switch(Request.QueryString["Action"])
						{
							case "GetProducts":
							  GetProducts();
							  break;
						}
						Response.End();
					}
					else
					{
						BindList();
					}
				}
			}
		}
		#endregion
		#region Ajax获取订单项
		private void GetProducts()
		{
			string strJson = "";
			string OrderNo = Request.QueryString["OrderNo"];
			OrderDB orderDB = new OrderDB();
			int OrderID = orderDB.GetOrderID(OrderNo, CurrentUser.MemberID);
			// An OrderID of 0 counts as no such order for this member and gives an empty product
			// list.
			if(OrderID == 0)
			{
				strJson = "{'OrderExist':'false','Products':[]}";
			}
			else
			{
				System.Data.SqlClient.SqlDataReader dr = orderDB.GetOrderItems(OrderID, 1, 0);
				strJson = DBUtility.MeltaRoJson.DrtToJSON(dr, "Products");
				dr.Close();
				if(strJson != "")
				{
					// Removes the first and last characters of the converter's output, so that its
					// content can follow 'OrderExist':'true', inside the object built below.
					strJson = strJson.Remove(0, 1);
					strJson = strJson.Remove(strJson.Length - 1, 1);
				}
				strJson = "{'OrderExist':'true'," + strJson + "}";
			}
			Response.Write(strJson);
		}
		#endregion
		#region 绑定列表
		private void BindList()
		{
			// The true flag and the member ID go straight to AppFormDB.GetAppForms.
			DataTable dt = AppFormDB.GetAppForms(true, CurrentUser.MemberID);
			
			this.dgList.DataSource = dt;
			this.dgList.DataBind();

		}
		#endregion
		#region 获取退款单状态
		/// <summary>
		/// isrefunded wins over canrefund, and both win over isconfirm. An isconfirm outside 0, 1
		/// and 2 gives an empty string, and (1, false, true) gives 等待退款.
		/// </summary>
		public string GetStatus(int isconfirm, bool isrefunded, bool canrefund)
		{
			string status = "";
			if(isrefunded)
			{
				status = "已退款";
			}
			else if(canrefund)
			{
				status = "等待退款";
			}
			else
			{
				switch(isconfirm)
				{
					case 1:
						status = "申请通过";
						break;
					case 0:
						status = "申请中";
						break;
					case 2:
						status = "申请未通过";
						break;
				}
			}
			return status;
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

		}
		#endregion

		#region 提交申请
		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			AppFormDetail app = new AppFormDetail();
			app.OrderNo    = txtOrderNo.Text.Trim();
			app.MemberID   = CurrentUser.MemberID;
			app.Applicant  = txtApplicant.Text.Trim();
			// The selected radio index plus one is stored, so the first option stores 1, and with
			// nothing selected the index is -1 and 0 is stored.
			app.RefundType = (byte)(rblRefundType.SelectedIndex + 1);
			app.Type       = 4;             //类型为退款
			app.Reason     = txtReason.Text.Trim();
			app.BankName   = txtBankName.Text.Trim();
			app.BankAccount = txtBankAccount.Text.Trim();
			app.AccountName = txtAccountName.Text.Trim();
			app.AddUser = CurrentUser.MemberID;
			app.AddUserName = CurrentUser.Name;

			// errNum starts at 1, so a call that never sets it is reported as a failure with
			// errMsg.
			int errNum = 1;
			string errMsg = "";
			AppFormDB.AddAppForm(app,null,null,null,null,null,ref errNum,ref errMsg);

			if(errNum == 0)
			{
				Response.Write(Utils.ShowMsg("提交成功"));
			}
			else
			{
				Response.Write(Utils.ShowMsg(errMsg));
			}
			// The redirect is written after the message on both outcomes.
			Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "MyRefund.aspx"));
		}
		#endregion
		
	}
}
