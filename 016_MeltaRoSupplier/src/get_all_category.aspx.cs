/*
 * Writes a JavaScript statement that assigns a nested category array to data, then ends the
 * response without rendering the page. Categories come from CategoryDB and are limited to rows
 * that are in navigation, active and shown. A logged-in supplier is limited to its own category
 * number; without a supplier, the children of category 1 are listed. For each top category the
 * loop emits four array elements: its own name/number pair, its direct children, its depth-2
 * descendants and its depth-3 descendants.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Text;


namespace MeltaRo.Supplier
{
    public class get_all_category : SupplierBase
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            dt = new CategoryDB().GetSortCategories(0, false, false, true, true, true, false);
            StringBuilder sb = new StringBuilder();
            sb.Append("var data =[");
            // "1" is the default when no supplier is in session, and a supplier whose category
            // number is "1" gets the same full list.
            string CatNo = "1";
            if (Session["CurrentSupplier"] != null)
            {
                CatNo = SupplierDB.GetSupplierCatNo(CurrentSupplier.SupplierID);
            }
            DataRow[] myDR;
            if (CatNo.Equals("1"))
            {
                myDR = dt.Select("ParentNo=1 And InNav=1 And IsActive = 1 And IsShow = 1");
            }
            else
            {
                // Any other number selects only that category as the single top-level entry.
                myDR = dt.Select("CategoryNo=" + CatNo + " And InNav=1 And IsActive = 1 And IsShow = 1");
            }
          
            for (int i = 0;i<myDR.Length;i++)
            {
                // An entry whose Child value is above 0 gets " ->" appended to its name; a
                // non-numeric Child throws here.
                int child = int.Parse(myDR[i]["Child"].ToString());
                sb.Append("[\"");
                sb.Append(myDR[i]["Name"]);
                sb.Append(child > 0 ? " ->\",\"" : "\",\"");
                sb.Append(myDR[i]["CategoryNo"]);
                sb.Append("\"],");
                // Second element: the category number followed by its direct children as
                // name/number pairs, e.g. ["5",["A","51"],["B","52"]]; the check on the last child
                // avoids a trailing comma.
                sb.Append("[\"" + myDR[i]["CategoryNo"] + "\"");
                if (child > 0)
                {
                    sb.Append(",");
                    DataRow[] myDR2 = dt.Select("ParentNo='" + myDR[i]["CategoryNo"].ToString() + "' And InNav = 1 And IsActive = 1 And IsShow = 1");
                    for (int j = 0; j < myDR2.Length; j++)
                    {
                        sb.Append("[\"");
                        sb.Append(myDR2[j]["Name"]);
                        sb.Append(int.Parse(myDR2[j]["Child"].ToString()) > 0 ? " ->\",\"" : "\",\"");
                        sb.Append(myDR2[j]["CategoryNo"]);
                        sb.Append(j == myDR2.Length - 1 ? "\"]" : "\"],");
                    }
                    myDR2 = null;
                }
                sb.Append("],");
                sb.Append("[");
                // Third element: depth-2 rows whose ParentNo begins with this category number,
                // each written as its parent number followed by a name/number pair.
                DataRow[] myDR3 = dt.Select("ParentNo like '" + myDR[i]["CategoryNo"].ToString() + "%' And depth=2 and InNav=1 And IsActive = 1 And IsShow = 1");
                for (int j = 0; j < myDR3.Length; j++)
                {
                    sb.Append("\"");
                    sb.Append(myDR3[j]["ParentNo"] + "\",[\"");
                    sb.Append(myDR3[j]["Name"] + (int.Parse(myDR3[j]["Child"].ToString()) > 0 ? "->\",\"" : "\",\""));
                    sb.Append(myDR3[j]["CategoryNo"]);
                    sb.Append(j == myDR3.Length - 1 ? "\"]" : "\"],");
                }
                myDR3 = null;
                sb.Append("],");
                sb.Append("[");
                // Fourth element: the same layout for depth-3 rows, which never get the arrow
                // marker.
                DataRow[] myDR4 = dt.Select("ParentNo like '" + myDR[i]["CategoryNo"].ToString() + "%' And depth=3 and InNav=1 And IsActive = 1 And IsShow = 1");
                for (int j = 0; j < myDR4.Length; j++)
                {
                    sb.Append("\"");
                    sb.Append(myDR4[j]["ParentNo"] + "\",[\"");
                    sb.Append(myDR4[j]["Name"] + "\",\"");
                    sb.Append(myDR4[j]["CategoryNo"]);
                    sb.Append(j == myDR4.Length - 1 ? "\"]" : "\"],");
                }
                myDR4 = null;
                // Only the last top category omits the trailing comma, so the final "]" closes the
                // array without an empty element.
                sb.Append(i == myDR.Length - 1 ? "]" : "],");
            }
            myDR = null;
            sb.Append("]");
            Response.Write(sb.ToString());
            Response.End();
        }
    }
}
