/*
 * Runs the shopping cart page. On a first visit with a product id in the query string, it checks
 * that product against the site configuration and adds it to the visitor's cart; otherwise it only
 * shows the cart. The DataList is filled from a ShoppingCartDB reader, and the public helpers each
 * fetch the current cart id from ShoppingCartDB themselves to report totals, weight, quantity and
 * score. Both image buttons run UpdateCart first, and UpdateCart reports a rejected quantity
 * through the cartUpdateFailed flag.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.Web;
using System.Text;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security; 
using MeltaRo.Utility;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// ShoppingCart 的摘要说明。
	/// </summary>
	public class ShoppingCart : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlShoppingCart;
        protected System.Web.UI.WebControls.ImageButton ibtUpdate;
        protected System.Web.UI.WebControls.ImageButton ibtNextStep;
        
               
        /// <summary>
        /// Only AddToCart assigns this, setting it to the cart total right after the product is
        /// added.
        /// </summary>
        public decimal Total=0;
        /// <summary>
        /// Page_Load replaces this on every request. GetScore reads MarkUnit from it, so GetScore
        /// must not run before Page_Load.
        /// </summary>
        public ConfigDetails config=new ConfigDetails();
        /// <summary>
        /// UpdateCart sets this when any quantity is rejected. ibtNextStep_Click checks it so
        /// checkout is not reached with unsaved quantities.
        /// </summary>
        private bool cartUpdateFailed = false;

		private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面

            ConfigDB WebConfig = new ConfigDB();
           
            // The configuration is reloaded on every request, postbacks included, because the
            // stock checks and GetScore depend on it.
            config=WebConfig.GetSystemConfig();


			if (!IsPostBack)
			{
                                
                // A pid of "0" counts as no product, so the page only shows the cart. A
                // non-numeric pid makes int.Parse throw.
                if (Request.QueryString["pid"]!=null && Request.QueryString["pid"]!="0")
				{
              					
					ProductDB product=new ProductDB();
					ProductDetails productinfo=product.GetProductDetails(int.Parse(Request.QueryString["pid"]));
					// Each rejection writes a message and a close-window script and then returns,
					// which also skips the button image assignment at the end of Page_Load.
					if (productinfo.Status==-1)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotExist")));
						Response.Write(WebUtils.CloseWindow());
						return;
                  					}

					if (!productinfo.IsForSale)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotForSale")));
						Response.Write(WebUtils.CloseWindow());
						return;
					}

					// Only StorageAlert 2 blocks a product whose stock is zero or below; other
					// settings let it through to the next check.
					if (config.StorageAlert==2 && productinfo.Storage<=0)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(WebUtils.CloseWindow());
                                                       						return;
					}

				    // When StorageAlert is 3, neither AddToCart nor BindShoppingCart runs on this
				    // request.
				    if (config.StorageAlert!=3)
					{
						AddToCart();
					}
				}
				else
				{
					BindShoppingCart();
				}
			}

            // 动态生成图片按钮的图片
            ((System.Web.UI.WebControls.Image)ibtNextStep).ImageUrl = "Images/" + GetResourceString("ButtonCartNext");
            ((System.Web.UI.WebControls.Image)ibtUpdate).ImageUrl = "Images/" + GetResourceString("ButtonCartChange");


		}
             
        public String GetResourceString(String str)
        {
            return WebUtils.GetString(str);
        }


        
        /// <summary>
        /// 向购物车中添加商品
        /// </summary>
        private void AddToCart()
        {
            if (Request.QueryString["pid"]!=null)
			{
				ShoppingCartDB shoppingcart=new ShoppingCartDB();
				string cart_id=shoppingcart.GetShoppingCartId();			
                
				//获取自定义的按钮控件的值
				string fieldStr="";
                ProductDB products = new ProductDB();
				int productId = int.Parse(Request.QueryString["pid"].Trim());
				SqlDataReader FieldId = products.GetProductCustomFields(productId.ToString());
				// For each custom field id of the product, the posted form value "Field<id>" is
				// kept only if it is a list of integers. For example, fields 3 and 7 posted as
				// "12" and "15,16" build "12,15,16,".
				while (FieldId.Read())
				{
					int fIdNum= FieldId.GetInt32(0);
					string fieldValue = Request.Form["Field"+fIdNum];
					if (fieldValue!=null && IsIdList(fieldValue))
					{
						fieldStr+=fieldValue+",";					
					}
				}
				FieldId.Close();
				// Removes the trailing comma, so "12,15,16," becomes "12,15,16". It stays "" when
				// no field passed.
				fieldStr=(fieldStr.Length>0)?fieldStr.Remove(fieldStr.Length-1,1):"";

				//把产品加入购物车
                // 018 的购物车按 GoodsID 取商品，这里取该产品的第一个 Goods
                DataTable goods = new GoodsDB().GetGoods(productId);
                // Uses the GoodsID of the first goods row for the product, or 0 when the product
                // has no goods rows.
                shoppingcart.AddCartProduct(cart_id, 1, int.Parse(Request.QueryString["pid"]), fieldStr, System.DateTime.Now, "", goods.Rows.Count > 0 ? Convert.ToInt32(goods.Rows[0]["GoodsID"]) : 0, (int)ProductSetType.Product);               
				Total=shoppingcart.GetTotalPrice(cart_id);
				
				// Rebinds so the list shows the item just added.
				BindShoppingCart();



			}
        }

        /// <summary>
        /// Returns true only if every comma-separated part trims to an int. " 5, 6" passes. "",
        /// "1,,2" and "a" fail, because an empty or non-numeric part does not parse.
        /// </summary>
        private static bool IsIdList(string value)
        {
            foreach (string part in value.Split(','))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 绑定购物车数据
        /// </summary>
        private void BindShoppingCart()
		{
			ShoppingCartDB shoppingcart=new ShoppingCartDB();

            string shoppingCartId = shoppingcart.GetShoppingCartId();
			SqlDataReader reader=shoppingcart.GetItems(shoppingCartId);
                dlShoppingCart.DataSource = reader;
                dlShoppingCart.DataBind();
                // The reader is closed only after DataBind has enumerated it, so the bound items
                // already hold the rows.
                reader.Close();
            
		}

        /// <summary>
        /// 获取附加属性的名字
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
		public String GetItemNames(string items)
		{
			String strReturn="";
			// items must not be null. An empty string, or ids with no matching rows, gives "".
			if (items.Length>0)
			{
				                 
				ProductDB products=new ProductDB();
				SqlDataReader reader=products.GetProductFieldItems(items);
				if (reader.HasRows)
				{
					strReturn="<font color=blue>";
					while (reader.Read())
					{
						// Column 4 supplies the item name and column 5 the surcharge. A surcharge
						// of zero is left out; any other amount is shown in parentheses after the
						// name, and each item ends with a line break.
						strReturn+=reader.GetString(4)+(reader.GetDecimal(5)==0?"":"(加收 "+reader.GetDecimal(5).ToString()+" 元)")+"<br>";
					}
				}
				reader.Close();
			}
			return strReturn;
		}

        public decimal GetFieldItemPrice(string items)
        {
            ShoppingCartDB shop = new ShoppingCartDB();
            return shop.GetRecordItemPrice(items);

        }

        /// <summary>
        /// 购物车总价
        /// </summary>
        /// <returns></returns>
        public string GetTotal()
        {
            ShoppingCartDB shp = new ShoppingCartDB();
            string cartId = shp.GetShoppingCartId();
            // The "f2" format always gives two decimals, so a total of 12.5 shows as "12.50".
            return String.Format("{0:f2}", shp.GetTotalPrice(cartId));
        }

        /// <summary>
        /// 购物车产品总重量
        /// </summary>
        /// <returns></returns>
        public string GetTotalWeight()
        {
            ShoppingCartDB shp = new ShoppingCartDB();
            string cartId = shp.GetShoppingCartId();
            return shp.GetTotalWeight(cartId).ToString();
        }


        /// <summary>
        /// 购物车总数量
        /// </summary>
        /// <returns></returns>
        public string GetTotalQuantity()
        {
            ShoppingCartDB shp = new ShoppingCartDB();
            string cartId = shp.GetShoppingCartId();
            return shp.GetTotalQuantity(cartId).ToString();
        }

        /// <summary>
        /// 获得购物积分
        /// </summary>
        /// <returns></returns>
        public string GetScore()
        {
             
            // MarkUnit comes from the configuration loaded in Page_Load and is passed to the score
            // calculation with the cart id.
            int unit=config.MarkUnit;
                       
            ShoppingCartDB shp=new ShoppingCartDB();
            string cartID=shp.GetShoppingCartId();
            return shp.GetCartScore(cartID,unit).ToString();
        }

        /// <summary>
        /// 修改购物车产品数量
        /// </summary>
        private void UpdateCart()
        {
            ShoppingCartDB shoppingcart = new ShoppingCartDB();
            string cart_Id = shoppingcart.GetShoppingCartId();
                                   
            int s = 0;
            
            int iRow = 0;
            int j;

            int intQuantity;
            // First pass, validation only: it counts the quantity boxes that are not integers or
            // are zero or below. Quantities "2", "0" and "abc" give s = 2.
            for (j = 0; j < dlShoppingCart.Items.Count; j++)
            {
                TextBox t = (TextBox)dlShoppingCart.Items[j].FindControl("txtQ");
                try
                {
                    iRow = int.Parse(t.Text);
                    if (iRow <= 0)
                    {
                        s += 1;
                    }
                }
                catch
                {
                    s += 1;
                }
            }
            if (s == 0)
            {
                // Second pass, reached only when every box is valid, so one bad entry stops all
                // rows from saving, not just that row.
                for (int i = 0; i < dlShoppingCart.Items.Count; i++)
                {
                    TextBox t = (TextBox)dlShoppingCart.Items[i].FindControl("txtQ");
                    intQuantity = int.Parse(t.Text);
                    // DataKeys[i] holds the cart record id of row i, parsed as an int for
                    // UpdateItem.
                    shoppingcart.UpdateItem(int.Parse(dlShoppingCart.DataKeys[i].ToString()), intQuantity);
                }
            }
            else
            {
                cartUpdateFailed = true;
                Response.Write(WebUtils.ShowMsg(GetResourceString("Error")));
                return;
            }
                        

          
        }
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load and Click handlers are
			// attached before the page's later events fire.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ibtUpdate.Click += new System.Web.UI.ImageClickEventHandler(this.ibtUpdate_Click);
			this.ibtNextStep.Click += new System.Web.UI.ImageClickEventHandler(this.ibtNextStep_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		  

		private void ibtUpdate_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateCart();
			// Rebinding happens even after a rejected update, so the list again shows the
			// quantities stored in the cart.
			BindShoppingCart();
		}

		private void ibtNextStep_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
         
            UpdateCart();
            // A rejected quantity has already written an error message, so the handler stops here
            // without checking out.
            if (cartUpdateFailed)
            {
                return;
            }
			ShoppingCartDB shoppingcart = new ShoppingCartDB();
			string cart_Id=shoppingcart.GetShoppingCartId();
			// An empty cart writes a message and stays on the page; otherwise the visitor is sent
			// to Checkout.aspx.
			if (shoppingcart.GetItemCount(cart_Id)==0)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("NoProductCanNoCheckOut")));
			}
			else
			{
				Response.Redirect("Checkout.aspx");
			}
		}

         
	}
}
