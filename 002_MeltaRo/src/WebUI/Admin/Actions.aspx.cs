/*
 * Handles one admin action per request, chosen by the "Action" query string, against the shop's
 * data helpers. Each case reads its own query parameters and calls a single helper method. It then
 * either writes the helper's return value as the response body or redirects back to the admin list
 * page it came from. Requests without "Action" do nothing, and every path ends the response, so
 * the page never renders markup of its own.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using Discuz.Forum;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Action 的摘要说明。
	/// </summary>
	public class Actions : AdminBase
	{



		/// <summary>
		/// Dispatches on the trimmed "Action" value; an unmatched value falls through the switch to
		/// Response.End and returns an empty body.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            // These three helpers are built on every request, with or without an Action, because
            // the auction and group-buy cases further down share them.
            MeltaRo.Utility.NewBuyDB mybuy = new MeltaRo.Utility.NewBuyDB();
            MeltaRo.Utility.NewBidDB mybid = new MeltaRo.Utility.NewBidDB();
            MeltaRo.Utility.NewProductDB newp = new MeltaRo.Utility.NewProductDB();
            
			if (Request.QueryString["Action"] != null)
			{
				// Helpers used by several cases are created up front. Helpers used by only one
				// case are created inside that case.
				ProductDB product = new ProductDB();
				ArticleCategoryDB Helpcat = new ArticleCategoryDB();
				LinkDB link = new LinkDB();
				ADDB ad = new ADDB();
				PollDB poll = new PollDB();
				CategoryDB Category=new CategoryDB();
				AgentDB agent = new AgentDB();

				string Action=Request.QueryString["Action"].Trim();
				switch (Action)
				{
					case "DeleteFieldItem":
						// Missing parameters are not checked: Trim on a null value throws
						// NullReferenceException, and int.Parse throws FormatException on
						// non-numeric text.
						int ItemID = int.Parse(Request.QueryString["ItemID"].Trim());
						product.DeleteCustomFieldItem(ItemID);
						Response.Redirect("ProductCustomField.aspx?productID=" + Request.QueryString["pid"]);
						break;
					case "DeleteCurrency":
						CurrencyDB currency =new CurrencyDB ();
						// Despite the case name, the only call made is SetDefaultCurrency with the
						// CID value.
						currency.SetDefaultCurrency(int.Parse(Request.QueryString["CID"].Trim()));
						Response.Redirect("Currency.aspx?Action=Manage");
						break;
					case "ChangeInNav":   
						// The incoming Status is the current state and the value passed on is its
						// negation; for example Status=true gives isChecked3=0, so false is sent.
						// This case lower-cases Status first, so "True" also counts as true.
						int isChecked3 = Request.QueryString["Status"].Trim().ToLower()=="true"?0:1;
						Response.Write(Category.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()),isChecked3==1?true:false));
						break;
					case "ChangeInBar":   
						// These comparisons do not lower-case, so only the exact text "true" gives
						// 0; "True" or any other text gives 1, which is passed as true.
						int isChecked4 = Request.QueryString["Status"].Trim()=="true"?0:1;
						Response.Write(Category.ChangeInBarStatus(int.Parse(Request.QueryString["CatID"].Trim()),isChecked4==1?true:false));
						break;
					case "ChangeIsShow":   
						int isChecked5 = Request.QueryString["Status"].Trim()=="true"?0:1;
						Response.Write(Category.ChangeIsShowStatus(int.Parse(Request.QueryString["CatID"].Trim()),isChecked5==1?true:false));
						break;
					case "ChangeCatActive":   
						int isChecked6 = Request.QueryString["Status"].Trim()=="true"?0:1;
						Response.Write(Category.ChangeActiveStatus(int.Parse(Request.QueryString["CatID"].Trim()),isChecked6==1?true:false));
						break;
					case "ChangeCatSort":
						// The Type text is passed through unchanged; ChangeCatSort decides how to
						// interpret it.
						Category.ChangeCatSort(int.Parse(Request.QueryString["CatID"].Trim()),Request.QueryString["Type"].Trim());
						Response.Redirect("Category.aspx");
						break;
					case "ChangeProductStatus":
						// A numeric toggle: Status 0 becomes 1, and any other number becomes 0.
						int isChecked25 = int.Parse(Request.QueryString["Status"].Trim())==0?1:0;
						product.ChangeProductStatus(int.Parse(Request.QueryString["pid"].Trim()),isChecked25);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangeProductIsForSale":
						int isChecked7 = int.Parse(Request.QueryString["IsForSale"].Trim())==0?1:0;
						Response.Write(product.ChangeProductIsForSale(int.Parse(Request.QueryString["pid"].Trim()),isChecked7));
						break;
					case "ChangePCommend":
						// Unlike the category toggles, these flag cases are not inverted: "true"
						// maps straight to 1 and anything else to 0.
						int isChecked37 = Request.QueryString["IsCommend"].Trim().ToLower()=="true"?1:0;
						Response.Write(product.ChangeProductCommend(int.Parse(Request.QueryString["PID"].Trim()),isChecked37));
						break;
					case "ChangePSpecial":
						int isChecked38 = Request.QueryString["IsSpecial"].Trim().ToLower()=="true"?1:0;
						Response.Write(product.ChangeProductSpecial(int.Parse(Request.QueryString["PID"].Trim()),isChecked38));
						break;
					case "ChangePHot":
						int isChecked39 = Request.QueryString["IsHot"].Trim().ToLower()=="true"?1:0;
						Response.Write(product.ChangeProductHot(int.Parse(Request.QueryString["PID"].Trim()),isChecked39));
						break;
					case "ChangePVirtual":
						int isChecked40 = Request.QueryString["IsVirtual"].Trim().ToLower()=="true"?1:0;
						product.ChangeProductVirtual(int.Parse(Request.QueryString["PID"].Trim()),isChecked40);
						Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
						break;
					case "ChangePaymentStatus":
						PaymentDB payment = new PaymentDB();
						int PaymentID = int.Parse(Request.QueryString["PaymentID"].Trim());
						// The exact text "1" becomes 0, and anything else becomes 1. The help,
						// link, ad, poll, bid, buy and new-product toggles below use the same
						// rule.
						int Status = Request.QueryString["Status"].Trim()=="1"?0:1;
						payment.ChangePaymentStatus(PaymentID, Status);
						Response.Redirect("Payment.aspx?Action=Manage");
						break;
					case "ChangeHelpSort":
						Helpcat.ChangeSort(int.Parse(Request.QueryString["CategoryID"].Trim()),Request.QueryString["Type"].Trim());
						Response.Redirect("HelpCategory.aspx");
						break;
					case "ChangeHelpInNav":
						Helpcat.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()),Request.QueryString["Status"].Trim()=="1"?0:1);
						Response.Redirect("HelpCategory.aspx");
						break;
					case "ChangeLinkSort":
						link.ChangeSort(int.Parse(Request.QueryString["LinkID"].Trim()),Request.QueryString["Type"].Trim());
						Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
						break;
					case "ChangeLinkInNav":
						link.ChangeInNavStatus(int.Parse(Request.QueryString["LinkID"].Trim()),Request.QueryString["Status"].Trim()=="1"?0:1);
						Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
						break;
					case "ChangeLinkHome":
						link.ChangeInNavHome(int.Parse(Request.QueryString["LinkID"].Trim()),Request.QueryString["Status"].Trim()=="1"?0:1);
						Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
						break;
					case "ChangeADInNav":
						ad.ChangeInNavStatus(int.Parse(Request.QueryString["ADID"].Trim()),Request.QueryString["Status"].Trim()=="1"?0:1);
						Response.Redirect("AD.aspx");
						break;
					case "ChangePollMultiple":
						poll.UpdatePollMultiple(int.Parse(Request.QueryString["PollID"]), Request.QueryString["Status"].Trim()=="1"?0:1);
						Response.Redirect("Poll.aspx");
						break;
					case "ChangePollinIndex":
						poll.UpdatePollinIndex(int.Parse(Request.QueryString["PollID"]), Request.QueryString["Status"].Trim()=="1"?0:1);
						Response.Redirect("Poll.aspx");
						break;
					case "ClearCache":
						// Writes only a message and a client-side redirect to Main.aspx; the body
						// is then closed by the Response.End after the switch.
						Response.Write(WebUtils.ShowMsg("缓存已清除"));
						Response.Write(WebUtils.Redirect("Main.aspx"));
						break;
                    case "ChangeAgent":
                        int isAgent = Request.QueryString["IsAgent"].Trim().ToLower() == "true" ? 1 : 0;
                        agent.ChangeAgentStatus(int.Parse(Request.QueryString["AgentID"].Trim()), isAgent);
                        // When SubAgentID is present, the redirect returns to that agent's
                        // sub-list; otherwise it returns to the top-level agent list.
                        if (Request.QueryString["SubAgentID"] != null) Response.Redirect("Agent.aspx?Action=Manage&AgentID=" + Request.QueryString["SubAgentID"]);
                        else Response.Redirect("Agent.aspx?Action=Manage");
                        break;
					case "ChangeBrandSort":
						BrandDB Brand = new BrandDB();
						// These values are parsed without Trim, so surrounding spaces in BrandID
						// or Sort make int.Parse fail.
						Brand.ChangeBrandSort(int.Parse(Request.QueryString["BrandID"]),int.Parse(Request.QueryString["Sort"]),Request.QueryString["Type"]);
						Response.Redirect("Brand.aspx?action=Manage");
                        break;
                    case "ChangeCheckUpBid":
                        // After the CheckUp flag is flipped, the redirect goes to the parent
                        // product's details page using the PID passed through from that page.
                        mybid.ChangeCheckUp(int.Parse(Request.QueryString["NewBidID"].Trim()), Request.QueryString["CheckUp"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("NewPMPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    case "ChangeCheckUpBuy":
                        mybuy.ChangeCheckUp(int.Parse(Request.QueryString["NewBuyID"].Trim()), Request.QueryString["CheckUp"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("NewTGPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    case "ChangeStatusPM":
                        newp.ChangeStatus(int.Parse(Request.QueryString["NewProductID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("NewPMProduct.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    case "ChangeStatusTG":
                        newp.ChangeStatus(int.Parse(Request.QueryString["NewProductID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("NewTGProduct.aspx?PID=" + Request.QueryString["PID"]);
                        break;               
                    case "CreateOrdersPM":                       
                        // PID is parsed here for CreateOrders, but the redirect reuses its raw
                        // query text.
                        mybid.CreateOrders(int.Parse(Request.QueryString["NewBidID"].Trim()), int.Parse(Request.QueryString["PID"].Trim()));
                        Response.Redirect("NewPMPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    case "CreateOrdersTG":
                        mybuy.CreateOrders(int.Parse(Request.QueryString["NewBuyID"].Trim()), int.Parse(Request.QueryString["PID"].Trim()));
                        Response.Redirect("NewTGPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
					case "ChangeDrawingStatus":
						// Requires the current admin's Power string to contain the "|Agent|"
						// marker. The check is a plain substring search over that delimited list.
						if(new AdminDB().GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("|Agent|")<0)
						{
							Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
							Response.Write(WebUtils.Redirect("Main.aspx"));
							// Stops the request at this point, so without the permission the
							// drawing status and finance records are not touched.
							Response.End();
						}
						AgencyDrawingDB agencyDrawingDB = new AgencyDrawingDB();
						AgencyDrawingDetails agencyDrawingDetails = new AgencyDrawingDetails();
						AgencyFinanceDB agencyFinance = new AgencyFinanceDB();
						MemberDB m = new MemberDB();
						int agencyDrawingID = int.Parse(Request.QueryString["AgencyDrawingID"].Trim());
						
						// The drawing is loaded before its status changes, because its MemberID
						// and DrawFinance are needed for the balance lookups and the finance
						// entry.
						agencyDrawingDetails = agencyDrawingDB.GetAgencyDrawingDetails(agencyDrawingID);
						// Status "1" is sent as 1, and any other value as -1. The member's current
						// Finance value, parsed as decimal, is passed along; parsing throws if
						// GetMemberValues returns non-numeric text.
						agencyDrawingDB.ChangeStatus(agencyDrawingID, Request.QueryString["Status"].Trim()=="1"?1:-1, decimal.Parse( m.GetMemberValues(agencyDrawingDetails.MemberID, "Finance")));
						if(Request.QueryString["Status"].Trim()=="1")
						{
							// This read happens after ChangeStatus has run, so it reflects any
							// balance change ChangeStatus made.
							decimal finbefore = decimal.Parse(m.GetMemberValues(agencyDrawingDetails.MemberID, "Finance"));
							// Only approved drawings (Status "1") add a finance record. The record
							// gets today's date as yyyyMMdd text, the drawn amount, the balance
							// read above and the current timestamp.
							agencyFinance.AddAgencyFinance(System.DateTime.Now.ToString("yyyyMMdd"), agencyDrawingDetails.MemberID, agencyDrawingDetails.DrawFinance, finbefore, System.DateTime.Now, "发放提现");
						}
						Response.Redirect("AgencyDrawing.aspx?Manage=0");
						break;

				}
				
			}
			// Reached when there is no Action, an unmatched Action, or a case that writes its
			// result instead of redirecting. It stops page rendering so the body holds only what
			// the case wrote.
			Response.End();
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Attaches Page_Load to the Load event before calling the base Init handling.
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
		#endregion
	}
}
