/*
 * Serves the admin currency screen, where the Action query value picks one of three modes: a
 * listing grid, an empty add form, or an edit form filled from the record named by CID. Page_Load
 * first checks the current admin's power string. It then sets up the chosen mode on the first
 * request only, so later postbacks keep what the user typed. Picking a currency from the drop-down
 * fills the code and sign boxes. Saving validates the boxes, writes through CurrencyDB, optionally
 * marks the saved row as default and sends the browser back to the Manage list. Deleting from the
 * grid refuses the default currency and the last remaining one.
 */
using System;
using System.Data;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient; 
using System.Security.Cryptography;
using System.Text;

using MeltaRo.Utility;
//货币设置
namespace MeltaRo.WebUI.Admin
{
	public class Currency : AdminBase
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

		/// <summary>
		/// Shared by every handler on the page, but each request builds a new page instance, so
		/// nothing kept here survives between requests.
		/// </summary>
		private CurrencyDB currencyDB = new CurrencyDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb=new AdminDB();
			AdminDetails ad=adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// The power string is searched as plain text, so any occurrence of "Currency" inside
			// it grants access; Response.End stops the request so none of the code below runs for
			// a refused admin.
			if (ad.Power.IndexOf("Currency")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// Runs only on a first request carrying Action; on postbacks the controls keep their
			// posted values, and a missing Action leaves the label and form as the markup defines
			// them.
			if (!IsPostBack && Request.QueryString["Action"] != null)
			{
				string strAction = Request.QueryString["Action"].Trim();
				switch (strAction)
				{
					case "Manage":
						lblAction.Text = "货币管理";
						BindCurrencies();
						break;
					case "Add":
						lblAction.Text = "货币添加";
						break;
					case "Modify":
						lblAction.Text = "货币修改";
						// CID must be present and numeric, otherwise int.Parse throws before any
						// field is filled.
						CurrencyDetails cyDetails = currencyDB.GetCurrencyDetails(int.Parse(Request.QueryString["CID"].Trim()));
						// The drop-down is selected by currency code, so the stored code has to
						// match one of its item values.
						ddlName.SelectedValue = cyDetails.Code;
						txtCode.Text = cyDetails.Code;
						txtSign.Text = cyDetails.Sign;
						txtRate.Text = cyDetails.Rate.ToString();
						cbxDefault.Checked = cyDetails.IsDefault;
						break;
					default:
						lblAction.Text = "<font color=red>非法操作</font>";
						break;
				}
			}
		}

