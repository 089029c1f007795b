/*
 * A side-navigation control for product categories. BindLeftNav picks a category from CatID, or
 * from currentCatID when only PID is present. If that category is at depth 2, it moves to the
 * parent. It then loads that category's sorted children into dtCategories and binds them to
 * rptSubNav. GetSubCategory filters the same table by ParentNo, and SelectedClass compares an id
 * with currentCatID. Separately, SetHtCategory fills htCategory from CategoryDir.DirTable, which
 * GetCategoryString then uses to walk a category tree, appending bracketed text to the shared sb.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Text;
using MeltaRo.Entity;
using System.Collections.Generic;

namespace MeltaRo.WebUI.Modules
{
    public partial class LeftNav : UserControlBase
    {
        protected Repeater rptTopCategory;
        protected Repeater rptSubNav;
        public string categoryname = "";
        /// <summary>
        /// The host must set this before BindLeftNav when the query has PID but no CatID, because
        /// int.Parse(null) throws. It is also the id that SelectedClass treats as selected.
        /// </summary>
        public string currentCatID = null;
        /// <summary>
        /// This stays null until SetHtCategory runs, and GetCategoryString needs it.
        /// </summary>
        protected Hashtable htCategory;

        public DataTable dtCategories = new DataTable();
        /// <summary>
        /// This builder is shared by every GetCategoryString call, including recursive ones, and
        /// nothing in this control clears it.
        /// </summary>
        protected StringBuilder sb = new StringBuilder();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
            }
        }


        public void SetHtCategory()
        {
            htCategory = CategoryDir.DirTable;
        }
        /// <summary>
        /// 取得子类节点
        /// </summary>
        /// <param name="categoryDetail"></param>
        public void GetCategoryString(CategoryDetail categoryDetail, bool InNav, bool IsActive, bool isShow)
        {
            StringBuilder child = new StringBuilder();

            // Every id in ChildList must be a key in htCategory, because a missing key gives null
            // and the property reads below throw. A child is written only when its InNav, IsActive
            // and IsShow are all "1".
            for (int i = 0; i < categoryDetail.ChildList.Count; i++)
            {
                CategoryDetail subDetail = (CategoryDetail)htCategory[string.Format("{0}", categoryDetail.ChildList[i])];
                if (!"1".Equals(subDetail.InNav) || !"1".Equals(subDetail.IsActive) || !"1".Equals(subDetail.IsShow))
                    continue;
                sb.Append("[\"");
                sb.Append(subDetail.Name);
                // A "->" suffix on the name marks a child that has children of its own.
                sb.Append(int.Parse(subDetail.Child) > 0 ? "->\",\"" : "\",\"");
                sb.Append(subDetail.CategoryNo);
                sb.Append("\",");
                // A child with its own children adds an opening entry with its CategoryNo to the
                // local child builder. The recursion then appends that subtree straight to sb
                // before the next sibling is handled.
                if (subDetail.ChildList.Count > 0)
                {
                    child.Append("[\"");
                    child.Append(subDetail.CategoryNo);
                    child.Append("\",");
                    GetCategoryString(subDetail, InNav, IsActive, isShow);
                }

            }
            // This drops the trailing comma and closes the list. For example, one visible child
            // named X with number 12 gives ["X","12"],. When no child was appended, the call
            // removes the last character already in sb, and on an empty sb it throws.
            sb.Remove(sb.Length - 1, 1);
            sb.Append("],");
            sb.Append(child);
            child.Length = 0;
        } public void BindLeftNav(bool isOnlyFirst)
        {
            #region 取左边导航类别
            CategoryDB cAdmin = new CategoryDB();

            int parentCatID = 0;
            // CatID takes priority over PID, and neither present means category 0.
            if (Request.QueryString["CatID"] != null)
            {
                parentCatID = int.Parse(Request.QueryString["CatID"]);
            }
            else if (Request.QueryString["PID"] != null)
            {
                parentCatID = int.Parse(currentCatID);
            }
            


            CategoryDetails categoryDetails = new CategoryDetails();
            categoryDetails = cAdmin.GetCategoryDetails(parentCatID);
            categoryname = categoryDetails.Name;

            decimal d = categoryDetails.ParentNo;
            // A depth-2 category is replaced by its parent, found through ParentNo, and its name
            // replaces categoryname. The parent lookup must return at least one row.
            if (categoryDetails.Depth == 2)
            {
                DataTable dtparent = CategoryDB.GetParentCatInfo(d);
                parentCatID = Common.Utils.Parse<int>(dtparent.Rows[0]["CategoryID"]);
                categoryname = Common.Utils.Parse<string>(dtparent.Rows[0]["Name"]);
            }
            
            dtCategories = cAdmin.GetSortCategories(parentCatID, false,false, true, true, false, true);

                  rptSubNav.DataSource = dtCategories.DefaultView;
                  rptSubNav.DataBind();
                  // Dispose does not clear the table's rows, so GetSubCategory can still select
                  // from dtCategories afterwards.
                  dtCategories.Dispose();
            #endregion
        }
        /// <summary>
        /// 设置样式
        /// </summary>
        public bool SelectedClass(string catID)
        {
            bool isSelected = false;

            if (currentCatID != null)
            {
                // Ids are compared as strings, so "5" and "05" do not match.
                if (currentCatID == catID)
                {
                    isSelected = true;
                }
            }

            return isSelected;
        }
        #region 所属方法：GetSubCategory
        /// <summary>
        /// 所属方法：GetSubCategory
        /// 根据类别项目取得子项
        /// </summary>
        public DataTable GetSubCategory(string parentNo)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dt.Columns.Add(new DataColumn("Name", typeof(string)));
            dt.Columns.Add(new DataColumn("Depth", typeof(int)));
            dt.Columns.Add(new DataColumn("Child", typeof(int)));
            dt.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
            dt.Columns.Add(new DataColumn("ParentNo", typeof(string)));

            // Single quotes are doubled so the value stays one literal in the filter expression. A
            // null parentNo concatenates as empty, which filters for ParentNo=''.
            DataRow[]  drs= dtCategories.Select("ParentNo='" + (parentNo == null ? null : parentNo.Replace("'", "''")) + "'");
            // The six columns are copied by name, so dtCategories must contain all of them. When
            // nothing matches, an empty table that still has those columns is returned.
            for (int i = 0; i < drs.Length; i++)
            {
                DataRow dr = dt.NewRow();
                dr["CategoryID"] = drs[i]["CategoryID"];
                dr["Name"] = drs[i]["Name"];
                dr["Depth"] = drs[i]["Depth"];
                dr["Child"] = drs[i]["Child"];
                dr["CategoryNo"] = drs[i]["CategoryNo"];
                dr["ParentNo"] = drs[i]["ParentNo"];
                dt.Rows.Add(dr);
            }
            return dt;
        }
        #endregion
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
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
    }
}
