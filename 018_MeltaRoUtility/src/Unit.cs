/*
 * Data access for the Unit table: UnitDetails carries one row, and UnitDB lists, pages, loads,
 * inserts, updates and deletes rows through MeltaRoDB. GetUnitsDS passes a caller-supplied
 * condition, plus a sort built from a fixed column list, to the listpagetext paging procedure, and
 * returns the total row count through units. AddUnit picks the next UID as Max(UID)+1 and returns
 * it, or -1 if the insert throws. Update and delete return the ExecuteNonQuery result, or -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// UnitDetails 的摘要说明
	/// </summary>
	public class UnitDetails
	{
		public int UID;
		public string UName;
		public int Sort;
		public DateTime AddTime;
		public int Creator;
	}
	
	/// <summary>
	/// UnitDB 的摘要说明
	/// </summary>
	public class UnitDB
	{
		public SqlDataReader GetUnits()
		{
			string strSql = "SELECT * FROM Unit ORDER BY UID";
			
			return MeltaRoDB.ExecuteReader( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
		}
		
		/// <summary>
		/// 根据参数查询数据库，返回一个DataSet
		/// </summary>
		/// <returns></returns>
		public DataSet GetUnitsDS( string strWhere, string pageNo, string pageSize, string sortName, string sortOrder, ref int units )
		{
			// An empty condition becomes 1=1. Any other text, including null, is passed on exactly
			// as given.
			string strCondition = strWhere == "" ? "1=1" : strWhere;
			// The sort column goes through SafeSortName, and the direction is DESC only for a
			// trimmed, case-insensitive "desc"; anything else gives ASC. For example, " uname "
			// and "Desc" give " ORDER BY UName DESC", which fits the 50-character @sort.
			string strOrder = " ORDER BY " + SafeSortName( sortName ) + " " + ( string.Equals( ( sortOrder ?? "" ).Trim(), "DESC", StringComparison.OrdinalIgnoreCase ) ? "DESC" : "ASC" );
			
			SqlParameter[] parms = {
				//每页显示的记录条数
				new SqlParameter("@pagerows",SqlDbType.Int),
				//页码
				new SqlParameter("@pageindex",SqlDbType.Int),
				//操作的表的名称
				new SqlParameter("@tab",SqlDbType.NVarChar,50),
				//操作的表的主键字段（必须是单个主键，不支持复合主键）
				new SqlParameter("@keyid",SqlDbType.NVarChar,50),
				//查询条件语句
				new SqlParameter("@total",SqlDbType.NVarChar,4000),
				//排序语句
				new SqlParameter("@sort",SqlDbType.NVarChar,50),
				//要返回的字段
				new SqlParameter("@kid",SqlDbType.NVarChar,400),
				// *
				new SqlParameter("@tt",SqlDbType.NVarChar,50),
				//返回总条数
				new SqlParameter("@rows",SqlDbType.Int)
			};
			
			// pageSize and pageNo are strings assigned to Int parameters, so they must hold
			// integer text for the conversion when the command runs.
			parms[0].Value = pageSize;
			parms[1].Value = pageNo;
			parms[2].Value = "Unit";
			parms[3].Value = "UID";
			parms[4].Value = strCondition;
			parms[5].Value = strOrder;
			// An explicit column list is sent instead of *, and it must fit the 400-character @kid
			// parameter.
			parms[6].Value = "UID,UName,Sort,AddTime,Creator";
			parms[7].Value = "*";
			parms[8].Direction = ParameterDirection.Output;
			
			DataSet ds = MeltaRoDB.ExecuteDataset( MeltaRoDB.ConnectionString,CommandType.StoredProcedure, "listpagetext", parms );
			units = System.Convert.ToInt32( parms[8].Value );
			
			return ds;
		}
		
		/// <summary>
		/// Maps a requested name to the exact column spelling from a fixed list, trimming it and
		/// ignoring case. Unknown or null names fall back to UID. For example, "addtime" gives
		/// "AddTime" and "Price" gives "UID".
		/// </summary>
		private static string SafeSortName( string sortName )
		{
			string[] cols = { "UID", "UName", "Sort", "AddTime", "Creator" };
			foreach ( string col in cols )
				if ( string.Equals( col, ( sortName ?? "" ).Trim(), StringComparison.OrdinalIgnoreCase ) ) return col;
			return "UID";
		}
		
		public UnitDetails GetUnitDetails( int uID )
		{
			string strSql = "SELECT UID,UName,Sort,AddTime,Creator FROM Unit WHERE UID = " + uID;
			
			SqlDataReader dr = MeltaRoDB.ExecuteReader( MeltaRoDB.ConnectionString,CommandType.Text,strSql );
			UnitDetails unitDetails = new UnitDetails();
			
			// UID is assigned only when a row exists, so a missing unit comes back with UID 0.
			// AddUnit numbers an empty table from 1.
			if ( dr.HasRows )
			{
				dr.Read();
				
				unitDetails.UID = uID;
    			unitDetails.UName = dr.GetString( 1 );
    			unitDetails.Sort = dr.GetInt32( 2 );
    			unitDetails.AddTime = dr.GetDateTime( 3 );
    			unitDetails.Creator = dr.GetInt32( 4 );
			}
			
			dr.Close();
			
			return unitDetails;
		}
		
		public int AddUnit( string uName, int sort, DateTime addTime, int creator )
		{
    	    // The next ID is Max(UID)+1, or 1 when the scalar's text is empty. Only the insert
    	    // below is guarded by try.
    	    string strUID = MeltaRoDB.ExecuteScalar( MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(UID) + 1 FROM Unit" ).ToString();
			int uID = int.Parse( strUID == "" ? "1" : strUID.ToString() );
			// addTime is written with the "s" pattern yyyy-MM-ddTHH:mm:ss, which does not depend
			// on culture.
			string strSql = "INSERT INTO Unit (UID,UName,Sort,AddTime,Creator) VALUES (" + uID + ",'" + uName.Replace( "'","''" ) + "'," + sort + ",'" + addTime.ToString( "s" ) + "'," + creator + ")";
			
			try
			{
				MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				uID = -1;
			}
			
			return uID;
		}
		
		public int UpdateUnit( int uID, string uName, int sort )
		{
			int status = 0;
			
			// Only UName and Sort change; AddTime and Creator keep the values set on insert.
			string strSql = "UPDATE Unit Set UName = '" + uName.Replace( "'","''" ) + "',Sort = " + sort + " Where UID = " + uID;

			try
			{
				status = MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				status = -1;
			}
			
			return status;
		}
		
		public int DeleteUnit( int uID )
		{
			int status = 0;
			
			string strSql = "DELETE FROM Unit Where UID = " + uID;

			try
			{
				status = MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				status = -1;
			}
			
			return status;
		}
	}
}
