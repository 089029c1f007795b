/*
 * A navigation user control that reloads the site configuration on each load and binds brand and
 * category repeaters when its page calls the Bind methods. BindBrand works out one category from
 * the query string and its arguments, then lists that category's brands. Each binding opens a
 * SqlDataReader, binds it and closes it straight after.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;

	public class Brand : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Repeater rptBrand;
		protected System.Web.UI.WebControls.Repeater rptTopCategory;
		protected System.Web.UI.WebControls.Repeater rptSubBrand;
		protected System.Web.UI.WebControls.Repeater rptAllBrand;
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
		public void BindBrand(string catID,string PID,string brandID)
		{
			
			int temp_catID=0; 
			// The argument only decides whether a category is read, because the number itself
			// comes from the CatID query string value. Later branches overwrite it, so PID wins
			// over brandID, which wins over catID: catID "3", brandID "4" and PID "12" give the
			// first category of product 12.
			if(catID!="0")
				temp_catID=int.Parse(Request.QueryString["CatID"].ToString());
			if(brandID!="0")
			{
				CatProductDB posDB1=new CatProductDB();
				temp_catID=posDB1.GetFirstBrandCategoryID(int.Parse(brandID));
			}
			if(PID!="0")
			{
				CatProductDB posDB2=new CatProductDB();
				temp_catID=posDB2.GetFirstProductCategoryID(int.Parse(PID)); 
			}
			BrandDB brandDB=new BrandDB();
			// With all three arguments "0", brands are requested for category 0.
			SqlDataReader dr=brandDB.GetBrandsBySort(temp_catID);
			rptBrand.DataSource =dr;
			rptBrand.DataBind();
			dr.Close();
		}

		//Bind Left Nav Top Category
		public void BindLeftNavTopCategory()
		{
			CategoryDB categorydb= new CategoryDB();
			SqlDataReader dr= categorydb.GetTopCategories();
			rptTopCategory.DataSource= dr;
			rptTopCategory.DataBind();
			dr.Close();
		}
		/// <summary>
		/// Returns null when categoryID is null; otherwise returns an open reader the caller must
		/// close.
		/// </summary>
		public SqlDataReader GetBrand(string categoryID)
		{
			SqlDataReader dr=null;
			if(categoryID!=null)
			{
			BrandDB brandDB=new BrandDB();
			dr= brandDB.GetBrandsBySort(int.Parse(categoryID));
			}
			return dr;
		}

		//Bind All Brand
		public void BindAllBrand()
		{
			BrandDB brandDB= new BrandDB();
			SqlDataReader dr = brandDB.GetBrands();
			rptAllBrand.DataSource = dr;
			rptAllBrand.DataBind();
			dr.Close();
		}

	}
}
