/*
 * Lets a signed-in member view and edit their profile. Page_Load redirects a visitor without a
 * session user to login and stops the anonymous account. On first load it copies the member record
 * into the form and fills the top-level area list. btnRegister_Click checks the e-mail and
 * birthday and builds an area-ID string from the three posted area lists. It then writes all
 * fields back through MemberDB.UpdateMember, copying untouched fields from the stored record, and
 * refreshes the session user.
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
using System.Data.SqlClient;

namespace MeltaRo.WebUI
{
	public class MyInfo : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtRealName;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox txtBirthday;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hideAddressIDs;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtPostCode;
		protected System.Web.UI.WebControls.Button btnRegister;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		protected System.Web.UI.WebControls.Button btnSubmit;

		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(CurrentUser == null)
			{
				string sCallBackUrl = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyInfo.aspx";
				Response.Redirect(sCallBackUrl);
			}

			if(CurrentUser != null)
			{
				MemberDB memberDB = new MemberDB();
				// user is read again on every request and gives the values the first-load branch
				// puts into the form.
				user = memberDB.GetMemberDetails(CurrentUser.MemberID);

				if (CurrentUser.Name == "anonymous")
				{
					string s = "index." + config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + ShopFolder + s));
					Response.End();
				}
			}
			if(!Page.IsPostBack)
			{
				btnRegister.Text = GetResourceString("Submit");

				txtAnswer.Text = user.Answer;
				txtQuestion.Text = user.Question;
				txtPhone.Text = user.Phone;
				txtMSN.Text = user.MSN;
				txtQQ.Text = user.QQ;
				txtEmail.Text = user.Email;
				txtMobile.Text = user.Mobile;
				// Sex is stored as a bool and shown as radio value "1" for true and "0" for false,
				// and the save handler maps it back the same way.
				rblSex.SelectedValue = user.Sex == true? "1" : "0" ;
				// DateTime.Parse reads this yyyy-MM-dd text back in btnRegister_Click.
				txtBirthday.Text = user.Birthday.ToString("yyyy-MM-dd");
				txtRealName.Text = user.Realname;
				txtAddress.Text = user.Address;
				txtPostCode.Text = user.PostCode;
				// AddressIDs is the comma-separated list of area IDs, top level first, that the
				// save handler builds.
				hideAddressIDs.Value = user.AddressIDs;

				// Parent ID 0 loads the top-level areas, and only this list is filled on the
				// server.
				BindSubAreas(ddlTopAreas,0);
				// If AddressIDs is null or its first ID is not in the list, the exception is
				// ignored and the placeholder stays selected.
				try
				{
					ddlTopAreas.SelectedValue = user.AddressIDs.Split(',')[0];
				}
				catch
				{}
			}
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

		#region 绑定州份
		/// <summary>
		/// Clears the list and adds a placeholder with value "0". It then adds one item per child
		/// area, with column 2 (trimmed) as the text and column 0 as the value, and closes the
		/// reader after the loop.
		/// </summary>
		private void BindSubAreas(DropDownList objddl, int parentID)
		{
			ShippingAreaDB site = new ShippingAreaDB();
			SqlDataReader dr = site.GetSubAreas(parentID);

			objddl.Items.Clear();
			objddl.Items.Add(new ListItem(GetResourceString("SelectArea"), "0"));

			while (dr.Read())
			{
				ListItem listitem = new ListItem(dr.GetString(2).Trim(), dr.GetInt32(0).ToString());
				objddl.Items.Add(listitem);
			}
			dr.Close();
		}
		#endregion

		#region 保存修改
		protected void btnRegister_Click(object sender, System.EventArgs e)
		{
			string url = "/" + ShopFolder + "MyInfo." + config.html;
			int Errnum = 0;

			//检查Email地址合法性
			int t1 = this.txtEmail.Text.IndexOf("@");        
			int t = this.txtEmail.Text.LastIndexOf(".");        
			int p=this.txtEmail.Text.IndexOf(" ");      
			int len=this.txtEmail.Text.Length;        
			if(t1<1 || t<t1 || len-t<=2 || p!=-1)
			{        
				Errnum=Errnum+1;
				Response.Write(Utils.ShowMsg(GetResourceString("MsgEmailIncorrect")));
				// No return follows, so the birthday check still runs and may write a second
				// message. Errnum stays above zero and blocks the update.
				Response.Write(Utils.Redirect(url));
			}

			//检查出生日期格式
			DateTime birthday = new DateTime();
			try
			{
				// DateTime.Parse reads the text using the server thread's current culture.
				birthday = DateTime.Parse(txtBirthday.Text);
			}
			catch
			{
				Errnum=Errnum+1;
				Response.Write(Utils.ShowMsg("出生日期填写有误"));
				Response.Write(Utils.Redirect(url));
				return;
			}

			//编辑地区为字符串
			string saddress = "";
			// Area values are read from the raw form by control name. Each deeper level is added
			// only when it is present, non-empty and not the "0" placeholder, giving for example
			// "3,45,210" or "3".
			if(Request.Form["ddlTopAreas"] != "0")
				saddress += Request.Form["ddlTopAreas"];
			if(Request.Form["ddlSubAreas"] != null && Request.Form["ddlSubAreas"] != "0" && Request.Form["ddlSubAreas"] != "")
				saddress += "," + Request.Form["ddlSubAreas"];
			if(Request.Form["ddlThirdAreas"] != null && Request.Form["ddlThirdAreas"] != "0" && Request.Form["ddlThirdAreas"] != "")
				saddress += "," + Request.Form["ddlThirdAreas"];

			if(Errnum == 0)
			{
				MemberDB memberDB = new MemberDB();
				MemberDetails memberDetails = memberDB.GetMemberDetails(CurrentUser.MemberID);

				// UpdateMember takes every column, so values not on this form come from a fresh
				// read of the stored record and are kept as they are.
				memberDB.UpdateMember(CurrentUser.MemberID,memberDetails.Name,txtEmail.Text.Trim(),memberDetails.HideEmail,memberDetails.GroupId,memberDetails.Remarks,memberDetails.AddDate,txtQQ.Text,txtPhone.Text,txtMSN.Text,txtQuestion.Text,txtAnswer.Text.Trim(),rblSex.SelectedValue == "1"? true : false,birthday,txtRealName.Text,memberDetails.LastLog,memberDetails.LogTimes,memberDetails.Photo,memberDetails.Introduction,memberDetails.Score,memberDetails.AdvancePayment,memberDetails.Status,memberDetails.From, txtMobile.Text,saddress,txtAddress.Text.Trim(),txtPostCode.Text.Trim(),memberDetails.Spending);

				//重新保存当前用户
				Session["CurrentUser"] = memberDB.GetMemberDetails(CurrentUser.MemberID);

				Response.Write(Utils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
				Response.Write(Utils.Redirect(url));
			}

		}
		#endregion

		/// <summary>
		/// Page_Load fills this on every request, and its first-load branch copies it into the
		/// form.
		/// </summary>
		public MemberDetails user = new MemberDetails();

	}
}
