/*
 * Admin page for order number rule 1, open only to users with the OrderNumberRule power. On the
 * first request it splits the stored rule at '|' into pattern, time format and number length and
 * shows them in three text boxes. If fewer than three parts exist, it writes a default instead.
 * Save writes the three trimmed fields back.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// OrderNumberRule 的摘要说明。
	/// </summary>
	public class OrderNumberRule : Page
	{
		protected Button btnSave;
		protected TextBox txtOrderNumberRule;
		protected TextBox txtTimeFormat;
		protected TextBox txtOrderNum;
		protected Button btnCancel;
	
		private void Page_Load(object sender, EventArgs e)
		{
			AdminDB ad=new AdminDB();
			//验证权限
			if( ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("OrderNumberRule")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				ConfigDB cDB=new ConfigDB();
				string sRule=cDB.GetOrderNumberRule(1);
				string[] aryRules=sRule.Split(new char[]{'|'});
				// Any parts after the third are ignored.
				if(aryRules.Length>2)
				{
					txtOrderNumberRule.Text=aryRules[0].ToString();
					txtTimeFormat.Text=aryRules[1].ToString();
					txtOrderNum.Text=aryRules[2].ToString();
				}
				else								
				// 首次设置时，写入默认的编码规则
				{
					// The default is stored, but the boxes stay empty on this request; the values
					// show on the next load.
					cDB.UpdateOrderNumberRule(1,"{Area}{Time}{Number}","yymmdd",6);
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			btnSave.Click += new EventHandler(this.btnSave_Click);
			this.Load += new EventHandler(this.Page_Load);
		}

		#endregion

		private void btnSave_Click(object sender, EventArgs e)
		{
			// 保存编码规则
			ConfigDB cDB=new ConfigDB();
			// int.Parse throws when the length box is empty or not a number, so nothing is saved
			// in that case.
			cDB.UpdateOrderNumberRule(1,txtOrderNumberRule.Text.Trim(),txtTimeFormat.Text.Trim(),int.Parse(txtOrderNum.Text.Trim()));

			Response.Write(WebUtils.ShowMsg("设置成功"));
		}
	}
}
