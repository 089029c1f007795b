/*
 * Creates or edits a gift for admins who hold the gift permission. When GiftID is in the query
 * string, the first load fills the form from GiftDB.GetGiftDetail and switches the button and
 * title to edit wording. The category list is always filled, headed by a placeholder whose value
 * is "0". Saving copies the form into a GiftDetail and calls UpdateGift or AddGift, depending on
 * whether giftID is present. On success the page returns to Gift.aspx, and on failure it stays
 * with the message shown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
    public class GiftAdd : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtProductID;
        protected System.Web.UI.WebControls.TextBox txtGoodsNo;
        protected System.Web.UI.WebControls.TextBox txtProductNo;
        protected System.Web.UI.WebControls.TextBox txtGiftName;
        protected System.Web.UI.WebControls.DropDownList ddlGiftCat;
        protected System.Web.UI.WebControls.TextBox txtScore;
        protected System.Web.UI.WebControls.TextBox txtStorage;
        protected System.Web.UI.WebControls.TextBox txtLimitedNumber;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        /// <summary>
        /// A new GiftDetail is created on every request, and Bind runs only on the first load. On a
        /// save postback this object therefore starts empty and is filled only from the form.
        /// </summary>
        private MeltaRo.Entity.GiftDetail giftDetail = new MeltaRo.Entity.GiftDetail();	//实体

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Gift);
            if (!IsPostBack)
            {
                if (Request.QueryString["GiftID"] != null)
                {
                    Bind();
                }
                BindGiftCat();  //绑定礼品类别
            }

        }
        private void BindGiftCat()	//礼品类别绑定
        {
            DataTable dtCat = GiftDB.GetGiftCat();
            //设置DropDownList的 AppendDataBoundItems 属性 true
            ddlGiftCat.AppendDataBoundItems = true;
            // The value "0" stands for no category chosen and is saved as is if left selected.
            ListItem item = new ListItem("选择礼品分类", "0");
            ddlGiftCat.Items.Add(item);
            // When there are no categories, the list holds only the placeholder.
            if (dtCat.Rows.Count > 0)
            {
                ddlGiftCat.DataSource = dtCat.DefaultView;
                ddlGiftCat.DataTextField = "catname";
                ddlGiftCat.DataValueField = "catid";
                ddlGiftCat.DataBind();
            }
        }
        private void Bind()
        {
            //从数据库读出信息并赋值显示
            giftDetail = GiftDB.GetGiftDetail(Int32.Parse(Request.QueryString["GiftID"]));
            txtProductNo.Text = giftDetail.ProductNo;
            txtGiftName.Text = giftDetail.GiftName;
            txtScore.Text = giftDetail.Score.ToString();
            txtStorage.Text = giftDetail.Storage.ToString();
            txtLimitedNumber.Text = giftDetail.LimitedNumber.ToString();
            ddlGiftCat.SelectedValue = giftDetail.CatID;
            btnSave.Text = "修改";
            lbTitle.Text = "修改礼品";

        }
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
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            giftDetail.ProductNo = txtProductNo.Text.Trim();
            giftDetail.GiftName = txtGiftName.Text.Trim();
            // The score, stock and limit boxes must hold integers, because Convert.ToInt32 throws
            // on empty or non-numeric text.
            giftDetail.Score = Convert.ToInt32(txtScore.Text.Trim());
            giftDetail.Storage = Convert.ToInt32(txtStorage.Text.Trim());
            giftDetail.LimitedNumber = Convert.ToInt32(txtLimitedNumber.Text.Trim());
            giftDetail.CatID = ddlGiftCat.SelectedValue;
            // QueryString lookups ignore case, so "giftID" finds the same value as the "GiftID"
            // checked on load.
            bool edit = Utils.request(Request.QueryString["giftID"]);//是否是编辑
            // success starts at 1 so that failure is the default unless the database call sets it
            // to 0.
            int success = 1;
            string msg = "";
            if (edit)
            {
                giftDetail.GiftID = Convert.ToInt32(Request.QueryString["giftID"]);
                GiftDB.UpdateGift(giftDetail, ref success, ref msg);
            }
            else
            {
                GiftDB.AddGift(giftDetail, ref success, ref msg);
            }
            if (success == 0)
            {   //成功
                // On success the message and a redirect script are both written, so the user sees
                // the message and then lands on the gift list.
                Response.Write(Utils.ShowMsg(msg));
                Response.Write(Utils.Redirect("Gift.aspx"));
            }
            else
            {   //失败
                Utils.ShowMsg2(this, msg);
            }
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel leaves for the list without saving anything.
            Response.Redirect("Gift.aspx");
        }
    }
}
