/*
 * Shows and saves the signed-in member's profile and shipping address. Page_Load sends visitors
 * without a session to the login page, reloads the member record on every request and, on first
 * display only, fills the text boxes and the three cascading area lists. The top list comes from
 * BindTopAres, and the lower lists are bound from the stored area IDs. btnRegister_Click checks
 * the e-mail and the security question, then rebuilds the address text and ID list from the posted
 * form. It writes every profile field back through MemberDB.UpdateMember, taking the fields not on
 * the form from `user`, and refreshes the session copy.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// MyInfo 的摘要说明。
	/// </summary>
	public class MyInfo : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtICQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.Button btnRegister;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtNickName;
		protected System.Web.UI.WebControls.TextBox txtRealName;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtZip;
		protected System.Web.UI.WebControls.TextBox txtAddress;
        protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
        protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
        protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
        /// <summary>
        /// Filled from ConfigDB on every request; Page_Load reads its html extension when building
        /// the home page URL.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Reloaded from the database in Page_Load on every request, postbacks included, so
        /// btnRegister_Click can copy the fields the form does not edit.
        /// </summary>
        public MemberDetails user = new MemberDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            if (WebUtils.CurrentUser == null)
            {
                // The ReturnUrl is rooted at the ShopFolder setting so the login page can send the
                // member back here.
                string url = "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"]+"MyInfo.aspx";
				Response.Redirect(url);

            }
            if (WebUtils.CurrentUser != null)
            {
                MemberDB _MemberDB = new MemberDB();
                user = _MemberDB.GetMemberDetails(WebUtils.CurrentUser.MemberID);

                // A session whose member is named "anonymous" gets a sign-in message and is sent
                // to the home page instead of seeing the form.
                if (WebUtils.CurrentUser!=null&&WebUtils.CurrentUser.Name == "anonymous")
                {
                    string url1 = "Default.aspx";
                    // A non-empty html setting switches the home page to a static one, e.g. "htm"
                    // gives "index.htm".
                    if (config.html != "")
                        url1 = "index." + config.html;
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + url1));
                }
            }
			if(!IsPostBack)
			{
                btnRegister.Text = GetResourceString("Submit");
                txtAnswer.Text = user.Answer;
                txtQuestion.Text = user.Question;
                txtICQ.Text = user.ICQ;
                txtMSN.Text = user.MSN;
                txtQQ.Text = user.QQ;
                txtEmail.Text = user.Email;
                txtNickName.Text = user.NickName;
                txtRealName.Text = user.RealName;
                txtPhone.Text = user.Phone;
                txtMobile.Text = user.Mobile;
                txtZip.Text = user.Zip;
                BindTopAres();
                // Address is stored as "top,sub,third,street". Splitting into at most 4 parts
                // keeps any commas inside the street text, e.g. "A,B,C,12 Main St, Apt 4" gives
                // "12 Main St, Apt 4" in part 3.
                string[] member = user.Address.Split(new char[] { ',' }, 4);
                txtAddress.Text = member[3];
                // AddressID holds the three area IDs in the same order, as saved by
                // btnRegister_Click.
                string[] regions = user.AddressID.Split(',');
                ShippingAreaDB _ShippingAreaDB = new ShippingAreaDB();
                int RegionsValue = int.Parse(regions[0]);
                try
                {
                    // Assigning an ID that is not in the list throws, so the empty catch leaves
                    // the default "0" entry selected.
                    ddlTopAreas.SelectedValue = RegionsValue.ToString();
                }
                catch
                { }
                // A top ID of 0 means no area was chosen, so the sub and third lists are left
                // unbound.
                if (RegionsValue != 0)
                {
                    BindSubArea(RegionsValue);
                    RegionsValue = int.Parse(regions[1]);
                    try
                    {
                        ddlSubAreas.SelectedValue = RegionsValue.ToString();
                    }
                    catch
                    { }
                    BindThirdArea(RegionsValue);
                    RegionsValue = int.Parse(regions[2]);
                    try
                    {
                        ddlThirdAreas.SelectedValue = RegionsValue.ToString();
                    }
                    catch
                    { }

                }
			}
		}
        /// <summary>
        /// 绑定一级分类到下拉菜单
        /// </summary>
        private void BindTopAres()
        {
            ShippingAreaDB _ShippingAreaDB = new ShippingAreaDB();
            // Column 0 is read as the integer ID used as the item value, and column 1 is read as
            // the display name, trimmed.
            System.Data.SqlClient.SqlDataReader dr = _ShippingAreaDB.GetTopShippingAreas();
            this.ddlTopAreas.Items.Clear();
            // The "0" entry comes first so that a value of 0 means nothing was selected, both in
            // Page_Load and btnRegister_Click.
            this.ddlTopAreas.Items.Add(new ListItem(GetResourceString("SelectArea"), "0"));
            while (dr.Read())
            {
                ListItem li = new ListItem(dr.GetString(1).Trim(), dr.GetInt32(0).ToString());
                this.ddlTopAreas.Items.Add(li);
            }
            dr.Close();
        }
        /// <summary>
        /// 绑定二级分类到下拉菜单
        /// </summary>
        /// <param name="topAreaID"></param>
        private void BindSubArea(int topAreaID)
        {
            ShippingAreaDB _ShippingAreaDB = new ShippingAreaDB();
            System.Data.SqlClient.SqlDataReader dr = _ShippingAreaDB.GetSubAreas(topAreaID);
            this.ddlSubAreas.Items.Clear();
            this.ddlSubAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
            while (dr.Read())
            {
                ListItem li = new ListItem(dr.GetString(1).Trim(), dr.GetInt32(0).ToString());
                this.ddlSubAreas.Items.Add(li);
            }
            dr.Close();
        }
        /// <summary>
        /// 绑定三级分类到下拉菜单
        /// </summary>
        /// <param name="subAreaID"></param>
        private void BindThirdArea(int subAreaID)
        {
            ShippingAreaDB _ShippingAreaDB = new ShippingAreaDB();
            // The third level is fetched with the same GetSubAreas call as the second level, using
            // the chosen second-level ID as the parent.
            System.Data.SqlClient.SqlDataReader dr = _ShippingAreaDB.GetSubAreas(subAreaID);
            this.ddlThirdAreas.Items.Clear();
            this.ddlThirdAreas.Items.Add(new ListItem(GetResourceString("SelectArea"), "0"));
            while (dr.Read())
            {
                ListItem li = new ListItem(dr.GetString(1).Trim(), dr.GetInt32(0).ToString());
                this.ddlThirdAreas.Items.Add(li);
            }
            dr.Close();
        }
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        /// <summary>
        /// Group "0" gets the plain member label. Any other group shows its name plus DiscountInfo
        /// filled with the discount divided by 10 to one decimal, e.g. Discount "85" gives "8.5".
        /// </summary>
        public string GetLevel(string groupID)
        {
            if (groupID == "0")
                return GetResourceString("NormalMember");
            else
            {
                MemberGroupDB _MemberGroupDB = new MemberGroupDB();
                MemberGroupDetails _MemberGroupDetails = _MemberGroupDB.GetMemberGroupDetails(int.Parse(groupID));
                return _MemberGroupDetails.GroupName + string.Format(GetResourceString("DiscountInfo"), string.Format("{0:f1}", decimal.Parse(_MemberGroupDetails.Discount) / 10));
            }
        }
        public string GetItemPic(string picMember, string title)
        {
            // An empty or blank picture path falls back to the default item image.
            if (picMember.Trim() != "")
            {
                return "<img src=" + picMember +" border=0 alt=" +title+">";
            }
            else
            {
                return "<img src=images/items.gif border=0>";
            }
        }
		#region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load and Click handlers are attached before
			// the base class raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
        }
		#endregion

        private void btnRegister_Click(object sender, System.EventArgs e)
        {
            string url = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyInfo.aspx";
            int flag = 0;
            int i = this.txtEmail.Text.IndexOf("@");
            int j = this.txtEmail.Text.LastIndexOf(".");
            int k = this.txtEmail.Text.IndexOf(" ");
            int m = this.txtEmail.Text.Length;

            if (i < 1 || j < i || m - j <= 2 || k != -1)
            {
                // Every check runs even after one fails, so several messages can be written. flag
                // only stops the update below.
                flag++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgEmailIncorrect")));
                Response.Write(WebUtils.Redirect(url));
            }
            if (this.txtQuestion.Text == "" || this.txtAnswer.Text == "")
            {
                flag++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgQuestionAndAnswerRequest")));
                Response.Write(WebUtils.Redirect(url));
            }
            // An answer identical to its question is rejected.
            if (this.txtQuestion.Text == this.txtAnswer.Text)
            {
                flag++;
                Response.Write(WebUtils.ShowMsg( GetResourceString("MsgQuantionIsSame")));
                Response.Write(WebUtils.Redirect(url));
            }
            #region  修改收货人用户收货地址
            string Address = "";
            ShippingAreaDB _ShippingAreaDB = new ShippingAreaDB();

            // Each empty or "0" area adds only a comma, so the result always has four
            // comma-separated parts, matching the split in Page_Load.
            Address += this.ddlTopAreas.SelectedValue == "0" ? "," : this.ddlTopAreas.SelectedItem.Text + ",";
            // The sub and third areas are read from the raw posted values and their names looked
            // up by ID, rather than taken from the server-side list items.
            Address += string.IsNullOrEmpty(Request.Form["ddlSubAreas"]) || Request.Form["ddlSubAreas"] == "0" ? "," : _ShippingAreaDB.GetShippingAreaName(int.Parse(Request.Form["ddlSubAreas"])) + ",";
            Address += string.IsNullOrEmpty(Request.Form["ddlThirdAreas"]) || Request.Form["ddlThirdAreas"] == "0" ? "," : _ShippingAreaDB.GetShippingAreaName(int.Parse(Request.Form["ddlThirdAreas"])) + ",";
            Address += Request.Form["txtAddress"];
            #endregion
            if (flag == 0)
            {
                MemberDB _MemberDB = new MemberDB();
                // The last argument stores the three posted area IDs joined by commas, which
                // Page_Load later splits into regions. Fields the form does not edit come from
                // `user`.
                _MemberDB.UpdateMember(WebUtils.CurrentUser.MemberID,user.Name,this.txtEmail.Text.Trim(),user.HideEmail,user.GroupId,user.Remarks,user.AddDate,this.txtRealName.Text.Trim(),this.txtNickName.Text.Trim(),this.txtQQ.Text.Trim(),this.txtICQ.Text.Trim(),this.txtMSN.Text.Trim(),this.txtPhone.Text.Trim(),this.txtMobile.Text.Trim(),this.txtZip.Text.Trim(),Address,this.txtQuestion.Text.Trim(),this.txtAnswer.Text.Trim(),true,user.Birthday,user.LastLog,user.LogTimes,user.Photo,user.Introduction,user.Score,user.AdvancePayment,user.Status,Request.Form["ddlTopAreas"]+","+Request.Form["ddlSubAreas"]+","+Request.Form["ddlThirdAreas"]);
                // The session copy of the member is replaced with freshly read details so later
                // pages see the new profile.
                Session["CurrentUser"] = _MemberDB.GetMemberDetails(WebUtils.CurrentUser.MemberID);
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
                Response.Write(WebUtils.Redirect(url));
            }

        }
	}
}
