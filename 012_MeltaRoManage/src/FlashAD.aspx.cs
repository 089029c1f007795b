/*
 * Adds or edits a Flash advertisement image. A "FlashID" query value other than -1 selects edit
 * mode, which prefills title, link and category and relabels the save button. Saving accepts only
 * .jpg uploads and stores them under ../Upload/flashAD. An image is required when adding; when
 * editing without an upload the existing image is kept. FlashADDB reports success through an
 * intResult of 0; otherwise its message is shown.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	///		FlashAD 的摘要说明。
	/// </summary>
	public class FlashAD : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected TextBox txtName;
		protected HtmlInputFile File2;
		protected TextBox txtLink;
		protected DropDownList ddlAdType;
		protected Button btnSave;
		protected Button btnCancel;

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				// Categories are bound before the stored ADCategoryID is selected, so that value
				// exists in the list.
				BindADCategory();
				int FlashID = Utils.ReqIntParams("FlashID", -1);
				if(!FlashID.Equals(-1))
				{
					//取得完整的Flash广告详细信息
					FlashADDetail FlashADInfo = MeltaRo.Utility.FlashADDB.GetFlashADDetail(FlashID);
					btnSave.Text = "修改";
					txtName.Text = FlashADInfo.Title;
					txtLink.Text = FlashADInfo.Link;
					ddlAdType.SelectedValue = FlashADInfo.ADCategoryID.ToString();
				}
			}
		}

		private void BindADCategory()
		{
			ddlAdType.Items.Clear();
			ADCategoryDB adCategory = new ADCategoryDB();
			System.Data.SqlClient.SqlDataReader dr = adCategory.GetFlashCategorys();
			while(dr.Read())
			{
				ListItem newItem = new ListItem(dr["ADCategoryName"].ToString(), dr["ADCategoryID"].ToString());
				ddlAdType.Items.Add(newItem);
			}
			dr.Close();
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			int FlashID = Utils.ReqIntParams("FlashID", -1);
			FlashADDetail FlashADInfo = new FlashADDetail();
			FlashADInfo.Link = txtLink.Text.Trim();
			FlashADInfo.Title = txtName.Text.Trim();
			FlashADInfo.ADCategoryID = int.Parse(ddlAdType.SelectedValue);
			//广告图片名称
			System.Web.HttpPostedFile theFile = File2.PostedFile;
			// The stored name becomes "flash_" plus a yyyy-MM-dd-hh-mm-ss timestamp, then "_b" and
			// the original extension. That extension can only be ".jpg", in any letter case.
			string strFileName = "flash_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
			//默认供应商ID
			FlashADInfo.SupplierID = 0;
			int intResult=0;                                        
			string strMessage=string.Empty;
			FlashADInfo.Status = 1;//默认有效状态
			//修改
			if(!FlashID.Equals(-1))
			{	
				//取得完整Flash广告详细信息
				FlashADDetail detail = MeltaRo.Utility.FlashADDB.GetFlashADDetail(FlashID);
				//判断是否有新图片上传
				if(theFile.ContentLength > 0)
				{
					//判断图片类型是否正确
					if(System.IO.Path.GetExtension(theFile.FileName).ToLower() != ".jpg")
					{
						ShowMsg("Flash广告图片只支持.jpg格式");
						return;
					}
					//如果图片文件存在，则删除原来的图片
					if(System.IO.File.Exists(Server.MapPath("../Upload/flashAD/") + detail.Img))
					{
						System.IO.File.Delete(Server.MapPath("../Upload/flashAD/") + detail.Img);
					}
					//上传新图片
					FlashADInfo.Img = strFileName + "_b" + System.IO.Path.GetExtension(theFile.FileName);
					File2.PostedFile.SaveAs(Server.MapPath("../Upload/flashAD/") + FlashADInfo.Img);
				}
				else{
					FlashADInfo.Img = detail.Img;
				}
				// Status and FlashID come from the stored record, overriding the default status of
				// 1 set above.
				FlashADInfo.Status = detail.Status;
				FlashADInfo.FlashID	= detail.FlashID;
				MeltaRo.Utility.FlashADDB.UpdateFlashAD(FlashADInfo,ref intResult ,ref strMessage);
			}
			else//添加
			{
				if(theFile.ContentLength > 0)
				{
					//判断图片类型是否正确
					if(System.IO.Path.GetExtension(theFile.FileName).ToLower() != ".jpg")
					{
						ShowMsg("Flash广告图片只支持.jpg格式");
						return;
					}
					//上传图片
					FlashADInfo.Img = strFileName + "_b" + System.IO.Path.GetExtension(theFile.FileName); 	
					File2.PostedFile.SaveAs(Server.MapPath("../Upload/flashAD/") + FlashADInfo.Img);
					MeltaRo.Utility.FlashADDB.AddFlashAD(FlashADInfo,ref intResult ,ref strMessage);
				}
				else
				{
					// Adding without an image returns before any database call.
					ShowMsg("请选择Flash广告图片");
					return;
				}
			}
			//代表操作成功
			if(intResult.Equals(0))
			{
            
				ShowMsg("操作成功！","FlashADManager.aspx");
			}
			else
			{
				ShowMsg(strMessage);
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("FlashADManager.aspx");
		}
	}
}
