/*
 * Provides an admin page that adds a new member or, when a MemberID query value is present, edits
 * that member. Page_Load first checks that the current admin's Power string contains
 * "MemberManage". On the first request it fills the group list and, in edit mode, loads the
 * member's values into the form. btnSave_Click uses the same MemberID test to choose between
 * validating and inserting a new member, or checking for conflicts and updating the existing
 * record. Both the load and save paths share the memberDB instance.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class MemberAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.CheckBox cbxHideEmail;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtICQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.Button btnCancel;

		/// <summary>
		/// Shared by Bind and btnSave_Click for every lookup, existence check and write on the
		/// member table.
		/// </summary>
		MemberDB memberDB = new MemberDB();
		protected System.Web.UI.WebControls.DropDownList ddlGroup;
		protected System.Web.UI.WebControls.TextBox txtScore;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The permission check is a substring search, so any Power value containing
			// "MemberManage" passes.
			if(new AdminDB().GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Response.End stops the request so that the form is never bound or processed for
				// an admin without this permission.
				Response.End();
			}

			if (!IsPostBack)
			{
				// The group list must be filled before Bind runs, because Bind selects an item by
				// value.
				BindMemberGroup();
				//Modify


				if (Request.QueryString["MemberID"]!=null)
				{
					Bind();
				}
			}
		}
		private void BindMemberGroup()
		{
			ddlGroup.Items.Clear();
			// Value "0" is always the first entry, ahead of the groups read from the database.
			ListItem list =new ListItem("普通会员组", "0");
			ddlGroup.Items.Add(list);

			MemberGroupDB memberGroupDB = new MemberGroupDB();
			SqlDataReader odr = memberGroupDB.GetMemberGroups();
			while (odr.Read())
			{
				// Column 1 of each group row becomes the visible text and column 0 becomes the
				// item value.
				ListItem lt =new ListItem(odr[1].ToString(), odr[0].ToString());
				ddlGroup.Items.Add(lt);
			}
			odr.Close();
		}
		private void Bind()
		{
			MeltaRoMD5 md5 = new MeltaRoMD5();
			MemberDetails member = memberDB.GetMemberDetails(int.Parse(Request.QueryString["MemberID"]));

			lbTitle.Text="会员编辑";
			txtName.Text=member.Name;
			// Both password boxes receive the stored value, so an unedited field later compares
			// equal to it in btnSave_Click.
			txtPassword.Text=member.Password;
			txtPassword2.Text=member.Password;
			txtEmail.Text=member.Email;
			cbxHideEmail.Checked=member.HideEmail;
			txtQuestion.Text=member.Question;
			txtAnswer.Text=member.Answer;
			txtScore.Text=member.Score.ToString();

			txtQQ.Text=member.QQ;
			txtICQ.Text=member.ICQ;
			txtMSN.Text=member.MSN;

			// Setting SelectedValue relies on GroupId matching one of the values added by
			// BindMemberGroup.
			ddlGroup.SelectedValue=member.GroupId;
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

		#region 确定
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			int at;
			int dot;
			int space;
			int lEmail;

			if(Request.QueryString["MemberID"]==null){ //Add
				
				if (txtName.Text==""){
					Response.Write(WebUtils.ShowMsg("用户名必须填写"));
					return;
				}
				
				if (txtPassword.Text==""||txtPassword.Text!=txtPassword2.Text){
					Response.Write(WebUtils.ShowMsg("密码填写不正确"));
					return;
				}

				at=txtEmail.Text.IndexOf("@");
				dot=txtEmail.Text.LastIndexOf(".");
				space=txtEmail.Text.IndexOf(" ");
				lEmail=txtEmail.Text.Length;
				
				// at<1 rejects a missing or leading "@", dot<at rejects an address whose last dot
				// comes before the "@", and lEmail-dot<=2 requires at least two characters after
				// the last dot.
				if(at<1 || dot<at || lEmail-dot<=2 || space!=-1){
					Response.Write(WebUtils.ShowMsg("Email填写不正确"));
					return;
				}

				if (txtQuestion.Text==""||txtAnswer.Text==""){
					Response.Write(WebUtils.ShowMsg("找回密码问题和找回密码答案必须填写"));
					return;
				}

				if (txtQuestion.Text==txtAnswer.Text)
				{
					Response.Write(WebUtils.ShowMsg("找回密码问题和找回密码答案不能相同"));
					return;
				}

				try
				{
					// The parse only validates the score; the value is parsed again where it is
					// passed to AddMember.
					int.Parse(txtScore.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("积分填写不正确"));
					return;
				}

				if (memberDB.MemberNameExist(txtName.Text.Trim())){
					Response.Write(WebUtils.ShowMsg("用户名已被使用，请重新选择"));
					return;
				}

				if (memberDB.MemberEmailExist(txtEmail.Text.Trim())){
					Response.Write(WebUtils.ShowMsg("电子邮件地址已被使用，请重新选择"));
					return;
				}

				// The password is passed as trimmed text, and the name is passed a second time
				// among the fixed default arguments.
				memberDB.AddMember (txtName.Text.Trim(), txtPassword.Text.Trim(), txtEmail.Text.Trim(),cbxHideEmail.Checked,ddlGroup.SelectedItem.Value,"",DateTime.Now,txtQQ.Text.Trim(),txtICQ.Text.Trim(),txtMSN.Text.Trim(),txtQuestion.Text.Trim(),txtAnswer.Text.Trim(),true,DateTime.Now,txtName.Text.Trim(),DateTime.Now,1,"nophoto.gif","暂无自我介绍",0,int.Parse(txtScore.Text.Trim()),1);

				Response.Write(WebUtils.ShowMsg("添加成功"));
			}
			else //Edit basic profile
			{
				MemberDetails member = memberDB.GetMemberDetails(int.Parse(Request.QueryString["MemberID"]));

				if (memberDB.MemberNameExist(txtName.Text.Trim(),int.Parse(Request.QueryString["MemberID"]))){
					Response.Write(WebUtils.ShowMsg("用户名已被使用，请重新选择"));
					return;
				}

				// The address is rejected only when another member already uses it and it differs,
				// ignoring case, from this member's current email.
				if (memberDB.MemberEmailExist(txtEmail.Text.Trim(),int.Parse(Request.QueryString["MemberID"]))&member.Email.ToLower()!=txtEmail.Text.Trim().ToLower()){
					Response.Write(WebUtils.ShowMsg("电子邮件地址已被使用，请重新选择"));
					return;
				}

				try
				{
					int.Parse(txtScore.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("积分填写不正确"));
					return;
				}

				string password = txtPassword.Text.Trim();
				// The password is hashed only when the entered text differs, ignoring case and
				// surrounding spaces, from the stored value; otherwise the stored string is saved
				// unchanged.
				if (txtPassword.Text.Trim().ToLower() != member.Password.Trim().ToLower())
				{
					MeltaRoMD5 md5 = new MeltaRoMD5();
					password=md5.MD5Encrypt(password,16);
				}

				// Fields not shown on the form are taken from the loaded member, so the update
				// keeps their current values.
				memberDB.UpdateMember (int.Parse(Request.QueryString["MemberID"]),txtName.Text.Trim(), password, txtEmail.Text.Trim(),cbxHideEmail.Checked,ddlGroup.SelectedItem.Value,member.Remarks,member.AddDate,txtQQ.Text.Trim(),txtICQ.Text.Trim(),txtMSN.Text.Trim(),txtQuestion.Text.Trim(),txtAnswer.Text.Trim(),member.Sex,member.Birthday,member.Realname,member.LastLog,member.LogTimes,member.Photo,member.Introduction,int.Parse(txtScore.Text.Trim()),member.AdvancePayment,member.Status);

				Response.Write(WebUtils.ShowMsg("编辑成功"));
			}
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// In add mode the form is reloaded blank, while in edit mode the admin returns to the
			// member list.
			if (Request.QueryString["MemberID"]==null)
			{
				Response.Redirect("MemberAdd.aspx");
			}
			else
			{
				Response.Redirect("Member.aspx");
			}
		}
	}
}
