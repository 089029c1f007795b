/*
 * Admin page that adds a property record. btSave_Click builds a PropDetail from the three trimmed
 * text boxes and passes it to PropDB.AddProp. A returned number above zero counts as success: the
 * page writes the strings from Utils.ShowMsg and Utils.Redirect toward Props.aspx into the
 * response.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity ;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// PropAdd 的摘要说明。
	/// </summary>
	public class PropAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.TextBox tbPropName;
		protected System.Web.UI.WebControls.TextBox tbAlias;
		protected System.Web.UI.WebControls.TextBox tbRemark;
		protected System.Web.UI.WebControls.Button btSave;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		protected void btSave_Click(object sender, System.EventArgs e)
		{
			PropDetail pd = new PropDetail();
			pd.pname = tbPropName.Text.Trim();
			pd.alias = tbAlias.Text.Trim();
			pd.remark = tbRemark.Text.Trim();
			 int propno = PropDB.AddProp(pd);
			 // A result of zero or less takes the failure branch, so no redirect text is written.
			 if (propno > 0)
			 {
                 this.Response.Write(Utils.ShowMsg("添加成功"));
                 this.Response.Write(Utils.Redirect("Props.aspx"));
			 }
			 else
			 {
                 MeltaRo.Common.Utils.ShowMsg2(this.Page, "添加失败");
			 }

		}
	}
}
