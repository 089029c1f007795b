/*
 * Manages tag images. On the manage view a grid lists them, and a form adds a new one or, given
 * TagImgID, changes the tag and optionally the picture of an existing one. Image files live under
 * Upload/TagImg two folders above this page, and the database keeps only the file name, so save
 * and delete touch both the disk file and the TagImgDB row. GetCallCode and GetTagName are public
 * so page markup can call them.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using MeltaRo.Common;

	public class TagImg : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList ddlTagID;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.DataGrid dgTagImg;

		TagImgDB tagImgDB = new TagImgDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// The manage view fills the grid, and TagImgID preselects the stored tag in
				// ddlTagID; the two checks are independent.
				if(Request.QueryString["Action"]!=null && Request.QueryString["Action"]=="Manage")
				{
					BindTagImg();
				}
				if(Request.QueryString["TagImgID"]!=null)
				{
					int tagImgID=int.Parse(Request.QueryString["TagImgID"]);
					TagImgDetails tagImgDS=tagImgDB.GetTagImgDetails(tagImgID);					
					ddlTagID.SelectedValue=tagImgDS.TagID.ToString();			
												
				}
			}
		}

		private void BindTagImg()
		{
			dgTagImg.DataSource= tagImgDB.GetTagImgs();
			dgTagImg.DataBind();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		///		Designer support function - not to be modified by the Code Editor
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgTagImg.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgTagImg_PageIndexChanged);
			this.dgTagImg.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTagImg_DeleteCommand);
		}
		#endregion

		protected void dgTagImg_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new page index has to be set before rebinding so the grid renders that page.
			dgTagImg.CurrentPageIndex=e.NewPageIndex;
			BindTagImg();
		}

		protected void dgTagImg_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The file is removed first, using the name from the stored row and only if it exists;
			// then the row is deleted and the grid rebound.
			TagImgDetails tagImgDS=tagImgDB.GetTagImgDetails( int.Parse(dgTagImg.DataKeys[e.Item.ItemIndex].ToString()));
			if(System.IO.File.Exists(Server.MapPath("../../Upload/TagImg/") + tagImgDS.Img))
			{
				System.IO.File.Delete(Server.MapPath("../../Upload/TagImg/") + tagImgDS.Img);
			}
			tagImgDB.DeleteTagImg(int.Parse(dgTagImg.DataKeys[e.Item.ItemIndex].ToString()));
			BindTagImg();
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			int tagID=int.Parse(ddlTagID.SelectedValue);
			// Value 0 in the drop-down means no tag was chosen.
			if(tagID==0)
			{
				Utils.ShowMsg2(this,"请选择标签");
				return;
			}

			System.Web.HttpPostedFile imgFile=File1.PostedFile;
			// New files are named TagImg_ plus the current time formatted to the second, followed
			// by the lowercased extension of the uploaded file.
			string fileName = "TagImg_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
			string fileNameStr="";
			string fileExtName=System.IO.Path.GetExtension(imgFile.FileName).ToLower();						
			
			if(Request.QueryString["TagImgID"]!=null)
			{
				TagImgDetails tagImgDS = tagImgDB.GetTagImgDetails( int.Parse(Request.QueryString["TagImgID"]));
				if(imgFile.ContentLength>0)
				{
					// Only .jpg, .gif and .png pass; the extension was lowercased above, so .JPG
					// is accepted too.
					if (fileExtName != ".jpg" && fileExtName != ".gif" && fileExtName != ".png")
					{
						Response.Write(Utils.ShowMsg("只支持jpg和gif格式的图片"));
						Response.Write(Utils.Redirect("TagImg.aspx?TagImgID=" + Request.QueryString["TagImgID"]));
						return;
					}
					// On edit the old file is deleted before the new one is saved; with no upload
					// the existing file name is kept.
					if(System.IO.File.Exists(Server.MapPath("../..//Upload/TagImg/") + tagImgDS.Img))
					{
						System.IO.File.Delete(Server.MapPath("../..//Upload/TagImg/") + tagImgDS.Img);
					}
					fileNameStr=fileName + fileExtName;
					imgFile.SaveAs(Server.MapPath("../..//Upload/TagImg/") + fileNameStr);
				} 
				else
				{
					fileNameStr=tagImgDS.Img;
				}												
				int result = tagImgDB.UpdateTagImg(int.Parse(Request.QueryString["TagImgID"]),tagID,fileNameStr);	
				// UpdateTagImg and AddTagImg signal failure with -1, and any other value counts as
				// success.
				if(result!=-1)
				{
					Response.Write(Utils.ShowMsg("修改成功!"));
				}
				else
				{
					Response.Write(Utils.ShowMsg("修改失败!"));
				}
				Response.Write(Utils.Redirect("TagImg.aspx?Action=Manage"));
			}
			else
			{
				// A new tag image needs a file; without one the form is reloaded with a message.
				if(imgFile.ContentLength>0)
				{
					if (fileExtName != ".jpg" && fileExtName != ".gif" && fileExtName != ".png")
					{
						Response.Write(Utils.ShowMsg("只支持jpg和gif格式的图片"));
						Response.Write(Utils.Redirect("TagImg.aspx?Action=Add"));
						return;
					}
					fileNameStr=fileName + fileExtName;
					imgFile.SaveAs(Server.MapPath("../..//Upload/TagImg/") + fileNameStr);
					int resultAdd=tagImgDB.AddTagImg(tagID,fileNameStr);			
					if(resultAdd!=-1)
					{
						Utils.ShowMsg2(this,"添加成功!");
					}
					else
					{
						Utils.ShowMsg2(this,"添加失败!");
					}
				}
				else
				{
					Response.Write(Utils.ShowMsg("请选择标签图片"));
					Response.Write(Utils.Redirect("TagImg.aspx?Action=Add"));
					return;
				}
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["TagImgID"]!=null)
			{
				Response.Redirect("TagImg.aspx?Action=Add");
			}
			else
			{
				Response.Redirect("TagImg.aspx?Action=Manage");
			}
		}

		public string GetCallCode(string tagImgID)
		{
			// Builds a code snippet that names GetTagImg with the given ID; it is returned as text
			// for display and not run.
			return "@<%=GetTagImg(" + tagImgID + ")%>";
		}

		public string GetTagName(string tagID)
		{
			string TagName="";
			// IDs 1 to 7 map to fixed tag names; any other value, null included, gives an empty
			// string.
			switch (tagID)
			{
				case "1":
					TagName="特价商品";
					break;
				case "2":
					TagName="热卖商品";
					break;
				case "3":
					TagName="推荐商品";
					break;
				case "4":
					TagName="清仓商品";
					break;
				case "5":
					TagName="限时抢购";
					break;
				case "6":
					TagName="拍卖商品";
					break;
				case "7":
					TagName="团购商品";
					break;
				default:
					TagName="";
					break;
			}
			return TagName;
		}		
	}
}
