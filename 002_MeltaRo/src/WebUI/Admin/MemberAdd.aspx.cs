/*
 * Admin page that either adds a new member or edits an existing one, depending on whether a
 * MemberID query-string value is present. Page_Load runs the permission checks first, then on the
 * first request fills the group list and, in edit mode, loads the member into the form through
 * Bind. Bind restores the three cascading area drop-downs from the member's comma-separated
 * AddressID and puts the street part of Address in its text box. btnSave_Click rebuilds both
 * strings from the posted areas, validates the input, then calls AddMember or one of two
 * UpdateMember overloads, depending on whether the password text changed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Add 的摘要说明。
	/// </summary>
	public class MemberAdd : AdminBase
	{
		/// <summary>
		/// Server controls declared in the .aspx markup; the page framework assigns them by
		/// matching control ids.
		/// </summary>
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
        protected System.Web.UI.WebControls.DropDownList ddlGroup;
        protected System.Web.UI.WebControls.TextBox txtScore;
        protected System.Web.UI.WebControls.TextBox txtRealName;
        protected System.Web.UI.WebControls.TextBox txtNickName;
        protected System.Web.UI.WebControls.TextBox txtPhone;
        protected System.Web.UI.WebControls.TextBox txtMobile;
        protected System.Web.UI.WebControls.TextBox txtZip;
        protected System.Web.UI.WebControls.TextBox txtAddress;
        protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
        protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
        protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;

		/// <summary>
		/// Shared by Bind and btnSave_Click; each request creates a new page instance and therefore
		/// a new MemberDB.
		/// </summary>
		private MemberDB memberDB = new MemberDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			AdminDB db = new AdminDB();
			// Power is searched as a string for the substring "MemberManage". Without it the admin
			// gets a message script and a redirect to Main.aspx, and Response.End ends the
			// response so none of the code below runs.
			if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// Editing is refused only when the target MemberID is 1 and the current admin's Flag
			// is below 3. int.Parse throws if MemberID is not numeric.
			if(Request.QueryString["MemberID"] != null && db.GetAdminDetails(WebUtils.CurrentUser.MemberID).Flag < 3 && int.Parse(Request.QueryString["MemberID"]) == 1)
			{
				Response.Write(WebUtils.ShowMsg("您没有权限修改超级管理员的资料"));
				Response.Write(WebUtils.Redirect("Member.aspx"));
				Response.End();
			}
			// The lists are bound only on the first request; on postbacks the controls keep their
			// items and selections through view state.
			if(!IsPostBack)
			{
				BindMemberGroup();
				if(Request.QueryString["MemberID"] != null)
				{	
					Bind();
				}
			}
		}
		
		/// <summary>
		/// 绑定会员组
		/// </summary>
		private void BindMemberGroup()
		{
			this.ddlGroup.Items.Clear();
			// A group with value "0" is always listed first, ahead of the database groups; column
			// 0 of each row becomes the item value and column 1 its text.
			ListItem li = new ListItem("普通会员组","0");
			this.ddlGroup.Items.Add(li);
			MemberGroupDB db = new MemberGroupDB();
			SqlDataReader reader = db.GetMemberGroups();
			while(reader.Read())
			{
				li = new ListItem(reader[1].ToString(),reader[0].ToString());
                this.ddlGroup.Items.Add(li);
			}
			reader.Close();
		}
		
		/// <summary>
		/// Each drop-down must be filled before its SelectedValue is set, so the order is: top
		/// list, select top, bind sub, select sub, bind third, select third.
		/// </summary>
		private void Bind()
		{
			MeltaRoMD5 md5 = new MeltaRoMD5();
			MemberDetails info = memberDB.GetMemberDetails(int.Parse(Request.QueryString["MemberID"]));
			this.lbTitle.Text = "会员编辑";
			this.txtName.Text = info.Name;
			// Both password boxes are filled with the stored password. btnSave_Click compares the
			// submitted text with it to decide whether a new password is saved.
			this.txtPassword.Text = info.Password;
			this.txtPassword2.Text = info.Password;
			this.txtEmail.Text = info.Email;
			this.cbxHideEmail.Checked = info.HideEmail;
			this.txtQuestion.Text = info.Question;
			this.txtAnswer.Text = info.Answer;
			this.txtScore.Text = info.Score.ToString();
			this.txtNickName.Text = info.NickName.ToString();
			this.txtRealName.Text = info.RealName.ToString();
			this.txtPhone.Text = info.Phone.ToString();
			this.txtMobile.Text = info.Mobile.ToString();
			this.txtZip.Text = info.Zip.ToString();
			this.txtQQ.Text = info.QQ;
			this.txtICQ.Text = info.ICQ;
			this.txtMSN.Text = info.MSN;
			// The stored GroupId is expected to match one of the values added by BindMemberGroup.
			this.ddlGroup.SelectedValue = info.GroupId;
			//地区绑定
			BindTopAres();
			// btnSave_Click stores Address as "top,sub,third,street". The limit of 4 keeps commas
			// inside the street text, so "A,B,C,Room 1, Block 2" gives "Room 1, Block 2". With
			// fewer than four parts, the whole Address is shown.
			string[] s = info.Address.Split(new char[] {','}, 4); 
			this.txtAddress.Text = s.Length == 4 ? s[3] : info.Address;
			// AddressID holds "topId,subId,thirdId" from the posted drop-down values, where "0"
			// means no area was chosen. int.Parse throws on a non-numeric part.
			string[] a = info.AddressID.Split(',');
			ShippingAreaDB areaDB = new ShippingAreaDB();
            int saID = int.Parse(a[0]);
			// Setting SelectedValue to an id missing from the list throws; the empty catch leaves
			// the default selection in place instead.
			try			
			{
				this.ddlTopAreas.SelectedValue = saID.ToString();
			}
			catch
			{}
			// The sub and third lists are bound only when a top area is stored. For example,
			// "12,34,0" selects 12, binds 12's children and selects 34, then binds 34's children
			// and leaves the "0" placeholder selected.
			if (saID!=0)
			{
				BindSubArea(saID);
				saID = int.Parse(a[1]);
				try
				{
					this.ddlSubAreas.SelectedValue = saID.ToString();
				}
				catch
				{}
				BindThirdArea(saID);
				saID = int.Parse(a[2]);
				try
				{
					this.ddlThirdAreas.SelectedValue = saID.ToString();
				}
				catch
				{}
			}
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches the handlers before base.OnInit, so Page_Load is registered
		/// before the Load event fires.
		/// </summary>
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
		
		//绑定会员地址
		private void BindTopAres()
		{
			ShippingAreaDB db = new ShippingAreaDB();
			SqlDataReader reader = db.GetTopShippingAreas();
			this.ddlTopAreas.Items.Clear();
			// The "0" placeholder stands for "nothing chosen". btnSave_Click and Bind both rely on
			// that value.
			this.ddlTopAreas.Items.Add(new ListItem("选择地区", "0"));
			while(reader.Read())
			{
				ListItem li = new ListItem(reader.GetString(1).Trim(), reader.GetInt32(0).ToString());
				this.ddlTopAreas.Items.Add(li);
			}
			reader.Close();
		}

		/// <summary>
		/// The list is cleared first so that rebinding for another parent does not append to the
		/// old items.
		/// </summary>
		private void BindSubArea(int topAreaID)
		{
			ShippingAreaDB db = new ShippingAreaDB();
			SqlDataReader reader = db.GetSubAreas(topAreaID);
			this.ddlSubAreas.Items.Clear();
			this.ddlSubAreas.Items.Add(new ListItem("选择地区", "0"));
			while(reader.Read())
			{
				ListItem li = new ListItem(reader.GetString(1).Trim(), reader.GetInt32(0).ToString());
				this.ddlSubAreas.Items.Add(li);
			}
			reader.Close();
		}

		private void BindThirdArea(int subAreaID)
		{
			ShippingAreaDB db = new ShippingAreaDB();
			// The third level uses the same GetSubAreas query, with the sub-area id as the parent.
			SqlDataReader reader = db.GetSubAreas(subAreaID);
			this.ddlThirdAreas.Items.Clear();
			this.ddlThirdAreas.Items.Add(new ListItem("选择地区", "0"));
			while(reader.Read())
			{
				ListItem li = new ListItem(reader.GetString(1).Trim(), reader.GetInt32(0).ToString());
				this.ddlThirdAreas.Items.Add(li);
			}
			reader.Close();
		}


		/// <summary>
		/// Builds the address strings before the add/edit branch, because both branches save them.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
            string Address = "";
			ShippingAreaDB db = new ShippingAreaDB();
			// The top name comes from the server control. The sub and third values are read from
			// the raw posted form and their names fetched with GetShippingAreaName; int.Parse
			// throws if a posted value is missing or non-numeric. Every level adds a name or an
			// empty segment plus a comma, so with nothing chosen the result is ",,,street", which
			// matches Bind's four-way split.
			if(this.ddlTopAreas.SelectedValue == "0")
				Address += "," ;
			else
				Address += this.ddlTopAreas.SelectedItem.Text + ",";
			if(Request.Form["ddlSubAreas"] == "0")
				Address += ",";
			else
				Address += db.GetShippingAreaName(int.Parse(Request.Form["ddlSubAreas"])) + ",";
			if(Request.Form["ddlThirdAreas"] == "0")
				Address += ",";
			else
				Address += db.GetShippingAreaName(int.Parse(Request.Form["ddlThirdAreas"])) + ",";
			Address += Request.Form["txtAddress"];

			int atIndex,dotIndex,spaceIndex,lenEmail;
			// No MemberID means add mode; all checks run in order and stop at the first failure.
			if(Request.QueryString["MemberID"] == null)
			{
				if(txtName.Text == "")
					WebUtils.ShowMsg2(this,"用户名必须填写");
				else if(txtPassword.Text == "" || txtPassword.Text != txtPassword2.Text)
					WebUtils.ShowMsg2(this,"密码填写不正确");
				else
				{
					atIndex = txtEmail.Text.IndexOf("@");
					dotIndex = txtEmail.Text.LastIndexOf(".");
					spaceIndex = txtEmail.Text.IndexOf(" ");
					lenEmail = txtEmail.Text.Length;
					if(atIndex<1 || dotIndex<atIndex || lenEmail-dotIndex<=2 || spaceIndex!=-1)
					{
						WebUtils.ShowMsg2(this,"Email填写不正确");
					}
					else if(txtQuestion.Text == "" || txtAnswer.Text == "")
						WebUtils.ShowMsg2(this,"找回密码问题和找回密码答案必须填写");
					else if(txtQuestion.Text == txtAnswer.Text)
						WebUtils.ShowMsg2(this,"找回密码问题和找回密码答案不能相同");
					else
					{
						// This parse only validates the score; the value is parsed again as an
						// argument to AddMember.
						try
						{
							int a = int.Parse(txtScore.Text.Trim());
						}
						catch
						{
							WebUtils.ShowMsg2(this, "积分填写不正确");
							return;
						}
						// Name and email uniqueness is checked against existing members before
						// inserting.
						if(memberDB.MemberNameExist(txtName.Text.Trim()))
						WebUtils.ShowMsg2(this,"用户名已被使用，请重新选择");
						else if(memberDB.MemberEmailExist(txtEmail.Text.Trim()))
							WebUtils.ShowMsg2(this,"电子邮件地址已被使用，请重新选择");
						else
						{
						    	// Fields not on the form get fixed values: the current time for
						    	// the add, birth and last-login dates, login count 1, a default
						    	// photo, status 1, and zero spending and advance payment. The last
						    	// argument joins the posted area ids with commas, which Bind
						    	// splits back.
						    	int i = memberDB.AddMember(
                                        txtName.Text.Trim(),								//用户名
													txtPassword.Text.Trim(),				//密码
													txtEmail.Text.Trim(),					//电子邮件
													cbxHideEmail.Checked,					//隐藏邮件否
													ddlGroup.SelectedItem.Value,			//会员组ID
													"",										//说明
													DateTime.Now,							//添加日期
													txtRealName.Text.Trim(),				//真实姓名
													txtNickName.Text.Trim(),				//昵称
													txtQQ.Text.Trim(),						//QQ
													txtICQ.Text.Trim(),						//ICQ
													txtMSN.Text.Trim(),						//MSN
													txtPhone.Text.Trim(),					//电话
													txtMobile.Text.Trim(),					//手机
													txtZip.Text.Trim(),						//邮政编码
													Address,								//地址
													txtQuestion.Text.Trim(),				//找回密码问题
													txtAnswer.Text.Trim(),					//找回密码答案
													true,									//性别
													DateTime.Now,							//出生日期
													DateTime.Now,							//上次登陆日期
													1,										//登陆次数
													"nophoto.gif",							//照片
													"暂无自我介绍",							//自我介绍
													0,										//总计消费金额
													int.Parse(txtScore.Text.Trim()),		//积分
													1,										//状态
													"",										//冻结原因
													0,										//预付款额度
													Request.Form["ddlTopAreas"] +","
													+Request.Form["ddlSubAreas"]+","
													+Request.Form["ddlThirdAreas"]	//地址类型
													);
								// Success is reported through script written into the response,
								// not through a server-side Response.Redirect.
								Response.Write(WebUtils.ShowMsg("添加成功"));
								Response.Write(WebUtils.Redirect("Member.aspx"));
						}
					}
				}
			}
			else
			{
				// The stored record is read again to carry over fields not on the form (remarks,
				// add date, sex, birthday, photo and others) and to compare the email and
				// password.
				MemberDetails info = memberDB.GetMemberDetails(int.Parse(Request.QueryString["MemberID"]));
				// The uniqueness checks pass the member's own id. The email message is shown only
				// when the new email also differs, ignoring case, from the member's current email.
				if(memberDB.MemberNameExist(txtName.Text.Trim(),int.Parse(Request.QueryString["MemberID"])))
					WebUtils.ShowMsg2(this,"用户名已被使用，请重新选择");
				else if(memberDB.MemberEmailExist(txtEmail.Text.Trim(),int.Parse(Request.QueryString["MemberID"])) & info.Email.ToLower() != txtEmail.Text.Trim().ToLower())
					WebUtils.ShowMsg2(this,"电子邮件地址已被使用，请重新选择");
				else
				{
						try
						{
							int.Parse(txtScore.Text.Trim());
						}
						catch
						{
							WebUtils.ShowMsg2(this, "积分填写不正确");
							return;
						}
						string password = txtPassword.Text.Trim();
						// The comparison trims both values and ignores case. If the box still
						// holds the stored password that Bind put there, the overload without a
						// password is called and the stored password stays as it is.
						if(txtPassword.Text.Trim().ToLower() != info.Password.Trim().ToLower())
						{
							memberDB.UpdateMember(
                                int.Parse(Request.QueryString["MemberID"]),			//用户ID
								txtName.Text.Trim(),									//用户名
								password,												//密码
								txtEmail.Text.Trim(),									//电子邮件
								cbxHideEmail.Checked,									//隐藏邮件否
								ddlGroup.SelectedItem.Value,							//会员组ID
								info.Remarks,											//说明
								info.AddDate,											//添加日期
								txtRealName.Text.Trim(),								//真实姓名
								txtNickName.Text.Trim(),								//昵称
								txtQQ.Text.Trim(),										//QQ
								txtICQ.Text.Trim(),										//ICQ
								txtMSN.Text.Trim(),										//MSN
								txtPhone.Text.Trim(),									//电话
								txtMobile.Text.Trim(),									//手机
								txtZip.Text.Trim(),										//邮政编码
								Address,												//地址
								txtQuestion.Text.Trim(),								//找回密码问题
								txtAnswer.Text.Trim(),									//找回密码答案
								info.Sex,												//性别
								info.Birthday,											//出生日期
								info.LastLog,											//上次登陆日期
								info.LogTimes,											//登录次数
								info.Photo,												//照片
								info.Introduction,										//自我介绍
								int.Parse(txtScore.Text.Trim()),						//积分
								info.AdvancePayment,									//预付款额度
								info.Status,											//状态
								Request.Form["ddlTopAreas"]+","+Request.Form["ddlSubAreas"]+","+Request.Form["ddlThirdAreas"]
							//地址类别
							);
						}
						else
						{
							memberDB.UpdateMember(
                                int.Parse(Request.QueryString["MemberID"]),			//用户ID
								txtName.Text.Trim(),									//用户名
								txtEmail.Text.Trim(),									//电子邮件
								cbxHideEmail.Checked,									//隐藏邮件否
								ddlGroup.SelectedItem.Value,							//会员组ID
								info.Remarks,											//说明
								info.AddDate,											//添加日期
								txtRealName.Text.Trim(),								//真实姓名
								txtNickName.Text.Trim(),								//昵称
								txtQQ.Text.Trim(),										//QQ
								txtICQ.Text.Trim(),										//ICQ
								txtMSN.Text.Trim(),										//MSN
								txtPhone.Text.Trim(),									//电话
								txtMobile.Text.Trim(),									//手机
								txtZip.Text.Trim(),										//邮政编码
								Address,												//地址
								txtQuestion.Text.Trim(),								//找回密码问题
								txtAnswer.Text.Trim(),									//找回密码答案
								info.Sex,												//性别
								info.Birthday,											//出生日期
								info.LastLog,											//上次登陆日期
								info.LogTimes,											//登录次数
								info.Photo,												//照片
								info.Introduction,										//自我介绍
								int.Parse(txtScore.Text.Trim()),						//积分
								info.AdvancePayment,									//预付款额度
								info.Status,											//状态
								Request.Form["ddlTopAreas"]+","+Request.Form["ddlSubAreas"]+","+Request.Form["ddlThirdAreas"]
							//地址类别
							);
						}
						Response.Write(WebUtils.ShowMsg("编辑成功"));
						Response.Write(WebUtils.Redirect("Member.aspx"));
				}
			}
		}

		/// <summary>
		/// Cancel in add mode reloads an empty add form; in edit mode it returns to the member
		/// list.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MemberID"] == null)
				Response.Redirect("MemberAdd.aspx");
			else
				Response.Redirect("Member.aspx");
		}
	}
}
