/*
 * Runs one-shot admin commands passed in the query string. The Action value picks a switch case,
 * and that case reads its own ids and flags from the query string, makes one data-access call,
 * then redirects back to the list page the link came from. All the data-access objects are created
 * up front, whether or not the chosen case uses them. Values are parsed with int.Parse without
 * checks, so a missing or non-numeric parameter throws instead of being reported.
 */
using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		Actions 的摘要说明。
	/// </summary>
	public class Actions : System.Web.UI.Page
	{
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// With no Action parameter, the page writes nothing. An Action that no case matches
			// reaches default and returns without output.
			if (Request.QueryString["Action"]!=null)
			{
                int PaymentID;
                int PaymentStatus;
				ConfigDB action=new ConfigDB();
				ProductDB product=new ProductDB();
				ArticleCategoryDB articleCategory=new ArticleCategoryDB();
				LinkDB linkDB = new LinkDB();
				ADDB AD =new ADDB();
				PollDB poll = new PollDB();
                CategoryDB category = new CategoryDB();

				// Cases match the trimmed value exactly and are case-sensitive.
				string strAction=Request.QueryString["Action"].Trim();
			    int intResult;

				switch (strAction)
				{
					case "DeleteFieldItem":
						// Only ItemID is parsed. pid is passed back unchanged so the redirect
						// returns to that product's custom-field page.
						intResult=int.Parse(Request.QueryString["ItemID"].Trim());
						product.DeleteCustomFieldItem(intResult);
						Response.Redirect("ProductCustomField.aspx?productID=" + Request.QueryString["pid"]);
						break;
					case "DeleteCurrency":
						CurrencyDB action1=new CurrencyDB();
						action1.SetDefaultCurrency(int.Parse(Request.QueryString["CID"].Trim()));
						Response.Redirect("Currency.aspx?Action=Manage");
						break;
                    case "ChangeInNav":
                        // Status carries the flag's current value, and this call stores the
                        // opposite. "True" becomes false; any other text, including "true" in
                        // lower case, becomes true.
                        category.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()), 
                                (Request.QueryString["Status"].Trim() == "True" ? false : true)
                                );
                        Response.Redirect("Category.aspx");
						break;
					case "ChangeInBar":
                        category.ChangeInBarStatus(int.Parse(Request.QueryString["CatID"].Trim()),
                            (Request.QueryString["Status"].Trim() == "True" ? false : true)
                            );
                        Response.Redirect("Category.aspx");
						break;
					case "ChangeCatActive":
                        category.ChangeActiveStatus(int.Parse(Request.QueryString["CatID"].Trim()),
                            (Request.QueryString["Status"].Trim() == "True" ? false : true)
                            );
                        Response.Redirect("Category.aspx");
						break;
					case "ChangeCatSort":
                        // Type is passed through unchanged; ChangeCatSort receives it as given.
                        category.ChangeCatSort(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Type"].Trim());
                        Response.Redirect("Category.aspx");
						break;

					case "ChangeProductStatus":
						int ProductStatus;
						// Numeric toggle: any nonzero status becomes 0 and 0 becomes 1. For
						// example, Status=2 gives 0.
						if (int.Parse(Request.QueryString["Status"].Trim())!=0)
						{
							ProductStatus=0;
						}
						else
						{
							ProductStatus=1;
						}
						product.ChangeProductStatus(int.Parse(Request.QueryString["pid"].Trim()),ProductStatus);
						// Keyword and CatID are echoed back unencoded so the product list reopens
						// with the same filter. A missing value becomes an empty string in the
						// URL.
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangeProductIsForSale":
						int IsForSale;
						if (int.Parse(Request.QueryString["IsForSale"].Trim()) != 0)
						{
							IsForSale = 0;
						}
						else
						{
							IsForSale = 1;
						}
						product.ChangeProductIsForSale(int.Parse(Request.QueryString["pid"].Trim()), IsForSale);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangePCommend":
						// Unlike the toggles above, this stores the value sent rather than
						// flipping it. "true" in any case, after trimming, gives 1; anything else
						// gives 0.
						int _IsCommend=Request.QueryString["IsCommend"].Trim().ToLower()=="true"?1:0;
						product.ChangeProductCommend(int.Parse(Request.QueryString["PID"].Trim()),_IsCommend);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangePSpecial":
						int _IsSpecial=Request.QueryString["IsSpecial"].Trim().ToLower()=="true"?1:0;
						product.ChangeProductSpecial(int.Parse(Request.QueryString["PID"].Trim()),_IsSpecial);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangePHot":
						int _IsHot=Request.QueryString["IsHot"].Trim().ToLower()=="true"?1:0;
						product.ChangeProductHot(int.Parse(Request.QueryString["PID"].Trim()),_IsHot);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangePVirtual":
						int _IsVirtual=Request.QueryString["IsVirtual"].Trim().ToLower()=="true"?1:0;
						product.ChangeProductVirtual(int.Parse(Request.QueryString["PID"].Trim()),_IsVirtual);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;			
					case "ChangePaymentStatus":
						PaymentDB action2=new PaymentDB();
						PaymentID=int.Parse(Request.QueryString["PaymentID"].Trim());
						// This is a string comparison. Only exactly "1" becomes 0; "0", "2" or an
						// empty value all become 1.
						PaymentStatus=(Request.QueryString["Status"].Trim()=="1"?0:1);
						action2.ChangePaymentStatus(PaymentID,PaymentStatus);
						Response.Redirect("Payment.aspx?Action=Manage");
						break;
					case "ChangeHelpSort":
						articleCategory.ChangeSort(int.Parse(Request.QueryString["CategoryID"].Trim()),Request.QueryString["Type"].Trim());
						Response.Redirect("HelpCategory.aspx");
						break;
					case "ChangeHelpInNav":
						articleCategory.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()),(Request.QueryString["Status"].Trim()=="1"?0:1));
						Response.Redirect("HelpCategory.aspx");
						break;	
					case "ChangeLinkSort":
						linkDB.ChangeSort(int.Parse(Request.QueryString["LinkID"].Trim()),Request.QueryString["Type"].Trim());
						// passType is forwarded so the link list returns filtered the same way.
						Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
						break;
					case "ChangeLinkInNav":
						linkDB.ChangeInNavStatus(int.Parse(Request.QueryString["LinkID"].Trim()),(Request.QueryString["Status"].Trim()=="1"?0:1));
						Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
						break;
					case "ChangeLinkHome":
						linkDB.ChangeInNavHome(int.Parse(Request.QueryString["LinkID"].Trim()),(Request.QueryString["Status"].Trim()=="1"?0:1));
						Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
						break;
					case "ChangeADInNav":
						AD.ChangeInNavStatus(int.Parse(Request.QueryString["ADID"].Trim()),(Request.QueryString["Status"].Trim()=="1"?0:1));
						Response.Redirect("AD.aspx");
						break;
					case "ChangePollMultiple":
						// PollID is parsed without Trim, unlike the other ids, so surrounding
						// spaces make int.Parse throw.
						poll.UpdatePollMultiple(int.Parse(Request.QueryString["PollID"]),(Request.QueryString["Status"].Trim()=="1"?0:1));
						Response.Redirect("Poll.aspx");
						break;
					case "ChangePollinIndex":
						poll.UpdatePollinIndex(int.Parse(Request.QueryString["PollID"]),(Request.QueryString["Status"].Trim()=="1"?0:1));
						Response.Redirect("Poll.aspx");
						break;

                    // This is the only case that reaches the lines after the switch.
                    // Response.Redirect(string) ends the response by throwing
                    // ThreadAbortException, so the break after each redirect never runs.
                    case "ClearCache":
                        break;
					default:
						return;


				}

                // The message is written first, then the script redirect to Main.aspx, so the user
                // sees the alert before leaving.
                Response.Write(WebUtils.ShowMsg("缓存已清除"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			// InitializeComponent attaches Page_Load before base.OnInit runs, so the handler is in
			// place when Load fires.
			base.OnInit(e);
		}
		
		/// <summary>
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
