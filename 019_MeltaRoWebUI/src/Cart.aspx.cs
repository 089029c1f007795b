/*
 * Runs the shopping cart page. On a first request it does one of three things. It can add a
 * product to the cart after checking that the product exists, is for sale and is in stock, then
 * redirect back to Cart.aspx. It can add a gift line and redirect the same way. Otherwise it binds
 * the cart and gift grids. The cart is always looked up through ShoppingCartDB.GetShoppingCartId,
 * so methods share no cart ID. The public helpers are called from the page markup during binding
 * to show totals, discounts, weight and score. The next-step button checks the cart again before
 * sending the shopper on to Order.aspx.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;

using MeltaRo.Utility;
using MeltaRo.Common;
namespace MeltaRo.WebUI
{
	/// <summary>
	///Cart 的摘要说明。
	/// </summary>
	public class Cart : WebUIBase
	{
		/// <summary>
		/// Shared cart accessor; each method asks it for the current cart ID instead of keeping one
		/// in a field.
		/// </summary>
		ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
		public ProductDetails product = new ProductDetails();
		/// <summary>
		/// Stays an empty MemberDetails when nobody is logged in; it is replaced by CurrentUser
		/// only on a first request.
		/// </summary>
		public MemberDetails member = new MemberDetails();
		public decimal Total=0;

		public string CartID ="";
		public string favourable="";
		public decimal NewTotal =0;
		public string couponsCode="";
		public int giftNum=0;
		public int pnum=0;
		/// <summary>
		/// Set only on the plain display path, as the gift score plus GetCartUsedScore(0).
		/// </summary>
		public int usedScore = 0;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgShoppingCart;
		protected System.Web.UI.WebControls.DataGrid dgGifts;
		protected System.Web.UI.WebControls.ImageButton ibtUpdate;
		protected System.Web.UI.WebControls.ImageButton ibtNextStep;
		protected System.Web.UI.WebControls.Repeater rptAlsoBuy;
		protected System.Web.UI.WebControls.Repeater rptFav;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// When the shop is stopped, shows the configured message and writes a redirect script
			// to the referring page, or to the index page when there is no referrer.
			if(config.ShopStop)
			{
				Response.Write(MeltaRo.Common.Utils.ShowMsg(config.ShopStopWords));
				//返回到上一页或首页
				string url = "/"+ShopFolder+"index."+config.html;
				if(Request.UrlReferrer != null)
				{
					url =Request.UrlReferrer.AbsoluteUri;
				}
				Response.Write(MeltaRo.Common.Utils.Redirect(url));
			}
			// The add, gift and display branches run only on the first request; postbacks go
			// straight to the button image reset and then to the click handler.
			if(!IsPostBack)
			{
				//绑定会员信息
				if(CurrentUser != null)
				{
					member = CurrentUser;
				}

				//判断是否有商品加入
				if(Request.QueryString["pid"] != null && Request.QueryString["pid"] !="0")
				{
					//获取商品信息
					ProductDB productDB = new ProductDB();
					// A Status of -1 marks a product that does not exist; the popup is closed
					// instead of redirected.
					product = productDB.GetProductDetails(int.Parse(Request.QueryString["PID"]));
					if(product.Status == -1)
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("ProductNotExist")));
						Response.Write(MeltaRo.Common.Utils.CloseWindow());       
						return;
					}
					if(product.IsForSale ==false)
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("ProductNotForSale")));
						Response.Write(MeltaRo.Common.Utils.CloseWindow()); 
						return;
					}
					//判断库存
					int GID=0;
					int Quantity = 0;
					// The posted GID wins over the query string; an unparsable value leaves GID at
					// 0, which takes the error branch below.
					if(Request.Form["GID"] != null && Request.Form["GID"] != "0")
					{
						try
						{
							GID = int.Parse(Request.Form["GID"]);
						}
						catch
						{
						}
					}
					else if(Request.QueryString["GID"] != null && Request.QueryString["GID"] != "0")
					{
						try
						{
							GID = int.Parse(Request.QueryString["GID"]);
						}
						catch
						{
						}
					}
					if(GID != 0)
					{
						Quantity = new GoodsDB().GetStorage(GID);
					}
					else
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg("错误：GID[0]"));
						Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Cart."+config.html));
						return;
					}
					// StorageAlert 2 and 3 both block out-of-stock goods: 2 returns to the cart
					// and 3 sends the shopper to StockReg.aspx for this product. Any other value
					// lets the item be added whatever its stock.
					if(config.StorageAlert == 2 && Quantity <=0)
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Cart."+config.html));
						return;
					}
					if(config.StorageAlert == 3 && Quantity <=0)
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"StockReg.aspx?PID="+Request.QueryString["pid"]));
						return;
					}
					// The redirect brings a new request without pid or GiftID, which takes the
					// display branch.
					AddToCart(product.ProductID,GID);
					string redirect = "/"+ShopFolder+"Cart.aspx";
					Response.Write(MeltaRo.Common.Utils.Redirect(redirect));
				}
				else if(Request.QueryString["GiftID"] != null)
				{
					//增加赠品
					AddGiftToCart();
					string redirect = "/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Cart.aspx";
					Response.Write(MeltaRo.Common.Utils.Redirect(redirect));
				}
				else
				{
					// The cart is bound before the score is computed. The display branch also
					// resets the shared CartID and favourable fields.
					BindShoppingCart();//绑定购物车
					//绑定积分信息
					usedScore = GetGiftScore()+shoppingCartDB.GetCartUsedScore(0);
					//绑定优惠
					BindFavourable();
				
				}
			}
			//重设按钮图片
			ibtNextStep.ImageUrl="Images/"+GetResourceString("ButtonCartNext");
			ibtUpdate.ImageUrl="Images/"+GetResourceString("ButtonCartChange");
		}
		
		#region 优惠信息
		public void BindFavourable()
		{
			CartID = shoppingCartDB.GetShoppingCartId();
			//绑定优惠	
			favourable = "";
			
		}
		#endregion

		public string GetCustomChoice()
		{
			string s="";
			return s;
		}

		public string GetCustomChoice1()
		{
			string s="";
			return s;
		}
		
		#region 购物车
		//添加到购物车
		private void AddToCart(int productID,int goodsID)
		{
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID

			//获取属性情况
			string ProductSpecs="";
			if(Request.Form["spectext"] != null)
			{
				ProductSpecs = Server.UrlDecode(Request.Form["spectext"]);
			}

			//添加到购物车
			ProductDB productDB= new ProductDB();
			int qty = productDB.GetProductDetails(productID).MiniBuyNum;
			if(Request.Form["txtQuantity"] != null)
			{
				int i=0;
				try
				{
					i = int.Parse(Request.Form["txtQuantity"]);
				}
				catch
				{
					i = qty;
				}
				if( i>qty)
				{
					qty = i;
				}
			}
			int count = shoppingCartDB.AddCartProduct(cartID, qty, productID, "", System.DateTime.Now, ProductSpecs, goodsID,1);
		}
		
		//购物车增加赠品
		private void AddGiftToCart()
		{	
			// A gift line always has quantity 1, goods ID 0 and line type 2.
			int giftID = int.Parse(Request.QueryString["GiftID"]);
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID
			int count = shoppingCartDB.AddCartProduct(cartID, 1, giftID, "", System.DateTime.Now, "", 0,2);
		}
		
		//绑定购物车
		private void BindShoppingCart()
		{
			pnum = shoppingCartDB.GetQtyByPtype(1);
			giftNum = shoppingCartDB.GetQtyByPtype(2);
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID
			// Each grid is bound only when its line type has a quantity above zero, and each
			// reader is closed once bound.
			if(pnum>0)
			{
				SqlDataReader dr = shoppingCartDB.GetItems(cartID);
				dgShoppingCart.DataSource = dr;
				dgShoppingCart.DataBind();
				dr.Close();
			}
			
			if(giftNum>0)
			{
				SqlDataReader giftItems = shoppingCartDB.GetGiftItems(cartID);
				dgGifts.DataSource = giftItems;
				dgGifts.DataBind();
				giftItems.Close();
			}
			
		}
		

		/*绑定配述商品*/
		public DataTable BindPrePdts(int productID)
		{
			PresentDB presentDB = new PresentDB();
			return presentDB.GetPrePdts(productID,false);
		}

		
		/*绑定配送赠品*/
		public DataTable BindPreGifts(int productID)
		{
			MeltaRo.Utility.PresentDB presentDB = new MeltaRo.Utility.PresentDB();
			return presentDB.GetPreGifts(productID);
		}

		
		//显示会员价或专属商品
		public string bShow(object lee)
		{
			return MeltaRo.Common.Utils.bShow(lee);;
		}

		/// <summary>
		/// Builds blue HTML with one line per field item, using column 4 as the text and adding
		/// column 5 as a surcharge when it is non-zero. For example, 3.00 gives "(&lt;MoreAdd
		/// text&gt; 3.00 )". Returns an empty string for empty input or no rows.
		/// </summary>
		public string GetItemNames(string items)
		{
			string itemStr="";
			if(items.Length>0)
			{
				ProductDB pdb = new ProductDB();
				SqlDataReader dr = pdb.GetProductFieldItems(items);
				if(dr.HasRows)
				{
					itemStr = "<font color=blue>";
					while(dr.Read())
					{
						itemStr = itemStr+dr.GetString(4)+(dr.GetDecimal(5)==0?"":"("+this.GetResourceString("MoreAdd")+" "+dr.GetDecimal(5).ToString()+" )")+"<br>";
					}
				}
				dr.Close();
			}
			return itemStr;
		}

		//取购物车中该组合项的价格
		public decimal GetFieldItemPrice(string items)
		{
			ShoppingCartDB sdb = new ShoppingCartDB();
			return sdb.GetRecordItemPrice(items);
		}
		
		/*获取购物车总额*/
		public string GetTotal()
		{
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID
			return string.Format("{0:f2}", shoppingCartDB.GetTotalPrice(cartID));
			
		}
		
		/*获取会员打折购物车总额*/
		public string GetDiscountTotal()
		{
			// The discount is a percentage, where 100 means no discount. For a logged-in member,
			// the result adds the two-argument total, at the group's discount, to the one-argument
			// total. Guests get the plain total.
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID
			if(CurrentUser != null)
			{
				float discount = 100;
				if (CurrentUser.GroupId!= 0)
				{
					//bind Menber Grade info
					MemberGroupDB memberGroupDB = new MemberGroupDB();
					MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(CurrentUser.GroupId);
					discount = float.Parse(memberGroupDetails.Discount);
				}
				return string.Format("{0:f2}", shoppingCartDB.GetDiscountTotalPrice(cartID,discount)+shoppingCartDB.GetDiscountTotalPrice(cartID));
			}
			else
			{
				return string.Format("{0:f2}", shoppingCartDB.GetTotalPrice(cartID));
			}
		}
		
		/*获取购物车商品总重量*/
		public string GetTotalWeight()
		{
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID
			return string.Format("{0:f2}", shoppingCartDB.GetTotalWeight(cartID));
		}

		public string GetTotalQuantity()
		{
			ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
			string cartID = shoppingCartDB.GetShoppingCartId();
			return shoppingCartDB.GetTotalQuantity(cartID).ToString();
		}

		/*获取可获得积分*/
		public string GetScore()
		{
			int markUnit = config.MarkUnit;
			ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
			string cartID = shoppingCartDB.GetShoppingCartId();
			return shoppingCartDB.GetCartScore(cartID,markUnit).ToString();
		}

		/*获取会员价*/
		public decimal getMemberPrice(string memberPrice,string productID)
		{
			ProductDB productDB = new ProductDB();
			ProductDetails product = productDB.GetProductDetails(int.Parse(productID));
			if(product.IsDiscount)
			{
				if(CurrentUser != null)
				{
					decimal discount = 100;
					if (CurrentUser.GroupId== 0)
					{
						discount = 100;
					}
					else
					{
						//bind Menber Grade info
						MemberGroupDB memberGroupDB = new MemberGroupDB();
						MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(CurrentUser.GroupId);
						discount = decimal.Parse(memberGroupDetails.Discount);
					}
					return decimal.Parse(memberPrice)*discount/100;
				}
				else
				{
					return decimal.Parse(memberPrice);
				}
			}
			else
			{
				return decimal.Parse(memberPrice);
			}
		}

		//绑定收藏夹
		public void BindFavorite()
		{
			// Favorites are bound only for a logged-in, non-anonymous member.
			if(CurrentUser != null && CurrentUser.Name != "anonymous")
			{
				FavoriteDB favDB = new FavoriteDB();
				rptFav.DataSource = favDB.GetFavoritesTable(CurrentUser.MemberID,0);
				rptFav.DataBind();
			}
		}

		/*获取购物车获得赠品总积分*/
		public int GetGiftScore()
		{
			return shoppingCartDB.GetCartGiftScore(shoppingCartDB.GetShoppingCartId());
		}

		/*绑定对抢购宝贝*/
		public void BindAlsoBuyPdts(int topNum)
		{
			string pdtIds="";
			SqlDataReader dr = shoppingCartDB.GetItems(shoppingCartDB.GetShoppingCartId());
			while(dr.Read())
			{
				pdtIds +=dr["ProductID"]+",";
			}
			dr.Close();

			if(pdtIds != "")
			{
				pdtIds = pdtIds.Remove(pdtIds.Length-1,1);
				rptAlsoBuy.DataSource = new ProductDB().GetAlsoPurchasedTable(pdtIds,topNum);
				rptAlsoBuy.DataBind();
			}
		}

		#endregion

		//下一步（订单处理）
		protected void ibtNextStep_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{			 
			ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
			string cartID = shoppingCartDB.GetShoppingCartId(); //获取CartID
			int size = shoppingCartDB.GetItemCount(cartID);
			if (size != 0)
			{
				// When there are gift lines, the shopper must be logged in. The member's score
				// must also cover the gift score plus the used score, the same sum Page_Load
				// shows.
				if(shoppingCartDB.GetQtyByPtype(2)>0)
				{
					if(CurrentUser == null || CurrentUser.Name == "anonymous")
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg("请先登陆"));
						Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Login.aspx?ReturnUrl=/"+ShopFolder+"Cart."+config.html));
						return;
					}
					if(new MemberDB().GetMemberDetails(CurrentUser.MemberID).Score<GetGiftScore()+this.shoppingCartDB.GetCartUsedScore(0))
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg("您的可用积分不足,不能兑换"));
						Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Cart.aspx"));
						
						return;
					}
				}
				bool smallerLimitNum= true;

				//检查购物车中的库存
				ProductDB productDB = new ProductDB();
				GoodsDB goodsDB = new GoodsDB();
				int storage = 0;
				SqlDataReader dr = shoppingCartDB.GetItems(cartID);
				ProductDetails pd;
				string slx;
				while(dr.Read())
				{	
					//取库存量
					pd=productDB.GetProductDetails((int)dr["ProductID"]);
					// Buy-limited products are checked against their limited quantity instead of
					// the goods storage.
					if(pd.IsBuyLimited)
					{	
						BuyLimitDB blDB = new BuyLimitDB();
						storage = blDB.GetLimitedQuantity((int)dr["ProductID"]);
					}
					else
					{
						storage = goodsDB.GetStorage((int)dr["GoodsID"]);
					}
					// Specs are shown in parentheses, with each <br/> turned into a comma.
					slx = dr["ProductSpecs"].ToString() !=""?"("+dr["ProductSpecs"].ToString().Replace("<br/>",",")+")":"";
					// The loop keeps going after a failure, so every failing line gets its own
					// message before the single redirect.
					if(storage<(int)dr["Quantity"])
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg("商品["+pd.ProductName+slx+"]购买数量大于库存量"));
						smallerLimitNum= false;
					}
					else if((int)dr["Quantity"]<pd.MiniBuyNum)
					{
						Response.Write(MeltaRo.Common.Utils.ShowMsg("商品["+pd.ProductName+slx+"]购买数量小于最小购买数量"));
						smallerLimitNum= false;
					}
				}
				dr.Close();
				// Only when every line passed does the shopper go on to Order.aspx; otherwise they
				// return to the cart page.
				if(smallerLimitNum)
				{
					Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Order.aspx"));
				}
				else
				{
					Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Cart."+config.html));
				}
			}
			else
			{
				Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("NoProductCanNoCheckOut")));
				Response.Write(MeltaRo.Common.Utils.Redirect("/"+ShopFolder+"Cart.aspx"));
			}
		}	 



	}
}
