/*
 * Admin page for shipping methods, with the view chosen by the Action query string on the first
 * request: Manage binds all methods to a grid, Add shows an empty form and Modify fills it from
 * ShippingDB. A method's price is a formula string that must pass a character pattern; outside SQL
 * Server it is also refused if it contains the letter c. Save stores the method through
 * AddShipping or UpdateShipping. Count evaluates the formula with sample values through
 * ShippingPriceDB, and delete removes a row and then reloads the Manage view.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Shipping 的摘要说明。
    /// </summary>
    public class Shipping : System.Web.UI.Page
    {
        protected Label lblAction;
        protected DataGrid dgShipping;
        protected TextBox txtName;
        protected TextBox txtPrice;
        protected TextBox txtDescription;
        protected Button btnSave;
        protected TextBox txtWeight;
        protected TextBox txtTotalPrice;
        protected TextBox txtQuantity;
        protected Button btnCount;
        protected Button btnCancel;
		
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["Action"] != null)
                {
                    ShippingDB shipping = new ShippingDB();
					
                    switch (Request.QueryString["Action"].Trim())
                    {
                        case "Manage":
                            lblAction.Text = "配送方式管理";

                            // The grid is bound straight from the reader, which can be closed only
                            // after DataBind has read it through.
                            SqlDataReader reader = shipping.GetShippings();
                            dgShipping.DataSource = reader;
                            dgShipping.DataBind();
                            reader.Close();

                            for(int i = 0;i<dgShipping.Items.Count;i++)
                            {
                                //鼠标经过是改变背景颜色
                                dgShipping.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
                                dgShipping.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
                            }
                            break;
                        case "Add":
                            lblAction.Text = "配送方式添加";
                            break;
                        case "Modify":
                            // Modify fills the form from the stored record; the price goes into a
                            // text box because it is a formula string, not a number.
                            ShippingDetails shippingDetails = shipping.GetShippingDetails(int.Parse(Request.QueryString["ShippingID"]));
                            txtName.Text = shippingDetails.Name;
                            txtPrice.Text = shippingDetails.Price;
                            txtDescription.Text = shippingDetails.Description;

                            lblAction.Text = "配送方式修改";
                            break;
                        default:
                            lblAction.Text = "<font color=red>非法操作</font>";
                            break;
                    }
                }
            }
        }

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
            this.dgShipping.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgShipping_DeleteCommand);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnCount.Click += new System.EventHandler(this.btnCount_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Shipping.aspx?Action=Manage");
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (Request.QueryString["Action"] != null)
            {
                #region 检查
                // These empty checks are not trimmed, so a value of blanks passes them.
                if (txtName.Text == "")
                {
                    Response.Write(WebUtils.ShowMsg("支付名称必须提供"));
                    return;
                }
                if (txtPrice.Text == "")
                {
                    Response.Write(WebUtils.ShowMsg("默认价格必须提供"));
                    return;
                }
                // The whole formula may hold only digits, the three kinds of brackets, the letters
                // W, P, Q and C in either case, and *. The escaped + - / make a range from + to /,
                // which also admits comma, period and minus. An empty string matches as well.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^(^[\\]\\[\\}\\{\\)\\(0-9WwPpQqCc\\+-\\/\\*]*)+$");
                System.Text.RegularExpressions.Match mth = r.Match(txtPrice.Text.Trim());
                if (!mth.Success)
                {
                    Response.Write(WebUtils.ShowMsg("输入的公式有误，请重新输入"));
                    return;
                }
                // When DbType is anything but SqlServer, a c in either case anywhere in the
                // formula is refused, because the message says ceil is not available there.
                if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim() != "SqlServer" && txtPrice.Text.ToLower().IndexOf("c") >= 0)
                {
                    Response.Write(WebUtils.ShowMsg("使用Access版本不能使用ceil函数"));
                    return;
                }

                #endregion
				
                ShippingDB shipping = new ShippingDB();
                int result = 0;
                switch (Request.QueryString["Action"].Trim())
                {
                    case "Add":
                        result = shipping.AddShipping(txtName.Text.Trim(), txtPrice.Text.Trim(),txtDescription.Text.Trim(),"");
                        break;
                    case "Modify":
                        // The form has no QueryUrl field, so the stored value is read back and
                        // passed on unchanged; Add stores an empty one.
                        result = shipping.UpdateShipping(int.Parse(Request.QueryString["ShippingID"].Trim()), txtName.Text.Trim(), txtPrice.Text.Trim(),txtDescription.Text.Trim(),shipping.GetShippingDetails(int.Parse(Request.QueryString["ShippingID"].Trim())).QueryUrl);
                        break;
                }
                if (result>0)
                {
                    Response.Write(WebUtils.ShowMsg("成功保存配送方式"));
                    Response.Write(WebUtils.Redirect("Shipping.aspx?Action=Manage"));
                }
                else
                {
                    Response.Write(result);
                }
            }
        }

        /// <summary>
        /// Evaluates the formula in the price box against a sample weight, order total and
        /// quantity, then shows the result in a message without saving anything.
        /// </summary>
        private void btnCount_Click(object sender, System.EventArgs e)
        {
            // The samples are parsed before any check, so an empty or non-numeric sample throws
            // instead of showing a message. decimal.Parse follows the server culture.
            decimal weight = decimal.Parse(txtWeight.Text.Trim());
            decimal totalPrice = decimal.Parse(txtTotalPrice.Text.Trim());
            int quantity = int.Parse(txtQuantity.Text.Trim());
            string formula = txtPrice.Text.Trim();

            // Same checks as btnSave_Click, but with no empty-formula check, and an empty formula
            // matches this pattern.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^(^[\\]\\[\\}\\{\\)\\(0-9WwPpQqCc\\+-\\/\\*]*)+$");
            System.Text.RegularExpressions.Match mth = r.Match(txtPrice.Text.Trim());
            if (!mth.Success)
            {
                Response.Write(WebUtils.ShowMsg("输入的公式有误，请重新输入"));
                return;
            }
            if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim() != "SqlServer" && txtPrice.Text.ToLower().IndexOf("c") >= 0)
            {
                Response.Write(WebUtils.ShowMsg("使用Access版本不能使用ceil偏大取整函数"));
                return;
            }

            ShippingPriceDB shippingPrice = new ShippingPriceDB();
            Response.Write(WebUtils.ShowMsg("计算结果为：" + shippingPrice.CountExpression(weight, totalPrice, quantity, formula)));


        }

        /// <summary>
        /// Redirects to the Manage view instead of rebinding, so Page_Load reloads the grid on a
        /// fresh request.
        /// </summary>
        private void dgShipping_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            ShippingDB shipping = new ShippingDB();
            shipping.DeleteShipping(int.Parse(this.dgShipping.DataKeys[e.Item.ItemIndex].ToString()));
			
            Response.Redirect("Shipping.aspx?Action=Manage");
        }
    }
}
