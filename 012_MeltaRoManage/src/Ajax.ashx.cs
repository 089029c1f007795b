/*
 * Serves asynchronous JSON requests for the admin pages. ProcessRequest dispatches on the Action
 * parameter to either a paged product search or a jqGrid-style unit list. Both paths read their
 * inputs from HttpContext.Current, query through the DB layer and write hand-assembled JSON
 * straight to the response. The unit list turns jqGrid search parameters into a WHERE string:
 * IsSafeField keeps only field names that match a fixed pattern, and SqlText doubles single quotes
 * in values. jqGridFilter and jqGridFilterRules are the data contracts that the filters JSON is
 * deserialized into.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Collections.Generic;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// Ajax 的摘要说明
    /// </summary>
    public class Ajax : IHttpHandler {
        
        public void ProcessRequest (HttpContext context) {
            // A missing or unrecognised Action writes nothing, which leaves an empty response.
            if (context.Request.Params["Action"] != null)
            {
                switch (context.Request.Params["Action"])
                {
                    case "SearchProductsAjax":
                        SearchProductsAjax();
                        break;
                    case "GetUnits":
                        GetUnits();
                        break;
                    default: break;
                }
            }
        }
        private void SearchProductsAjax() 
        {
            HttpContext context = HttpContext.Current;
            int totalCount = 0;
            string keyword = Utils.ReqStrParams("keyword", "");//关键字  搜索
            int isForSale = Utils.ReqIntParams("isForSale", -1);//上下架
            bool isPackaged = Utils.ReqBooParams("isPackaged", false);//礼包
            int sid = Utils.ReqIntParams("sid", -2);//供货商id
            string sortType = Utils.ReqStrParams("sortType", "sort");//排序
            int isdel = Utils.ReqIntParams("isdel", 0);//是否删除
            int PageSize = Utils.ReqIntParams("PageSize", 15);//页面容量
            string CatID = Utils.ReqStrParams("CatID", "0");//所属分类
            int Page = Utils.ReqIntParams("Page", 1);//当前页码
            string BrandIDs = Utils.ReqStrParams("BrandIDs", "0");//品牌
            int KeyType = Utils.ReqIntParams("KeyType", 0);//关键字搜索关键字类型
            // ProductType=-1 in the query string overrides any isdel value, so deleted products
            // are searched instead.
            if (context.Request.QueryString["ProductType"] != null && context.Request.QueryString["ProductType"] == "-1") //查询回收站
            {
                isdel = 1;
            }
            int status = Utils.ReqIntParams("status", -2);//状态
            string Tag = Utils.ReqStrParams("tag", "0");//产品标签
            string lp = Utils.ReqStrParams("lp", "");//最低价
            string hp = Utils.ReqStrParams("hp", "");//最高价
            string ls = Utils.ReqStrParams("ls", "");//最低销量
            string hs = Utils.ReqStrParams("hs", "");//最高销量
            string st = Utils.ReqStrParams("st", "");//开始时间
            string et = Utils.ReqStrParams("et", "");//结束时间
            // A date-only input gets " 00:00:00" appended, so each bound reaches SearchProducts as
            // a midnight timestamp; empty strings stay empty.
            if (st!="")
            {
                st += " 00:00:00";
            }
            if (et!="")
            {
                et += " 00:00:00";
            }
            // totalCount is filled through the ref parameter with the number of matches, separate
            // from the single page of rows returned in dt.
            DataTable dt = ProductDB.SearchProducts(keyword, CatID, BrandIDs, Page, PageSize, status, isForSale, isdel, KeyType, isPackaged, sid, sortType, lp, hp, ls, hs, st, et, Tag, ref totalCount);
            StringBuilder products = new StringBuilder();
            products.Append("{");
            products.Append("\"totalCount\":");
            products.Append("\"" + totalCount + "\",");
            dt.TableName = "Product";
            string strproducts = MeltaRoJson.DtToJSON(dt);
            // The first and last characters of the DtToJSON result are removed so its inner
            // content joins the object that already holds totalCount. For example, a count of 42
            // yields {"totalCount":"42", then that content, then a closing brace. The count is
            // written as a quoted string.
            if (strproducts.Trim() != "")
            {
                strproducts = strproducts.Remove(0, 1);
                strproducts = strproducts.Remove(strproducts.Length - 1, 1);
            }
            products.Append(strproducts);
            products.Append("}");
            context.Response.Write(products);
        }
        private void SearchPGoodsAjax()
        {
            HttpContext context = HttpContext.Current;
            int PageSize = 15;
            int totalCount = 0;
            string CatID = "0";
            string Brands = "";
            string keyword = "";
            int Page;
            int KeyType = 0;
            int IsForSale = -1;
            int isdel = 0;
            int Status = 1;
            string Tag = "0";
            string lp = "";//最低价
            string hp = "";//最高价
            string ls = "";//最低销量
            string hs = "";//最高销量
            string st = "";//开始时间
            string et = "";//结束时间
            if (context.Request.QueryString["PageSize"] != null)
            {
                PageSize = int.Parse(context.Request.QueryString["PageSize"]);
            }
            if (context.Request.QueryString["CatID"] != "" && context.Request.QueryString["CatID"] != null)
            {
                CatID = context.Request.QueryString["CatID"].Trim();
            }

            if (context.Request.QueryString["Page"] != null)
            {
                Page = int.Parse(context.Request.QueryString["Page"].Trim());
            }
            else
            {
                Page = 1;
            }
            if (context.Request.QueryString["Brands"] != null)
            {
                Brands = context.Request.QueryString["Brands"];
            }

            if (context.Request.QueryString["keyword"] != null)
            {
                keyword = context.Request.QueryString["keyword"];
            }
            if (context.Request.QueryString["KeyType"] != null)
            {
                KeyType = int.Parse(context.Request.QueryString["KeyType"]);
            }
            if (context.Request.QueryString["ProductType"] != null && context.Request.QueryString["ProductType"] == "-1") //查询回收站
            {
                isdel = 1;
            }
            else if (context.Request.QueryString["IsForSale"] != null)
            {
                IsForSale = int.Parse(context.Request.QueryString["IsForSale"]);
            }
            if (context.Request.QueryString["Status"] != null)
            {
                Status = int.Parse(context.Request.QueryString["Status"]);
            }
            if (context.Request.QueryString["Tag"] != null)
            {
                Tag = context.Request.QueryString["Tag"];
            }
            if (context.Request.QueryString["lp"] != null)
            {
                lp = context.Request.QueryString["lp"];
            }
            if (context.Request.QueryString["hp"] != null)
            {
                hp = context.Request.QueryString["hp"];
            }
            if (context.Request.QueryString["ls"] != null)
            {
                ls = context.Request.QueryString["ls"];
            }
            if (context.Request.QueryString["hs"] != null)
            {
                hs = context.Request.QueryString["hs"];
            }
            if (context.Request.QueryString["st"] != null && context.Request.QueryString["st"]!="")
            {
                st = context.Request.QueryString["st"]+" 00:00:00";
            }
            if (context.Request.QueryString["et"] != null && context.Request.QueryString["et"] != "")
            {
                et = context.Request.QueryString["et"] + " 00:00:00";
            }
            DataTable dt = ProductDB.SearchProducts(keyword, CatID, Brands, Page, PageSize, Status, IsForSale, isdel, KeyType, false, 0, "Sort", lp, hp, ls, hs, st, et, Tag, ref totalCount);

            StringBuilder products = new StringBuilder();
            products.Append("{");
            products.Append("\"totalCount\":");
            products.Append("\"" + totalCount + "\",");
            dt.TableName = "Product";
            string strproducts= MeltaRoJson.DtToJSON(dt);
            if (strproducts.Trim() != "")
            {
                strproducts = strproducts.Remove(0, 1);
                strproducts = strproducts.Remove(strproducts.Length - 1, 1);
            }
            products.Append(strproducts);
            products.Append("}");
            context.Response.Write(products);
        }
        private void GetUnits()
        {
            // bool.Parse needs _search to be "true" or "false" in any casing; a missing or other
            // value throws.
            bool _search = bool.Parse(HttpContext.Current.Request.Params["_search"]);
            string page = HttpContext.Current.Request.Params["page"];
            string rows = HttpContext.Current.Request.Params["rows"];
            string sidx = HttpContext.Current.Request.Params["sidx"];
            string sord = HttpContext.Current.Request.Params["sord"];
            // The sort column falls back to UID when it fails the field-name pattern. The sort
            // order becomes "asc" unless it is "desc" in any casing, and in that case it is kept
            // exactly as sent.
            if (!string.IsNullOrEmpty(sidx) && !IsSafeField(sidx)) sidx = "UID";
            if (!string.IsNullOrEmpty(sord) && sord.ToLower() != "desc") sord = "asc";
            string filters = HttpContext.Current.Request.Params["filters"] == null ? "" : HttpContext.Current.Request.Params["filters"];
            string searchField = HttpContext.Current.Request.Params["searchField"] == null ? "" : HttpContext.Current.Request.Params["searchField"];
            string searchOper = HttpContext.Current.Request.Params["searchOper"] == null ? "" : HttpContext.Current.Request.Params["searchOper"];
            string searchString = HttpContext.Current.Request.Params["searchString"] == null ? "" : HttpContext.Current.Request.Params["searchString"];
            string where = "";
            int totalcounts = 0;
            int totalpage = 0;
            // When _search is false the WHERE string stays empty and all units are paged.
            if (_search)
            {
                // A non-empty filters value selects the multi-rule search; otherwise the single
                // searchField/searchOper/searchString triple is used.
                if (filters != "")
                {
                    jqGridFilter jqgFilter = new jqGridFilter();
                    jqgFilter = MeltaRoJson.Deserialize<jqGridFilter>(filters);
                    // Only a GroupOp of exactly "AND" joins the rules with and; any other value,
                    // including lower-case "and", takes the or branch.
                    if (jqgFilter.GroupOp == "AND")
                    {
                        where += "1=1";
                        // Starting from "1=1" lets every rule be appended with a leading " and ".
                        // A rule with a rejected field name or an unknown op adds nothing; e.g. an
                        // eq rule on Name with data kg plus an unsupported rule gives "1=1 and
                        // Name='kg'".
                        foreach (jqGridFilterRules rule in jqgFilter.JqGridFilterRulesList)
                        {
                            jqGridFilterRules jqgr = rule;
                            if (!IsSafeField(jqgr.Field)) continue;
                            // SqlText doubles single quotes, so a value such as it's becomes it''s
                            // inside the quoted literal.
                            jqgr.Data = SqlText(jqgr.Data);
                            switch (jqgr.Op)
                            {
                                case "eq":
                                    where += " and " + jqgr.Field + "='" + jqgr.Data + "'";
                                    break;
                                case "cn":
                                    where += " and " + jqgr.Field + " like '%" + jqgr.Data + "%'";
                                    break;
                                case "ge":
                                    where += " and " + jqgr.Field + ">='" + jqgr.Data + "'";
                                    break;
                                case "lt":
                                    where += " and " + jqgr.Field + "<'" + jqgr.Data + "'";
                                    break;
                                case "le":
                                    where += " and " + jqgr.Field + "<='" + jqgr.Data + "'";
                                    break;
                                default: break;
                            }
                        }
                    }
                    else
                    {
                        where += "1<>1";
                        // The or branch starts from "1<>1", which is false. Only rows matching at
                        // least one kept rule are returned, and if no rule is kept no row matches.
                        foreach (jqGridFilterRules rule in jqgFilter.JqGridFilterRulesList)
                        {
                            jqGridFilterRules jqgr = rule;
                            if (!IsSafeField(jqgr.Field)) continue;
                            jqgr.Data = SqlText(jqgr.Data);
                            switch (jqgr.Op)
                            {
                                case "eq":
                                    where += " or " + jqgr.Field + "='" + jqgr.Data + "'";
                                    break;
                                case "cn":
                                    where += " or " + jqgr.Field + " like '%" + jqgr.Data + "%'";
                                    break;
                                case "ge":
                                    where += " or " + jqgr.Field + ">='" + jqgr.Data + "'";
                                    break;
                                case "lt":
                                    where += " or " + jqgr.Field + "<'" + jqgr.Data + "'";
                                    break;
                                case "le":
                                    where += " or " + jqgr.Field + "<='" + jqgr.Data + "'";
                                    break;
                                default: break;
                            }
                        }
                    }
                }
                else
                {
                    // A rejected field name clears the operator, so the switch falls to its
                    // default case and the WHERE string stays empty; the search is then ignored
                    // rather than failing.
                    if (!IsSafeField(searchField)) searchOper = "";
                    searchString = SqlText(searchString);
                    switch (searchOper)
                    {
                        case "eq":
                            where += searchField + "='" + searchString + "'";
                            break;
                        case "cn":
                            where += searchField + " like '%" + searchString + "%'";
                            break;
                        case "ge":
                            where += searchField + ">='" + searchString + "'";
                            break;
                        case "lt":
                            where += searchField + "<'" + searchString + "'";
                            break;
                        case "le":
                            where += searchField + "<='" + searchString + "'";
                            break;
                        default: break;
                    }
                }
            }
            UnitDB unitdb = new UnitDB();
            // totalcounts comes back through the ref parameter as the total number of matching
            // units and drives the page count.
            DataTable dtunits = unitdb.GetUnitsDS(where, page, rows, sidx, sord, ref totalcounts).Tables[0];
            // rows must parse as a nonzero integer: int.Parse throws on non-numbers, and zero
            // would divide by zero here.
            int mod = totalcounts % int.Parse(rows);

            // This is ceiling division. 31 records with rows 15 give 31/15 = 2, plus 1 for the
            // remainder, so 3 pages; 30 records give exactly 2.
            totalpage = totalcounts / int.Parse(rows) + (mod == 0 ? 0 : 1);
            StringBuilder units = new StringBuilder();
            units.Append("{");
            // page is echoed back as sent. page, total and records are all quoted strings, and
            // rows wraps whatever GridJSON produces for the table keyed by UID.
            units.Append("\"page\":\"" + page + "\",\"total\":\"" + totalpage + "\",\"records\":\"" + totalcounts + "\",\"rows\":[");
            string strunits = MeltaRoJson.GridJSON(dtunits, "UID");
            units.Append(strunits);
            units.Append("]");
            units.Append("}");

            HttpContext.Current.Response.Write(units.ToString());
        }

        /// <summary>
        /// 字段名只允许字母、数字、下划线和点
        /// </summary>
        private static bool IsSafeField(string field)
        {
            // A name must start with a letter or underscore, followed by letters, digits,
            // underscores or dots. For example, "p.UID" passes while "UID desc" and "x;" fail;
            // null also fails.
            return field != null && Regex.IsMatch(field, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null becomes an empty string; the result is meant to sit between single quotes in
            // the WHERE string.
            return value == null ? "" : value.Replace("'", "''");
        }

        
        /// <summary>
        /// The handler keeps no instance state and reads everything from HttpContext.Current, so
        /// one instance can serve many requests.
        /// </summary>
        public bool IsReusable {
            get {
                return true;
            }
        }

    }
   
    /// <summary>
    /// Data contract for the filters JSON: groupOp maps to GroupOp and the rules array maps to
    /// JqGridFilterRulesList.
    /// </summary>
    [DataContract]
    class jqGridFilter
    {
        private string groupOp = "AND";
        private List<jqGridFilterRules> jqGridFilterRulesList;
        [DataMember(Name = "groupOp")]
        public string GroupOp
        {
            get { return groupOp; }
            set { groupOp = value; }
        }
        [DataMember(Name = "rules")]
        public List<jqGridFilterRules> JqGridFilterRulesList
        {
            get { return jqGridFilterRulesList; }
            set { jqGridFilterRulesList = value; }
        } 
    }

    /// <summary>
    /// One entry of the rules array: the field name, the operator code (GetUnits understands eq,
    /// cn, ge, lt and le) and the value to compare.
    /// </summary>
    [DataContract]
    class jqGridFilterRules
    {
        private string field;
        private string op;
        private string data;
        [DataMember(Name = "field")]
        public string Field
        {
            get { return field; }
            set { field = value; }
        }
        [DataMember(Name = "op")]
        public string Op
        {
            get { return op; }
            set { op = value; }
        }
        [DataMember(Name = "data")]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
