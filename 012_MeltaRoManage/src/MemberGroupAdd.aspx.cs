/*
 * Add and edit form for member groups; a GroupID in the query switches it to edit mode, where the
 * first load fills the fields from the stored group. Saving checks that the name is filled and
 * that the discount and minimum upgrade amount parse. It stores an optional logo file under
 * upload/MemberGroupLogo, then inserts or updates the group and returns to MemberGroup.aspx.
 * Adding a group also writes an event log entry.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	public class MemberGroupAdd : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		MemberGroupDB groupDB= new MemberGroupDB();
		protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.HtmlControls.HtmlInputFile fileLogo;
		protected System.Web.UI.WebControls.Image ImgLogo;
		protected System.Web.UI.WebControls.TextBox txtDiscount;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtAmount;
		protected System.Web.UI.WebControls.RadioButtonList rblDefault;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.MemberGroup);
			if (!IsPostBack)
			{
				if(Request.QueryString["GroupID"]!=null)
				{
					BindDetail();
				}
			}
			// Runs on every request; a logo URL of "#" hides the image.
			if(ImgLogo.ImageUrl=="#")
			{
				ImgLogo.Visible=false;
			}
		}
		private void BindDetail()
		{
			MemberGroupDetails gDetail=groupDB.GetMemberGroupDetails(int.Parse(Request.QueryString["GroupID"]));
            txtName.Text = gDetail.GroupName;
			lbTitle.Text="会员组编辑";
			txtDiscount.Text=gDetail.Discount;
			txtAmount.Text=gDetail.LeastAmount.ToString();
			ImgLogo.ImageUrl="../upload/MemberGroupLogo/"+gDetail.Logo;
			// The radio list uses "1" for the default group and "0" otherwise; saving converts
			// back by comparing with "1".
			if(gDetail.IsDefault)
				rblDefault.SelectedValue="1";
			else
				rblDefault.SelectedValue="0";
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 Web 窗体设计器所必需的。
			base.OnInit(e);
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

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
            if (txtName.Text == "")
			{
                Utils.ShowMsg2(this, "会员组名称必须填写");
				return;
			}
			try
			{
				// Parsed only to validate the input; the value stored is the trimmed text.
				float.Parse(txtDiscount.Text.Trim());
			}
			catch
			{
				Utils.ShowMsg2(this, "折扣输入有误");
				return;
			}
			try
			{
				decimal.Parse(txtAmount.Text.Trim());
			}
			catch
			{
				Utils.ShowMsg2(this, "升级最少金额填写有误");
				return;
			}
			// nopic.gif is the placeholder logo used when nothing is uploaded.
			string logo="nopic.gif";
			HttpPostedFile upFile=fileLogo.PostedFile;
			if (upFile.ContentLength >0)
			{
				string ext=System.IO.Path.GetExtension(upFile.FileName);
				// The extension must match a file pattern of one of the installed image decoders.
				if(!IsImageExtension(ext))
				{
					Utils.ShowMsg2(this, "Logo图片格式有误");
					return;
				}
				// The file name is logo_ plus the current time formatted as yyMMddHHmmss plus the
				// original extension.
				logo="logo_"+DateTime.Now.ToString("yyMMddHHmmss")+ext;
				upFile.SaveAs(Server.MapPath("../upload/MemberGroupLogo/"+logo));
			}
			if(Request.QueryString["GroupID"]==null)
			{
                groupDB.AddMemberGroup(txtName.Text.Trim(), txtDiscount.Text.Trim(), logo, decimal.Parse(txtAmount.Text.Trim()), rblDefault.SelectedValue == "1");
                EventLogDB eventLogDB = new EventLogDB();
				eventLogDB.AddEventLog(CurrentAdmin.AdminID,CurrentAdmin.AdminName,2,22,"添加用户组:"+txtName.Text,Request.UserHostAddress,DateTime.Now);	
				Response.Redirect("MemberGroup.aspx");
			}
			else
			{
				int groupId=int.Parse(Request.QueryString["GroupID"]);
				MemberGroupDetails gDetail=groupDB.GetMemberGroupDetails(groupId);
				// On edit, a new upload deletes the old logo file unless the old logo was the
				// shared placeholder; with no upload, the old logo name is kept.
				if (upFile.ContentLength >0)
				{
					if(gDetail.Logo!="nopic.gif")
					{
						System.IO.File.Delete(Server.MapPath("../upload/MemberGroupLogo/"+gDetail.Logo));
					}
				}
				else
				{
					logo=gDetail.Logo;
				}
                groupDB.UpdateMemberGroup(groupId, txtName.Text.Trim(), txtDiscount.Text.Trim(), logo, decimal.Parse(txtAmount.Text.Trim()), rblDefault.SelectedValue == "1");
				Response.Redirect("MemberGroup.aspx");
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("MemberGroup.aspx");
		}

		/// <summary>
		/// Builds "*" plus the upper-cased extension and compares it with each entry in every
		/// decoder's semicolon-separated FilenameExtension list, so ".png" becomes "*.PNG". Null or
		/// empty extensions are rejected.
		/// </summary>
		private static bool IsImageExtension(string ext)
		{
			if(string.IsNullOrEmpty(ext))
				return false;
			string pattern="*"+ext.ToUpperInvariant();
			foreach(System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
			{
				foreach(string item in codec.FilenameExtension.Split(';'))
				{
					if(item.Trim().ToUpperInvariant()==pattern)
						return true;
				}
			}
			return false;
		}
	}
}
