/*
 * Writes the active shipping-area tree as a JavaScript array literal assigned to data, then ends
 * the response so no page markup follows. Areas are loaded once, and every level is taken from
 * that table with DataTable.Select filters on ParentNo, depth and Status = 1. Each top-level area
 * (ParentNo 1) appends four entries: its own record, its ID followed by its direct children, its
 * depth-2 descendants and its depth-3 descendants.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 得到所有的地区信息
	/// </summary>
	public class get_all_regions : WebUIBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			DataTable areas = new DataTable();
			areas = ShippingAreaDB.GetAllShippingAreas();
			StringBuilder strScript = new StringBuilder();
			strScript.Append("var data =[");
			// Every record has six string fields: Name, ShippingAreaID, Least, IsHdfk, Ztds, and
			// "true" or "false" for a positive Childs count. A single top area with ID 2 and
			// nothing below it gives var data =[["…","2",…,"false"],["2"],[],[]]; with no top
			// areas the output is var data =[].
			DataRow[] rows = areas.Select("ParentNo=1 And Status = 1");
			for(int i=0;i<rows.Length;i++)
			{
				// Childs is parsed as an integer, so a null or non-numeric value throws.
				int childNums = int.Parse(rows[i]["Childs"].ToString());
				strScript.Append("[\"");
				strScript.Append(rows[i]["Name"]);
				strScript.Append("\",\"");
				strScript.Append(rows[i]["ShippingAreaID"]);
				strScript.Append("\",\"");
                strScript.Append(rows[i]["Least"]);
                strScript.Append("\",\"");
                strScript.Append(rows[i]["IsHdfk"]);
                strScript.Append("\",\"");        
                strScript.Append(rows[i]["Ztds"]);
				strScript.Append("\",\"");
				strScript.Append(childNums > 0 ?  "true": "false");
				strScript.Append("\"],");

				strScript.Append("[\"" + rows[i]["ShippingAreaID"] + "\"");
				if(childNums > 0)
				{
					strScript.Append(",");
					// Direct children match this area's ShippingAreaNo exactly; the last child
					// omits the trailing comma so the array stays well-formed.
					DataRow[] rows1 = areas.Select("ParentNo='" + rows[i]["ShippingAreaNo"].ToString() +"' And Status=1");
					for(int j=0;j<rows1.Length;j++)
					{
						strScript.Append("[\"");
						strScript.Append(rows1[j]["Name"]);
						strScript.Append("\",\"");
						strScript.Append(rows1[j]["ShippingAreaID"]);
						strScript.Append("\",\"");
                        strScript.Append(rows1[j]["Least"]);
                        strScript.Append("\",\"");
                        strScript.Append(rows1[j]["IsHdfk"]);
                        strScript.Append("\",\"");        
                        strScript.Append(rows1[j]["Ztds"]);
						strScript.Append("\",\"");
						strScript.Append( int.Parse(rows1[j]["Childs"].ToString()) > 0 ?  "true": "false");
						strScript.Append( j== rows1.Length -1? "\"]" : "\"],");
					}
					rows1 = null;
				}
				strScript.Append("],");
				strScript.Append("[");
				// A prefix match on ParentNo gathers every descendant under this area's number,
				// and the depth filter keeps only level 2. Each descendant is written as
				// "ParentID",[record], so the client can attach it to its parent.
				DataRow[] rows2 = areas.Select("ParentNo like '" + rows[i]["ShippingAreaNo"].ToString() + "%' And depth=2 and Status=1");
				for(int k=0;k<rows2.Length;k++)
				{
					strScript.Append("\"");
					strScript.Append(rows2[k]["ParentID"] + "\",[\"");
					strScript.Append(rows2[k]["Name"]);
					strScript.Append("\",\"");
					strScript.Append(rows2[k]["ShippingAreaID"]);
                    strScript.Append("\",\"");
                    strScript.Append(rows2[k]["Least"]);
                    strScript.Append("\",\"");
                    strScript.Append(rows2[k]["IsHdfk"]);
                    strScript.Append("\",\"");
                    strScript.Append(rows2[k]["Ztds"]);
					strScript.Append("\",\"");
					strScript.Append( int.Parse(rows2[k]["Childs"].ToString())>0 ? "true" : "false");
					strScript.Append( k == rows2.Length-1 ? "\"]" : "\"],");

				}
				rows2 = null;
				strScript.Append("],");
				strScript.Append("[");
				DataRow[] rows3 = areas.Select("ParentNo like '" + rows[i]["ShippingAreaNo"].ToString() + "%' And depth=3 and Status=1");
				for(int l=0;l<rows3.Length;l++)
				{
					strScript.Append("\"");
					strScript.Append(rows3[l]["ParentID"] + "\",[\"");
					strScript.Append(rows3[l]["Name"] + "\",\"");
					strScript.Append(rows3[l]["ShippingAreaID"]);
                    strScript.Append("\",\"");
                    strScript.Append(rows3[l]["Least"]);
                    strScript.Append("\",\"");
                    strScript.Append(rows3[l]["IsHdfk"]);
                    strScript.Append("\",\"");
                    strScript.Append(rows3[l]["Ztds"]);
					strScript.Append("\",\"");
					strScript.Append( int.Parse(rows3[l]["Childs"].ToString())>0 ? "true" : "false");
					strScript.Append( l == rows3.Length-1 ? "\"]" : "\"],");

				}
				rows3 = null;

				// The last top area closes its depth-3 list without a comma, before the final
				// bracket closes data.
				strScript.Append( i == rows.Length -1 ?"]" : "],");

			}
			rows = null;
			strScript.Append("]");
			
			Response.Write(strScript.ToString());
			Response.End();
		}
	}
}
