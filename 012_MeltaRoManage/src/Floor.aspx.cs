/*
 * Admin page for home-page floors: it checks the navigation power on every request, and on the
 * first load it fills a channel dropdown and a floor grid. Both are driven by the "cid" query
 * parameter, which defaults to -1. Picking another channel reloads the page with the new cid in
 * the URL, so the URL alone decides the filter. Deleting a row calls FloorDB, shows the returned
 * message and rebinds the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Logger;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
    /// 首页楼层 管理
	/// </summary>
	public class Floor : AdminBase
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected MeltaRo.Manage.Modules.commond Commond1;
        protected System.Web.UI.WebControls.Button btnAddFloor;
        protected System.Web.UI.WebControls.Button btnSaveSort;
        protected System.Web.UI.WebControls.DropDownList ddlCat;
        protected System.Web.UI.WebControls.DataGrid dgFloor;

		#region 页面初始化

		/// <summary>
		/// The power check runs on every request, postbacks included. Binding happens only on the
		/// first load; on postbacks the controls are rebuilt from view state.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//权限验证
			CheckPower(CurrentAdmin.Powers.NavManage);
            
            if (!IsPostBack)
			{
                BindTopCat();
            	BindFloor();
            }
		}
		#endregion 页面初始化

		#region 查询

        /// <summary>
        /// 绑定顶级分类
        /// </summary>
        private void BindTopCat()
        {
            // The default of -1 matches the "all channels" item added below, so SelectedValue
            // finds an entry when no cid is given; cid=0 selects the home-page entry.
            int cid = Utils.ReqIntParams("cid", -1);
            CategoryDB category = new CategoryDB();
            DataTable topCategoryList = category.GetSortCategories(0, true, false, false, false, false, true);
            ListItem li = null;
            li = new ListItem("所有频道", "-1");
            ddlCat.Items.Add(li);
            li = new ListItem("首页", "0");
            ddlCat.Items.Add(li);

            // Top categories follow the two fixed entries, each with its Name as text and its
            // CategoryID as value.
            for (int i = 0; i < topCategoryList.Rows.Count; i++)
            {
                li = new ListItem(topCategoryList.Rows[i]["Name"].ToString(), topCategoryList.Rows[i]["CategoryID"].ToString());
                ddlCat.Items.Add(li);
            }
            // SelectedValue must match one of the values added above, otherwise ListControl
            // throws.
            ddlCat.SelectedValue = cid.ToString();
        }
        
        /// <summary>
        /// 绑定楼层列表
        /// </summary>
        private void BindFloor()
        {
            int cid = Utils.ReqIntParams("cid", -1);
            int reccount = 0;
            string errorstr = string.Empty;
            // The grid reads the same cid as the dropdown, so the two always show the same
            // channel.
            dgFloor.DataSource = FloorDB.GetFloorList(0, cid, ref reccount, ref errorstr);
            dgFloor.DataBind();
        }

		#endregion 查询

		#region ItemCommand事件

        protected void dgFloor_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys is ordered like the grid's items, so the clicked row's ItemIndex yields its
            // floor id.
            int fid = Convert.ToInt32(dgFloor.DataKeys[e.Item.ItemIndex].ToString());
            int result = 0;
            string errorstr = string.Empty;
            // DeleteFloor fills result and errorstr through its ref parameters; errorstr carries
            // the text shown to the admin.
            FloorDB.DeleteFloor(fid, 0, ref result, ref errorstr);
            if (result.Equals(0))
            {
                Utils.ShowMsg2(this.Page, errorstr); 
            }
            else
            {
                Utils.ShowMsg2(this.Page, errorstr); 
            }
            // Rebinding reloads the list from the database, so the deleted floor no longer appears
            // in the grid.
            BindFloor();
        }
       
        protected void btnAddFloor_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("FloorAdd.aspx");
        }

        protected void btnSaveSort_Click(object sender, System.EventArgs e)
        {

        }

        protected void ddlCat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A redirect, rather than an in-place rebind, puts the choice back into the query
            // string; choosing "all channels" gives Floor.aspx?cid=-1.
            Response.Redirect("Floor.aspx?cid=" + ddlCat.SelectedValue);
        }

		#endregion ItemCommand事件
	}
}
