using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	public class WebForm1 : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button Button1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// Shows the success message and sends the browser on to the fixed address after a
			// two-second wait.
			SetMetaRefresh(2,"操作成功","http://www.store.example");

		}
	}
}
