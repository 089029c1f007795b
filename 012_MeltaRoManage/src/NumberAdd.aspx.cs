/*
 * Adds a new period number with a start and end time for admins who pass either the HavePMProduct
 * or the HaveTG URL check and also hold the PMProduct power. On save it rejects a number that
 * already exists, then returns to Number.aspx.
 */
using System;

using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// NumberAdd 的摘要说明。
	/// </summary>
	public class NumberAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtNumber;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Either URL check is enough; in both cases the PMProduct power is checked next.
			if (!(base.HavePMProduct(Request.Url.ToString())||base.HaveTG(Request.Url.ToString())))
			{
				string url = "right.aspx";
				Response.Write(Utils.ShowMsg("未授权！"));
				Response.Write(Utils.Redirect(url));
			}
			else {
				base.CheckPower(base.CurrentAdmin.Powers.PMProduct);}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			string number=txtNumber.Text.Trim();
			// The posted times have minute precision, so seconds are added to cover whole minutes:
			// a start of "08:30" becomes 08:30:00 and an end of "17:45" becomes 17:45:59.
			// DateTime.Parse throws on a missing or malformed value.
			DateTime startTime = DateTime.Parse(Request.Form["defaultstarttime"]+":00");
			DateTime endTime = DateTime.Parse(Request.Form["defaultendtime"]+":59");

			NewNumberDB newNumberDB = new NewNumberDB();
			
			// A duplicate number shows a message and stops before the success redirect.
			if(!newNumberDB.IsNewNumberExist(number))
			{
				newNumberDB.AddNewNumber(number,startTime,endTime);
			}
			else
			{
				Utils.ShowMsg2(this, "您输入的期数已经存在，请重新输入！");
				return;
			}
			Response.Write(Utils.ShowMsg("操作成功"));
			Response.Write(Utils.Redirect("Number.aspx"));
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Number.aspx");
		}
	}
}
