/*
 * Reads an "Action" query-string value and hands it to one data-access object per case, which
 * toggles a flag, changes a sort order or status, records a payout, or builds an HTML fragment.
 * Most toggle cases read the state the caller is currently showing and send its opposite, so a
 * link passes the present value rather than the wanted one. Some cases write a result straight
 * into the response for a script caller, while others redirect back to the management page the
 * admin came from. Response.End closes every request, so no page markup follows the handled
 * action.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// Inherits from AdminBase, which supplies CurrentAdmin and CheckPower, both used by the
    /// permission-guarded cases below.
    /// </summary>
    public class Actions : AdminBase
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // These three are built on every request, even one with no Action, because the
            // promotion cases further down share them.
            NewBuyDB newBuy = new NewBuyDB();
            NewBidDB newBid = new NewBidDB();
            NewProductDB newProduct = new NewProductDB();

            // With no Action parameter nothing changes and the page ends with an empty response.
            if (Request.QueryString["Action"] != null)
            {
                ProductDB pdtDB = new ProductDB();
                ArticleCategoryDB arcDB = new ArticleCategoryDB();
                LinkDB linkDB = new LinkDB();
                ADDB adDB = new ADDB();
                PollDB pollDB = new PollDB();
                CategoryDB catDB = new CategoryDB();
                AgentDB agentDB = new AgentDB();
                // Only Trim is applied, so matching is case-sensitive, and an unmatched action
                // falls out of the switch with no output.
                string action = Request.QueryString["Action"].Trim();

                switch (action)
                {
                    case "DeleteFieldItem":
                        // A missing ItemID makes Trim throw on null, and a non-numeric one makes
                        // int.Parse throw; the same holds for every parsed key below.
                        int itemID = int.Parse(Request.QueryString["ItemID"].Trim());
                        pdtDB.DeleteCustomFieldItem(itemID);
                        // The pid value is forwarded unparsed so the custom-field list for the
                        // same product reopens.
                        Response.Redirect("ProductCustomField.aspx?productID=" + Request.QueryString["pid"]);
                        break;
                    case "DeleteCurrency":
                        CurrencyDB cdb = new CurrencyDB();
                        cdb.SetDefaultCurrency(int.Parse(Request.QueryString["CID"].Trim()));
                        Response.Redirect("Currency.aspx?Action=Manage");
                        break;
                    case "ChangeInNav":
						// Status is the current value and the call receives its negation, so
						// "true" sends false and anything else sends true; this case lowercases
						// first, so "True" also counts, while the three category cases after it
						// compare exactly.
						Response.Write( catDB.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim().ToLower() != "true" ));
                        break;
                    case "ChangeInBar":
                        Response.Write(catDB.ChangeInBarStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() != "true" ));
                        break;
                    case "ChangeIsShow":
                        Response.Write(catDB.ChangeIsShowStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() != "true" ));
                        break;
                    case "ChangeCatActive":
                        Response.Write(catDB.ChangeActiveStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() != "true"));
                        break;
                    case "ChangeProductStatus":
                        // Without ProductAudit power the reply is "-1" and nothing is updated, so
                        // the calling script must treat -1 as a refusal.
                        if (!CurrentAdmin.Powers.ProductAudit)
                        {
                            Response.Write("-1");
                        }
                        else
                        {
                            // Here Status is passed through as requested, with 0 when absent, not
                            // inverted; pid defaults to -1, and the column name, admin ID, admin
                            // name and remote address go along with it.
                            Response.Write(ProductDB.UpdatePdtStatus
                                                (Utils.ReqIntParams("pid",-1),
                                                 "Status",Utils.ReqIntParams("Status",0),
                                                 CurrentAdmin.AdminID,
                                                 CurrentAdmin.AdminName,
                                                 Request.ServerVariables["remote_addr"]));
                        }
                        break;
                    case "ChangeProductIsForSale":
                        if (!CurrentAdmin.Powers.ProductSale)
                        {
                            Response.Write("-1");
                        }
                        else
                        {
                            // Inverts the current flag: IsForSale=0 becomes 1, while any other
                            // value, including the default 1 when the key is absent, becomes 0.
                            int isForSale = (Utils.ReqIntParams("IsForSale", 1) == 0) ? 1 : 0;
                            Response.Write(ProductDB.UpdatePdtStatus
                                                (Utils.ReqIntParams("pid",-1),
                                                "IsForSale", isForSale,
                                                CurrentAdmin.AdminID,
                                                CurrentAdmin.AdminName,
                                                Request.ServerVariables["remote_addr"]));
                        }
                        break;
                    case "ChangePaymentStatus":
                        PaymentDB pdb = new PaymentDB();
                        int pid = int.Parse(Request.QueryString["PaymentID"].Trim());
                        // Status "1" becomes 0 and any other text becomes 1; the same flip is used
                        // by the help, link, ad, poll, check-up and flash cases below.
                        pdb.ChangePaymentStatus(pid, Request.QueryString["Status"].Trim() == "1" ?0 :1);
                        Response.Redirect("Payment.aspx?Action=Manage");
                        break;
                    case "ChangeHelpSort":
                        // Type is passed unparsed to ChangeSort, which decides the direction from
                        // it.
                        arcDB.ChangeSort(int.Parse(Request.QueryString["CategoryID"].Trim()), Request.QueryString["Type"].Trim());
                        Response.Redirect("HelpCategory.aspx");
                        break;
                    case "ChangeHelpInNav":
                        arcDB.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("HelpCategory.aspx");
                        break;					
                    case "ChangeLinkSort":
                        linkDB.ChangeSort(int.Parse(Request.QueryString["LinkID"].Trim()), Request.QueryString["Type"].Trim());
                        // passType is carried back so the link list reopens on the same type.
                        Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
                        break;
                    case "ChangeLinkInNav":
                        linkDB.ChangeInNavStatus(int.Parse(Request.QueryString["LinkID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
                        break;
						case "ChangeLinkHome":
                        linkDB.ChangeInNavHome(int.Parse(Request.QueryString["LinkID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
                        break;
                    case "ChangeADInNav":
                        adDB.ChangeInNavStatus(int.Parse(Request.QueryString["ADID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("AD.aspx");
                        break;
                    case "ChangePollMultiple":
                        // PollID is parsed without Trim, unlike most other IDs here, so
                        // surrounding spaces reach int.Parse.
                        pollDB.UpdatePollMultiple(int.Parse(Request.QueryString["PollID"]),Request.QueryString["Status"].Trim() == "1"?0:1);
                        Response.Redirect("Poll.aspx");
                        break;
                    case "ChangePollinIndex":
                        pollDB.UpdatePollinIndex(int.Parse(Request.QueryString["PollID"]), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Poll.aspx");
                        break;
                    case "ClearCache":
                        Response.Write(Utils.ShowMsg("缓存已清除"));
                        Response.Write(Utils.Redirect("Main.aspx"));
                        break;
                    case "ChangeAgent"://修改推广员申请状态
                        // IsAgent is taken as the target value, not flipped: "true" in any case
                        // gives 1, everything else 0.
                        int isAgent = (Request.QueryString["IsAgent"].Trim().ToLower() == "true") ? 1 : 0;
                        agentDB.ChangeAgentStatus(int.Parse(Request.QueryString["AgentID"].Trim()), isAgent);
                        // When SubAgentID is present the admin returns to that agent's list;
                        // otherwise to the full agent list.
                        if (Request.QueryString["SubAgentID"] != null)
                        {
                            Response.Redirect("Agent.aspx?Action=Manage&AgentID=" + Request.QueryString["SubAgentID"]);
                        }
                        else
                        {
                            Response.Redirect("Agent.aspx?Action=Manage");
                        }
                        break;
                    case "ChangeBrandSort":
                        BrandDB brandDB = new BrandDB();
                        // The current Sort and the Type string are both handed to ChangeBrandSort;
                        // neither ID nor Sort is trimmed before parsing.
                        brandDB.ChangeBrandSort(int.Parse(Request.QueryString["BrandID"]), int.Parse(Request.QueryString["Sort"]), Request.QueryString["Type"]);
                        Response.Redirect("Brand.aspx?action=Manage");
                        break;

                    #region 新增促销
                    //审核求购贴信息
                    case "ChangeCheckUpBid":
                        // CheckUp follows the usual flip, so a record showing 1 is set to 0 and
                        // any other value to 1.
                        newBid.ChangeCheckUp(int.Parse(Request.QueryString["NewBidID"].Trim()), Request.QueryString["CheckUp"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("NewPMPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    //审核供应贴信息
                    case "ChangeCheckUpBuy":
                        newBuy.ChangeCheckUp(int.Parse(Request.QueryString["NewBuyID"].Trim()), Request.QueryString["CheckUp"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("NewTGPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    //屏蔽采购信息
                    case "ChangeStatusPM":
                        // These statuses move between 1 and 2: Status "2" sends 1, anything else
                        // sends 2.
                        newProduct.ChangeStatus(int.Parse(Request.QueryString["NewProductID"].Trim()), Request.QueryString["Status"].Trim() == "2" ? 1 : 2);
                        // Number is appended only when Utils.request accepts it, so the list
                        // reopens with the same Number value when one was given.
                        Response.Redirect("NewPMProduct.aspx?PID=" + Request.QueryString["PID"] + (Utils.request(Request.QueryString["Number"]) ? "&Number=" + Request.QueryString["Number"]:""));
                        break;
                    //供应信息
                    case "ChangeStatusTG":
                        newProduct.ChangeStatus(int.Parse(Request.QueryString["NewProductID"].Trim()), Request.QueryString["Status"].Trim() == "2" ? 1 : 2);
                        Response.Redirect("NewTGProduct.aspx?PID=" + Request.QueryString["PID"] + (Utils.request(Request.QueryString["Number"]) ? "&Number=" + Request.QueryString["Number"] : ""));
                        break;
                    //生成订单
                    case "CreateOrdersPM":
                        // Both the bid ID and PID must parse; afterwards the admin returns to the
                        // details page of the same PID.
                        newBid.CreateOrders(int.Parse(Request.QueryString["NewBidID"].Trim()), int.Parse(Request.QueryString["PID"].Trim()));
                        Response.Redirect("NewPMPDetails.aspx?PID=" + Request.QueryString["PID"]);
                        break;
                    #endregion

                    case "ChangeDrawingStatus"://修改报名状态
                        // CheckPower is called with the Agent power before any record is read or
                        // changed.
                        CheckPower(CurrentAdmin.Powers.Agent);
                        AgencyDrawingDB adbDB = new AgencyDrawingDB();
                        AgencyDrawingDetails adDetails = new AgencyDrawingDetails();
                        AgencyFinanceDB afDB = new AgencyFinanceDB();
                        MemberDB memberDB = new MemberDB();

                        int agencyDrawingID = int.Parse(Request.QueryString["AgencyDrawingID"].Trim());
                        adDetails = adbDB.GetAgencyDrawingDetails(agencyDrawingID);
                        // The member's Finance value comes back as a string and must parse as a
                        // decimal, or the case throws before the status is changed.
                        decimal finance = decimal.Parse(memberDB.GetMemberValues(adDetails.MemberID, "Finance"));
                        // Status "1" is sent as 1 and any other value as -1, together with the
                        // balance read just before.
                        adbDB.ChangeStatus(agencyDrawingID, Request.QueryString["Status"].Trim() == "1" ? 1 : -1, finance);
                        //添加报名提现记录
                        if (Request.QueryString["Status"].Trim() == "1")
                        {
                            // The balance is read again after ChangeStatus, so the finance record
                            // stores the value as it stands after the status change, not the one
                            // read before.
                            finance = decimal.Parse(memberDB.GetMemberValues(adDetails.MemberID, "Finance"));
                            // The first argument is today's date as four-digit year, two-digit
                            // month and day; the drawn amount, a fixed 1 and the new balance
                            // follow.
                            afDB.AddAgencyFinance(DateTime.Now.ToString("yyyyMMdd"), DateTime.Now, DateTime.Now, adDetails.MemberID, adDetails.DrawFinance, new decimal(1), finance, DateTime.Now, "发放提现");
                        }
                        Response.Redirect("AgencyDrawing.aspx?Manage=0");
                        break;
                    case "ChangeFlashADStatus":
                        FlashADDB flash = new FlashADDB();
                        flash.ChangeStatus(int.Parse(Request.QueryString["flashID"]), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("FlashADManager.aspx");
                        break;
                    case "ChangeDefaultGroup":		//设置、取消默认会员组
                        MemberGroupDB mgb = new MemberGroupDB();
                        // GroupID is passed as the raw query string, with no parse or trim.
                        mgb.ChangeDefaultGroup(Request.QueryString["GroupID"]);
                        Response.Redirect("MemberGroup.aspx");
                        break;
                    case "GetSubArea":
                        // The first option is a placeholder with value 0 and child='false', so the
                        // list always has at least one entry even when no sub-areas exist.
                        string tmpHtml = "<option value='0' child='false'>选择地区</option>";
                        ShippingAreaDB areaDB = new ShippingAreaDB();
                        SqlDataReader reader = areaDB.GetSubAreas(int.Parse(Request.QueryString["ParentID"]));
                        // Each row read from the reader appends one option whose value is
                        // ShippingAreaID and whose text is Name, in the order the reader returns
                        // them.
                        while (reader.Read())
                        {
                            tmpHtml = tmpHtml + "<option value='" + reader["ShippingAreaID"] + "'>" + reader["Name"] + "</option>";
                        }
                        // The reader is closed before the markup is written to the response.
                        reader.Close();
                        Response.Write(tmpHtml);
                        break;
                }
            }
            // Response.End stops the request here; the redirect cases have already ended it
            // through Response.Redirect.
            Response.End();
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit so any designer wiring is in place before
        /// the Init event is raised.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
        }
        #endregion
    }
}
