/*
 * Answers AJAX calls with plain-text or HTML-fragment responses rather than a rendered page.
 * Page_Load hands the query string to BindActive, which checks parent_id, q, action and type in
 * turn, then handles currencyID. Most handlers write a short string split by "|", "," or "^" and
 * call Response.End, which stops the request, so later checks run only when no earlier handler
 * ended it. Handlers share the request's Request, Response and Session, and read the logged-in
 * member through WebUtils.CurrentUser.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using MeltaRo.Utility;
using System.Text;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// AJAX 的摘要说明。
	/// </summary>
	public class AJAX : System.Web.UI.Page
	{
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load to the Load event before the base Init runs, so
		/// the page lifecycle reaches the dispatcher.
		/// </summary>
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
            Load += new System.EventHandler(this.Page_Load);
        }

		private void Page_Load(object sender, System.EventArgs e)
		{
			// BindActive runs first; if one of its handlers ends the response, the currency branch
			// and the final Response.End are never reached.
			BindActive();
			if(Request.QueryString["currencyID"]!=null)
				Bindcurreny(Int32.Parse(Request.QueryString["currencyID"]));
			// Ending here stops any page markup from rendering, so the client receives only the
			// text the handlers wrote.
			Response.End();
		}

		#endregion
		#region 处理类别
		/// <summary>
		/// 针对AJAX请求，响应处理接口
		/// </summary>
		private void BindActive()
		{
            // Each check is a separate if, so one request can match several; BindChild ends the
            // response, though, so a parent_id request stops there.
            if (Request.QueryString["parent_id"] != null)
                BindChild(int.Parse(Request.QueryString["parent_id"]));

			// A q value also needs recordID; without it int.Parse receives null and throws.
			if(Request.QueryString["q"]!=null)
				BindShoppingCart(int.Parse(Request.QueryString["recordID"]),Int32.Parse(Request.QueryString["q"]));

			if(Request.QueryString["action"]!=null && Request.QueryString["action"].ToString()=="del")
				DeleteInstall();

			if(Request.QueryString["type"] != null)
			{
				string  strHtml = "" ;
				string type = Request.QueryString["type"];
				switch(type)
                {
                    // These two cases end the response themselves; the other cases rely on their
                    // handler ending it or on the Response.End in Page_Load.
                    case "GetResourceString":
                        Response.Write(GetResourceString(Request.QueryString["str"]));
                        Response.End();
                        return;
                    case "GetShippings":
                        strHtml=GetShippings(int.Parse(Request.QueryString["areaID"]));
                        Response.Write(strHtml);
                        Response.End();
                        return;
                    case "GetAddress":
						GetAddress(Int32.Parse(Request.QueryString["said"]));
						break;
					case "GetAreaIDByName":
						GetAreaIDByName(Request.QueryString["AreaName"]);
						break;
					case "GetShippingName":
						GetShippingName(Request.QueryString["ShippingID"]);
						break;
					case "GetCouponName":
						GetCouponName(Int32.Parse(Request.QueryString["CouponMemberID"]));
						break;
					case "GetMemmberMaxAddressCount":
						GetMemmberMaxAddressCount();
						break;
					case "GetCouponAlert":
						GetCouponAlert(Int32.Parse(Request.QueryString["CouponMemberID"]));
						break;
					case "GetProductStatus":
						GetProductStatus();
						break;
					case "GetPreNextProductID":
						GetPreNextProductID();
						break;
                    case "GetIsShopStop":
                        ConfigDetails shopConfigInfo = new ConfigDB().GetSystemConfig();
                        // bool.ToString gives "True" or "False", so after ToLower the reply is,
                        // for example, "true^" followed by the stop message.
                        Response.Write(shopConfigInfo.ShopStop.ToString().ToLower() + "^" + shopConfigInfo.ShopStopWords);
                        break;
                }
			}
		}

		/// <summary>
		/// 绑定子类别
		/// </summary>
		/// <param name="parentID"></param>
		private void BindChild(int parentID)
		{
			string  strHtml = "" ;

			SqlDataReader dr = new ShippingAreaDB().GetSubAreas(parentID); 
			while(dr.Read()) 
			{ 
				// Every row adds a leading comma, so rows (5,"A") and (6,"B") give ",5|A,6|B";
				// with no sub-areas an empty string is written.
				strHtml = strHtml + "," + dr[0] + "|" + dr[1]; 
			} 
			dr.Close(); 
			Response.Write(strHtml);
			Response.End();
		}
		#endregion
		#region 获取送方式信息
		/// <summary>
		/// 获取当前货币
		/// </summary>
		public string GetCurrency()
		{
				CurrencyDB currencyDB = new CurrencyDB();
				return currencyDB.GetDefaultCurrencySign();
		}

		/// <summary>
		/// 获取送货的费用
		/// </summary>
		/// <param name="shippingID"></param>
		/// <param name="areaID"></param>
		/// <returns></returns>
		public string GetShippingPrice(int shippingID ,int areaID)
		{

			// The price comes from the current cart: its id selects the weight, price and quantity
			// totals, and these are applied to the expression stored for this area and shipping
			// pair.
			ShoppingCartDB scDB = new ShoppingCartDB();
			string cartID = scDB.GetShoppingCartId();
			ShippingPriceDB spDB = new ShippingPriceDB();
			string expression = spDB.GetShippingPriceExpression(areaID,shippingID);
			decimal weight = scDB.GetTotalWeight(cartID);
			decimal productPrice = scDB.GetTotalPrice(cartID);
			int quantity = scDB.GetTotalQuantity(cartID);
			string result = spDB.CountExpression(weight,productPrice,quantity,expression);
			return  result;
		}

		private string GetShippings(int areaID)
		{
			ShippingDB shippingDB = new ShippingDB();
			string  strHtml;

			strHtml="";
			// Builds one table row per shipping method, using column 0 for the radio value, column
			// 1 for the name and column 3 for the description; GetShippingPrice reruns the cart
			// totals and price expression for every row.
			strHtml+="<table cellspacing='0' cellpadding='0' width='100%' border='0'>";
			SqlDataReader  dr = shippingDB.GetShippings();
            while(dr.Read())
            {
                strHtml = strHtml + "<tr>";
                strHtml = strHtml + "<td width='20'><input type='radio' name='rblShipping' value='" + dr.GetInt32(0).ToString() + "' /></td>";
                strHtml = strHtml + "<td>" + dr.GetString(1) + " (" +GetResourceString("ShippingPrice")+": "+GetCurrency() +"<b>"+ GetShippingPrice(dr.GetInt32(0),areaID) + "</b>)" +"<br>" + dr.GetString(3) + "</td>";
                strHtml = strHtml + "</tr>";
            }
			dr.Close();
			strHtml+="</table>";

			return 	strHtml;
		}
		#endregion
		#region 获取地址信息
		/// <summary>
		/// 获取地址信息
		/// </summary>
		/// <param name="said"></param>
		/// <returns></returns>
		private void GetAddress(int said)
		{
			ReceiverAddressDB ra= new ReceiverAddressDB();
			ReceiverAddressDetails ri= new ReceiverAddressDetails();
			ri= ra.GetReceiverAddressDetails(said);
			// If no member is logged in or the address belongs to another member, Response.End
			// stops the request before anything is written.
			if(WebUtils.CurrentUser == null || ri.MemberID != WebUtils.CurrentUser.MemberID)
				Response.End();
			// Any "|" inside a field becomes a space, so splitting on "|" always yields six
			// fields, with the address id last.
			string s = ri.ReceiverName.Replace("|"," ") + "|" + ri.ReceiverAddress.Replace("|"," ")+ "|" + ri.ReceiverZip.Replace("|"," ") + "|" + ri.ReceiverPhone.Replace("|"," ")+ "|" +ri.ReceiverMobile.Replace("|"," ")+ "|" + ri.AddressID;
			Response.Write(s);
			Response.End();
		}

		#endregion
		#region 获取区域信息
		/// <summary>
		/// 获取区域信息
		/// </summary>
		/// <param name="areaName"></param>
		/// <returns></returns>
		private void GetAreaIDByName(string areaName)
		{
			Response.Write(new ShippingAreaDB().GetAreaIDByName(areaName));
			Response.End();
		}
		#endregion
		#region Function
		/// <summary>
		/// 外部访问资源
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		private void GetShippingName(string shippingID)
		{
			ShippingDB shippingDB = new ShippingDB();
			Response.Write(shippingDB.GetShippingDetails(int.Parse(shippingID)).Name);
			Response.End();
		}

		private void GetCouponName(int couponMemberID)
		{
			CouponDB couponDB = new CouponDB();
			// Two lookups: the member-coupon row gives the CouponID, which is then resolved to the
			// coupon's name.
			Response.Write(couponDB.GetCouponNameByID(couponDB.GetCouponMemberValues(couponMemberID,"CouponID")));
			Response.End();
		}

		private void GetMemmberMaxAddressCount()
		{
			if(WebUtils.CurrentUser == null)
			{
				Response.Write("NOLOGIN");
			}
			else
			{
				// The limit string is written only when the configured maximum is strictly greater
				// than the member's current address count; anonymous callers get "NOLOGIN".
				int count = new ConfigDB().GetMemmberMaxAddressCount();
				int currentCount = new ReceiverAddressDB().GetMemberAddressCount(WebUtils.CurrentUser.MemberID);
				if(count>currentCount)
					Response.Write("ture");
				else
					Response.Write("false");
			}

			Response.End();
		}

		private void GetCouponAlert(int couponMemberID)
		{
			if(WebUtils.CurrentUser == null)
			{
				Response.Write("NOLOGIN");
			}
			else
			{
				CouponDB couponDB = new CouponDB();
				// Writes "1" for coupon type 1 or 2 whose Memberdiscount is "N" when the user's
				// GroupId is not "0". For example, type 2 with "N " and group "3" trims to "N" and
				// gives "1"; every other case gives "0".
				CouponDetails couponDetails = couponDB.GetCouponDetails(int.Parse(couponDB.GetCouponMemberValues(couponMemberID,"CouponID")));
				if(couponDetails.Type == 1 && couponDetails.Memberdiscount.Trim() == "N" && WebUtils.CurrentUser.GroupId!="0")
					Response.Write("1");
				else if(couponDetails.Type == 2 && couponDetails.Memberdiscount.Trim() == "N" && WebUtils.CurrentUser.GroupId!="0")
					Response.Write("1");
				else
					Response.Write("0");
			}

			Response.End();
		}
		#endregion

		private void BindShoppingCart(int recordID ,int q)
		{
			ShoppingCartDB scDB = new ShoppingCartDB();
			// Writes nothing and does not end the response, so the later checks in BindActive
			// still run.
			scDB.UpdateItem(recordID,q);
			
		}

		//获取商品状态
		private void GetProductStatus()
		{
			string resultStr = "";
			// ProductNos is a comma-separated list; each entry is trimmed and opens its own
			// reader, which is closed at the end of the loop.
			string[] productNos = Request.QueryString["ProductNos"].Split(',');
			ProductDB productDB = new ProductDB();
			ConfigDetails configInfo = new ConfigDB().GetSystemConfig();
			for(int i = 0;i < productNos.Length;i++)
			{
				productNos[i] = productNos[i].Trim();
				SqlDataReader dr = productDB.GetProductStatusByNo(productNos[i]);
				// Only one status is reported per product, in this order: NotExist (Status -1 or
				// no row), then NotForSale, then NotStorage (only when StorageAlert is 2 or 3 and
				// Storage is 0 or less), then OK.
				if(dr.Read())
				{
					bool flag = true;
					if(dr["Status"].ToString() == "-1")
					{
						resultStr += productNos[i] + ",NotExist|";
						flag = false;
					}
					if(dr["IsForSale"].ToString() != "1")
					{
						if(flag)
						{
							resultStr += productNos[i] + ",NotForSale|";
							flag = false;
						}
					}
					if(flag && configInfo.StorageAlert == 2 && int.Parse(dr["Storage"].ToString())<= 0)
					{
						resultStr += productNos[i] + ",NotStorage|";
						flag = false;
					}
					else if (flag && configInfo.StorageAlert == 3 && int.Parse(dr["Storage"].ToString())<= 0)
					{
						resultStr += productNos[i] + ",NotStorage|";
						flag = false;
					}

					if(flag)
						resultStr += productNos[i] + ",OK|";
				}
				else
				{
					resultStr += productNos[i] + ",NotExist|";
				}
				dr.Close();
			}
			// Removes the final "|"; for input "A1, B2" where B2 has no row, the reply is
			// "A1,OK|B2,NotExist".
			if(resultStr != "")
				resultStr = resultStr.Substring(0,resultStr.Length-1);

			Response.Write(resultStr);
			Response.End();
		}

		private void GetPreNextProductID()
		{
			string resultStr = "";

			int PID = int.Parse(Request.QueryString["PID"]);
			// OrderSort defaults to "1", catID to 0 and productType to an empty string; any
			// unknown sort code yields an empty ORDER BY clause.
			string orderSQL = getSort(Request.QueryString["OrderSort"]!=null ? Request.QueryString["OrderSort"].ToString() : "1");
			int catID = Request.QueryString["catID"]!=null ? int.Parse(Request.QueryString["catID"]) : 0;
			string type=Request.QueryString["productType"]!=null ? Request.QueryString["productType"].ToString() : "";

			ProductDB productDB = new ProductDB();

			resultStr = productDB.GetNearProduct(PID,catID,orderSQL,type);

			Response.Write(resultStr);
			Response.End();
		}

		private string getSort(string sort)
		{
			string s="";
			// Maps codes 1 to 6 to ORDER BY clauses that each start with a space, so they can be
			// appended directly to other SQL text.
			switch(sort)
			{
				case "1":
					s=" Order By Sort DESC";
					break;
				case "2":
					s=" Order By AddTime DESC";
					break;
				case "3":
					s=" Order By MemberPrice ASC";
					break;
				case "4":
					s=" Order By MemberPrice DESC";
					break;
				case "5":
					s=" Order By AddTime ASC";
					break;
				case "6":
					s=" Order By SaleNum DESC, Sort DESC";
					break;
				default:
					s="";
					break;
			}
			return s;
		}

		private void DeleteInstall()
		{
			// MapPath resolves "Install/" relative to the current request's path before WebUtils
			// deletes the folder.
			string path = Server.MapPath("Install/");
			WebUtils.DeleteFolder(path);
		}

		#region 外部接口
		private void Bindcurreny(int currencyID)
		{
			// The currency id is stored in Session as a string; the text that WebUtils.Redirect
			// returns for ReturnUrl is then written, and Page_Load ends the response.
			Session["Currency"] = currencyID.ToString();
			Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
		}
		#endregion

	}
}
