/*
 * Admin page that loads the single site configuration record into a large form, checks the edits
 * and writes them back in one ConfigDB.UpdateConfig call. Page_Load checks the SystemConfig power
 * and reloads config on every request, but fills the controls only on first load, so a postback
 * keeps the admin's edits while btnSave_Click still sees the stored values. Two pipe-delimited
 * strings, Settings and PhoneMessage, are split into controls on load and rebuilt field by field
 * on save. A save also purges non-system cache entries, stamps an expiry file and may delete the
 * static index page or clear carts and favorites. Safe codes can be regenerated through an AJAX
 * query or a link button.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.IO;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Manage.Message;

namespace MeltaRo.Manage
{
	/// <summary>
	/// SystemConfig 的摘要说明。
	/// </summary>
	public class SystemConfig : AdminBase
	{
		private Message.Message messageServer=new Message.Message();
		/// <summary>
		/// Rendered by the page as the SMS count; it stays "0" when PhoneMessage has too few fields
		/// or GetSMSNum throws, because both happen inside the same swallowed try.
		/// </summary>
		public string messageNum="0";

		protected System.Web.UI.WebControls.TextBox txtLogo;
		protected System.Web.UI.WebControls.TextBox txtDateFormat;
		protected System.Web.UI.WebControls.TextBox txtHeadAd;
		protected System.Web.UI.WebControls.CheckBox cbxSendBugs;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtSiteName;
		protected System.Web.UI.WebControls.TextBox txtSiteUrl;
		protected System.Web.UI.WebControls.TextBox txtCompanyName;
		protected System.Web.UI.WebControls.TextBox txtLinkman;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtPostalcode;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected FreeTextBoxControls.FreeTextBox ftbCopyright;
		protected System.Web.UI.WebControls.DropDownList ddlShopStop;
		protected System.Web.UI.WebControls.TextBox txtShopStopWords;
		protected System.Web.UI.WebControls.TextBox txtProductPageSize;
		protected System.Web.UI.WebControls.TextBox txtMemberMaxAdrressCount;
		protected System.Web.UI.WebControls.CheckBox cbxUKeyEnabled;
		protected System.Web.UI.WebControls.DropDownList ddlScores;
		protected System.Web.UI.WebControls.TextBox txtMarkUnit;
		protected System.Web.UI.WebControls.DropDownList ddlUseCache;
		protected System.Web.UI.WebControls.TextBox txtCacheTime;
		protected System.Web.UI.WebControls.DropDownList ddlLanguages;
		protected System.Web.UI.WebControls.DropDownList ddlTemplates;
		protected System.Web.UI.WebControls.DropDownList ddlLinkAllowApply;
		protected System.Web.UI.WebControls.TextBox txtLinkLogoHeight;
		protected System.Web.UI.WebControls.TextBox txtLinkLogoWidth;
		protected System.Web.UI.WebControls.DropDownList ddlReviewPass;
		protected System.Web.UI.WebControls.DropDownList ddlMemberShowPrice;
		protected System.Web.UI.WebControls.DropDownList ddlCode;
		protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
		protected System.Web.UI.WebControls.RadioButton RadioButton1;
		protected System.Web.UI.WebControls.RadioButton RadioButton2;
        protected System.Web.UI.WebControls.DropDownList ddlhtml;
		protected System.Web.UI.WebControls.TextBox txtsafecode;
		protected System.Web.UI.WebControls.LinkButton lkb_code;

		protected System.Web.UI.WebControls.RadioButtonList rblWatermark;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.WebControls.RadioButtonList rblPosition;
		protected System.Web.UI.WebControls.TextBox txtTransparent;
		
		#region 邮箱服务器设置
		protected System.Web.UI.WebControls.TextBox txtSmtpServer;
		protected System.Web.UI.WebControls.TextBox txtSmtpAccount;
		protected System.Web.UI.WebControls.TextBox txtSmtpMailbox;
		protected System.Web.UI.WebControls.Label lbEmailPwd;
		protected System.Web.UI.WebControls.TextBox txtSmtpPassword;
		protected System.Web.UI.WebControls.TextBox txtSmtpPort;
		protected System.Web.UI.WebControls.DropDownList ddlSmtpValidation;
		#endregion

		#region 短信设置
		protected System.Web.UI.WebControls.TextBox txtMessageUser;
		protected System.Web.UI.WebControls.Label lbSmsPwd;
		protected System.Web.UI.WebControls.TextBox txtMessagePW;
		protected System.Web.UI.WebControls.TextBox txtEcode;
		protected System.Web.UI.WebControls.TextBox txtMobileNum;
		#endregion

		protected System.Web.UI.WebControls.TextBox txtSiteTitle;
		protected FreeTextBoxControls.FreeTextBox ftbLogo;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.TextBox txtMetaDesc;
		protected System.Web.UI.WebControls.TextBox txtMetaKeywords;
		protected System.Web.UI.WebControls.TextBox txtDefaultCategory;
		protected System.Web.UI.WebControls.TextBox txtBulletinSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtCommendProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtHotProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtNewProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtDiscountProductSizeInIndex;
		protected System.Web.UI.WebControls.RadioButton rb1;
		protected System.Web.UI.WebControls.RadioButton rb2;
		protected System.Web.UI.WebControls.RadioButton rb3;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		/// <summary>
		/// Shared by the load, save and safe-code handlers; each request creates a new instance
		/// together with the page.
		/// </summary>
		ConfigDB configDB=new ConfigDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The permission check runs first, ahead of the config read and the AJAX safe-code
			// action.
			CheckPower(CurrentAdmin.Powers.SystemConfig);
			// Wires the client script functions ShopStop() and CacheTime() to the change events of
			// the two dropdowns on every request.
			ddlShopStop.Attributes.Add("onchange","ShopStop()");
			ddlUseCache.Attributes.Add("onchange","CacheTime()");

			// Reloaded on postbacks too. btnSave_Click therefore reads the stored language, SMTP
			// password and PhoneMessage from here, not from the form.
			config=configDB.GetSystemConfig();

			ftbCopyright.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			// The gallery path is the VirtualDir app setting, then config.Path, then
			// upload/uploadfiles. For example, "/" and "shop/" give "/shop/upload/uploadfiles".
			// The same path is used for all three editors.
			ftbCopyright.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			ftbAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbAD.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			ftbLogo.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbLogo.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			// Keeps the server part of URLs that are entered in the three editors instead of
			// stripping it.
			ftbCopyright.RemoveServerNameFromUrls=false;
			ftbAD.RemoveServerNameFromUrls=false;
			ftbLogo.RemoveServerNameFromUrls=false;
			
			if(!IsPostBack)
			{
				#region 安全码控制代码
				// AJAX branch. With type=ajax and Action=GetSafeCode, a new code is generated,
				// stored and written as the whole response, and Response.End stops the page before
				// any form HTML. Any other Action falls through to normal rendering.
				if(Request.QueryString["type"] != null && Request.QueryString["type"]=="ajax")
				{
					switch(Request.QueryString["Action"])
					{
						case "GetSafeCode"://获得安全码
						{
							string strRndCode = Utils.Rndnum( 12 );
							string safecode = Utils.EncryptionString(strRndCode, 32);

							configDB.UpdateSafeCode(safecode);
							Response.Write(safecode);
							Response.End();
							break;
						}
					}
				}
				#endregion

				TemplateDB templateDB=new TemplateDB();

				ddlTemplates.Items.Clear();
				// The template list is bound from a reader, with Name as the text and Folder as
				// the value; config.TemplateFolder is matched against Folder below. The reader is
				// closed straight after binding.
				System.Data.SqlClient.SqlDataReader dr=templateDB.GetTemplates();
				ddlTemplates.DataSource=dr;
				ddlTemplates.DataTextField="Name";
				ddlTemplates.DataValueField="Folder";
				ddlTemplates.DataBind();
				dr.Close();
				txtSiteName.Text=config.SiteName;
				txtSiteUrl.Text=config.SiteUrl;
				txtCompanyName.Text=config.CompanyName;
				txtLinkman.Text=config.Linkman;
				txtPhone.Text=config.Phone;
				txtMobile.Text=config.Mobile;
				txtEmail.Text=config.Email;
				txtPostalcode.Text=config.Postalcode;
				txtAddress.Text=config.Address;

				ftbCopyright.Text=config.Copyright;

				// Value "0" means the shop is stopped (ShopStop true) and "1" means it is open.
				// btnSave_Click applies the same inverted mapping when saving.
				ddlShopStop.SelectedValue=config.ShopStop==true ? "0" : "1";
				txtShopStopWords.Text=config.ShopStopWords;
				ddlScores.SelectedValue=config.MarkUnit.ToString();
				ddlLanguages.SelectedValue=config.Language.Trim();
				// Setting SelectedValue throws when the stored folder is not among the bound
				// templates. The error is swallowed, and the list keeps its default first item.
				try
				{
					ddlTemplates.SelectedValue=config.TemplateFolder.ToString();			//选择用户第几套模板
				}
				catch{}

				ddlUseCache.SelectedValue=config.UseCache==true ? "1" : "0";
				txtCacheTime.Text=config.CacheTime.ToString();

				txtProductPageSize.Text=config.ProductPageSize.ToString();

				ddlLinkAllowApply.SelectedValue=config.LinkAllowApply==true ? "1" : "0";
				txtLinkLogoHeight.Text=config.LinkLogoHeight.ToString();
				txtLinkLogoWidth.Text=config.LinkLogoWidth.ToString();
				//邮箱服务器
				txtSmtpServer.Text=config.SmtpServer;
				txtSmtpAccount.Text=config.SmtpAccount;
				txtSmtpMailbox.Text=config.SmtpMailbox;

				txtSmtpPassword.Text=config.SmtpPassword;
				lbEmailPwd.Text="";
				// The label shows one asterisk per stored character, so a 6-character password
				// shows as "******".
				for(int i=0;i<config.SmtpPassword.Length;i++)
				{
					lbEmailPwd.Text+="*";
				}
				txtSmtpPort.Text=config.SmtpPort;
				ddlSmtpValidation.SelectedValue=config.SmtpValidate==true ? "1" : "0";

				txtSiteTitle.Text=config.SiteTitle;
				ftbLogo.Text=config.SiteLogo;
				ftbAD.Text=config.DefaultHeadAD;
				txtMetaDesc.Text=config.MetaDescription;
				txtMetaKeywords.Text=config.MetaKeywords;
				txtDefaultCategory.Text=config.ShowSort;

				txtBulletinSizeInIndex.Text=config.BulletinSizeInIndex.ToString();
				txtCommendProductSizeInIndex.Text=config.CommendProductSizeInIndex.ToString();
				txtHotProductSizeInIndex.Text=config.HotProductSizeInIndex.ToString();
				txtNewProductSizeInIndex.Text=config.NewProductSizeInIndex.ToString();
				txtDiscountProductSizeInIndex.Text=config.DiscountProductSizeInIndex.ToString();

				// StorageAlert 1, 2 or 3 checks exactly one button; any other stored value leaves
				// all three unchecked.
				rb1.Checked=(config.StorageAlert==1) ? true : false;
				rb2.Checked=(config.StorageAlert==2) ? true : false;
				rb3.Checked=(config.StorageAlert==3) ? true : false;

				//安全码设置
				ddlhtml.SelectedValue=config.html;
				txtsafecode.Text=config.SCode;
				cbxUKeyEnabled.Checked = config.uKeyEnabled;

				//图片加水印设置
				rblWatermark.SelectedValue=config.PicWatermark==true ? "1" : "0";
				rblPosition.SelectedValue=config.PicWatermarkPosition.ToString();
				txtTransparent.Text=config.PicWatermarkTransparent.ToString();

				//会员收货地址上限
				txtMemberMaxAdrressCount.Text=config.MemberMaxAddressCount.ToString();
				ddlMemberShowPrice.SelectedValue=config.MemberShowPrice==true ? "1" : "0";

				#region
				try
				{
					// PhoneMessage fields: 0 is the ecode, 1 the user, 2 the password, 3 the
					// mobile numbers; 4 and 5 are only carried over on save. With "a|b|c", the
					// first three boxes fill, then index 3 throws, and lbSmsPwd and messageNum
					// keep their defaults.
					string [] arrPhoneMes=config.PhoneMessage.Split('|');
					txtEcode.Text=arrPhoneMes[0];
					txtMessageUser.Text=arrPhoneMes[1];
					txtMessagePW.Text=arrPhoneMes[2];

					txtMobileNum.Text=arrPhoneMes[3];
					for(int i=0;i<arrPhoneMes[2].Length;i++)
					{
						lbSmsPwd.Text+="*";
					}

					messageNum=GetSMSNum().ToString();
				}
				catch{}
				#endregion


				try
				{
					// Settings fields: 0 is the review-pass choice, 3 the ddlCode value and 4 the
					// manager option; 1 and 2 are refreshed from GetCopyRight and GetLicense on
					// save. A missing or unmatched field 0 falls back to the first item.
					ddlReviewPass.SelectedValue=config.Settings.Split('|')[0].ToString();
				}
				catch
				{
					ddlReviewPass.SelectedIndex=0;
				}

				try
				{
					ddlCode.SelectedValue=config.Settings.Split('|')[3].ToString();
				}
				catch
				{
				}
				try
				{
					// An empty field 4 turns the option off. A non-empty value turns it on and
					// shows the radios, and "0" or "1" checks RadioButton1 or RadioButton2. Any
					// other value turns it on with neither checked.
					if(config.Settings.Split('|')[4].ToString()!="")
					{
						Dropdownlist1.SelectedValue="1";	
						RadioButton1.Visible=true;
						RadioButton2.Visible=true;
						if(config.Settings.Split('|')[4].ToString()=="0")
						{
							RadioButton1.Checked=true;
						}
						if(config.Settings.Split('|')[4].ToString()=="1")
						{
							RadioButton2.Checked=true;
						}
					}
					else
					{
						Dropdownlist1.SelectedValue="0";	
					}
				}
				catch
				{

				}

			}	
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
		
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("main.aspx");
		}

		/// <summary>
		/// Order: validate, rebuild Settings and PhoneMessage, save with UpdateConfig, then run the
		/// side effects. The config row is therefore already written when a non-.gif watermark
		/// upload is rejected further down.
		/// </summary>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			//修改前的系统语言
			string tmpOldLanguage=config.Language.Trim();

			// Required fields. After the alert and redirect scripts are written, Response.End ends
			// the request, so nothing below runs.
			if(txtSiteName.Text==""||txtLinkLogoHeight.Text==""||txtLinkLogoWidth.Text==""||txtBulletinSizeInIndex.Text==""||txtCommendProductSizeInIndex.Text==""||txtHotProductSizeInIndex.Text==""||txtNewProductSizeInIndex.Text==""||txtDiscountProductSizeInIndex.Text=="")
			{
				Response.Write(Utils.ShowMsg("带*项必须填写"));
				Response.Write(Utils.Redirect("SystemConfig.aspx"));
				Response.End();
			}

			#region 是否有非法字符
			int chkIndex;
			// The default-category text may hold only character codes 48–57 and 124, which are
			// digits and '|'. "12|34" passes; "12,34" stops at the comma and aborts the save.
			for(chkIndex=0;chkIndex<txtDefaultCategory.Text.Trim().Length;chkIndex++)
			{
				#region 非法字符校验
				int len=System.Convert.ToChar(txtDefaultCategory.Text.ToString().Substring(chkIndex,1));
				if((len>=48 && len <=57) || len==124){}
				else
				{
					Response.Write(Utils.ShowMsg("填写首页商品类别带有非法字符，请检查"));
					Response.Write(Utils.Redirect("SystemConfig.aspx"));
					Response.End();
					return;
				}
				#endregion
			}
			#endregion

			try
			{
				// Every free-typed numeric field is parsed once up front, so the same int.Parse
				// and double.Parse calls inside the UpdateConfig argument list cannot fail on
				// them. Any failure aborts before anything is written.
				int.Parse(txtCacheTime.Text.Trim());
				int.Parse(txtLinkLogoWidth.Text.Trim());
				int.Parse(txtLinkLogoHeight.Text.Trim());
				int.Parse(txtBulletinSizeInIndex.Text.Trim());
				int.Parse(txtNewProductSizeInIndex.Text.Trim());
				int.Parse(txtHotProductSizeInIndex.Text.Trim());
				int.Parse(txtCommendProductSizeInIndex.Text.Trim());
				int.Parse(txtDiscountProductSizeInIndex.Text.Trim());
				int.Parse(txtMemberMaxAdrressCount.Text.Trim());
				double.Parse(txtTransparent.Text.Trim());
			}
			catch
			{
				Response.Write(Utils.ShowMsg("数字项填写不正确，请检查"));
				Response.Write(Utils.Redirect("SystemConfig.aspx"));
				Response.End();
				return;
			}

			configDB.UpdateSettings();
			// Settings of config record 1 are read after UpdateSettings runs. Then fields 0–4 are
			// overwritten one by one, and a field whose source throws keeps its stored text.
			string strSettings=configDB.GetConfigDetails(1).Settings;
			string [] arrSetting=strSettings.Split('|');

			string setting="";

			arrSetting[0]=ddlReviewPass.SelectedItem.Value;
			try
			{
				arrSetting[1]=configDB.GetCopyRight();
			}
			catch{}
			try
			{
				arrSetting[2]=ConfigDB.GetLicense();
			}
			catch{}
			try
			{
				arrSetting[3]=ddlCode.SelectedItem.Value;
			}
			catch{}
			
			// Field 4 becomes "0" when RadioButton1 is checked and "1" otherwise; it becomes empty
			// when Dropdownlist1 is "0".
			if(Dropdownlist1.SelectedValue=="1")
			{
				if(RadioButton1.Checked)
				{
					arrSetting[4]="0";
				}
				else
				{
					arrSetting[4]="1";
				}
			}
			if(Dropdownlist1.SelectedValue=="0")
			{
				arrSetting[4]="";
			}


			// The string is rejoined to exactly five fields, so any stored fields past index 4 are
			// dropped.
			setting=arrSetting[0]+"|"+arrSetting[1]+"|"+arrSetting[2]+"|"+arrSetting[3]+"|"+arrSetting[4];

			string tmpPhoneMessage="";
			// '|' is stripped from every typed value so that no entry can shift the fields, and
			// full-width commas in the mobile list become ','. A blank password keeps stored field
			// 2, and fields 4 and 5 are copied from the stored PhoneMessage.
			tmpPhoneMessage=txtEcode.Text.Trim().Replace("|","")+"|"+txtMessageUser.Text.Trim().Replace("|","")+"|"+((txtMessagePW.Text.Trim()!="")?txtMessagePW.Text.Trim().Replace("|",""):(config.PhoneMessage.Split('|')[2]))+"|"+txtMobileNum.Text.Trim().Replace("|","").Replace("，",",")+"|"+config.PhoneMessage.Split('|')[4]+"|"+config.PhoneMessage.Split('|')[5];

			bool uKeyEnabled = cbxUKeyEnabled.Checked;

			// A blank SMTP password keeps config.SmtpPassword. ShopStop is true unless the
			// dropdown is "1". StorageAlert is 1 for rb1, 2 for rb2 and 3 otherwise. Watermarking
			// is on unless the list is "0". Several arguments are passed as fixed empty strings or
			// zeros.
			int result=configDB.UpdateConfig(1,txtSiteName.Text.Trim(),txtSiteUrl.Text.Trim(),txtCompanyName.Text.Trim(),txtLinkman.Text.Trim(),txtPhone.Text.Trim(),txtMobile.Text.Trim(),txtEmail.Text.Trim(),txtPostalcode.Text.Trim(),txtAddress.Text.Trim(),
				ftbLogo.Text.Trim(),txtSiteTitle.Text.Trim(),txtMetaDesc.Text.Trim(),txtMetaKeywords.Text.Trim(),ftbCopyright.Text.Trim(),
				txtSmtpServer.Text.Trim(),txtSmtpAccount.Text.Trim(),txtSmtpPassword.Text.Trim()!=""?txtSmtpPassword.Text.Trim():config.SmtpPassword,txtSmtpMailbox.Text.Trim(),txtSmtpPort.Text.Trim(),ddlSmtpValidation.SelectedValue=="1" ? true : false,"","",
				int.Parse(ddlScores.SelectedValue),ddlShopStop.SelectedValue=="1" ? false : true,txtShopStopWords.Text.Trim(),ddlUseCache.SelectedValue=="1" ? true : false,int.Parse(txtCacheTime.Text.Trim()),ddlLinkAllowApply.SelectedValue=="1" ? true : false,int.Parse(txtLinkLogoWidth.Text.Trim()),int.Parse(txtLinkLogoHeight.Text.Trim()),
				"",0,0,
				int.Parse(txtBulletinSizeInIndex.Text.Trim()),int.Parse(txtNewProductSizeInIndex.Text.Trim()),int.Parse(txtHotProductSizeInIndex.Text.Trim()),int.Parse(txtCommendProductSizeInIndex.Text.Trim()),int.Parse(txtDiscountProductSizeInIndex.Text.Trim()),
				ddlLanguages.SelectedValue,ddlTemplates.SelectedValue,ftbAD.Text,(rb1.Checked) ? 1 : ((rb2.Checked) ? 2 : 3),setting,ddlhtml.SelectedValue,txtsafecode.Text.Trim(),tmpPhoneMessage, uKeyEnabled ,ddlMemberShowPrice.SelectedItem.Value=="1" ? true : false,txtDefaultCategory.Text.Trim(),int.Parse(txtMemberMaxAdrressCount.Text.Trim()),(rblWatermark.SelectedValue=="0") ? false : true,byte.Parse(rblPosition.SelectedValue),double.Parse(txtTransparent.Text.Trim()));

			// Outside html mode, the generated ../Index.html is deleted.
			if(ddlhtml.SelectedValue != "html")
			{
				string vFile = Server.MapPath("../Index.html");
				File.Delete(vFile);
			}

			//获取Stream对象
			System.Web.HttpPostedFile myFile=File1.PostedFile;
			// An optional watermark upload. Only a .gif extension, in any letter case, is
			// accepted, and it is saved as waterImage_b.gif in the site's Upload folder, replacing
			// any earlier file with that name.
			if(myFile.ContentLength>0) //上传文件
			{
				//获取上传文件类型
				String fileType=System.IO.Path.GetExtension(myFile.FileName);
				if(fileType.ToLower()==".gif")
				{
					string fileName="waterImage_b.gif";
					File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+fileName);
									
				}
				else
				{
					Response.Write(Utils.ShowMsg("请上传.gif图片"));
					Response.Write(Utils.Redirect("SystemConfig.aspx"));
					Response.End();
					return;
				}
			}

			#region 会员注册功能关闭,清空会员购物车或收藏夹
			// StorageAlert 2 empties member shopping carts; 3 empties carts and also favorites.
			if(rb2.Checked)
			{
				//清空会员购物车
				ShoppingCartDB cart=new ShoppingCartDB();
				cart.RemoveItem();
			}
			if(rb3.Checked)
			{
				//清空会员购物车
				ShoppingCartDB cart=new ShoppingCartDB();
				cart.RemoveItem();

				//清空会员收藏夹
				FavoriteDB favorite=new FavoriteDB();
				favorite.DeleteFavorite();
			}
			#endregion


			//写操作日志文件
			EventLogDB eventLogDB=new EventLogDB();
			eventLogDB.AddEventLog(CurrentAdmin.AdminID,CurrentAdmin.AdminName,1,13,"修改系统设置",Request.UserHostAddress,DateTime.Now);

			//更新系统设置，清除所有缓存
			RemoveAllCaches();
			// The language is compared with the value captured before the save. If it changed in
			// html mode, the admin is sent to rebuild the static pages. If it changed otherwise,
			// no message is written. If it is unchanged, the page shows success and reloads.
			if(ddlLanguages.SelectedValue != tmpOldLanguage)//语言改变，重新进行整站静态化
			{
				if(ddlhtml.SelectedValue=="html")
				{
					Response.Write(Utils.ShowMsg("前台语言已改变，请重新进行整站静态化！"));
					Response.Write(Utils.Redirect("CreateStaticPage.aspx"));
				}
			}
			else
			{
				Response.Write(Utils.ShowMsg("修改成功"));
				Response.Write(Utils.Redirect("SystemConfig.aspx"));
			}
		}

		/// <summary>
		/// Removes each cache entry that IncludeInList accepts, with every removal in its own try
		/// so that one failure does not stop the loop. Then it writes the current time into
		/// allpages.txt in the folder named by the CachePath app setting, again on a best-effort
		/// basis.
		/// </summary>
		private void RemoveAllCaches()
		{
			System.Collections.IDictionaryEnumerator CacheEnum=Cache.GetEnumerator();
			while (CacheEnum.MoveNext())
			{
				try
				{
					if (IncludeInList(CacheEnum.Key.ToString()))
					{
						Cache.Remove(CacheEnum.Key.ToString());
					}
				}
				catch{}
			}

			//创建过期文件
			try
			{
				string strFileName=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
				FileStream fs=new FileStream(strFileName,FileMode.OpenOrCreate,FileAccess.Write);
				BinaryWriter bw=new BinaryWriter(fs);
				bw.Write(System.DateTime.Now.ToString());
				bw.Close();
				fs.Close();
			}
			catch{}
		}

		private bool IncludeInList(string text)
		{
			// A key is kept (false) when its first 7 characters match "ISAPIWo" or its first 6
			// match "System", ignoring case. Every other key returns true and is removed. For
			// example, "systemX" gives false and "ProductList" gives true.
			return string.Compare(text,0,"ISAPIWo",0,7,true)==0 ? false : string.Compare(text,0,"System",0,6,true)==0 ? false : true;
		}

		#region 会员注册功能是否需要客户经理
		/// <summary>
		/// Runs on postback and shows the two manager radio buttons only when the option is "1".
		/// btnSave_Click reads RadioButton1.Checked whatever their visibility.
		/// </summary>
		protected void Dropdownlist1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(Dropdownlist1.SelectedValue=="0")
			{
				RadioButton1.Visible=false;
				RadioButton2.Visible=false;
			}
			if(Dropdownlist1.SelectedValue=="1")
			{
				RadioButton1.Visible=true;
				RadioButton2.Visible=true;
			}
		}
		#endregion

		#region 安全码管理

		protected void lkb_code_Click(object sender, System.EventArgs e)
		{
			// Generates a code the same way as the AJAX GetSafeCode action but puts it into
			// txtsafecode. The code is stored at once, before Save; a later Save also writes
			// txtsafecode.
			string strRndCode = Utils.Rndnum( 12 );
			string safecode = Utils.EncryptionString(strRndCode, 32);

			configDB.UpdateSafeCode(safecode);
			txtsafecode.Text=safecode;
		}
		#endregion
	}
}
