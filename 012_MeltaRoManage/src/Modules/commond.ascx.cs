/*
 * Code-behind for a user control whose Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace MeltaRo.Manage.Modules
{
	 public class commond : System.Web.UI.UserControl
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
  
	}
}
