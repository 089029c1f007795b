/*
 * Renders a catalogue request form and saves each submitted request. On the first request,
 * Page_Load fills the version list, the category DataList and a chain of three shipping-area
 * lists, where each level is loaded from the level above it. On submit, btnSubmit_Click reads the
 * checked categories and the three area IDs straight from the posted form. It requires a category,
 * a top area and every contact field except the remark, then joins the area names and address into
 * one text and saves it through CatalogueDB.AddCatalogue. Every outcome ends by writing a redirect
 * back to this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class CatalogueOrder : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.LeftNavTop2Level LeftNavTop2Level1;
		protected MeltaRo.WebUI.Modules.Brand Brand1;
		protected System.Web.UI.WebControls.Literal ltrAD;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList ddlVersions;
		protected System.Web.UI.WebControls.DataList dlCategory;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtPostCode;
		protected System.Web.UI.WebControls.TextBox txtReceiver;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtTel;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Lists are built only on the first request; rebinding on postback would replace the
			// user's choices before the click handler reads them.
			if(!IsPostBack)
			{
				BindVersions();
				BindTopCategories();
				BindTopAreas();
			}
		}

		private void BindVersions()
		{
			CatalogueVersionDB cvdb = new CatalogueVersionDB();
			SqlDataReader sdr = cvdb.GetCatalogueVersions();
			while(sdr.Read())
			{
				// The version name is both the shown text and the value, so AddCatalogue later
				// receives the name rather than an ID.
				ListItem item = new ListItem(sdr["VersionName"].ToString(),sdr["VersionName"].ToString());
				ddlVersions.Items.Add(item);
			}
			sdr.Close();
		}

		private void BindTopCategories()
		{
			CategoryDB cdb = new CategoryDB();
			DataTable dt = cdb.GetSortCategories(0,false,false,false,true,false,true);
			dlCategory.DataSource = dt;
			dlCategory.DataBind();
		}

		private void BindTopAreas()
		{
			ShippingAreaDB sadb = new ShippingAreaDB();
			SqlDataReader sdr = sadb.GetTopShippingAreas();
			ddlTopAreas.Items.Clear();
			// Placeholder with value 0; btnSubmit_Click treats a posted 0 as no top area chosen.
			ddlTopAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sdr.Read())
			{
				// Column ordinal 2 supplies the shown name and ordinal 0 the integer ID; if the
				// reader returns other types at those positions, GetString or GetInt32 throws.
				ListItem item = new ListItem(sdr.GetString(2),sdr.GetInt32(0).ToString());
				ddlTopAreas.Items.Add(item);
			}
			sdr.Close();
			// When there is at least one real area, the placeholder stays selected while the
			// second list is preloaded with the children of the first real area at index 1. For
			// example, items [Select, 11, 12] load the children of 11.
			if(ddlTopAreas.Items.Count > 1)
			{
				ddlTopAreas.Items[0].Selected = true;
				BindSubArea(int.Parse(ddlTopAreas.Items[1].Value));
			}
		}

		private void BindSubArea(int topAreaID)
		{
			ShippingAreaDB sadb = new ShippingAreaDB();
			SqlDataReader sdr = sadb.GetSubAreas(topAreaID);
			ddlSubAreas.Items.Clear();
			// Uses the same placeholder convention as the top list; a posted 0 means the sub level
			// is left out of the saved address.
			ddlSubAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sdr.Read())
			{
				ListItem item = new ListItem(sdr.GetString(2),sdr.GetInt32(0).ToString());
				ddlSubAreas.Items.Add(item);
			}
			sdr.Close();
			// When there are real sub areas, the third list is preloaded from the first of them.
			// When there are none, the third list is reset to just its placeholder, so it never
			// keeps entries from an earlier bind.
			if(ddlSubAreas.Items.Count > 0)
			{
				ddlSubAreas.Items[0].Selected = true;
				if(ddlSubAreas.Items.Count > 1)
					BindThirdArea(int.Parse(ddlSubAreas.Items[1].Value));
				else
				{
					ddlThirdAreas.Items.Clear();
					ddlThirdAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
				}
			}
		}

		private void BindThirdArea(int subAreaID)
		{
			ShippingAreaDB sadb = new ShippingAreaDB();
			// The third level uses the same GetSubAreas call, passing a sub area's ID as the
			// parent.
			SqlDataReader sdr = sadb.GetSubAreas(subAreaID);
			ddlThirdAreas.Items.Clear();
			ddlThirdAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sdr.Read())
			{
				ListItem item = new ListItem(sdr.GetString(2),sdr.GetInt32(0).ToString());
				ddlThirdAreas.Items.Add(item);
			}
			sdr.Close();
		}


		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			string url = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder +"CatalogueOrder.aspx";
			string cbx_category="";
			string shippingArea="";
			// Several checkboxes sharing the name cbx_category arrive as one comma-joined string;
			// for example, checked values 3 and 7 give "3,7". When nothing is checked, the key is
			// absent and the string stays empty.
			if(Request.Form["cbx_category"] != null)
			{
				cbx_category = Request.Form["cbx_category"];
			}
			if(cbx_category == "")
			{
				Response.Write(Utils.ShowMsg(GetResourceString("CheckOut_Alert1")));
				Response.Write(Utils.Redirect(url));
				return;
			}
			// Area IDs come from the raw posted values rather than the controls, so whatever the
			// browser's lists held at submit time is used. A missing or non-numeric value makes
			// int.Parse throw.
			int topAreaID = int.Parse(Request.Form["ddlTopAreas"]);
			int subAreaID = int.Parse(Request.Form["ddlSubAreas"]);
			int thirdAreaID = int.Parse(Request.Form["ddlThirdAreas"]);
			// Checks run in order and only the first failure is reported; the remark is the only
			// optional field.
			if(topAreaID == 0)
			{
				Response.Write(Utils.ShowMsg(GetResourceString("CheckOut_Alert1")));
				Response.Write(Utils.Redirect(url));
			}
			else if( txtAddress.Text.Trim() == "" || txtPostCode.Text.Trim() == "" || txtReceiver.Text.Trim() == "" 
				|| txtMobile.Text.Trim() == "" || txtTel.Text.Trim() == "" || txtEmail.Text.Trim() == "")
			{
				Response.Write(Utils.ShowMsg(GetResourceString("CheckOut_Alert1")));
				Response.Write(Utils.Redirect(url));
			}
			else
			{
				ShippingAreaDB sadb = new ShippingAreaDB();
				// Names are joined by commas and zero IDs are skipped. For example, top area 5
				// named P, sub 0, third 9 named T and address "No. 1" give "P,T,No. 1".
				shippingArea = sadb.GetShippingAreaName(topAreaID);
				shippingArea += (subAreaID != 0) ? ","+ sadb.GetShippingAreaName(subAreaID) : "" ;
				shippingArea += (thirdAreaID != 0) ? ","+ sadb.GetShippingAreaName(thirdAreaID) : "" ;
				shippingArea +=  "," + txtAddress.Text.Trim();

				// The version is the selected item's value, which is its name; the constant 1 and
				// the current server time fill the last two arguments.
				int cataID = new CatalogueDB().AddCatalogue(ddlVersions.SelectedItem.Value ,cbx_category ,shippingArea ,txtPostCode.Text.Trim() ,txtReceiver.Text.Trim() ,txtMobile.Text.Trim() ,txtTel.Text.Trim() ,txtEmail.Text.Trim() ,txtRemark.Text.Trim() ,1  ,DateTime.Now);
				// Only a positive ID counts as success. Otherwise no message is written, but the
				// redirect below is still written.
				if(cataID > 0)
				{
					Response.Write(Utils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
				}
				Response.Write(Utils.Redirect(url));
			}
		}
	}
}
