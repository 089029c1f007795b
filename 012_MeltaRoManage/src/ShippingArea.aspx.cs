/*
 * Serves the admin screens for a tree of shipping areas and the cost each shipping method has in
 * an area. Page_Load checks the admin's power and then, on a first request, acts on the Action
 * query value. Manage and Add set up the server-rendered page. The other actions write a bare text
 * or HTML fragment and stop the response with Response.End. The parent lists offered for add and
 * update hold top-level areas and their direct children only, matching the three row depths
 * GetSubAreas renders. Adding an area, or running UpdateShippingArea, rebuilds its cost rows from
 * three comma-separated lists matched by position.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    /// <summary>
    /// ShippingArea 的摘要说明。
    /// </summary>
    public class ShippingArea : AdminBase
    {
        #region WEB FORM定义
        protected System.Web.UI.WebControls.Repeater rptList;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DataGrid dgShippingArea;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtCode;
        protected System.Web.UI.WebControls.DropDownList ddlArea;
        protected System.Web.UI.WebControls.Label lblNotify;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        #endregion

        /// <summary>
        /// One data-access instance per page request, shared by the dispatch code and most helpers;
        /// DeleteShippingArea creates its own instead.
        /// </summary>
        private ShippingAreaDB shippingAreaDB = new ShippingAreaDB();

        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks and fragment actions included, before any data is
            // read or written.
            CheckPower(CurrentAdmin.Powers.ShippingArea);
            // The Action switch runs only when the request is not a postback, so the fragment
            // actions are plain GET requests; Save and Cancel postbacks skip it and reach their
            // click handlers.
            if (!IsPostBack)
            {
                // With no Action value nothing is set up and the page renders with its controls
                // empty.
                if (Request.QueryString["Action"] != null)
                {
                    string action = Request.QueryString["Action"].Trim();
                    switch (action)
                    {
                        case "Manage":
                            lblAction.Text = "配送地区管理";
                            // Manage shows only the top level here; deeper rows are fetched later
                            // through the GetSubAreas action.
                            BindTopAreas();
                            break;
                        case "Add":
                            lblAction.Text = "配送地区添加";
                            SqlDataReader topReader = shippingAreaDB.GetTopShippingAreas();
                            ddlArea.Items.Clear();
                            // The value "0" is the parent ID for a top-level area, the same value
                            // BindTopAreas passes to GetSubAreas.
                            ddlArea.Items.Add(new ListItem("作为一级地区", "0"));
                            while (topReader.Read())
                            {
                                // Ordinal 0 is used as the option value and ordinal 2 as its text;
                                // GetAreasForUpdate reads the same ordinals, so the two lists stay
                                // aligned.
                                ddlArea.Items.Add(new ListItem(topReader.GetString(2), topReader.GetInt32(0).ToString()));
                                // A second reader is opened per top-level row while topReader is
                                // still open, and it is closed before the next top-level Read.
                                SqlDataReader subReader = shippingAreaDB.GetSubAreas(topReader.GetInt32(0));
                                while (subReader.Read())
                                {
                                    // A full-width space and the ├ mark indent each child under
                                    // its parent. Grandchildren are not listed, so a new area can
                                    // sit at most at the third level.
                                    ddlArea.Items.Add(new ListItem("\u3000├" + subReader.GetString(2), subReader.GetInt32(0).ToString()));
                                }
                                subReader.Close();
                            }
                            topReader.Close();
                            break;
                        case "GetSubAreas":
                            GetSubAreas(int.Parse(Request.QueryString["ParentID"]), int.Parse(Request.QueryString["Depth"]));
                            break;
                        case "GetShippingAreaInfo":
                            GetShippingAreaInfo(int.Parse(Request.QueryString["ShippingAreaID"]));
                            break;
                        case "GetAreasForUpdate":
                            GetAreasForUpdate();
                            break;
                        case "UpdateShippingArea":
                            UpdateShippingArea();
                            break;
                        case "DeleteShippingArea":
                            DeleteShippingArea(int.Parse(Request.QueryString["ShippingAreaID"]));
                            break;
                        case "GetShippingType":
                            GetShippingType();
                            break;
                        default:
                            // An unknown Action leaves the form in place and shows the red warning
                            // in lblAction.
                            lblAction.Text = "<font color=red>非法操作</font>";
                            break;
                    }
                }
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
        #endregion

        /// <summary>
        /// 绑定一级地区
        /// </summary>
        private void BindTopAreas()
        {
            // Parent ID 0 selects the top-level areas, which the repeater renders.
            SqlDataReader dataReader = shippingAreaDB.GetSubAreas(0);
            rptList.DataSource = dataReader;
            rptList.DataBind();
            dataReader.Close();
        }

        /// <summary>
        /// 输出下级地区的表格行
        /// </summary>
        private void GetSubAreas(int parentID, int depth)
        {
            // Depth sets the row markup. For example, depth 2, parent 5, area 12 gives id
            // "second_12" and class "second second_5"; depth 3 gives the "third_" forms. Any other
            // depth gives class "top", an empty id prefix and no ├ prefix.
            string html = "";
            string prefix = "";
            string rowClass = "top";
            string rowIDPrefix = "";
            if (depth == 2)
            {
                prefix = "├";
                rowIDPrefix = "second_";
                rowClass = "second second_" + parentID;
            }
            else if (depth == 3)
            {
                prefix = "├";
                rowIDPrefix = "third_";
                rowClass = "third third_" + parentID;
            }
            SqlDataReader dataReader = shippingAreaDB.GetSubAreas(parentID);
            while (dataReader.Read())
            {
                // The ID is written raw into the id attribute, the areaID cell and the modify and
                // delete cells; only Name, Code and Description are HTML-encoded.
                html += "<tr id='" + rowIDPrefix + dataReader["ShippingAreaID"] + "' class='" + rowClass + "'>";
                html += "<td class='areaID'>" + dataReader["ShippingAreaID"] + "</td>";
                html += "<td class='name'>" + prefix + HttpUtility.HtmlEncode(dataReader["Name"].ToString()) + "</td>";
                html += "<td class='code'>" + HttpUtility.HtmlEncode(dataReader["Code"].ToString()) + "</td>";
                html += "<td class='description'>" + HttpUtility.HtmlEncode(dataReader["Description"].ToString()) + "</td>";
                html += "<td class='setprice'>";
                // Only depth-3 rows get no link to ShippingPrice.aspx; they get a non-breaking
                // space in that cell instead.
                if (depth != 3)
                {
                    html += "<a href='ShippingPrice.aspx?ShippingAreaID=" + dataReader["ShippingAreaID"] + "'>设定</a>";
                }
                else
                {
                    html += "&nbsp;";
                }
                html += "</td>";
                html += "<td class='modify'>" + dataReader["ShippingAreaID"] + "</td>";
                html += "<td class='delete'>" + dataReader["ShippingAreaID"] + "</td>";
                html += "</tr>";
            }
            dataReader.Close();
            Response.Write(html);
            // Response.End stops page processing, so only this fragment reaches the caller and no
            // page markup follows.
            Response.End();
        }

        /// <summary>
        /// 输出地区信息
        /// </summary>
        private void GetShippingAreaInfo(int shippingAreaID)
        {
            ShippingAreaDetails details = shippingAreaDB.GetShippingAreaDetails(shippingAreaID);
            // Writes "Name^Code^Description^ParentID". The parent's ID is looked up from the
            // stored ParentNo, so the caller can preselect it in the list built by
            // GetAreasForUpdate.
            string info = details.Name + "^" + details.Code + "^" + details.Description + "^" + shippingAreaDB.GetShippingAreaID(details.ParentNo).ToString();
            Response.Write(info);
            Response.End();
        }

        /// <summary>
        /// 输出修改时可选的上级地区
        /// </summary>
        private void GetAreasForUpdate()
        {
            StringBuilder options = new StringBuilder();
            // Raw option markup for a select element, in the same order and with the same values
            // as the ddlArea list that the Add case builds.
            options.Append("<option value='0'>作为一级地区</option>");
            SqlDataReader topReader = shippingAreaDB.GetTopShippingAreas();
            while (topReader.Read())
            {
                options.Append("<option value='" + topReader.GetInt32(0).ToString() + "'>" + HttpUtility.HtmlEncode(topReader.GetString(2)) + "</option>");
                SqlDataReader subReader = shippingAreaDB.GetSubAreas(topReader.GetInt32(0));
                while (subReader.Read())
                {
                    options.Append("<option value='" + subReader.GetInt32(0).ToString() + "'>\u3000├" + HttpUtility.HtmlEncode(subReader.GetString(2)) + "</option>");
                }
                subReader.Close();
            }
            topReader.Close();
            Response.Write(options.ToString());
            Response.End();
        }

        /// <summary>
        /// 修改地区及其配送费用
        /// </summary>
        private void UpdateShippingArea()
        {
            ShippPayDB shippPayDB = new ShippPayDB();
            int shippingAreaID = int.Parse(Request.QueryString["ShippingAreaID"]);
            string name = Request.QueryString["txtName"].Trim();
            string code = Request.QueryString["txtCode"].Trim();
            int parentID = int.Parse(Request.QueryString["ddlArea"].Trim());
            string description = Request.QueryString["txtDescription"].Trim();
            string shippingIDs = Request.QueryString["shippingIDs"];
            string isHdfks = Request.QueryString["isHdfks"];
            string costs = Request.QueryString["costs"];
            // Response.End ends the request here, so an area chosen as its own parent is never
            // saved.
            if (shippingAreaID == parentID)
            {
                Response.Write("不能作为自己的子地区，请重新选择！");
                Response.End();
            }
            // The area-level flag is true if any entry in the comma-separated isHdfks list
            // contains "1".
            bool isHdfk = isHdfks.IndexOf("1") > -1;
            int result = shippingAreaDB.UpdateShippingArea(shippingAreaID, name, code, parentID, description, shippingIDs, isHdfk);

            string[] shippingIDArray = shippingIDs.Split(',');
            string[] isHdfkArray = isHdfks.Split(',');
            string[] costArray = costs.Split(',');
            // All existing cost rows for the area are removed first, so methods whose flag is no
            // longer "1" lose their cost. Each list is read by the same index i, so isHdfks and
            // costs must have at least as many entries as shippingIDs.
            shippPayDB.DeleteShippPay(shippingAreaID);
            for (int i = 0; i < shippingIDArray.Length; i++)
            {
                int isPercent = 0;
                if (isHdfkArray[i] == "1")
                {
                    // A cost with a percent sign is stored as a percentage and its last character
                    // is dropped. For example, shippingIDs "1,3", isHdfks "1,0" and costs "5%,8"
                    // give one row: method 1, cost 5, isPercent 1. An empty cost is stored as 0.
                    if (costArray[i].IndexOf("%") > -1)
                    {
                        isPercent = 1;
                        costArray[i] = costArray[i].Remove(costArray[i].Length - 1, 1);
                    }
                    shippPayDB.AddShippPay(shippingAreaID, int.Parse(shippingIDArray[i]), decimal.Parse(costArray[i] == "" ? "0" : costArray[i]), isPercent);
                }
            }
            // The update result is written back whatever it is; the cost rows above are rewritten
            // either way.
            Response.Write(result.ToString());
            Response.End();
        }

        /// <summary>
        /// 删除地区
        /// </summary>
        private void DeleteShippingArea(int areaID)
        {
            // Uses a fresh ShippingAreaDB rather than the page field; the raw integer result is
            // the whole response.
            ShippingAreaDB areaDB = new ShippingAreaDB();
            int result = areaDB.DeleteShippingArea(areaID);
            Response.Write(result.ToString());
            Response.End();
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("ShippingArea.aspx?Action=Manage");
        }

        /// <summary>
        /// 保存地区
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            // Saving does anything only when an Action query value is present.
            if (Request.QueryString["Action"] != null)
            {
                if (txtName.Text == "")
                {
                    Response.Write(Utils.ShowMsg("地区名称必须填写"));
                    // An empty name always redirects to the Add screen, even when editing under
                    // Manage.
                    Response.Write(Utils.Redirect("ShippingArea.aspx?Action=Add"));
                }
                else
                {
                    int result = 0;
                    int sortOrder = 0;
                    string shippingIDs = Request.Form["shippingIDs"];
                    string isHdfks = Request.Form["isHdfks"];
                    // Request.Form values are read here because the save is a postback, unlike
                    // UpdateShippingArea, which reads them from the query string.
                    bool isHdfk = isHdfks.IndexOf("1") > -1;
                    string costs = Request.Form["costs"];
                    ShippPayDB shippPayDB = new ShippPayDB();
                    string action = Request.QueryString["Action"].Trim();
                    switch (action)
                    {
                        case "Add":
                            // The returned value is used as the new area's ID for the cost rows
                            // below and as the success test after the switch. The area is saved
                            // with false and sort order 0.
                            result = shippingAreaDB.AddShippingArea(txtName.Text.Trim(), txtCode.Text.Trim(), int.Parse(ddlArea.SelectedValue.Trim()), txtDescription.Text.Trim(), false, sortOrder, shippingIDs, isHdfk);
                            string[] shippingIDArray = shippingIDs.Split(',');
                            string[] isHdfkArray = isHdfks.Split(',');
                            string[] costArray = costs.Split(',');
                            shippPayDB.DeleteShippPay(result);
                            for (int i = 0; i < shippingIDArray.Length; i++)
                            {
                                int isPercent = 0;
                                if (isHdfkArray[i] == "1")
                                {
                                    if (costArray[i].IndexOf("%") > -1)
                                    {
                                        isPercent = 1;
                                        costArray[i] = costArray[i].Remove(costArray[i].Length - 1, 1);
                                    }
                                    shippPayDB.AddShippPay(result, int.Parse(shippingIDArray[i]), decimal.Parse(costArray[i] == "" ? "0" : costArray[i]), isPercent);
                                }
                            }
                            break;
                        case "Manage":
                            // Both IDs are compared as decimals, so "5" and "05" count as equal.
                            if (decimal.Parse(Request.QueryString["ShippingAreaID"].Trim()) == decimal.Parse(ddlArea.SelectedValue.Trim()))
                            {
                                Utils.ShowMsg2(this, "不能作为自己的子地区，请重新选择！");
                                Response.Write(Utils.Redirect("ShippingArea.aspx?Action=Add"));
                                return;
                            }
                            // Unlike the Add case, this path updates only the area and its flag;
                            // its cost rows are not rebuilt here.
                            result = shippingAreaDB.UpdateShippingArea(int.Parse(Request.QueryString["ShippingAreaID"].Trim()), txtName.Text.Trim(), txtCode.Text.Trim(), int.Parse(ddlArea.SelectedValue.Trim()), txtDescription.Text.Trim(), shippingIDs, isHdfk);
                            break;
                    }
                    // A result of zero or less writes the bare number instead of a message and a
                    // redirect.
                    if (result > 0)
                    {
                        Response.Write(Utils.ShowMsg("成功保存配送地区"));
                        Response.Write(Utils.Redirect("ShippingArea.aspx?Action=Manage"));
                    }
                    else
                    {
                        Response.Write(result.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 输出配送方式及其费用
        /// </summary>
        private void GetShippingType()
        {
            int shippingAreaID = int.Parse(Request.QueryString["ShippingAreaID"]);
            string result = "";
            ShippingDB shippingDB = new ShippingDB();
            SqlDataReader shippingReader = shippingDB.GetShippings();
            ShippingAreaDetails details = shippingAreaDB.GetShippingAreaDetails(shippingAreaID);
            ShippPayDB shippPayDB = new ShippPayDB();
            string shipps = details.Shipps;
            while (shippingReader.Read())
            {
                SqlDataReader payReader = shippPayDB.GetShippPays(shippingAreaID, shippingReader.GetInt32(0));
                // Both the area's Shipps text and the method ID go through Utils.LeeAddSign before
                // the substring test. The match gives the selected flag "1" or "0".
                string selected = Utils.LeeAddSign(shipps).IndexOf(Utils.LeeAddSign(shippingReader.GetInt32(0).ToString())) > -1 ? "1" : "0";
                if (payReader.Read())
                {
                    // An integer flag of 0 in column 1 means a plain amount; any other value adds
                    // a "%" suffix, the same form that the cost parsing in UpdateShippingArea
                    // accepts.
                    string cost = payReader.GetInt32(1) == 0 ? payReader.GetDecimal(0).ToString() : payReader.GetDecimal(0).ToString() + "%";
                    // Entries are joined with "|" and each reads "id^selected^name^1^cost". A
                    // method with no cost row for the area gets "id^selected^name^0^0".
                    result = result + (result == "" ? "" : "|") + shippingReader.GetInt32(0) + "^" + selected + "^" + shippingReader.GetString(1) + "^1^" + cost;
                }
                else
                {
                    result = result + (result == "" ? "" : "|") + shippingReader.GetInt32(0) + "^" + selected + "^" + shippingReader.GetString(1) + "^0^0";
                }
                payReader.Close();
            }
            shippingReader.Close();
            Response.Write(result);
            Response.End();
        }
    }
}
