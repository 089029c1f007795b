/*
 * Creates an auction product, or edits one when the query carries PID, with an optional picture
 * stored under Upload/newPicture. Page_Load runs the usual access checks, then loads the existing
 * product into newProductDs on every request, not only the first. It does this because
 * btnSave_Click needs that product's Picture, AlreadyJoin, IsVote and Status on the postback.
 * Saving checks the fields in order and stops at the first problem. It then handles the picture
 * and calls UpdateNewProduct or AddNewProduct.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NewPMProductAdd 的摘要说明。
	/// </summary>
	public class NewPMProductAdd : MeltaRo.WebUI.Admin.AdminBase
	{
		#region 声明控件
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtNo;
		protected System.Web.UI.WebControls.TextBox txtLowPrice;
		protected System.Web.UI.WebControls.TextBox txtRange;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.DropDownList ddlNewNumber;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		#endregion
		/// <summary>
		/// Remains a fresh NewProductDetails in add mode; in edit mode Page_Load replaces it with
		/// the stored product.
		/// </summary>
		public NewProductDetails newProductDs=new NewProductDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//判断是否访问了未授权的地址
			if(WebUtils.Paimai(Request.Url.ToString())==false)
			{
				string strERR="right.aspx";

				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(strERR));
				Response.End();
			}
			else
			{
				//判断是否有此权限
				AdminDB adminDB=new AdminDB();
				if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("PMProduct")<0)
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
					Response.End();
				}
				if(Request.QueryString["PID"]!=null)
				{
					NewProductDB newProductDB=new NewProductDB();
					newProductDs=newProductDB.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));
				}
				if(!IsPostBack)
				{
					BindNewNumber();
					#region 绑定
					if(Request.QueryString["PID"]!=null)
					{
						lbTitle.Text="拍卖商品修改";
						
						txtName.Text=newProductDs.ProductName;
						txtNo.Text=newProductDs.ProductNo;
						txtLowPrice.Text=newProductDs.LowPrice.ToString();
						txtRange.Text=newProductDs.Range.ToString();
						// Written as yyyy-MM-dd, which DateTime.Parse in btnSave_Click reads back.
						txtDateTo.Text=newProductDs.DateTo.ToString("yyyy-MM-dd");
						ftbContent.Text=newProductDs.Discription;
					}
					#endregion
				}
			}
		}
		
		private void BindNewNumber()
		{
			ListItem listItem=new ListItem("请选择所属的期数","0");
			ddlNewNumber.Items.Add(listItem);
			
			NewNumberDB newNumberDB=new NewNumberDB();
			SqlDataReader dr=newNumberDB.GetNewNumbers();
			while(dr.Read())
			{
				listItem=new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				ddlNewNumber.Items.Add(listItem);
				// Preselects the period whose name equals the product's Number, so edit mode shows
				// the current period.
				if(dr.GetString(1)==newProductDs.Number)
					listItem.Selected=true;
			}
			dr.Close();
		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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
			// Each failed check shows its message through WebUtils.ShowMsg2 and saves nothing.
			// Only the first failing field is reported.
			if(txtName.Text.Trim()=="")
				WebUtils.ShowMsg2(this,"商品名称不能为空！");
			else if(txtLowPrice.Text.Trim()=="")
				WebUtils.ShowMsg2(this,"起拍价不能为空！");
			else
			{
				try
				{
					// This parse only validates the input. The value is parsed again when it is
					// handed to the database call.
					decimal.Parse(txtLowPrice.Text.Trim());
				}
				catch
				{
					WebUtils.ShowMsg2(this,"起拍价填写错误！");
					return;
				}
				if(txtRange.Text.Trim()=="")
					WebUtils.ShowMsg2(this,"加价幅度不能为空！");
				else
				{
					try
					{
						decimal.Parse(txtRange.Text.Trim());
					}
					catch
					{
						WebUtils.ShowMsg2(this,"加价幅度填写错误！");
						return;
					}
					if(txtDateTo.Text.Trim()=="")
						WebUtils.ShowMsg2(this,"有效时间不能为空！");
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
						// Index 0 is the placeholder, so a real period is required. The selected
						// item's text, not its id, is what gets stored.
						if(ddlNewNumber.SelectedIndex==0)
							WebUtils.ShowMsg2(this,"请选择商品属于哪一期！");
						else
						{
							System.Web.HttpPostedFile file=File1.PostedFile;
							string strFile="nopic.gif";
							NewProductDB newProductDB=new NewProductDB();
							int iResult=0;
							#region 更新																							
							if(Request.QueryString["PID"]!=null)
							{
								#region 更新图片
								// ContentLength is 0 when no file was posted. In that case an edit
								// keeps the existing picture name and an add keeps nopic.gif.
								if(file.ContentLength>0)
								{
									// The content is checked with WebUtils.IsImage, then the
									// extension is checked, and the file is written only after
									// both pass.
									if(!WebUtils.IsImage(file.InputStream))
									{
										WebUtils.ShowMsg2(this,"图片格式错误");
										return;
									}
									// The stored name is newProduct_ plus the current time to the
									// second plus the uploaded extension, so the client's file
									// name itself is not reused.
									string strPicture="newProduct_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
									strFile=strPicture+System.IO.Path.GetExtension(file.FileName);
									if(!IsImageExtension(System.IO.Path.GetExtension(file.FileName)))
									{
										WebUtils.ShowMsg2(this,"图片格式错误");
										return;
									}
									// The new file is written before the old picture is removed,
									// and the old one is removed only when it is not nopic.gif.
									file.SaveAs(Server.MapPath("../"+config.Path+"Upload/newPicture/")+strFile);

									//删除原来图片									
									if(newProductDs.Picture!="nopic.gif")
										System.IO.File.Delete(Server.MapPath("../"+config.Path+"Upload/newPicture/")+newProductDs.Picture);
								}
								else
								{
									strFile=newProductDs.Picture;
								}
								#region 插入数据库
								// AlreadyJoin, IsVote and Status are passed through unchanged from
								// the loaded product, and DateTo fills both date arguments.
								iResult=newProductDB.UpdateNewProduct(int.Parse(Request.QueryString["PID"].ToString()),txtName.Text.Trim(),txtNo.Text.Trim(),strFile,decimal.Parse(txtLowPrice.Text.Trim()),decimal.Parse("0"),decimal.Parse(txtRange.Text.Trim()),int.Parse("0"),DateTime.Parse(txtDateTo.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),ddlNewNumber.SelectedItem.Text.Trim(),ftbContent.Text.Trim(),1,newProductDs.AlreadyJoin,newProductDs.IsVote,newProductDs.Status);
								#endregion
								#endregion

							}
							#endregion
							#region 增加
							else
							{
								#region 图片
								if(file.ContentLength>0)
								{
									if(!WebUtils.IsImage(file.InputStream))
									{
										WebUtils.ShowMsg2(this,"图片格式错误");
										return;
									}
									string strPicture="newProduct_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
									strFile=strPicture+System.IO.Path.GetExtension(file.FileName);
									if(!IsImageExtension(System.IO.Path.GetExtension(file.FileName)))
									{
										WebUtils.ShowMsg2(this,"图片格式错误");
										return;
									}
									File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/newPicture/")+strFile);
								}
								#endregion							
								#region 数据库
								// An add passes the same fixed arguments as an edit, with 0 in the
								// three positions that an edit copies from the loaded product.
								iResult=newProductDB.AddNewProduct(txtName.Text.Trim(),txtNo.Text.Trim(),strFile,decimal.Parse(txtLowPrice.Text.Trim()),decimal.Parse("0"),decimal.Parse(txtRange.Text.Trim()),int.Parse("0"),DateTime.Parse(txtDateTo.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),ddlNewNumber.SelectedItem.Text.Trim(),ftbContent.Text.Trim(),1,0,0,0);
								#endregion							
							}
							#endregion
							// A negative result shows no message.
							if(iResult>=0)
								WebUtils.ShowMsg2(this,"操作成功");

						}
					}
				}
			}
		}

		/// <summary>
		/// Lowercasing first lets .JPG or .Png pass. Path.GetExtension includes the dot, and a file
		/// with no extension yields an empty string, which fails.
		/// </summary>
		private static bool IsImageExtension(string ext)
		{
			ext=ext.ToLower();
			return ext==".jpg"||ext==".jpeg"||ext==".gif"||ext==".png"||ext==".bmp";
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("NewPMProduct.aspx");
		}
	}
}
