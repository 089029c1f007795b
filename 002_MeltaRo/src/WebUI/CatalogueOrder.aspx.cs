/*
 * An ASP.NET page where a visitor requests a catalogue. On the first request it fills a version
 * dropdown, a category list and three chained shipping-area dropdowns from the database. On submit
 * it checks the posted form, joins the chosen area names and the typed address into one
 * comma-separated string, and stores the request through CatalogueDB.AddCatalogue. Each validation
 * failure writes an alert and a client redirect back to this page.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI 
{
	public class CatalogueOrder : System.Web.UI.Page
	{
		/// <summary>
		/// Filled from ConfigDB only on the first request; on postbacks it is the freshly
		/// constructed ConfigDetails.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config=new ConfigDetails();
		protected System.Web.UI.WebControls.DropDownList ddlVersions;
		protected System.Web.UI.WebControls.DataList dlCategory;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.TextBox txtPostCode;
		protected System.Web.UI.WebControls.TextBox txtReceiver;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtTel;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
		protected System.Web.UI.WebControls.TextBox txtAddress;
	
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Binding runs only once, so on postback the dropdowns keep their items and selection
			// through view state.
			if (!IsPostBack)
			{
				ConfigDB cdb=new ConfigDB();
				config=cdb.GetSystemConfig();
				BindVersions();
				BindTopCategories();
				BindTopAreas();

			}
		}
		
		private void  BindVersions()
		{
			CatalogueVersionDB cvdb= new CatalogueVersionDB();
			SqlDataReader sdr= cvdb.GetCatalogueVersions();
			while (sdr.Read())
			{
				ListItem li = new ListItem(sdr["VersionName"].ToString(),sdr["VersionName"].ToString());
				ddlVersions.Items.Add(li);
			}
			sdr.Close();
	}

		private void BindTopCategories()
		{
			CategoryDB cdb= new CategoryDB();
			// Parent id 0 selects the categories bound here as the top level.
			SqlDataReader sdr=cdb.GetSubCategories(0);
			dlCategory.DataSource=sdr;
			dlCategory.DataBind();
			sdr.Close();
		}

		private void BindTopAreas()
		{
			ShippingAreaDB sdb = new ShippingAreaDB();
			SqlDataReader sdr=sdb.GetTopShippingAreas();
			ddlTopAreas.Items.Clear();
			// The placeholder's value "0" is what btnSubmit_Click treats as no area chosen.
			ddlTopAreas.Items.Add(new ListItem(this.GetResourceString("SelectArea"), "0"));
			while (sdr.Read())
			{
				// Columns are read by position: column 0 is the integer id used as the item value,
				// and column 1 is the display text.
				ListItem li = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
				ddlTopAreas.Items.Add(li);
			}
			sdr.Close();
			// Count above 1 means at least one real area follows the placeholder. The placeholder
			// stays selected, but the sub-list is filled for Items[1], the first real area. For
			// example, with areas 5 and 9, the sub-areas of 5 are shown.
			if (ddlTopAreas.Items.Count>1)
			{
				ddlTopAreas.Items[0].Selected =true;
				BindSubArea(int.Parse(ddlTopAreas.Items[1].Value));
			}
		}

		private void BindSubArea(int topAreaID)
		{
			ShippingAreaDB sdb = new ShippingAreaDB();
			SqlDataReader sdr=sdb.GetSubAreas(topAreaID);
			ddlSubAreas.Items.Clear();
			ddlSubAreas.Items.Add(new ListItem(this.GetResourceString("SelectArea"), "0"));
			while (sdr.Read())
			{
				ListItem li = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
				ddlSubAreas.Items.Add(li);
			}
			sdr.Close();
			// The placeholder makes Count at least 1, so this branch always runs. With no real
			// sub-areas, the third list is reset to just the placeholder.
			if (ddlSubAreas.Items.Count>0)
			{
				ddlSubAreas.Items[0].Selected =true;
				if (ddlSubAreas.Items.Count>1)
					BindThirdArea(int.Parse(ddlSubAreas.Items[1].Value));
				else
				{
					ddlThirdAreas.Items.Clear();
					ddlThirdAreas.Items.Add(new ListItem(this.GetResourceString("SelectArea"), "0"));
				}
			}
		}

		private void BindThirdArea(int subAreaID)
		{
			ShippingAreaDB sdb = new ShippingAreaDB();
			// The third level uses the same GetSubAreas query, with the sub-area id as the parent.
			SqlDataReader sdr=sdb.GetSubAreas(subAreaID);
			ddlThirdAreas.Items.Clear();
			ddlThirdAreas.Items.Add(new ListItem(this.GetResourceString("SelectArea"), "0"));
			while (sdr.Read())
			{
				ListItem li = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
				ddlThirdAreas.Items.Add(li);
			}
			sdr.Close();
			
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
			// InitializeComponent runs before base.OnInit, so Page_Load is attached before the
			// Load event fires.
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

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			// For example, a ShopFolder setting of "shop/" gives "/shop/CatalogueOrder.aspx".
			string refer="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"CatalogueOrder.aspx";
			string cbx_category="";
			string areaName="";
			// Checkboxes that share this name post as one comma-joined value, such as "3,7", which
			// is stored as is.
			if (Request.Form["cbx_category"]!=null)
				cbx_category=Request.Form["cbx_category"];
			if (cbx_category=="")
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("CheckOut_Alert1")));
                Response.Write(WebUtils.Redirect(refer));
				return;
			}
			int topArea=int.Parse(Request.Form["ddlTopAreas"]);
			int subAreas=int.Parse(Request.Form["ddlSubAreas"]);
			int thirdAreas=int.Parse(Request.Form["ddlThirdAreas"]);
			// Only the top area is required. A sub or third area of 0 is simply left out of the
			// address.
			if (topArea==0)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("CheckOut_Alert1")));
				Response.Write(WebUtils.Redirect(refer));
				return;
			}
			// Every contact field except the remark must be non-blank after trimming.
			if (txtAddress.Text.Trim() =="" || txtPostCode.Text.Trim()=="" || txtReceiver.Text.Trim()=="" || txtMobile.Text.Trim()=="" || txtTel.Text.Trim()=="" || txtEmail.Text.Trim()=="")
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("CheckOut_Alert1")));
				Response.Write(WebUtils.Redirect(refer));
				return;
			}
			ShippingAreaDB sadb = new ShippingAreaDB();
			areaName = sadb.GetShippingAreaName(topArea);
			// For example, top "A", sub 0, third "C" and address "12 Main" give "A,C,12 Main".
			areaName += subAreas !=0 ? "," + sadb.GetShippingAreaName(subAreas) : "" ;
			areaName += thirdAreas !=0 ? "," + sadb.GetShippingAreaName(thirdAreas) : "" ;
			areaName = areaName + "," + txtAddress.Text.Trim();

			CatalogueDB cdb = new CatalogueDB();
			int returnValue=cdb.AddCatalogue(ddlVersions.SelectedItem.Value,cbx_category,areaName,txtPostCode.Text.Trim(),txtReceiver.Text.Trim(),txtMobile.Text.Trim(),txtTel.Text.Trim(),txtEmail.Text.Trim(),txtRemark.Text.Trim(),1,DateTime.Now); 
			// The success message is written only for a positive return value, but the redirect
			// below is written either way.
			if (returnValue>0)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
			}
			Response.Write(WebUtils.Redirect(refer));

		}
	}
}
