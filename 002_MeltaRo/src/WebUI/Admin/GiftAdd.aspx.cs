/*
 * Adds or edits a gift with a name, a points value, a rich text description and two pictures: a
 * thumbnail from File1 and a large image from File2. A GiftID in the query string turns on edit
 * mode. In that mode the first request fills the form from GiftDB, and saving keeps each stored
 * picture unless a new one is uploaded. Each upload must pass both a content check and an
 * extension check before it is saved under a timestamp name. The record is then written through
 * AddGift or UpdateGift.
 */
using System;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class GiftAdd : AdminBase
	{
		private GiftDB giftDB=new GiftDB();
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtIntegral;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb=new AdminDB();
			AdminDetails ad=adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// The power check also runs on postbacks, so saving requires the Gift power too.
			if (ad.Power.IndexOf("Gift")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				if (Request.QueryString["GiftID"] != null)
				{
					Bind();
				}
			}
		}

		/// <summary>
		/// Reads GiftID straight from the query string, so it is only called when that value is
		/// present.
		/// </summary>
		private void Bind()
		{
			GiftDetails giftDetails=giftDB .GetGiftDetails (int.Parse(Request.QueryString["GiftID"]));
			txtName.Text =giftDetails .GiftName;
			txtIntegral.Text =giftDetails .Integral .ToString ();
			ftbContent.Text=giftDetails .GiftDesc ;
					
		}
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		protected System.Web.UI.WebControls.Button btnCancel;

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
			HttpPostedFile smallFile=File1.PostedFile;
			HttpPostedFile largeFile=File2.PostedFile;
			// Both pictures share one timestamp and are told apart by the _s and _b suffixes added
			// below, for example gift_ plus the time plus _s.jpg for a thumbnail.
			string _nowDT="gift_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
			string _image_b="nopic.gif",_image_s="nopic.gif";
			if (Request.QueryString["GiftID"] != null)
			{
				//修改操作
				GiftDetails giftDetails=giftDB.GetGiftDetails(int.Parse(Request.QueryString["GiftID"]));
				// The thumbnail is handled first; any failing check returns before the database is
				// written.
				if (smallFile.ContentLength>0)
				{
                    //选择小图
                    if (!WebUtils.IsImage(smallFile.InputStream) || !IsImageExtension(smallFile.FileName))
                    {
                        WebUtils.ShowMsg2(this, "小图格式错误");
                        return;
                    }
                    //先删除老图
					if (System.IO.File.Exists(Server.MapPath("../Upload/GiftPic/")+giftDetails.ThumbnailImg))
					{
						System.IO.File.Delete(Server.MapPath("../Upload/GiftPic/")+giftDetails.ThumbnailImg);
					}
					_image_s=_nowDT+"_s"+System.IO.Path.GetExtension(smallFile.FileName);
					
					File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/GiftPic/")+_image_s);
				}
				else
				{
					//没有选择图片 不进行删除更新原有的图片。
					//直接将原有的图片名赋给新的图片名称
					_image_s=giftDetails.ThumbnailImg;
				}

				if (largeFile.ContentLength>0)
				{
                    //选择大图
                    if (!WebUtils.IsImage(largeFile.InputStream) || !IsImageExtension(largeFile.FileName))
                    {
                        WebUtils.ShowMsg2(this, "大图格式错误");
                        return;
                    }
                    //先删除老图
					if (System.IO.File.Exists(Server.MapPath("../Upload/GiftPic/")+giftDetails.GiftPic))
					{
						System.IO.File.Delete(Server.MapPath("../Upload/GiftPic/")+giftDetails.GiftPic);
					}
					_image_b=_nowDT+"_b"+System.IO.Path.GetExtension(largeFile.FileName);
					
					File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/GiftPic/")+_image_b);
				}
				else
				{
					//没有选择图片 不进行删除更新原有的图片。
					//直接将原有的图片名赋给新的图片名称
					_image_b=giftDetails.GiftPic;
				}
				// Points must be an integer; int.Parse throws on any other text, an empty box
				// included.
				giftDB.UpdateGift(int.Parse(Request.QueryString["GiftID"]),txtName.Text, ftbContent.Text, _image_s,_image_b,int.Parse(txtIntegral.Text.Trim ()));

			}
			else
			{
				//新增
				if (smallFile.ContentLength>0)
				{ 
                    //选择小图
                    if (!WebUtils.IsImage(smallFile.InputStream) || !IsImageExtension(smallFile.FileName))
                    {
                        WebUtils.ShowMsg2(this, "小图格式错误");
                        return;
                    }
					_image_s=_nowDT+"_s"+System.IO.Path.GetExtension(smallFile.FileName);
					File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/GiftPic/")+_image_s);
				}
				else
				{
					WebUtils.ShowMsg2(this, "请选择缩略图"); 
					return;
				}
				if (largeFile.ContentLength>0)
				{
                    //选择大图
                    if (!WebUtils.IsImage(largeFile.InputStream) || !IsImageExtension(largeFile.FileName))
                    {
                        WebUtils.ShowMsg2(this, "大图格式错误");
                        return;
                    }
					_image_b=_nowDT+"_b"+System.IO.Path.GetExtension(largeFile.FileName);
					File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/GiftPic/")+_image_b);
				}
				else
				{
					WebUtils.ShowMsg2(this, "请选择大图"); 
					return;
				}
				giftDB.AddGift(txtName.Text, ftbContent.Text, _image_s, _image_b, int.Parse(txtIntegral.Text.Trim ()));
			}
			WebUtils.ShowMsg2(this, "操作成功"); 
		}

		/// <summary>
		/// Compares the extension in lower case, so photo.JPG and photo.jpg both pass, while a name
		/// with no extension fails.
		/// </summary>
		private static bool IsImageExtension(string fileName)
		{
			switch (System.IO.Path.GetExtension(fileName).ToLower())
			{
				case ".jpg":
				case ".jpeg":
				case ".gif":
				case ".png":
				case ".bmp":
					return true;
				default:
					return false;
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Leaves without saving and returns to the gift list.
			Response.Redirect("Gift.aspx");
		}
	}
}
