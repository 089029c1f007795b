/*
 * Renders configurable product blocks, each tied by slot number to a category listed in the
 * pipe-separated ShowSort setting. BindCustomProductList finds the DataList named by the caller
 * and binds the top products of that slot's category. getCategoryName reads the same slot to
 * return the category's name, second column or logo, and stores the category's ad in categoryAD.
 * The price helper applies the signed-in member's group discount to discounted products.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Data.SqlClient;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data;
	using MeltaRo.Utility;

	public class CustomProducts : System.Web.UI.UserControl
	{
		public ConfigDetails config= new ConfigDetails();
		/// <summary>
		/// categoryAD is set by getCategoryName and keeps its previous value when the lookup finds
		/// nothing.
		/// </summary>
		public string categoryAD="",logo="";
		protected System.Web.UI.WebControls.DataList dlCustomProductts;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		//Bind custom product
		public void BindCustomProductList(int No,int topNum,String controlName,string sort)
		{
			string[] showSortArr=config.ShowSort.ToString().Split('|');
			int categoryID=0;
			int temp=No-1;
			// No is 1-based: with ShowSort "5|12||8", No 2 picks 12, while No 3 hits the empty
			// entry and No 0 is skipped, both leaving category 0. A non-numeric entry also leaves
			// 0.
			if(temp!=-1 && temp<showSortArr.Length && showSortArr[temp]!="")
			{
				try
				{
				  categoryID=int.Parse(showSortArr[temp]);
				}
				catch{}
			}
			DataList dlTemp=(DataList)this.FindControl(controlName);
			ProductDB productdb= new ProductDB();
			CategoryDB categorydb = new CategoryDB();
			// Any failure here, including a controlName with no matching DataList, is swallowed
			// and leaves the list as the markup had it.
			try
			{
				using(SqlDataReader dr= productdb.GetTopList(categoryID,sort,topNum))
				{
					dlTemp.DataSource= dr;
					dlTemp.DataBind();
					dr.Close();
				}
				dlTemp.Visible= true;
			}
			catch{}
		}
		public string GetCurrency()
		{
			CurrencyDB currencydb= new CurrencyDB();
			return currencydb.GetDefaultCurrencySign();
		}
		public string GetProductName(string name, int nameLength)
		{
			// "Television" with nameLength 4 becomes "Tele...".
			if(name.Length>nameLength)	
				name= name.Remove(nameLength, name.Length - nameLength) + "...";
			return name;
		}

		public decimal getMemberPrice(string productID)
		{
			ProductDB productdb= new ProductDB();
			decimal memberPrice;
			ProductDetails productinfo= productdb.GetProductDetails(int.Parse(productID));
			if(productinfo.IsDiscount)
			if(WebUtils.CurrentUser!=null)
			{
				int discount=100;
				if(WebUtils.CurrentUser.GroupId=="0")
					discount= 100;
				else
				{
					MemberGroupDB membergroupdb= new MemberGroupDB();
					MemberGroupDetails grpInfo= membergroupdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
					discount=int.Parse(grpInfo.Discount);
				}
				memberPrice= productinfo.MemberPrice*discount/100;
			}
			else
				memberPrice= productinfo.MemberPrice;
			else
				memberPrice= productinfo.MemberPrice;
			return memberPrice;
		}
		public string getCategoryName(int No,int sort)
		{
			string s="";
			string[] showSortArr=config.ShowSort.Split('|');
			int categoryID=0;
			int temp=No-1;
			// Uses the same slot lookup as BindCustomProductList, except that a non-numeric entry
			// throws instead of falling back to 0.
			if(temp!=-1 && temp<showSortArr.Length && showSortArr[temp]!="")
			{
			  categoryID=int.Parse(showSortArr[temp]);
			  CategoryDB categoryDB= new CategoryDB();
			  DataTable categoryInfo= categoryDB.GetCategories(categoryID);
			  if(categoryInfo.Rows.Count!=0)
			  {
                    categoryAD=categoryInfo.Rows[0]["ProductAd"].ToString();
				    // sort 1 returns the first column, 2 the second and 3 the Logo column. Any
				    // other value returns an empty string, while categoryAD is still updated.
				    if(sort==1)
						s= categoryInfo.Rows[0][0].ToString();
					else if (sort==2)
						s= categoryInfo.Rows[0][1].ToString();
					else if (sort==3)
						s= categoryInfo.Rows[0]["Logo"].ToString();
			  }
			}
			
			return s;
		}

		public string BindCatAD(int catID)
		{
			CategoryDB categorydb= new CategoryDB();
			return categorydb.GetProductAD(catID);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
	}
}
