/*
 * Drives the admin page for software categories by switching on the Action query value. 'manage'
 * shows the category grid, while 'add' and 'modify' hide it and show an edit form whose parent
 * drop-down lists the whole tree. Save posts back to add or update a category according to Action,
 * then sends the browser to the manage view. In the grid view, the top and bottom button pairs
 * share ModifyList and DeleteList. A PreRender handler ties a header checkbox to every row
 * checkbox through a registered client script.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
/// <summary>
/// 创建时间：2005-11-18
/// 功能说明：软件下载管理之软件类别添加、修改操作
/// </summary>
namespace MeltaRo.WebUI.Admin
{
	public class SoftwareCategory : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtCategoryName;//类别名称
		protected System.Web.UI.WebControls.Button btnSave;//保存按钮
		protected System.Web.UI.WebControls.Button btnBack;//返回按钮
		protected System.Web.UI.WebControls.DropDownList ddlSoftCategories;//上级类别列表
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;//类别列表
		protected System.Web.UI.WebControls.TextBox txtCategoryDesc;//类别说明
		protected System.Web.UI.WebControls.CheckBox cbxActive;//是否有效
		protected System.Web.UI.WebControls.Button btnDeleteUp;//删除按钮
		protected System.Web.UI.WebControls.Button btnModifyUp;//修改按钮
		protected System.Web.UI.WebControls.Button btnDeleteDn;//删除按钮
		protected System.Web.UI.WebControls.Button btnModifyDn;//修改按钮
		/// <summary>
		/// 软件目录类对象
		/// </summary>
		private SoftCategoryDB scDB = new SoftCategoryDB();
		/// <summary>
		/// 软件目录Model
		/// </summary>
		private SoftCategoryDetails softCategory = new SoftCategoryDetails();
		/// <summary>
		/// Action is trimmed and lower-cased before matching. A missing Action, or one outside
		/// manage, add and modify, binds nothing on the first request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//第一次加载此页时
			if (!IsPostBack)
			{
				//如果给定了操作类型
				if(Request.QueryString["Action"] != null)
				{
					//获取操作类型
					switch(Request.QueryString["Action"].Trim().ToLower())
					{
						//显示所有类别
						case "manage":
							BindSoftCategoryList();
							break;
						//添加类别
						case "add":
							//隐藏类别列表
							dgCategoryList.Visible = false;
							//绑定下拉框列表
							BindCategoryList();
							break;
						//修改类别
						case "modify":
							//隐藏类别列表
							dgCategoryList.Visible = false;
							//绑定下拉框列表
							BindCategoryList();
							//投递请求信息，绑定类别对象
							softCategory = scDB.GetSoftCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
							//显示类别名称
							this.txtCategoryName.Text = softCategory.CategoryName;
							//显示类别说明
							this.txtCategoryDesc.Text = softCategory.Readme;
							//是否有效
							this.cbxActive.Checked = softCategory.IsActive;
							// In modify mode, a missing or non-numeric CategoryID makes int.Parse
							// throw before the form is filled.
							break;
					}
				}
			}
		}
		/// <summary>
		/// 绑定可选类别
		/// </summary>
		private void BindCategoryList()
		{
			this.ddlSoftCategories.Items.Clear();
			//获得所有类别
			DataTable dt=scDB.GetSortCategories(true);
			//添加作为一级类别项
			ListItem rootLi = new ListItem("作为一级分类","0");
			// The root entry has value 0 and always comes first; choosing it saves the category
			// with parent 0.
			this.ddlSoftCategories.Items.Add(rootLi);
            //当前选中类别，初始为0，即根类别
            string selectedValue = "0";
			//如果给定了请求参数
			if(Request.QueryString["CategoryID"] != null)
			{
                //如果操作方式为修改
                selectedValue = Request.QueryString["CategoryID"];
                // Like Page_Load, this check ignores case and spaces, so any casing of "Modify"
                // preselects the parent.
                if (Request.QueryString["Action"] != null && Request.QueryString["Action"].Trim().ToLower() == "modify") {
                    //将当前选中类别改为父类
                    selectedValue = scDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();
                }
			}
			for(int i=0;i<dt.Rows.Count;i++)
			{
				//类别前的空格，都好控制缩进
				string space="";
				// Indentation follows Depth exactly as in SoftwareAdd, one full-width space per
				// level.
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					//一个空格表示空白宽度
					space+="　";
				}
				ListItem li=new ListItem(space + "├" + dt.Rows[i]["CategoryName"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				this.ddlSoftCategories.Items.Add(li);
				//如果给定了编号
				if(Request.QueryString["CategoryID"] != null)
				{
					//添加选中状态
                    if (dt.Rows[i]["CategoryID"].ToString() == selectedValue)
                    {
						// With CategoryID given, add mode preselects that category as the parent,
						// while modify mode preselects its current parent. For example, editing 7
						// whose parent is 3 selects 3. Without CategoryID the root entry stays
						// selected.
						li.Selected = true;
					}
				}
			}
			dt.Clear();
		}
		/// <summary>
		/// 绑定类别
		/// </summary>
		private void BindSoftCategoryList()
		{
			//获得所有目录
			DataTable dt=scDB.GetSortCategories(true);
			//绑定所有目录
			dgCategoryList.DataSource = dt.DefaultView;
			//显示绑定的目录数据
			dgCategoryList.DataBind();
			//每行类别的鼠标进入、离开事件
			for(int i=0;i<this.dgCategoryList.Items.Count;i++)
			{
				// Hover colours are added row by row after DataBind, because the grid items exist
				// only once binding has run.
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
			dt.Clear();
		}
		#region 控制Datagrid中的控件显示
		/// <summary>
		/// 控制类别列表中删除按钮的显示
		/// </summary>
		/// <param name="sort"></param>
		/// <param name="parentID"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public string GetVisibility(string sort,string parentID,string type)
		{
			//如果要显示按钮
			return "true";
		}
		#endregion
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
			this.btnDeleteUp.Click += new System.EventHandler(this.btnDeleteUp_Click);
			this.btnModifyUp.Click += new System.EventHandler(this.btnModifyUp_Click);
			this.dgCategoryList.PreRender += new System.EventHandler(this.dgCategoryList_PreRender);
			this.btnDeleteDn.Click += new System.EventHandler(this.btnDeleteDn_Click);
			this.btnModifyDn.Click += new System.EventHandler(this.btnModifyDn_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		/// <summary>
		/// Returns to the manage view without saving.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("SoftwareCategory.aspx?Action=Manage");
		}
		/// <summary>
		/// 添加或修改软件类别
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//如果有操作方式
			if(Request.QueryString["Action"] != null)
			{
				//根据操作方式不同，执行不同操作
				switch(Request.QueryString["Action"].Trim().ToLower())
				{
					//添加软件类别
					case "add":
						//添加软件类别
						scDB.AddSoftCategory(this.txtCategoryName.Text,int.Parse(this.ddlSoftCategories.SelectedValue.Trim()),cbxActive.Checked,this.txtCategoryDesc.Text);
						Response.Write(WebUtils.ShowMsg("操作已成功"));
						break;
					//修改软件类别
					case "modify":
						//如果给定了编号
						if(Request.QueryString["CategoryID"] != null)
						{
							// Modify updates the category named by CategoryID, using the parent
							// chosen in the drop-down; without CategoryID only an error message is
							// written.
							int catid = int.Parse(Request.QueryString["CategoryID"]);
							//修改类别信息
							scDB.UpdateSoftCategory(catid,this.txtCategoryName.Text,int.Parse(this.ddlSoftCategories.SelectedValue),cbxActive.Checked,this.txtCategoryDesc.Text);
							Response.Write(WebUtils.ShowMsg("操作已成功"));
						}
						// 没给定编号，显示错误
						else
						{
							Response.Write(WebUtils.ShowMsg("请重新操作"));
						}
						// After either branch, and for any other non-null Action, the redirect to
						// the manage view is written; with no Action at all, Save writes nothing.
						break;
				}
				//返回执行操作
				Response.Write(WebUtils.Redirect("SoftwareCategory.aspx?Action=Manage"));
			}
		}
		private void dgCategoryList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				//在表头加上全选按钮
				
				//取得表头
				foreach (DataGridItem Item1 in this.dgCategoryList.Controls[0].Controls)
				{
					//锁定表头，给表头添加脚本
					if(Item1.ItemType != ListItemType.Header)
					{
						// The grid's first child control holds its rows, header included. Every
						// row but the header is skipped, and the loop breaks once the header is
						// wired.
						continue;
					}
					//取得表头的CheckBox按钮控制器
					CheckBox chkHeader = (CheckBox)Item1.FindControl("chkAll");
					//给CheckBox按钮控制器的OnClick事件设置脚本.脚本中设置数据行中所有数据行的CheckBox按钮控制器都和这个按钮控制器的Checked属性相同
					StringBuilder sb=new StringBuilder("<script language='javascript'> \n");
					sb.Append("    function checkStatus() { \n");
					sb.Append("        var bAll = true; \n");
					// The generated function copies the header checkbox state into each row's
					// chkItem by client id, one statement per grid row, so three rows give three
					// assignments.
					sb.Append("        bAll = document.all('" + chkHeader.ClientID + "').checked; \n");
					for(int i=0;i < this.dgCategoryList.Items.Count;i++)
					{
						//循环目录中数据行，并且给数据行的checkbox按钮设置相应的值
						sb.Append("        document.all('" + this.dgCategoryList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
					}
					sb.Append("    } \n");
					sb.Append("</script> \n");
					//注册客户端脚本
					if(!Page.IsClientScriptBlockRegistered("checkStatus")){
						Page.RegisterClientScriptBlock("checkStatus",sb.ToString());
					}
					chkHeader.Attributes.Add("onclick","checkStatus()");
					break;
				}
			}
			catch//如果期间操作出现错误提示错误信息
			{
				// Any exception above, such as a missing chkAll or chkItem control, ends here: a
				// message is written and the browser goes back one page.
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
		/// <summary>
		/// 顶部菜单修改按钮，保存修改内容
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnModifyUp_Click(object sender, System.EventArgs e)
		{
			ModifyList();
		}
		#region 底部菜单操作
		/// <summary>
		/// 底部菜单修改按钮，保存修改内容，相当于顶部菜单修改
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnModifyDn_Click(object sender, System.EventArgs e)
		{
			ModifyList();
		}
		/// <summary>
		/// 此按钮工作，针对顶部菜单或底部菜单
		/// </summary>
		private void ModifyList()
		{
			//逐一取出每个列表项的值，并做保存
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				//取出排序文本框控件
				TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
				//取出类别名称文本框控件
				TextBox txtName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
				//取出是否有效复选框控件
				CheckBox cbxIsActive = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");
				//更改类别信息
				scDB.UpdateSoftCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()),txtName.Text,int.Parse(txtSort.Text.Trim()),cbxIsActive.Checked);
			}
			// Each grid row is saved from its txtSort, categoryName and isActive controls, keyed
			// by DataKeys[i]. A non-numeric sort value throws mid-loop, leaving the earlier rows
			// already saved. After the loop the parent drop-down is rebuilt.
			BindCategoryList();
		}
		#endregion
		/// <summary>
		/// 顶部删除按钮，删除操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDeleteUp_Click(object sender, System.EventArgs e)
		{
			//删除操作
			DeleteList();
		}
		/// <summary>
		/// 底部删除按钮，删除操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDeleteDn_Click(object sender, System.EventArgs e)
		{
			DeleteList();
		}
		/// <summary>
		/// 此按钮工作，针对顶部菜单或底部菜单
		/// </summary>
		private void DeleteList()
		{
            // Both delete buttons end here and only show a notice; no category is removed.
            Response.Write(WebUtils.ShowMsg("暂不提供删除类别功能"));
		}
	}
}
