/*
 * Lets a logged-in supplier pick a shipping area and a shipping method, list the price rows for
 * that pair, and save an edited price formula for each row. btnSet_Click redirects back with
 * ShippingAreaID and ShippingID in the query string. On the first request Page_Load uses those IDs
 * to load a three-table DataSet: areas in table 0, shipping methods in table 1 and price rows in
 * table 2. BindShippingInfos must run before BindShippingPrice, because the grid header and info
 * text read the selected dropdown items. btnSave_Click reads the rows back from posted form fields
 * and the grid, checks each formula with CheckExpression and writes them all in one call.
 */
using System;
using System.Data;
using System.Configuration;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Supplier
{
    public class ShippingPrice : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DropDownList ddlArea;
        protected System.Web.UI.WebControls.DropDownList ddlShipping;
        protected System.Web.UI.WebControls.Button btnSet;
        protected System.Web.UI.WebControls.Label lblInfo;
        protected System.Web.UI.WebControls.DataGrid dgShippingPrice;
        protected System.Web.UI.WebControls.Button btnSave;
        /// <summary>
        /// 当前操作信息
        /// </summary>
        protected System.Data.DataSet ds = new System.Data.DataSet();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a supplier session the page writes a message and a client-side redirect, and
            // Response.End stops further processing of the request.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
                // Both IDs must be present to load price rows, and int.Parse throws if either is
                // not a whole number. With no selection, 0 is passed for both IDs and only the
                // dropdowns are bound.
                if (Request.QueryString["ShippingID"] != null && Request.QueryString["ShippingAreaID"] != null)
                {
                    int intShipping = int.Parse(Request.QueryString["ShippingID"].Trim());
                    int intShippingArea = int.Parse(Request.QueryString["ShippingAreaID"].Trim());

                    ds = ShippingPriceDB.GetAreasAndShippingsBySid(CurrentSupplier.SupplierID, intShippingArea, intShipping);
                    BindShippingInfos();
                    BindShippingPrice();
                }
                else
                {
                    ds = ShippingPriceDB.GetAreasAndShippingsBySid(CurrentSupplier.SupplierID, 0, 0);
                    BindShippingInfos();
                }
            }
        }

        /// <summary>
        /// 绑定配送地区价格
        /// </summary>
        private void BindShippingPrice()
        {
            // When the selected pair has no price rows, the save button is hidden and a notice
            // replaces the grid heading.
            if (ds.Tables[2].Rows.Count > 0)
            {
                btnSave.Visible = true;
                dgShippingPrice.Columns[1].HeaderText = "“" + ddlShipping.SelectedItem.Text + "”的对应配送公式";
                dgShippingPrice.DataSource = ds.Tables[2].DefaultView;
                dgShippingPrice.DataBind();
                lblInfo.Text = "您正在设定<b>" + ddlArea.SelectedItem.Text + "</b>与<b>" + ddlShipping.SelectedItem.Text + "</b>的配送公式";
            }
            else
            {
                btnSave.Visible = false;
                lblInfo.Text = "您选择的地区没有数据";
            }
        }

        /// <summary>
        /// 绑定配送方式和配送地区
        /// </summary>
        private void BindShippingInfos()
        {
            // AppendDataBoundItems keeps the placeholder item with value "0" at the top when
            // DataBind adds the areas. "0" is also the default selection when no area is given in
            // the query string.
            ddlArea.AppendDataBoundItems = true;
            ListItem itemArea = new ListItem("==请选择配送区域==", "0");
            ddlArea.Items.Add(itemArea);
            string strShippingArea = "0";
            //获取上一次页面的选择值
            if (Request.QueryString["ShippingAreaID"] != null)
            {
                strShippingArea = Request.QueryString["ShippingAreaID"].Trim();
            }
            ddlArea.DataSource = ds.Tables[0].DefaultView;
            ddlArea.DataTextField = "name";
            ddlArea.DataValueField = "shippingareaid";
            ddlArea.DataBind();
            ddlArea.SelectedValue = strShippingArea;

            // Shipping methods are bound the same way. A ShippingID that is missing or not an
            // integer falls back to 0, which selects the placeholder.
            ddlShipping.Items.Clear();
            ddlShipping.AppendDataBoundItems = true;
            ListItem itemShipTyp = new ListItem("==请选择配送方式==", "0");
            ddlShipping.Items.Add(itemShipTyp);
            int intShipping = 0;
            //获取上一次页面的选择值
            if ((Request.QueryString["ShippingID"] != null) && (Utils.IsInt(Request.QueryString["ShippingID"])))
            {
                intShipping = int.Parse(Request.QueryString["ShippingID"].Trim());
            }
            ddlShipping.DataSource = ds.Tables[1].DefaultView;
            ddlShipping.DataTextField = "name";
            ddlShipping.DataValueField = "shippingid";
            ddlShipping.DataBind();
            ddlShipping.SelectedValue = intShipping.ToString();
        }

        /// <summary>
        /// 查询
        /// </summary>
        protected void btnSet_Click(object sender, EventArgs e)
        {
            // The placeholder value "0" in either list means nothing was chosen. Otherwise the
            // redirect reloads the page with both IDs so that Page_Load binds the price rows.
            if ((ddlArea.SelectedValue.Trim() == "0") | (ddlShipping.SelectedValue.Trim() == "0"))
            {
                Utils.ShowMsg2(Page, "需要选择配送区域和配送方式！");
                return;
            }
            else
            {
                Response.Redirect("ShippingPrice.aspx?ShippingAreaID=" + ddlArea.SelectedValue + "&ShippingID=" + ddlShipping.SelectedValue);
            }
        }

        /// <summary>
        /// 保存配送地区公式
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // When several posted fields share a name, Request.Form returns their values joined by
            // commas. Here the second ShippingID value is taken as the method ID. The
            // ShippingExpression values are split so that grid row i can fall back to its previous
            // formula, str_priceExpress[i].
            string shpingAreaID = Request.Form["ShippingAreaID"];
            string shipping = Request.Form["ShippingID"];
            int intShipping = Convert.ToInt32(shipping.Split(',')[1]);
            string shippingPriceID = Request.Form["ShippingPriceID"];
            string priceExpression = Request.Form["ShippingExpression"];
            string[] str_priceExpress = priceExpression.Split(',');
            StringBuilder priceEpress = new StringBuilder();
            for (int i = 0; i < dgShippingPrice.Items.Count; i++)
            {
                TextBox txtexpression = (TextBox)dgShippingPrice.Items[i].FindControl("txtExpression");
                if (CheckExpression(txtexpression.Text))
                {
                    // When DbType is not SqlServer, any formula containing the letter c (the ceil
                    // function) is refused. The old value is kept and a message is written to the
                    // response.
                    if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim() != "SqlServer")
                    {
                        if (txtexpression.Text.ToLower().IndexOf("c") >= 0)
                        {
                            Response.Write("使用Access版本不能使用ceil偏大取整函数");
                            priceEpress.Append(str_priceExpress[i] + ",");
                            continue;
                        }
                    }

                    priceEpress.Append(txtexpression.Text.Trim() + ",");
                }
                else
                {
                    priceEpress.Append(str_priceExpress[i] + ",");
                    Response.Write("公式<font color=red>" + HttpUtility.HtmlEncode(txtexpression.Text) + "</font>不符合要求，此记录没有更新<br>");
                }
            }
            // Drops the trailing comma, so three rows give "a,b,c" in grid row order.
            priceEpress.Remove(priceEpress.Length - 1, 1);
            int studat = ShippingPriceDB.SetAreasAndShippingsBySid(CurrentSupplier.SupplierID, shpingAreaID, priceEpress.ToString(), shippingPriceID, intShipping);
            // A return value of 0 is treated as success. Both outcomes show a message and reload
            // the page with the currently selected area and method.
            if (studat == 0)
            {
                Response.Write(Utils.ShowMsg("成功修改配送公式"));
                Response.Write(Utils.Redirect("ShippingPrice.aspx?ShippingAreaID=" + ddlArea.SelectedValue + "&ShippingID=" + ddlShipping.SelectedValue));
            }
            else
            {
                Response.Write(Utils.ShowMsg("修改配送公式失败"));
                Response.Write(Utils.Redirect("ShippingPrice.aspx?ShippingAreaID=" + ddlArea.SelectedValue + "&ShippingID=" + ddlShipping.SelectedValue));
            }
        }

        /// <summary>
        /// 检查公式是否被认可
        /// </summary>
        /// <param name="express">公式</param>
        /// <returns>是否会可认可公式，返回布尔值</returns>
        private bool CheckExpression(string express)
        {
            // Accepts only digits, square brackets, braces, parentheses, the letters W, P, Q and C
            // in either case, *, and the characters from + to / (+ , - . /). An empty string also
            // matches.
            Regex myExpress = new Regex(@"^(^[\]\[\}\{\)\(0-9WwPpQqCc\+-\/\*]*)+$");
            Match m = myExpress.Match(express);
            return m.Success;
        }
    }
}
