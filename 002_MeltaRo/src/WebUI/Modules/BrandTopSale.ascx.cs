/*
 * A user control that lists the top-selling products of the brand named in the BrandID query
 * value. It fetches the top product IDs for that brand, joins them into a comma list and binds the
 * matching products to its repeater. CutString shortens text for display.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;
	using System.Data;

	public class BrandTopSale : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Repeater rptBrandTopSale;
		public ConfigDetails config= new ConfigDetails();

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: The ASP.NET Web Form Designer requires this call.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
	}

		public void BindBrandTopSale(int topNum)
		{
			int brandID;
			// A missing or non-numeric BrandID leaves the repeater unbound.
			if(Request.QueryString["BrandID"]!=null && int.TryParse(Request.QueryString["BrandID"], out brandID))
			{
				string relatedProducts="";
				DataTable dt;
				OrderDB od = new OrderDB();

				dt =od.GetBrandTopSaleProduct(brandID.ToString(),topNum);
				for(int i=0;i<dt.Rows.Count;i++)
					relatedProducts=relatedProducts + dt.Rows[i]["ProductID"].ToString() + ",";
				if(relatedProducts!="")
				{
					// Drops the trailing comma, so IDs 7, 9 and 12 build "7,9,12," and become
					// "7,9,12".
					relatedProducts= relatedProducts.Substring(0,relatedProducts.Length-1);
					//Fetch Related Products
					ProductDB productdb= new ProductDB();
					rptBrandTopSale.DataSource= productdb.GetRelatedProducts(relatedProducts);
					rptBrandTopSale.DataBind();
				}
			}

		}

		/// <summary>
		/// Text longer than length is cut, trimmed and given "...", so "hello world" with length 6
		/// becomes "hello...". Shorter text comes back unchanged.
		/// </summary>
		public String CutString(string str, int length )
		{
			if( str.Length > length )
				str=str.Substring(0,length).Trim() +"...";
			return str;
		}
	}
}
