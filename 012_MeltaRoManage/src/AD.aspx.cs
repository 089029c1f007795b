/*
 * Admin page for advertisements, open only with the AD permission. On first load the query string
 * picks the mode. With ADID, the page fills the category drop-down and then the edit form. Without
 * it, the page lists the categories in the repeater and the built-in ads, handles a DADID
 * deletion, fills the system ad type list from meltaroWebSite, and hides the editor. Saving writes
 * through adDB, then writes a message and a redirect script back to AD.aspx with d set to a
 * category id. BindADCategory must run before BindAdInfo, because BindAdInfo selects the ad's type
 * in ddlAdType and that value must already be an item there.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// AD 的摘要说明。
	/// </summary>
	public class AD : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Repeater rptADCategory;
        protected System.Web.UI.WebControls.DropDownList ddlMeltaRoADType;
		//保存系统广告设置
		protected System.Web.UI.WebControls.Button btnSaveType;
		//广告编辑、添加
		protected System.Web.UI.WebControls.Literal ltrAction;
		protected System.Web.UI.WebControls.TextBox txtName;

		protected System.Web.UI.WebControls.DropDownList ddlAdType;
		protected System.Web.UI.WebControls.CheckBox cbOpen;

		protected System.Web.UI.WebControls.TextBox txtWidth;
		protected System.Web.UI.WebControls.TextBox txtTop;
		protected System.Web.UI.WebControls.TextBox txtHigth;
		protected System.Web.UI.WebControls.TextBox txtLeft;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.DataGrid dgCustomADList;
		protected System.Web.UI.WebControls.DataGrid dgLeftAdList;
        /// <summary>
        /// Source of the system ad type list: a '|'-separated string of 'name,value' pairs, e.g.
        /// "A,1|B,2" gives two items with values "1" and "2".
        /// </summary>
        private xpshopwebsite.MeltaRoWebSite meltaroWebSite = new xpshopwebsite.MeltaRoWebSite();
		private ADDB adDB = new ADDB();
		private ADCategoryDB adcDB = new ADCategoryDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(base.CurrentAdmin.Powers.AD);
			// Built from the VirtualDir app setting plus config.Path, and set on every request,
			// postbacks included, so the editor's gallery is always configured.
			ftbContent.ImageGalleryPath =  System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			if (!IsPostBack)
			{
				//绑定
				if(this.Request.QueryString["ADID"]!=null)
				{
					this.BindADCategory();
					this.BindAdInfo();
				}
				else
				{
					this.BindRpADCategory();
					this.BindStaticADs();//绑定内置广告
					// Runs only in list mode; when DADID is present it deletes that ad and writes
					// a redirect back to the list.
					this.dgCustomADListDelete();
					this.BindMeltaRoADType();
					this.ftbContent.Visible=false;
				}
			}
		}

		/// <summary>
		/// Rebuilds ddlAdType from scratch, showing the category name and using the category id as
		/// the value; the reader is closed once it is used up.
		/// </summary>
		private void BindADCategory()
		{
			this.ddlAdType.Items.Clear();
			System.Data.SqlClient.SqlDataReader dr = adcDB.GetNormalCategorys();
			while (dr.Read())
			{
				ListItem li = new ListItem(dr["ADCategoryName"].ToString(),dr["ADCategoryID"].ToString());	
				ddlAdType.Items.Add(li);
			}
			dr.Close();
		}

		/// <summary>
		/// 绑定系统广告类型
		/// </summary>
		private void BindMeltaRoADType()
		{
			// Any exception is swallowed, for example an entry with no comma throwing on
			// newADType[1]; the items added before the failure stay in the list.
			try
			{
                ConfigDB config = new ConfigDB();
				int MeltaRoADType = config.GetMeltaRoADType();
                string ADTypes = meltaroWebSite.GetMeltaRoADType();
				this.ddlMeltaRoADType.Items.Clear();
				foreach(string ADType in ADTypes.Split('|'))
				{
					string[] newADType = ADType.Split(',');
					ListItem li = new ListItem(newADType[0].ToString(),newADType[1].ToString());	
					ddlMeltaRoADType.Items.Add(li);
					// Compared as strings, so with a stored type of 2 the item whose value is "2"
					// is preselected.
					if (MeltaRoADType.ToString()==newADType[1].ToString())
					{
						li.Selected = true;
					}
				}
			}
			catch
			{
			}
		}

		private void BindAdInfo()
		{
			// ADID "0" means add mode and only resets the caption and fields; any other value is
			// parsed as an ad id, and a non-numeric one throws.
			if(Request.QueryString["ADID"]!="0")
			{
				ADDetails adDetail=adDB.GetADDetails(int.Parse(Request.QueryString["ADID"]));
				this.txtHigth.Text=adDetail.ADHight.ToString();
				this.txtName.Text =adDetail.Name;
				this.txtWidth.Text=adDetail.ADWidth.ToString();
				this.txtTop.Text=adDetail.ADTop.ToString();
				this.txtLeft.Text=adDetail.ADLeft.ToString();
				this.ftbContent.Text=adDetail.Content;
				this.cbOpen.Checked=adDetail.IsOpen ;
				// The type is shown but locked, so an existing ad cannot move to another category.
				this.ddlAdType.SelectedValue=adDetail.AdType.ToString();
				this.ddlAdType.Enabled=false;
			}
			else
			{
				this.ltrAction.Text="添加";
				this.txtName.Text="";
				this.ftbContent.Text="";
				this.cbOpen.Checked=false;
			}
		}

		/// <summary>
		/// 绑定自定义广告类别 rptADCategory
		/// </summary>
		public void BindRpADCategory()
		{
			// The reader is bound and then closed; the repeater's items get their ad lists through
			// BindCustomADss.
			System.Data.SqlClient.SqlDataReader dr = adcDB.GetADCategoryss();
			rptADCategory.DataSource = dr;
			rptADCategory.DataBind();
			dr.Close();
		}	

		/// <summary>
		/// 绑定系统固定广告 dgList
		/// </summary>
		private void BindStaticADs()
		{
			// Category 1 is listed here, while BindCustomADss returns null for "1", so ads of
			// category 1 only ever appear in this grid.
			System.Data.SqlClient.SqlDataReader dr = adDB.GetADs(1);//根据广告标识获取广告
			this.dgList.DataSource =dr;
			this.dgList.DataBind();
			dr.Close();
			// Row attributes are added after DataBind because the grid has no Items until binding.
			for(int i=0;i<this.dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}
		}

		/// <summary>
		/// 根据广告分类加载对应广告列表　通过repeater调用
		/// </summary>
		/// <param name="CateID">广告分类标识</param>
		/// <returns></returns>
		public System.Data.SqlClient.SqlDataReader BindCustomADss(string CateID)
		{
			// Example: "5" returns GetADs(5); null, "" and "1" return null; a non-numeric id makes
			// int.Parse throw.
			if(CateID != null && CateID != "" && CateID != "1")//不为空,不为零,也不为自定义分类时，加　[自定义广告]
			{
				int categoryId = int.Parse(CateID);
				return adDB.GetADs(categoryId);
			}
			else
			{
				return null;
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}

		private void dgCustomADListDelete()
		{
			// The category is read before DeleteAD so the redirect can return to that category's
			// list through d=c.
			if (Request.QueryString["DADID"] != null)
			{
				int adID =int.Parse(Request.QueryString["DADID"].ToString());
				ADDB adDB = new ADDB();
				int c = adDB.GetADCategoryIDByAdid(adID);
				adDB.DeleteAD(adID);
				Response.Write(Utils.Redirect("AD.aspx?d="+c));
			}
		}

		#endregion


		
		/// <summary>
		/// 保存系统广告设置
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnSaveType_Click(object sender, System.EventArgs e)
		{
            ConfigDB config = new ConfigDB();
			// With an empty list SelectedValue is "" and int.Parse throws; nothing catches it
			// here.
			config.UpdateMeltaRoADType(int.Parse(ddlMeltaRoADType.SelectedValue));
			Response.Write(Utils.ShowMsg("操作成功"));
			Response.Write(Utils.Redirect("AD.aspx"));
		}

		/// <summary>
		/// 保存编辑后信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// id becomes the d value of the redirect; on the ADID "3" path it stays 0.
			int id =0;
			try
			{
				int result=0; 
				// New ads are stored with zero width, height, top and left under the selected
				// category.
				if (Request.QueryString["ADID"] == "0")//添加
				{
                    adDB.AddAD(txtName.Text.Trim(), ftbContent.Text, 0, 0, 0, 0, cbOpen.Checked, int.Parse(ddlAdType.SelectedValue));
					id = int.Parse(ddlAdType.SelectedValue);
				}
				else
				{
					// Only ADID "3" saves the size and position typed into the text boxes; every
					// other ad is updated with zeros for them.
					if(Request.QueryString["ADID"]=="3")
					{
						result = adDB.UpdateAD(int.Parse(Request.QueryString["ADID"]), txtName.Text.Trim(), ftbContent.Text, int.Parse(txtWidth.Text.Trim()), int.Parse(txtHigth.Text.Trim()), int.Parse(txtTop.Text.Trim()), int.Parse(txtLeft.Text.Trim()), cbOpen.Checked);
					}
					else
					{
						result = adDB.UpdateAD(int.Parse(Request.QueryString["ADID"]), txtName.Text.Trim(), ftbContent.Text, 0, 0, 0, 0, cbOpen.Checked);
						id = int.Parse(ddlAdType.SelectedValue);
					}
				}
                base.Response.Write(MeltaRo.Common.Utils.ShowMsg("操作成功"));
                base.Response.Write(MeltaRo.Common.Utils.Redirect("AD.aspx?d=" + id));
			}
			catch
			{
				Utils.ShowMsg2(this,"输入不正确");
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Returns to the list of the category shown in the edit form.
			int cid=int.Parse(ddlAdType.SelectedValue);
			Response.Redirect("AD.aspx?d="+cid);
		}

	}
}
