/*
 * Writes a JavaScript text "var data =[...]" that describes navigable, active and shown categories
 * for three linked drop-downs. For each category whose ParentNo is 1, it appends four consecutive
 * arrays to the outer array: the category's name and number; its number followed by its direct
 * children; its depth-2 descendants, each paired with its ParentNo; and its depth-3 descendants,
 * each paired the same way. Names of categories with children get a "->" marker. The response is
 * ended so that no page markup follows.
 */
#region Using Directives
using MeltaRo.Entity;
using MeltaRo.Utility;
using Discuz.Entity;
using Discuz.Forum;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

#endregion

namespace MeltaRo.WebUI
{
    public class get_all_category : WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 前台用于的三级联动的分类
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            //获取分类数据
            CategoryDB categoryDB = new CategoryDB();
            DataTable dt = new DataTable();
            // Every row comes from this one query; the selects below only filter it in memory.
            dt = categoryDB.GetSortCategories(0, false, false, true, true, true, false);

            //定义输出数据
            StringBuilder outString = new StringBuilder();

            outString.Append("var data =[");

            // CategoryNo is fixed at "1", so the first branch is always taken.
            string CategoryNo = "1";


            DataRow[] drs;
            if (CategoryNo.Equals("1"))
            {
                drs = dt.Select("ParentNo=1 And InNav=1 And IsActive = 1 And IsShow = 1");
            }
            else
            {
                drs = dt.Select("CategoryNo=" + CategoryNo + " And InNav=1 And IsActive = 1 And IsShow = 1");
            }
            //建立Category
            for (int ix = 0; ix < drs.Length; ix++)
            {
                // The Child column is parsed as an integer and decides both the " ->" marker and
                // whether direct children are listed.
                int childCount = int.Parse(drs[ix]["Child"].ToString());
                // For example, Name "A" with CategoryNo "11" and one child produces ["A
                // ->","11"],.
                outString.Append("[\"");
                outString.Append(drs[ix]["Name"]);
                outString.Append((childCount > 0 ? " ->\",\"" : "\",\""));
                outString.Append(drs[ix]["CategoryNo"]);
                outString.Append("\"],");

                outString.Append("[\"" + drs[ix]["CategoryNo"] + "\"");
                // With no children, this array holds just the number, such as ["11"].
                if (childCount > 0)
                {
                    //如果有二级分类，先绑第二级分类
                    outString.Append(",");
                    DataRow[] drscCategory2 = dt.Select("ParentNo='" + drs[ix]["CategoryNo"].ToString() + "' And InNav = 1 And IsActive = 1 And IsShow = 1");
                    for (int i2 = 0; i2 < drscCategory2.Length; i2++)
                    {
                        outString.Append("[\"");
                        outString.Append(drscCategory2[i2]["Name"]);
                        outString.Append((int.Parse(drscCategory2[i2]["Child"].ToString()) > 0 ? " ->\",\"" : "\",\""));
                        outString.Append(drscCategory2[i2]["CategoryNo"]);
                        // The last child omits the trailing comma, so child "B" numbered "1101"
                        // gives ["11",["B","1101"]] once closed below.
                        outString.Append(i2 == drscCategory2.Length - 1 ? "\"]" : "\"],");
                    }
                    drscCategory2 = null;
                }
                outString.Append("],");

                //取第3级类目
                outString.Append("[");
                // Descendants are found by prefix on ParentNo, so a category's number must begin
                // with its ancestor's number. For example, ParentNo "1101" matches LIKE '11%'.
                DataRow[] drs2 = dt.Select("ParentNo like '" + drs[ix]["CategoryNo"].ToString() + "%' And depth=2 and InNav=1 And IsActive = 1 And IsShow = 1");
                for (int i = 0; i < drs2.Length; i++)
                {
                    outString.Append("\"");
                    outString.Append(drs2[i]["ParentNo"] + "\",[\"");
                    // Depth-2 entries read "ParentNo",["Name","No"], with "->" added directly
                    // after the name when the category has children.
                    outString.Append(drs2[i]["Name"] + (int.Parse(drs2[i]["Child"].ToString()) > 0 ? "->\",\"" : "\",\""));
                    outString.Append(drs2[i]["CategoryNo"]);
                    outString.Append(i == drs2.Length - 1 ? "\"]" : "\"],");
                }
                drs2 = null;

                outString.Append("],");

                outString.Append("[");
                // Depth-3 entries use the same layout but never carry a marker.
                DataRow[] drs3 = dt.Select("ParentNo like '" + drs[ix]["CategoryNo"].ToString() + "%' And depth=3 and InNav=1 And IsActive = 1 And IsShow = 1");
                for (int i = 0; i < drs3.Length; i++)
                {
                    outString.Append("\"");
                    outString.Append(drs3[i]["ParentNo"] + "\",[\"");
                    outString.Append(drs3[i]["Name"] + "\",\"");
                    outString.Append(drs3[i]["CategoryNo"]);
                    outString.Append(i == drs3.Length - 1 ? "\"]" : "\"],");
                }
                drs3 = null;

                // The last top-level category closes its fourth array without a comma, so the
                // outer array ends cleanly.
                outString.Append(ix == drs.Length - 1 ? "]" : "],");
            }
            drs = null;

            outString.Append("]");
            //将数据输出(文本)
            Response.Write(outString.ToString());
            Response.End();
        }

    }
}
