/*
 * Lets a signed-in member view and post feedback on their orders. Page_Load sends anonymous
 * visitors to Login.aspx, then loads the system config and copies the current member into user.
 * The query-string values type and OrderID drive everything else: the label helpers, the review
 * filter in BindReviews and the review stored by btnSent_Click. GetFeedback builds an HTML list of
 * replied reviews and uses GetOrderNo to show each order number.
 */
using System;
using System.Data;

using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// OrderFeedback 的摘要说明。
  /// </summary>
  public class OrderFeedback : WebUIBase
  {
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected MeltaRo.WebUI.Modules.Header Header1;
    protected MeltaRo.WebUI.Modules.NavBar NavBar1;
    protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
    protected System.Web.UI.WebControls.TextBox txtContent;
    protected System.Web.UI.WebControls.Button btnSent;
    protected System.Web.UI.WebControls.DataList dlGuest;
    protected System.Web.UI.WebControls.HyperLink hplPrev;
    protected System.Web.UI.WebControls.Label lbPage;
    protected System.Web.UI.WebControls.HyperLink hplNext;
    protected System.Web.UI.WebControls.Label lblPagerInfo;
    protected MeltaRo.WebUI.Modules.Helper Helper1;
    protected MeltaRo.WebUI.Modules.Footer Footer1;
    public MemberDetails user = new MemberDetails();

    protected void Page_Load(object sender, System.EventArgs e)
    {
      // The caption is set on every request, before the login check.
      btnSent.Text = GetResourceString("Submit");

      if (CurrentUser == null)
      {
        // ReturnUrl brings the member back to this page after login; the return skips the rest of
        // the load.
        Response.Redirect("Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "OrderFeedback.aspx");
        return;
      }

      ConfigDB cfdb = new ConfigDB();
      config = cfdb.GetSystemConfig();
      if (CurrentUser != null)
      {
        // Replaces the empty MemberDetails the field starts with.
        user = CurrentUser;
      }
    }

    /// <summary>
    /// Type "1" yields the Time resource, any other value yields Remark, and a missing type yields
    /// an empty string.
    /// </summary>
    public string GetFBType()
    {
      if (Request.QueryString["type"] != null)
      {
        if (Request.QueryString["type"] == "1")
        {
          return GetResourceString("Time");
        }
        else
        {
          return GetResourceString("Remark");
        }
      }
      else
      {
        return "";
      }
    }

    /// <summary>
    /// Uses the same branching as GetFBType: type "1" gives the current server time and other
    /// values give the CancelReason resource text.
    /// </summary>
    public string GetContent()
    {
      if (Request.QueryString["type"] != null)
      {
        if (Request.QueryString["type"] == "1")
        {
          return System.DateTime.Now.ToString();
        }
        else
        {
          return GetResourceString("CancelReason");
        }
      }
      else
      {
        return "";
      }
    }

    public void BindReviews(int pageCount)
    {
      int type = 0;
      if (Request.QueryString["type"] != null)
      {
        // Both values default to 0 when absent; int.Parse throws on non-numeric text.
        type = int.Parse(Request.QueryString["Type"]);
      }
      int OrderID = 0;
      if (Request.QueryString["OrderID"] != null)
      {
        OrderID = int.Parse(Request.QueryString["OrderID"]);
      }
      OrderReviewDB owdb = new OrderReviewDB();
      // Reviews are always filtered by the signed-in member's ID.
      DataTable dt = owdb.GetOrderReviews(CurrentUser.MemberID, type, OrderID);
      dlGuest.DataSource = dt;
      dlGuest.DataBind();
    }

    private int GetTotalPage(int count, int page)
    {
      int result;
      int mycount = count;
      // Rounds up, so a count of 25 with 10 per page gives 25/10+1 = 3, while a count of 20 gives
      // 2.
      if ((mycount % page) == 0)
      {
        result = mycount / page;
      }
      else
      {
        result = mycount / page + 1;
      }
      return result;
    }

    public string GetFeedback()
    {
      string html = "<table>";
      OrderReviewDB owdb = new OrderReviewDB();
      // Column 1 is read as the order ID and column 3 as the link text.
      System.Data.SqlClient.SqlDataReader dr = owdb.GetOrderReviewsReply(CurrentUser.MemberID);
      while (dr.Read())
      {
        // Every value is HTML-encoded, and each row makes one extra order-number lookup.
        html = html + "<tr><td>○<a href='/" + WebUIBase.ShopFolder + "OrderFeedback.aspx?OrderID=" + Server.HtmlEncode(dr[1].ToString()) + "'>" + Server.HtmlEncode(dr[3].ToString()) + " (" + GetResourceString("OrderNo") + ":" + Server.HtmlEncode(GetOrderNo(dr[1].ToString())) + ")</a></td></tr>";
      }
      // The reader is closed before the trailing More link is added.
      dr.Close();
      html = html + "<tr><td align=right><a href='/" + WebUIBase.ShopFolder + "OrderFeedback.aspx'>" + GetResourceString("More") + "...</a></td></tr></table>";
      return html;
    }

    public string GetOrderNo(string orderID)
    {
      OrderDB orderdb = new OrderDB();
      // Throws if orderID is not an integer.
      return orderdb.GetOrderNo(int.Parse(orderID));
    }

    #region Web Form Designer generated code

    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      base.OnInit(e);
      InitializeComponent();
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
    }

    #endregion Web Form Designer generated code

    protected void btnSent_Click(object sender, System.EventArgs e)
    {
      // OrderID and type must be numeric. If the order belongs to another member, they are
      // redirected and nothing is stored.
      if (new OrderDB().GetOrderDetails(int.Parse(Request.QueryString["OrderID"])).MemberID != CurrentUser.MemberID)
      {
        Response.Redirect("/" + WebUIBase.ShopFolder + "MyOrders.aspx");
        return;
      }
      OrderReviewDB owdb = new OrderReviewDB();
      // The third argument is empty, and the client's remote address is recorded with the current
      // time.
      owdb.AddOrderReview(int.Parse(Request.QueryString["OrderID"]), txtContent.Text, "", int.Parse(Request.QueryString["type"]), System.DateTime.Now, Request.ServerVariables["REMOTE_ADDR"]);
      Response.Write(Utils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
      // Writes the message and redirect output into the response, carrying NoCopyRight=1, OrderID
      // and type back to this page.
      Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "OrderFeedback.aspx?NoCopyRight=1&OrderID=" + Request.QueryString["OrderID"] + "&type=" + Request.QueryString["type"]));
    }
  }
}
