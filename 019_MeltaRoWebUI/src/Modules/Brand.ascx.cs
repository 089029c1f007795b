/*
 * User-control code that binds brand lists to rptBrand, either for a given category or for the
 * category of the product in the "PID" query string, and top categories to rptTopCategory. GetUrl
 * builds each brand's link from template markup.
 */
namespace MeltaRo.WebUI.Modules {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Common;
	using MeltaRo.Utility;
	using System.Data.SqlClient;

	/// <summary>
	///		Brand 的摘要说明。
	/// </summary>
	public class Brand : MeltaRo.WebUI.Modules.UserControlBase {
		protected Repeater rptTopCategory;
		protected Repeater rptBrand;

		/// <summary>
		/// One BrandDB is shared by all the binding methods of this control.
		/// </summary>
		private BrandDB brandDB = new BrandDB();
		

		protected void Page_Load(object sender, System.EventArgs e){

		}


		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
			InitializeComponent();
		}

		private void InitializeComponent()
		{

		}


		public void BindBrand(int catID,int topNum)
		{

			this.rptBrand.DataSource = this.brandDB.GetBrandsBySort(catID,topNum);
			this.rptBrand.DataBind();
		}

		public void BindBrandByPID(int topNum)
		{
			ProductDB pdb = new ProductDB();
			// Requires a numeric "PID" query value; int.Parse throws otherwise.
			int catID=pdb.GetCatIDByProductID(int.Parse(Request.QueryString["PID"]));

			this.rptBrand.DataSource = this.brandDB.GetBrandsBySort(catID,topNum);
			this.rptBrand.DataBind();
		}


		public void BindTopSaleBrand(int catID)
		{
			this.rptBrand.DataSource = brandDB.GetTopSaleBrand(catID);
			this.rptBrand.DataBind();
		}


		public string GetUrl(string actID,string bid)
		{
			string url=null;
			// A non-null activity ID other than "0" links to that activity's ZhuanMai page;
			// otherwise the link goes to the brand list page for bid, using the configured html
			// extension.
			if(actID!="0" && actID!=null)
				url = "/" + ShopFolder + "ZhuanMai/ZhuanMai-" + actID + "."+config.html;
			else
				url ="/"+ShopFolder+"blist-0-"+bid+"-1-2-1-0-."+config.html;

			return url;
		}

		public void BindLeftNavTopCategory()
		{

			CategoryDB catDB = new CategoryDB();
			
			DataTable dt = catDB.GetSortCategories(0, false, false, true,true,true,true);
		
			this.rptTopCategory.DataSource = dt;
			this.rptTopCategory.DataBind();
		}

		
		public DataTable GetBrandByCatID(int catID, int topNum)
		{
			return brandDB.GetBrandsBySort(catID, topNum);
		}
	}
}
