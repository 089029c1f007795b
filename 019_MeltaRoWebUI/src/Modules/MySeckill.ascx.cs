/*
 * User control that, on every load, fetches rows from BuyLimitDB.GetSecKillPdt(0) into the public
 * dtSecKill table for its markup to read.
 */
using System;

using System.Web.UI.WebControls;
using System.Data;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
  /// <summary>
  /// Summary description for seckill.
  /// </summary>
  public class seckill : UserControlBase
  {
    public DataTable dtSecKill;

    protected void Page_Load(object sender, System.EventArgs e)
    {
      dtSecKill = BuyLimitDB.GetSecKillPdt(0);
    }
  }
}
