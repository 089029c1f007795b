/*
 * Admin page that manages subscription types and answers script requests about their options and
 * content, including mailing a content item to members. When the query string carries both "type"
 * and "Action", Page_Load runs one data handler and ends the response before any form setup, so
 * those requests return only JSON or nothing. Otherwise it points the rich-text editor's image
 * gallery at the upload folder and, on first load, sets the title from "action", prefilling the
 * fields when modifying. Save, grid delete and cancel post back and send the browser to the manage
 * view.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Common;

	public class Subscriptions : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbDescription;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.DataGrid dgList;

		/// <summary>
		/// Starts empty and is replaced by BindInfo when a record is edited.
		/// </summary>
		MeltaRo.Utility.SubscriptionsDetails subscriptionsDs = new MeltaRo.Utility.SubscriptionsDetails();
		MeltaRo.Utility.SubscriptionsDB subscriptionsDB = new MeltaRo.Utility.SubscriptionsDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The permission check runs before the branch, so the data actions pass through it as
			// well as the form.
			CheckPower(CurrentAdmin.Powers.Subscription);
			// Both keys must be present; an Action without "type" falls through to the form path.
			if (Request.QueryString["type"]!=null &&Request.QueryString["Action"]!=null)
			{
				switch(Request.QueryString["Action"])
				{
					case "BindSubscriptions":
						BindSubscriptions();
						break;
					case "DeleteSubscriptions":
						DeleteSubscriptions();
						break;	
					case "BindSubscriptionsOptions":
						BindSubscriptionsOptions();
						break;
					case "DeleteSubscriptionsOptions":
						DeleteSubscriptionsOptions();
						break;
					case "BindSubscriptionsContent":
						BindSubscriptionsContent();
						break;
					case "DeleteSubscriptionsContent":
						DeleteSubscriptionsContent();
						break;	
					case "SendEmail":
						SendEmail();
						break;
				}
				// Ends the page for every Action value, including unknown ones, which therefore
				// get an empty reply; the delete handlers and SendEmail rely on this to stop
				// rendering.
				Response.End();	
			}
			// The gallery path is the VirtualDir app setting, then config.Path, then the upload
			// subfolder.
			ftbDescription.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/Subscriptions";
			ftbDescription.RemoveServerNameFromUrls = false;
			
			if(!IsPostBack)
			{
				// Values other than the three cases leave the title and fields as designed;
				// "Manage" hides the editor.
				switch(Request.QueryString["action"])
				{
					case "Add":
						lbTitle.Text="添加订阅类型";
						break;
					case "Modify":
						lbTitle.Text="修改订阅类型";
						BindInfo();
						break;
					case "Manage":
						lbTitle.Text="管理订阅类型";
						ftbDescription.Visible = false;
						break;
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		///		Designer supportfunction - not to be modified by the Code Editor
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(dgList_DeleteCommand);
		}
		#endregion

		private void BindInfo()
		{
			// int.Parse throws if SubscriptionsID is missing or not numeric.
			subscriptionsDs=subscriptionsDB.GetSubscriptionsDetails(int.Parse(Request.QueryString["SubscriptionsID"]));
			txtName.Text=subscriptionsDs.SubscriptionsName;
			ftbDescription.Text=subscriptionsDs.Description;
		}

		
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Utils.request on the id picks between updating that record and inserting a new one.
			if (Utils.request(Request.QueryString["SubscriptionsID"]))
			{
				int id=int.Parse(Request.QueryString["SubscriptionsID"]);													
				int result=subscriptionsDB.UpdateSubscriptions(id,txtName.Text.Trim(),ftbDescription.Text.Trim());
				// The success message is written only for a positive result, but the redirect
				// below is written either way.
				if (result>0)
					Response.Write(Utils.ShowMsg("修改成功！"));
			}
			else
			{
				int result=subscriptionsDB.AddSubscriptions(txtName.Text.Trim(),ftbDescription.Text.Trim());
				if (result>0)
					Response.Write(Utils.ShowMsg("添加成功！"));
			}
			Response.Write(Utils.Redirect("Subscriptions.aspx?Action=Manage"));
		}

		protected void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's ItemIndex, giving that row's key.
			int id=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());		
			subscriptionsDB.DeleteSubscriptions(id);
			Response.Write(Utils.Redirect("Subscriptions.aspx?Action=Manage"));
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Subscriptions.aspx?action=Manage");
		}

		private void BindSubscriptions()
		{
			DataTable subscription = subscriptionsDB.GetSubscriptions();			
			System.Text.StringBuilder temp=new System.Text.StringBuilder();
			temp.Append("{");
			subscription.TableName = "Subscriptions";
			string json = DBUtility.MeltaRoJson.DtToJSON(subscription);
			// Drops the serializer's first and last characters and wraps what remains in the
			// braces above, so a 12-character result contributes its 10 inner characters; blank
			// output is left as is and sits between the braces.
			if(json.Trim()!="")
			{
				json = json.Remove(0, 1);
				json = json.Remove(json.Length - 1, 1);
			}
			temp.Append(json);
			temp.Append("}");	
			Response.Write(temp.ToString());
			Response.End();
		}

		private void DeleteSubscriptions()
		{	
			int SubscriptionsID=int.Parse(Request.QueryString["SubscriptionsID"]);			
				subscriptionsDB.DeleteSubscriptions(SubscriptionsID);					
		}

		/// <summary>
		/// Same shape as BindSubscriptions, limited to the options of the SubscriptionsID in the
		/// query string.
		/// </summary>
		private void BindSubscriptionsOptions()
		{
			MeltaRo.Utility.SubscriptionsOptionsDB SubscriptionsOptionsDB= new MeltaRo.Utility.SubscriptionsOptionsDB();
			DataTable subscriptionsOptions = SubscriptionsOptionsDB.GetSubscriptionsOptions(int.Parse(Request.QueryString["SubscriptionsID"]));			
			System.Text.StringBuilder temp=new System.Text.StringBuilder();
			temp.Append("{");
			subscriptionsOptions.TableName = "SubscriptionsOptions";
			string json = DBUtility.MeltaRoJson.DtToJSON(subscriptionsOptions);
			if(json.Trim()!="")
			{
				json = json.Remove(0, 1);
				json = json.Remove(json.Length - 1, 1);
			}
			temp.Append(json);
			temp.Append("}");	
			Response.Write(temp.ToString());
			Response.End();
		}

		private void DeleteSubscriptionsOptions()
		{	
			int OptionID=int.Parse(Request.QueryString["OptionID"]);			
			MeltaRo.Utility.SubscriptionsOptionsDB SubscriptionsOptionsDB= new MeltaRo.Utility.SubscriptionsOptionsDB();
			SubscriptionsOptionsDB.DeleteSubscriptionsOptions(OptionID);					
		}


		/// <summary>
		/// Same shape again, limited to the content of the OptionID in the query string.
		/// </summary>
		private void BindSubscriptionsContent()
		{
			MeltaRo.Utility.SubscriptionsContentDB SubscriptionsContentDB= new MeltaRo.Utility.SubscriptionsContentDB();
			DataTable subscriptionsContent = SubscriptionsContentDB.GetSubscriptionsContent(int.Parse(Request.QueryString["OptionID"]));			
			System.Text.StringBuilder temp=new System.Text.StringBuilder();
			temp.Append("{");
			subscriptionsContent.TableName = "SubscriptionsContent";
			string json = DBUtility.MeltaRoJson.DtToJSON(subscriptionsContent);
			if(json.Trim()!="")
			{
				json = json.Remove(0, 1);
				json = json.Remove(json.Length - 1, 1);
			}
			temp.Append(json);
			temp.Append("}");	
			Response.Write(temp.ToString());
			Response.End();
		}

		private void DeleteSubscriptionsContent()
		{	
			int ContentID=int.Parse(Request.QueryString["ContentID"]);			
			MeltaRo.Utility.SubscriptionsContentDB SubscriptionsContentDB= new MeltaRo.Utility.SubscriptionsContentDB();
			SubscriptionsContentDB.DeleteSubscriptionsContent(ContentID);					
		}

		/// <summary>
		/// Loads one content item, then reads the email addresses returned for that item's
		/// SubscriptionsOptionsID and sends the item's name and details to each one.
		/// </summary>
		private void SendEmail()
		{
			int ContentID=int.Parse(Request.QueryString["ContentID"]);
			MeltaRo.Utility.SubscriptionsContentDB SubscriptionsContentDB = new MeltaRo.Utility.SubscriptionsContentDB();
			MeltaRo.Utility.SubscriptionsContentDetails subscriptionsContentDs = SubscriptionsContentDB.GetSubscriptionsContentDetails(ContentID);

			MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
			System.Data.SqlClient.SqlDataReader dr = memberDB.GetMemberEmail(subscriptionsContentDs.SubscriptionsOptionsID);
			while(dr.Read())
			{
				try
				{
					// Failures for one address are swallowed so the remaining rows are still
					// mailed.
					SendEMail(dr["Email"].ToString(), "邮件订阅-"+subscriptionsContentDs.SubscriptionsContentName, subscriptionsContentDs.Details);			
				}
				catch{}			
			}
			// The reader is closed only after every row has been read.
			dr.Close();
		}
	}
}
