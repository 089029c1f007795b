/*
 * Admin page that adds chosen products to a new-product listing identified by the number query
 * value. It first checks HavePMProduct and the PMProduct power, and answers a GetBrandByCatID ajax
 * request with brand option HTML. On first load it fills the period list, the member group
 * checkboxes and the listing's date range. Saving reads parallel comma-separated product fields
 * posted from the form, skips products already in the listing and inserts the rest with the
 * selected member groups. BindCategories and BindBrand build option HTML for the product filter.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Logger;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 新品上架后台
    /// </summary>
    public class NewPMProductAdd : AdminBase
	{
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected TextBox txtDateFrom;
        protected TextBox txtDateTo;
        protected DropDownList ddlNewNumber;
        protected CheckBoxList chkListMemberGroup;
        protected Button btnSave;
        protected Button btnCancel;

        //商品
        public NewProductDetails newProductDs = new NewProductDetails();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //是否授权
            if (!HavePMProduct(Request.Url.ToString()))
            {
                // On failure only the message and redirect script are written; none of the page
                // setup below runs.
                string strReturnUrl = "right.aspx";
                Response.Write(Utils.ShowMsg("未授权！"));
                Response.Write(Utils.Redirect(strReturnUrl));
            }
            else
            {
                this.CheckPower(CurrentAdmin.Powers.PMProduct);

                //异步获取请求
                if (Request.QueryString["type"] != null && (Request.QueryString["Action"] != null))
                {
                    string strAction = Request.QueryString["Action"];
                    switch (strAction)
                    {
                        case "GetBrandByCatID":
                            Response.Write(BindBrand(Request.QueryString["product_category_id"]));
                            break;
                    }
                    Response.End();
                }

                if (!IsPostBack)
                {
                    BindNewNumber();
                    BindMemberGroup();

                    // Prefills the date boxes from the listing named by number, formatted down to
                    // the minute.
                    if (Request.QueryString["number"] != null)
                    {
                        NewNumberDB db = new NewNumberDB();
                        NewNumberDetails newproduct = db.GetNewNumberDetails(Request.QueryString["number"]);
                        this.txtDateFrom.Text = newproduct.DateFrom.ToString("yyyy-MM-dd HH:mm");
                        this.txtDateTo.Text = newproduct.DateTo.ToString("yyyy-MM-dd HH:mm");
                    }
                }
            }
        }
        //绑定期数
        private void BindNewNumber()
        {
            // The placeholder has value 0; real items take column 0 as value and column 1 as text.
            ListItem a = new ListItem("请选择所属的期数", "0");
            this.ddlNewNumber.Items.Add(a);
            NewNumberDB dbProduct = new NewNumberDB();
            SqlDataReader dr = dbProduct.GetNewNumbers();
            while (dr.Read())
            {
                a = new ListItem(dr.GetString(1), dr.GetInt32(0).ToString());
                this.ddlNewNumber.Items.Add(a);
                // An item is preselected when its text equals the number query value.
                if (dr.GetString(1) == Request.QueryString["number"])
                {
                    a.Selected = true;
                }
            }
            dr.Close();
        }
       
        //绑定会员组
        private void BindMemberGroup()
        {
            MemberGroupDB dbMemberGroup = new MemberGroupDB();
            SqlDataReader dr = dbMemberGroup.GetMemberGroups();
            while (dr.Read())
            {
                ListItem item = new ListItem(dr[1].ToString(), dr[0].ToString());
                this.chkListMemberGroup.Items.Add(item);
            }
            dr.Close();
        }
        //保存添加商品
        protected void btnSave_Click(object sender, EventArgs e)
		{
            // Saving needs a number query value accepted by Utils.request; otherwise an error
            // message is shown and the page redirects back here.
            if (Utils.request(Request.QueryString["number"]))
            {
                // type 1 is used both for the duplicate check and for the insert, so duplicates
                // are only looked for within that type.
                int type = 1;
                string proname = "";
                string number = Request.QueryString["number"];
                string pids = Request.Form["PIDs"];
                string pnames = Request.Form["pnames"];
                string pnos = Request.Form["pnos"];
                string bidprices = Request.Form["bidprices"];
                string ranges = Request.Form["ranges"];
                string starttimes = Request.Form["starttimes"];
                string endtimes = Request.Form["endtimes"];
                string member_group_ids = "";

                // Selected group values are joined with commas, so groups 2 and 5 give 2,5. With
                // none selected the string stays empty.
                for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
                {
                    if (chkListMemberGroup.Items[i].Selected == true)
                    {
                        member_group_ids += (member_group_ids == "" ? "" : ",") + chkListMemberGroup.Items[i].Value;
                    }
                }

                if (string.IsNullOrEmpty(pids))
                {
                    Response.Write(Utils.ShowMsg("请选择商品！"));
                    return;
                }
                NewProductDB newproduct = new NewProductDB();
                ProductDB productdb = new ProductDB();
                // The seven lists are parallel: entry i of each belongs to product i. Every list
                // needs at least as many entries as PIDs, and no value may itself contain a comma.
                string[] spids = pids.Split(',');
                string[] spnames = pnames.Split(','); ;
                string[] spnos = pnos.Split(',');
                string[] sbidprices = bidprices.Split(',');
                string[] sranges = ranges.Split(',');
                string[] sstarttimes = starttimes.Split(',');
                string[] sendtimes = endtimes.Split(',');
                ProductDetails pds;
                int cateid;
                decimal categoryno;
                for(int i=0;i<spids.Length;i++)
                {
                    pds = productdb.GetProductDetails(int.Parse(spids[i]));
                    cateid = pds.CategoryID;
                    // The category number names the image folder, giving ProductImg/ followed by
                    // the category number and the product's image file.
                    categoryno = new CategoryDB().GetCategoryNo(cateid);
                    // Products already in this listing are not inserted again; their names are
                    // collected for the closing message.
                    if (newproduct.IsExistProductID(number, type, int.Parse(spids[i])) == false)
                    {
                        // The bid price is passed twice, as two separate price arguments. Each end
                        // time gets " :59" appended before it is parsed.
                        newproduct.AddNewProduct(int.Parse(spids[i]), spnames[i], spnos[i], "ProductImg/" + categoryno.ToString() + "/" + pds.ProductImg, decimal.Parse(sbidprices[i]), decimal.Parse(sbidprices[i]), decimal.Parse(sranges[i]), 0, DateTime.Parse(sstarttimes[i]), DateTime.Parse(sendtimes[i] + " :59"), number, pds.Description, type, 0, 0, 1, member_group_ids);
                    }
                    else
                    {
                        proname += spnames[i] + " ";
                    }
                }
                // Skipped products only change the message; the remaining products were still
                // added.
                if (proname.Length > 0)
                {
                    Response.Write(Utils.ShowMsg(proname + "已经存在，其它商品添加成功！"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("操作成功！"));
                }
                Response.Write(Utils.Redirect("NewPMProduct.aspx"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("操作错误！"));
                Response.Write(Utils.Redirect("NewPMProductAdd.aspx"));
            }
		}

        //取消
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("NewPMProduct.aspx");
        }
        //绑定所以类别
        public string BindCategories()
        {
            // Indents each category with one full-width space per Depth level before ├, so a Depth
            // 2 category shows two spaces then ├ and its name.
            StringBuilder Strsb = new StringBuilder();
            Strsb.Append("<option value='0'>所有类别</option>");
            CategoryDB dbCategory = new CategoryDB();
            DataTable dt = dbCategory.GetSortCategories(0, true, false,false,false,false,false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string Temp = "";
                for (Int32 j = 0; j < (int)(dt.Rows[i]["Depth"]); j++)
                {
                    Temp = Temp + "　";
                }
                Strsb.Append("<option value='" + (dt.Rows[i]["CategoryID"]) + "'>" + Temp + "├" + dt.Rows[i]["Name"] + "</option>");
            }
            dt.Clear();
            return Strsb.ToString();
        }
        //绑定品牌
        public string BindBrand(string categoryIDs)
        {
            // Builds brand options for a comma-separated list of category IDs; the value 0 means
            // all categories and is passed on as the path 0.
            StringBuilder Strsb = new StringBuilder();
            Strsb.Append("<option value='0'>所有品牌</option>");
            string paths = "";
            //构造Brand的选择条件，不同类别下的Brand有所不同
            if (categoryIDs != "0")
            {
                string[] arrcategoryIDs = categoryIDs.Split(',');
                CategoryDB categoryDB = new CategoryDB();
                //获取所选分类的所有父分类
                for (int i = 0; i < arrcategoryIDs.Length; i++)
                {
                    // Each selected category contributes its ParentPath and then its own ID, so
                    // brands of ancestor categories are included. For example, ID 7 with
                    // ParentPath 0,3 adds 0,3,7 and a comma. The trailing comma is trimmed after
                    // the loop.
                    paths = paths + categoryDB.GetCategoryDetails(int.Parse(arrcategoryIDs[i])).ParentPath + ",";
                    paths = paths + arrcategoryIDs[i] + ",";
                }
                if (paths != "")
                {
                    paths = paths.Remove(paths.Length - 1, 1);
                }
            }
            else
            {
                paths = "0";
            }
            BrandDB dbBrand = new BrandDB();
            SqlDataReader dr = dbBrand.GetCatBrand(paths);
            while (dr.Read())
            {
                Strsb.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            dr.Close();
            return Strsb.ToString();
        }

    }
}
