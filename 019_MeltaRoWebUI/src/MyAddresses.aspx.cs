/*
 * A member's address book page: it lists the signed-in member's receiver addresses and adds, edits
 * (action=update with receiverID) or deletes (action=delete) one. Page_Load sends anonymous
 * visitors to login; on first load it fills the address list and the top-level area dropdown, and
 * for update prefills the form from the stored record. btnSubmit_Click joins top, sub and third
 * area names and the street text into one comma-separated address, builds a matching string of
 * area ids, then updates or inserts. GetArea and GetAddress split that stored address back into
 * its area names and its street part.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class MyAddresses : WebUIBase
    {
        protected Button btnSubmit;
        protected DataList dlAddress;
        /// <summary>
        /// The submit handler reads this list's and ddlThirdAreas' posted values through
        /// Request.Form by name, not through SelectedValue.
        /// </summary>
        protected DropDownList ddlSubAreas;
        protected DropDownList ddlThirdAreas;
        protected DropDownList ddlTopAreas;
        protected HtmlForm Form1;
        /// <summary>
        /// Set on update load to the record's comma-separated area id string.
        /// </summary>
        protected HtmlInputHidden hideAddressIDs;
        protected Footer Footer1;
        protected Header Header1;
        protected Helper Helper1;
        protected MemberMenu MemberMenu1;
        protected TextBox txtRAddress;
        protected TextBox txtREmail;
        protected TextBox txtRMobile;
        protected TextBox txtRName;
        protected TextBox txtRPhone;
        protected TextBox txtRPostalcode;

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            int result;
            // The update branch checks ownership again on postback, because receiverID comes from
            // the query string.
            if (base.Request.QueryString["action"] == "update")
            {
                int receiverID = int.Parse(base.Request.QueryString["receiverID"]);
                // Response.Redirect ends the response here, so a record owned by another member is
                // never updated.
                if (new ReceiverAddressDB().GetReceiverAddressDetails(receiverID).MemberID != base.CurrentUser.MemberID)
                {
                    base.Response.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx");
                }
                string rName = this.txtRName.Text.Trim();
                string receiverProvince = ddlTopAreas.SelectedItem.Text;
                receiverProvince+=",";
                // A sub area name is added only when a value was posted and it is not "0", the
                // placeholder value from BindSubAreas. Otherwise the slot stays empty, so the
                // string always has the area slots before the street, e.g. "Top,,,12 Main St".
                receiverProvince+=!string.IsNullOrEmpty(base.Request.Form["ddlSubAreas"]) && base.Request.Form["ddlSubAreas"]!="0"?GetText(int.Parse( base.Request.Form["ddlSubAreas"])):"";
                receiverProvince+=",";
                receiverProvince+=!string.IsNullOrEmpty(base.Request.Form["ddlThirdAreas"]) && base.Request.Form["ddlThirdAreas"]!="0"?GetText(int.Parse( base.Request.Form["ddlThirdAreas"])):"";
                receiverProvince+=",";
                receiverProvince+=this.txtRAddress.Text.Trim();
                string rPostalcode = this.txtRPostalcode.Text.Trim();
                string rPhone = this.txtRPhone.Text.Trim();
                string rMobile = this.txtRMobile.Text.Trim();
                int memberID = base.CurrentUser.MemberID;
                string rsEmail =this.txtREmail.Text.Trim();
                ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
                // The id string uses the raw posted values, so levels left unselected come out as
                // "0" or empty, e.g. "5,0,".
                result = receiverAddressDB.UpdateReceiverAddress(receiverID, rName, receiverProvince,rPostalcode, rPhone, rMobile, memberID, ddlTopAreas.SelectedValue + "," + base.Request.Form["ddlSubAreas"] + "," + base.Request.Form["ddlThirdAreas"],rsEmail);
                // Only -1 counts as failure. Either outcome writes a message and then a redirect
                // back to this page into the response.
                if (result != -1)
                {
                    base.Response.Write(Utils.ShowMsg(base.GetResourceString("MsgYourRequestHasBeenCompleted")));
                    base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx"));
                }
                else
                {
                    base.Response.Write(Utils.ShowMsg(base.GetResourceString("MsgYourRequestFailed")));
                    base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx"));
                }
            }
            else
            {
                // Same address building as the update branch. No ownership check is needed, since
                // the new record is given the current member's id.
                string rName = this.txtRName.Text.Trim();
                string receiverProvince = ddlTopAreas.SelectedItem.Text;
                receiverProvince+=",";
                receiverProvince+=(!string.IsNullOrEmpty(base.Request.Form["ddlSubAreas"]) && base.Request.Form["ddlSubAreas"]!="0")? GetText(int.Parse( base.Request.Form["ddlSubAreas"])):"";
                receiverProvince+=",";
                receiverProvince+=(!string.IsNullOrEmpty(base.Request.Form["ddlThirdAreas"]) && base.Request.Form["ddlThirdAreas"]!="0")? GetText(int.Parse( base.Request.Form["ddlThirdAreas"])):"";
                receiverProvince+=",";
                receiverProvince+=this.txtRAddress.Text.Trim();
                string rPostalcode = this.txtRPostalcode.Text.Trim();
                string rPhone = this.txtRPhone.Text.Trim();
                string rMobile = this.txtRMobile.Text.Trim();
                int memberID = base.CurrentUser.MemberID;
                string rsEmail =this.txtREmail.Text.Trim();
                ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
                result = receiverAddressDB.AddReceiverAddress(rName, receiverProvince, rPostalcode, rPhone, rMobile, memberID, ddlTopAreas.SelectedValue + "," + base.Request.Form["ddlSubAreas"] + "," + base.Request.Form["ddlThirdAreas"],rsEmail);
                if (result != -1)
                {
                    base.Response.Write(Utils.ShowMsg(base.GetResourceString("MsgYourRequestHasBeenCompleted")));
                    base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx"));
                }
                else
                {
                    base.Response.Write(Utils.ShowMsg(base.GetResourceString("MsgYourRequestFailed")));
                    base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx"));
                }
            }
        }

        /// <summary>
        /// Returns the part after the last comma, e.g. "Top,Sub,,12 Main St" gives "12 Main St".
        /// </summary>
        public string GetAddress(string address)
        {
            string[] strArray = address.Split(new char[] { ',' });
            return strArray[strArray.Length - 1];
        }

        /// <summary>
        /// Joins every part except the last with an em dash, skipping empty ones. Each part gets a
        /// leading dash, and Substring(1) drops the first. Example: "Top,Sub,,12 Main St" builds
        /// "—Top—Sub" and returns "Top—Sub".
        /// </summary>
        public string GetArea(string address)
        {
            string[] strArray = address.Split(new char[] { ',' });
            string area = "";
            for (int i = 0; i < (strArray.Length - 1); i++)
            {
                if (strArray[i] != "")
                {
                    area = area + "—" + strArray[i];
                }
            }
            return area.Substring(1);
        }

        /// <summary>
        /// Turns a posted area id into the area name stored in the address text.
        /// </summary>
        private string GetText(int aID)
        {
           ShippingAreaDB db = new ShippingAreaDB();
            return db.GetShippingAreaName(aID);
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitializeComponent();
        }

        /// <summary>
        /// The reader is closed only after DataBind, because binding reads it to the end.
        /// </summary>
        private void BindAddress()
        {
            int memberID = base.CurrentUser.MemberID;
            ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
            SqlDataReader dataReader = receiverAddressDB.GetReceiverAddresss(memberID);
            this.dlAddress.DataSource = dataReader;
            this.dlAddress.DataBind();
            dataReader.Close();
        }

        /// <summary>
        /// Clears the list and adds a placeholder valued "0", then one item per row with column 2
        /// as the text and column 0 as the value. A parentID of 0 fills the top level.
        /// </summary>
        private void BindSubAreas(DropDownList objddl, int parentID)
        {
            ShippingAreaDB shippingAreaDB =new ShippingAreaDB();
            SqlDataReader subAreas = shippingAreaDB.GetSubAreas(parentID);
            objddl.Items.Clear();
            // The "0" value is what btnSubmit_Click treats as "nothing chosen".
            objddl.Items.Add(new ListItem(base.GetResourceString("SelectArea"), "0"));
            while (subAreas.Read())
            {
                ListItem item = new ListItem(subAreas.GetString(2).Trim(), subAreas.GetInt32(0).ToString());
                objddl.Items.Add(item);
            }
            subAreas.Close();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The ReturnUrl brings the visitor back here after login.
            if (this.CurrentUser == null)
            {
                string url = "Login.aspx?ReturnUrl=/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx";
                base.Response.Redirect(url);
            }
            else if (!base.IsPostBack)
            {
                // Done only on first load; view state keeps the text across postbacks.
                this.btnSubmit.Text = base.GetResourceString("Submit");
                // Delete happens on a plain GET and only if the record belongs to the current
                // member. The redirect runs in both cases, so the query string is cleared.
                if (base.Request.QueryString["action"] == "delete")
                {
                    int receiverID = int.Parse(base.Request.QueryString["receiverID"]);
                    if (new ReceiverAddressDB().GetReceiverAddressDetails(receiverID).MemberID == base.CurrentUser.MemberID)
                    {
                        new ReceiverAddressDB().DeleteReceiverAddress(receiverID);
                    }
                    string url = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx";
                    base.Response.Redirect(url);
                }
                else if (base.Request.QueryString["action"] == "update")
                {
                    this.BindAddress();
                    // The top areas must be bound before SelectedValue is set below, since it can
                    // only pick an existing item.
                    this.BindSubAreas(this.ddlTopAreas, 0);
                    int receiverID = int.Parse(base.Request.QueryString["receiverID"]);
                    ReceiverAddressDB db = new ReceiverAddressDB();
                    ReceiverAddressDetails receiverAddressDetails = new ReceiverAddressDetails();
                    receiverAddressDetails = db.GetReceiverAddressDetails(receiverID);
                    // Redirect ends the response, so another member's data never fills the form.
                    if (receiverAddressDetails.MemberID != base.CurrentUser.MemberID)
                    {
                        base.Response.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyAddresses.aspx");
                    }
                    this.txtRName.Text = receiverAddressDetails.ReceiverName;
                    this.txtRPostalcode.Text = receiverAddressDetails.ReceiverZip;
                    this.txtRPhone.Text = receiverAddressDetails.ReceiverPhone;
                    this.txtRMobile.Text = receiverAddressDetails.ReceiverMobile;
                    this.txtREmail.Text = receiverAddressDetails.ReceiverEmail;
                    string receiverAddress = receiverAddressDetails.ReceiverAddress;
                    // Stored addresses look like "top,sub,third,street". Parts from index 3 on are
                    // rejoined, so a street containing commas survives: "A,B,C,1,Main" gives
                    // "1,Main".
                    string[] strArray = receiverAddress.Split(new char[] { ',' });
                    this.txtRAddress.Text = string.Join(",", strArray, 3, strArray.Length - 3);
                    this.hideAddressIDs.Value = receiverAddressDetails.AddressID;

                    // A missing or non-numeric first id, or one not in the list, throws and is
                    // swallowed, leaving the top dropdown at its placeholder. Only the top level
                    // is preselected here.
                    try
                    {
                        string[] areaIDs = receiverAddressDetails.AddressID.Split(new char[] { ',' });
                        ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
                        int parentID = int.Parse(areaIDs[0]);
                        this.ddlTopAreas.SelectedValue = parentID.ToString();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // A plain visit shows the list and an empty add form.
                    this.BindAddress();
                    this.BindSubAreas(this.ddlTopAreas, 0);
                }
            }
        }
    }
}
