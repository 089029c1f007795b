/*
 * Lets a logged-in member list, add, edit and delete saved receiver addresses. Page_Load sends
 * anonymous visitors to the login page. On a first request it branches on the query-string action:
 * delete, update, or a plain listing. btnSubmit_Click handles the postback and adds or updates a
 * record. Each address is stored as comma-joined text "top,sub,third,detail" plus an id string
 * "topID,subID". GetArea and GetAddress split that text apart again, and the submit handler
 * rebuilds it from the cascading area dropdowns and text boxes.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class MyAddresses : System.Web.UI.Page
	{
		
		private void Page_Load(object sender, System.EventArgs e)
		{			
			ConfigDB configDB = new ConfigDB();	
			this.config = configDB.GetSystemConfig();
			
			if(WebUtils.CurrentUser == null) 
			{
				// ReturnUrl points back to this page under the ShopFolder app setting, so the
				// member returns here after logging in.
				string path = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +"MyAddresses.aspx";
				Response.Redirect(path);
				return;
			}

			if(!IsPostBack)
			{
                btnSubmit.Text = GetResourceString("Submit");

				if(Request.QueryString["action"] == "delete")
				{
					// int.Parse throws if receiverID is missing or not numeric.
					int receiverID = int.Parse(Request.QueryString["receiverID"]);
					ReceiverAddressDB raCountDB = new ReceiverAddressDB();				
					// The delete only runs when the stored record belongs to the current member;
					// either way the redirect below follows.
					if(raCountDB.GetReceiverAddressDetails(receiverID).MemberID == WebUtils.CurrentUser.MemberID)
						raCountDB.DeleteReceiverAddress(receiverID);
					string rediUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx";
					// The redirect drops the query string, so refreshing the list does not repeat
					// the delete.
					Response.Redirect(rediUrl);
				}
				else if(Request.QueryString["action"] == "update")
				{
					// The lists are bound before any SelectedValue is set, because selection needs
					// the items to exist.
					BindAddress(); 

					BindTopAres();
					int receiverID = int.Parse(Request.QueryString["receiverID"]);

					ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
					ReceiverAddressDetails addressDetails = new ReceiverAddressDetails();
					addressDetails = receiverAddressDB.GetReceiverAddressDetails(receiverID);
					// Response.Redirect ends the response here, so another member's data never
					// reaches the form fields.
					if(addressDetails.MemberID != WebUtils.CurrentUser.MemberID)
						Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx");

					txtRName.Text = addressDetails.ReceiverName;
					txtRPostalcode.Text = addressDetails.ReceiverZip;
					txtRPhone.Text = addressDetails.ReceiverPhone;
					txtRMobile.Text = addressDetails.ReceiverMobile;

					string areaText = addressDetails.ReceiverAddress; 
					// For example, "A,B,C,12 Road, Apt 3" splits into five parts, and the detail
					// text is rebuilt from index 3 onward as "12 Road, Apt 3". The stored text
					// needs at least four parts or the indexing below throws.
					string[] areaText_array = areaText.Split(new char[]{','}); 

					string areaText_1 = areaText_array[0];
					string areaText_2 = areaText_array[1];
					string areaText_3 = areaText_array[2];
					this.txtRAddress.Text = string.Join(",", areaText_array, 3, areaText_array.Length - 3);


					// Only the top and sub ids are stored here, so the third area is matched by
					// name further down.
					string areaValue = addressDetails.AddressID ;
					string[] areaValue_array = areaValue.Split(new char[]{','});


					ShippingAreaDB shippingAreaDB = new ShippingAreaDB();

					int topAreaID = int.Parse(areaValue_array[0]);

					try
					{
						// If the id is not in the list, the setter throws; the empty catch leaves
						// the placeholder selected.
						this.ddlTopAreas.SelectedValue = topAreaID.ToString();
					}
					catch{}
					

					// An empty second part means no sub area was chosen, so the sub and third
					// lists stay unbound.
					if(areaText_2 != "")
					{
						BindSubArea(topAreaID);
						int subAreaID = int.Parse(areaValue_array[1]);
						try
						{
							this.ddlSubAreas.SelectedValue = subAreaID.ToString();
						}
						catch{}

						// The third list holds the children of the sub area, fetched with the same
						// query as sub areas.
						BindThirdArea(subAreaID);

						if(areaText_3 != "")
						{
							try
							{
								// With no stored third id, the item whose text equals the trimmed
								// stored name is selected, and the first match wins.
								for(int i=0;i<this.ddlThirdAreas.Items.Count ;i++)
								{
									if(this.ddlThirdAreas.Items[i].Text == areaText_3.Trim())
									{
										this.ddlThirdAreas.Items[i].Selected = true;
										break;
									}
								}
							}
							catch{}
						}								
					}	
				}
				else
				{
					BindAddress();
					BindTopAres();
				}
			}
		}

		// 绑定顶级地区
		private void BindTopAres()
		{
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			SqlDataReader sqlDataReader = shippingAreaDB.GetTopShippingAreas();

			ddlTopAreas.Items.Clear();
			// The placeholder takes value "0", which the submit handler treats as no choice.
			ddlTopAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sqlDataReader.Read())
			{
				// Column 0 is the integer area id and column 1 is its name, trimmed for display.
				ListItem listItem = new ListItem(sqlDataReader.GetString(1).Trim(),sqlDataReader.GetInt32(0).ToString());
				ddlTopAreas.Items.Add(listItem);
			}
			sqlDataReader.Close();
		}

		// 绑定下级地区
		private void BindSubArea(int topAreaID)
		{
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			// BindSubArea and BindThirdArea run the same GetSubAreas query and differ only in the
			// parent id and the target list.
			SqlDataReader sqlDataReader = shippingAreaDB.GetSubAreas(topAreaID);

			ddlSubAreas.Items.Clear();
			ddlSubAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sqlDataReader.Read())
			{
				ListItem listItem = new ListItem(sqlDataReader.GetString(1).Trim(),sqlDataReader.GetInt32(0).ToString());
				ddlSubAreas.Items.Add(listItem);
			}
			sqlDataReader.Close();			
		}

		// 绑定下三地区
		private void BindThirdArea(int subAreaID)
		{
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			SqlDataReader sqlDataReader = shippingAreaDB.GetSubAreas(subAreaID);

			ddlThirdAreas.Items.Clear();
			ddlThirdAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sqlDataReader.Read())
			{
				ListItem listItem = new ListItem(sqlDataReader.GetString(1).Trim(),sqlDataReader.GetInt32(0).ToString());
				ddlThirdAreas.Items.Add(listItem);
			}
			sqlDataReader.Close();
		}

		// 绑收获地址DataList
		private void BindAddress()
		{
			int memberID = WebUtils.CurrentUser.MemberID;
			ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
			SqlDataReader sqlDataReader = receiverAddressDB.GetReceiverAddresss(memberID);
			
			// The DataList reads straight from the open reader; the reader is closed only after
			// DataBind has consumed it.
			this.dlAddress.DataSource = sqlDataReader;
			this.dlAddress.DataBind();
			
			sqlDataReader.Close();			
		}

		// 取得收获地区字符串
		public string GetArea(string address)
		{
			string strTemp = address;
			string[] str_array = strTemp.Split(new char[]{','});
			// Empty sub or third parts are left out. For example, "A,B,,x" gives "A—B" and "A,,,x"
			// gives "A".
			string str = str_array[0]+(str_array[1]!=""? "—"+str_array[1] :"")+(str_array[2]!=""? "—"+str_array[2] :"");
			return str;
		}

		// 取得收获详细地址字符串
		public string GetAddress(string address)
		{
			string strTemp = address;
			string[] str_array = strTemp.Split(new char[]{','});
			// Returns only the fourth part, so detail text holding its own commas is cut at its
			// first comma here.
			return str_array[3];
		}
			
		private string GetText(int aID)//--补充联合地区 根据联合地区ID取联合地区名称
		{
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			// Turns a posted area id into its name, which is what goes into the address text.
			return shippingAreaDB.GetShippingAreaName(aID);
		}

		#region Web 窗体设计器生成的代码
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();		
		protected System.Web.UI.WebControls.TextBox txtRName;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
		protected System.Web.UI.WebControls.TextBox txtRAddress;
		protected System.Web.UI.WebControls.TextBox txtRPostalcode ;
		protected System.Web.UI.WebControls.TextBox txtRMobile;
		protected System.Web.UI.WebControls.TextBox txtRPhone ;
		protected System.Web.UI.WebControls.DataList dlAddress;
		protected System.Web.UI.WebControls.TextBox txtREmail ;
		protected System.Web.UI.WebControls.Button btnSubmit;



		/// <summary>
		/// InitializeComponent hooks up the Load and Click handlers before the base init runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		/// <summary>
		/// Uses the query string that was still on the URL at postback to choose between updating
		/// and adding.
		/// </summary>
		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["action"] == "update")
			{
				int receiverID = int.Parse(Request.QueryString["receiverID"]);
				// Ownership is checked again on postback, because receiverID comes from the URL.
				if(new ReceiverAddressDB().GetReceiverAddressDetails(receiverID).MemberID != WebUtils.CurrentUser.MemberID)
					Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx");
				string name = txtRName.Text.Trim();
				string address = ddlTopAreas.SelectedItem.Text;
				address += ",";
				// Sub and third values are read from the posted form. "0" or an empty value gives
				// an empty segment, so the text keeps its four comma-separated positions.
				address += ((Request.Form["ddlSubAreas"] != "0" && Request.Form["ddlSubAreas"] != "")? GetText(int.Parse(Request.Form["ddlSubAreas"])) : "");
				address += ",";
				address += ((Request.Form["ddlThirdAreas"] != "0" && Request.Form["ddlThirdAreas"] != "")? GetText(int.Parse(Request.Form["ddlThirdAreas"])) : "");
				address += ",";
				address += txtRAddress.Text.Trim();
				string zip = txtRPostalcode.Text.Trim();
				string tel = txtRPhone.Text.Trim();
				string mobile = txtRMobile.Text.Trim();			
				int memberID = WebUtils.CurrentUser.MemberID;

				ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
				// The id string joins the top value with the raw posted sub value; no third id is
				// saved.
				int addressID = receiverAddressDB.UpdateReceiverAddress(receiverID,name,address,zip,tel,mobile,memberID,ddlTopAreas.SelectedValue+","+Request.Form["ddlSubAreas"]);
				// -1 marks failure. Both outcomes write a message script followed by a client-side
				// redirect back to the list.
				if(addressID != -1) 
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
					Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx"));
				}
				else
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestFailed")));
					Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx"));
				}
			}
			else
			{
				// Builds the same address and id strings as the update branch, but creates a new
				// record owned by the current member.
				string name = txtRName.Text.Trim();
				string address = ddlTopAreas.SelectedItem.Text;
				address += ",";
				address += ((Request.Form["ddlSubAreas"] != "0" && Request.Form["ddlSubAreas"] != "")? GetText(int.Parse(Request.Form["ddlSubAreas"])) : "");
				address += ",";
				address += ((Request.Form["ddlThirdAreas"] != "0" && Request.Form["ddlThirdAreas"] != "")? GetText(int.Parse(Request.Form["ddlThirdAreas"])) : "");
				address += ",";
				address += txtRAddress.Text.Trim();
				string zip = txtRPostalcode.Text.Trim();
				string tel = txtRPhone.Text.Trim();
				string mobile = txtRMobile.Text.Trim();			
				int memberID = WebUtils.CurrentUser.MemberID;
				
				ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
				int addressID = receiverAddressDB.AddReceiverAddress(name,address,zip,tel,mobile,memberID,ddlTopAreas.SelectedValue+","+Request.Form["ddlSubAreas"]);
				if(addressID != -1) 
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
					Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx"));
				}
				else
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestFailed")));
					Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAddresses.aspx"));
				}
			}
		}
	}
}
