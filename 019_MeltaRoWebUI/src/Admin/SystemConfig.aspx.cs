using System;
using System.Collections;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// 系统管理--系统配置
	/// </summary>
	public class SystemConfig : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtSiteName;
		protected System.Web.UI.WebControls.TextBox txtSiteUrl;
		protected System.Web.UI.WebControls.TextBox txtLinkman;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtCompanyName;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtPostalcode;
		protected System.Web.UI.WebControls.DropDownList ddlLanguages;
		protected System.Web.UI.WebControls.DropDownList ddlScores;
		protected System.Web.UI.WebControls.DropDownList ddlUseCache;
		protected System.Web.UI.WebControls.DropDownList ddlTemplates;
		protected System.Web.UI.WebControls.TextBox txtCacheTime;
		protected System.Web.UI.WebControls.TextBox txtSmtpServer;
		protected System.Web.UI.WebControls.TextBox txtSmtpAccount;
		protected System.Web.UI.WebControls.TextBox txtSmtpMailbox;
		protected System.Web.UI.WebControls.TextBox txtSmtpPassword;
		protected System.Web.UI.WebControls.TextBox txtSmtpPort;
		protected System.Web.UI.WebControls.DropDownList ddlSmtpValidation;
		protected System.Web.UI.WebControls.TextBox txtLogo;
		protected System.Web.UI.WebControls.DropDownList ddlShopStop;
		protected System.Web.UI.WebControls.TextBox txtShopStopWords;
		protected System.Web.UI.WebControls.TextBox txtProductPageSize;
		protected System.Web.UI.WebControls.DropDownList ddlLinkAllowApply;
		protected System.Web.UI.WebControls.TextBox txtLinkLogoHeight;
		protected System.Web.UI.WebControls.TextBox txtLinkLogoWidth;
		protected System.Web.UI.WebControls.TextBox txtCommendProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtHotProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtNewProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtDiscountProductSizeInIndex;
		protected System.Web.UI.WebControls.TextBox txtDateFormat;
		protected System.Web.UI.WebControls.TextBox txtSiteTitle;
		protected System.Web.UI.WebControls.TextBox txtHeadAd;
		protected System.Web.UI.WebControls.TextBox txtMetaDesc;
		protected System.Web.UI.WebControls.TextBox txtMetaKeywords;
		protected System.Web.UI.WebControls.TextBox txtMarkUnit;
		protected System.Web.UI.WebControls.TextBox txtBulletinSizeInIndex;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected FreeTextBoxControls.FreeTextBox ftbLogo;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.RadioButton rb1;
		protected System.Web.UI.WebControls.RadioButton rb2;
		protected System.Web.UI.WebControls.RadioButton rb3;
		protected System.Web.UI.WebControls.CheckBox cbxSendBugs;
		protected System.Web.UI.WebControls.DropDownList ddlReviewPass;
		protected FreeTextBoxControls.FreeTextBox ftbCopyright;
		protected System.Web.UI.WebControls.DropDownList ddlCode;
		/// <summary>
		/// Shared by Page_Load and btnSave_Click; both read and write record 1 through it.
		/// </summary>
		ConfigDB configDB=new ConfigDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB ad= new AdminDB();
			// Power is searched as a plain substring, so any power string containing SystemConfig
			// passes. Response.End stops the request after the alert and redirect script are
			// written.
			if(ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("SystemConfig")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			// Attaches client-side handlers named ShopStop and CacheTime that run when these
			// dropdowns change.
			ddlShopStop.Attributes.Add("onchange","ShopStop()");
			ddlUseCache.Attributes.Add("onchange","CacheTime()");

			//初始化编辑器
			ftbCopyright.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
            // All three rich-text editors get the same toolbar and an image gallery under
            // VirtualDir plus upload/uploadfiles. This runs on every request, postbacks included.
            ftbCopyright.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] + "upload/uploadfiles";
			ftbAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
            ftbAD.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] + "upload/uploadfiles";
			ftbLogo.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
            ftbLogo.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] + "upload/uploadfiles";

			// Loading only on the first request keeps posted edits from being overwritten before
			// btnSave_Click reads them.
			if(!IsPostBack)
			{
				TemplateDB td=new TemplateDB();
				
				ddlTemplates.Items.Clear();
				// Templates must be bound before the stored TemplateFolder is selected below. The
				// reader is closed right after binding.
				SqlDataReader  dr= td.GetTemplates();
				this.ddlTemplates.DataSource=dr;
				this.ddlTemplates.DataTextField="Name";
				this.ddlTemplates.DataValueField="Folder";		
				this.ddlTemplates.DataBind();
				dr.Close();


				ConfigDetails cd= configDB.GetConfigDetails(1);
				//零售门户管理器配置
				txtSiteName.Text=cd.SiteName;
				txtSiteUrl.Text=cd.SiteUrl;
				txtCompanyName.Text=cd.CompanyName;  
				txtLinkman.Text=cd.Linkman;  
				txtPhone.Text=cd.Phone;  
				txtMobile.Text=cd.Mobile;  
				txtEmail.Text=cd.Email;  
				txtPostalcode.Text=cd.Postalcode; 
				txtAddress.Text=cd.Address; 
				ftbCopyright.Text=cd.Copyright;
				// Booleans travel through the dropdowns as 1 and 0, and btnSave_Click maps 1 back
				// to true.
				ddlShopStop.SelectedValue = cd.ShopStop?"1":"0";
				txtShopStopWords.Text=cd.ShopStopWords;
				ddlScores.SelectedValue=cd.MarkUnit.ToString();
				ddlLanguages.SelectedValue=cd.Language.Trim();
				// SelectedValue throws when the stored folder is not in the list. The exception is
				// swallowed and the list keeps its default selection.
				try
				{
					ddlTemplates.SelectedValue=cd.TemplateFolder.ToString();
				}
				catch{}
				ddlUseCache.SelectedValue = cd.UseCache?"1":"0";
				txtCacheTime.Text=cd.CacheTime.ToString();
				txtProductPageSize.Text=cd.ProductPageSize.ToString();
				ddlLinkAllowApply.SelectedValue = cd.LinkAllowApply ? "1":"0";
				txtLinkLogoHeight.Text=cd.LinkLogoHeight.ToString();
				txtLinkLogoWidth.Text=cd.LinkLogoWidth.ToString();

				//邮箱设置
				txtSmtpServer.Text=cd.SmtpServer;
				txtSmtpAccount.Text=cd.SmtpAccount;
				txtSmtpMailbox.Text=cd.SmtpMailbox; 
				txtSmtpPassword.Text=cd.SmtpPassword;
				txtSmtpPort.Text=cd.SmtpPort;
				ddlSmtpValidation.SelectedValue = cd.SmtpValidate?"1":"0";
				//Page Setting
				txtSiteTitle.Text=cd.SiteTitle;  
				ftbLogo.Text=cd.SiteLogo; 
				ftbAD.Text=cd.DefaultHeadAD;
				txtMetaDesc.Text=cd.MetaDescription;
				txtMetaKeywords.Text=cd.MetaKeywords;
				txtBulletinSizeInIndex.Text=cd.BulletinSizeInIndex.ToString();
				txtCommendProductSizeInIndex.Text=cd.CommendProductSizeInIndex.ToString();
				txtHotProductSizeInIndex.Text=cd.HotProductSizeInIndex.ToString();
				txtNewProductSizeInIndex.Text=cd.NewProductSizeInIndex.ToString();
				txtDiscountProductSizeInIndex.Text = cd.DiscountProductSizeInIndex.ToString();
				// StorageAlert values 1, 2 and 3 each select one radio button; any other value
				// leaves all three unchecked.
				rb1.Checked = cd.StorageAlert==1?true:false;
				rb2.Checked = cd.StorageAlert==2?true:false;
				rb3.Checked = cd.StorageAlert==3?true:false;
				try
				{
					// Settings is split on |, with position 0 feeding ddlReviewPass and position 3
					// feeding ddlCode; for 1|a|b|2 that selects 1 and 2. A missing position or
					// unknown value falls back to the first review item, and for ddlCode leaves
					// the selection unchanged.
					ddlReviewPass.SelectedValue = cd.Settings.Split('|')[0].ToString();
				}
				catch
				{
					ddlReviewPass.SelectedIndex=0;
				}
				try
				{
					ddlCode.SelectedValue = cd.Settings.Split('|')[3].ToString();
				}
				catch{}				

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
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("main.aspx");
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Required fields are compared untrimmed, so text of only spaces passes here and then
			// fails the numeric parse below. Cache time is not required but is still parsed.
			if(txtSiteName.Text==""||txtProductPageSize.Text==""||txtLinkLogoHeight.Text==""||txtLinkLogoWidth.Text==""||txtBulletinSizeInIndex.Text==""||txtCommendProductSizeInIndex.Text==""||txtHotProductSizeInIndex.Text==""||txtNewProductSizeInIndex.Text==""||txtDiscountProductSizeInIndex.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("带*项必须填写"));
				return;
			}
			try
			{
				// These parses only validate. The same texts are parsed again as UpdateConfig
				// arguments and cannot fail there once this block succeeds.
				int.Parse(txtCacheTime.Text.Trim());
				int.Parse(txtLinkLogoWidth.Text.Trim());
				int.Parse(txtLinkLogoHeight.Text.Trim());
				int.Parse(txtProductPageSize.Text.Trim());
				int.Parse(txtBulletinSizeInIndex.Text.Trim());
				int.Parse(txtNewProductSizeInIndex.Text.Trim());
				int.Parse(txtHotProductSizeInIndex.Text.Trim());
				int.Parse(txtCommendProductSizeInIndex.Text.Trim());
				int.Parse(txtDiscountProductSizeInIndex.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("数字项填写不正确，请检查"));
				return;
			}
			configDB.UpdateSettings();
			// Settings is re-read from record 1 so that positions other than 0 and 3 are written
			// back unchanged.
			string settings = configDB.GetConfigDetails(1).Settings;
			string[] strAry = settings.Split('|');
			string strSettings = "";
			strAry[0] = ddlReviewPass.SelectedItem.Value.ToString();
			try
			{
				// With fewer than four parts, position 3 does not exist. The
				// IndexOutOfRangeException is swallowed and the ddlCode value is not saved.
				strAry[3] = ddlCode.SelectedItem.Value.ToString();
			}
			catch{}

			// Every part is followed by |, so 1|a|b|2 with review 0 and code 5 becomes 0|a|b|5|.
			for(int i=0;i<strAry.Length;i++)
			{
				strSettings = strSettings + strAry[i].ToString() +"|";
			}
			// Arguments are positional and must follow UpdateConfig's parameter order; the literal
			// empty strings and 0 are written into their slots as given. The storage alert is rb1
			// → 1, rb2 → 2, otherwise 3. After saving it also drives cleanup: 2 removes shopping
			// cart items, and 3 removes cart items and favourites.
			configDB.UpdateConfig(1,
				//零售门户管理器配置
				txtSiteName.Text.Trim(),
				txtSiteUrl.Text.Trim(),
				txtCompanyName.Text.Trim(),
				txtLinkman.Text.Trim(),
				txtPhone.Text.Trim(),
				txtMobile.Text.Trim(),
				txtEmail.Text.Trim(),
				txtPostalcode.Text.Trim(),
				txtAddress.Text.Trim(),
				ftbLogo.Text.Trim(),
				txtSiteTitle.Text.Trim(),
				txtMetaDesc.Text.Trim(),
				txtMetaKeywords.Text.Trim(),
				ftbCopyright.Text.Trim(),
				//邮件发送设置
				txtSmtpServer.Text.Trim(),
				txtSmtpAccount.Text.Trim(),
				txtSmtpPassword.Text.Trim(),
				txtSmtpMailbox.Text.Trim(),
				txtSmtpPort.Text.Trim(),
				ddlSmtpValidation.SelectedValue=="1"?true:false,
				"",
				"",
				//其他选项
				int.Parse(ddlScores.SelectedValue),
				ddlShopStop.SelectedValue=="1"?true:false,
				txtShopStopWords.Text.Trim(),
				ddlUseCache.SelectedValue=="1"?true:false,
				int.Parse(txtCacheTime.Text.Trim()),
				ddlLinkAllowApply.SelectedValue=="1"?true:false,
				int.Parse(txtLinkLogoWidth.Text.Trim()),
				int.Parse(txtLinkLogoHeight.Text.Trim()),
				"",
				0,
				int.Parse(txtProductPageSize.Text.Trim()),
				int.Parse(txtBulletinSizeInIndex.Text.Trim()),
				int.Parse(txtNewProductSizeInIndex.Text.Trim()),
				int.Parse(txtHotProductSizeInIndex.Text.Trim()),
				int.Parse(txtCommendProductSizeInIndex.Text.Trim()),
				int.Parse(txtDiscountProductSizeInIndex.Text.Trim()),
				ddlLanguages.SelectedValue,
				ddlTemplates.SelectedValue,
				ftbAD.Text,
				rb1.Checked?1:(rb2.Checked?2:3),
				strSettings);

			//判断是否清空购物车
			if(rb2.Checked==true)
				(new MeltaRo.Utility.ShoppingCartDB()).RemoveItem();
			//判断是否清空收藏夹
			if(rb3.Checked==true)
			{
				(new MeltaRo.Utility.ShoppingCartDB()).RemoveItem();
				(new MeltaRo.Utility.FavoriteDB()).DeleteFavorite();
			}
			
			//重新生成网页版权信息和系统版本号
			configDB.UpdateCopyright();
			configDB.UpdateLicense();

			//清空所有缓存
			this.RemoveAllCaches();

			// The success text is written only after all cache entries accepted by IncludeInList
			// have been removed.
			Response.Write("<font color=red>修改成功</font>");
			
		}
		/// <summary>
		/// Walks the application Cache and removes every entry whose key IncludeInList accepts.
		/// Each removal sits in its own try, so one failing key does not end the loop.
		/// </summary>
		private void RemoveAllCaches()
		{
			System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();

			while(CacheEnum.MoveNext())
			{
				try
				{
					if(this.IncludeInList(CacheEnum.Key.ToString()))
					{
						Cache.Remove(CacheEnum.Key.ToString());		
					}			
				}
				catch{}
			}//end while
		}
		/// <summary>
		/// Accepts a key unless its first seven characters are ISAPIWo or its first six are System,
		/// ignoring case. For example, SystemCache is kept while ProductList is removed. A short
		/// key such as Sys differs from System and is removed.
		/// </summary>
		private bool IncludeInList(string text)
		{
			return string.Compare(text,0,"ISAPIWo",0,7,true)!=0 && string.Compare(text,0,"System",0,6,true)!=0 ;
	
		}

	}
}
