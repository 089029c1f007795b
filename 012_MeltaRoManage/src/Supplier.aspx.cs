/*
 * Admin page for suppliers that works in three modes chosen by the query string: a SupplierID
 * opens the edit form filled from SupplierDB, Action=Manage shows the supplier list in dgList, and
 * anything else shows an empty add form. The supplierInfo field is shared state: Bind loads it in
 * edit mode, and InitddlCategoryNo then reads it to preselect the supplier's category.
 * btnSave_Click builds a fresh SupplierDetail from the form, hashes a non-blank password, and
 * checks any uploaded logo or banner with Utils.IsImage. Images are stored under a per-supplier
 * folder "../Upload/Supplier/{id}/", then the supplier is updated or added. Deleting removes the
 * image files first and then the record. Choosing a category fills the rate box from CategoryDB.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;
using System.IO;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using FreeTextBoxControls;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 供应商管理
	/// </summary>
	public class Supplier : AdminBase
	{

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.TextBox txtExpireTime;
		protected System.Web.UI.WebControls.DropDownList ddlCategoryNo;
		protected System.Web.UI.WebControls.TextBox txtRate;
		protected System.Web.UI.WebControls.TextBox txtBankName;
		protected System.Web.UI.WebControls.TextBox txtBankAccount;
		protected System.Web.UI.WebControls.TextBox txtBankNo;
		protected System.Web.UI.WebControls.TextBox txtBankAddress;
		
		protected System.Web.UI.HtmlControls.HtmlInputFile fileBanner;
        protected System.Web.UI.HtmlControls.HtmlInputFile fileLogo;
		protected FreeTextBoxControls.FreeTextBox ftbTopAD;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected FreeTextBoxControls.FreeTextBox ftbContact;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtContacter;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		/// <summary>
		/// Starts as an empty SupplierDetail rather than null, so the preselect step in
		/// InitddlCategoryNo also runs in add mode; in edit mode Bind replaces it with the stored
		/// record.
		/// </summary>
		protected SupplierDetail supplierInfo = new SupplierDetail();

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Every request, postbacks included, first passes the Supplier power check.
			base.CheckPower(CurrentAdmin.Powers.Supplier);

			// The editor's image gallery folder is built from the VirtualDir app setting, then
			// config.Path, then "upload/Supplier/description". It is set on every request, not
			// only the first.
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/Supplier/description";

			if(!IsPostBack)
			{
				Bind();
			}
		}
		#endregion

		//数据绑定
		private void Bind()
		{
			// Edit mode is tested first, so a SupplierID wins over Action=Manage when both are
			// present.
			if(Utils.request(Request.QueryString["SupplierID"]))
			{ 
				//编辑
				int SupplierID = int.Parse(Request.QueryString["SupplierID"]);
				supplierInfo = SupplierDB.GetSupplierDetail( SupplierID );

				lbTitle.Text = "商家编辑";
				txtName.Text = supplierInfo.SupplierName;
			
				ftbContent.Text = supplierInfo.Description;
				ftbContact.Text = supplierInfo.ContactInfo;
				// Shown as "yyyy-MM-dd"; btnSave_Click reads it back with DateTime.Parse.
				txtExpireTime.Text = supplierInfo.ExpireTime.ToString("yyyy-MM-dd");
				txtAddress.Text = supplierInfo.Address;
				txtPhone.Text = supplierInfo.Phone;
				txtContacter.Text = supplierInfo.Contacter;
				txtRemark.Text = supplierInfo.Remark;
				txtBankName.Text = supplierInfo.BankName;
				txtBankNo.Text = supplierInfo.BankNo;
				txtBankAccount.Text = supplierInfo.BankAccount;
				txtBankAddress.Text = supplierInfo.BankAddress;
				// btnSave_Click parses this back with double.Parse, which throws on text that is
				// not a number.
				txtRate.Text = supplierInfo.BPRate.ToString();
			
				ftbTopAD.Text = supplierInfo.TopAD ;
				InitddlCategoryNo();
			}
			else if(Request.QueryString["Action"] == "Manage")
			{
				//商家管理列表
				ftbContent.Visible = false;
				// List mode hides the rich-text editors and shows only the grid.
				ftbContact.Visible = false;
				lbTitle.Text = "商家列表";
              



                // DataBind reads the reader in one forward pass; it is closed right afterwards so
                // the connection is not held.
                SqlDataReader list = SupplierDB.GetSuppliers();
                dgList.DataSource = list;
				dgList.DataBind();
                list.Close();
			}
			else
			{
				//添加
				txtExpireTime.Text = System.DateTime.Now.AddYears(1).ToString("yyyy-MM-dd");
				// A new supplier gets an expiry one year from today by default.
				InitddlCategoryNo();
			}
		}


		#region 初始化类别数据
		//初始化类别数据
		private void InitddlCategoryNo()
		{
			DataTable ctable = new DataTable();
			CategoryDB categoryDB = new CategoryDB();
			ctable = categoryDB.GetSortCategories(0, false,false, true, true, true, false);

			DataTable ltable = new DataTable();
       
			ltable.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			ltable.Columns.Add(new DataColumn("Name", typeof(string)));
			ltable.Columns.Add(new DataColumn("Depth", typeof(int)));
			ltable.Columns.Add(new DataColumn("Child", typeof(int)));
			ltable.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
			ltable.Columns.Add(new DataColumn("ParentNo", typeof(string)));

			// Only rows with ParentNo 1 and InNav, IsActive and IsShow all set to 1 are copied
			// into ltable, which has the same six columns.
			DataRow[] rows = ctable.Select("ParentNo=1 And InNav=1 And IsActive = 1 And IsShow = 1");
			for (int i = 0; i < rows.Length; i++)
			{
				DataRow row = ltable.NewRow();
				row["CategoryID"] = rows[i]["CategoryID"];
				row["Name"] = rows[i]["Name"];
				row["Depth"] = rows[i]["Depth"];
				row["Child"] = rows[i]["Child"];
				row["CategoryNo"] = rows[i]["CategoryNo"];
				row["ParentNo"] = rows[i]["ParentNo"];
				ltable.Rows.Add(row);
			}

			// The "0" value marks no category; ddlCategoryNo_SelectedIndexChanged clears the rate
			// when it is picked.
			ListItem item0 = new ListItem("选择分类", "0");
			ddlCategoryNo.Items.Add(item0);

			int n = ltable.Rows.Count;
			for (int i = 0; i < n; i++)
			{
				// DataTable column lookup ignores case, so "name" reads the Name column; the value
				// is the decimal CategoryNo as text.
				ListItem item = new ListItem(ltable.Rows[i]["name"].ToString(), ltable.Rows[i]["CategoryNo"].ToString());
				ddlCategoryNo.Items.Add(item);
			}
			ddlCategoryNo.DataBind();

			if(supplierInfo != null)
			{
				//如果修改
				int i2 = ddlCategoryNo.Items.Count;
				// Starts at 1 to skip the placeholder. Matching is an exact string comparison
				// between each item's Value and supplierInfo.CategoryNo.
				for(int i = 1; i < i2; i++)
				{
                    if (ddlCategoryNo.Items[i].Value == supplierInfo.CategoryNo)
                    {
                        ddlCategoryNo.Items[i].Selected = true;
                    }
				}
			}
		}
		#endregion


		#region 自动生成的
		protected override void OnInit(EventArgs e)
		{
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

		#region btnSave_Click
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Stops if any validator on the page failed.
			if(!Page.IsValid) return;
            string logo = "";
            string banner = "";
         
			int Action;

            SupplierDetail supplierInfo = new SupplierDetail();
            supplierInfo.SupplierName = txtName.Text.Trim();
    
            if (this.txtPassword.Text.Trim() != "")
            {
                // The password is MD5-hashed with length 16; a blank field sets Password to an
                // empty string instead of hashing it.
                supplierInfo.Password = MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(this.txtPassword.Text.Trim(),16);
            }
            else
            {
                supplierInfo.Password = "";
            }

            supplierInfo.Description = ftbContent.Text.Trim();
            supplierInfo.ContactInfo = ftbContact.Text.Trim();
            supplierInfo.Address = txtAddress.Text.Trim();
            supplierInfo.Phone = txtPhone.Text.Trim();
            supplierInfo.Contacter = txtContacter.Text.Trim();
            supplierInfo.Remark = txtRemark.Text.Trim();
            // DateTime.Parse and double.Parse throw on malformed text, and nothing in this handler
            // catches it.
            supplierInfo.ExpireTime = DateTime.Parse(txtExpireTime.Text.Trim());
            supplierInfo.BankName = txtBankName.Text.Trim();
            supplierInfo.BankNo = txtBankNo.Text.Trim();
            supplierInfo.BankAccount = txtBankAccount.Text.Trim();
            supplierInfo.BankAddress = txtBankAddress.Text.Trim();
            supplierInfo.CategoryNo = ddlCategoryNo.SelectedValue;
            supplierInfo.BPRate = double.Parse(txtRate.Text.Trim());
            supplierInfo.TopAD = ftbTopAD.Text.Trim();

            HttpPostedFile postedLogoFile = fileLogo.PostedFile;
            HttpPostedFile postedBannerFile = fileBanner.PostedFile;

			if(Utils.request(Request.QueryString["SupplierID"]))
			{
				int SupplierID = int.Parse(Request.QueryString["SupplierID"]);
				//更新
                SupplierDetail oldSupplierInfo = SupplierDB.GetSupplierDetail(SupplierID);
                // The folder is keyed by supplier id and is created before any file is written
                // into it.
                string urlpath = "../Upload/Supplier/" + SupplierID.ToString() + "/";
                string path = Server.MapPath(urlpath);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // An edit keeps the stored auditor; only the add path records the current admin.
                supplierInfo.AuditorName = oldSupplierInfo.AuditorName;
                supplierInfo.Auditor = oldSupplierInfo.Auditor;

                // ContentLength above zero means a file was chosen. The image check runs before
                // the old file is deleted, so a rejected upload returns with the old logo still in
                // place.
                if (this.fileLogo.PostedFile.ContentLength > 0)
                {
                    if (!Utils.IsImage(postedLogoFile))
                    {
                        Utils.ShowMsg2(this,"图片格式错误");
                        return;
                    }
                    //删除旧图片
                    if (File.Exists(Server.MapPath(urlpath + "/") + oldSupplierInfo.Logo) && oldSupplierInfo.Logo.ToLower() != "nopic.gif")
                    {
                        // The shared nopic.gif placeholder is never deleted, since other
                        // suppliers' records can also name it.
                        File.Delete(Server.MapPath(urlpath + "/") + oldSupplierInfo.Logo);
                    }

                    // The name is "supplier_" plus a timestamp in 12-hour "hh" form plus the
                    // uploaded extension. The logo is stamped one second earlier than the banner,
                    // so both files in one request get different names; at 10:20:31 the logo gets
                    // 10-20-30 and the banner 10-20-31.
                    logo = "supplier_" + DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd-hh-mm-ss") + Path.GetExtension(postedLogoFile.FileName);
             
                        fileLogo.PostedFile.SaveAs(Server.MapPath(urlpath + "/") + logo);

                }
                else
                {
                    // With no new file, the stored logo name is kept.
                    logo = oldSupplierInfo.Logo;
                }
                supplierInfo.Logo = logo;

                if (this.fileBanner.PostedFile.ContentLength > 0)
                {
                    if (!Utils.IsImage(postedBannerFile))
                    {
                        Utils.ShowMsg2(this, "图片格式错误");
                        return;
                    }
                    //删除旧图片
                    if (File.Exists(Server.MapPath(urlpath + "/") + oldSupplierInfo.Banner) && oldSupplierInfo.Banner.ToLower() != "nopic.gif")
                    {
                        File.Delete(Server.MapPath(urlpath + "/") + oldSupplierInfo.Banner);
                    }

                    banner = "supplier_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + Path.GetExtension(postedBannerFile.FileName);

                    fileBanner.PostedFile.SaveAs(Server.MapPath(urlpath + "/") + banner);
                }
                else
                {
                    banner = oldSupplierInfo.Banner;
                }
                supplierInfo.Banner =banner;
				// A return of 0 is treated as success.
				Action = SupplierDB.UpdateSupplier(int.Parse(Request.QueryString["SupplierID"]), supplierInfo);

				if(Action == 0)
				{
					Response.Write(Utils.ShowMsg("修改成功！"));
				}
				else
				{
					Response.Write(Utils.ShowMsg("修改失败！"));
				}

				// The list page follows whether the update succeeded or failed.
				Response.Write(Utils.Redirect("Supplier.aspx?Action=Manage"));
			}
			else
			{
                supplierInfo.AuditorName = CurrentAdmin.AdminName;
                supplierInfo.Auditor = CurrentAdmin.AdminID;

                //检查LOGO是否上传
                if (this.fileLogo.PostedFile.ContentLength > 0)
                {
                    if (!Utils.IsImage(postedLogoFile))
                    {
                        Utils.ShowMsg2(this, "图片格式错误");
                        return;
                    }
                    // On add, only the name is fixed here; the file is saved after AddSupplier
                    // returns the new id, because the folder depends on it.
                    logo = "supplier_" + DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd-hh-mm-ss") + Path.GetExtension(postedLogoFile.FileName);
                }
                else
                {
                    // With no upload the record points at the shared placeholder, which the edit
                    // and delete paths skip when removing files.
                    logo = "nopic.gif";
                }
                supplierInfo.Logo = logo;

                //检查Banner是否上传
                if (this.fileBanner.PostedFile.ContentLength > 0)
                {
                    if (!Utils.IsImage(postedBannerFile))
                    {
                        Utils.ShowMsg2(this, "图片格式错误");
                        return;
                    }
                    banner = "supplier_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + Path.GetExtension(postedBannerFile.FileName);
                }
                else
                {
                    banner = "nopic.gif";
                }
                supplierInfo.Banner = banner;
      
				// IsErr starts at 1 and id at -1; AddSupplier sets them through ref, and IsErr 0
				// means success.
				int IsErr = 1;
				string ErrMsg = "";
                int id = -1;
				//添加
                SupplierDB.AddSupplier(supplierInfo, ref IsErr, ref ErrMsg, ref id);
				if(IsErr == 0)
				{
                    // The folder is named after the id that AddSupplier just returned.
                    string urlpath = "../Upload/Supplier/" + id.ToString() + "/";
                    string path = Server.MapPath(urlpath);
                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    //上传图片
                    if (this.fileLogo.PostedFile.ContentLength > 0)
                    {
                        fileLogo.PostedFile.SaveAs(Server.MapPath(urlpath + "/") + logo);
                    }
                    if (this.fileBanner.PostedFile.ContentLength > 0)
                    {
                        fileBanner.PostedFile.SaveAs(Server.MapPath(urlpath + "/") + banner);
                    }
					// ErrMsg carries the outcome text in both branches.
					Response.Write(Utils.ShowMsg(ErrMsg));
				}
				else
				{
					Response.Write(Utils.ShowMsg(ErrMsg));
				}

				Response.Write(Utils.Redirect("Supplier.aspx?Action=Manage"));
			}
		}
		#endregion


		#region btnCancel_Click
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Write(Utils.Redirect("Supplier.aspx?Action=Manage"));
		}
		#endregion


		#region dgList_DeleteCommand

		/// <summary>
		/// Runs the delete with the row's key from DataKeys.
		/// </summary>
		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int SupplierID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			SupplierDetail supplierInfo = SupplierDB.GetSupplierDetail(SupplierID);

            string urlpath = "../Upload/Supplier/" + SupplierID.ToString() + "/";

            // Empty names and the placeholder are skipped. Files are removed while the record
            // still holds their names, before DeleteSupplier removes the record.
            if (supplierInfo.Logo != "" & supplierInfo.Logo != "nopic.gif")
            {
                if (File.Exists(Server.MapPath(urlpath + "/") + supplierInfo.Logo))
                {
                    File.Delete(Server.MapPath(urlpath + "/") + supplierInfo.Logo);
                }
            }
            if (supplierInfo.Banner != "" & supplierInfo.Banner != "nopic.gif")
            {
                if (File.Exists(Server.MapPath(urlpath + "/") + supplierInfo.Banner))
                {
                    File.Delete(Server.MapPath(urlpath + "/") + supplierInfo.Banner);
                }
            }

			int IsErr = 1;
			string ErrMsg = "";
			// DeleteSupplier reports its outcome through IsErr and ErrMsg; either way the message
			// is shown and the list reloads.
			SupplierDB.DeleteSupplier(SupplierID, ref IsErr, ref ErrMsg);
			if(IsErr == 0)
			{
				Response.Write(Utils.ShowMsg(ErrMsg));
			}
			else
			{
				Response.Write(Utils.ShowMsg(ErrMsg));
			}

			Response.Write(Utils.Redirect("Supplier.aspx?Action=Manage"));
		
		}

		#endregion

		#region ddlCategoryNo_SelectedIndexChanged
		/// <summary>
		/// Picking a real category copies its BPRate into txtRate, and the placeholder "0" clears
		/// it, so the save reads whichever value is left.
		/// </summary>
		protected void ddlCategoryNo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DropDownList ddl = (DropDownList)sender;
			if(ddl.SelectedValue != "0")
			{
				txtRate.Text = CategoryDB.GetCategoryBPRate(ddl.SelectedValue).ToString();
			}
			else
			{
				txtRate.Text = "";
			}
		}
		#endregion
	}
}
