/*
 * Serves an admin grid of shop evaluations through ajax calls only. A request carrying type and
 * Action either returns one page of evaluations joined with their supplier as JSON, or deletes a
 * list of them. GetList turns query values into a WHERE fragment via GetKeys and hands it to
 * ShopEvalDB with the field list, table list and paging values. It then wraps the resulting table
 * in an object that also carries totalCount. Requests without both values render the page
 * normally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
    /// <summary>
    /// 商家评价
    /// </summary>
    public class ShopEval:AdminBase
    {
        public int reviewType = 1;//评价类型

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetList":
                        GetList();
                        break;
                    case "Delete":
                        Delete();
                        break;
                }

                // Ends the response so only the JSON or the delete result is sent back.
                Response.End();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            
        }


        private void GetList()
        {
            // Defaults are 30 rows and page 1. Supplied values must be integers, or int.Parse
            // throws.
            int pageSize = 30;
            int pageIndex = 1;
            int recordcount = 0;
            // Columns that both joined tables have are qualified with ShopEval.
            string fieldstr = "ShopEvalID,ShopEval.Title,SupplierName,MemberName,ShopEval.AddTime ";
            string tablename = " ShopEval,Supplier ";
            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                pageIndex = int.Parse(Request.QueryString["Page"]);
            }

            // ShopEvalID is both the key and the sort column. recordcount is filled by the call
            // with the total number of matching rows.
            DataTable dt = ShopEvalDB.GetList(pageIndex, pageSize,"ShopEvalID","ShopEvalID",GetKeys(), fieldstr, tablename, ref recordcount).Tables[0];

            StringBuilder strTemp = new StringBuilder();
            strTemp.Append("{");
            strTemp.Append("\"totalCount\":");
            strTemp.Append("\"" + recordcount + "\",");
            dt.TableName = "ProductReview";
            string jsonstr = MeltaRoJson.DtToJSON(dt);
            // The first and last characters of the serialized text are cut off so the rest sits
            // inside the object opened above, next to totalCount. An all-blank result is appended
            // unchanged.
            if (jsonstr.Trim() != "")
            {
                jsonstr = jsonstr.Remove(0, 1);
                jsonstr = jsonstr.Remove(jsonstr.Length - 1, 1);
            }

            strTemp.Append(jsonstr);
            strTemp.Append("}");
            Response.Write(strTemp);
        }


        private void Delete()
        {
            int result = -1;
            string ids = Request.QueryString["IDs"];
            // result starts at -1 and is written unchanged when IDs is empty, so the caller sees
            // -1 for a skipped delete.
            if (ids != "")
            {
                ShopEvalDB.DeleteShopEval(ids,ref result);
            }
            Response.Write(result);
        }

        /// <summary>
        /// 组合查询条件
        /// </summary>
        /// <returns></returns>
        private string GetKeys()
        {
            StringBuilder KeyBuilder = new StringBuilder();
            // The join condition always comes first, so every later filter can begin with " and".
            KeyBuilder.Append(" ShopEval.SupplierID=Supplier.SupplierID");//连接条件
            if (Request.QueryString["Status"] != null && Request.QueryString["Status"] != "")
            {
                // Status maps as follows: 0 to status 0, 1 to status 1 or 2, 2 to status 2, and -1
                // to status 1. Any other integer adds no filter, and a non-numeric value throws.
                switch (int.Parse(Request.QueryString["Status"]))
                {
                    case 0:
                        KeyBuilder.Append(" and ShopEval.Status = 0");
                        break;
                    case 1:
                        KeyBuilder.Append(" and (ShopEval.Status=1 or ShopEval.Status=2)");
                        break;
                    case 2:
                        KeyBuilder.Append(" and ShopEval.Status=2");
                        break;
                    case -1:
                        KeyBuilder.Append(" and ShopEval.Status=1");
                        break;
                }
            }
            if (Request.QueryString["Keyword"] != null && Request.QueryString["Keyword"] != "")
            {
                // Single quotes are doubled because the keyword is placed inside a quoted SQL
                // literal.
                string keyword = Request.QueryString["Keyword"].Replace("'", "''");
                if (Request.QueryString["SearchType"] != null && Request.QueryString["SearchType"] != "")
                {
                    // The keyword only filters when SearchType is 1 (supplier name, turned into
                    // its ID by a subquery) or 2 (member name). With no SearchType the keyword is
                    // ignored.
                    switch (int.Parse(Request.QueryString["SearchType"]))
                    {
                        case 1:
                            KeyBuilder.Append(" and ShopEval.supplierID =(select supplierID from supplier where supplierName='" + keyword + "')");
                            break;
                        case 2:
                            KeyBuilder.Append(" and ShopEval.memberName= '" + keyword + "'");
                            break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(Request.QueryString["StartTime"]))
            {
                string starttime = Request.QueryString["StartTime"].Replace("'", "''");
                // DateDiff(day, AddTime, start) < 1 keeps rows added on or after the start day.
                // For example, a row added the day before gives 1 and is dropped, while a row
                // added on the start day gives 0 and stays.
                KeyBuilder.Append(" and DateDiff(day, ShopEval.AddTime, '" + starttime + "') < 1");
            }
            if (!string.IsNullOrEmpty(Request.QueryString["EndTime"]))
            {
                string endtime = Request.QueryString["EndTime"].Replace("'", "''");
                // Likewise, > -1 keeps rows added on or before the end day, at any time during
                // that day.
                KeyBuilder.Append(" and DateDiff(day, ShopEval.AddTime, '" + endtime + "') > -1");
            }

            return KeyBuilder.ToString();
        }
    }
}
