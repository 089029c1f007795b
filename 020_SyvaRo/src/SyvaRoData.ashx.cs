/*
 * Serves a jqGrid-style grid over HTTP. An 'action' query value of 'view' returns one page of rows
 * as JSON, and 'edit' runs an update, insert or delete chosen by the posted 'oper' value. Both
 * paths read a per-table XML file, found from the GridXml app setting and the table name, whose
 * 'columns' nodes name the key column, mark fields and editable columns, and give each column's
 * type. For a search, ProcessRequest first turns the filter rules into a SQL condition in
 * searchCase, then calls jsonString, which pages the query and hands the table to DataTableToJson.
 */
namespace SyvaRo
{
    using System;
    using System.Xml;
    using System.Data;
    using System.Configuration;
    using System.Data.SqlClient;
    using MeltaRo.DBUtility;
    using System.Globalization;
    using System.Web;
    using System.Text;
    using System.Collections.Generic;

    /// <summary>
    /// SyvaRoData 的摘要说明
    /// </summary>
    class SyvaRoData : IHttpHandler
    {
        /// <summary>
        /// A request without an 'action' query value, or with an action other than 'view' or
        /// 'edit', writes nothing to the response.
        /// </summary>
        public void ProcessRequest (HttpContext context)
        {
            if (context.Request.QueryString["action"] != null)
            {
                string action = context.Request.QueryString["action"].ToString();
                switch (action)
                {
                    case "view":
                        // '_search' must be present. The string 'false' means no filter, and any
                        // other value is treated as a search that also needs a 'filters' query
                        // value.
                        if (context.Request.QueryString["_search"].ToString() == "false")
                        {
                            context.Response.Write(jsonString(context));
                        }
                        else
                        {
                            string strfilters = HttpUtility.UrlDecode(context.Request.QueryString["filters"].ToString());
                            SyvaRoFilter jqfilter = MeltaRoJson.Deserialize<SyvaRoFilter>(strfilters);
                            // With groupOp AND, each rule adds ' and <cond>'. For example, cn on
                            // Name with 'li' and ge on Age with '3' give " and Name like '%li%'
                            // and Age>='3'". Ops other than cn, ge and le are skipped.
                            if (jqfilter.GroupOp == "AND")
                            {
                                foreach (jqGridFilterRules rules in jqfilter.JqGridFilterRulesList)
                                {
                                    switch (rules.Op)
                                    {
                                        case "cn": searchCase += " and " + SqlName(rules.Field) + " like '%" + SqlText(rules.Data) + "%'"; break;
                                        case "ge": searchCase += " and " + SqlName(rules.Field) + ">='" + SqlText(rules.Data) + "'"; break;
                                        case "le": searchCase += " and " + SqlName(rules.Field) + "<='" + SqlText(rules.Data) + "'"; break;
                                    }
                                }
                            }
                            else
                            {
                                // The OR branch opens with the always-false 1<>1 so each rule can
                                // add ' or <cond>' the same way. With no usable rules the group
                                // stays (1<>1) and matches no rows.
                                searchCase += " and (1<>1";
                                foreach (jqGridFilterRules rules in jqfilter.JqGridFilterRulesList)
                                {
                                    switch (rules.Op)
                                    {
                                        case "cn":
                                            searchCase += " or " + SqlName(rules.Field) + " like '%" + SqlText(rules.Data) + "%'";
                                            break;
                                        case "ge":
                                            searchCase += " or " + SqlName(rules.Field) + ">='" + SqlText(rules.Data) + "'";
                                            break;
                                        case "le":
                                            searchCase += " or " + SqlName(rules.Field) + "<='" + SqlText(rules.Data) + "'";
                                            break;
                                    }
                                }
                                searchCase += ")";
                            }
                            context.Response.Write(jsonString(context));
                        }
                        break;
                    case "edit":
                        // The table name is reduced by SqlName before it builds both the XML file
                        // path and the SQL, so 'my table' becomes 'mytable'.
                        string tableName = SqlName(context.Request.QueryString["tablename"].ToString());
                        string fieldName = string.Empty;//获取编辑字段名称
                        string oper = context.Request.Params["oper"].ToString();
                        string configFileFullName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["GridXml"] + tableName + ".xml";
                        XmlDocument dataDoc = new XmlDocument();
                        dataDoc.Load(configFileFullName);
                        // Every 'columns' element anywhere under 'root' is read. The key is the
                        // name of the last one that carries an IsIdentity attribute, whatever that
                        // attribute's value.
                        XmlNodeList xmlNodeList = dataDoc.SelectNodes("root//columns");
                        foreach (XmlNode node in xmlNodeList)
                        {
                            if (node.Attributes["IsIdentity"] != null)
                            {
                                fieldName = node.Attributes["name"].Value;
                            }
                        }

                        switch (oper)//编辑动作
                        {
                            case "edit":
                                StringBuilder updatesql = new StringBuilder();
                                updatesql.Append("update " + tableName + " set ");
                                foreach (XmlNode node in xmlNodeList)
                                {
                                    // Columns whose IsIdentity is present and not exactly 'False'
                                    // are left out, so the key is not assigned. Of the rest, only
                                    // columns with an 'editable' attribute other than 'false' and
                                    // a non-empty posted value are set.
                                    if (node.Attributes["IsIdentity"] != null && node.Attributes["IsIdentity"].Value != "False") continue;
                                    if (node.Attributes["editable"] != null && node.Attributes["editable"].Value != "false")
                                    {
                                        if (context.Request.Form[node.Attributes["name"].Value].ToString() != string.Empty)
                                        {
                                            // Values of columns with sorttype int or float go
                                            // through SqlNumber, so '12.5' is written bare. All
                                            // others are URL-decoded, quote-escaped and wrapped in
                                            // single quotes.
                                            if (node.Attributes["sorttype"].Value == "int" || node.Attributes["sorttype"].Value == "float")
                                            {
                                                updatesql.Append(node.Attributes["name"].Value + "=" + SqlNumber(HttpUtility.UrlDecode(context.Request.Form[node.Attributes["name"].Value].ToString())) + ",");
                                            }
                                            else
                                            {
                                                updatesql.Append(node.Attributes["name"].Value + "='" + SqlText(HttpUtility.UrlDecode(context.Request.Form[node.Attributes["name"].Value].ToString())) + "',");
                                            }
                                        }
                                    }
                                }
                                updatesql.Remove(updatesql.Length - 1, 1);//移除最后一个“，”号
                                // The row to change is found by comparing the posted 'id', as a
                                // quoted string, with the key column; id 7 with key column Id
                                // gives " where Id='7'".
                                updatesql.Append(" where " + fieldName + "='" + SqlText(context.Request.Form["id"].ToString()) + "'");
                                MeltaRoDB.ExecuteNonQuery(updatesql.ToString());
                                break;
                            case "add":
                                StringBuilder insertsql = new StringBuilder();
                                StringBuilder insertsqlfield = new StringBuilder();
                                StringBuilder insertsqlvalue = new StringBuilder();
                                foreach (XmlNode node in xmlNodeList)
                                {
                                    if (node.Attributes["IsIdentity"] != null && node.Attributes["IsIdentity"].Value != "False") continue;
                                    // Only columns whose 'isfield' is 'true' and whose posted
                                    // value is non-empty are inserted. The name and value lists
                                    // grow together, so their positions stay matched.
                                    if (node.Attributes["isfield"].Value == "true")
                                    {
                                        if (context.Request.Form[node.Attributes["name"].Value].ToString() != string.Empty)
                                        {
                                            insertsqlfield.Append(node.Attributes["name"].Value + ",");
                                            if (node.Attributes["sorttype"].Value == "int" || node.Attributes["sorttype"].Value == "float")
                                            {
                                                insertsqlvalue.Append(SqlNumber(HttpUtility.UrlDecode(context.Request.Form[node.Attributes["name"].Value].ToString())) + ",");
                                            }
                                            else
                                            {
                                                insertsqlvalue.Append("'" + SqlText(HttpUtility.UrlDecode(context.Request.Form[node.Attributes["name"].Value].ToString())) + "',");
                                            }
                                        }
                                    }
                                }
                                // The trailing comma is dropped from both lists before they are
                                // joined, giving for example insert into T (Name,Age) values
                                // ('li',3).
                                insertsqlfield.Remove(insertsqlfield.Length - 1, 1);
                                insertsqlvalue.Remove(insertsqlvalue.Length - 1, 1);
                                insertsql.Append("insert into " + tableName + " (");
                                insertsql.Append(insertsqlfield.ToString());
                                insertsql.Append(") values (");
                                insertsql.Append(insertsqlvalue.ToString());
                                insertsql.Append(")");
                                MeltaRoDB.ExecuteNonQuery(insertsql.ToString());
                                break;
                            case "del":
                                // The posted id may list several keys separated by commas. '3, 5'
                                // becomes '3','5' after trimming and quoting, so one delete
                                // removes them all.
                                string[] ids = context.Request.Form["id"].ToString().Split(',');
                                for (int idIndex = 0; idIndex < ids.Length; idIndex++)
                                {
                                    ids[idIndex] = "'" + SqlText(ids[idIndex].Trim()) + "'";
                                }
                                string strsql = "delete from " + tableName + " where " + fieldName + " in (" + string.Join(",", ids) + ")";
                                MeltaRoDB.ExecuteNonQuery(strsql);
                                break;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Holds the search condition that ProcessRequest builds and jsonString reads. It starts
        /// empty, so a view without a search adds nothing to the where clause. IsReusable returns
        /// false, so ASP.NET does not reuse the handler instance and the text does not carry into
        /// the next request.
        /// </summary>
        string searchCase = string.Empty;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        static string SqlText (string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: O'Neil
            // becomes O''Neil. Null becomes an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值原样输出，否则按字符串转义
        /// </summary>
        static string SqlNumber (string value)
        {
            // Text that parses as a decimal under invariant culture with Float style is returned
            // exactly as given, for example '-1.5' or '2e3'. Anything else, such as '12,5' or
            // 'abc', is quoted as text.
            decimal number;
            if (value != null && decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return "'" + SqlText(value) + "'";
        }

        /// <summary>
        /// 字段名只保留字母、数字、下划线和点
        /// </summary>
        static string SqlName (string value)
        {
            // Keeps only letters, digits, '_' and '.', dropping every other character, so
            // 'dbo.[Order Date]' becomes 'dbo.OrderDate'. Unicode letters such as Chinese
            // characters are kept, and null gives an empty string.
            if (value == null) return string.Empty;
            StringBuilder name = new StringBuilder();
            foreach (char ch in value)
            {
                if (char.IsLetterOrDigit(ch) || ch == '_' || ch == '.') name.Append(ch);
            }
            return name.ToString();
        }

        #region 实现呈现gridview格式的json字符

        /// <summary>
        /// 实现gridview格式的json字符
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string jsonString (HttpContext context)
        {
            string tableName = SqlName(context.Request.QueryString["tablename"].ToString());

            // The path is the application base directory, then the GridXml setting, then the table
            // name and '.xml'. No separator is added, so the setting must end in one.
            string configFileFullName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["GridXml"] + tableName + ".xml";
            // A missing or non-numeric page or rows value throws here.
            int page = int.Parse(context.Request.QueryString["page"].ToString());
            int rows = int.Parse(context.Request.QueryString["rows"].ToString());
            string sidx = SqlName(context.Request.QueryString["sidx"].ToString());
            // Any sord other than 'desc', ignoring case and surrounding spaces, sorts ascending.
            string sord = string.Equals(context.Request.QueryString["sord"].ToString().Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";

            int records = 0;

            XmlDocument xmlDoc = new XmlDocument();


            xmlDoc.Load(configFileFullName);


            XmlNode xmlNode = xmlDoc.SelectSingleNode("root");
            string fields = xmlNode.Attributes["fields"].Value;

            string fixConditon = string.Empty;

            // fixCondition is appended unchanged after ' 1=1 ', so it must begin with its own
            // connector such as ' and '. The leading 1=1 lets the fixed condition and searchCase
            // each start with ' and'.
            if (xmlNode.Attributes["fixCondition"] != null) fixConditon = xmlNode.Attributes["fixCondition"].Value;

            // records is passed by ref, and the page count below uses the value it holds after the
            // call.
            DataTable dt = MeltaRoDB.GetDataByPager("listpagetext", fields, tableName, sidx, " 1=1 " + fixConditon + searchCase, sidx, sord, page, rows, ref records);

            int total;
            // Rounds the page count up. 25 records at 10 rows give 2 with remainder 5, so total is
            // 3, while 20 records give exactly 2. A rows value of 0 makes the % throw.
            if (records % rows == 0)
            {
                total = records / rows;
            }
            else
            {
                total = records / rows + 1;
            }


            // With no records the response body is an empty string rather than a JSON object.
            if (records == 0)
            {
                return string.Empty;
            }
            else
            {
                return DataTableToJson(dt, page, total, records, xmlDoc);
            }
        }
        #endregion

        #region 将datatable转换为gridview格式的json
        /// <summary>
        /// 将datatable转换为gridview格式的json
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="page"></param>
        /// <param name="total"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public string DataTableToJson (DataTable dt, int page, int total, int records, XmlDocument xmlDoc)
        {
            // Picks the key the same way as the edit path: the name of the last columns node with
            // an IsIdentity attribute.
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes("root//columns");
            string keyFieldName = string.Empty;

            foreach (XmlNode node in xmlNodeList)
            {
                if (node.Attributes["IsIdentity"] != null)
                {
                    keyFieldName = node.Attributes["name"].Value;
                }
            }
            StringBuilder strBuild = new StringBuilder();
            strBuild.Append("{");
            strBuild.Append("\"" + "page" + "\":" + page + ",");
            strBuild.Append("\"" + "total" + "\":" + total + ",");
            strBuild.Append("\"" + "records" + "\":" + records + ",");
            strBuild.Append("\"" + "rows" + "\":[");

            string cellValue = string.Empty;

            foreach (DataRow dr in dt.Rows)
            {
                // Each row opens with 'id' and the key column, both set to the key value. Only
                // columns with isfield 'true' other than the key follow, in XML order.
                strBuild.Append("{\"id\":\"" + dr[keyFieldName] + "\",");
                strBuild.Append("\"" + keyFieldName + "\":\"" + dr[keyFieldName] + "\",");
                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.Attributes["name"].Value != keyFieldName && node.Attributes["isfield"].Value == "true")
                    {
                        // Backslashes are escaped before quotes so the added escape characters are
                        // not doubled. CRLF is replaced before a lone LF so a Windows line break
                        // becomes one <br/>.
                        strBuild.Append("\"" + node.Attributes["name"].Value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>") + "\":");
                        cellValue = dr[node.Attributes["name"].Value].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>");
                        if (node.Attributes["sorttype"] != null)
                        {
                            switch (node.Attributes["sorttype"].Value)
                            {
                                // For sorttype 'data' the text is parsed as a DateTime and written
                                // in its default string form, which depends on the current
                                // culture. A DBNull cell is written as a single space.
                                case "data":
                                    if (dr[node.Attributes["name"].Value] != DBNull.Value)
                                    {
                                        strBuild.Append("\"" + System.DateTime.Parse(cellValue) + "\",");
                                    }
                                    else
                                    {
                                        strBuild.Append("\" \",");
                                    }
                                    break;
                                case "float":
                                    if (dr[node.Attributes["name"].Value] != DBNull.Value)
                                    {
                                        // Values are written with two decimals, so 3.14159 becomes
                                        // '3.14'. Both the parse and the format use the current
                                        // culture.
                                        strBuild.Append("\"" + decimal.Parse(cellValue).ToString("0.00") + "\",");
                                    }
                                    else
                                    {
                                        strBuild.Append("\" \",");
                                    }
                                    break;
                                default:
                                    strBuild.Append("\"" + cellValue + "\",");
                                    break;
                            }
                        }
                        else
                        {
                            strBuild.Append("\"" + cellValue + "\",");
                        }
                    }
                }
                // Removes the comma after the row's last value. There is always one, because the
                // id and key are written first.
                strBuild.Remove(strBuild.Length - 1, 1);
                strBuild.Append("},");

            }
            // Drops the comma after the last row. A table with no rows has no comma, so the '['
            // is kept.
            if (dt.Rows.Count > 0) strBuild.Remove(strBuild.ToString().Length - 1, 1);
            strBuild.Append("]");
            strBuild.Append("}");


            return strBuild.ToString();
        }
        #endregion

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
