/*
 * Sends a message from the current admin to everyone, to the members of chosen groups, or to one
 * named member, as picked by ddlSendType. The same page also answers a lightweight request. When
 * both "type" and "Action" query values are present, it writes "1" or "0" for whether "membername"
 * exists and ends the response before the form is built.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	///		MsgSend 的摘要说明。
	/// </summary>
	public class MsgSend : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected DropDownList ddlSendType;
		protected CheckBoxList cblMemberGroup;
		protected TextBox txtMemberName;
		protected TextBox txtTitle;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected Button btnSubmit;
		protected CheckBox cbToSendBox;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(CurrentAdmin.Powers.Message);
			//在此处放置用户代码以初始化页面
			if (!IsPostBack)
			{
				if(Request.QueryString["type"] != null && Request.QueryString["Action"] != null)//如果type参数不为空，则认为是AJAX调用
				{
					switch(Request.QueryString["Action"])
					{
						case "MemberNameExist":
							Response.Write(new MemberDB().MemberNameExist(Request.QueryString["membername"]) ? "1" : "0");
							break;
					}

					// Response.End runs for any Action value, so an unrecognised action returns an
					// empty response.
					Response.End();
				}
				
				ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/Message";
				BindMemberGroup();
			}
		}

		#region Web 窗体设计器生成的代码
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

		private void BindMemberGroup()
		{
			MemberGroupDB memberGroup = new MemberGroupDB();
			System.Data.SqlClient.SqlDataReader dr = memberGroup.GetMemberGroups();
			while(dr.Read())
			{
				ListItem newItem = new ListItem(dr["GroupName"].ToString(), dr["MemberGroupID"].ToString());
				cblMemberGroup.Items.Add(newItem);
			}

			dr.Close();

		}

		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			MemberDB memberDB = new MemberDB();
			
			string recievers = "";
			
			switch(ddlSendType.SelectedValue)
			{
				case "0":	
					// Send type "0" uses "0" as the receiver list.
					recievers = "0";
					break;
				case "1":
					// Send type "1" collects the MemberID of every member in each selected group
					// into a comma list, then removes the trailing comma. A member in two selected
					// groups appears twice.
					for(int i = 0; i < cblMemberGroup.Items.Count; i++)
					{
						if(cblMemberGroup.Items[i].Selected)
						{
							string memberGroupID = cblMemberGroup.Items[i].Value;
							DataTable dtMember = memberDB.GetMembersByGroupID(memberGroupID).Tables[0];
							for(int j = 0; j < dtMember.Rows.Count; j++)
							{
								recievers += dtMember.Rows[j]["MemberID"].ToString() + ",";
							}
						}
					}
					//去掉,
					if(recievers != "")
					{
						recievers = recievers.Remove(recievers.Length - 1, 1);
					}
					break;
				case "2":	
					// Send type "2" stops with a message when the name is unknown; otherwise it
					// uses that member's ID.
					if(!memberDB.MemberNameExist(txtMemberName.Text.Trim()))
					{
						Utils.ShowMsg2(this, "用户名不存在");
						return;
					}
					else
					{
						recievers = memberDB.GetMemberIDByName(txtMemberName.Text.Trim()).ToString();
					}

					break;
			}

			MessageDB messageDB = new MessageDB(); 

			// The fifth argument is 1 only for send type "0", and the last argument is the send
			// type as a number.
			int result = messageDB.AddMessage(txtTitle.Text.Trim(), ftbContent.Text, DateTime.Now, cbToSendBox.Checked ? 1 : 0, ddlSendType.SelectedValue == "0" ? 1 : 0, 
				CurrentAdmin.AdminID, recievers, int.Parse(ddlSendType.SelectedValue));

			// Only a positive result shows a message.
			if(result > 0)
			{
				Utils.ShowMsg2(this, "操作成功");
			}
		}
	}
}
