/*
 * Edits the product number rule stored under config id 1 as a pipe-separated string of pattern,
 * lead text, time format and serial digit count. On first view the stored string is split into the
 * four boxes. When it has fewer than four parts, a default rule is saved instead. Saving checks
 * that the digit count is an integer and writes all four values back.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class ProductNoRule : AdminBase
    {
        protected HtmlForm Form1;
        protected TextBox txtProductNoRule;
        protected TextBox txtLead;
        protected TextBox txtTimeFormat;
        protected TextBox txtOrderNum;
        protected Button btnSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            ConfigDB config = new ConfigDB();
            CheckPower(CurrentAdmin.Powers.ProductNoRule);       
            if (!IsPostBack)
            {                
                string NumberRule = config.GetProductNoRule(1);
                string[] N = NumberRule.Split('|');
                // At least four parts are needed: "A|PN|yymmdd|6" fills all four boxes, and any
                // parts after the fourth are ignored.
                if (N.Length > 3)
                {
                    this.txtProductNoRule.Text = N[0].ToString();
                    this.txtLead.Text = N[1].ToString();
                    this.txtTimeFormat.Text = N[2].ToString();
                    this.txtOrderNum.Text = N[3].ToString();
                }
                else
                {
                    // The default is only stored at this point, so the boxes stay empty until the
                    // page is loaded again.
                    config.UpdateProductNoRule(1, "{Lead}{Time}{Number}", "PN", "yymmdd", 6);
                }              
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {      
            ConfigDB config = new ConfigDB();
            try
            {
                // The parse only validates the digit count; non-numeric or overflowing text shows
                // the message and returns before anything is saved.
                int.Parse(this.txtOrderNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "流水号位数填写有误");
                return;
            }
            config.UpdateProductNoRule(1, this.txtProductNoRule.Text.Trim(), this.txtLead.Text.Trim(), this.txtTimeFormat.Text.Trim(),int.Parse(this.txtOrderNum.Text.Trim()));
            Response.Write(Utils.ShowMsg("设置成功"));
            Response.Write(Utils.Redirect("ProductNoRule.aspx"));
        }
    }
}
