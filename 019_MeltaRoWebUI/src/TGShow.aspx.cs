/*
 * Group-buy product page that both renders a product with related lists and accepts join requests
 * over ajax. A request with type=ajax and action=doTuanGou skips rendering: DoTuanGou records the
 * purchase through PromotionDB.AddTuanGou and writes a small JSON object. Otherwise a first load
 * needs a PID. InitTGShowSetting then fetches one DataSet: table 0 is kept in dtTGPdt, tables 1 to
 * 3 feed the three repeaters, and BindRecord later reads table 4 through the shared ds field.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class TGShow : WebUIBase
    {
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Modules.Header Header1;
        protected System.Web.UI.WebControls.Repeater rptPdts1;
        protected System.Web.UI.WebControls.Repeater rptPdts2;
        protected System.Web.UI.WebControls.Repeater rptPdts3;
        protected System.Web.UI.WebControls.TextBox txtRAddress;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        protected System.Web.UI.WebControls.TextBox txtRPhone;
        protected System.Web.UI.WebControls.TextBox txtRMobile;
        protected System.Web.UI.WebControls.TextBox txtQuantity;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;

        public MemberDetails user = new MemberDetails();
        public NewProductDetails newProduct = new NewProductDetails();
        /// <summary>
        /// Shared between InitTGShowSetting and BindRecord. It is empty unless InitTGShowSetting
        /// ran in this request, which happens only on a first load with a PID.
        /// </summary>
        private DataSet ds = new DataSet();
        protected DataTable dtTGPdt = new DataTable();
        public int state = 0;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string sType = Utils.ReqStrParams("type", "");
            string sAction = Utils.ReqStrParams("action", "");
            // Any ajax action ends the response after the switch, so an unrecognised action
            // returns an empty body.
            if (sType.Equals("ajax") && sAction.Length > 0)
            {
                switch (sAction)
                {
                    case "doTuanGou":
                        DoTuanGou();
                        break;
                }
                Response.End();
            }
            if (!IsPostBack)
            {
                int PID = Utils.ReqIntParams("PID", -1);
                // A PID of -1, the default when none is given, shows a message and sends the
                // visitor to the index page before any data is loaded.
                if (PID == -1)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("ProductNotExist")));
                    Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Index." + config.html));
                    Response.End();
                }
                InitTGShowSetting(PID);
            }
        }

        private void InitTGShowSetting(int id)
        {
            int hasError = 1;
            string errMsg = "";
            ds = PromotionDB.GetTGGoodsRelateInfo(id, ref hasError, ref errMsg);
            // Repeaters are bound only on success; otherwise errMsg is thrown, so the page fails
            // instead of rendering empty lists.
            if (hasError == 0)
            {
                rptPdts1.DataSource = ds.Tables[1];
                rptPdts1.DataBind();
                rptPdts2.DataSource = ds.Tables[2];
                rptPdts2.DataBind();
                rptPdts3.DataSource = ds.Tables[3];
                rptPdts3.DataBind();
                dtTGPdt = ds.Tables[0];
            }
            else
            {
                throw new Exception(errMsg);
            }
        }

        /// <summary>
        /// Ids default to -1 and quantity to 1 when absent. The JSON is assembled by hand with
        /// balance, errorflag and errormsg all as strings, and a guest gets errorflag 1 without any
        /// database call.
        /// </summary>
        private void DoTuanGou()
        {
            if (CurrentUser != null)
            {
                int rID = Utils.ReqIntParams("rid", -1);
                int pID = Utils.ReqIntParams("pid", -1);
                int gID = Utils.ReqIntParams("gid", -1);
                int memID = CurrentUser.MemberID;
                string name = Utils.ReqStrParams("rname", "");
                string address = Utils.ReqStrParams("raddr", "");
                string postalCode = Utils.ReqStrParams("rcode", "");
                string phone = Utils.ReqStrParams("rphone", "");
                string mobile = Utils.ReqStrParams("rmobile", "");
                int quantity = Utils.ReqIntParams("qty", 1);
                int balance = 0;
                int errorFlag = 0;
                string errorMsg = string.Empty;
                PromotionDB.AddTuanGou(rID, pID, gID, memID, name, address, postalCode, phone, mobile, quantity, ref balance, ref errorFlag, ref errorMsg);
                Response.Write("{\"balance\":\"" + balance + "\",\"errorflag\":\"" + errorFlag + "\",\"errormsg\":\"" + errorMsg + "\"}");
            }
            else
            {
                Response.Write("{\"errorflag\":\"1\",\"errormsg\":\"请先登录\"}");
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改此方法的内容
        /// </summary>
        private void InitializeComponent()
        {

        }

        /// <summary>
        /// Joins the second column of each row from GetMemberGroups with commas, so rows named A
        /// and B give "A,B" and no rows give an empty string. The reader is closed after the loop.
        /// </summary>
        public string BindMemberGroup(string memberGroups)
        {
            string groupNames = "";
            MemberGroupDB mgdb = new MemberGroupDB();
            System.Data.SqlClient.SqlDataReader dr = mgdb.GetMemberGroups(memberGroups);
            while (dr.Read())
            {
                groupNames += (groupNames == "" ? "" : ",") + dr.GetString(1);
            }
            dr.Close();
            return groupNames;
        }

        /// <summary>
        /// Writes an empty body when the member's group id is found in the MemberGroup query value,
        /// after both have passed through Utils.LeeAddSign. It writes ^2 when the id is not found
        /// and ^1 for a guest, then ends the response.
        /// </summary>
        private void CheckMember()
        {
            string result = "";
            if (CurrentUser != null)
            {
                string mgs = Request.QueryString["MemberGroup"];
                if (Utils.LeeAddSign(mgs).IndexOf(Utils.LeeAddSign(CurrentUser.GroupId.ToString())) > -1)
                {
                }
                else
                {
                    result = "^2";
                }
            }
            else
            {
                result = "^1";
            }
            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// Needs ds filled by InitTGShowSetting in the same request, because it reads table 4. With
        /// rows it binds dgList and returns an empty string; otherwise it returns a bold
        /// placeholder message.
        /// </summary>
        protected string BindRecord()
        {
            string retHtml = "";
            DataTable dt = ds.Tables[4];
            if (dt.Rows.Count > 0)
            {
                dgList.DataSource = dt;
                dgList.DataBind();
            }
            else
            {
                retHtml = "<b>暂时没有参与记录</b>";
            }
            return retHtml;
        }
    }
}
