/*
 * Adds or edits one of the supplier's flash advertisements, made of a title, a link and a .jpg
 * image kept under Upload/flashAD. A FlashID query value other than -1 puts the page in edit mode:
 * Page_Load fills in the stored title and link, and btnSave_Click checks ownership, replaces the
 * image only when a new one is uploaded, and keeps the stored status. A new ad must come with an
 * image. Both paths report through retValue, where 0 means success.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;
namespace MeltaRo.Supplier
{
	/// <summary>
	///		广告信息添加
	/// </summary>
	public class flash_ad_add : SupplierBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		protected System.Web.UI.WebControls.TextBox txtLink;
		protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            CheckLogin();
			// 如果是修改则 显示原始值
			if(!Page.IsPostBack)
			{
				int FlashID = Utils.ReqIntParams("FlashID",-1);
				// -1 is the default used when no FlashID is given, and it means "add new".
				if(!FlashID.Equals(-1))
				{
					FlashADDetail fad = FlashADDB.GetFlashADDetail(FlashID);
					btnSave.Text="修改";
					txtName.Text = fad.Title;
					txtLink.Text = fad.Link;
				}
			}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			//是否为修改
			int FlashID = Utils.ReqIntParams("FlashID",-1);
			
			// A new ad gets category -1 and status 1; in edit mode the status is later replaced by
			// the stored one.
			FlashADDetail fad = new FlashADDetail();
			fad.Link = txtLink.Text.Trim();
			fad.Title = txtName.Text.Trim();
            fad.ADCategoryID = -1;
            fad.SupplierID = CurrentSupplier.SupplierID;
            fad.Status = 1;

			HttpPostedFile hpf = File2.PostedFile; //获得上传的文件

			// Base of the stored file name; the saved name is this text, then "_b", then the
			// upload's extension.
			string strFlashName = "flash_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");   //为flash广告起一个唯一的名字

			int retValue = -1;
			string retMsg = string.Empty;
			if(!FlashID.Equals(-1))
			{
                fad.FlashID = FlashID;
				FlashADDetail fadTemp = FlashADDB.GetFlashADDetail(FlashID);
				// Ownership check: the FlashID must be among the ads listed for the current
				// supplier, or the edit stops before any file is touched.
				if(FlashADDB.GetFlashAD(CurrentSupplier.SupplierID).Select("FlashID=" + FlashID).Length == 0)
				{
					base.ShowMsg("无权修改该广告");
					return;
				}
				// Only a new upload replaces the image. The extension check runs before the old
				// file is deleted, so a rejected upload leaves the old image in place.
				if(hpf.ContentLength>0)
				{
                    if (Path.GetExtension(hpf.FileName).ToLower() != ".jpg")
                    {
                        base.ShowMsg("Flash广告图片只支持.jpg格式");
                        return;
                    }
                    if (File.Exists(Server.MapPath("../Upload/flashAD/") + fadTemp.Img))
					{
                        File.Delete(Server.MapPath("../Upload/flashAD/") + fadTemp.Img);
					}

                    fad.Img = strFlashName + "_b" + Path.GetExtension(hpf.FileName);

                    File2.PostedFile.SaveAs(Server.MapPath("../Upload/flashAD/") + fad.Img);
				}
				else
				{
                    // With no upload, the existing image name is kept.
                    fad.Img = fadTemp.Img;
				}

                fad.Status = fadTemp.Status;

                FlashADDB.UpdateFlashAD(fad, ref retValue, ref retMsg);
			}
			else
			{
                // Adding needs an image. The file is saved before the database insert.
                if (hpf.ContentLength > 0)
                {
                    if (Path.GetExtension(hpf.FileName).ToLower() != ".jpg")
                    {
                        base.ShowMsg("Flash广告图片只支持.jpg格式");
                        return;
                    }
                    fad.Img = strFlashName + "_b" + Path.GetExtension(hpf.FileName);

                    File2.PostedFile.SaveAs(Server.MapPath("../Upload/flashAD/") + fad.Img);
                   FlashADDB.AddFlashAD(fad, ref retValue, ref retMsg); 
                }
                else
                {
                    base.ShowMsg("请选择Flash广告图片");
                    return;
                }

				
			}
			// retValue 0 shows success and names flash_ad.aspx for the next page; any other value
			// shows the message returned by the data layer.
			if (retValue.Equals(0))
			{
				base.ShowMsg("操作成功！","flash_ad.aspx");

			}
			else
			{
				base.ShowMsg(retMsg);
			}	
		
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("flash_ad.aspx");
		}
	}
}
