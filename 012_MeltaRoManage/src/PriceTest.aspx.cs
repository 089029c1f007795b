/*
 * Admin tool for testing shipping-price calculation. It fills one dropdown with top-level shipping
 * areas and a second with the sub-areas of the selected top area, and rebuilds the second whenever
 * the top selection changes. GetShippingPrice takes the selected sub-area, or the top area if it
 * has none, looks up the price expression for that area and a shipping id, and evaluates it with
 * the weight, price and quantity entered in the text boxes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;


namespace MeltaRo.Manage
{
	/// <summary>
	/// PriceTest 的摘要说明。
	/// </summary>
	public class PriceTest : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.Label lblExpress;
		protected System.Web.UI.WebControls.TextBox txtPrice;
		protected System.Web.UI.WebControls.TextBox txtWeight;
		protected System.Web.UI.WebControls.TextBox txtQuantity;
		protected System.Web.UI.WebControls.Button btnTest;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				ShippingAreaDB sd=new ShippingAreaDB();
				SqlDataReader reader=sd.GetTopShippingAreas();
				ddlTopAreas.Items.Clear();
				while(reader.Read())
				{
					// Column 2 of each row is used as the display name and column 0 as the area
					// id.
					ListItem li=new ListItem(reader.GetString(2),reader.GetInt32(0).ToString());
					this.ddlTopAreas.Items.Add(li);
				}
				reader.Close();
				// Binding the sub-areas requires at least one top area, because SelectedItem is
				// read straight away.
				BindShippingArea();
			}
		}

		private void BindShippingArea()
		{
			ShippingAreaDB sd=new ShippingAreaDB();
			int areaid=int.Parse(ddlTopAreas.SelectedItem.Value);
			SqlDataReader reader=sd.GetSubAreas(areaid);
			// The list is cleared first so sub-areas from the previously selected top area do not
			// remain.
			ddlSubAreas.Items.Clear();
			while(reader.Read())
			{
				ListItem li=new ListItem(reader.GetString(2),reader.GetInt32(0).ToString());
				this.ddlSubAreas.Items.Add(li);
			}
			reader.Close();
		}

		public string GetShippingPrice(int shippingID)
		{
			ShoppingCartDB scdb=new ShoppingCartDB();

			// When the top area has no sub-areas, the top area id is used in place of a sub-area
			// id.
			int areaid=ddlSubAreas.Items.Count>0 ?int.Parse(ddlSubAreas.SelectedValue):int.Parse(ddlTopAreas.SelectedValue);
			
			ShippingPriceDB spdb=new ShippingPriceDB();
			string expression=spdb.GetShippingPriceExpression(areaid,shippingID);
			// Weight, price and quantity must all parse; a blank box throws a FormatException
			// before the expression is evaluated.
			return spdb.CountExpression(decimal.Parse(txtWeight.Text.Trim()),decimal.Parse(txtPrice.Text.Trim()),int.Parse(txtQuantity.Text.Trim()),expression);
		}

		

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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

		protected void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippingArea();
		}


	}
}
