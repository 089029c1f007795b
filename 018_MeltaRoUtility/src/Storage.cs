/*
 * Data access for the Storage table: StorageDetails carries one row, and StorageDB pages, reads,
 * inserts, updates and deletes rows through MeltaRoDB. Most of its SQL is built by concatenation,
 * with single quotes doubled in string values. SearchStorages turns a search type and keyword into
 * a WHERE fragment and passes it, with the table, key and order, to the listpagetext paging
 * procedure; the total row count comes back through a ref argument. The instance AddStorage
 * assigns the next ID itself from Max(StorageID)+1. The static AddStorage hands delimited lists to
 * a stored procedure and reports the outcome through errorFlag. GetStorages returns an open reader
 * that the caller owns and must close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// StorageDetails 的摘要说明
	/// </summary>
	public class StorageDetails
	{
		/// <summary>
		/// These fields match the Storage columns in the order GetStorageDetails reads them and
		/// AddStorage writes them.
		/// </summary>
		public int StorageID;
		public string ProductNo;
		public int Amount;
		public int Warehousing;
		public int Leave;
		public int MemberID;
		public DateTime Times;
		public string Remark;
		public int GoodsID;
		public string Specs;
	}
	
	/// <summary>
	/// StorageDB 的摘要说明
	/// </summary>
	public class StorageDB
	{
	    /// <summary>
        /// 查询商品 实物
        /// </summary>
        /// <returns></returns>
        public DataSet SearchStorages( string keyword, string searchType, int CurPage, int PageSize, ref int Products )
        {
            string strWhere = "";
            string strOrder = " ";
            
            // searchType chooses the filter. "1" matches every row. "2" keeps products whose
            // Storage is at most AarnNum. "3" matches a ProductNo substring. "4" takes a Storage
            // range written as "low^high". Any other value leaves strWhere empty and passes it on
            // as it is.
            switch( searchType )
            {
                case "1":
                    strWhere = " 1 = 1 ";
                    break;
                case "2":
                    strWhere = " ProductNo In (Select ProductNo From Product Where Status >= 0 And Storage <= AarnNum) ";
                    break;
                case "3":
                    // A null keyword becomes empty, which gives Like '%%' and matches every
                    // non-null ProductNo. Quotes in the keyword are doubled so the text stays
                    // inside the literal.
                    strWhere = " ProductNo Like '%" + ( keyword ?? "" ).Replace( "'","''" ) + "%' ";
                    break;
                case "4":
                    // The keyword must be non-null and contain a ^, because both halves are
                    // indexed. Any text after a second ^ is ignored.
                    string[] tempStr = keyword.Split( '^' );
                    string tmpStr = "";
                    // Each bound is rewritten by ToNumber, so only parsed numbers reach the SQL.
                    // For example, "10^50" gives Between 10 And 50, "10^" gives >=10, and "x^y"
                    // gives 1 <> 1, which matches nothing.
                    tempStr[0] = ToNumber( tempStr[0] );
                    tempStr[1] = ToNumber( tempStr[1] );
                    if( tempStr[0] != "" && tempStr[1] != "" )
                        tmpStr = " And Storage Between " + tempStr[0] + " And " + tempStr[1];
                    else if( tempStr[0] != "" )
                        tmpStr = " And Storage >=" + tempStr[0];
                    else if ( tempStr[1] != "" )
                        tmpStr = " And Storage <=" + tempStr[1];
                    else
                        tmpStr = " And 1 <> 1";
                   // The range is applied to Product rows with Status >= 0, and only storage rows
                   // whose ProductNo is among them are kept.
                   strWhere= " ProductNo In (Select ProductNo From Product Where Status >= 0" + tmpStr + ") "; 
                    break;
            }
                
            // Shows the newest records first. This text goes to @sort, which holds at most 50
            // characters.
            strOrder = " ORDER BY StorageID DESC";
			
			SqlParameter[] parms = 
			{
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
				new SqlParameter("@kid",SqlDbType.NVarChar,200),
				// *
				new SqlParameter("@tt",SqlDbType.NVarChar,50),
				//返回总条数
				new SqlParameter("@rows",SqlDbType.Int)
			};
			
			// Indexes follow the array above. @rows at index 8 is the only output, and its value
			// is copied into Products after the procedure runs.
			parms[0].Value = PageSize;
			parms[1].Value = CurPage;
			parms[2].Value = "Storage";
			parms[3].Value = "StorageID";
			parms[4].Value = strWhere;
			parms[5].Value = strOrder;
			parms[6].Value = "*";
			parms[7].Value = "*";
			parms[8].Direction = ParameterDirection.Output;
			
			DataSet ds = MeltaRoDB.ExecuteDataset( MeltaRoDB.ConnectionString,CommandType.StoredProcedure, "listpagetext", parms );
			
			Products = Convert.ToInt32( parms[8].Value );
			
			return ds;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Number, which allows a sign,
        /// thousands separators and a decimal point but no exponent. It returns the canonical
        /// invariant text, or an empty string on failure. For example, " 1,000.50 " gives "1000.50"
        /// and "1e3" gives "".
        /// </summary>
        private static string ToNumber( string value )
        {
            decimal number;
            return decimal.TryParse( value, NumberStyles.Number, CultureInfo.InvariantCulture, out number ) ? number.ToString( CultureInfo.InvariantCulture ) : "";
        }


		public SqlDataReader GetStorages()
		{
			string strSql = "SELECT * FROM Storage ORDER BY StorageID";
			
			return MeltaRoDB.ExecuteReader( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
		}
		
		public StorageDetails GetStorageDetails( int storageID )
		{
			// The column order here fixes the ordinals used by the typed getters below, so the two
			// must change together.
			string strSql = "SELECT StorageID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark,GoodsID,Specs FROM Storage WHERE\tStorageID = " + storageID;
			
			SqlDataReader dr = MeltaRoDB.ExecuteReader( MeltaRoDB.ConnectionString,CommandType.Text,strSql );
			StorageDetails storageDetails = new StorageDetails();
			
			// When no row matches, the returned object keeps its defaults: StorageID 0 and null
			// strings. The typed getters need non-NULL values in the columns they read.
			if ( dr.HasRows )
			{
				dr.Read();
				
				storageDetails.StorageID = storageID;
    			storageDetails.ProductNo = dr.GetString( 1 );
    			storageDetails.Amount = dr.GetInt32( 2 );
    			storageDetails.Warehousing = dr.GetInt32( 3 );
    			storageDetails.Leave = dr.GetInt32( 4 );
    			storageDetails.MemberID = dr.GetInt32( 5 );
    			storageDetails.Times = dr.GetDateTime( 6 );
    			storageDetails.Remark = dr.GetString( 7 );
    			storageDetails.GoodsID = dr.GetInt32( 8 );
    			storageDetails.Specs = dr.GetString( 9 );
			}

			dr.Close();
			
			return storageDetails;
		}
		
		public int AddStorage( string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark, int goodsID,string specs )
		{
			// The new ID is one above the current maximum. For example, a maximum of 41 gives 42.
			string strSql = "SELECT Max(StorageID) + 1 FROM Storage";
			
			string strStorageID = MeltaRoDB.ExecuteScalar( MeltaRoDB.ConnectionString,CommandType.Text,strSql ).ToString();
			
			// An empty scalar text, as with an empty table, starts the numbering at 1.
			int storageID = int.Parse( strStorageID == "" ? "1" : strStorageID.ToString() );
			
			// Strings are quoted with doubled single quotes. times uses the "s" pattern
			// yyyy-MM-ddTHH:mm:ss, so the text does not depend on culture.
			strSql = "INSERT INTO Storage (StorageID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark,GoodsID,Specs) VALUES (" + storageID + ",'" + productNo.Replace( "'","''" ) + "'," + amount + "," + warehousing + "," + leave + "," + memberID + ",'" + times.ToString( "s" ) + "','" + remark.Replace( "'","''" ) + "'," + goodsID + ",'" + specs.Replace( "'","''" ) + "')";

			// This insert is not inside a try, so a failure reaches the caller instead of turning
			// into a -1.
			MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
				
			return storageID;
		}
		
		public int UpdateStorage( int storageID, string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark )
		{
			// Only these columns change; GoodsID and Specs keep their stored values.
			string strSql = "UPDATE Storage SET\tProductNo = '" + productNo.Replace( "'","''" ) + "',Amount = " + amount + ",Warehousing = " + warehousing + ",Leave = " + leave + ",MemberID = " + memberID + ",Times = '" + times.ToString( "s" ) + "',Remark = '" + remark.Replace( "'","''" ) + "' WHERE StorageID = " + storageID;

			int status = 0;
			
			try
			{
				// status is what ExecuteNonQuery returns, replaced by -1 if it throws, so a caller
				// can tell a failure from a normal count.
				status = MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				status = -1;
			}
			
			return status;
		}
		
		public int DeleteStorage( int storageID )
		{
			string strSql = "DELETE FROM Storage WHERE StorageID = " + storageID;
			
			int status = 0;
			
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
		
		
		public static void AddStorage( string goodsIDs, string amounts, string remarks, int flag ,int adminID, string adminName, string realName, string ip, ref int errorFlag )
		{
		     SqlParameter[] parms = new SqlParameter[]
    		{
    		    MeltaRoDB.AddOutParam( "@errorFlag",SqlDbType.Int,4 ),
    			MeltaRoDB.AddInParam( "@goodsIDs",SqlDbType.VarChar,8000,goodsIDs ),
    			MeltaRoDB.AddInParam( "@amounts",SqlDbType.VarChar,8000,amounts ),
    			MeltaRoDB.AddInParam( "@remarks",SqlDbType.VarChar,8000,remarks ),
    			MeltaRoDB.AddInParam( "@flag",SqlDbType.Int,4,flag ),
    			MeltaRoDB.AddInParam( "@adminid",SqlDbType.Int,4,adminID ),
    			MeltaRoDB.AddInParam( "@adminname",SqlDbType.VarChar,20,adminName ),
    			MeltaRoDB.AddInParam( "@realname",SqlDbType.VarChar,20,realName ),
    			MeltaRoDB.AddInParam( "@ip",SqlDbType.VarChar,40,ip )
    		};
		    
			MeltaRoDB.ExecuteNonQuery( CommandType.StoredProcedure, "XpProc_Storage_Add", parms );
			
			// The output is read by position, so @errorFlag must stay first in the array.
			errorFlag = Utils.Parse<int>( parms[0].Value );
		}
		
	}
}
