/*
 * Static data-access methods for shop evaluation rows. One query maps a single row onto a
 * ShopEvalDetail, a few methods run plain SQL, and most hand the work to stored procedures through
 * the MeltaRoDB helpers. Procedure results come back through output parameters, which each method
 * reads after the call and copies into its ref arguments. Those reads go by position in the
 * SqlParameter array, so adding or reordering a parameter means changing the index that is read.
 * Methods that return a SqlDataReader hand it back open, and the caller must close it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 商家评价操作类
	/// </summary>
	public class ShopEvalDB
    {
        /// <summary>
		/// 得到一个商家评价详情对象
		/// </summary>
		public static ShopEvalDetail GetShopEvalDetail(int shopEvalID)
		{
            SqlParameter[] parameters = {
                                            MeltaRoDB.AddInParam("@shopEvalID", SqlDbType.Int, 0, shopEvalID)
				                        };

            // The ordinals read below follow this column list exactly, so a column added or moved
            // here shifts every GetXxx index after it. Column 0 is selected, but the ID is taken
            // from the argument instead.
            string strSql = "SELECT shopEvalID,MemberID,Title,Body,AddTime,IP,YesNum,NotNum,Status,MemberName,MemberScore,IsToMessage,OrderID,OrderNo,ReceiveTime,SupplierID,IsReply,Auditor,AuditorName,AuditTime,AuditorIP,AuditRemark ,Pj1,Pj2,Pj3,Pj4,Pj5,PingFen FROM ShopEval WHERE shopEvalID = " + shopEvalID;
			// The reader is closed on both the found branch and the not-found branch before the
			// method returns.
			SqlDataReader objReader =MeltaRoDB.ExecuteReader(CommandType.Text,strSql);
            // Read is false when no row has this ID, which sends control to the branch that
            // returns null.
            if (objReader.Read())
            {
                ShopEvalDetail model = new ShopEvalDetail();
                model.ShopEvalID = shopEvalID;
				// Columns 1 to 11 and column 15 are read without an IsDBNull check, so they are
				// expected to hold values. The typed getters throw on DBNull.
				model.MemberID = objReader.GetInt32(1);
				model.Title = objReader.GetString(2);
				model.Body = objReader.GetString(3);
				model.AddTime = objReader.GetDateTime(4);
				model.IP = objReader.GetString(5);
				model.YesNum = objReader.GetInt32(6);
				model.NotNum = objReader.GetInt32(7);
				model.Status = objReader.GetInt32(8);
				model.MemberName = objReader.GetString(9);
				model.MemberScore = objReader.GetInt32(10);
                // The tinyint arrives as a byte, and only the value 1 gives true: 0 becomes "0"
                // and false, and 2 becomes "2" and also false.
                model.IsToMessage = objReader.GetByte(11).ToString() == "1" ? true : false;
                // SupplierID, column 15, is read here with the non-null group rather than in index
                // order with the nullable columns.
                model.SupplierID = objReader.GetInt32(15);
                // From here on, each nullable column is tested first. When it is DBNull, the
                // property keeps the value a new ShopEvalDetail starts with.
                if (!objReader.IsDBNull(12))
                {
                    model.OrderID = objReader.GetInt32(12);
                }
                if (!objReader.IsDBNull(13))
                {
                    model.OrderNo = objReader.GetString(13);
                }
                if (!objReader.IsDBNull(14))
                {
                    model.ReceiveTime = objReader.GetDateTime(14);
                }
                if (!objReader.IsDBNull(16))
                {
                    // GetValue leaves the column type open. Only a value whose string form is
                    // exactly "1" sets IsReply to true.
                    model.IsReply = objReader.GetValue(16).ToString() == "1" ? true : false;
                }
                if (!objReader.IsDBNull(17))
                {
                    model.Auditor = objReader.GetInt32(17);
                }
                if (!objReader.IsDBNull(18))
                {
                    model.AuditorName = objReader.GetString(18);
                }
                if (!objReader.IsDBNull(19))
                {
                    model.AuditTime = objReader.GetDateTime(19);
                }
                if (!objReader.IsDBNull(20))
                {
                    model.AuditorIP = objReader.GetString(20);
                }
                if (!objReader.IsDBNull(21))
                {
                    model.AuditRemark = objReader.GetString(21);
                }
                if (!objReader.IsDBNull(22))
                {
                    // Pj1 to Pj5 and PingFen are read as decimal, although AddShopEval sends pj1
                    // to pj4 as int parameters.
                    model.Pj1 = objReader.GetDecimal(22);
                }

                if (!objReader.IsDBNull(23))
                {
                    model.Pj2 = objReader.GetDecimal(23);
                }
                if (!objReader.IsDBNull(24))
                {
                    model.Pj3 = objReader.GetDecimal(24);
                }
                if (!objReader.IsDBNull(25))
                {
                    model.Pj4 = objReader.GetDecimal(25);
                }
                if (!objReader.IsDBNull(26))
                {
                    model.Pj5 = objReader.GetDecimal(26);
                }
                if (!objReader.IsDBNull(27))
                {
                    model.PingFen = objReader.GetDecimal(27);
                }
                // The reader is closed before returning, since the model already holds every value
                // it needs.
                objReader.Close();
                return model;
            }	
			else
			{
				objReader.Close();
                return null;
			}			
		}
		/// <summary>
		/// 获得所有会员评价列表
		/// </summary>
		public static SqlDataReader GetShopEvals()
		{
			// Returns every column in table order, sorted by ID, as an open reader.
			string strSql="SELECT * FROM ShopEval ORDER BY ID ";
			return MeltaRoDB.ExecuteReader(CommandType.Text,strSql);
		}
		/// <summary>
		/// 删除会员评价
		/// </summary>
		public static int DeleteShopEval(int shopEvalID)
		{
			SqlParameter[] parameters = {
					MeltaRoDB.AddInParam("@shopEvalID", SqlDbType.Int,4, shopEvalID)
				};
			string strSql="delete from ShopEval where shopEvalID = @shopEvalID";			
			// Here the ID goes in as a parameter, unlike the detail query, and the count that
			// ExecuteNonQuery reports is returned unchanged.
			return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parameters);
		}
		/// <summary>
		/// 商品评论验证
		/// </summary>
        public static void CheckShopEval(int orderID, int memberID, ref int isErrorFlag, ref string errorMsg)
		{
			// The two output parameters sit at indexes 2 and 3, which the lines after the call
			// read.
			SqlParameter[] parameters =	{
					MeltaRoDB.AddInParam("@orderID", SqlDbType.Int,4, orderID),
					MeltaRoDB.AddInParam("@memberID", SqlDbType.Int,4, memberID),
					MeltaRoDB.AddOutParam("@isErrorFlag", SqlDbType.Int,4),
					MeltaRoDB.AddOutParam("@errorMessage", SqlDbType.NVarChar,100)
				};			
            // Nothing is taken from the call's return value; the outcome reaches the caller only
            // through the output values read next.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ShopEval_Check", parameters);
			isErrorFlag = Convert.ToInt32(parameters[2].Value);
			// If the procedure leaves the message as DBNull, ToString turns it into an empty
			// string.
			errorMsg = parameters[3].Value.ToString();
		}
		/// <summary>
		/// 添加会员评价
		/// </summary>
        public static void AddShopEval(int orderID,
            int memberID,
            string title,
            string body,
			string ip,
			string membername,
            int memberScore,
            bool isToMessage,
            int pj1,
            int pj2,
            int pj3,
            int pj4,
			ref int isErrorFlag,
			ref string errorMsg)
		{
			// Here the outputs come first, so indexes 0 and 1 are read after the call, unlike
			// CheckShopEval where they sit at 2 and 3. isToMessage is passed as a bool into a
			// TinyInt parameter.
			SqlParameter[] parameters =	{
					MeltaRoDB.AddOutParam("@isErrorFlag", SqlDbType.Int,4),
					MeltaRoDB.AddOutParam("@errorMessage", SqlDbType.NVarChar,100),
					MeltaRoDB.AddInParam("@orderID", SqlDbType.Int,4, orderID),
					MeltaRoDB.AddInParam("@memberID", SqlDbType.Int,4, memberID),
					MeltaRoDB.AddInParam("@title", SqlDbType.VarChar,510, title),
					MeltaRoDB.AddInParam("@body", SqlDbType.NText, 0, body),
					MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar,40, ip),
					MeltaRoDB.AddInParam("@memberName", SqlDbType.VarChar,100, membername),
					MeltaRoDB.AddInParam("@memberScore", SqlDbType.Int,4, memberScore),
					MeltaRoDB.AddInParam("@isToMessage", SqlDbType.TinyInt,1, isToMessage),
                    MeltaRoDB.AddInParam("@pj1", SqlDbType.Int,4, pj1),
                    MeltaRoDB.AddInParam("@pj2", SqlDbType.Int,4, pj2),
                    MeltaRoDB.AddInParam("@pj3", SqlDbType.Int,4, pj3),
                    MeltaRoDB.AddInParam("@pj4", SqlDbType.Int,4, pj4)
				};			
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ShopEval_Insert", parameters);
			// Both outputs are read only after ExecuteNonQuery returns, when the procedure has
			// filled them.
			isErrorFlag = Convert.ToInt32(parameters[0].Value);
			errorMsg = parameters[1].Value.ToString();
		}
		/// <summary>
		/// 获取商家评价列表
		/// </summary>		
        public static DataSet GetList(int curPage, int pageSize, string sort
                             , string keyID, string strWhere, string fieldName, string tableName, ref int totalCount)
		{
			string strSort  = " ";
			// Sorting is always descending: sort "AddTime" becomes " ORDER BY AddTime DESC", which
			// travels to the procedure as the text of @sort.
			strSort = " ORDER BY " + sort + " DESC";

			// The parameter names differ from the arguments: @tab takes tableName, @keyid takes
			// keyID, @total takes the where text, @kid takes fieldName and @tt takes a fixed "*".
			// The lone output, @rows, sits at index 8.
			SqlParameter[] parameters = {
					MeltaRoDB.AddInParam("@pagerows",  SqlDbType.Int,4, pageSize),
					MeltaRoDB.AddInParam("@pageindex", SqlDbType.Int,4, curPage),
					MeltaRoDB.AddInParam("@tab",       SqlDbType.NVarChar,50,    tableName),
					MeltaRoDB.AddInParam("@keyid",     SqlDbType.NVarChar,50,    keyID),
					MeltaRoDB.AddInParam("@total",     SqlDbType.NVarChar,4000,  strWhere),
					MeltaRoDB.AddInParam("@sort",      SqlDbType.NVarChar,50,    strSort),
					MeltaRoDB.AddInParam("@kid",       SqlDbType.NVarChar,350,   fieldName),
					MeltaRoDB.AddInParam("@tt",       SqlDbType.NVarChar,50,   "*"),
					MeltaRoDB.AddOutParam("@rows",     SqlDbType.Int,4)
				};
			DataSet dsReturn = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "listpagetext", parameters);

			// totalCount is the row count from @rows, read after the dataset has been filled;
			// pageSize and curPage go in unchanged.
			totalCount = Convert.ToInt32(parameters[8].Value);

			return dsReturn;
		}
        #region  根据商家评论编号获取商家评论数据集和对应商家评论的回复记录
        /// <summary>
        /// 根据商家评论编号获取商家评论数据集和对应商家评论的回复记录
        /// </summary>
        public static DataSet GetShopEvalAndReply(int seid)
        {
            SqlParameter[] parameters = 
            {
                        MeltaRoDB.AddInParam("@seid",SqlDbType.Int,4,seid)
                        
            };
            // The tables in the returned DataSet are whatever the procedure selects for this ID.
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_ShopEval_Select", parameters);
        }
        #endregion

        #region 删除商家评论，用 ^ 分割多个商家评论编号
        /// <summary>
        /// 删除商家评论，用 ^ 分割多个商家评论编号
        /// </summary>
        public static void DeleteShopEval(string seids,ref int errorFlag)
        {
            SqlParameter[] parameters = 
            { 
                MeltaRoDB.AddInParam("@seids",SqlDbType.VarChar,300,seids),
                MeltaRoDB.AddOutParam("@isErrorFlag",SqlDbType.Int,4)
            };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ShopEval_Delete", parameters);
            // The single output at index 1 becomes errorFlag; this procedure has no message
            // parameter.
            errorFlag = Convert.ToInt32(parameters[1].Value);
        }
        #endregion

        #region 更新商家评论
        /// <summary>
        /// 更新商家评论
        /// </summary>
        public static void UpdateShopEval(int seid,int status,int auditor,string auditorName,string auditorIP,string remark,ref int errorFlag)
        {
            // The audit fields go in with fixed sizes: auditorName and auditorIP at 20 characters,
            // and remark at 200.
            SqlParameter[] parameters = 
            { 
                MeltaRoDB.AddInParam("@seid",SqlDbType.Int,4,seid),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
                MeltaRoDB.AddInParam("@auditor",SqlDbType.Int,4,auditor),
                MeltaRoDB.AddInParam("@auditorName",SqlDbType.VarChar,20,auditorName),
                MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,20,auditorIP),
                MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,200,remark),
                MeltaRoDB.AddOutParam("@isErrorFlag",SqlDbType.Int,4)
            };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ShopEval_Update", parameters);
            // errorFlag comes from the output at index 6, the last one in the array.
            errorFlag = Convert.ToInt32(parameters[6].Value);
        }
        #endregion

        #region 获取指定商品、已审核、带分页的商家评论数据集
        /// <summary>
        /// 获取指定商品、已审核、带分页的商家评论数据集
        /// </summary>
        public static DataSet GetShopEvalAndReply(int pageNo, int pageSize, string sort, int sid,ref int errorFlag, ref int totalCount, ref int totalPage)
        {
            // The outputs occupy indexes 0 to 2 and are read in that order after the call, as
            // errorFlag, totalCount and totalPage.
            SqlParameter[] parameters = 
            {
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@totalCount",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@totalPage",SqlDbType.Int,4),
                MeltaRoDB.AddInParam("@pageSize",SqlDbType.Int,4,pageSize),
                MeltaRoDB.AddInParam("@pageNo",SqlDbType.Int,4,pageNo),
                MeltaRoDB.AddInParam("@sort",SqlDbType.NVarChar,50,sort),
                MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid)
            };
            // The three out values are copied only after ExecuteDataset returns, and the DataSet
            // is passed back as filled.
            DataSet ds =MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_ShopEvalAndReply_Select", parameters);
            errorFlag = Convert.ToInt32(parameters[0].Value);
            totalCount = Convert.ToInt32(parameters[1].Value);
            totalPage = Convert.ToInt32(parameters[2].Value);
            return ds;
        }
        #endregion	

        #region  自定义Vote投票统计的实现
        /// <summary>
		/// 添加Vote投票
		/// </summary>
		public static void ShopEvalVote(int mid,int id,int type,int flag,ref int errorFlag,ref string errorMsg)
		{
            // mid, id, type and flag are passed as plain ints, and the two outputs at indexes 0
            // and 1 carry the result.
            SqlParameter[] parameters = { 
                                            MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                            MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,100),
                                            MeltaRoDB.AddInParam("@mid",SqlDbType.Int,4,mid),
                                            MeltaRoDB.AddInParam("@id",SqlDbType.Int,4,id),
                                            MeltaRoDB.AddInParam("@type",SqlDbType.Int,4,type),
                                            MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,flag)
                                        };
            MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_Vote_Add", parameters);
			// Only the output parameters are read after the call, and both are copied into the ref
			// arguments.
			errorFlag = Convert.ToInt32(parameters[0].Value);
			errorMsg = Convert.ToString(parameters[1].Value);
		}
#endregion

    }
}
