/*
 * Admin page for trying out shipping price rules. The first GET fills the top-area dropdown and,
 * through BindShippingArea, the sub-areas of the selected top area; changing the top area rebinds
 * the sub-areas. GetShippingPrice looks up the price expression for the chosen area and a shipping
 * method and evaluates it with the weight, price and quantity typed on the form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Data.SqlClient;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		PriceTest 的摘要说明。
	/// </summary>
	public class PriceTest : System.Web.UI.Page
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
				ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
				SqlDataReader reader=shippingAreaDB.GetTopShippingAreas();
				ddlTopAreas.Items.Clear();
				while(reader.Read())
				{
					// Column 0 is the area ID and column 1 its name, used as the item value and
					// text.
					ListItem item=new ListItem(reader.GetString(1),reader.GetInt32(0).ToString());
					ddlTopAreas.Items.Add(item);
				}
				reader.Close();
				BindShippingArea();
			}
		}

		private void BindShippingArea()
		{
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			
			// Reads the current top selection; right after Page_Load fills the list, the first
			// item is the selected one.
			int topAreaID=int.Parse(ddlTopAreas.SelectedItem.Value);
			SqlDataReader reader=shippingAreaDB.GetSubAreas(topAreaID);
			ddlSubAreas.Items.Clear();
			while(reader.Read())
			{
				ListItem item=new ListItem(reader.GetString(1),reader.GetInt32(0).ToString());
				ddlSubAreas.Items.Add(item);
			}
			reader.Close();
		}

		public string GetShippingPrice(int shippingID)
		{
			ShoppingCartDB shoppingCartDB = new ShoppingCartDB();

			// Uses the sub-area when the selected top area has any, otherwise the top area itself.
			// Weight and price must parse as decimals and quantity as an integer, or the parse
			// throws.
			int shipAreaID=ddlSubAreas.Items.Count>0?int.Parse(ddlSubAreas.SelectedValue):int.Parse(ddlTopAreas.SelectedValue);

			ShippingPriceDB shippingPriceDB=new ShippingPriceDB();
			
			string exp=shippingPriceDB.GetShippingPriceExpression(shipAreaID,shippingID);
			return shippingPriceDB.CountExpression(decimal.Parse(txtWeight.Text.Trim()),decimal.Parse(txtPrice.Text.Trim()),int.Parse(txtQuantity.Text.Trim()),exp);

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
