/*
 * Admin grid of type-2 new products for a chosen NewNumber entry, optionally limited to checked
 * ones, with delete and inline edit. Access needs HaveTG for the current URL first, then the
 * PMProduct power. The search button moves the filters into the query string, with Number as the
 * entry's display text and Check as 0 or 1, and Bind reads them back. Editing fills a checkbox
 * list of member groups and ticks the product's current groups. Updating reads the row's text
 * boxes and the ticked groups and rewrites the whole record, taking the other fields from the
 * stored row and its product.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace MeltaRo.Manage
{
	public class NewTGProduct : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList ddlNewNumber;
		protected System.Web.UI.WebControls.RadioButton rbtnAll;
		protected System.Web.UI.WebControls.RadioButton rbtnAlready;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.CheckBoxList chkListMemberGroup;
        MeltaRo.Utility.NewProductDB newProductDB = new MeltaRo.Utility.NewProductDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // When HaveTG fails, a message and a redirect script are written and nothing is bound.
            if (!HaveTG(Request.Url.ToString()))
            {
                string url = "right.aspx";
                Response.Write(MeltaRo.Common.Utils.ShowMsg("未授权！"));
                Response.Write(MeltaRo.Common.Utils.Redirect(url));
            }
            else
            {
                CheckPower(CurrentAdmin.Powers.PMProduct);
                if (!IsPostBack)
                {
                    BindNewNumber();
                    Bind();
                }
            }
		}
        #region  会员组
        /// <summary>
        /// Used from the grid to show group names. It reads column 1 of each returned group and
        /// joins the names with commas; on any error it returns whatever was gathered so far.
        /// </summary>
        public string BindMemberGroup(string memberGroups)
        {
            string groups = "";
            MeltaRo.Utility.MemberGroupDB db = new MeltaRo.Utility.MemberGroupDB();
            try
            {
                SqlDataReader sdr = db.GetMemberGroups(memberGroups);
                while (sdr.Read())
                {
                    groups += (groups == "" ? "" : ",") + sdr.GetString(1);
                }
                sdr.Close();
            }
            catch { }
            return groups;
        }
        #endregion
        #region 绑定期数
        private void BindNewNumber()
        {
            // Item 0 is the "choose" placeholder with value 0; Bind relies on index 0 meaning no
            // selection.
            ListItem li = new ListItem("请选择期数", "0");
            ddlNewNumber.Items.Add(li);
            MeltaRo.Utility.NewNumberDB nndb = new MeltaRo.Utility.NewNumberDB();
            SqlDataReader sdr = nndb.GetNewNumbers();
            while (sdr.Read())
            {
                li = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
                ddlNewNumber.Items.Add(li);
                if (Request.QueryString["Number"] != null)
                {
                    // The selection is matched on display text, because the search redirect passes
                    // the text rather than the id.
                    if (sdr.GetString(1) == Request.QueryString["Number"].ToString())
                    {
                        li.Selected = true;
                    }
                }
            }
            sdr.Close();
        }
        #endregion
		#region 绑定
        private void Bind()
        {
            string number = ""; int check = 0;
            if (Request.QueryString["Number"] != null)
            {
                // Number is used only if it matched a dropdown item; an unknown Number leaves
                // index 0 selected and the number filter empty.
                if (ddlNewNumber.SelectedIndex != 0)
                {
                    number = Request.QueryString["Number"].ToString();
                }
            }
            if (Request.QueryString["Check"] != null && Request.QueryString["Check"].ToString() == "1")
            {
                check = 1;
                rbtnAlready.Checked = true;
            }
            else
            {
                rbtnAll.Checked = true;
            }
            // The first argument, 2, is fixed for this page; number and check carry the filters.
            SqlDataReader sdr = newProductDB.GetNewProducts(2,number,check);
            dgList.DataSource = sdr;
            dgList.DataBind();
            sdr.Close();
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                //鼠标经过的背景颜色，可以自行设置
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }
		#endregion
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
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
            int check = 0;
            if (rbtnAlready.Checked)
            {
                check = 1;
            }
            // Redirecting instead of binding puts the filters in the URL, where Bind then reads
            // them.
            Response.Redirect("NewTGProduct.aspx?Number=" + ddlNewNumber.SelectedItem.Text + "&Check=" + check);
        }
        #region DataGrid1_DeleteCommand 删除
        protected void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            newProductDB.DeleteNewProduct(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));    //删除		
            Bind();
        }
        #endregion
        #region  取消编辑
        protected void dgList_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            chkListMemberGroup.Items.Clear();
            // EditItemIndex -1 leaves edit mode; the group list is cleared so the next edit starts
            // empty.
            dgList.EditItemIndex = -1;
            Bind();
        }
        #endregion	
		#region 编辑
        protected void dgList_EditCommand(object source, DataGridCommandEventArgs e)
		{
            chkListMemberGroup.Items.Clear();
			// Set before Bind so the rebound row renders its edit template.
			dgList.EditItemIndex = e.Item.ItemIndex;
            int newid = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
            MeltaRo.Utility.NewProductDetails info = newProductDB.GetNewProductDetails(newid);
            MeltaRo.Utility.MemberGroupDB mdb = new MeltaRo.Utility.MemberGroupDB();
            SqlDataReader sdr = mdb.GetMemberGroups();
            while (sdr.Read())
            {
                ListItem li = new ListItem(sdr[1].ToString(), sdr[0].ToString());
                chkListMemberGroup.Items.Add(li);
                // Both the stored group list and the item value pass through LeeAddSign before the
                // substring search.
                if (MeltaRo.Common.Utils.LeeAddSign(info.MemberGroup).IndexOf(MeltaRo.Common.Utils.LeeAddSign(li.Value)) > -1)
                {
                    li.Selected = true;
                }
            }
            sdr.Close();
            // Rebinding fills the grid from the database, so the edit row shows the stored values.
            Bind();
		}
		#endregion		
		#region 更新
        protected void dgList_UpdateCommand(object source, DataGridCommandEventArgs e)
		{
            int newid = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
            // Row controls are found by their template ids: bidprice, range, starttime and
            // endtime.
            TextBox tbbidprice = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("bidprice");   //获取输入框			
            TextBox tbrange = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("range");   //获取输入框	
            TextBox tbstarttime = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("starttime");   //获取输入框	
            TextBox tbendtime = (TextBox)dgList.Items[e.Item.ItemIndex].FindControl("endtime");   //获取输入框
            string member = "";
            for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
            {
                if (chkListMemberGroup.Items[i].Selected)
                {
                    // Ticked group ids are joined with commas, so ids 2 and 5 give "2,5"; with no
                    // ticks the string stays empty.
                    member += (member == "" ? "" : ",") + chkListMemberGroup.Items[i].Value;
                }
            }
            MeltaRo.Utility.NewProductDetails ninfo = newProductDB.GetNewProductDetails(newid);
            MeltaRo.Utility.ProductDB pdb = new MeltaRo.Utility.ProductDB();
            MeltaRo.Utility.ProductDetails pInfo = pdb.GetProductDetails(ninfo.ProductID);
            int catid = pInfo.CategoryID;
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            decimal TypeNo = cdb.GetCategoryNo(catid);
            // Divides TypeNo by MAX_VALUE, adding 0.00005 and rounding to a whole number with
            // "f0", until it is no larger than MAX_VALUE squared. The result names the image
            // folder.
            while (TypeNo > (MeltaRo.Common.Utils.MAX_VALUE * MeltaRo.Common.Utils.MAX_VALUE))
            {
                TypeNo = decimal.Parse((TypeNo / MeltaRo.Common.Utils.MAX_VALUE + new decimal(0.00005)).ToString("f0"));
            }
			// The end time gets " :59" appended before parsing. The eighth argument is fixed at 0,
			// and the remaining fields come from the stored new product and its product.
			newProductDB.UpdateNewProduct(ninfo.NewProductID,ninfo.ProductID,pInfo.ProductName,pInfo.ProductNo,"ProductImg/"+TypeNo.ToString()+"/"+pInfo.ProductImg,decimal.Parse(tbbidprice.Text.Trim()),ninfo.TopPrice,0,int.Parse(tbrange.Text.Trim()),DateTime.Parse(tbstarttime.Text.Trim()),DateTime.Parse(tbendtime.Text.Trim()+" :59"),ninfo.Number,pInfo.Description,ninfo.Type,ninfo.AlreadyJoin,ninfo.IsVote,ninfo.Status,member); //更新
			
			dgList.EditItemIndex = -1; //退出编辑状态
            Bind();
		}
		#endregion
    }
}
