/*
 * Administers currencies on one page whose mode comes from the Action query value: Manage lists
 * them, Add shows an empty form, and Modify loads the currency named by CID. Every request first
 * checks that the current admin's Power string contains Currency; if not, it alerts, redirects to
 * Main.aspx and ends the response. Saving checks the code, sign and rate, calls Add or Update
 * according to Action, and marks the currency as default when the box is ticked. Deleting refuses
 * the default currency and the last remaining one. Picking a name from the drop-down fills in the
 * code and sign.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// currency 的摘要说明。
	/// </summary>
	public class Currency : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.TextBox txtSign;
		protected System.Web.UI.WebControls.CheckBox cbxDefault;
		protected System.Web.UI.WebControls.DataGrid dgCurrency;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.TextBox txtRate;
		protected System.Web.UI.WebControls.DropDownList ddlName;

		CurrencyDB currencyDB=new CurrencyDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB db=new AdminDB();
			// The check is a plain substring search, so any Power text that contains Currency
			// passes.
			if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Currency")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Response.End stops the page here, so no mode below runs for a user without the
				// right.
				Response.End();
			}
			
			if(!Page.IsPostBack)
			{
				// 如果Action不正确则提示错误
				if(Request.QueryString["Action"]!=null)
				{
					switch(Request.QueryString["Action"].Trim())
					{					
						case "Manage":
							lblAction.Text="货币管理";						
							BindCurrencies();
							break;
						case "Add":
							lblAction.Text="货币添加";
							break;
						case "Modify":
							lblAction.Text="货币修改";
							int cid=int.Parse(Request.QueryString["CID"].Trim());
							CurrencyDetails currencyDetails=currencyDB.GetCurrencyDetails(cid);
							// The drop-down is selected by the stored code, so its item values are
							// the same codes handled in ddlName_SelectedIndexChanged.
							ddlName.SelectedValue=currencyDetails.Code;
							txtCode.Text=currencyDetails.Code;
							txtSign.Text=currencyDetails.Sign;
							txtRate.Text=currencyDetails.Rate.ToString();
							cbxDefault.Checked=currencyDetails.IsDefault;						
							break;
						default:
							// An unknown Action only shows a red warning in the label. A missing
							// Action leaves the page with no mode set at all.
							lblAction.Text="<font color=red>非法操作</font>";							
							break;
					}
				}
			}

		}

		// 绑定货币
		void BindCurrencies()
		{
			System.Data.SqlClient.SqlDataReader dr=currencyDB.GetCurrencies();
			dgCurrency.DataSource=dr;
			dgCurrency.DataBind();
			

			for(int i=0; i<dgCurrency.Items.Count; i++)
			{
				dgCurrency.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCurrency.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

			// The reader is closed only after the row loop, which works on the grid's Items and
			// not on the reader.
			dr.Close();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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
			this.dgCurrency.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCurrency_DeleteCommand);
			this.ddlName.SelectedIndexChanged += new System.EventHandler(this.ddlName_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Currency.aspx?Action=Manage");
		}

		// 保存操作
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["Action"]!= null)
			{
				if(this.txtCode.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg("货币代码必须提供"));
					return;
				}
				if(this.txtSign.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg("货币符号必须填写"));
					return;
				}
				if(this.txtRate.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg("当前汇率必须填写"));
					return;
				}
				try
				{
					// float.Parse serves only as a format check; the value actually saved is
					// parsed again as decimal below.
					float temp=float.Parse(txtRate.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("汇率必须为合法数值"));
					return;
				}
				
				int number=0;
				int temCID=0;

				switch(Request.QueryString["Action"].Trim())
				{						
					case "Add":
						// 添加货币
						number=this.currencyDB.AddCurrency(ddlName.SelectedItem.Text.Trim(),txtCode.Text.Trim(),txtSign.Text.Trim(),decimal.Parse(txtRate.Text.Trim()),cbxDefault.Checked);
						// The Add result is used both as the success test below and as the new
						// currency's id for SetDefaultCurrency.
						temCID=number;
						break;
					case "Modify":
						// 修改货币
						number=this.currencyDB.UpdateCurrency(int.Parse(Request.QueryString["CID"].Trim()),ddlName.SelectedItem.Text.Trim(),txtCode.Text.Trim(),txtSign.Text.Trim(),decimal.Parse(txtRate.Text.Trim()),cbxDefault.Checked);
						temCID=int.Parse(Request.QueryString["CID"].Trim());
						break;					
				}


				// number stays 0 for any Action other than Add or Modify, so nothing is saved and
				// no message is written.
				if(number>0)
				{
					// 设置默认货币
					if(cbxDefault.Checked)
					{
						// The default is set after the save, using the id taken from the Add
						// result or from CID.
						currencyDB.SetDefaultCurrency(temCID);
					}

					Response.Write(WebUtils.ShowMsg("成功保存货币信息"));
					Response.Write(WebUtils.Redirect("Currency.aspx?Action=Manage"));
				}			
			}		
		}

		private void dgCurrency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=int.Parse(this.dgCurrency.DataKeys[e.Item.ItemIndex].ToString());
			CurrencyDetails currencyDetails=currencyDB.GetCurrencyDetails(id);
			// The default check runs before the count check, so a lone default currency gets the
			// default-currency message.
			if(currencyDetails.IsDefault==true)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("AdminCurrency_DeleteDefaultCurrencyNotAllow")));
				return ;
			}

			// 判断货币个数是否只有一个，若为一个则不能删除		
			if(currencyDB.GetCurrentyNum()==1)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("AdminCurrency_DeleteNotAllow")));
				return;
			}

			currencyDB.DeleteCurrency(id);
			
			BindCurrencies();
			Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));				
		}

		private void ddlName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Values not listed here leave both boxes unchanged. 0 clears them, and KRW gets an
			// empty sign.
			switch(ddlName.SelectedValue)
			{
				case "0":
					this.txtCode.Text="";
					this.txtSign.Text="";
					break;
				case "CNY":
					this.txtCode.Text="CNY";
					this.txtSign.Text="RMB￥";
					break;
				case "HKD":
					this.txtCode.Text="HKD";
					this.txtSign.Text="HK＄";
					break;
				case "TWD":
					this.txtCode.Text="TWD";
					this.txtSign.Text="TW＄";
					break;
				case "USD":
					this.txtCode.Text="USD";
					this.txtSign.Text="U.S.＄";
					break;
				case "EUR":
					this.txtCode.Text="EUR";
					this.txtSign.Text="EUR";
					break;
				case "GBP":
					this.txtCode.Text="GBP";
					this.txtSign.Text="￡";
					break;
				case "CAD":
					this.txtCode.Text="CAD";
					this.txtSign.Text="Can.＄";
					break;
				case "AUD":
					this.txtCode.Text="AUD";
					this.txtSign.Text="＄A.";
					break;
				case "KRW":
					this.txtCode.Text="KRW";
					this.txtSign.Text="";
					break;
				case "SGD":
					this.txtCode.Text="SGD";
					this.txtSign.Text="S.＄";
					break;
				case "JPY":
					this.txtCode.Text="JPY";
					this.txtSign.Text="J.￥";
					break;
			}
		}

		
	}
}
