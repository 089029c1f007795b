/*
 * Creates or edits one link for admins whose power contains "Link". A LinkID in the query string
 * selects edit mode. In edit mode, first load fills the form, and saving updates the record while
 * carrying over its AddTime, Sort and Passed values. Without a LinkID, saving adds a new link with
 * the current time and a trailing true flag. Cancel returns to the list for the same type, or
 * reloads a blank form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// LinkAdd 的摘要说明。
	/// </summary>
	public class LinkAdd :AdminBase
	{ 
		LinkDB linkDB= new LinkDB();
		
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;		
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;	 
		protected System.Web.UI.WebControls.TextBox txtUrl; 
		protected System.Web.UI.WebControls.TextBox txtLogo; 
		protected System.Web.UI.WebControls.TextBox txtremark; 
		protected System.Web.UI.WebControls.CheckBox cbTop;
	 
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			if(admin.Power.IndexOf("Link")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{ 
				// 如果包含LinkID，则表示为编辑，否则为新加。
				if(Request.QueryString["LinkID"]!=null)
					BindDetail(); 
			}
		} 
	
		private void BindDetail()
		{  
			lbTitle.Text="友情链接编辑";
			int LinkID=int.Parse(Request.QueryString["LinkID"]);
			LinkDetails linkInfo= linkDB.GetLinkDetails(LinkID);		 
			txtName.Text=linkInfo.Name;
			txtLogo.Text=linkInfo.Logo; 
			txtremark.Text=linkInfo.Remark;
			txtUrl.Text=linkInfo.Url;
			// The stored Home flag is shown as the cbTop check box.
			cbTop.Checked=linkInfo.Home;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
 
		private void btnSave_Click(object sender, System.EventArgs e)
		{ 
			int id=0;
			// Only the name is required, and it is checked before trimming; URL, logo and remark
			// may be empty.
			if(txtName.Text=="") 
				WebUtils.ShowMsg2(this,"网站名称必须填写"); 
			else
			{  

				// Every text field is trimmed before it is saved, in both the add and the update
				// call.
				if(Request.QueryString["LinkID"]==null)
					id=linkDB.AddLink(txtName.Text.Trim(),txtUrl.Text.Trim(),txtremark.Text.Trim(),txtLogo.Text.Trim(),DateTime.Now, cbTop.Checked, true);
				else
				{ 
					int LinkID=int.Parse(Request.QueryString["LinkID"]);
					// The stored AddTime, Sort and Passed values are reused, so an edit changes
					// only the fields on the form.
					LinkDetails classInfo=linkDB.GetLinkDetails(LinkID);
					id=linkDB.UpdateLink( LinkID,txtName.Text.Trim(),txtUrl.Text.Trim(),txtremark.Text.Trim(),txtLogo.Text.Trim(),classInfo.AddTime,classInfo.Sort,cbTop.Checked,classInfo.Passed);
				}
				ConfigDB configDB = new ConfigDB(); 
				WebUtils.ShowMsg2(this,"操作成功!");
			} 
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{  
			// The type is passed back so that the list opens on the same link type.
			if(Request.QueryString["LinkID"]!=null)
				Response.Redirect("Link.aspx?type="+Request.QueryString["type"]); 
			else
				Response.Redirect("LinkAdd.aspx");
		}

	}
}
