/*
 * Lists the promotion products for one discount period and lets an administrator edit them in
 * place, after checking that the current URL is allowed. The selected period travels in the Number
 * query string as the period's display text. BindNewNumber must fill the dropdown before Bind
 * runs, because Bind applies the filter only when a dropdown item other than the default is
 * selected. For inline editing, the edit handler fills chkListMemberGroup with every member group
 * and ticks those the product already has. The update handler then reads the edited row's text
 * boxes and the ticked groups, and rewrites the whole product record, taking all other fields from
 * the stored data.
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
using System.Data.SqlClient;
namespace MeltaRo.Manage
{
    /// <summary>
    /// NewPMProduct 的摘要说明。
    /// </summary>
    public class NewPMProduct : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlNewNumber;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.CheckBoxList chkListMemberGroup;

        //定义

        NewProductDB newProductDB = new NewProductDB();

        #region 从Page_Load中引发的方法

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!HavePMProduct(this.Request.Url.ToString()))
            { 
                // When HavePMProduct returns false, an alert script and a redirect script are
                // written to the response. The power check and data binding are then skipped.
                string RePageUrl = "right.aspx";
                Response.Write(Utils.ShowMsg("未授权！")); //弹出错误信息
                Response.Write(Utils.Redirect(RePageUrl));
            }
            else
            {
            base.CheckPower(this.CurrentAdmin.Powers.PMProduct);

            if (!Page.IsPostBack)
            {
                BindNewNumber();
                Bind();                    
            }
            }
        }

        /// <summary>
        /// Builds a comma-separated list from column 1 of the groups returned for memberGroups. For
        /// example, names A and B give "A,B", and no rows give "".
        /// </summary>
        public string BindMemberGroup(string memberGroups)
        {
            string ids = "";
            MemberGroupDB groupDB = new MemberGroupDB();
            SqlDataReader groupSDR = groupDB.GetMemberGroups(memberGroups);
            while (groupSDR.Read())
            {
                ids += (ids == "" ? "" : ",") + groupSDR.GetString(1);
            }
            groupSDR.Close();
            return ids;
        }

        //绑定优惠期数
        private void BindNewNumber()
        {
            // The default item has value "0" and always sits at index 0. Bind relies on this
            // position to tell "no period chosen" apart from a real period.
            ListItem defaultItem = new ListItem("请选择期数", "0");
            ddlNewNumber.Items.Add(defaultItem);

            NewNumberDB newNumberDB = new NewNumberDB();
            SqlDataReader sdr = newNumberDB.GetNewNumbers();
            while (sdr.Read())
            {
                // Each item shows the period text from column 1, and its value is the integer id
                // from column 0.
                ListItem li = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
                ddlNewNumber.Items.Add(li);
                if (Request.QueryString["Number"] != null)
                {
                    // The match is made on the display text, not the id, because btnSearch_Click
                    // puts SelectedItem.Text into the query string.
                    if (sdr.GetString(1) == Request.QueryString["Number"].ToString())
                    {
                        li.Selected = true;
                    }
                }

            }
            sdr.Close();
        }

        private void Bind()
        {
            string number = "";
            // The filter needs both the query value and a non-default selection. A Number that
            // matches no period leaves index 0 selected, so the list is shown unfiltered.
            if (Request.QueryString["Number"] != null && ddlNewNumber.SelectedIndex != 0)
            {
                number = Request.QueryString["Number"].ToString();
            }

            // The reader is closed only after DataBind has copied its rows into the grid items.
            SqlDataReader sdr = newProductDB.GetNewProducts(1, number, 0);
            dgList.DataSource = sdr;
            dgList.DataBind();
            sdr.Close();


            //绑定后进行美工处理
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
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
            this.dgList.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_CancelCommand);
            this.dgList.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_EditCommand);
            this.dgList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_UpdateCommand);

        }
        #endregion

        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Posting back is replaced by a fresh GET, so the selected period lasts through
            // reloads via the URL.
            Response.Redirect("NewPMProduct.aspx?Number=" + ddlNewNumber.SelectedItem.Text);
        }
        #endregion

        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            newProductDB.DeleteNewProduct(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Bind();
        }

        protected void dgList_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The list is cleared so that a later edit does not add a second copy of every group.
            chkListMemberGroup.Items.Clear();
            dgList.EditItemIndex = -1;
            Bind();
        }

        protected void dgList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The list is rebuilt from scratch on every edit, so items from an earlier edit never
            // pile up.
            chkListMemberGroup.Items.Clear();
            dgList.EditItemIndex = e.Item.ItemIndex;

            int newProductID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
            NewProductDetails newProduct = newProductDB.GetNewProductDetails(newProductID);

            MemberGroupDB groupDB = new MemberGroupDB();
            SqlDataReader groupSDR = groupDB.GetMemberGroups();
            while (groupSDR.Read())
            {
                ListItem li = new ListItem(groupSDR[1].ToString(), groupSDR[0].ToString());
                chkListMemberGroup.Items.Add(li);

                // LeeAddSign is applied to both the stored group list and this group's id before
                // the substring test. A group is ticked when its processed id is found inside the
                // processed list.
                if (Utils.LeeAddSign(newProduct.MemberGroup).IndexOf(Utils.LeeAddSign(li.Value)) > -1)
                {
                    li.Selected = true;
                }
            }
            groupSDR.Close();

            // Binding again after EditItemIndex has been set makes the grid render this row with
            // its edit template.
            Bind();
        }

        protected void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            int newProductID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
            // The controls are looked up by ID inside the row being edited. Empty or badly
            // formatted text in them makes the Parse calls further down throw.
            TextBox txt_BidPrice = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("bidprice");
            TextBox txt_Range = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("range");
            TextBox txt_StartTime = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("starttime");
            TextBox txt_EndTime = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("endtime");

            //会员类型
            string memberGroup = "";
            for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
            {
                if (chkListMemberGroup.Items[i].Selected)
                {
                    // The ids of the ticked groups are joined with commas and no trailing comma,
                    // for example "2,5". Nothing ticked gives "".
                    memberGroup += (memberGroup == "" ? "" : ",") + chkListMemberGroup.Items[i].Value;
                }
            }

            NewProductDetails newProduct = newProductDB.GetNewProductDetails(newProductID);

            //取图片路径
            ProductDB productDB = new ProductDB();
            ProductDetails productDetails = productDB.GetProductDetails(newProduct.ProductID);
            int categoryID = productDetails.CategoryID;
            CategoryDB categoryDB = new CategoryDB();
            // The folder number for the product image comes from its category number.
            decimal NodeID = categoryDB.GetCategoryNo(categoryID);
            // The value is divided by Utils.MAX_VALUE and rounded up from .5 until it is no more
            // than MAX_VALUE squared. For example, if MAX_VALUE is 100, 1234567 becomes 12346, and
            // then 124, where the loop stops.
            while (NodeID > Utils.MAX_VALUE * Utils.MAX_VALUE)
            {
                NodeID = decimal.Parse(((NodeID / Utils.MAX_VALUE) + 0.5m).ToString("f0"));
            }

            //更新指定的优惠项目
            newProductDB.UpdateNewProduct(newProduct.NewProductID, newProduct.ProductID, productDetails.ProductName, productDetails.ProductNo,
                                          "ProductImg/" + NodeID.ToString() + "/" + productDetails.ProductImg, decimal.Parse(txt_BidPrice.Text.Trim()), newProduct.TopPrice,
                                          decimal.Parse(txt_Range.Text.Trim()), newProduct.PeopleSum, DateTime.Parse(txt_StartTime.Text.Trim()), DateTime.Parse(txt_EndTime.Text.Trim() + " :59"),
                                          newProduct.Number, productDetails.Description, newProduct.Type,
                                          newProduct.AlreadyJoin, newProduct.IsVote, newProduct.Status,memberGroup);

            // Leaving edit mode before rebinding makes every row render as read-only again.
            dgList.EditItemIndex = -1;
            Bind();
        }
    }
}
