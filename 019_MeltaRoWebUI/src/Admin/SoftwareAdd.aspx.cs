/*
 * Serves the admin form that creates a software entry or edits one, choosing the mode by whether
 * the SoftID query value is present. Page_Load loads the record into softInfo when SoftID is
 * given. On the first request only, it fills the text boxes and calls the Bind methods, which
 * build each choice list from the comma-separated lists in the download configuration and
 * preselect the record's values. On Save, btnSave_Click reads the controls back and joins
 * multi-choice lists into comma-separated strings. It then updates the record, or adds a new one
 * and passes its id to UpdateSoftLinks together with the temporary id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
/// <summary>
/// 管理后台软件操作页面
/// 创建时间：2005-11-21
/// 功能说明：完成软件添加、修改功能。
/// </summary>
namespace MeltaRo.WebUI.Admin
{
	public class SoftwareAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtSoftwareName;//软件名称
		protected System.Web.UI.WebControls.TextBox txtSoftwareVersion;//软件版本
		protected System.Web.UI.WebControls.DropDownList ddlSoftCategories;//类别
		protected System.Web.UI.WebControls.Button btnSave;//保存按钮
		protected System.Web.UI.WebControls.TextBox txtSoftSize;//软件大小
		protected System.Web.UI.WebControls.CheckBoxList cblSystems;//支持操作系统
		protected System.Web.UI.WebControls.TextBox Textbox4;//操作系统（自定义）
		protected System.Web.UI.WebControls.RadioButton rbtKB;//KB大小
		protected System.Web.UI.WebControls.RadioButton rbtMB;//MB大小
		protected System.Web.UI.WebControls.CheckBox cbxCommend;//推荐软件
		protected System.Web.UI.WebControls.CheckBox cbxTop;//置顶显示
		protected System.Web.UI.WebControls.TextBox txtAuthorWebsite;//作者Url
		protected System.Web.UI.WebControls.TextBox txtAuthorEmail;//应用作者Email
		protected System.Web.UI.WebControls.TextBox txtRegisterUrl;//注册网址
		protected System.Web.UI.WebControls.TextBox txtLogo;//加警图片
		protected System.Web.UI.WebControls.TextBox txtSoftwareDesc;//软件简介
		protected System.Web.UI.WebControls.RadioButtonList rblSoftwareLevel;//软件评级
		protected System.Web.UI.WebControls.RadioButtonList rblLicenceType;//授权类型
		protected System.Web.UI.WebControls.RadioButtonList rblSoftwareType;//软件类型
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.CheckBoxList cbxSoftwareLanguages;
		//下载链接
		protected System.Web.UI.WebControls.TextBox txtLinkNum;
		
		protected System.Web.UI.WebControls.TextBox txtImages;
		
		/// <summary>
		/// 软件配置
		/// </summary>
		private SoftDownConfigDB softConfigDB = new SoftDownConfigDB();
		/// <summary>
		/// 软件操作
		/// </summary>
		private SoftInfoDB siDB = new SoftInfoDB();
		/// <summary>
		/// 软件Model
		/// </summary>
		private SoftInfoDetails softInfo = new SoftInfoDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			//如果给出了商品编号，加载商品数据
			if(Request.QueryString["SoftID"] != null)
			{
				// This runs before the IsPostBack check, so every request carrying SoftID fetches
				// the record, and the Bind methods read it to preselect values. int.Parse throws
				// when SoftID is not a number.
				softInfo = siDB.GetSoftInfoDetails(int.Parse(Request.QueryString["SoftID"]));
			}
			//如果是第一次加载
			if(!IsPostBack)
			{
				//如果给定了商品编号，显示之
				if(Request.QueryString["SoftID"] != null)
				{
					//显示软件标题
					txtSoftwareName.Text = softInfo.SoftName;
					//显示软件介绍
					txtSoftwareDesc.Text = softInfo.Content;
					//显示软件版本
					txtSoftwareVersion.Text = softInfo.SoftVer;
					//显示软件大小
					txtSoftSize.Text = softInfo.SoftSize.ToString();
					//显示作者网址
					txtAuthorWebsite.Text = softInfo.SoftFrom;
					//显示作者邮箱
					txtAuthorEmail.Text = softInfo.AuthorEmail;
					//显示注册网址
					txtRegisterUrl.Text = softInfo.RegURL;
					//显示图片地址
					txtImages.Text = softInfo.Images;
					txtLogo.Text = softInfo.SoftViewImg;
					//是否推荐
					cbxCommend.Checked = softInfo.IsCommend;
					//显示首页
					cbxTop.Checked = softInfo.IsTop;
					//显示下载地址
					SoftLinkDB sldb = new SoftLinkDB();
					// In edit mode the box shows how many links are stored for this software; a
					// new entry starts at 1.
					txtLinkNum.Text = sldb.GetSoftLinkCount(softInfo.SoftID).ToString();
				}
				else
				{
					txtLinkNum.Text = "1";
				}
				//绑定软件类别
				BindSoftwareCategoryList();
				//绑定软件支持系统
				BindSoftwareSystem();
				//绑定软件评级
				BindSoftwareLevel();
				//绑定软件授权方式
				BindLicenceType();
				//绑定软件类型
				BindSoftwareType();
				//绑定软件开发语言
				BindSoftwareLanguage();
			}
		}
		/// <summary>
		/// 绑定类别下拉框列表
		/// </summary>
		private void BindSoftwareCategoryList()
		{
			SoftCategoryDB softBD = new SoftCategoryDB();
			this.ddlSoftCategories.Items.Clear();
			DataTable dt=softBD.GetSortCategories(true);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string space="";
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					space+="　";
				}
				ListItem li=new ListItem(space + "├" + dt.Rows[i]["CategoryName"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				this.ddlSoftCategories.Items.Add(li);
				//如果给定了编号
				if(Request.QueryString["SoftID"] != null)
				{
					//添加选中状态
					if(dt.Rows[i]["CategoryID"].ToString() == softInfo.CategoryID.ToString())
					{
						li.Selected = true;
					}
				}
			}
            // The table is only needed to build the items, so its rows are cleared once the loop
            // is done.
            dt.Clear();
		}
		/// <summary>
		/// 绑定支持系统类型
		/// </summary>
		private void BindSoftwareSystem()
		{
			cblSystems.Items.Clear();
			//配置参数对象
			SoftDownConfigDetails softConfig = softConfigDB.GetSoftDownConfig();
			//所有的支持系统
			string[] allSystems = softConfig.System.Split(',');
			//当前软件支持的系统
			string[] curUseSystems;
			//1.第一次执行，选中默认系统
			//2.符合条件的值用对象来承载
			if(Request.QueryString["SoftID"] == null)
			{
				// A new entry starts with the configured default systems checked; an edit starts
				// with the systems stored on the record.
				curUseSystems  = softConfig.DefaultSystem.Split(',');
			}
			else
			{
				curUseSystems = softInfo.System.Split(',') ;
			}
			foreach(string sys in allSystems)
			{
				ListItem li;
				li = new ListItem(sys,sys);
				//是否选中
				bool isCurrent=false;
				foreach(string cu in curUseSystems)
				{
					// 与当前支持系统相同，则选中
					if(sys.Trim().ToLower() == cu.Trim().ToLower())
					{
						isCurrent = true;
					}
				}
				//设置选中状态
				li.Selected = isCurrent;
				//添加到控件
				this.cblSystems.Items.Add(li);
			}
		}
		/// <summary>
		/// 绑定软件评级
		/// </summary>
		private void BindSoftwareLevel()
		{
			rblSoftwareLevel.Items.Clear();
			// There are five choices, 1 to 5 stars. New entries default to 3 and edits select the
			// stored Rank; a Rank outside 1 to 5 leaves no star selected.
			int level = Request.QueryString["SoftID"] != null ? softInfo.Rank : 3;
			for(int i=1; i<6; i++)
			{
				ListItem li = new ListItem(i.ToString()+"星",i.ToString());
				if(i == level)
				{
					li.Selected = true;
				}
				rblSoftwareLevel.Items.Add(li);
			}
		}
		/// <summary>
		/// 绑定授权方式
		/// </summary>
		private void BindLicenceType()
		{
			this.rblLicenceType.Items.Clear();
			//软件下载模块配置信息对象
			SoftDownConfigDetails softConfig = softConfigDB.GetSoftDownConfig();
			//所有的授权类型
			string[] allLicenceTypes = softConfig.LicenceType.Split(',');
			//当前已选的授权类型
			string[] curUseLicenceTypes;
			if(Request.QueryString["SoftID"] == null)
			{
				// Splitting an empty string yields one empty element, so on a new entry no licence
				// type is preselected unless the configured list itself contains an empty entry.
				curUseLicenceTypes  = "".Split(',');
			}
			else
			{
				curUseLicenceTypes = softInfo.LicenceType.Split(',') ;
			}

			foreach(string type in allLicenceTypes)
			{
				ListItem li;
				li = new ListItem(type,type);
				foreach(string cu in curUseLicenceTypes)
				{
					// Unlike the system list, this match ignores case but not surrounding spaces.
					if(cu.ToLower() == type.ToLower())
					{
						li.Selected = true;
					}
				}
				this.rblLicenceType.Items.Add(li);
			}
		}
		/// <summary>
		/// 绑定软件类型
		/// </summary>
		private void BindSoftwareType()
		{
			this.rblSoftwareType.Items.Clear();
			//软件下载模块配置信息对象
			SoftDownConfigDetails softConfig = softConfigDB.GetSoftDownConfig();
			//所有的软件类型
			string[] allSoftwareTypes = softConfig.SoftwareType.Split(',');
			//当前已选的软件类型
			string[] curUseSoftwareTypes;
			if(Request.QueryString["SoftID"] == null)
			{
				// As with licence types, a new entry gets nothing preselected and an edit selects
				// the stored SoftType.
				curUseSoftwareTypes  = "".Split(',');
			}
			else
			{
				curUseSoftwareTypes = softInfo.SoftType.Split(',') ;
			}

			foreach(string type in allSoftwareTypes)
			{
				ListItem li;
				li = new ListItem(type,type);
				foreach(string cu in curUseSoftwareTypes)
				{
					if(cu.ToLower() == type.ToLower())
					{
						li.Selected = true;
					}
				}
				this.rblSoftwareType.Items.Add(li);
			}
		}
		/// <summary>
		/// 绑定软件开发语言
		/// </summary>
		private void BindSoftwareLanguage()
		{
			this.cbxSoftwareLanguages.Items.Clear();
			//软件下载模块配置信息对象
			SoftDownConfigDetails softConfig = softConfigDB.GetSoftDownConfig();
			//所有的软件语言
			string[] allSoftwareLanguages = softConfig.SoftwareLanguage.Split(',');
			//当前已选的软件语言
			string[] curUseSoftwareLanguages;
			if(Request.QueryString["SoftID"] == null)
			{
				// Same rule again: nothing preselected for a new entry, and the stored Lang values
				// for an edit.
				curUseSoftwareLanguages  = "".Split(',');
			}
			else
			{
				curUseSoftwareLanguages = softInfo.Lang.Split(',') ;
			}

			foreach(string type in allSoftwareLanguages)
			{
				ListItem li;
				li = new ListItem(type,type);
				foreach(string cu in curUseSoftwareLanguages)
				{
					if(cu.ToLower() == type.ToLower())
					{
						li.Selected = true;
					}
				}
				this.cbxSoftwareLanguages.Items.Add(li);
			}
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
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		/// <summary>
		/// 保存软件信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//软件类别操作
			SoftCategoryDB softCategoryDB = new SoftCategoryDB();
			//获得所有所填写数据，为添加或修改软件提供数据
			//软件名称
			string softName = this.txtSoftwareName.Text.Trim();
			//软件版本
			string softVer = this.txtSoftwareVersion.Text.Trim();
			//软件类别
			int categoryId = int.Parse(this.ddlSoftCategories.SelectedValue);
			//获得所选择的类别名称
			string categoryName = softCategoryDB.GetSoftCategoryDetails(categoryId).CategoryName;

			//软件大小
			int softSize = rbtMB.Checked ? int.Parse(this.txtSoftSize.Text.Trim())*1024 : int.Parse(this.txtSoftSize.Text.Trim());
			//支持操作系统 
			string system = "";
			// The size above is multiplied by 1024 when MB is chosen, so '2' becomes 2048 and a
			// non-numeric size throws. Here the checked systems are joined in list order, e.g.
			// 'Win7,Linux,', and the trailing comma is cut below.
			foreach(ListItem li in this.cblSystems.Items)
			{
				//如果被选中，找到其值，添加到字符串
				if(li.Selected)
				{
					// The item text equals its value, since both were built from the same
					// configured string.
					system+=li.Text + ",";
				}
			}
			//截去最右端一个逗号
			system = system.Length > 0 ? system.Remove(system.Length-1,1) : "";
			//软件等级
			int softRank = int.Parse(this.rblSoftwareLevel.SelectedValue);
			//授权方式
			string licenceType = this.rblLicenceType.SelectedValue.Trim();
			//软件类型
			string softType = this.rblSoftwareType.SelectedValue.Trim();
			//开发语言
			string softLanguage = "";
			// Languages are joined the same way; with nothing checked the result is an empty
			// string.
			foreach(ListItem li in this.cbxSoftwareLanguages.Items)
			{
				if(li.Selected)
				{
					softLanguage+=li.Text + ",";
				}
			}
			softLanguage = softLanguage.Length > 0 ? softLanguage.Remove(softLanguage.Length-1,1) : "";
			//是否推荐
			bool isCommend = this.cbxCommend.Checked;
			//是否置顶
			bool isTop = this.cbxTop.Checked;
			//作者网址
			string authorWebsite = this.txtAuthorWebsite.Text;
			//作者Email
			string authorEmail = this.txtAuthorEmail.Text;		
			//注册网址
			string regUrl = this.txtRegisterUrl.Text;
			//加警信息
			string logo = this.txtImages.Text;
			//图片地址
			string images = this.txtLogo.Text;
			//软件简介
			string readme = this.txtSoftwareDesc.Text;
						
			//添加或修改操作所需变量
			SoftInfoDB softInfoDB = new SoftInfoDB();
			// sid is assigned only in the add branch.
			int sid;
			SoftLinkDB softLinkDB;
			ShoppingCartDB scDB;
			//如果是在修改状态
			if(Request.QueryString["SoftID"] != null)
			{
				//修改数据表中的信息
				softInfoDB.UpdateSoftInfo(int.Parse(Request.QueryString["SoftID"]),
					softName,softVer,readme,logo,
					images,authorWebsite,licenceType,softLanguage,
					softType,softSize,system,softRank,WebUtils.CurrentUser.Name,
					isCommend,isTop,
					categoryId,categoryName,regUrl,authorEmail);
			}
			else
			{
				//将软件信息添加到数据库中，并返回改软件的安全号码
				sid = softInfoDB.AddSoftInfo(softName,softVer,readme,
					logo,images,authorWebsite,licenceType,
					softLanguage,softType,softSize,system,softRank,
					DateTime.Now,0,DateTime.Now,0,DateTime.Now,0,
					DateTime.Now,0,WebUtils.CurrentUser.Name,true,isCommend,
					50,0,isTop,0,categoryId,categoryName,regUrl,
					authorEmail,1);
				//更新软件下载链接
				softLinkDB = new SoftLinkDB();
				scDB = new ShoppingCartDB();
				// The new id and the temporary id go to UpdateSoftLinks. SoftwareLinks.aspx stores
				// links under that temporary id while sid is 0, before the software record exists.
				softLinkDB.UpdateSoftLinks(sid,scDB.GetTempID());
			}
			// Both strings from WebUtils are written to the response, the message first and then
			// the redirect to the software list.
			Response.Write(WebUtils.ShowMsg("操作成功"));
			Response.Write(WebUtils.Redirect("Software.aspx"));
		}
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// Leaves the form without saving anything.
			Response.Redirect("Software.aspx");
		}
	}
}
