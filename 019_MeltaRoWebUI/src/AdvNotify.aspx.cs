/*
 * Lets a signed-in member report an advance payment. The amount and time typed into the form are
 * parsed, and an optional image is checked. A record is then written through AdvNotifyDB, and the
 * image is saved under upload/PayNotify only after a positive insert count. Guests and the
 * anonymous account are sent to the login page with a return address back here.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.IO;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Encrypt;
	using MeltaRo.Common;
	using MeltaRo.Utility;

	public class AdvNotify : MeltaRo.WebUI.WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtAmount;
        protected System.Web.UI.WebControls.TextBox txtPayTime;
        protected System.Web.UI.WebControls.TextBox txtPayerBank;
        protected System.Web.UI.WebControls.TextBox txtPayerAccount;
        protected System.Web.UI.WebControls.TextBox txtPayerName;
        protected System.Web.UI.WebControls.TextBox txtRBank;
        protected System.Web.UI.WebControls.TextBox txtRAccount;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.FileUpload uploadAttach;
        protected System.Web.UI.WebControls.Button btnSubmit;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with one argument ends the request, so btnSubmit_Click never runs
			// for these users.
			if(CurrentUser == null || CurrentUser.Name =="anonymous")
			{
				// The two strings join into
				// "/{ShopFolder}Login.aspx?ReturnUrl=/{ShopFolder}AdvNotify.aspx".
				string returnUrl = "Login.aspx?ReturnUrl=/"+ShopFolder+"AdvNotify.aspx";
				Response.Redirect("/"+ShopFolder+returnUrl);
			}
		}

		protected void btnSubmit_Click(object sender, EventArgs e)
		{
			decimal Amount=0;
			DateTime PayTime = DateTime.Now;
			// If either parse fails, the method writes the Utils.ShowMsg and Utils.Redirect output
			// and returns before anything is stored.
			try
			{
				Amount = decimal.Parse(txtAmount.Text);
			}
			catch
			{
				Response.Write(Utils.ShowMsg("输入的金额错误"));
				Response.Write(Utils.Redirect("/"+ShopFolder+"AdvNotify.aspx"));
				return;
			}
			try
			{
				PayTime = DateTime.Parse(txtPayTime.Text);
			}
			catch
			{
				Response.Write(Utils.ShowMsg("输入的时间错误"));
				Response.Write(Utils.Redirect("/"+ShopFolder+"AdvNotify.aspx"));
				return;
			}
			string FileName = "";
			// A ContentLength of 0 means no file was sent; FileName then stays empty and is stored
			// that way.
			HttpPostedFile file = uploadAttach.PostedFile;
            if (file.ContentLength > 0)
            {
                if (!Utils.IsImage(file))
                {
                    Response.Write(Utils.ShowMsg("上传的附件格式错误!"));
                    Response.Write(Utils.Redirect("/" + ShopFolder + "AdvNotify.aspx"));
                    return;
                }
                // The name is the current time in the "yy-MM-dd-hh-mm-ss" pattern, where hh is the
                // 12-hour clock, followed by the file's extension in lower case.
                FileName = DateTime.Now.ToString("yy-MM-dd-hh-mm-ss") + Path.GetExtension(file.FileName).ToLower();


            }
			// The insert count returned here decides whether the uploaded file is written to disk
			// below.
			int count =  new AdvNotifyDB().AddAdvNotify(CurrentUser.MemberID,CurrentUser.Name,Amount,txtPayerBank.Text,txtPayerAccount.Text,txtPayerName.Text,txtRBank.Text,txtRAccount.Text,txtRName.Text,PayTime,DateTime.Now,FileName,txtRemark.Text,0,0);
            // Because the save comes after the insert, no file is written when the insert reports
            // zero rows.
            if (count > 0 && file.ContentLength > 0)
            {
                file.SaveAs(Server.MapPath("/" + ShopFolder + "upload/PayNotify/" + FileName));
            }
			Response.Write(Utils.ShowMsg("操作成功!"));
			Response.Write(Utils.Redirect("/"+ShopFolder+"MyAdvancePayment.aspx"));
			
		}
	}
}
