/*
 * Admin page that lists, adds, edits and deletes payment methods, choosing its mode from the
 * Action query value: Manage binds the grid, Add prepares an empty form, and Modify loads one
 * record by PaymentID into the form. Page_Load first checks that the current member's admin power
 * string contains "Payment" and ends the response otherwise. Changing the interface dropdown posts
 * back and rebuilds the currency checklist and panel visibility through InitSupportCoins, which
 * the Modify path also calls before ticking the saved currencies. Saving validates fields per
 * interface, joins the ticked currencies into a comma list, writes the record and then writes the
 * button setting to the config.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Payment 的摘要说明。
	/// </summary>
	public class Payment : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DataGrid dgPayment;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPrivateKey;
		protected System.Web.UI.WebControls.DropDownList ddlInterface;
		protected System.Web.UI.WebControls.CheckBoxList cblSupportCoins;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Literal ltrPaymentInfo;
		protected System.Web.UI.WebControls.Panel pnlKeys;
		protected System.Web.UI.WebControls.DropDownList ddlAliPaySetting;
		protected System.Web.UI.WebControls.Panel pnlAliPaySettings;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Panel pnlPaypal;
	
		/// <summary>
		/// Site config record 1, reloaded on every request in Page_Load; InitAliPaySetting reads
		/// its button flag and image from it, so it must be loaded before that call.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB=new ConfigDB();
			config = configDB.GetConfigDetails(1);

			AdminDB admin=new AdminDB();
			// Power is a string of permission names, and a plain substring search grants access
			// when "Payment" appears anywhere in it. Response.End stops the request here, so
			// nothing below runs for a member without it.
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Payment")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
	
			// Form setup runs only on a first GET that carries an Action; on postbacks the
			// controls get their state back from view state, and with no Action no mode is set up.
			if(!IsPostBack && Request.QueryString["Action"]!=null)
			{

				switch(Request.QueryString["Action"].Trim())
				{	
					case "Manage":
						lblAction.Text="支付方法管理";
						BindPayments();
						break;
					case "Add":
						InitAliPaySetting();
						lblAction.Text="支付方法添加";
						break;
					case "Modify":
						InitAliPaySetting();
						PaymentDB pDB=new PaymentDB();
						// PaymentID must be an integer in the query string; int.Parse throws if it
						// is missing or not numeric.
						PaymentDetails p = pDB.GetPaymentDetails(int.Parse(Request.QueryString["PaymentID"].Trim()));

						lblAction.Text="支付方法修改";
						txtName.Text=p.Name;
						ddlInterface.SelectedValue=p.InterfaceID.ToString();
						
						txtUserID.Text=p.UserID;
						txtPrivateKey.Text=p.PrivateKey;
						txtDescription.Text=p.Description;
						// For interfaces 4 and 5 the save handler stores the email in the UserID
						// position, so the same value fills both boxes and whichever panel is
						// visible shows it.
						txtEmail.Text=p.UserID;

						string[] thisCoins=p.SupportCoins.Split(',');

						// The checklist must be rebuilt for the stored interface before ticking,
						// because InitSupportCoins clears it. For example, SupportCoins "CNY,USD"
						// with interface 3 ticks both items, while a code that interface does not
						// offer is ignored.
						InitSupportCoins(p.InterfaceID.ToString());
						foreach(string thisCoin in thisCoins)
						{
							foreach(ListItem item in cblSupportCoins.Items)
							{
								if(item.Value==thisCoin)
								{
									item.Selected=true;
								}
							}
						}

						break;
					default:
						lblAction.Text="<font color=red>非法操作</font>";
						break;
				}
			}
		}

		private void InitAliPaySetting()
		{
			// Preselects the button option whose value matches the configured image, compared
			// case-insensitively; when the flag is off the dropdown keeps its default selection.
			if(config.AliPayOpen)
			{
				foreach(ListItem item in ddlAliPaySetting.Items)
				{
					if(item.Value.ToLower()==config.AliPayButtonImage.ToLower())
					{
						item.Selected=true;
					}
				}

			}
		}

		/// <summary>
		/// Maps a stored interface ID to its display name for IDs "1" to "5"; any other value,
		/// including "0", yields an empty string.
		/// </summary>
		public string GetInterfaceName(string interfaceID)
		{
			//1:网下支付 2:支付宝 3:网银在线
			string resultStr="";
			switch(interfaceID)
			{
				case "1":
					resultStr="网下支付";
					break;
				case "2":
					resultStr="支付宝支付";
					break;
				case "3":
					resultStr="网银在线支付";
					break;
				case "4":
					resultStr="Paypal支付";
					break;
				case "5":
					resultStr="贝宝支付";
					break;
				default:
					break;
			}
			return resultStr;
		}

		
		private void BindPayments()
		{
			PaymentDB paymentDB = new PaymentDB();
			SqlDataReader reader=paymentDB.GetPayments();
			dgPayment.DataSource=reader;
			dgPayment.DataBind();
			// The reader is consumed during DataBind, so it can be closed right after; the grid
			// rows exist only from then on, which is why the hover colour handlers are added
			// afterwards.
			reader.Close();
		
			for(int i = 0; i < dgPayment.Items.Count; i++)
			{
				dgPayment.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgPayment.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void InitSupportCoins(string interfaceID)
		{
			// Clearing first means each call replaces the list rather than appending to it. An ID
			// outside "0" to "5" leaves the list empty and the panels as they were.
			cblSupportCoins.Items.Clear();

			switch(interfaceID)
			{
				// Interface 0 means no interface is chosen (btnSave rejects it), so all
				// interface-specific controls are hidden.
				case "0":
					cblSupportCoins.Visible=false;
					ltrPaymentInfo.Text="";
					pnlKeys.Visible=false;
					pnlAliPaySettings.Visible=false;
					pnlPaypal.Visible=false;
					break;
				case "1":
					ltrPaymentInfo.Text="线下支付";
					pnlKeys.Visible=false;
					cblSupportCoins.Visible=true;
					pnlAliPaySettings.Visible=false;
					pnlPaypal.Visible=false;

					AddItemToCoins("CNY","人民币",cblSupportCoins);
					AddItemToCoins("HKD","港币",cblSupportCoins);
					AddItemToCoins("TWD","新台币",cblSupportCoins);
					AddItemToCoins("USD","美元",cblSupportCoins);
					AddItemToCoins("EUR","欧元",cblSupportCoins);
					AddItemToCoins("GBP","英磅",cblSupportCoins);
					AddItemToCoins("CAD","加拿大元",cblSupportCoins);
					AddItemToCoins("AUD","澳元",cblSupportCoins);
					AddItemToCoins("KRW","韩元",cblSupportCoins);
					AddItemToCoins("SGD","新加波元",cblSupportCoins);
					AddItemToCoins("JPY","日元",cblSupportCoins);

					break;
				case "2":
					// The client-side change handler on the button dropdown is attached only when
					// interface 2 is shown.
					ddlAliPaySetting.Attributes.Add("onchange","ShowAlipayButton()");
					ltrPaymentInfo.Text="支付宝支付";
					pnlKeys.Visible=true;
					pnlAliPaySettings.Visible=true;
					cblSupportCoins.Visible=true;	
					pnlPaypal.Visible=false;
					AddItemToCoins("CNY","人民币",cblSupportCoins);

					break;
				case "3":
					ltrPaymentInfo.Text="网银支付接口";
					pnlKeys.Visible=true;
					cblSupportCoins.Visible=true;
					pnlAliPaySettings.Visible=false;
					pnlPaypal.Visible=false;

					AddItemToCoins("CNY","人民币",cblSupportCoins);
					AddItemToCoins("USD","美元",cblSupportCoins);

					break;

				case "4":
					ltrPaymentInfo.Text="Paypal支付接口";
					pnlKeys.Visible=false;
					cblSupportCoins.Visible=true;	
					pnlAliPaySettings.Visible=false;
					pnlPaypal.Visible=true;

					AddItemToCoins("CNY","人民币",cblSupportCoins);
					AddItemToCoins("USD","美元",cblSupportCoins);

					break;
				case "5":
					ltrPaymentInfo.Text="贝宝支付接口";
					pnlKeys.Visible=false;
					cblSupportCoins.Visible=true;	
					pnlAliPaySettings.Visible=false;
					pnlPaypal.Visible=true;

					AddItemToCoins("CNY","人民币",cblSupportCoins);
					AddItemToCoins("USD","美元",cblSupportCoins);

					break;
			}
		}

		private void AddItemToCoins(string liValue,string liText,CheckBoxList cblCoins)
		{
			ListItem item=new ListItem(liText,liValue);
			cblCoins.Items.Add(item);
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
			this.dgPayment.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgPayment_DeleteCommand);
			this.ddlInterface.SelectedIndexChanged += new System.EventHandler(this.ddlInterface_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Payment.aspx?Action=Manage");
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Checks run in order and stop at the first failure, showing a message and leaving the
			// form as posted. Interface 2 needs a user ID and a key, and interfaces 4 and 5 need
			// an email.
			if(ddlInterface.SelectedValue=="0")
			{
				Response.Write(WebUtils.ShowMsg("请选择支付接口"));
				return;
			}
			
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("支付名称必须提供"));
				return;
			}

			if(ddlInterface.SelectedValue=="2")
			{
				if(txtUserID.Text=="")
				{
					Response.Write(WebUtils.ShowMsg("用户ID必须提供"));
					return;
				}
				if(txtPrivateKey.Text=="")
				{
					Response.Write(WebUtils.ShowMsg("私钥必须提供"));
					return;
				}
			}

			if((ddlInterface.SelectedValue=="4")||(ddlInterface.SelectedValue=="5"))
			{
				if(txtEmail.Text=="")
				{
					Response.Write(WebUtils.ShowMsg("Email帐号必须提供"));
					return;
				}
			}
			
			if(Request.QueryString["Action"]!=null)
			{
				PaymentDB paymentDB = new PaymentDB();
				int result = 0;
				string supportCoins="";
				// Joins ticked values with a trailing comma, then drops the last one: ticking CNY
				// and USD gives "CNY,USD," and then "CNY,USD"; with none ticked the string stays
				// empty.
				foreach(ListItem item in cblSupportCoins.Items)
				{
					if(item.Selected==true)
					{
						supportCoins+=item.Value+",";
					}
				}
				if(supportCoins.Length>0)
				{
					supportCoins=supportCoins.Remove(supportCoins.Length-1,1);
				}
				switch(Request.QueryString["Action"].Trim())
				{	
					case "Add":
						// For interfaces 4 and 5 the email box is passed in the user ID position,
						// which is why loading for Modify copies UserID into txtEmail.
						if(ddlInterface.SelectedItem.Value!="4" && ddlInterface.SelectedItem.Value!="5")
						{
							result = paymentDB.AddPayment(txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()), txtUserID.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim(), 1);
						}
						else
						{
							result = paymentDB.AddPayment(txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()), txtEmail.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim(), 1);
						}
						break;
					case "Modify":
						if(ddlInterface.SelectedItem.Value!="4" && ddlInterface.SelectedItem.Value!="5")
						{
							result = paymentDB.UpdatePayment(int.Parse(Request.QueryString["PaymentID"].Trim()), txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()), txtUserID.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim());
						}
						else
						{
							result = paymentDB.UpdatePayment(int.Parse(Request.QueryString["PaymentID"].Trim()), txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()), txtEmail.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim());
						}
						break;
					default:
						break;
				}

				string msEnable;
				string msButton;

				// The button dropdown is encoded as "enable|button": value "0" gives "0|0", and
				// any other value v gives "1|v". This config write happens after the switch,
				// whatever the interface or Action.
				if(ddlAliPaySetting.SelectedValue=="0")
				{
					msEnable="0";
					msButton="0";
				}
				else
				{
					msEnable="1";
					msButton=ddlAliPaySetting.SelectedValue;
				}


				ConfigDB configDB=new ConfigDB();
				configDB.UpdateAliPayConfig(msEnable+"|"+msButton);

				// A positive result from the data layer counts as success; otherwise the raw
				// number is written to the page, for example 0 when Action was neither Add nor
				// Modify.
				if(result>0)
				{
					Response.Write(WebUtils.ShowMsg("成功保存支付方法"));
					Response.Write(WebUtils.Redirect("Payment.aspx?Action=Manage"));
				}
				else
					Response.Write(result.ToString());
			}	
		}

		private void ddlInterface_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// InitSupportCoins sets the panels first; the switch below then sets the info text and
			// key panel again, so its values are the ones shown.
			InitSupportCoins(ddlInterface.SelectedValue);

			//1:网下支付 2:支付宝 3:网银在线
			switch(ddlInterface.SelectedValue)
			{
				case "0":
					ltrPaymentInfo.Text="";
					pnlKeys.Visible=false;
					break;
				case "1":
					ltrPaymentInfo.Text="线下支付";
					pnlKeys.Visible=false;
					break;
				case "2":
					ltrPaymentInfo.Text="支付宝支付";
					pnlKeys.Visible=true;
					break;
				case "3":
					ltrPaymentInfo.Text="网银支付接口";
					pnlKeys.Visible=true;
					break;
				case "4":
					ltrPaymentInfo.Text="Paypal接口";
					pnlKeys.Visible=false;
					pnlPaypal.Visible=true;
					break;
				case "5":

					ltrPaymentInfo.Text="贝宝接口";
					pnlKeys.Visible=false;
					pnlPaypal.Visible=true;
					break;
				default:
					break;
			}
		}

		private void dgPayment_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			PaymentDB paymentDB = new PaymentDB();
			// DataKeys holds each row's key in row order, so the clicked row's index finds the
			// record ID; rebinding then refreshes the grid without that record.
			paymentDB.DeletePayment(int.Parse(dgPayment.DataKeys[e.Item.ItemIndex].ToString()));
			BindPayments();
		}
	}
}
