/*
 * Admin page for payment methods, driven by the Action query value: Manage lists them in a grid,
 * Add shows an empty form, and Modify fills the form from the record named by PaymentID. Save
 * checks the fields the chosen interface requires. It then builds a "first|parent" UserID string
 * and a comma-joined list of currencies, and adds or updates through PaymentDB. Every save also
 * rewrites the AliPay configuration from the AliPay dropdown. Deleting a grid row removes that
 * method and rebinds the grid, and GetInterfaceName turns an interface id into its display name.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System.Data.SqlClient;


namespace MeltaRo.Manage
{
	/// <summary>
	/// Payment 的摘要说明。
	/// </summary>
	public class Payment : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgPayment;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Literal ltrPaymentInfo;
		protected System.Web.UI.WebControls.DropDownList ddlInterface;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Panel pnlKeys;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPrivateKey;
		protected System.Web.UI.WebControls.Panel pnlParent;
		protected System.Web.UI.WebControls.TextBox txtParentID;
		protected System.Web.UI.WebControls.Panel pnlPaypal;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Panel pnlAliPaySettings;
		protected System.Web.UI.WebControls.DropDownList ddlAliPaySetting;
		protected System.Web.UI.WebControls.CheckBoxList cblSupportCoins;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.DropDownList ddlPayType;
		
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			 CheckPower(CurrentAdmin.Powers.Payment);
			if(!IsPostBack)
			{
				if(Request.QueryString["Action"]!=null)
				{
					// Action is trimmed before matching, and any value other than the three cases
					// shows the red error label; without an Action parameter the page renders with
					// no mode set.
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
							PaymentDB payment=new PaymentDB();
							// PaymentID must be present and hold an integer, because int.Parse
							// throws otherwise.
							PaymentDetails pd=payment.GetPaymentDetails(int.Parse(Request.QueryString["PaymentID"].Trim()));

							lblAction.Text="支付方法修改";
							txtName.Text=pd.Name;
							ddlPayType.SelectedValue=pd.PayType.ToString();
							this.ddlInterface.SelectedValue=pd.InterfaceID.ToString();
							// UserID is stored as "first|parent"; for "abc|def" both the user ID
							// box and the email box get "abc".
							txtUserID.Text=pd.UserID.Split('|')[0].ToString();
							txtPrivateKey.Text=pd.PrivateKey;
							this.ftbContent.Text=pd.Description;

							this.txtEmail.Text=pd.UserID.Split('|')[0].ToString();
							// Taking index 1 requires the stored UserID to contain a '|', which
							// the save path writes in every case.
							this.txtParentID.Text=pd.UserID.Split('|')[1].ToString();

							//多选框
							string[] coins =pd.SupportCoins.Split(',');
							foreach(string s in coins)
							{
								foreach(ListItem li in cblSupportCoins.Items)
								{
									if(li.Value==s)
									{
										li.Selected=true;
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
		}

		private void InitAliPaySetting()
		{
			// When AliPay is not open, the dropdown keeps its default selection; otherwise the
			// item whose value matches the configured button image, ignoring case, is selected.
			if(config.AliPayOpen)
			{
				foreach(ListItem li in ddlAliPaySetting.Items)
				{
					if(li.Value.ToLower()==config.AliPayButtonImage.ToLower())
					{
						li.Selected=true;
					}
				}
			}
		}

		/* 支持接口转换为说明
		 * 
		 * 
		 */
		public string GetInterfaceName(string interfaceID)
		{
			// Ids that match no case, including null, return this empty string.
			string interfaceName="";

			switch(interfaceID)
			{
				case "1":
					interfaceName="网下支付";
					break;
				case "2":
					interfaceName="支付宝支付(即时到账)";
					break;
				case "15":
					interfaceName="支付宝支付(双接口)";
					break;
				case "16":
					interfaceName="支付宝支付(担保支付)";
					break;
				case "3":
					interfaceName="网银在线支付";
					break;
				case "4":
					interfaceName="Paypal支付";
					break;
				case "5":
					interfaceName="贝宝支付";
					break;
				case "7":
					interfaceName="快钱支付";
					break;
				case "8":
					interfaceName="YeePay易宝支付";
					break;
				case "9":
					interfaceName="IPS易捷支付";
					break;
				case "10":
					interfaceName="腾讯财付通即时到帐支付";
					break;
				case "11":
					interfaceName="支付宝鲜花支付";
					break;
				case "12":
					interfaceName="腾讯财付通中介担保支付";
					break;
				case "13":
					interfaceName="环讯支付";
					break;
				case "14":
					interfaceName="银联在线支付接口";
					break;
					//扩展：门店自提
				case "21":
					interfaceName="门店自提";
					break;
					//扩展：货到付款
				case "22":
					interfaceName="货到付款";
					break;

			}

			return interfaceName;
		}
		/// <summary>
		/// 绑定支付方法
		/// </summary>
		private void BindPayments()
		{
			// The rich-text editor is hidden in the list view, where only the grid is used.
			ftbContent.Visible=false;
			PaymentDB paydb=new PaymentDB();
			SqlDataReader reader=paydb.GetPayments();
			dgPayment.DataSource=reader;
			dgPayment.DataBind();
			// The reader is closed after DataBind, which has already read all of its rows into the
			// grid.
			reader.Close();

			// The hover colour attributes are added after binding because the grid rows exist only
			// once DataBind has run.
			for(int i=0;i<dgPayment.Items.Count;i++)
			{
				dgPayment.Items[i].Attributes.Add("onMouseOver","style.backgroundColor='#EDF6FF'");
				dgPayment.Items[i].Attributes.Add("onMouseOut","style.backgroundColor='#ffffff'");
			}
		}
		/// <summary>
		/// 添加Item到可供选择的支付币种
		/// </summary>
		/// <param name="liValue"></param>
		/// <param name="liText"></param>
		/// <param name="cblCoins"></param>
		private void AddItemToCoins(string liValue,string liText,CheckBoxList cblCoins)
		{
			// ListItem takes the text first and the value second, so the order differs from this
			// method's parameters.
			ListItem li=new ListItem(liText,liValue);
			cblCoins.Items.Add(li);
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			this.dgPayment.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgPayment_DeleteCommand);
		}
		#endregion

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel returns to the list view.
			Response.Redirect("Payment.aspx?Action=Manage");
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			//验证输入
			if(txtName.Text=="")
			{
				Utils.ShowMsg2(this,"支付名称必须提供");
				return;
			}

			//支付接口为支付宝支付
			if(ddlInterface.SelectedValue=="2")
			{
				if(txtUserID.Text=="")
				{
					Utils.ShowMsg2(this,"用户ID必须提供");
					return;
				}
				if(txtPrivateKey.Text=="")
				{
					Utils.ShowMsg2(this,"私钥必须提供");
					return;
				}
				if(txtParentID.Text=="")
				{
					Utils.ShowMsg2(this,"ParentID必须提供");
					return;
				}
			}
			//支付接口为Paypal支付
			if(ddlInterface.SelectedValue=="4"||ddlInterface.SelectedValue=="5" )
			{
				if(txtEmail.Text=="")
				{
					Utils.ShowMsg2(this,"Email帐号必须提供");
					return;
				}
			}
			
			//添加支付方法
			if(Request.QueryString["Action"]!=null)
			{
				PaymentDB payment=new  PaymentDB();
				int result=0;

				//支付方法支持的币种
				string strCoins="";
				foreach(ListItem li in cblSupportCoins.Items)
				{
					if(li.Selected)
					{
						strCoins+=li.Value+",";
					}
				}
				// Selected values are joined with a trailing comma that is then removed, so
				// ticking RMB and USD gives "RMB,USD"; with nothing ticked the string stays empty.
				if(strCoins.Length>0)
				{
					strCoins=strCoins.Remove(strCoins.Length-1,1);
				}

				//支付方法名称
				string name=txtName.Text.Trim();

				//支持接口描述
				int interfacedid=0;
				
				//webMerchantID|parentID
				string userid="|";

				//支付接口私钥
				string privatekey="";

				string support_Coins=strCoins;

				string description=ftbContent.Text.Trim(); //描述

				int payType=int.Parse(ddlPayType.SelectedItem.Value); // 支付类型(T+1|即时到账)
				
				// Only pay type 1 stores an interface and credentials; any other pay type saves
				// interface 0, UserID "|" and an empty private key.
				if(payType==1) //即时到账
				{
					interfacedid=int.Parse(ddlInterface.SelectedItem.Value);
					// Interfaces 4 and 5 store "email|parent" with no private key, while every
					// other interface stores "userID|parent" together with the key.
					if((interfacedid!=4)&&(interfacedid!=5))
					{
						userid=txtUserID.Text.Trim()+"|"+txtParentID.Text.Trim();
						privatekey=txtPrivateKey.Text.Trim();
					}
					else
					{
						userid=txtEmail.Text.Trim()+"|"+txtParentID.Text.Trim();
					}
				}
				
				switch(Request.QueryString["Action"].Trim())
				{
					case "Add":
						result=payment.AddPayment(name,interfacedid,userid,privatekey,support_Coins,description,1,payType); //增加可用，支付类型
						break;
					case "Modify":
						int paymentid=int.Parse(Request.QueryString["PaymentID"].Trim());
						result=payment.UpdatePayment(paymentid,name,interfacedid,userid,privatekey,support_Coins,description,payType);
						break;
				}

				//支付宝配置信息
				string aliPayIsOpen=ddlAliPaySetting.SelectedValue=="0"?"0":"1";
				string aliPayButtonStyle=ddlAliPaySetting.SelectedValue;
				ConfigDB configdb=new ConfigDB();
				//支付宝鲜花支付接口
				if(ddlInterface.SelectedItem.Value=="11")
				{
					//3.1修改支付宝相关配置
					configdb.UpdateAliPayConfig(aliPayIsOpen+"|"+aliPayButtonStyle+"|Flower");
				}
				else
				{
					//3.1修改支付宝相关配置
					configdb.UpdateAliPayConfig(aliPayIsOpen+"|"+aliPayButtonStyle);
				}

				// A positive result writes a message script and a redirect to the list; otherwise
				// the raw result number is written to the response.
				if(result>0)
				{
					Response.Write(Utils.ShowMsg("成功保存支付方法"));
					Response.Write(Utils.Redirect("Payment.aspx?Action=Manage"));
				}
				else
				{
					Response.Write(result.ToString());
				}
			}

		}

		protected void dgPayment_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//删除特定支付方法
			PaymentDB payment=new PaymentDB();
			// The grid's DataKeys, read at the clicked row's index, supply the payment id;
			// rebinding afterwards refreshes the list.
			payment.DeletePayment(int.Parse(dgPayment.DataKeys[e.Item.ItemIndex].ToString()));

			BindPayments();
		}

	}
}
