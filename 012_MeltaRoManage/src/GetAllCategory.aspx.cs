/*
 * Writes a JavaScript array literal, beginning "var data =[", describing navigation categories for
 * client-side script. It loads the category table once, then takes every row with ParentNo 1 that
 * is in the nav, active and shown. For each such row it appends four arrays: its name and number;
 * its direct children; the depth-2 rows whose ParentNo starts with its number; and the matching
 * depth-3 rows. JsEncode escapes names so they fit inside double-quoted JavaScript strings.
 */
using System;
using System.Data;
using System.Text;
using MeltaRo.Utility;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 查询分类数据到js
	/// </summary>
	public class GetAllCategory : System.Web.UI.Page
	{		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			DataTable list=new DataTable();
			list=new CategoryDB().GetSortCategories(0,false,false,true,true,true,false) ;
			StringBuilder myCat=new StringBuilder();
			myCat.Append("var data =[");
			
			// Each filter in this file requires InNav, IsActive and IsShow to all be 1.
			DataRow[] myRowList=list.Select("ParentNo=1 And InNav=1 And IsActive = 1 And IsShow = 1");//第二层
			for (int i=0; i<myRowList.Length;i++) 
			{
				int _childNum = int.Parse(myRowList[i]["Child"].ToString()); //有多少孩子
					
				myCat.Append("[\"");
				myCat.Append(JsEncode(myRowList[i]["Name"]));
				// Names of categories with children get a " ->" suffix, so an entry looks like
				// ["Shoes ->","12"].
				myCat.Append(_childNum>0?" ->\",\"":"\",\"");
				myCat.Append(myRowList[i]["CategoryNo"]);
				myCat.Append("\"],");

				myCat.Append("[\"" + myRowList[i]["CategoryNo"]+ "\"");

				if(_childNum>0){
					myCat.Append(",");
					// Selects the direct children of the current second-level row by exact
					// ParentNo.
					DataRow[] myRowList3=list.Select("ParentNo="+myRowList[i]["CategoryNo"].ToString() +" And InNav=1 And IsActive = 1 And IsShow = 1"); //第三层
					for (int j=0; j<myRowList3.Length;j++) 
					{
						myCat.Append("[\"");
						myCat.Append(JsEncode(myRowList3[j]["Name"]));
						myCat.Append((int.Parse(myRowList3[j]["Child"].ToString()))>0?" ->\",\"":"\",\"");
						myCat.Append(myRowList3[j]["CategoryNo"]);
                        // Only the last element omits the trailing comma, which keeps the array
                        // literal valid.
                        myCat.Append(j == myRowList3.Length - 1 ? "\"]" : "\"],");
					}
					myRowList3=null;
				} 
                myCat.Append("],");
				myCat.Append("["); 

				// LIKE compares ParentNo as text, so "3%" matches ParentNo 3 and also 31 or 300.
				DataRow[] myRowList4=list.Select("ParentNo like '"+myRowList[i]["CategoryNo"].ToString()+"%' And depth=2 and InNav=1 And IsActive = 1 And IsShow = 1"); //查询单个栏目 属于第二层
				for (int j=0; j<myRowList4.Length;j++) 
				{
					myCat.Append("\"");
					myCat.Append(myRowList4[j]["ParentNo"]+"\",[\"");
					myCat.Append(JsEncode(myRowList4[j]["Name"])+((int.Parse(myRowList4[j]["Child"].ToString()))>0?"->\",\"":"\",\""));
					myCat.Append(myRowList4[j]["CategoryNo"]); 
                    myCat.Append(j == myRowList4.Length - 1 ? "\"]" : "\"],");
				}
				myRowList4=null;
				myCat.Append("],");

				myCat.Append("["); 

				DataRow[] myRowList5=list.Select("ParentNo like '"+myRowList[i]["CategoryNo"].ToString()+"%' And depth=3 and InNav=1 And IsActive = 1 And IsShow = 1"); //查询单个栏目 属于第三层
				for (int j=0; j<myRowList5.Length;j++) 
				{
					myCat.Append("\"");
					myCat.Append(myRowList5[j]["ParentNo"]+"\",[\"");
					myCat.Append(JsEncode(myRowList5[j]["Name"])+"\",\""); 
					myCat.Append(myRowList5[j]["CategoryNo"]);
                    myCat.Append(j == myRowList5.Length - 1 ? "\"]" : "\"],");
				}
				myRowList5=null;
				// The group for the last top row closes without a comma before the outer bracket
				// is closed.
				myCat.Append(i == myRowList.Length - 1 ? "]" : "],");
			}
			myRowList=null;
			myCat.Append("]");
			Response.Write(myCat.ToString());
		}

		private static string JsEncode(object value)
		{
			string s = Convert.ToString(value);
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\'': sb.Append("\\'"); break;
					case '<':
					case '>':
					case '&':
						sb.AppendFormat("\\u{0:x4}", (int)c);
						break;
					default:
						if (c < ' ' || c == '\u2028' || c == '\u2029')
							sb.AppendFormat("\\u{0:x4}", (int)c);
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}
		
		#region Web 窗体设计器生成的代码



		protected System.Web.UI.HtmlControls.HtmlForm form1;
		
		#endregion
	}
}
