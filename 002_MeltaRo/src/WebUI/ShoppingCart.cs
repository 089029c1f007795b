/*
 * Runs the storefront's cart page: it adds products to the current shopper's cart, lists its
 * contents, and lets the shopper change quantities or go on to checkout. Every load first reads
 * the system config; when the shop is stopped it writes a message and a script redirect. On a
 * first request it takes one of three paths: it adds the product named by pid in the query string,
 * adds the products listed by number in posted fields, or binds the cart list. Both add paths end
 * with a redirect back to this page. Both buttons run UpdateCart, which checks every posted
 * quantity before changing any row. The public helpers each open their own data object against the
 * cart id and return a value or formatted text.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.ComponentModel;
	using System.Configuration;
	using System.Data;
	using System.Data.SqlClient;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using MeltaRo.Utility;

	public class ShoppingCart : System.Web.UI.Page
	{
		protected DataList dlShoppingCart;
		public decimal Total = 0m;
		/// <summary>
		/// Replaced in Page_Load by the stored system config; GetScore and the stock checks read
		/// from it, so they depend on that load having run.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();
		/// <summary>
		/// Holds the product last looked up in Page_Load; GetCustomChoice and GetCustomChoice1 read
		/// its CustomChoice table.
		/// </summary>
		public ProductDetails product = new ProductDetails();
		/// <summary>
		/// Set by UpdateCart when any posted quantity is invalid, so ibtNextStep_Click stops before
		/// checkout; a new page object is built for each request, so it starts false every time.
		/// </summary>
		private bool cartUpdateFailed = false;

		protected ImageButton ibtUpdate;
		protected ImageButton ibtNextStep;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB configdb = new MeltaRo.Utility.ConfigDB();
			this.config = configdb.GetSystemConfig();
			if(this.config.ShopStop)
			{
				this.Response.Write(WebUtils.ShowMsg(this.config.ShopStopWords));
				string sRedirectPage;
				// The fallback page is Default.aspx when config.html is empty and index.html
				// otherwise; a referrer, when present, overrides both.
				if(this.config.html=="")
					sRedirectPage="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Default.aspx";
				else
					sRedirectPage="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"index.html";        
				if(Request.UrlReferrer!=null)
					sRedirectPage = Request.UrlReferrer.AbsoluteUri;        
				this.Response.Write( WebUtils.Redirect(sRedirectPage) );
			}
			// Only a first request adds or binds; on postbacks the button handlers do the
			// rebinding.
			if (!this.IsPostBack)
				if(this.Request.QueryString["pid"]!=null && this.Request.QueryString["pid"]!="0")
				{

					MeltaRo.Utility.ProductDB productdb=new ProductDB();
					// Query string keys match without regard to case, so "PID" reads the same
					// value that was tested as "pid".
					this.product=productdb.GetProductDetails(int.Parse(this.Request.QueryString["PID"]));
					if(this.product.Status == -1)
						{
							Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotExist")));
							Response.Write(WebUtils.CloseWindow() );
							return;
						}
					if(!this.product.IsForSale)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotForSale")));
						Response.Write(WebUtils.CloseWindow() );
						return;
					}				
					// StorageAlert modes 2 and 3 both refuse a product whose Storage is zero or
					// below; any other mode lets it be added.
					if(this.config.StorageAlert == 2 && this.product.Storage <=0)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(WebUtils.CloseWindow() );
						return;
					}
					if(this.config.StorageAlert == 3 && this.product.Storage <=0)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(WebUtils.CloseWindow() );
						return;
					}
					this.AddToCart(int.Parse(this.Request.QueryString["pid"].Trim()));
					// The target URL carries no pid, so the reloaded page takes the plain bind
					// branch.
					string sBackUrl="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"ShoppingCart.aspx";
					this.Response.Write( WebUtils.Redirect(sBackUrl) );
				}
				else if (this.Request.Form["count"]!=null)
				{
					int c=0;
					// count says how many productNo fields were posted, numbered from 1; count=3
					// reads productNo1 to productNo3. Blank numbers are skipped, and a product
					// that fails the status, sale or stock check is left out silently instead of
					// ending the request.
					for(c=0;c<int.Parse(this.Request.Form["count"]);c++)
					{
						if (this.Request.Form["productNo"+(c+1)].Trim()!="" )
						{
							int productId=new ProductDB().GetProductIDByNo(this.Request.Form["productNo"+(c+1)].Trim());
							this.product=new ProductDB().GetProductDetails(productId);
							if(this.product.Status != -1 && this.product.IsForSale && !((this.config.StorageAlert == 2 || this.config.StorageAlert == 3) && this.product.Storage <=0))
								this.AddToCart(productId);
						}
					}
					string sBackUrl="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"ShoppingCart.aspx";
					this.Response.Write( WebUtils.Redirect(sBackUrl) );
				}
				else
					this.BindShoppingCart();
				((System.Web.UI.WebControls.Image)this.ibtNextStep).ImageUrl="Images/"+GetResourceString("ButtonCartNext");
				((System.Web.UI.WebControls.Image)this.ibtUpdate).ImageUrl="Images/"+GetResourceString("ButtonCartChange");
		}

		/// <summary>
		/// Joins the posted radio_&lt;id&gt; values, where id is the first column of each
		/// CustomChoice row, each followed by '^'; chosen values a and b give "a^b^". Missing or
		/// empty fields add nothing.
		/// </summary>
		public string GetCustomChoice()
		{
			string result="";
			DataTable dt=product.CustomChoice;
			for(int i=0;i<dt.Rows.Count;i++)
			{
				if(Request.Form["radio_"+dt.Rows[i][0]]!=null && Request.Form["radio_"+dt.Rows[i][0]]!="")
				{
					string tt=Request.Form["radio_"+dt.Rows[i][0]]+"^";
					result+=tt;
				}
			}
			return result;

		}

		/// <summary>
		/// Same as GetCustomChoice but reads custom_&lt;id&gt; fields; this is the string AddToCart
		/// stores with the cart row.
		/// </summary>
		public string GetCustomChoice1()
		{
			string result="";
			DataTable dt=product.CustomChoice;
			for(int i=0;i<dt.Rows.Count;i++)
			{
				if(Request.Form["custom_"+dt.Rows[i][0]]!=null && Request.Form["custom_"+dt.Rows[i][0]]!="")
				{
					string tt=Request.Form["custom_"+dt.Rows[i][0]]+"^";
					result+=tt;
				}
			}
			return result;

		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		/// <summary>
		/// Gathers posted Field&lt;id&gt; values for each of the product's custom fields into a
		/// comma list, works out the quantity, and stores the row under the session's cart id.
		/// </summary>
		private void AddToCart(int productID)
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			string values="";
			MeltaRo.Utility.ProductDB productdb=new ProductDB();
			SqlDataReader reader=productdb.GetProductCustomFields(productID.ToString());
			int fieldID=0;
			while(reader.Read())
			{
				fieldID=reader.GetInt32(0);
				if(Request.Form["Field"+fieldID]!=null)
					values=values+Request.Form["Field"+fieldID]+",";
			}
			// The reader is closed before the product details are fetched with the same ProductDB.
			reader.Close();
			if(values.Length>0)
			{
				// Drops the trailing comma, so "3,7," becomes "3,7".
				values=values.Remove(values.Length-1,1);
			}
			else values="";
			MeltaRo.Utility.ProductDetails pd=productdb.GetProductDetails(productID);
			// With no txtQuantity posted, as in the pid and batch paths, the product minimum is
			// used as is.
			int quantity=pd.Min;
			if(Request.Form["txtQuantity"]!=null)
			{
				try
				{
					quantity=int.Parse(Request.Form["txtQuantity"]);
				}
				catch
				{
					// Non-numeric text becomes 0 so it falls into the error branch below.
					quantity=0;
				}
				if (quantity<=0)
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("Error")));
					// Returns without adding; the caller still writes its redirect.
					return;
				}
				if (quantity<pd.Min)
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("BuyMiniLevel")));
					return;
				}
			}
			int result=shoppingCart.AddCartProduct(shopingCartID,quantity,productID,values,DateTime.Now,GetCustomChoice1());
		}

		/// <summary>
		/// Binds the DataList straight to an open reader; DataBind must read it fully before Close.
		/// </summary>
		private void BindShoppingCart()
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			SqlDataReader reader=shoppingCart.GetItems(shopingCartID);
			this.dlShoppingCart.DataSource=reader;
			this.dlShoppingCart.DataBind();
			reader.Close();

		}

		public string bShow(object lee)
		{
			return WebUtils.bShow(lee);
		}
		/// <summary>
		/// Column 4 gives each item's name and column 5 its extra price, noted only when non-zero:
		/// an extra of 5.00 yields "Name(MoreAdd 5.00 )&lt;br&gt;". Empty input or no rows returns
		/// an empty string.
		/// </summary>
		public string GetItemNames(string items)
		{
			string result="";
			if (items.Length>0)
			{
				MeltaRo.Utility.ProductDB productdb=new ProductDB();
				SqlDataReader reader=productdb.GetProductFieldItems(items);
				if (reader.HasRows)
				{
					result="<font color=blue>";
					while(reader.Read())
					{
						result=result+reader.GetString(4)+(reader.GetDecimal(5)==0?"":"("+GetResourceString("MoreAdd")+" "+reader.GetDecimal(5).ToString()+" )")+"<br>";
					}
				}
				reader.Close();
			}
			return result;
		}

		public decimal GetFieldItemPrice(string items)
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			decimal result=shoppingCart.GetRecordItemPrice(items);
			return result;
		}

		public string GetTotal()
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			decimal result=shoppingCart.GetTotalPrice(shopingCartID);
			// Two decimals, so 12.5 becomes "12.50".
			return String.Format("{0:f2}",result);
		}

		/// <summary>
		/// For a signed-in shopper, groupdiscount is a percentage that stays 100 for group "0" and
		/// otherwise comes from the group's Discount text. The two GetDiscountTotalPrice results
		/// are added together; anonymous shoppers get the plain total.
		/// </summary>
		public string GetDiscountTotal()
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();

			if (WebUtils.CurrentUser!=null)
			{	
				float groupdiscount=100f;
				if (WebUtils.CurrentUser.GroupId!="0")
				{
					MeltaRo.Utility.MemberGroupDB memberGroupDB=new MeltaRo.Utility.MemberGroupDB();
					MeltaRo.Utility.MemberGroupDetails details=memberGroupDB.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
					groupdiscount=float.Parse(details.Discount);
				}
				return String.Format("{0:f2}",shoppingCart.GetDiscountTotalPrice(shopingCartID,groupdiscount)+shoppingCart.GetDiscountTotalPrice(shopingCartID));
			}
			else
				return String.Format("{0:f2}",shoppingCart.GetTotalPrice(shopingCartID));
		}

		public string GetTotalWeight()
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			decimal result=shoppingCart.GetTotalWeight(shopingCartID);
			return String.Format("{0:f2}",result);
		}

		public string GetTotalQuantity()
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			int result=shoppingCart.GetTotalQuantity(shopingCartID);
			return result.ToString();
		}

		public string GetScore()
		{
			int MarkUnit=this.config.MarkUnit;
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			int result=shoppingCart.GetCartScore(shopingCartID,MarkUnit);
			return result.ToString();
		}

		/// <summary>
		/// Works in two passes: the first counts every non-numeric or non-positive
		/// quantity1..quantityN field, where N is the number of DataList items, and only when none
		/// are bad does the second pass write. One bad field therefore changes no rows. In the
		/// second pass each DataKey is a cart record id; a row below its product minimum gets a
		/// message and is skipped, while the other rows are still updated and cartUpdateFailed
		/// stays false.
		/// </summary>
		private void UpdateCart()
		{
			ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			int err=0;
			int i;
			for(i=0;i<this.dlShoppingCart.Items.Count;i++)
			{
				try
				{
					// Fields are numbered from 1, so item i pairs with quantity(i+1).
					int quantity=int.Parse(this.Request.Form["quantity"+(i+1).ToString()]);
					if (quantity<=0)
						err++;
				}
				catch
				{
					err++;
				}
			}
			if (err!=0)
			{
				cartUpdateFailed = true;
	   			Response.Write(WebUtils.ShowMsg(GetResourceString("Error")));
			}
			else 
			{
				for(i=0;i<this.dlShoppingCart.Items.Count;i++)
				{
					int quanity=int.Parse(this.Request.Form["quantity"+(i+1).ToString()]);
					MeltaRo.Utility.ProductDB productdb=new ProductDB();
					if (quanity<productdb.GetProductDetails(shoppingCart.GetProductID(int.Parse(this.dlShoppingCart.DataKeys[i].ToString()))).Min)
						Response.Write(WebUtils.ShowMsg(GetResourceString("BuyMiniLevel")));
					else
						shoppingCart.UpdateItem(int.Parse(this.dlShoppingCart.DataKeys[i].ToString()),quanity);
				}
			}
		}

		/// <summary>
		/// Applies the group percentage only when the product IsDiscount and a shopper is signed
		/// in: memberPrice "200" with Discount "90" gives 200*90/100 = 180. Group "0" keeps 100,
		/// which returns the price unchanged.
		/// </summary>
		public decimal getMemberPrice(string memberPrice,string productID)
		{
			MeltaRo.Utility.ProductDB productdb=new ProductDB();
			MeltaRo.Utility.ProductDetails details=productdb.GetProductDetails(int.Parse(productID));
			if (details.IsDiscount)
			{
				if (WebUtils.CurrentUser!=null)
				{	
					float groupdiscount=100f;
					if (WebUtils.CurrentUser.GroupId=="0")
					{
						groupdiscount=100;
					}
					else
					{
						MeltaRo.Utility.MemberGroupDB memberGroupDB=new MeltaRo.Utility.MemberGroupDB();
						MeltaRo.Utility.MemberGroupDetails mdetails=memberGroupDB.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
						groupdiscount=float.Parse(mdetails.Discount);
					}
					return decimal.Parse(memberPrice)*(decimal)groupdiscount/100;
				}
				else
					return decimal.Parse(memberPrice);
			}
			else
				return decimal.Parse(memberPrice);
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			// Handlers are wired before base.OnInit, so Page_Load is attached before the Load
			// event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ibtUpdate.Click += new System.Web.UI.ImageClickEventHandler(this.ibtUpdate_Click);
			this.ibtNextStep.Click += new System.Web.UI.ImageClickEventHandler(this.ibtNextStep_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void ibtUpdate_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Rebinds after updating so the list shows the stored quantities.
			this.UpdateCart();
			this.BindShoppingCart();
		}

		private void ibtNextStep_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.UpdateCart();
			if (cartUpdateFailed)
				return;
			MeltaRo.Utility.ShoppingCartDB shoppingCart=new ShoppingCartDB();
			string shopingCartID=shoppingCart.GetShoppingCartId();
			// A cart with items goes to Checkout.aspx by a server redirect; an empty cart gets a
			// message and a script redirect back to this page.
			if(shoppingCart.GetItemCount(shopingCartID)!=0)
				this.Response.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Checkout.aspx");
			else
			{
				this.Response.Write(WebUtils.ShowMsg(GetResourceString("NoProductCanNoCheckOut")));
				this.Response.Write( WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"ShoppingCart.aspx") );
			}
		}
	}

}
