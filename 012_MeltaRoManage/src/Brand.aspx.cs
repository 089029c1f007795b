/*
 * Adds, edits and lists brands, as chosen by the "action" query value. "Add" shows an empty form,
 * "Modify" loads the brand named by "BrandID", and "Manage" hides the rich-text editors and fills
 * dgList. On every first load the category list box is built; for an existing brand it preselects
 * the categories linked to it, using the BrandID that BindInfo left in the detail field. Saving
 * checks the name and logo, joins the chosen category IDs and then adds or updates; deleting
 * removes the brand's logo file first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	///		Brand 的摘要说明。
	/// </summary>
	public class Brand : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected Label lbTitle;
		protected TextBox txtName;
		protected ListBox lbxCategories;
		protected HtmlInputFile fileLogo;
		protected TextBox txtDescription;
		protected FreeTextBoxControls.FreeTextBox ftbAfterService;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected Button btnSave;
		protected Button btnCancel;
		protected DataGrid dgList;

		/// <summary>
		/// Filled by BindInfo in Modify mode; otherwise it stays a new BrandDetails, whose BrandID
		/// BindParentCategory still uses for the preselection check.
		/// </summary>
		private BrandDetails detail = new BrandDetails();
		private BrandDB brand = new BrandDB();
		/// <summary>
		/// Smallest and largest sort values of the listed brands, set by BindBrand before binding
		/// and read by GetVisible; both fall back to "1".
		/// </summary>
		private string topSort = "1";
		private string bottomSort = "1";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(CurrentAdmin.Powers.Brand);
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				ftbAfterService.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+ config.Path +"upload/BrandAD";
				ftbAD.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+ config.Path +"upload/BrandAD";
				switch(Request.QueryString["action"]) 
				{
					case "Add":
						lbTitle.Text = "添加品牌";
						break;
					case "Modify":
						lbTitle.Text = "修改品牌";
						BindInfo();
						break;
					case "Manage":
						lbTitle.Text = "管理品牌";
						ftbAfterService.Visible = false;
						ftbAD.Visible = false;
						BindBrand();
						break;
				}
				BindParentCategory();
			}
		}
		/// <summary>
		/// 编辑时绑定现有数据
		/// </summary>
		private void BindInfo()
		{
			detail = brand.GetBrandDetails(int.Parse(Request.QueryString["BrandID"])); 
			this.txtName.Text = detail.BrandName;
			this.txtDescription.Text = detail.Description;
			this.ftbAfterService.Text = detail.AfterService;
			this.ftbAD.Text = detail.AD;
		}
		/// <summary>
		/// 绑定品牌列表
		/// </summary>
		private void BindBrand()
		{
			string minMaxSort = brand.GetMinMaxSort();
			try
			{
				// GetMinMaxSort returns "min|max": for "3|17", topSort becomes "3" and bottomSort
				// "17". If the string has no '|', the second index throws inside the try and
				// bottomSort keeps its default.
				topSort = minMaxSort.Split('|')[0];
				bottomSort = minMaxSort.Split('|')[1];
			}
			catch{}
			dgList.DataSource = brand.GetBrandsBySort();
			dgList.DataBind();
			for(int i = 0 ; i < dgList.Items.Count ; i++ )
			{
				dgList.Items[i].Attributes.Add("onMouseOver","style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","style.backgroundColor='#ffffff'");
			}
		}

		/// <summary>
		/// Returns "hidden" for the "U" control of the first-sorted brand, and for any other type's
		/// control on the last-sorted brand; everything else is "visible". With topSort "3",
		/// GetVisible("3","U") gives "hidden", while GetVisible("3","D") gives "visible" unless
		/// bottomSort is also "3".
		/// </summary>
		public string GetVisible(string sort,string type)
		{
			string visible = "visible";
			if(type == "U")
			{
				if(sort == topSort)
				{
					visible = "hidden";
				}
			}
			else
			{
				if(sort == bottomSort)
				{
					visible = "hidden";
				}
			}
			return visible;
		}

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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

		}
		#endregion
		/// <summary>
		/// 保存按钮事件 员工操作：添加/编辑品牌
		/// 作用：获取参数-->检查名称是否已经存在-->获取选中的品牌可用分类-->添加/编辑品牌
		/// </summary>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(this.txtName.Text.Trim() == "")
			{
				Utils.ShowMsg2(this, "必须填写品牌名称");
				return;
			}
			int param = (Request.QueryString["BrandID"] == null) ? 0 : int.Parse(Request.QueryString["BrandID"]);
			if(brand.IsBrandNameExist(this.txtName.Text.Trim(),param))
			{
				Utils.ShowMsg2(this, "此品牌名称已经存在");
				return;
			}
			// The image check runs only when a file was actually posted; with no upload the
			// default or existing logo is kept.
			if(fileLogo.PostedFile.ContentLength > 0) //如果上传文件
			{
				if(!Utils.IsImage(fileLogo.PostedFile)) //判断文件是否是图片
				{
					Utils.ShowMsg2(this, "logo 图片格式错误");
					return;
				}
			}
	
			string CategoryIDStr = "";
			foreach(ListItem item in this.lbxCategories.Items)
			{
				if(item.Selected == true)
				{
					// Selected category IDs are joined with a trailing comma that is then cut off:
					// selecting 3 and 7 gives "3,7," and then "3,7". An empty selection stays "".
					CategoryIDStr = CategoryIDStr + item.Value + ",";
				}
			}
			//去掉,
			if(CategoryIDStr != "")
			{
				CategoryIDStr = CategoryIDStr.Remove(CategoryIDStr.Length - 1 , 1);
			}
			if(Request.QueryString["BrandID"] == null)//添加
			{
				string strFileName = "nopic.gif";
				if(fileLogo.PostedFile.ContentLength != 0)
				{
					// Stored names are "Logo_" plus a yyMMddhhmmss timestamp plus the uploaded
					// file's own name, saved under ../Upload/BrandLogo. Without an upload the
					// shared "nopic.gif" is used.
					strFileName = "Logo_" + System.DateTime.Now.ToString("yyMMddhhmmss") +  System.IO.Path.GetFileName(fileLogo.PostedFile.FileName);
					fileLogo.PostedFile.SaveAs(Server.MapPath("../Upload/BrandLogo/" + strFileName));
				}
				brand.AddBrand(this.txtName.Text.Trim(),strFileName,this.txtDescription.Text.Trim(),1,CategoryIDStr,ftbAfterService.Text.Trim(),ftbAD.Text);
				Utils.ShowMsg2(this, "添加成功");
			}
			else//更新
			{
				string strFileName = "";
				//取得品牌详细信息
				BrandDetails detail = brand.GetBrandDetails(int.Parse(Request.QueryString["BrandID"]));
				//uploadfile change
				if(fileLogo.PostedFile.ContentLength != 0)
				{
					strFileName = "Logo_" + System.DateTime.Now.ToString("yyMMddhhmmss") +  System.IO.Path.GetFileName(fileLogo.PostedFile.FileName);
					fileLogo.PostedFile.SaveAs(Server.MapPath("../Upload/BrandLogo/" + strFileName));
					// The new file is saved before the old one is removed, and the shared
					// "nopic.gif" is never deleted.
					if(detail.Logo != "nopic.gif" && System.IO.File.Exists(Server.MapPath("../Upload/BrandLogo/" + detail.Logo)))
					{
						System.IO.File.Delete(Server.MapPath("../Upload/BrandLogo/" + detail.Logo));
					}
				}else
				{
					strFileName = detail.Logo;
				}
				brand.UpdateBrand(int.Parse(Request.QueryString["BrandID"]),this.txtName.Text.Trim(),strFileName,this.txtDescription.Text,CategoryIDStr,this.ftbAfterService.Text.Trim(),this.ftbAD.Text);
				Utils.ShowMsg2(this, "修改成功");

			}
		}

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The row's DataKeys entry gives the brand ID. The logo file is removed before the
			// record so its name can still be read.
			string id =this.dgList.DataKeys[e.Item.ItemIndex].ToString();
			string logo = brand.GetBrandDetails(int.Parse(id)).Logo;
			if(logo != "nopic.gif")
			{
				if(System.IO.File.Exists(Server.MapPath("../Upload/BrandLogo/" + logo)))
				{
					System.IO.File.Delete(Server.MapPath("../Upload/BrandLogo/" + logo));
				}
			}
			brand.DeleteBrand(int.Parse(id));
			BindBrand();
		}

		private void BindParentCategory()
		{
			this.lbxCategories.Items.Clear();
			CategoryDB cate = new CategoryDB();
			DataTable dt = cate.GetSortCategories(0,true,false,false,false,false,false);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string str="";
				// Each category name is indented by one full-width space per Depth level and
				// prefixed with "├". A Depth 2 category therefore appears as two spaces followed
				// by "├Name".
				for(int n=0;n<int.Parse(dt.Rows[i]["Depth"].ToString());n++)
				{
					str+="　";
				}
				ListItem item=new ListItem(str+"├"+dt.Rows[i]["Name"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				this.lbxCategories.Items.Add(item);
				if(Request.QueryString["BrandID"] != null)
				{
					CatProductDB db = new CatProductDB();
					if(db.IsCatBrandExist(int.Parse(dt.Rows[i]["CategoryID"].ToString()),detail.BrandID))
					{
						item.Selected = true;
					}
				}
			}
			dt.Clear();
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Brand.aspx?action=Manage");
		}	
	}
}
