/*
 * Password-reset page driven by three encrypted query values. d decrypts to a '^'-separated pair:
 * the first part is a member id, and the second must equal the decrypted s. t decrypts to an
 * expiry time. Page_Load checks these on every request and fills str1 to str3. btnSubmit_Click
 * runs after Page_Load in the same postback; it compares the typed code with the ResetPassCode
 * cookie, then stores the 16-length MD5Encrypt result of the new password for the member id taken
 * from str1.
 */
using System;
using System.Data.SqlClient;

using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// Summary description for Resetpassword.
  /// </summary>
  public class Resetpassword : WebUIBase
  {
    protected MeltaRo.WebUI.Modules.Header Header1;
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected MeltaRo.WebUI.Modules.Helper Helper1;
    protected MeltaRo.WebUI.Modules.Footer Footer1;
    protected System.Web.UI.WebControls.TextBox txtPassWord1;
    protected System.Web.UI.WebControls.TextBox txtPassWord2;
    protected System.Web.UI.WebControls.TextBox txtLogincode;
    protected System.Web.UI.WebControls.Button btnSubmit;
    public string str1 = "";
    public string str2 = "";
    public string str3 = "";

    protected void Page_Load(object sender, System.EventArgs e)
    {
      // All three parameters must pass Utils.request. Otherwise the visitor gets only a redirect
      // script to the shop root.
      if (Utils.request(Request.QueryString["d"]) && Utils.request(Request.QueryString["s"]) && Utils.request(Request.QueryString["t"]))
      {
        System.DateTime Dt;
        try
        {
          str1 = Utils.DESDecrypt(Request.QueryString["d"], "password");
          str2 = Utils.DESDecrypt(Request.QueryString["s"], "password");
          str3 = Utils.DESDecrypt(Request.QueryString["t"], "password");
          Dt = System.DateTime.Parse(str3);
          // Example: if t decrypts to a time an hour ago, that time is before now, so the link
          // counts as expired.
          if (Dt < System.DateTime.Now)
          {
            Response.Write(Utils.ShowMsg("此链接已失效！"));
            Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder));
            return;
          }
          else
          {
            // Example: d decrypting to "42^abc" passes only when s decrypts to "abc". A d without
            // '^' throws here and ends in the catch below.
            if (str1.Split('^')[1] != str2)
            {
              Response.Write(Utils.ShowMsg("此链接有误！"));
              Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder));
              return;
            }
          }
        }
        catch
        {
          // Any failure to decrypt, parse the time or split d lands here with the same message as
          // a mismatch.
          Response.Write(Utils.ShowMsg("此链接有误！"));
          Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder));
        }
      }
      else
      {
        Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder));
      }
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
      this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
    }

    #endregion Web Form Designer generated code

    protected void btnSubmit_Click(object sender, System.EventArgs e)
    {
      System.Web.HttpCookie codeCookie = Request.Cookies["ResetPassCode"];
      // A missing cookie, or a typed code that differs after trimming, sends the visitor back to
      // this page with the same query string, so the link checks run again.
      if (codeCookie == null || txtLogincode.Text.Trim() != codeCookie.Value)
      {
        Response.Write(Utils.ShowMsg(GetResourceString("MsgCodeIncorrect")));
        Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Resetpassword.aspx?" + Request.QueryString));
        return;
      }
      else
      {
        MeltaRo.Utility.MemberDB idb = new MeltaRo.Utility.MemberDB();
        // str1 was filled by Page_Load earlier in this request. Element 0 of it is the member id.
        string memberid = str1.Split('^')[0];
        idb.UpdatePW(memberid, MeltaRoEncrypt.MD5Encrypt(txtPassWord1.Text.Trim(), 16));
        Response.Write(Utils.ShowMsg("操作成功！请登录"));
        Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Login.aspx"));
      }
    }
  }
}
