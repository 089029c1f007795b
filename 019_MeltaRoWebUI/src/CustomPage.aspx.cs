/*
 * Code-behind for a custom content page. When the site config enables caching, the response is
 * marked publicly cacheable for config.CacheTime seconds, varied by a custom string built from the
 * server name. On the first request the signed-in member is copied into the public user field for
 * the markup.
 */
using System;

using System.Web.UI.WebControls;

using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// Summary description for ProductList.
  /// </summary>
  public class CustomPage : WebUIBase
  {
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    public MemberDetails user = new MemberDetails();

    protected void Page_Load(object sender, System.EventArgs e)
    {
      // On a postback the cache settings are applied again, because this block does not check
      // IsPostBack.
      if (config.UseCache)
      {
        Response.Cache.SetVaryByCustom(Request.ServerVariables["SERVER_NAME"] + "Resource");
        Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));
        Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
      }
      if (!IsPostBack)
      {
        if (CurrentUser != null)
        {
          // When nobody is signed in, user stays an empty MemberDetails rather than null, so the
          // markup can read its properties.
          user = CurrentUser;
        }
      }
    }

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
  }
}
