/*
 * Lets an admin test a shipping price calculation. On first load it fills the top-area list from a
 * reader, using column 1 as the text and the integer column 0 as the value. It then loads the
 * sub-areas of the selected top area, and it reloads them whenever the top-area selection changes.
 * GetShippingPrice uses the sub-area when one exists, or else the top area. It fetches the price
 * expression for that area and shipping ID, then evaluates it with the weight, price and quantity
 * typed into the text boxes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
namespace MeltaRo.WebUI.Admin
{
	public class PriceTest : AdminBase
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.TextBox txtPrice;
		protected System.Web.UI.WebControls.TextBox txtWeight;
		protected System.Web.UI.WebControls.TextBox txtQuantity;
		protected System.Web.UI.WebControls.Button btnTest;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				ShippingAreaDB sad=new ShippingAreaDB();
				SqlDataReader dr =sad.GetTopShippingAreas();

				ddlTopAreas.Items.Clear();
				while(dr.Read())
				{
					// The reader must return an integer ID in the first column and a name in the
					// second; other types throw.
					ListItem item= new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
					ddlTopAreas.Items.Add(item);
				}
				dr.Close();

				BindShippingArea();
			}
		}

		private void BindShippingArea()
		{
			ShippingAreaDB sad=new ShippingAreaDB();
			// SelectedItem is null when the top-area list is empty, so this needs at least one top
			// area to exist.
			int areaID=int.Parse(ddlTopAreas.SelectedItem.Value);
			SqlDataReader dr=sad.GetSubAreas(areaID);
			ddlSubAreas.Items.Clear();
			while(dr.Read())
			{
				ListItem item= new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				ddlSubAreas.Items.Add(item); 
			}
			dr.Close(); 
		}

		public string GetShippingPrice(int shippingID)
		{
			ShoppingCartDB cart=new ShoppingCartDB();
			
			int areaID;

			// If the chosen top area has no sub-areas, the list is empty and the top area's own ID
			// is used.
			if(ddlSubAreas.Items.Count>0)
			{
				areaID=int.Parse(ddlSubAreas.SelectedValue);
			}
			else
			{
				areaID=int.Parse(ddlTopAreas.SelectedValue);
			}

			ShippingPriceDB spd=new ShippingPriceDB();
			string expression=spd.GetShippingPriceExpression(areaID,shippingID);
			// Weight and price must parse as decimals and quantity as an int; blank or non-numeric
			// boxes throw a FormatException.
			return spd.CountExpression(decimal.Parse(txtWeight.Text.Trim()),decimal.Parse(txtPrice.Text.Trim()),int.Parse(txtQuantity.Text.Trim()),expression);
			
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
			this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippingArea();
		}
	}
}
