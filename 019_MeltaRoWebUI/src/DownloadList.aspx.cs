/*
 * Code-behind with no logic of its own: loading does nothing, and initialisation only calls the
 * empty InitializeComponent before the base OnInit.
 */
using System;

namespace MeltaRo.WebUI
{
  public class DownloadList : System.Web.UI.Page
  {
    protected System.Web.UI.HtmlControls.HtmlForm Form1;

    protected void Page_Load(object sender, System.EventArgs e)
    {
    }

    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
    }
  }
}
