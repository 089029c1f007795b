/*
 * User control that lists news items in a named Repeater or DataList. BindPdtNews fetches up to
 * topNum items of one news category, pinned items first and then newest, and binds them.
 * BindNewsByPdtCatID first maps a product category to its linked news category through CategoryDB
 * and then delegates to BindPdtNews.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
  /// <summary>
  /// Summary description for PdtNews.
  /// </summary>
  public class PdtNews : UserControlBase
  {
    protected void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Designer Generated Code

    /// <summary>
    /// Raise the Init event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP+ Designer.
      //
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// Designer generated code.
    /// </summary>
    private void InitializeComponent()
    {
    }

    #endregion Designer Generated Code

    public void BindPdtNews(int newsCatID, int topNum, string controlName)
    {
      // Only the first table of the returned DataSet is bound. The order clause puts rows with
      // IsTop set first, then the most recent AddTime.
      DataTable dt = new NewsDB().SearchNews("", newsCatID, topNum, 1, "Order By IsTop DESC,AddTime DESC").Tables[0];
      Control ctl = this.FindControl(controlName);

      // Controls of any other type are left unbound. A name with no matching control gives null,
      // and GetType throws.
      switch (ctl.GetType().ToString())
      {
        case "System.Web.UI.WebControls.Repeater":
          Repeater rpt = (Repeater)ctl;

          rpt.DataSource = dt;
          rpt.DataBind();
          rpt.Visible = true;
          break;

        case "System.Web.UI.WebControls.DataList":
          DataList dl = (DataList)ctl;
          dl.DataSource = dt;
          dl.DataBind();
          dl.Visible = true;
          break;
      }
    }

    public void BindNewsByPdtCatID(int pdtCatID, int topNum, string controlName)
    {
      int newsCatID = new CategoryDB().GetNewsCatID(pdtCatID);
      BindPdtNews(newsCatID, topNum, controlName);
    }
  }
}
