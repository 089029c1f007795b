/*
 * Creates or edits a bundle sale, with a suitID other than -1 meaning edit. On the first request
 * in edit mode, the suit and its related product and goods tables are loaded and the name, stock,
 * remark, dates and hour selects are filled. BindCategories and BindBrand return raw option HTML
 * for the category and brand dropdowns. Save reads the form and request fields, builds the start
 * and end times from a day plus an hour, and passes a SuitDetail with the raw id, price, quantity,
 * sort, master and score strings to SuitDB.AddSuit or UpdateSuit. A ret of 0 means success, after
 * which the page redirects to Suit.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeltaRo.Utility;
using MeltaRo.Entity;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 组合销售添加、编辑
    /// </summary>
    public partial class SuitAdd : AdminBase
    {
        /// <summary>
        /// Both strings are filled by reference from GetSuitRelatedInfo when an existing suit is
        /// loaded.
        /// </summary>
        public String selectedPids = "";
        public String selectedGids = "";
        /// <summary>
        /// 组合销售表id
        /// </summary>
        public int suitID = -1;

        /// <summary>
        /// Table 0 of the related-info set; its first row supplies the suit's own fields.
        /// </summary>
        public DataTable dtSuitPdt;

        /// <summary>
        /// Table 1 of the related-info set.
        /// </summary>
        public DataTable dtSuitGoods;

        protected void Page_Load(object sender, EventArgs e)
        {

            // -1 is the default when suitID is absent and is taken to mean a new suit.
            suitID = Common.Utils.ReqIntParams("suitID", -1);
            if (!IsPostBack)
            {
                if (!suitID.Equals(-1))
                {
                    InitSuitInfo(suitID);
                }
                
            }

        }

        private void InitSuitInfo(int suitID)
        {

            DataSet ds = SuitDB.GetSuitRelatedInfo(suitID,ref selectedPids, ref selectedGids);

            dtSuitPdt = ds.Tables[0];
            dtSuitGoods = ds.Tables[1];
                 
            // Row 0 must exist, so the suitID is expected to match a stored suit.
            txtSuitName.Text = Common.Utils.Parse<String>(dtSuitPdt.Rows[0]["SuitName"]);
            txtStock.Text = Common.Utils.Parse<int>(dtSuitPdt.Rows[0]["Stock"]).ToString();
            txtRemark.Text = Common.Utils.Parse<String>(dtSuitPdt.Rows[0]["Remark"]);

            DateTime bt = Common.Utils.Parse<DateTime>(dtSuitPdt.Rows[0]["BeginTime"]);
            DateTime et = Common.Utils.Parse<DateTime>(dtSuitPdt.Rows[0]["EndTime"]);

            txtTimeBegin.Text = bt.ToString("yyyy-MM-dd");
            txtTimeEnd.Text = et.ToString("yyyy-MM-dd");
            // Only the hour goes to the hour selects; a start of 14:30 shows as "14", and the
            // minutes are not kept.
            startHour.Value = bt.Hour.ToString();
            endHour.Value = et.Hour.ToString();
        }

        /// <summary>
        /// 生成类别下拉选项
        /// </summary>
        public string BindCategories()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("<option value='0'>所有类别</option>");
            CategoryDB categoryDB = new CategoryDB();
            DataTable table = categoryDB.GetSortCategories(0, true, false, false, false, false, false);

            for (int i = 0; i < table.Rows.Count; i++)
            {
                String space = "";
                // Indentation follows the category depth: one full-width space per level before
                // "├".
                for (int j = 0; j < (int)table.Rows[i]["Depth"]; j++)
                {
                    space += "　";
                }
                builder.Append("<option value='" + table.Rows[i]["CategoryID"].ToString() + "'>" + space + "├" + table.Rows[i]["Name"].ToString() + "</option>");
            }
            table.Clear();
            return builder.ToString();
        }

        /// <summary>
        /// 根据商品类别绑定品牌数据
        /// </summary>
        /// <param name="categoryIDs">分类</param>
        public string BindBrand(string categoryIDs)
        {
            System.Text.StringBuilder ht = new System.Text.StringBuilder();
            ht.Append("<option value='0'>所有品牌</option>");
            //根据商品类别数据查找品牌数据
            BrandDB BrandDB = new BrandDB();

            string ss = "";
            // "0" stands for all categories and is passed through unchanged as the path filter.
            if (categoryIDs != "0")
            {
                string[] ids = categoryIDs.Split(',');
                CategoryDB cb = new CategoryDB();
                for (int i = 0; i < ids.Length; i++)
                {
                    // Each selected ID contributes its ParentPath followed by the ID itself. For
                    // "3,5" this gives ParentPath(3) + ",3," + ParentPath(5) + ",5" once the
                    // trailing comma is dropped.
                    ss += cb.GetCategoryDetails(int.Parse(ids[i])).ParentPath + "," + ids[i] + ",";
                }
                if (ss != "")
                {
                    ss = ss.Remove(ss.Length - 1, 1);
                }
            }
            else
            {
                ss = "0";
            }

            System.Data.SqlClient.SqlDataReader dr = BrandDB.GetCatBrand(ss);
            while (dr.Read())
            {
                ht.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            dr.Close();
            return ht.ToString();
        }
        /// <summary>
        /// 保存组合销售
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            String suitName = txtSuitName.Text.Trim();
            // Stock must be an integer; int.Parse throws on blank or non-numeric text.
            int stock =  int.Parse(txtStock.Text.Trim());
            String remark = txtRemark.Text.Trim();
            //用户组合销售时间范围
            String beginDay = Common.Utils.ReqStrParams("txtTimeBegin", "");
            String endDay = Common.Utils.ReqStrParams("txtTimeEnd", "");
            // A missing hour defaults to "00".
            String beginHH = Common.Utils.ReqStrParams("startHour", "00");
            String endHH = Common.Utils.ReqStrParams("endHour", "00");
            // Without both days, only a message and a redirect to a blank form are written, and
            // nothing is saved.
            if (beginDay.Equals("") || endDay.Equals(""))
            {
                Response.Write(Common.Utils.ShowMsg("请选择开始和结束时间"));
                Response.Write(Common.Utils.Redirect("SuitAdd.aspx"));

            }
            else
            {
                // The day and hour are joined into text such as "<day> 9:00:00" before parsing, so
                // minutes and seconds are always zero.
                DateTime beginTime = DateTime.Parse(beginDay+ " " + beginHH + ":00:00");
                DateTime endTime = DateTime.Parse(endDay + " " + endHH + ":00:00");
                // The id, price, quantity, sort, master and score values stay as raw request
                // strings and are interpreted by SuitDB.
                String pids = Common.Utils.ReqStrParams("pids", "");
                String gids = Common.Utils.ReqStrParams("gids", "");
                String suitPrice = Common.Utils.ReqStrParams("suitprice", "");
                String suitNum = Common.Utils.ReqStrParams("suitnum", "");
                String scores = Common.Utils.ReqStrParams("scores", "");

                String sort = Common.Utils.ReqStrParams("sort", "");
                String master = Common.Utils.ReqStrParams("master", "");

                int adminId = CurrentAdmin.AdminID;
                String adminName = CurrentAdmin.AdminName;

                SuitDetail suit = new SuitDetail();
                suit.SuitName = suitName;
                suit.Stock = stock;
                suit.BeginTime = beginTime;
                suit.EndTime = endTime;
                suit.Remark = remark;
                suit.AddUser = adminId;
                suit.AddUserName = adminName;
                //暂时加入默认的supplierID，添加组合销售时没有指定供应商选项
                suit.SupplierID = 0;
                bool isAdd = true;
                // A suitID other than -1 in the request switches the save to an update of that
                // suit.
                suitID = Common.Utils.ReqIntParams("suitID", -1);
                if (suitID != -1) {
                    suit.SuitID = suitID;
                    isAdd = false;
                }
                int ret = 0;
                String errMsg = String.Empty;
                if (isAdd)
                {
                    SuitDB.AddSuit(suit, pids, gids, suitPrice, suitNum, sort, master, scores,ref ret,ref errMsg);
                    // ret is filled by reference, with 0 meaning success; otherwise errMsg holds
                    // the reason shown to the user.
                    if(ret.Equals(0)){
                        Response.Write(Common.Utils.ShowMsg("添加成功"));
                    }
                    else
                    {
                        Response.Write(Common.Utils.ShowMsg("添加失败："+errMsg));
                    }
                }
                else
                {
                    SuitDB.UpdateSuit(suit, pids, gids, suitPrice, suitNum, sort, master, scores, ref ret, ref  errMsg);
                    if (ret.Equals(0))
                    {
                        Response.Write(Common.Utils.ShowMsg("修改成功"));
                    }
                    else
                    {
                        Response.Write(Common.Utils.ShowMsg("修改失败：" + errMsg));
                    }
                }
               
                Response.Write(Common.Utils.Redirect("Suit.aspx"));
                // Ending after the redirect script keeps the rest of the page from rendering.
                Response.End();
            }
        }
    }
}
