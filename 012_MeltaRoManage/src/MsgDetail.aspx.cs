/*
 * Shows one message, chosen by the MID query parameter, to an admin with the Message power. On
 * first load it loads the message into the public detail field for the markup, and it marks the
 * message read (ReceiverStatus 1) when it is unread and addressed to the current admin's ID.
 * GetMemberName lets the markup turn member IDs into names.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// MsgDetail 的摘要说明。
	/// </summary>
	public class MsgDetail : AdminBase
	{
		/// <summary>
		/// Set only on the first load, so it stays null on a postback.
		/// </summary>
		public MessageDetails detail;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(base.CurrentAdmin.Powers.Message);
			if(!IsPostBack)
			{
				MessageDB dbMessage = new MessageDB();
				// int.Parse throws if MID is missing or not numeric.
				detail = dbMessage.GetMessageDetails(int.Parse(Request.QueryString["MID"]));
				if(detail.ReceiverStatus==0 && detail.ToMemberID==base.CurrentAdmin.AdminID)
				{
					dbMessage.UpdateMessage(detail.MessageID, "ReceiverStatus", 1);
				}
			}
		}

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
		
		public string GetMemberName(int memberID)
		{
			return MemberDB.GetMemberNameByMemberID(memberID);
		}
	}
}
