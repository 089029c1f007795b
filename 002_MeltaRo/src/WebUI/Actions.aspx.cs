/*
 * Serves as one endpoint for small shop actions, chosen by the action query value: switching the
 * session currency, removing or clearing cart items, counting a product view, removing a gift from
 * the session gift list, adding a product to the member's favourites, and emailing error reports
 * or order confirmations. Page_Load dispatches on that value. Each branch reads its own query
 * parameters, calls the matching MeltaRo.Utility data class, and then redirects, writes a message
 * and redirect string, or writes nothing. GetItemNames and GetResourceString feed the order email,
 * and IsSafeReturnUrl screens any return address taken from the query string.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	/// <summary>
	/// Actions 的摘要说明。
	/// </summary>
	public class Actions : System.Web.UI.Page
	{
		/**//// <summary>
		/// 	执行指定的操作
		/// </summary>
		/// <param name="sender"> </param>
		/// <param name="e"> </param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The cart manager and cart id are obtained for every request, though only the two
			// cart branches use them. An action value that matches no case falls out of the
			// switch, and the page writes nothing.
			MeltaRo.Utility.ShoppingCartDB cartManager=new MeltaRo.Utility.ShoppingCartDB();
			String ShoppingCartId=cartManager.GetShoppingCartId();
			string action=Request.QueryString["action"];

			#region 根据Action的值转入不同的动作
			switch (action.Trim())
			{
				case "Currency":
					#region 改变站点的货币
					if(Request.QueryString["curr"]!=null)
					{
						MeltaRo.Utility.CurrencyDB curDB=new MeltaRo.Utility.CurrencyDB();
						// The currency code is turned into its numeric id and stored as a string
						// in Session["Currency"]. Response.Redirect then ends the response, so the
						// return below is reached only when curr is missing, which leaves an empty
						// reply.
						int num=curDB.GetCurrencyIDByCode(Request.QueryString["curr"].ToString());
						Session["Currency"]=num.ToString();
						Response.Redirect(Request.UrlReferrer.AbsoluteUri);
					}
					return;
				#endregion
				
				case "DeleteCartItem":
					#region 从 购物车删除商品
					// pid must parse as an int or int.Parse throws. items and choice are handed to
					// RemoveItem unparsed and are null when absent.
					cartManager.RemoveItem(ShoppingCartId,int.Parse(Request.QueryString["pid"]),Request.QueryString["items"],Request.QueryString["choice"]);
					Response.Redirect("ShoppingCart.aspx");
					return;
				#endregion
				
				case "EmptyCart":
					#region 清空 购物车
					cartManager.ClearCart(ShoppingCartId);
					Response.Redirect("ShoppingCart.aspx");
					return;
				#endregion
				
				case "ProductHits":
					#region 更新商品的浏览数
					MeltaRo.Utility.ProductDB produtDB=new MeltaRo.Utility.ProductDB();			
					// Adds one to the product's hit count. Nothing is written to the response.
					produtDB.UpdateProductHits(int.Parse(Request.QueryString["productID"]),1);							
					return;
				#endregion
				
				case "DeleteGiftItem":
					#region 从 礼品篮移除礼品
					if(Session["Gift"]!=null)
					{
						if(Session["Gift"].ToString()!="")
						{
							// Both the stored gift list and the requested id go through
							// WebUtils.LeeAddSign before matching. Each match is replaced by a
							// single comma so the neighbouring entries stay separated.
							string NewValue = WebUtils.LeeAddSign(Session["Gift"].ToString());
							string gift = WebUtils.LeeAddSign(Request.QueryString["giftID"].ToString());
							// One Replace pass skips matches that overlap, so the loop repeats
							// while the id is still present, at most ten times. For example,
							// ",5,5," with ",5," becomes ",5," after one pass and "," after the
							// second.
							for(int j=0;(NewValue.IndexOf(gift)>-1) && j <10;j++)
							{
								NewValue = NewValue.Replace(gift,",");
							}
							// The first and last characters are dropped from what remains. A lone
							// character, such as the "," left after removing the only gift,
							// becomes an empty string, and a longer value such as ",3,7," becomes
							// "3,7".
							if(NewValue.Length==1)
							{
								NewValue=NewValue.Remove(0,1);
							}
							else
							{
								NewValue = NewValue.Remove(0,1);
								NewValue = NewValue.Remove(NewValue.Length-1,1);
							}
							Session["Gift"]=NewValue;
						}
					}
					// The string built by WebUtils.Redirect for GiftInfo.aspx is written into the
					// response instead of calling Response.Redirect. This happens whether or not a
					// gift was removed.
					Response.Write (WebUtils.Redirect("GiftInfo.aspx"));
					return;
				#endregion
				
				case "Favorite":
					#region 将商品收藏或取消收藏
					//判断会员是否登录
					if(WebUtils.CurrentUser == null)
					{
                        // A visitor with no current user gets the login prompt and is sent to
                        // Login.aspx with a return address. That address is the referring page
                        // when there is one, otherwise the ReturnUrl query value, but only if
                        // IsSafeReturnUrl accepts it. When neither applies, ReturnUrl stays null
                        // and concatenation appends nothing, giving "Login.aspx?ReturnUrl=".
                        Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseLogin")));
						String ReturnUrl = null;
						if(Request.UrlReferrer!=null)
						{
							ReturnUrl = Request.UrlReferrer.AbsoluteUri + "";
						}
							else if(IsSafeReturnUrl(Request.QueryString["ReturnUrl"]))
							{
								ReturnUrl = Request.QueryString["ReturnUrl"].ToString();
							} 
						Response.Write (WebUtils.Redirect("Login.aspx?ReturnUrl="+ReturnUrl));
					}
					else
					{
						MeltaRo.Utility.FavoriteDB favoriteDb = new MeltaRo.Utility.FavoriteDB();
						// ProductID must parse as an int. A nonzero count for this member and
						// product means it is already saved, so no second row is added; otherwise
						// it is stored with the current time.
						if(favoriteDb.GetCount(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["ProductID"])) != 0)
						{
                            Response.Write(WebUtils.ShowMsg(GetResourceString("HadFavourite")));
						}
						else
						{
							favoriteDb.AddFavorite(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["ProductID"]),DateTime.Now);
                            Response.Write(WebUtils.ShowMsg(GetResourceString("FavouriteSucc")));
						}
						// After the message, the member goes back to the referrer, or to a
						// ReturnUrl that passes IsSafeReturnUrl. With neither, only the message is
						// written.
						if(Request.UrlReferrer!=null)
						{							
							Response.Write (WebUtils.Redirect(Request.UrlReferrer.AbsoluteUri));
						}
						else if(IsSafeReturnUrl(Request.QueryString["ReturnUrl"]))
						{
							Response.Write (WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
						}
					}
					return;
				#endregion

				case "SendErrorEmail":
					#region 发送程序错误信息
					try
					{
						// The report is assembled as HTML from the client address, the current
						// time and the Page, ErrorMessage, ErrorTargetSite and ErrorBody query
						// values. Any exception while building or sending is swallowed, so this
						// action always ends with an empty response.
						string body = "访问者IP：" + Request.ServerVariables["REMOTE_ADDR"] + "<br>";
						body = body + "出错时间：" + DateTime.Now.ToString()+ "<br>";
						body = body + "出错页面：" + Request.QueryString["Page"]+ "<br>";
						body = body + "错误信息：" + Request.QueryString["ErrorMessage"]+ "<br>";
						body = body + "出错关键：" + Request.QueryString["ErrorTargetSite"]+ "<br><br>";
						body = body + "详细信息：<br>" + Request.QueryString["ErrorBody"]+ "<br>";
						WebUtils.SendErrorEMail(body);
					}
					catch
					{
					}
					return;
				#endregion

				case "SendOrderEmail":
					#region 发送订单确认信

					// OrderID must parse as an int. WebUtils.CurrentUser.Name is read twice below,
					// so this action expects a logged-in member.
					int OrderID = int.Parse(Request.QueryString["OrderID"]);
					MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
					MeltaRo.Utility.OrderDetails orderDetails = orderDB.GetOrderDetails(OrderID);
					MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
					MeltaRo.Utility.ConfigDetails configDetails = configDB.GetSystemConfig();

					System.Text.StringBuilder orderSb = new System.Text.StringBuilder();
					orderSb.Append("           " + configDetails.SiteName);
					orderSb.Append("           <br>\r\n"+GetResourceString("OrderEmail_Account")+WebUtils.CurrentUser.Name+"<br>\r\n"+GetResourceString("OrderEmail_OrderNo")
						+orderDB.GetOrderNo(OrderID) + "<br>\r\n========================================<br>\r\n<table>\r\n<tr>\r\n<td>"+GetResourceString("OrderEmail_Sort")+" </td>\r\n<td>"+GetResourceString("OrderEmail_ProductNumber") +
						" </td>\r\n<td>"+GetResourceString("OrderEmail_ProductName") +
						"     </td>\r\n<td>"+GetResourceString("OrderEmail_Quantity")+"     </td>\r\n<td>"+GetResourceString("OrderEmail_UnitPrice")+"     </td>\r\n<td>"+GetResourceString("OrderEmail_SumPrice")+"</td>\r\n</tr>\r\n");
					int quantity = 0;
					int Mark = 0;
					// Each item becomes one table row. Mark numbers the rows from 1, and
					// GetItemNames appends the item's options under its name. UnitPrice and
					// SubPrice are parsed to Decimal and shown with two decimals through {0:f}, so
					// 12.5 prints as 12.50.
					System.Data.SqlClient.SqlDataReader temp = orderDB.GetOrderItems(OrderID);
					while(temp.Read())
					{
						Mark +=1;																	  //序号 //产品编号
						orderSb.Append("<tr><td valign=top>" + Mark.ToString() + "</td><td align=center>" + temp["ProductNo"] +"</td><td valign=top>" + temp["ProductName"].ToString() +GetItemNames(temp["OrderProductID"].ToString()) 
						//产品名称		//产品数量
						+ "</td><td align=center valign=top>" + temp["Quantity"].ToString() + "</td>" 
						//产品单价		//产品总价
						+"<td valign=top>" +  String.Format("{0:f}",Decimal.Parse((temp["UnitPrice"].ToString()))) + "</td><td valign=top>" +  String.Format("{0:f}",Decimal.Parse((temp["SubPrice"].ToString()))) + "</td></tr>\r\n");
						//总共产品数量
						quantity += int.Parse(temp["Quantity"].ToString()) ;
					}
					// The reader is closed once all rows are read. GetItemNames opens and closes
					// its own reader for each row.
					temp.Close();
					 
					orderSb.Append("</table>----------------------------------------<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_ProductTotalPrice")+ String.Format("{0:f}",orderDetails.ProductPrice)+ "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_CustomItemPrice") + String.Format("{0:f}",orderDetails.CustomItemPrice) + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_ShipPrice") + String.Format("{0:f}",orderDetails.ShipPrice) + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_TotalPrice") + String.Format("{0:f}",orderDetails.TotalPrice)+ "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_AdvancePayment") + String.Format("{0:f}",orderDetails.AdvancePayment)+ "<br>\r\n");
					orderSb.Append("<br>----------------------------------------<br>\r\n");
					// The amount still to pay is TotalPrice minus AdvancePayment, so a total of
					// 150 with 50 paid in advance shows 100.00. The same figure fills the [Pay]
					// placeholder below.
					orderSb.Append(GetResourceString("OrderEmail_Pay") + String.Format("{0:f}",(orderDetails.TotalPrice-orderDetails.AdvancePayment) ) + "<br>\r\n");
					orderSb.Append("----------------------------------------<br>\r\n");

					orderSb.Append(GetResourceString("OrderEmail_BuyerName") +orderDetails.BuyerName + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_BuyerAccount") +WebUtils.CurrentUser.Name+ "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Phone") + orderDetails.BuyerPhone + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Email") + orderDetails.BuyerEmail + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_BuyerAddress") + orderDetails.BuyerAddress + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Postalcode") + orderDetails.BuyerPostalcode + "<br>\r\n");
					orderSb.Append("----------------------------------------<br>\r\n");

					orderSb.Append(GetResourceString("OrderEmail_ReceiverName") + orderDetails.ReceiverName +"<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Phone") + orderDetails.ReceiverPhone + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Email") + orderDetails.ReceiverEmail + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_ReceiverAddress") + orderDetails.ReceiverAddress + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Postalcode") + orderDetails.ReceiverPostalcode + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_ShippingTime") + orderDetails.ShipTime + "<br>\r\n");
					orderSb.Append("----------------------------------------<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_OrderTime") + orderDetails.OrderTime.ToString("yyyy-MM-dd HH:mm") + "<br>\r\n");
					orderSb.Append(GetResourceString("OrderEmail_Remark") + orderDetails.Remark + "<br>\r\n");
 
					MeltaRo.Utility.EmailDB emailManager = new MeltaRo.Utility.EmailDB();
					// The template body in Centent has its [OrderNumber], [Pay] and [Order]
					// placeholders replaced. [OrderNumber] gets the raw OrderID query value, not
					// the order number shown in the table.
					MeltaRo.Utility.EmailDetails emailDetails = emailManager.GetEmailDetails(3);
					// 给客户发送下订单确认邮件
					try
					{
						// The buyer's mail and the administrator's mail each sit in their own try
						// block. A failure sending the first still lets the second go out, and
						// neither failure reaches the visitor.
						WebUtils.SendEMail(orderDetails.BuyerEmail,
							GetResourceString("OrderInfo"),
							emailDetails.Centent.Replace("[OrderNumber]",Request.QueryString["OrderID"]).Replace("[Pay]",String.Format("{0:f}",(orderDetails.TotalPrice-orderDetails.AdvancePayment) )).Replace("[Order]",orderSb.ToString()));
					}
					catch
					{
					}
					// 给系统管理员发送下订单确认邮件
					try
					{
						WebUtils.SendEMail(configDetails.Email,
							GetResourceString("OrderInfo"),
							emailDetails.Centent.Replace("[OrderNumber]",Request.QueryString["OrderID"]).Replace("[Pay]",String.Format("{0:f}",(orderDetails.TotalPrice-orderDetails.AdvancePayment) )).Replace("[Order]",orderSb.ToString()));
					}
					catch
					{
					}
					return;
				#endregion

			}
		}	
		#endregion

		#region 返回订单商品
		/**//// <summary>
		/// 返回订单商品
		/// </summary>
		/// <param name="orderProductID">订单商品编号</param>
		/// <returns></returns>
		public	string GetItemNames(string orderProductID)
		{
			// Builds the option lines shown under a product name in the order email. Column 4 is
			// read as the option text and column 5 as a decimal extra price. A zero price adds
			// only the text; a nonzero one adds the text, then "(", the MoreAdd resource text, the
			// amount, " )" and a line break. With no rows the empty string is returned, and the
			// reader is closed either way.
			string ItemNames="";
			MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
			System.Data.SqlClient.SqlDataReader temp = orderDB.GetOrderProductItems(int.Parse(orderProductID));
			if(temp.HasRows)
			{
				ItemNames="<br><font color=blue>";
				while(temp.Read())
				{
					ItemNames = ItemNames +  temp.GetString(4) + (temp.GetDecimal(5)==0?"":"(" + GetResourceString("MoreAdd") + " " + temp.GetDecimal(5).ToString() + " )<br>");
				}	
				ItemNames = ItemNames + "</font>";
			}
			temp.Close();
			return ItemNames;
		}
		#endregion

		private bool IsSafeReturnUrl(string url)
		{
			// Accepts a return address only if it is non-empty and holds no quote, angle bracket,
			// backslash, CR or LF. An absolute URL that does not start with a slash must use http
			// or https and name the same host as this request, compared case-insensitively; its
			// path does not matter.
			if(url == null || url.Length == 0 || url.IndexOfAny(new char[]{'\'','"','<','>','\\','\r','\n'}) >= 0)
				return false;
			Uri u;
			if(!url.StartsWith("/") && Uri.TryCreate(url, UriKind.Absolute, out u))
				return (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps) && String.Compare(u.Host, Request.Url.Host, true) == 0;
			// Everything else is judged as a relative path: a leading "//" would name another host
			// and a colon could start a scheme. So "/Cart.aspx" passes while "//other/x" fails.
			// Testing StartsWith("/") first keeps rooted paths on this rule even where
			// Uri.TryCreate would read them as absolute file URIs.
			return !url.StartsWith("//") && url.IndexOf(':') < 0;
		}

		#region 获取并实现多语言
		/**//// <summary>
		/// 获取并实现多语言
		/// </summary>
		/// <param name="str"></param>
		/// <returns>string</returns>
		public string GetResourceString(string str)
		{
			// All text this page shows or mails is looked up by key through WebUtils.GetString.
			return WebUtils.GetString(str);
		}
		#endregion

		#region Web 窗体设计器生成的代码
		/**//// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load to Load before base.OnInit runs, so the
			// handler is in place when the page raises Load.
			base.OnInit(e);
		}
		
		/**//// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
