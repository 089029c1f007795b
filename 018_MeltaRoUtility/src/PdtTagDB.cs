/*
 * Reads and writes rows of the PdtTag table, each linking a product to a tag and a category with a
 * home-show flag and a sort value. PdtTagDetails carries one row, and PdtTagDB builds SQL text or
 * parameter sets and passes them to MeltaRoDB to run. Paged listing goes through the listpagetext
 * stored procedure and bulk adds through XpProc_PdtTag_Add, while single-row edits run SQL
 * statements directly. The update and delete methods that build SQL text turn any exception into a
 * -1 result instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	
	public class PdtTagDetails
	{
		#region 

		public int PdtTagID;
		public int ProductID;
		public int TagID;
		public bool IsHomeShow;
		public int CategoryID;
		/// <summary>
		/// Filled from the database function f_GetCategoryNo applied to CategoryID, not read from a
		/// PdtTag column.
		/// </summary>
		public decimal CategoryNo;
		public int Sort;

		#endregion
	}

		public class PdtTagDB{
		 public DataTable GetPdtTags(int categoryID,int tagID,bool isHomeShow,int pageSize,int curPage,ref int totalCount)
				{
					// Category numbers are compared as text against the chosen category's number
					// followed by %, so for category number 12 the filter also matches 120 and
					// 1203, taking in the whole subtree.
					string strWhere = "PdtTag.ProductID = Product.ProductID AND "+Utils.dbo+"f_GetCategoryNo(PdtTag.CategoryID) Like  (Cast("+Utils.dbo +"f_GetCategoryNo("+categoryID+") As nvarchar(30)) + '%') AND TagID = "+tagID+" AND IsHomeShow = "+ (isHomeShow ? 1 : 0) + "and status>0 and isforsale=1 and isdel=0";
					string strSort = " order by PdtTag.Sort desc";
					string strKeyID = "PdtTag.*,Product.ProductName,Product.MarketPrice,Product.MemberPrice,Product.ProductNo,Product.Storage";
					SqlParameter[] parms = {
						MeltaRoDB.AddOutParam("@rows",SqlDbType.Int,4),
						MeltaRoDB.AddInParam("@pagerows",SqlDbType.Int,4,pageSize),
						MeltaRoDB.AddInParam("@pageindex",SqlDbType.Int,4,curPage),
						MeltaRoDB.AddInParam("@tab",SqlDbType.NVarChar,50,"PdtTag,Product"),
						MeltaRoDB.AddInParam("@keyid",SqlDbType.NVarChar,50,"PdtTagID"),
						MeltaRoDB.AddInParam("@total",SqlDbType.NVarChar,4000,strWhere),
						MeltaRoDB.AddInParam("@sort",SqlDbType.NVarChar,50,strSort),
						MeltaRoDB.AddInParam("@kid",SqlDbType.NVarChar,400,strKeyID),
						MeltaRoDB.AddInParam("@tt",SqlDbType.NVarChar,50,"*")	};
					// The paging procedure gets the table list, key column, filter, order and
					// column list as text, and @rows is read only after it returns.
					DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"listpagetext",parms);
					totalCount =Convert.ToInt32( parms[0].Value);
					return ds.Tables[0];
		}
		/// <summary>
		/// Returns a new PdtTagDetails even when no row matches, in which case every field keeps
		/// its default (0 or false).
		/// </summary>
		public PdtTagDetails GetPdtTagDetails(int pdtTagID)
				{
					string strSql = "SELECT PdtTagID,ProductID,TagID,IsHomeShow,CategoryID," + Utils.dbo + "f_GetCategoryNo(CategoryID) As CategoryNo,Sort FROM PdtTag WHERE PdtTagID = "+pdtTagID;
					SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					PdtTagDetails ed = new PdtTagDetails();

					if(reader.HasRows == true)
					{
						reader.Read();
						// The ID is taken from the argument, not from column 0.
						ed.PdtTagID = pdtTagID;
						ed.ProductID = reader.GetInt32(1);
						ed.TagID = reader.GetInt32(2);
						ed.IsHomeShow = reader.GetValue(3).ToString() == "1" ? true : false;
						ed.CategoryID = reader.GetInt32(4);
						ed.CategoryNo = reader.GetDecimal(5);
						ed.Sort = reader.GetInt32(6);
					}
					reader.Close();
					return ed;		}
				public static void AddPdtTag(int tagID,bool isHomeShow,string pids,string cids,string sorts,ref int errorFlag,ref string errorMsg)
				{
                    SqlParameter[] parameters = { MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4), MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200), MeltaRoDB.AddInParam("@tagid", SqlDbType.Int, 4, tagID), MeltaRoDB.AddInParam("@ishomeshow", SqlDbType.Bit, 1, isHomeShow), MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 8000, pids), MeltaRoDB.AddInParam("@cids", SqlDbType.VarChar, 8000, cids), MeltaRoDB.AddInParam("@sorts", SqlDbType.VarChar, 8000, sorts) };

                    MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PdtTag_Add", parameters);

                    errorFlag = Utils.Parse<int>(parameters[0].Value);
                    errorMsg = Utils.Parse<string>(parameters[1].Value);
				}
		/// <summary>
		/// Overwrites every column of one row and returns what ExecuteNonQuery reports, or -1 if it
		/// throws.
		/// </summary>
		public int UpdatePdtTag(int pdtTagID,int productID,int tagID,bool isHomeShow,int categoryID,int sort)
				{
					int Result=0;
					string strSql = "UPDATE PdtTag Set ProductID = "+productID+",TagID = "+tagID+",IsHomeShow = "+ (isHomeShow ? 1 : 0)+",CategoryID = "+categoryID+",Sort = "+sort+" Where PdtTagID = "+pdtTagID;
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					}catch{
						Result = -1;
					}
					return Result;		}
		public int DeletePdtTag(int pdtTagID)
				{
					int Result=0;
					string strSql = "DELETE FROM PdtTag Where PdtTagID = "+pdtTagID;
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					}catch{
						Result = -1;
					}
					return Result;		}
		/// <summary>
		/// Deletes the links between the listed products and one tag with the given home-show flag.
		/// An empty list becomes "-1" so the IN clause stays valid.
		/// </summary>
		public int DeletePdtTag(string productIDs,int tagID,bool isHomeShow)
				{
					int Result = 0;
					string strIDs = productIDs != "" ? productIDs : "-1";
					// Only comma-separated integers, with optional signs and spaces, get through:
					// "1, 2,3" passes, while null or "1;2" returns -1 before any SQL runs.
					if(strIDs == null || !Regex.IsMatch(strIDs, @"^\s*-?\d+\s*(,\s*-?\d+\s*)*$"))
						return -1;
					string strSql = "DELETE FROM PdtTag Where ProductID IN ("+strIDs+") AND TagID = "+tagID+" AND IsHomeShow = "+(isHomeShow ? 1 : 0);
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					}catch{
						Result = -1;
					}
					return Result;		}
		/// <summary>
		/// Sets Sort for one row, with both values sent as NVarChar parameters that SQL Server
		/// converts to the column types; exceptions propagate to the caller.
		/// </summary>
		public int UpdatePdtSort(string pdtTagID,string sort)
				{
					SqlParameter[] parms = {
						MeltaRoDB.AddInParam("@sort",SqlDbType.NVarChar,50,sort),
						MeltaRoDB.AddInParam("@pdtTagID",SqlDbType.NVarChar,50,pdtTagID)	};
					return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, "update PdtTag set Sort = @sort where PdtTagID = @pdtTagID", parms);
		}
	}

}
