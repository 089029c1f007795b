/*
 * Admin page that creates a new group-buy product or edits an existing one, chosen by whether a
 * PID query value is present. Page_Load checks the WebUtils.Tuangou URL gate and the admin's
 * "TGProduct" power. When PID is given, it loads that record into newProductDs, and on the first
 * request it fills the period dropdown and the form fields from it. btnSave_Click validates the
 * fields in a fixed order and can store an uploaded picture under Upload/newPicture. It then calls
 * UpdateNewProduct or AddNewProduct. newProductDs is shared state: BindNewNumber uses its Number
 * to preselect a period, and the edit path reuses its Picture, AlreadyJoin, IsVote and Status.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NewTGProductAdd 的摘要说明。
	/// </summary>
	public class NewTGProductAdd : AdminBase
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtNo;
		protected System.Web.UI.WebControls.TextBox txtLowPrice;
		protected System.Web.UI.WebControls.TextBox txtPeopleSum;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.DropDownList ddlNewNumber;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
	
		/// <summary>
		/// Starts as an empty record so that BindNewNumber and the save path can read it when no
		/// PID is given. Page_Load replaces it with the stored product when PID is present.
		/// </summary>
		public NewProductDetails newProductDs = new NewProductDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(WebUtils.Tuangou(Request.Url.ToString())==false)
			{
				string url = "right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(url));
				return;
			}
            AdminDB systemSetDB = new AdminDB();
			AdminDetails adSet = systemSetDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);	
			// Plain substring test on the admin's power string, so any power text containing
			// "TGProduct" passes. Response.End stops the request right after the message and
			// redirect output are written.
			if(adSet.Power.IndexOf("TGProduct")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
			    Response.Write(WebUtils.Redirect("Main.aspx"));				
				Response.End();
			}
			// Reloaded on every request, postbacks included, because btnSave_Click needs the
			// stored Picture, AlreadyJoin, IsVote and Status of the product being edited.
			if(Request.QueryString["PID"] != null)
			{
                NewProductDB newProductSystem = new NewProductDB();
				// int.Parse throws if PID is not a whole number.
				newProductDs = newProductSystem.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));
			}
			if(!IsPostBack)
			{
				// Runs after newProductDs is loaded, so the product's current period can be
				// preselected in the dropdown.
				BindNewNumber();
				if(Request.QueryString["PID"] != null)
				{
					lbTitle.Text = "团购商品修改";
					txtName.Text = newProductDs.ProductName;
					txtNo.Text = newProductDs.ProductNo;
					txtLowPrice.Text = newProductDs.LowPrice.ToString();
					txtPeopleSum.Text = newProductDs.PeopleSum.ToString();
					// Shows only the date part; the save path reads it back with DateTime.Parse.
					txtDateTo.Text = newProductDs.DateTo.ToString("yyyy-MM-dd");
					ftbContent.Text = newProductDs.Discription;
										
				}
			}
		}
		
		private void BindNewNumber()
		{
			// Placeholder with value "0" kept at index 0; btnSave_Click refuses to save while
			// SelectedIndex is 0.
			ListItem item = new ListItem("请选择所属的期数","0");
			ddlNewNumber.Items.Add(item);
			NewNumberDB newNumberDB = new NewNumberDB();
			System.Data.SqlClient.SqlDataReader dr = newNumberDB.GetNewNumbers();

			while(dr.Read())
			{
				// Column 0 is the period id, used as the item value, and column 1 is its text.
				// Preselection compares that text with newProductDs.Number, because the save path
				// stores SelectedItem.Text, not the id.
				item = new ListItem(dr.GetString(1), dr.GetInt32(0).ToString());
				ddlNewNumber.Items.Add(item);
				if(dr.GetString(1) == this.newProductDs.Number)
					item.Selected = true;
			}
			dr.Close();
		}

		/// <summary>
		/// Accepts a name only when its extension appears in the pattern list of an installed GDI+
		/// image decoder. Patterns such as "*.JPG;*.JPEG" are split on ';', trimmed and stripped of
		/// '*', then compared ignoring case, so "photo.jpg" matches ".JPG". A name without an
		/// extension returns false.
		/// </summary>
		private static bool IsImageExtension(string fileName)
		{
			string ext = System.IO.Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(ext))
				return false;
			foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
			{
				if (codec.FilenameExtension == null)
					continue;
				foreach (string pattern in codec.FilenameExtension.Split(';'))
				{
					if (string.Equals(pattern.Trim().TrimStart('*'), ext, StringComparison.OrdinalIgnoreCase))
						return true;
				}
			}
			return false;
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
		
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//Name   
			if(txtName.Text.Trim()=="")
			{	
				WebUtils.ShowMsg2(this,"商品名称不能为空！");
				
			}
			else if(txtLowPrice.Text.Trim()=="")
			{	
				WebUtils.ShowMsg2(this,"团购价格不能为空！");
			}
			else
			{
				
				// The parsed value is discarded; this only checks the format, and the text is
				// parsed again when saved. Each failed parse shows its message and returns, while
				// empty-field checks fall through the else chain.
				try
				{
					decimal.Parse(txtLowPrice.Text.Trim());		
				}
				catch
				{
					WebUtils.ShowMsg2(this,"团购价格填写错误！");
					return;
				}
				
				if(txtPeopleSum.Text.Trim()=="")
				{
					WebUtils.ShowMsg2(this,"团购数量不能为空！");
				}
				else
				{
					
					try
					{
						int.Parse(txtPeopleSum.Text.Trim());
					}
					catch
					{
						WebUtils.ShowMsg2(this,"团购数量填写错误！");
						return;
					}

					if(txtDateTo.Text.Trim()=="")
					{
						WebUtils.ShowMsg2(this,"有效时间不能为空！");
					}
					else
					{
						try
						{
							DateTime.Parse(txtDateTo.Text.Trim());
						}
						catch
						{
							WebUtils.ShowMsg2(this,"有效时间格式填写错误！");
							return;
						}
						if(ddlNewNumber.SelectedIndex == 0)
						{
							WebUtils.ShowMsg2(this,"请选择商品属于哪一期！");
						}
						else
						{
							
								//Check File
							HttpPostedFile myFile = File1.PostedFile;
							
							// Default picture name used when nothing is uploaded on add. The edit
							// path never deletes a file by this name.
							string pic = "nopic.gif";
				
							NewProductDB newProductDB = new NewProductDB();
							int count = 0;
							//UPDATE
							if(Request.QueryString["PID"] != null)
							{
								// On edit, a new upload replaces the picture; with no upload, the
								// stored picture name is kept.
								if(myFile.ContentLength > 0)
								{	//检查图片类型
									// Both checks must pass: WebUtils.IsImage on the stream and
									// IsImageExtension on the file name.
									if (WebUtils.IsImage(myFile.InputStream) != true || !IsImageExtension(myFile.FileName))
									{
										WebUtils.ShowMsg2(this,"图片格式错误");
										return;
									}

									// The new name is "newProduct_" plus the current time
									// formatted as yyyy-MM-dd-hh-mm-ss, plus the uploaded file's
									// own extension.
									string ne =  "newProduct_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
									pic = ne + System.IO.Path.GetExtension(myFile.FileName);
									// The new file is saved first. After that, the old file is
									// deleted, unless it was the shared "nopic.gif".
									myFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/newPicture/") + pic);
									//删除原文件
									if(newProductDs.Picture != "nopic.gif")
										System.IO.File.Delete(Server.MapPath("../" + config.Path + "Upload/newPicture/") + newProductDs.Picture);
								}
								else
									pic = this.newProductDs.Picture;
								// Passes the product's stored AlreadyJoin, IsVote and Status back
								// unchanged, so an edit does not reset them. The add path passes 0
								// for the same three values.
								count = newProductDB.UpdateNewProduct(int.Parse(Request.QueryString["PID"].ToString()),txtName.Text.Trim(),txtNo.Text.Trim(),pic,decimal.Parse(txtLowPrice.Text.Trim()),0,0,int.Parse(txtPeopleSum.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),ddlNewNumber.SelectedItem.Text.Trim(),ftbContent.Text.Trim(),2,newProductDs.AlreadyJoin,newProductDs.IsVote,newProductDs.Status);
							}//ADD
							else
							{
								if (myFile.ContentLength > 0)
								{	//检查图片类型
									if (WebUtils.IsImage(myFile.InputStream) != true || !IsImageExtension(myFile.FileName))
									{
										WebUtils.ShowMsg2(this,"图片格式错误");
										return;
									}

									string ne =  "newProduct_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
									pic = ne + System.IO.Path.GetExtension(myFile.FileName);

									File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/newPicture/") + pic);
								}
								count = newProductDB.AddNewProduct(txtName.Text.Trim(),txtNo.Text.Trim(),pic,decimal.Parse(txtLowPrice.Text.Trim()),0,0,int.Parse(txtPeopleSum.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),ddlNewNumber.SelectedItem.Text.Trim(),ftbContent.Text.Trim(),2,0,0,0);
							}
							
							// A success message appears only when the data call returns zero or
							// more; a negative count shows nothing.
							if(count>=0)
								WebUtils.ShowMsg2(this,"操作成功");
						}
						
					}
				}

			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Returns to the product list without saving anything.
			Response.Redirect("NewTGProduct.aspx");
		}

	}
}