		/// <summary>
		/// Binds straight from an open data reader, so the reader is closed only after DataBind has
		/// read every row.
		/// </summary>
		private void BindCurrencies()
		{
			SqlDataReader dr =currencyDB.GetCurrencies();
			dgCurrency.DataSource = dr;
			dgCurrency.DataBind();
			// Grid rows exist only after DataBind, so the hover colours are attached here and are
			// reapplied on every rebind.
			for (int i = 0; i < dgCurrency.Items.Count; i++)
			{
				dgCurrency.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgCurrency.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
			dr.Close();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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

		private void btnSave_Click(object sender, System.EventArgs e)
		{

			// Add and Modify post back to the same URL, so the Action still in the query string
			// decides which write happens; without it nothing is saved.
			if (Request.QueryString["Action"] != null)
			{
				// Checks run in the order code, sign, rate, and only the first failing one is
				// reported.
				if (txtCode.Text.Trim() == "")
                    WebUtils.ShowMsg2(this, "货币代码必须提供");
				else
				{
					if (txtSign.Text.Trim() == "")
                        WebUtils.ShowMsg2(this, "货币符号必须填写");
					else
					{
						if(txtRate.Text.Trim()=="")
                            WebUtils.ShowMsg2(this, "当前汇率必须填写");
						else
						{
							// The float parse only validates the rate; the stored value is parsed
							// again from the text as decimal. For example "6.8" passes both, while
							// "abc" shows the message and returns.
							float _rate;
							try
							{
								_rate=float.Parse(txtRate.Text.Trim());
							}
							catch
							{
						        WebUtils.ShowMsg2(this,"汇率必须为合法数值");
								return;
							}
							int _rowsAffected = 0;
							int _currencyID = 0;
							string strAction = Request.QueryString["Action"].Trim();
							switch (strAction)
							{
								case "Add":
									_rowsAffected = currencyDB.AddCurrency(ddlName.SelectedItem.Text.Trim(), txtCode.Text.Trim(), txtSign.Text.Trim(), decimal.Parse(txtRate.Text.Trim()), cbxDefault.Checked);
									// For Add, the number returned by AddCurrency serves both as
									// the success test below and as the ID handed to
									// SetDefaultCurrency.
									_currencyID = _rowsAffected;
									break;
									
								case "Modify":
									_rowsAffected = currencyDB.UpdateCurrency(int.Parse(Request.QueryString["CID"].Trim()), ddlName.SelectedItem.Text.Trim(), txtCode.Text.Trim(), txtSign.Text.Trim(), decimal.Parse(txtRate.Text.Trim()), cbxDefault.Checked);
									_currencyID = int.Parse(Request.QueryString["CID"].Trim());
									break;
							}
							// A result of zero, or an Action other than Add or Modify, skips the
							// default update and the redirect and shows no message.
							if (_rowsAffected > 0)
							{
								if (cbxDefault.Checked)
								{
									// Runs after the save so the default flag is applied to the
									// row just written.
									currencyDB.SetDefaultCurrency(_currencyID);
								}
								Response.Write(WebUtils.ShowMsg("成功保存货币信息"));
								Response.Write(WebUtils.Redirect("Currency.aspx?Action=Manage"));
							}
						}
					}
				}
			}
		}



		private void dgCurrency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys are indexed by the clicked row's position on the current grid page.
			int intCurrencyID = int.Parse(dgCurrency.DataKeys[e.Item.ItemIndex].ToString());
			CurrencyDetails cyDetails = currencyDB.GetCurrencyDetails(intCurrencyID);
			if (cyDetails.IsDefault)
			{
		        WebUtils.ShowMsg2 (this,GetResourceString("AdminCurrency_DeleteDefaultCurrencyNotAllow"));
			}
			else
			{
				// A currency that is not default is still kept when it is the only one left, so a
				// delete through this page always leaves at least one currency.
				if (currencyDB.GetCurrentyNum()==1)
				{
			        WebUtils.ShowMsg2 (this,GetResourceString("AdminCurrency_DeleteNotAllow"));
				}
				else
				{
					currencyDB.DeleteCurrency(intCurrencyID);
					BindCurrencies();
			        WebUtils.ShowMsg2 (this,GetResourceString("MsgYourRequestHasBeenCompleted"));
				}
			}
			
		}

		private void ddlName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The value "0" clears both boxes, and a value not listed leaves them unchanged; KRW
			// sets the code but an empty sign.
			switch (ddlName.SelectedValue)
			{
				case "0":
					txtCode.Text="";
					txtSign.Text="";
					break;
				case "CNY":
					txtCode.Text="CNY";
					txtSign.Text="RMB￥";
					break;
				case "HKD":
					txtCode.Text="HKD";
					txtSign.Text="HK＄";
					break;
				case "TWD":
					txtCode.Text="TWD";
					txtSign.Text="TW＄";
					break;
				case "USD":
					txtCode.Text="USD";
					txtSign.Text="U.S.＄";
					break;
				case "EUR":
					txtCode.Text="EUR";
					txtSign.Text="EUR";
					break;
				case "GBP":
					txtCode.Text="GBP";
					txtSign.Text="￡";
					break;
				case "CAD":
					txtCode.Text="CAD";
					txtSign.Text="Can.＄";
					break;
				case "AUD":
					txtCode.Text="AUD";
					txtSign.Text="＄A.";
					break;
				case "KRW":
					txtCode.Text="KRW";
					txtSign.Text="";
					break;
				case "SGD":
					txtCode.Text="SGD";
					txtSign.Text="S.＄";
					break;
				case "JPY":
					txtCode.Text="JPY";
					txtSign.Text="J.￥";
					break;
			}

		}
	}
}
