/*
 * Serves the advertisement admin page. Page_Load first requires the current admin's Power string
 * to contain "AD", then picks a mode from the query string. Without ADID it lists ad categories in
 * a repeater and the category-1 ads in dgList, deletes the ad named by DADID if present, and fills
 * the site ad-type dropdown. With ADID it fills the edit form, where ADID "0" means a new ad.
 * Saving, cancelling and deleting all send the browser back to AD.aspx with the ad's category in
 * the d parameter.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;

	using MeltaRo.Utility;


	/// <summary>
	/// 广告管理
	/// </summary>
	public class AD : AdminBase
	{
		/// <summary>
		/// Remote source of the site ad-type list that BindMeltaRoADType reads.
		/// </summary>
		private MeltaRo.xpshopwebsite.MeltaRoWebSite meltaroWebSite = new MeltaRo.xpshopwebsite.MeltaRoWebSite();
		private ADDB adDB = new ADDB();
		private ADCategoryDB adcDB = new ADCategoryDB();
		protected System.Web.UI.WebControls.DataGrid dgList;
		//----商城固定广告
		protected FreeTextBoxControls.FreeTextBox ftbContent;

		protected System.Web.UI.WebControls.Button btnSaveType;

		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.CheckBox cbOpen;
		protected System.Web.UI.WebControls.TextBox txtWidth;
		protected System.Web.UI.WebControls.TextBox txtHigth;
		protected System.Web.UI.WebControls.TextBox txtTop;
		protected System.Web.UI.WebControls.TextBox txtLeft;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected System.Web.UI.WebControls.DataGrid dgCustomADList;
		protected System.Web.UI.WebControls.DropDownList ddlAdType;

		protected System.Web.UI.WebControls.DropDownList ddlMeltaRoADType;
		protected System.Web.UI.WebControls.DataGrid dgLeftAdList;
		protected System.Web.UI.WebControls.Literal ltrAction;
		protected System.Web.UI.WebControls.Repeater rptADCategory;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Built on every request, postbacks included, from the VirtualDir app setting, the
			// base class config path and the upload folder.
			this.ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+this.config.Path + "upload/uploadfiles";
			//Put user code to initialize the page here
			AdminDB admin=new AdminDB();
            // The check is a substring search on the Power text, so it passes whenever "AD"
            // appears anywhere in it. On failure the denial message and a redirect to Main.aspx
            // are written, and Response.End stops the page.
            if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AD")<0)
			{Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));Response.Write(WebUtils.Redirect("Main.aspx"));Response.End();}
			if (!IsPostBack)
			{
				if (Request.QueryString["ADID"]!=null)
				{
					// The category list must be filled before BindAdInfo, because edit mode sets
					// ddlAdType.SelectedValue, and that throws if the stored type is not among the
					// items.
					BindADCategory();
					BindAdInfo();
				}
				else
				{
					BindRpADCategory();
					this.BindStaticADs();
						
					dgCustomADListDelete();
					BindMeltaRoADType();
					// The editor is shown only in edit mode.
					this.ftbContent.Visible=false;
				}
			}
		}

		private void BindADCategory()
		{
			this.ddlAdType.Items.Clear();
			
			SqlDataReader reader=adcDB.GetADCategorys();	

			while(reader.Read())
			{
				ListItem add=new ListItem(reader["ADCategoryName"].ToString(),reader["ADCategoryID"].ToString());
				this.ddlAdType.Items.Add(add);
			}
			reader.Close();
		}

		/// <summary>
		/// Expects the remote list as pairs joined by '|', each written "name,id". For "A,1|B,2"
		/// with a configured type of 2, two items are added and B is selected. Any failure, such as
		/// a pair without a comma, is swallowed and leaves whatever items were already added.
		/// </summary>
		private void BindMeltaRoADType()
		{
			try
			{
				ConfigDB configDB=new ConfigDB();
				int meltaroADTypeID=configDB.GetMeltaRoADType();
				string meltaroADType=meltaroWebSite.GetMeltaRoADType();
				this.ddlMeltaRoADType.Items.Clear();
				foreach(string siteADType in meltaroADType.Split('|'))
				{
					string[] ADType=siteADType.Split(',');
					ListItem li=new ListItem(ADType[0],ADType[1]);
					this.ddlMeltaRoADType.Items.Add(li);
					if (meltaroADTypeID.ToString()==ADType[1])
						li.Selected=true;
				}
			}
			catch{}
		}

		private void BindAdInfo()
		{
			// ADID "0" opens a blank form for a new ad; any other value must parse as an integer
			// ad ID.
			if(Request.QueryString["ADID"] != "0")
			{
				ADDetails addetails=adDB.GetADDetails(int.Parse(Request.QueryString["ADID"]));
				txtHigth.Text=addetails.ADHight.ToString();
				txtName.Text=addetails.Name;
				txtWidth.Text=addetails.ADWidth.ToString();
				txtTop.Text=addetails.ADTop.ToString();
				txtLeft.Text=addetails.ADLeft.ToString();
				this.ftbContent.Text=addetails.Content;
				cbOpen.Checked=addetails.IsOpen;
				this.ddlAdType.SelectedValue=addetails.AdType.ToString();
				// The type is locked so an edited ad keeps its category; btnSave_Click never
				// passes a type when updating.
				this.ddlAdType.Enabled=false;
			}
			else
			{
				ltrAction.Text="添加";
				txtName.Text="";
				this.ftbContent.Text="";
				cbOpen.Checked=false;
				this.ddlAdType.Items.Clear();
				// Replaces the list filled in Page_Load with the one from GetADCategoryss, so the
				// add form offers that set instead.
				SqlDataReader reader=adcDB.GetADCategoryss();
				while(reader.Read())
				{
					ListItem add=new ListItem(reader["ADCategoryName"].ToString(),reader["ADCategoryID"].ToString());
					this.ddlAdType.Items.Add(add);
				}
				reader.Close();

			}
		}

		public void BindRpADCategory()
		{
			SqlDataReader reader=adcDB.GetADCategoryss();
			this.rptADCategory.DataSource=reader;
			this.rptADCategory.DataBind();
			reader.Close();
		}

		/// <summary>
		/// Category 1 ads are always bound here, which is why BindCustomADss returns null for "1".
		/// </summary>
		private void BindStaticADs()
		{	
			SqlDataReader reader=adDB.GetADs(1);
			this.dgList.DataSource=reader;
			this.dgList.DataBind();
			reader.Close();

			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Returns an open reader over the given category's ads and leaves closing it to the
		/// caller. Null, empty or "1" yields null, and a non-numeric ID makes int.Parse throw.
		/// </summary>
		public SqlDataReader BindCustomADss(string CateID)
		{
			if (CateID!=null&&CateID!=""&&CateID!="1")
			{
				int cateid=int.Parse(CateID);
				
					return this.adDB.GetADs(cateid);
			}
			else return null;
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
			this.btnSaveType.Click += new System.EventHandler(this.btnSaveType_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgCustomADListDelete()
		{
			if(Request.QueryString["DADID"]!=null)
			{
				
				// The category is looked up before DeleteAD so that the redirect can return to
				// that category's list after the row is gone.
				int DADID=int.Parse(Request.QueryString["DADID"].ToString());
				ADDB addb=new ADDB();
				int ADCateid=addb.GetADCategoryIDByAdid(DADID);
				addb.DeleteAD(DADID);		
	
				
				Response.Write(WebUtils.Redirect("AD.aspx?d="+ADCateid));
			}
		}

		private void btnSaveType_Click(object sender, System.EventArgs e)
		{
			ConfigDB co=new ConfigDB();
			// Saves the chosen site ad type to config; the selected value is the id part of a pair
			// from BindMeltaRoADType.
			co.UpdateMeltaRoADType(int.Parse(this.ddlMeltaRoADType.SelectedValue));
			Response.Write(WebUtils.ShowMsg("操作成功"));
			Response.Write(WebUtils.Redirect("AD.aspx"));

		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{		
				// Stays 0 in the ADID "3" branch, so that save returns to AD.aspx?d=0.
				int lastpage=0;	

				// ADID "0" adds an ad with zero size and position. "3" updates using the four size
				// and position boxes. Any other ID updates with those values set to 0. Any parse
				// error, for example "abc" in the width box, lands in the catch and only shows the
				// input-error message.
				if (Request.QueryString["ADID"]=="0")
				{
					adDB.AddAD(txtName.Text.Trim(),this.ftbContent.Text,0,0,0,0,cbOpen.Checked,int.Parse(this.ddlAdType.SelectedValue));
					
					lastpage=int.Parse(this.ddlAdType.SelectedValue);
				}
				else if(Request.QueryString["ADID"]=="3")
				{
					adDB.UpdateAD(int.Parse(Request.QueryString["ADID"]),txtName.Text.Trim(),this.ftbContent.Text,int.Parse(txtWidth.Text.Trim()),int.Parse(txtHigth.Text.Trim()),int.Parse(txtTop.Text.Trim()),int.Parse(txtLeft.Text.Trim()),cbOpen.Checked);
				}
				else
				{
					adDB.UpdateAD(int.Parse(Request.QueryString["ADID"]),txtName.Text.Trim(),this.ftbContent.Text,0,0,0,0,cbOpen.Checked);
					lastpage=int.Parse(this.ddlAdType.SelectedValue);
				}
				Response.Write(WebUtils.ShowMsg("操作成功"));
				Response.Write(WebUtils.Redirect("AD.aspx?d="+lastpage));
			}
			catch 
			{
				WebUtils.ShowMsg2(this,"输入不正确");
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Takes the category from ddlAdType, so it relies on the list still having items after
			// the postback.
			int lastpage=int.Parse(this.ddlAdType.SelectedValue);
			Response.Redirect("AD.aspx?d="+lastpage);
		}

	}
}
