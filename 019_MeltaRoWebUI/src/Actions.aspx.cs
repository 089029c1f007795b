/*
 * Carries out one-shot actions picked by the "action" query value: switching the session currency,
 * removing one cart item or clearing the cart, counting a product view, dropping a gift from the
 * session gift list, saving a product to the member's favorites, and assembling an error report
 * text. Most branches end by redirecting, either through Response.Redirect or by writing the
 * script that Utils.Redirect returns. The cart ID is resolved before the switch, so every action
 * pays for that lookup. GetItemNames separately renders an order line's sub-items as an HTML
 * fragment.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// Actions 的摘要说明。
	/// </summary>
	public class Actions : WebUIBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The cart ID is fetched once and shared by the DeleteCartItem and EmptyCart branches.
			ShoppingCartDB cart = new ShoppingCartDB();
			string cartID=cart.GetShoppingCartId();
            // A missing "action" value makes Trim throw, so every request must carry one; an
            // unknown value matches no case and the response stays empty.
            switch(Request.QueryString["action"].Trim())
			{
				#region Currency
				case "Currency":
					if(Request.QueryString["curr"]!=null)
					{
						CurrencyDB currencydb = new CurrencyDB();

						int currid=currencydb.GetCurrencyIDByCode(Request.QueryString["curr"].ToString());
						// The currency ID is stored in session as a string under "Currency".
						Session["Currency"]=currid.ToString();
						// Only reached when "curr" is present; without it this branch ends with an
						// empty response.
						Response.Redirect(Request.UrlReferrer.AbsoluteUri);
					}
					break;
				#endregion 

				#region DeleteCartItem
				case "DeleteCartItem":
					// Removal needs both GID and ptype, so the same product under different ptype
					// values is removed separately.
					cart.RemoveItem(cartID,Request.QueryString["GID"],Request.QueryString["ptype"]);
					Response.Redirect("Cart.aspx");
					break;
				#endregion

				#region  EmptyCart
				case "EmptyCart":
					cart.ClearCart(cartID);
					Response.Redirect("Cart.aspx");
					break;
				#endregion

				#region ProductHits
				case "ProductHits":
					ProductDB prodb = new ProductDB();
					// Adds one hit; a missing or non-numeric productID throws from int.Parse.
					prodb.UpdateProductHits(int.Parse(Request.QueryString["productID"]),1);
					break;
				#endregion 

				#region Delete Gift Item
				case "DeleteGiftItem":
					// A missing and an empty "Gift" session value are both treated as nothing to
					// remove, and the page still redirects to GiftInfo.aspx.
					bool iszero = ((this.Session["Gift"]==null)?true:this.Session["Gift"].ToString()==""?true:false);
					if(!iszero)
					{
						// The stored list and the gift ID both pass through Utils.LeeAddSign so
						// they are compared in the same form.
						string newGift = Utils.LeeAddSign(this.Session["Gift"].ToString());
						string oldGift =Utils.LeeAddSign(Request.QueryString["giftID"].ToString());
						int i = 0;
						// Each match is replaced by a single comma, at most 10 rounds, which
						// bounds the loop when a replacement leaves a new match.
						while(newGift.IndexOf(oldGift)>-1&&i<10)
						{
							newGift = newGift.Replace(oldGift,",");
							i++;
						}
						// A one-character result becomes empty; otherwise the first and last
						// characters are stripped, so ",5," becomes "5".
						if(newGift.Length==1)
						{
							newGift= newGift.Remove(0,1);
						}
						else
						{
							newGift = newGift.Remove(0,1);
							newGift = newGift.Remove(newGift.Length-1,1);
						}
						this.Session["Gift"] = newGift;
					}
					// The redirect script is written into the response instead of calling
					// Response.Redirect, so the request finishes normally.
					Response.Write(Utils.Redirect("GiftInfo.aspx"));
					break;
				#endregion

				#region Favorite
				case "Favorite":
					// Visitors who are not signed in get a login prompt and a script redirect to
					// Login.aspx with a return address.
					if(CurrentUser==null)
					{
						Response.Write(Utils.ShowMsg(GetResourceString("PleaseLogin")));
						string redirURL=null;
						if(Request.UrlReferrer!=null)
						{
							// The referrer wins and gets "&test=" appended; the query ReturnUrl is
							// used only without a referrer and when IsSafeReturnUrl accepts it,
							// else ReturnUrl is left empty.
							redirURL=Request.UrlReferrer.AbsoluteUri +"&test=";
						}
						else if(IsSafeReturnUrl(Request.QueryString["ReturnUrl"]))
						{
							redirURL = Request.QueryString["ReturnUrl"].ToString();
						}
						Response.Write(Utils.Redirect("Login.aspx?ReturnUrl="+redirURL));
					}
					else
					{
						FavoriteDB fdb = new FavoriteDB();
						// A non-zero count for this member and product means it is already saved,
						// so only a message is shown and no duplicate row is added.
						int counts = fdb.GetCount(CurrentUser.MemberID,int.Parse(Request.QueryString["ProductID"]));
						if(counts!=0)
						{
							Response.Write(Utils.ShowMsg(GetResourceString("HadFavourite")));
						}
						else
						{
							fdb.AddFavorite(CurrentUser.MemberID, int.Parse(Request.QueryString["ProductID"]), DateTime.Now, 0);
						}
						// With neither a referrer nor an accepted ReturnUrl, the response ends
						// without any redirect.
						if(Request.UrlReferrer!=null)
						{
							Response.Write(Utils.Redirect(Request.UrlReferrer.AbsoluteUri));
						}
						else if(IsSafeReturnUrl(Request.QueryString["ReturnUrl"]))
						{
							Response.Write(Utils.Redirect(Request.QueryString["ReturnUrl"]));
						}
					}
					break;
				#endregion 

				#region  SendErrorEmail
				case "SendErrorEmail":
				try
				{
					// Builds an HTML report from the visitor address, the current time and the
					// query values Page, ErrorMessage, ErrorTargetSite and ErrorBody, each ending
					// in <br>; any exception while building it is swallowed.
					string errorbody ="访问者IP：" + Request.ServerVariables["REMOTE_ADDR"] + "<br>";
					errorbody += "出错时间：" + DateTime.Now.ToString() + "<br>";
					errorbody += "出错页面：" + Request.QueryString["Page"] + "<br>";
					errorbody += "错误信息：" + Request.QueryString["ErrorMessage"] + "<br>";
					errorbody += "出错关键：" + Request.QueryString["ErrorTargetSite"] + "<br><br>";
					errorbody += "详细信息：<br>" + Request.QueryString["ErrorBody"] + "<br>";

				}catch{}
					break;
				#endregion
			}

		}


		#region Custom Function
		/// <summary>
		/// Reads the sub-items of one order line: column 4 is the item name, and when the decimal
		/// in column 5 is non-zero the "MoreAdd" resource text, the amount and a &lt;br&gt; follow.
		/// Rows ("Red",0) and ("Box",5.00) give "&lt;br&gt;&lt;font color=blue&gt;Red(MoreAdd-text
		/// 5.00 )&lt;br&gt;&lt;/font&gt;". With no rows the result is an empty string; a
		/// non-numeric ID throws from int.Parse.
		/// </summary>
		public string GetItemNames(string orderProductID)
		{
			string itemlist="";
			OrderDB orderdb = new OrderDB();
			SqlDataReader dr=orderdb.GetOrderProductItems(int.Parse(orderProductID));

			if(dr.HasRows)
			{
				itemlist ="<br><font color=blue>";
				while(dr.Read())
				{
					itemlist+=dr.GetString(4)+(dr.GetDecimal(5)==0?"":"("+GetResourceString("MoreAdd")+" "+dr.GetDecimal(5).ToString()+" )<br>")+"";
				}
				itemlist +="</font>";
			}
			
			// The reader is closed on both the empty and the filled path before returning.
			dr.Close();
			return itemlist;	
		}

		#endregion 

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
		}

		private void InitializeComponent()
		{
		}
		#endregion
	}
}
