/*
 * Form for adding or editing a video category. A first load always fills the parent drop-down,
 * then loads the category named by CatID if one is given and selects its current parent. Save adds
 * a category when CatID is absent; otherwise it updates it and also calls UpdateCategoryNo when
 * the chosen parent's number differs from the stored ParentNo. After a successful save, the
 * drop-down is rebuilt and the chosen parent reselected.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// VideoCatAdd 的摘要说明。
	/// </summary>
	public class VideoCatAdd : AdminBase
	{
		protected System.Web.UI.WebControls.Label lblTitleInfo;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.RadioButtonList rblStatus;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
	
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

		/// <summary>
		/// Created per page instance and shared by every method here.
		/// </summary>
		VideoCatDB vcDB = new VideoCatDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				BindParentCategory();
				if (Request.QueryString["CatID"] != null)
				{
                    VideoCatDetails vcDetail = vcDB.GetVideoCatDetails(int.Parse(Request.QueryString["CatID"]));
					this.txtTitle.Text = vcDetail.Name;
					this.rblStatus.SelectedValue = vcDetail.Status.ToString();
          // Setting SelectedValue throws when the value is not in the list; the exception is
          // swallowed so the page still loads with the first option selected.
          try{
            ddlCategory.SelectedValue = vcDB.GetCategoryID(vcDetail.ParentNo).ToString();
          }catch{}
				}
			}

		}
		

		/// <summary>
		/// 绑定父分类
		/// </summary>
		private void BindParentCategory()
		{
			string CatID = "";
			if(Request.QueryString["CatID"]!=null)
			{
				CatID = Request.QueryString["CatID"];
			}
			this.ddlCategory.Items.Clear();
			// CatID is passed on so the listing can take the category being edited into account;
			// it is empty for a new category.
			DataTable dt = vcDB.GetSortCategories(0, -1, CatID, false);
			// "0" is the top-level choice and comes first, so it is the default.
			ListItem liall = new ListItem("作为一级分类", "0");
			ddlCategory.Items.Add(liall);
			for (int i=0; i<dt.Rows.Count; i++ ) 
			{
				string strTemp = "";
				for (int k=0; k<(Int32)dt.Rows[i]["Depth"]*1; k++)
				{
					strTemp += "　";
				}
				// Each option is indented by one full-width space per Depth level, with the
				// VideoCatID as its value.
				ListItem li = new ListItem(strTemp + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["VideoCatID"].ToString());
				ddlCategory.Items.Add(li);
			}
			dt.Clear();
		}
		/// <summary>
		/// 保存
		/// </summary>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			string strTitle = this.txtTitle.Text.Trim();
			int ParentCategoryID = int.Parse(ddlCategory.SelectedValue);
            int Status = int.Parse(rblStatus.SelectedValue);
			int res = 0;
            if (Request.QueryString["CatID"] == null)
            {
                res = vcDB.AddVideoCat(txtTitle.Text.Trim(), ParentCategoryID, 0, 0, Status);
            }
            else
            {
                // 修改视频分类
				VideoCatDetails vcDetail =vcDB.GetVideoCatDetails(int.Parse(Request.QueryString["CatID"]));
                // The details were read before this update, so ParentNo still holds the old
                // parent's number for the comparison below.
                res = vcDB.UpdateVideoCat(int.Parse(Request.QueryString["CatID"]), strTitle, ParentCategoryID, Status);
				// Renumbering is only requested when the parent has actually changed.
				if(vcDB.GetCategoryNo(ParentCategoryID) != vcDetail.ParentNo) 
				{
					vcDB.UpdateCategoryNo(
						vcDetail.VideoCatID, 
						ParentCategoryID, 
						MeltaRo.Common.Utils.MAX_VALUE);
				}
            }
            // Nothing is shown when res is 0 or less.
            if (res > 0)
            {
				MeltaRo.Common.Utils.ShowMsg2(this, "操作成功");
				// Rebuilt so the list reflects the saved name and position, then the chosen parent
				// is reselected under the same swallow-on-failure rule as on load.
				BindParentCategory();
				try{
					ddlCategory.SelectedValue = ParentCategoryID.ToString();
				}catch{}
			}
		}
	}
}
