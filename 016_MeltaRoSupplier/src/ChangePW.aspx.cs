/*
 * Lets a signed-in supplier change their password. The submit handler checks for a session
 * supplier, then compares the 16-length MD5 of the trimmed old password with the stored value, and
 * requires the new and confirmation fields to match before saving the hashed new password. Each
 * failed check writes a message and a redirect back to this page, then stops.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;

namespace MeltaRo.Supplier
{
	public class ChangePW : SupplierBase
	{

		protected System.Web.UI.UserControl Header1;
		protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtOldPW;
		protected System.Web.UI.WebControls.TextBox txtNewPW;
		protected System.Web.UI.WebControls.TextBox txtCPW;
		protected System.Web.UI.WebControls.Button btnSubmit;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Handlers are wired before the base init, so the Load and Click subscriptions exist
			// when the page raises those events.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			if (this.CurrentSupplier == null)
			{
                Response.Write(Utils.ShowMsg("请先登录系统！"));
				Response.Write(Utils.Redirect("ChangePW.aspx"));
				return;
			}

			string OldPW=txtOldPW.Text.Trim();
			string NewPW=txtNewPW.Text.Trim();
			string DBPW=MeltaRo.Utility.ShopAdminDB.GetShopAdminPassword(this.CurrentSupplier.ID);
			// An empty stored password is rejected here too, before any hashing.
			if(OldPW.Equals("")||DBPW.Equals(""))
			{
				Response.Write(Utils.ShowMsg(GetResourceString("请输入密码！")));
				Response.Write(Utils.Redirect("ChangePW.aspx"));
				return;
			}

			//检验原密码输入是否正确;
			string CurrentMD5Password=MeltaRoEncrypt.MD5Encrypt(OldPW,16);
			if(CurrentMD5Password!=DBPW)
			{
				Response.Write(Utils.ShowMsg(GetResourceString("MsgPasswordIncorrect")));
				Response.Write(Utils.Redirect("ChangePW.aspx"));
				return;
			}

			//检验两次输入密码是否一致
			if(txtNewPW.Text!=txtCPW.Text)
			{
				Response.Write(Utils.ShowMsg(GetResourceString("MsgPasswordIncorrect")));
				Response.Write(Utils.Redirect("ChangePW.aspx"));
				return;
			}

			//生成新密码
			this.CurrentSupplier.Password=MeltaRoEncrypt.MD5Encrypt(txtNewPW.Text.Trim(),16);

			//保存新密码
			int ret=MeltaRo.Utility.ShopAdminDB.UpdateShopAdmin(this.CurrentSupplier.ID,this.CurrentSupplier);
			// Only a positive row count shows the completion message, but default.aspx is reached
			// either way.
			if(ret>0)
			{
				Response.Write(Utils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
			}

			Response.Write(Utils.Redirect("default.aspx"));
			return;
		}
	}
}
