/*
 * Admin form that adds a new period. It is gated like the period list: the Paimai or Tuangou URL
 * check plus the "NewNumber" power. Saving trims the input, rejects an empty value or one that
 * IsNewNumberExist already reports, and otherwise stores it. It then writes a success message and
 * a redirect back to Number.aspx.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NumberAdd 的摘要说明。
	/// </summary>
	public class NumberAdd : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtNumber;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		// 在此处放置用户代码以初始化页面
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(WebUtils.Paimai(Request.Url.ToString())==false && WebUtils.Tuangou(Request.Url.ToString())==false)
			{
				string url = "right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(url));
				return;
			}
            AdminDB systemSetDB = new AdminDB();
			AdminDetails adSet = systemSetDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);	
			if(adSet.Power.IndexOf("NewNumber")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
			    Response.Write(WebUtils.Redirect("Main.aspx"));				
				Response.End();
			}
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Trimmed first, so input made only of spaces counts as empty and no padded duplicates
			// are stored.
			string number = this.txtNumber.Text.Trim();
			
			if(number=="")
			{
				Response.Write(WebUtils.ShowMsg("商品期数编号不能为空！"));	
			}
			else
			{
				NewNumberDB newDB = new NewNumberDB();

				// Checked before adding, so the same period text is never stored twice; a
				// duplicate shows a message and returns before the success output.
				if(!newDB.IsNewNumberExist(number))			//判断期数是否存在
				{
					newDB.AddNewNumber(number);
				}
				else
				{
					Response.Write(WebUtils.ShowMsg("您输入的期数已经存在，请重新输入！"));	
					return;
				}
				Response.Write(WebUtils.ShowMsg("操作成功"));
				Response.Write(WebUtils.Redirect("Number.aspx"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Leaves without saving.
			Response.Redirect("Number.aspx");
		}

	}
}
