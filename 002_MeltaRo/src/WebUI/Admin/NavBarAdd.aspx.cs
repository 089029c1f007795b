/*
 * Lets an administrator add a navigation bar entry, or edit one when the query string carries
 * NavBarID. On the first load in edit mode, Page_Load fills the form from NavBarDB. On save,
 * btnSave_Click reads the form back and picks UpdateNavBar or AddNavBar from that same query
 * value, so the id must stay in the URL across the postback.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NavBarAdd 的摘要说明。
	/// </summary>
	public class NavBarAdd : AdminBase
	{
		#region 声明控件变量
		protected TextBox txtName;
		protected TextBox txtLink;
		protected Button btnSave;
		protected Button btnCancel;
		protected TextBox txtRemark;
		protected HtmlForm Form1;
		protected CheckBox cbInside;
		protected DropDownList ddlTarget;
		#endregion

		private NavBarDB navBarDB = new NavBarDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["NavBarID"]!=null)
				{
					// int.Parse throws if NavBarID is not numeric.
					NavBarDetails navBarDs=navBarDB.GetNavBarDetails(int.Parse(Request.QueryString["NavBarID"]));
					btnSave.Text="修改";
					txtName.Text=navBarDs.NavBarName;
					txtLink.Text=navBarDs.Link;
					// The stored Target has to match one of the dropdown's values for this
					// assignment to succeed.
					ddlTarget.SelectedValue=(navBarDs.Target);
					txtRemark.Text=navBarDs.Remark;
					if(navBarDs.Inside==true)
					{cbInside.Checked=true;}
					else
					{cbInside.Checked=false;}
				}
				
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
			string strName=txtName.Text.Trim();
			string strLink=txtLink.Text.Trim();
			string strTarget=ddlTarget.SelectedValue;
			string strRemark=txtRemark.Text.Trim();
			// The checkbox is passed to NavBarDB as an integer flag: 1 when checked, 0 otherwise.
			int Inside=0;
			if(cbInside.Checked)
			{
				Inside=1;
			}
			else
			{
				Inside=0;
			}

			int intResult=0;

			// An empty or all-blank name writes a message and skips the database call entirely.
			if(strName=="")
			{
				Response.Write(WebUtils.ShowMsg("导航栏名称不能为空!"));
			}
			else
			{

				if(Request.QueryString["NavBarID"]!=null)
				{
					intResult=navBarDB.UpdateNavBar(int.Parse(Request.QueryString["NavBarID"].ToString()),strName,strLink,strTarget,strRemark,Inside);
				}
				else
				{
					intResult=navBarDB.AddNavBar(strName,strLink,strTarget,strRemark,Inside);
				}				

				// Only -1 counts as failure. Any other result, including 0, reports success and
				// returns to NavBarManager.aspx.
				if(intResult!=-1)
				{
					Response.Write(WebUtils.ShowMsg("操作成功!"));
					Response.Write(WebUtils.Redirect("NavBarManager.aspx"));
				}
				else
				{
					Response.Write(WebUtils.ShowMsg("操作失败!"));
				}
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Response.Redirect("NavBarManager.aspx");
		}
	}
}
