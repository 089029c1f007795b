/*
 * Adds or edits one rotating image advertisement; a FlashID in the query string switches the page
 * into edit mode. In edit mode the first request loads the name and link and relabels the save
 * button. Saving stores an uploaded .jpg under Upload/flashAD with a timestamp name and writes the
 * record through FlashADDB. It then regenerates the static home page when the system config has an
 * html setting, and returns to the manager list.
 */
using System;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient; 
using System.Security.Cryptography;
using System.IO;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class FlashAD : AdminBase
	{
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtLink;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtName;

		private FlashADDB flashADDB=new FlashADDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack && Request.QueryString["FlashID"] != null)
			{
				FlashADDetails flashADDetails=flashADDB.GetFlashADDetails(int.Parse(Request.QueryString["FlashID"]));
				this.btnSave.Text="修改";
				txtName.Text=flashADDetails.FlashName;
				txtLink.Text=flashADDetails.FlashLink;
			}		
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
			HttpPostedFile myFile=File2.PostedFile;
			// The prefix plus the current time, with the hour in 12-hour hh form, becomes the new
			// file name; the _b suffix and the original extension are appended later.
			string _nowDT="flash_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
			string _img="";
			if (Request.QueryString["FlashID"] != null)
			{
				//修改操作
				FlashADDetails flashADDetails=flashADDB.GetFlashADDetails(int.Parse(Request.QueryString["FlashID"]));
				// In edit mode the image is optional: no upload keeps the stored file name, while
				// a new upload replaces the old file.
				if (myFile.ContentLength>0)
				{
					//选择了一张广告图片
					if(System.IO.Path.GetExtension(myFile.FileName).ToLower()!=".jpg")
					{
						Response.Write(WebUtils.ShowMsg("Flash广告图片只支持.jpg格式"));
						Response.Write(WebUtils.Redirect("FlashAD.aspx?FlashID="+Request.QueryString["FlashID"]));
						return;
					}
					//删除原有的Flash广告图像
					if (File.Exists(Server.MapPath("../Upload/flashAD/")+flashADDetails.FlashImg))
					{
						File.Delete(Server.MapPath("../Upload/flashAD/")+flashADDetails.FlashImg);
					}
					_img=_nowDT+"_b"+System.IO.Path.GetExtension(myFile.FileName);

					File2.PostedFile.SaveAs(Server.MapPath("../Upload/flashAD/")+_img);
				}
				else
				{
					//没有选择图片的情况下 不进行删除更新原有的图片。
					//直接将原有的图片名赋给新的FlashImg 的图片名称
					_img=flashADDetails.FlashImg;
				}
				flashADDB.UpdateFlashAD(int.Parse(Request.QueryString["FlashID"]), txtName.Text.Trim(), _img, txtLink.Text.Trim());
			}
			else
			{
				//新增Flash
				if (myFile.ContentLength>0)
				{
					//选择了一张广告图片
					if(System.IO.Path.GetExtension(myFile.FileName).ToLower()!=".jpg")
					{
						Response.Write(WebUtils.ShowMsg("Flash广告图片只支持.jpg格式"));
						Response.Write(WebUtils.Redirect("FlashAD.aspx"));
						return;
					}
					_img=_nowDT+"_b"+System.IO.Path.GetExtension(myFile.FileName);

					File2.PostedFile.SaveAs(Server.MapPath("../Upload/flashAD/")+_img);
					flashADDB.AddFlashAD(txtName.Text.Trim(), _img, txtLink.Text.Trim());
				}
				else 
				{
					Response.Write(WebUtils.ShowMsg("请选择Flash广告图片"));
					Response.Write(WebUtils.Redirect("FlashAD.aspx"));
					return;
				}
			}
			MeltaRo.Utility.ConfigDB cdb=new ConfigDB();
			MeltaRo.Utility.ConfigDetails config=cdb.GetSystemConfig();
			// An empty html setting skips regeneration; any other value passes Default.aspx under
			// webSite to WebUtils.CreateHtml with the name Index so the static copy picks up the
			// change.
			if (config.html!="")
			{
				string filename="";
				filename=webSite+"Default.aspx";
				WebUtils.CreateHtml(filename,"Index","");
			}
			Response.Write(WebUtils.ShowMsg("操作成功"));
			Response.Write(WebUtils.Redirect("FlashADManager.aspx"));

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel in edit mode goes back to the list, while in add mode it reloads an empty add
			// form.
			if (Request.QueryString["FlashID"] != null)
				//修改操作
				Response.Redirect("FlashADManager.aspx");
			else
				//新增操作
				Response.Redirect("FlashAD.aspx");
		}
	}
}
