/*
 * Lets an admin create a new member or edit an existing one, and picks the mode by whether a
 * MemberID query parameter is present. On first load, Page_Load fills the group and top-level area
 * lists. It then either loads the member into the shared detail field and copies it into the form
 * through Bind, or pre-fills the score from config.RegScore. btnSave_Click checks the add or
 * modify power and rebuilds the comma-separated area path from the posted drop-downs. It then
 * parses the score and spending inputs and their adjustments. Finally it either builds a new
 * MemberDetail for MemberDB.AddMember and emails the member, or reloads the stored record,
 * overwrites its fields and calls MemberDB.UpdateMember.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// MemberAdd 的摘要说明。
	/// </summary>
	public class MemberAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.CheckBox cbxHideEmail;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.TextBox txtScore;
        protected System.Web.UI.WebControls.TextBox txtSpending;
		protected System.Web.UI.WebControls.DropDownList ddlGroup;
        protected System.Web.UI.WebControls.DropDownList ddlFrom;
        protected System.Web.UI.WebControls.TextBox txtCmd;
        protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.TextBox txtRealName;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox txtBirthday;
        protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
        protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
        protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hideAddressIDs;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtPostCode;
		protected System.Web.UI.WebControls.RadioButtonList rblStatus;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		private MemberDB memberDB = new MemberDB();
		/// <summary>
		/// Holds the member that Page_Load loads so Bind can read it; it lives only for the current
		/// request, and btnSave_Click works on its own local copy instead.
		/// </summary>
		MemberDetail detail = new MemberDetail();

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Any one of the three member powers lets the page open; the narrower add or modify
            // power is checked only when saving.
            base.CheckPower(base.CurrentAdmin.Powers.MemberManage || base.CurrentAdmin.Powers.MemberAdd || base.CurrentAdmin.Powers.MemberDelete);
			// -1 is returned when MemberID is absent or not a number, and it selects add mode.
			int memberID = Utils.ReqIntParams("MemberID",-1);
			if(!IsPostBack)
			{
				// Lists are filled only on the first load, so a postback does not reset the
				// admin's selections.
				BindMemberGroup();
				BindTopAreas();
				if(memberID!=-1)
				{
					//加载会员信息
					detail = MemberDB.GetMemberDetail(memberID);
					// A returned MemberID of 0 is treated as "not found": a message and a redirect
					// to Member.aspx are written, and Bind is skipped.
					if(detail.MemberID.Equals(0))
					{
						Response.Write(Utils.ShowMsg("不存在该会员"));
						Response.Write(Utils.Redirect("Member.aspx"));
						return;
					}
					// Bind must run after BindMemberGroup and BindTopAreas because it sets
					// SelectedValue on those lists.
					Bind();
				}
				else
				{
					//默认积分取积分系统配置中的值
					txtScore.Text = config.RegScore.ToString();
				}
			}
		}
		#region 载入会员信息

		/// <summary>
		/// Fills ddlGroup from the reader, using column 1 as the text and column 0 as the value;
		/// the reader is closed once the rows are read.
		/// </summary>
		private void BindMemberGroup()
		{
			ddlGroup.Items.Clear();
			MemberGroupDB memberGroupDB = new MemberGroupDB();
			SqlDataReader reader = memberGroupDB.GetMemberGroups();

			while(reader.Read())
			{
				ListItem listItem = new ListItem(reader[1].ToString(), reader[0].ToString());
				ddlGroup.Items.Add(listItem);
			}
			reader.Close();
		}

        /// <summary>
        /// Top-level areas are the children of parent ID 0; the placeholder item with value "0"
        /// comes first, and btnSave_Click leaves a "0" selection out of the area path.
        /// </summary>
        private void BindTopAreas()
        {
            ddlTopAreas.Items.Clear();
            ddlTopAreas.Items.Add(new ListItem("选择地区", "0"));
            ShippingAreaDB dbShippingArea = new ShippingAreaDB();
            SqlDataReader reader = dbShippingArea.GetSubAreas(0);
            while (reader.Read())
            {
                ddlTopAreas.Items.Add(new ListItem(reader["Name"].ToString(), reader["ShippingAreaID"].ToString()));
            }
            reader.Close();
        }

        /// <summary>
        /// Lists the children of the area selected in ddlTopAreas, so that list needs a numeric
        /// selection; with the placeholder "0" selected it lists the top-level areas again.
        /// </summary>
        private void BindSubAreas()
        {
            ddlSubAreas.Items.Clear();
            ddlSubAreas.Items.Add(new ListItem("选择地区", "0"));
            ShippingAreaDB dbShippingArea = new ShippingAreaDB();
            SqlDataReader reader = dbShippingArea.GetSubAreas(int.Parse(ddlTopAreas.SelectedValue));
            while (reader.Read())
            {
                ddlSubAreas.Items.Add(new ListItem(reader["Name"].ToString(), reader["ShippingAreaID"].ToString()));
            }
            reader.Close();
        }

        /// <summary>
        /// Same as BindSubAreas, one level down: the parent is whatever ddlSubAreas has selected.
        /// </summary>
        private void BindThirdAreas()
        {
            ddlThirdAreas.Items.Clear();
            ddlThirdAreas.Items.Add(new ListItem("选择地区", "0"));
            ShippingAreaDB dbShippingArea = new ShippingAreaDB();
            SqlDataReader reader = dbShippingArea.GetSubAreas(int.Parse(ddlSubAreas.SelectedValue));
            while (reader.Read())
            {
                ddlThirdAreas.Items.Add(new ListItem(reader["Name"].ToString(), reader["ShippingAreaID"].ToString()));
            }
            reader.Close();
        }

		/// <summary>
		/// Copies detail into the form for edit mode; the name box is disabled so the login name is
		/// shown but not edited.
		/// </summary>
		private void Bind()
		{
			txtName.Enabled = false;
			lbTitle.Text = "会员编辑";
			txtName.Text = detail.Name;
			// Both password boxes get the stored value, so that untouched boxes let btnSave_Click
			// see text equal to detail.Password and keep it instead of hashing it again.
			txtPassword.Text = detail.Password;
			txtPassword2.Text = detail.Password;
			txtEmail.Text = detail.Email;
			cbxHideEmail.Checked = detail.HideEmail;
			txtQuestion.Text = detail.Question;
			txtAnswer.Text = detail.Answer;
			txtScore.Text = detail.Score.ToString();
            txtQQ.Text = detail.QQ;
            txtPhone.Text = detail.Phone;
            txtCmd.Text = detail.Code;
			txtMSN.Text = detail.MSN;
			ddlGroup.SelectedValue = detail.GroupId.ToString();
            ddlFrom.SelectedValue = detail.From.ToString();
			// Sex is a bool on the entity but "1"/"0" in the radio list.
			rblSex.SelectedValue = detail.Sex  ? "1" : "0";
            try
            {
                // Setting SelectedValue to a value the list lacks throws; the empty catch leaves
                // the default selection in place.
                rblStatus.SelectedValue = detail.Status.ToString();
            }
            catch { }
            txtMobile.Text = detail.Mobile;
            if (detail.Birthday.HasValue)
            {
                txtBirthday.Text = detail.Birthday.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                txtBirthday.Text = "";
            }
			txtRealName.Text = detail.Realname;
			// AddressIDs is a comma-separated chain of area IDs; only the first is applied here,
			// so "12,34,56" selects 12 in ddlTopAreas.
			hideAddressIDs.Value=detail.AddressIDs;
			if(detail.AddressIDs!="")
			{
				string[] arrAddressIDs=detail.AddressIDs.Split(',');
                try
                {
                    this.ddlTopAreas.SelectedValue = arrAddressIDs[0];
                }
                catch { }
			}
			txtAddress.Text=detail.Address;
			txtPostCode.Text=detail.PostCode;	
            // Two decimal places, e.g. 15.5 is shown as "15.50".
            txtSpending.Text = detail.Spending.ToString("f2");
		}
		#endregion

		#region Web 窗体设计器
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			
		}
		#endregion

		/// <summary>
		/// Saves the form: it checks the power, derives the area path, score change and spending,
		/// then adds or updates depending on whether MemberID is in the query string.
		/// </summary>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(!Page.IsValid) return;
            // An empty memberid parameter means add mode, so the MemberAdd power is required;
            // otherwise MemberModify is required.
            if ((Utils.ReqStrParams("memberid", "") == ""))
            {
                if (!(this.CurrentAdmin.Powers.MemberAdd))
                {
                    Utils.ShowMsg2(this, "你没有添加会员资料的权限，请联系超级管理员！");
                    return;
                }
            }
            else
            {
                if (!(this.CurrentAdmin.Powers.MemberModify))
                {
                    Utils.ShowMsg2(this, "你没有修改会员资料的权限，请联系超级管理员！");
                    return;
                }
            }
			int retCode = -1;
			int retType = 1 ;
			string retMessage = "";

			//获取地区
            string AreaID = "";
            // Builds the area path from the raw posted values and skips "0" placeholders; e.g. top
            // "12", sub "34", third "0" gives "12,34".
            if (Request.Form["ddlTopAreas"] != "0")
            {
                AreaID += Request.Form["ddlTopAreas"];
            }
            if (Request.Form["ddlSubAreas"] != null && Request.Form["ddlSubAreas"] != "0" && Request.Form["ddlSubAreas"] != "")
            {
                AreaID = AreaID + "," + Request.Form["ddlSubAreas"];
            }
            if (Request.Form["ddlThirdAreas"] != null && Request.Form["ddlThirdAreas"] != "0" && Request.Form["ddlThirdAreas"] != "")
            {
                AreaID = AreaID + "," + Request.Form["ddlThirdAreas"];
            }
            // Writing the path back keeps it on the page if the save stops early with a message.
            hideAddressIDs.Value = AreaID;

			//积分
			int Score;
			// The score must be a whole number; otherwise a message is shown and nothing is saved.
			if (!int.TryParse(txtScore.Text.Trim(), out Score))
			{
				Utils.ShowMsg2(this, "积分填写有误");
				return;
			}
			bool isAdd = true;
			int changeVal = 0;
			// txtChangeScore and rbMode come straight from the posted form; a non-empty, non-zero
			// value becomes changeVal, and rbMode "1" means add while any other value means
			// subtract. The score itself is not changed here; the delta goes to UpdateMember.
			if (Request.Form["txtChangeScore"] != "0" && Request.Form["txtChangeScore"] != "")
			{
				try
				{
					changeVal = int.Parse(Request.Form["txtChangeScore"]);
				}
				catch
				{
					Utils.ShowMsg2(this, "积分填写有误");
					return;
				}
				if (Request.Form["rbMode"] == "1")
				{
					isAdd = true;
				}
				else
				{
					isAdd = false;
				}
			}

            //消费金额
            decimal Spending = decimal.Parse(txtSpending.Text.Trim());
            bool isSAdd = true;
            decimal changeValS = 0;
            // The spending adjustment is applied at once: 100.00 with a change of 20 becomes
            // 120.00 when rbModeS is "1" and 80.00 otherwise.
            if (Request.Form["txtChangeSpending"] != "0" && Request.Form["txtChangeSpending"] != "")
            {
                try
                {
                    changeValS = decimal.Parse(Request.Form["txtChangeSpending"]);
                }
                catch
                {
                    Utils.ShowMsg2(this, "消费金额填写有误");
                    return;
                }
                if (Request.Form["rbModeS"] == "1")
                {
                    Spending += changeValS;
                    isSAdd = true;
                }
                else
                {
                    Spending -= changeValS;
                    isSAdd = false;
                }
            }
			
            //生日
            DateTime Birthday = Utils.ReqDTParams("txtBirthday", DateTime.MinValue);

			// 会员新增
			if(Request.QueryString["MemberID"] == null)
			{
				// Add mode builds a fresh entity from the form.
				MemberDetail memberDetail = new MemberDetail();
                memberDetail.Name = txtName.Text.Trim();
                // The password is stored as MD5Encrypt of the trimmed text with length 16.
                memberDetail.Password = MeltaRoEncrypt.MD5Encrypt(txtPassword.Text.Trim(), 16);
                memberDetail.Email = txtEmail.Text.Trim();
                // The stored score is the form score minus config.RegScore, and RegScore is also
                // passed to AddMember; with the pre-filled default the difference is 0.
                memberDetail.Score = Score - config.RegScore;
                memberDetail.Spending = Spending;
                memberDetail.GroupId = Convert.ToInt32(ddlGroup.SelectedValue);
                memberDetail.From = Convert.ToInt32(ddlFrom.SelectedValue);
                // An empty code falls back to "admin".
                memberDetail.Code = ((txtCmd.Text.Trim() == "") ? "admin" : txtCmd.Text.Trim());
                memberDetail.Phone = txtPhone.Text.Trim();
                memberDetail.Mobile = txtMobile.Text.Trim();
                memberDetail.QQ = txtQQ.Text.Trim();
                memberDetail.MSN = txtMSN.Text.Trim();
                memberDetail.Realname = txtRealName.Text.Trim();
                memberDetail.Sex = (rblSex.SelectedValue == "1" ? 1 : 0) != 0;
                memberDetail.Birthday = Birthday;
                memberDetail.Address = txtAddress.Text.Trim();
                memberDetail.PostCode = txtPostCode.Text.Trim();
                memberDetail.Status = Convert.ToInt32(rblStatus.SelectedValue);
                memberDetail.RegIP = Request.ServerVariables["REMOTE_ADDR"];


				// Activation is on only when the NewMemberNeedActive app setting is exactly "1".
				bool newMemberNeedActive = (System.Configuration.ConfigurationSettings.AppSettings["NewMemberNeedActive"]=="1");
				// AddMember reports through the ref arguments; retType 0 is handled as success.
				MemberDB.AddMember(CurrentAdmin.AdminID, CurrentAdmin.AdminName, memberDetail, null, null, config.RegScore, ref retCode, ref retType, ref retMessage);
				if (retType == 0)
				{
					//发送邮件
					try
					{
						string activeLink = "";
						if (newMemberNeedActive)
						{
                            string checkStr = txtName.Text.Trim() + "0";
							checkStr = MeltaRoEncrypt.MD5Encrypt(checkStr, 16);
							activeLink = "http://" + Request.Url.ToString().Replace("http://","").Split('/')[0].ToString() + "/" + ShopFolder + "MemberActive.aspx?user=" + HttpUtility.UrlEncode(txtName.Text.Trim()) + "&info=" + checkStr ;
							activeLink = "<a href='" + activeLink + "&pwd=" + txtPassword.Text.Trim() + "' target='_blank'>" + activeLink + "</a>";
						}

						EmailDB emailDB = new EmailDB();
						EmailDetails emailConfig = emailDB.GetEmailDetails(1);
						// Uses email template 1 and replaces the [Name], [Password], [AddTime] and
						// [ActiveLink] placeholders; any failure in building or sending is
						// swallowed, so the save still reports success.
						SendEMail(txtEmail.Text.Trim(), GetResourceString("RegisterInfo"), emailConfig.Centent.Replace("[Name]", txtName.Text.Trim()).Replace("[Password]", txtPassword.Text.Trim()).Replace("[AddTime]", System.DateTime.Now.ToString()).Replace("[ActiveLink]", activeLink));
					}
					catch
					{
					}
					// The success message depends on whether activation is required; both paths
					// return to Member.aspx.
					if (newMemberNeedActive)
					{
						Response.Write(Utils.ShowMsg(GetResourceString("RegisterSuccess2")));
						Response.Write(Utils.Redirect("Member.aspx"));
					}
					else
					{
						Response.Write(Utils.ShowMsg(GetResourceString("RegisterSuccess")));
						Response.Write(Utils.Redirect("Member.aspx"));
					}
				}
				else
				{
					Utils.ShowMsg2(this, retMessage);
				}
			}
			// 会员修改
			else
			{
				// Edit mode; int.Parse throws if MemberID is not numeric.
				int memberID = int.Parse(Request.QueryString["MemberID"]);

				// The record is reloaded so fields not on this form keep their stored values.
				MemberDetail detail = MemberDB.GetMemberDetail(memberID);

				//判断密码是否修改
                string oldpwd = txtPassword.Text.Trim().ToLower();
				// The comparison ignores case; a match keeps the password, in lowercase, and any
				// other text is hashed as a new password.
				if(txtPassword.Text.Trim().ToLower() != detail.Password.Trim().ToLower())
				{
                    detail.Password = MeltaRoEncrypt.MD5Encrypt(txtPassword.Text.Trim(), 16);
				}
				else
				{
					detail.Password = oldpwd;
				}

				detail.Name = txtName.Text.Trim();
				detail.Email = txtEmail.Text.Trim();
				detail.HideEmail = cbxHideEmail.Checked;
				detail.GroupId = int.Parse(ddlGroup.SelectedItem.Value);
				detail.QQ = txtQQ.Text.Trim();
				detail.Phone = txtPhone.Text.Trim();
				detail.MSN = txtMSN.Text.Trim();
				detail.Question = txtQuestion.Text.Trim();
				detail.Answer = txtAnswer.Text.Trim();
				detail.Sex = (rblSex.SelectedValue == "1" ? 1 : 0) != 0;
                detail.Birthday = Birthday;
				detail.Realname = txtRealName.Text;
                // The score is set to the form's absolute value, while changeVal and a direction
                // of 1 or -1 are passed separately to UpdateMember.
                detail.Score = Score;
                detail.Status = int.Parse(rblStatus.SelectedValue);
				detail.From = int.Parse(ddlFrom.SelectedValue);
				detail.Mobile = txtMobile.Text;
				detail.AddressIDs=AreaID;
				detail.Address=txtAddress.Text.Trim();
				detail.PostCode=txtPostCode.Text.Trim();
				detail.Spending=Spending;
				// An empty code box keeps the existing code.
				detail.Code = ((txtCmd.Text.Trim() == "") ? detail.Code : txtCmd.Text.Trim());
				string ip = Request.ServerVariables["Remote_Addr"]; 
				MemberDB.UpdateMember(detail,CurrentAdmin.AdminID, CurrentAdmin.RealName, changeVal, (isAdd ? 1 : -1),ip,ref retType,ref retMessage);
				// Both outcomes only show retMessage.
				if (retType == 0)
				{
					Response.Write(Utils.ShowMsg(retMessage));
				}
                else
                {
					Response.Write(Utils.ShowMsg(retMessage));
				}
                // Written for a page shown in the parent's frmModify frame. The script shows the
                // frame's siblings except loadingContainer, calls the parent's BindList, collapses
                // and hides the frame, and hides the date picker; Response.End then stops the rest
                // of the page from rendering.
                Response.Write("<script type=\"text/javascript\" src=\"inc/jquery.js\"></script><script type=\"text/javascript\">$(document).ready(function(){$('#frmModify',window.parent.document).siblings(':not(\"#loadingContainer\")').show();	window.parent.BindList();$('#frmModify',window.parent.document).css(\"height\",\"0px\");$('#frmModify',window.parent.document).hide();$('#ui-datepicker-div',window.parent.document).css('display','none');})</script>");
                Response.End();
			}
		}

		/// <summary>
		/// In add mode, cancel reloads an empty add form; in edit mode it returns to the member
		/// list.
		/// </summary>
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MemberID"] == null)
			{
				Response.Redirect("MemberAdd.aspx?nocopyright=1");
			}
			else
			{
				Response.Redirect("Member.aspx?nocopyright=1");
			}
		}
	}
}
