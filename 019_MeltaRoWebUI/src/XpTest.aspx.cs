/*
 * Code-behind for a WebUIBase page that declares a form and a DataList but runs no logic of its
 * own on load.
 */
using System;
using System.Data.SqlClient;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// XpTest 的摘要说明。
  /// </summary>
  public class XpTest : WebUIBase
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.DataList DataList1;

    protected void Page_Load(object sender, System.EventArgs e)
    {
    }
  }
}
