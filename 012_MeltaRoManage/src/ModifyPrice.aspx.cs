/*
 * Applies one bulk price change to every product in a chosen category, or in all categories when
 * the value is 0. On the first request the category dropdown is filled from the sorted category
 * table, with each entry indented by its depth. On save, both change amounts must parse as
 * decimals. Each operator dropdown is turned into an arithmetic symbol by GetType, and both
 * symbols and amounts go to ProductDB.UpdatePrice. Only when rows were affected is an event-log
 * entry written, followed by a redirect back to this page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using System.Data;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 价格批量修改
    /// </summary>
    public partial class ModifyPrice : AdminBase
    {
        /// <summary>
        /// 页面处理
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the administrator's dropdown selection
            // across the save postback.
            if (!IsPostBack)
            {
                BindCategory();
            }
        }

        /// <summary>
        /// 绑定类别
        /// </summary>
        private void BindCategory()
        {
            ddlCategory.Items.Clear();
            CategoryDB CategoryData = new CategoryDB();
            // Each row is read below for its Depth, Name and CategoryID columns.
            DataTable table = CategoryData.GetSortCategories(0, true,false,false,false,false,false);
            // The value "0" stands for all categories and reaches UpdatePrice as the categoryID
            // when this entry stays selected.
            ListItem itme = new ListItem("所有分类", "0");
            ddlCategory.Items.Add(itme);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                String space = "";
                // Each depth level adds one full-width space before the "├" marker, so a category
                // of depth 2 shows as two full-width spaces, then "├", then its name.
                for (int j = 0; j < (int)table.Rows[i]["Depth"]; j++)
                {
                    space += "　";
                }
                ListItem li = new ListItem(space + "├" + table.Rows[i]["Name"].ToString(), table.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(li);
                if (!string.IsNullOrEmpty(Request.QueryString["CategoryID"]))
                {
                    ddlCategory.SelectedValue = Request.QueryString["CategoryID"];
                }
            }
            table.Clear();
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

        }
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            
            // The selected value is always an integer, because every item value comes from
            // CategoryID or the fixed "0".
            int categoryID = int.Parse(ddlCategory.SelectedValue);
            string marketModify = txtMarketModify.Text.Trim();
            string memberModify = txtMemberModify.Text.Trim();
            // decimal.Parse throws on blank or non-numeric text, so an empty box also shows this
            // message and ends the handler before anything is updated.
            try
            {
                decimal.Parse(marketModify);
            }
            catch (Exception ex)
            {
                Response.Write(Utils.ShowMsg("市场价格改变量必须输入数字！"));
                return;
            }
            // The member-price amount is validated the same way, and only after the market-price
            // amount has passed.
            try
            {
                decimal.Parse(memberModify);
            }
            catch (Exception ex)
            {
                Response.Write(Utils.ShowMsg("会员价格改变量必须输入数字！"));
                return;
            }
            ProductDB productDB = new ProductDB();

            // This GetType takes a string, so it is an overload that sits beside object.GetType()
            // rather than replacing it.
            string maketSymbol = GetType(ddlMarketModify.SelectedValue);
            string memberSymbol = GetType(ddlMemberModify.SelectedValue);
            int result = productDB.UpdatePrice(categoryID, maketSymbol, memberSymbol, decimal.Parse(marketModify), decimal.Parse(memberModify));
            // A result of 0 or less writes no message and no log entry.
            if (result > 0)
            {
                EventLogDB elog = new EventLogDB();
                string ip = Request.UserHostAddress;
                string content = "批量修改[" + ddlCategory.SelectedItem.Text.Replace("├", "").Replace("　", "") + "]的价格，市场价同时" + maketSymbol + marketModify+"，会员价同时"+memberSymbol+memberModify;                
                // The remark is appended after an HTML line break, which suggests the log content
                // is shown as HTML.
                content += "<br/>" + this.txtRemark.Text.Trim();
                elog.AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName, (int)MeltaRo.Utility.EventType.Update, (int)MeltaRo.Utility.EventOperationType.ModifyPrice, content, ip, DateTime.Now);
                Response.Write(Utils.ShowMsg("修改成功！"));
                // The redirect reloads the page fresh, so the next visit starts from a newly bound
                // form.
                Response.Write(Utils.Redirect("ModifyPrice.aspx"));
            }

        }
        /// <summary>
        /// Maps the operator dropdown value to a symbol: "1" gives "+", "2" gives "-", "3" gives
        /// "*" and "4" gives "/". Any other value, including empty, falls back to "+".
        /// </summary>
        private string GetType(string value)
        {
            string type = "+";
            switch (value)
            {
                case "1":
                    type = "+";
                    break;
                case "2":
                    type = "-";
                    break;
                case "3":
                    type = "*";
                    break;
                case "4":
                    type = "/";
                    break;
                default:
                    break;
            }
            return type;
        }
        /// <summary>
        /// 取消
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
        }


    }
}
