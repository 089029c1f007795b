/*
 * Lets an administrator pick top-selling products per category. GetCategories renders the category
 * drop-down into the page. GetList answers a script call with a category's best-selling products
 * plus the ones already chosen, and SaveTopSale stores a new selection as one insert statement.
 * Script calls need type and Action on a first GET, must pass the TopSale power check, and end the
 * response after the handler writes.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Text;

	public class TopSaleSet : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{	
			CheckPower(CurrentAdmin.Powers.TopSale);
			if(!IsPostBack)
			{
				if (Request.QueryString["type"]!=null && Request.QueryString["Action"]!=null)
				{
					switch(Request.QueryString["Action"])
					{
						case "GetList":
							GetList();
							break;
						case "save":
							SaveTopSale();
							break;
					}
					Response.End();
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Designer supportfunction - not to be modified by the Code Editor
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
		public string GetCategories()
		{
			MeltaRo.Utility.CategoryDB categoryDB= new MeltaRo.Utility.CategoryDB();
			DataTable categories = categoryDB.GetSortCategories(0,true,false,false,false,false,true);
			StringBuilder temp = new StringBuilder();
			temp.Append("<select id='ddlCategory' name='ddlCategory'>");			
			// Option 0 stands for all categories and comes before the listed ones.
			temp.Append("<option value='0'>所有类别</option>");			
			for (int i=0; i<categories.Rows.Count; i++)
			{
				temp.Append("<option value='"+categories.Rows[i]["CategoryID"]+"'>" + categories.Rows[i]["Name"] + "</option>");						
			}
			temp.Append("</select>");
			categories.Clear();
			return temp.ToString();
		}

		private void GetList()
		{
			int PageSize=10;
			// num sets how many products to fetch, 10 by default; CatID is required and must be
			// numeric.
			if(Request.QueryString["num"]!=null)
			{
				PageSize=int.Parse(Request.QueryString["num"]);
			}
			int CategoryID=int.Parse(Request.QueryString["CatID"]);
			int rowCount=0;
			MeltaRo.Utility.ProductDB Product=new MeltaRo.Utility.ProductDB();		
			DataTable ProductInfo = Product.GetMaxSaleProduct(PageSize,CategoryID);
			// totalCount here is the number of rows fetched, so it never exceeds what
			// GetMaxSaleProduct returned.
			rowCount=ProductInfo.Rows.Count;
			System.Text.StringBuilder temp=new System.Text.StringBuilder();
			temp.Append("{");
			temp.Append("\"totalCount\":");
			temp.Append("\"" + rowCount + "\",");
			ProductInfo.TableName = "Product";
			string ProductJSON = DBUtility.MeltaRoJson.DtToJSON(ProductInfo);
			if(ProductJSON.Trim()!="")
			{
				ProductJSON = ProductJSON.Remove(0, 1);
				ProductJSON = ProductJSON.Remove(ProductJSON.Length - 1, 1);
			}
			temp.Append(ProductJSON);
			//已加入推荐商品的ID
			string strExist="";
			DataTable productExist =  Product.GetExistTopSalePdts(CategoryID);			
			// The already-chosen products are appended after a comma only when there are any, so
			// the trimming below never runs on an empty serialization.
			if(productExist.Rows.Count>0)				
			{
				productExist.TableName="ExistPdt";
				strExist = DBUtility.MeltaRoJson.DtToJSON(productExist);
				strExist = strExist.Remove(0, 1);
				strExist = strExist.Remove(strExist.Length - 1, 1);	
				temp.Append(","+strExist);
			}
			temp.Append("}");
			Response.Write(temp);
		}
		
		private void SaveTopSale()
		{
			string categoryStr=Request.Params["CatID"];
			string pidStr=Request.Params["PIDs"];
			string sortStr=Request.Params["sorts"];
			string[] pIDs = pidStr.Split(',');
			string[] sorts = sortStr.Split(',');
			int categoryID;
			// Input is valid only if CatID is an integer, both lists have the same length and
			// every element parses; the loop stops at the first failure. An empty PIDs value
			// splits into one empty item, which fails to parse.
			bool valid = int.TryParse(categoryStr, out categoryID) && pIDs.Length==sorts.Length;
			int[] pidValues = new int[pIDs.Length];
			int[] sortValues = new int[sorts.Length];
			for(int i=0; valid && i<pIDs.Length; i++)
			{
				valid = int.TryParse(pIDs[i], out pidValues[i]) && int.TryParse(sorts[i], out sortValues[i]);
			}
			if(valid && pIDs.Length>0 && pIDs.Length==sorts.Length)
			{
				StringBuilder sbSql = new StringBuilder();
				// For CatID 5, PIDs 12,34 and sorts 1,2 this builds insert into topsale select
				// 5,12,1 union select 5,34,2. All values are parsed integers, and union drops any
				// duplicated row.
				sbSql.Append("insert into topsale ");
				for(int i =0;i<pIDs.Length;i++)
				{
					sbSql.Append("select ");
					sbSql.Append(categoryID);
					sbSql.Append(",");
					sbSql.Append(pidValues[i]);
					sbSql.Append(",");
					sbSql.Append(sortValues[i]);
					if(i!=pIDs.Length-1)
					{
						sbSql.Append(" union ");	
					}					
				}
				MeltaRo.Utility.ProductDB Product=new MeltaRo.Utility.ProductDB();
				int result=Product.AddTopSalePdts(categoryID.ToString(),sbSql.ToString());
				Response.Write(result);
			}
			else
			{			
				// Invalid input writes 0 without calling the database.
				Response.Write("0");
			}
			Response.End();
		}		
	}
}
