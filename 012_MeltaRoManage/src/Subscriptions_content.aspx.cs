/*
 * Edits and lists subscription emails, gated by the Subscription power. The action query value
 * picks the mode: Add fills the subscription and option lists, Modify also loads an existing item
 * into the form, and Manage binds the list grid. Saving updates when ContentID is present and adds
 * otherwise. When the send box is ticked, it then emails every address returned for the chosen
 * option.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Content 的摘要说明。
	/// </summary>
	public class Content : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlSubscriptions;
		protected System.Web.UI.WebControls.DropDownList ddlOptions;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbDetails;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.CheckBox chkSend;
		protected System.Web.UI.WebControls.DataGrid dgList;
		private SubscriptionsContentDetails SubscriptionsContentDs = new SubscriptionsContentDetails();
		private SubscriptionsContentDB subscriptionsContentDB = new SubscriptionsContentDB();
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			base.CheckPower(base.CurrentAdmin.Powers.Subscription);
			// The editor's image gallery points to upload/Subscriptions under the VirtualDir
			// setting plus config.Path.
			ftbDetails.ImageGalleryPath =System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/Subscriptions";
			ftbDetails.RemoveServerNameFromUrls = false;
			if (!IsPostBack)
			{
				switch(Request.QueryString["action"])
				{
					case "Add":
						lbTitle.Text="添加订阅邮件";
						BindSubscriptions();
						// Must follow BindSubscriptions, because it reads
						// ddlSubscriptions.SelectedValue. If no item was marked, that is the first
						// item, and an empty list makes int.Parse throw.
						SubscriptionsOptions();
						break;
					case "Modify":
						lbTitle.Text="修改订阅邮件";
						// Loaded before the lists are bound, because both list binders preselect
						// items from these details.
						SubscriptionsContentDs=subscriptionsContentDB.GetSubscriptionsContentDetails(int.Parse(Request.QueryString["ContentID"]));
						BindSubscriptions();
						SubscriptionsOptions();
						BindInfo();
						break;
					case "Manage":
						lbTitle.Text="管理订阅邮件";
						BindContent();
						break;
				}
			}
		}


		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

		}
		#endregion

		//绑定订阅
		private void BindSubscriptions()
		{
			SubscriptionsDB sub=new SubscriptionsDB();
			SqlDataReader tmpdr=sub.GetSubscriptionss();
			while (tmpdr.Read())
			{
				ListItem myListItem=new ListItem(tmpdr["SubscriptionsName"].ToString(), tmpdr["SubscriptionsID"].ToString());
				ddlSubscriptions.Items.Add(myListItem);

				if (Request.QueryString["action"]=="Add") 
				{ 
					if(Utils.request(Request.QueryString["SubscriptionsID"]) && tmpdr["SubscriptionsID"].ToString()==Request.QueryString["SubscriptionsID"])
					{
						myListItem.Selected=true;
					}
				}
				if (Request.QueryString["action"]=="Modify") 
				{ 
					if(tmpdr["SubscriptionsID"].ToString()==SubscriptionsContentDs.SubscriptionsID.ToString())
					{
						myListItem.Selected=true;
					}
				}
			}
			// The reader is closed only after all rows are read. An exception inside the loop
			// would leave it open.
			tmpdr.Close();
		}

		private void SubscriptionsOptions()
		{
			SubscriptionsOptionsDB sub=new SubscriptionsOptionsDB();
			SqlDataReader tmpdr=sub.GetSubscriptionsOptionss(int.Parse(ddlSubscriptions.SelectedValue));
			while (tmpdr.Read())
			{
				ListItem myListItem=new ListItem(tmpdr["SubscriptionsOptionsName"].ToString(), tmpdr["SubscriptionsOptionsID"].ToString());
				ddlOptions.Items.Add(myListItem);

				if (Request.QueryString["action"]=="Add") 
				{ 
					if(Utils.request(Request.QueryString["OptionsID"]) && tmpdr["SubscriptionsOptionsID"].ToString()==Request.QueryString["OptionsID"])
					{
						myListItem.Selected=true;
					}
				}
				if (Request.QueryString["action"]=="Modify") 
				{ 
					if(tmpdr["SubscriptionsOptionsID"].ToString()==SubscriptionsContentDs.SubscriptionsOptionsID.ToString())
					{
						myListItem.Selected=true;
					}
				}
			}
			tmpdr.Close();
		}

		private void BindContent()
		{
			System.Data.DataTable dt=subscriptionsContentDB.GetSubscriptionsContent();
			dgList.DataSource=dt;
			dgList.DataBind();
		}

		private void BindInfo()
		{
			txtName.Text=SubscriptionsContentDs.SubscriptionsContentName;
			ftbDetails.Text=SubscriptionsContentDs.Details;
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			int SubscriptionsID=int.Parse(ddlSubscriptions.SelectedValue);
			// The option list value is saved as IsCheck and is also the OptionID used for sending.
			int IsCheck=int.Parse(ddlOptions.SelectedValue);

			int result;
			// The presence of ContentID, not the action value, decides between update and add.
			if(Utils.request(Request.QueryString["ContentID"]))
			{
				result=subscriptionsContentDB.UpdateSubscriptionsContent(int.Parse(Request.QueryString["ContentID"]),SubscriptionsID,IsCheck,txtName.Text.Trim(),ftbDetails.Text.Trim(),base.CurrentAdmin.AdminID,DateTime.Now);
				if(result>0)
				{
					Response.Write(Utils.ShowMsg("操作成功！"));
				}
			}
			else
			{
				result=subscriptionsContentDB.AddSubscriptionsContent(SubscriptionsID,IsCheck,txtName.Text.Trim(),ftbDetails.Text.Trim(),base.CurrentAdmin.AdminID,DateTime.Now);
				if(result>0)
				{
					Response.Write(Utils.ShowMsg("操作成功！"));
				}
			}

			if(chkSend.Checked)
			{
				int OptionID=int.Parse(ddlOptions.SelectedValue);
				MemberDB member=new MemberDB();
				SqlDataReader tmpdr=member.GetMemberEmail(OptionID);
				while (tmpdr.Read())
				{ 
					// Each send is separate, so a failure for one address is ignored and the loop
					// goes on.
					try 
					{
						SendEMail(tmpdr["Email"].ToString(),"邮件订阅-"+txtName.Text.Trim(),ftbDetails.Text.Trim());
					}
					catch
					{
					}
				}
				tmpdr.Close();
			}
			Response.Write(Utils.Redirect("Subscriptions.aspx?Action=Manage"));	
		}

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());		
			subscriptionsContentDB.DeleteSubscriptionsContent(id);	
			BindContent();
			// The grid is rebound, but the written redirect script then loads Content.aspx in
			// manage mode.
			Response.Write(Utils.Redirect("Content.aspx?Action=Manage"));	
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Write(Utils.Redirect("Subscriptions.aspx?Action=Manage"));
		}

	}
}
