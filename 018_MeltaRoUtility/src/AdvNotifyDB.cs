/*
 * Reads and writes rows of the AdvNotify table through the MeltaRoDB helper, always against
 * MeltaRoDB.ConnectionString. Single-row reads map columns by position into an AdvNotifyDetails.
 * Inserts and updates share BuildParameters for the twelve text, money and date columns, and write
 * the integer columns straight into the SQL text. Most writers report failure by returning -1
 * instead of throwing, but UpdateStatus and UpdataIsDelete let exceptions pass. No state is kept
 * between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 数据访问类:AdvNotifyDB
	/// </summary>
	public class AdvNotifyDB
	{
        /// <summary>
        /// Returns every row, sorted by AdvNotifyID, as an open and unread reader; the caller must
        /// read and close it, as GetAdvNotifyDetails does with its own reader.
        /// </summary>
        public SqlDataReader GetAdvNotifys()
        {

            string strSql = "SELECT * FROM AdvNotify ORDER BY AdvNotifyID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        public AdvNotifyDetails GetAdvNotifyDetails(int advNotifyID)
        {

            // The ordinals read below follow this column list, so adding or reordering columns
            // here means renumbering every read.
            string strSql = "SELECT AdvNotifyID,MemberID,MemberName,Amount,PayerBank,PayerAccount,PayerName,ReceiverBank,ReceiverAccount,ReceiverName,PayTime,AddTime,Attach,Remark,Status,IsDelete FROM AdvNotify WHERE AdvNotifyID = " + advNotifyID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            AdvNotifyDetails model = new AdvNotifyDetails();
            // If no row matches, the model comes back with default values (AdvNotifyID 0, strings
            // null), so a miss cannot be told apart from the returned object alone.
            if (reader.HasRows)
            {
                reader.Read();
                // AdvNotifyID is taken from the argument rather than column 0; each typed getter
                // throws on a NULL column, so every column read here must hold a value.
                model.AdvNotifyID = advNotifyID;
                model.MemberID = reader.GetInt32(1);
                model.MemberName = reader.GetString(2);
                model.Amount = reader.GetDecimal(3);
                model.PayerBank = reader.GetString(4);
                model.PayerAccount = reader.GetString(5);
                model.PayerName = reader.GetString(6);
                model.ReceiverBank = reader.GetString(7);
                model.ReceiverAccount = reader.GetString(8);
                model.ReceiverName = reader.GetString(9);
                model.PayTime = reader.GetDateTime(10);
                model.AddTime = reader.GetDateTime(11);
                model.Attach = reader.GetString(12);
                model.Remark = reader.GetString(13);
                model.Status = reader.GetInt32(14);
                model.IsDelete = reader.GetInt32(15);
            }
            // The model keeps no link to the reader, so the reader is closed before returning.
            reader.Close();
            return model;
        }

        public int AddAdvNotify(int memberID, string memberName, Decimal amount, string payerBank, string payerAccount, string payerName, string receiverBank, string receiverAccount, string receiverName, DateTime payTime, DateTime addTime, string attach, string remark, int status, int isDelete)
        {
            // The new ID is the current maximum plus one, so a maximum of 41 gives 42; on an empty
            // table MAX yields NULL, whose string form is empty, and the next line falls back to
            // 1.
            string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(AdvNotifyID) + 1 FROM AdvNotify", null).ToString();
            int advNotifyID = int.Parse(strSql == "" ? "1" : strSql.ToString());
            // The integer values are written into the SQL text, and the other twelve columns go
            // through the @-parameters built by BuildParameters, whose names must match these
            // placeholders.
            strSql = "INSERT INTO AdvNotify (AdvNotifyID,MemberID,MemberName,Amount,PayerBank,PayerAccount,PayerName,ReceiverBank,ReceiverAccount,ReceiverName,PayTime,AddTime,Attach,Remark,Status,IsDelete) VALUES (" + advNotifyID + "," + memberID + ",@MemberName,@Amount,@PayerBank,@PayerAccount,@PayerName,@ReceiverBank,@ReceiverAccount,@ReceiverName,@PayTime,@AddTime,@Attach,@Remark," + status + "," + isDelete + ")";
            SqlParameter[] parameters = BuildParameters(memberName, amount, payerBank, payerAccount, payerName, receiverBank, receiverAccount, receiverName, payTime, addTime, attach, remark);
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
            }
            catch
            {
                // Any insert error is swallowed and reported as -1, which callers must check
                // before using the result as an ID.
                advNotifyID = -1;
            }
            return advNotifyID;
        }

        /// <summary>
        /// Overwrites every column of the row with the given AdvNotifyID and returns
        /// MeltaRoDB.ExecuteNonQuery's result, or -1 if that call throws.
        /// </summary>
        public int UpdateAdvNotify(int advNotifyID, int memberID, string memberName, Decimal amount, string payerBank, string payerAccount, string payerName, string receiverBank, string receiverAccount, string receiverName, DateTime payTime, DateTime addTime, string attach, string remark, int status, int isDelete)
        {
            int result = 0;
            string strSql = "UPDATE AdvNotify Set MemberID = " + memberID + ",MemberName = @MemberName,Amount = @Amount,PayerBank = @PayerBank,PayerAccount = @PayerAccount,PayerName = @PayerName,ReceiverBank = @ReceiverBank,ReceiverAccount = @ReceiverAccount,ReceiverName = @ReceiverName,PayTime = @PayTime,AddTime = @AddTime,Attach = @Attach,Remark = @Remark,Status = " + status + ",IsDelete = " + isDelete + " Where AdvNotifyID = " + advNotifyID;
            SqlParameter[] parameters = BuildParameters(memberName, amount, payerBank, payerAccount, payerName, receiverBank, receiverAccount, receiverName, payTime, addTime, attach, remark);
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Builds a new array on every call, so the insert and the update bind the same twelve
        /// names, and no SqlParameter is ever attached to two commands.
        /// </summary>
        private static SqlParameter[] BuildParameters(string memberName, Decimal amount, string payerBank, string payerAccount, string payerName, string receiverBank, string receiverAccount, string receiverName, DateTime payTime, DateTime addTime, string attach, string remark)
        {
            return new SqlParameter[]{
					new SqlParameter("@MemberName", memberName),
					new SqlParameter("@Amount", amount),
					new SqlParameter("@PayerBank", payerBank),
					new SqlParameter("@PayerAccount", payerAccount),
					new SqlParameter("@PayerName", payerName),
					new SqlParameter("@ReceiverBank", receiverBank),
					new SqlParameter("@ReceiverAccount", receiverAccount),
					new SqlParameter("@ReceiverName", receiverName),
					new SqlParameter("@PayTime", payTime),
					new SqlParameter("@AddTime", addTime),
					new SqlParameter("@Attach", attach),
					new SqlParameter("@Remark", remark)};
        }

        /// <summary>
        /// Removes the row outright, whereas UpdataIsDelete only sets a flag; it returns
        /// ExecuteNonQuery's result, or -1 on error.
        /// </summary>
        public int DeleteAdvNotify(int advNotifyID)
        {
            int result = 0;
            string strSql = "DELETE FROM AdvNotify Where AdvNotifyID = " + advNotifyID;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
		/// 分页获取数据列表及记录总数
		/// </summary>
		public DataSet GetList(string strWhere, int CurPage, int PageSize,ref int TotalCount)
		{
            // The where-text starts with a condition that is always true, so strWhere can be
            // empty; otherwise it must begin with a connective such as " and Status = 1", because
            // it is appended unchanged.
            string totalWhere = " 1=1 ";
            totalWhere += @strWhere;

            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@pagerows",SqlDbType.Int),
					new SqlParameter("@pageindex",SqlDbType.Int),
					new SqlParameter("@tab",SqlDbType.NVarChar,50),
					new SqlParameter("@keyid",SqlDbType.NVarChar,50),
					new SqlParameter("@total",SqlDbType.NVarChar,4000),
					new SqlParameter("@sort",SqlDbType.NVarChar,50),
					new SqlParameter("@kid",SqlDbType.NVarChar,200),
					new SqlParameter("@tt",SqlDbType.NVarChar,50),
					new SqlParameter("@rows",SqlDbType.Int)};
            // Values are set by array position and must stay aligned with the list above: page
            // size, page index, table, key column, where-text, order clause, then two more values
            // that are both "*".
            parameters[0].Value = PageSize;
            parameters[1].Value = CurPage;
            parameters[2].Value = "AdvNotify";
            parameters[3].Value = "AdvNotifyID";
            parameters[4].Value = totalWhere;
            parameters[5].Value = "order by AdvNotifyID desc";
            parameters[6].Value = "*";
            parameters[7].Value = "*";
            // @rows is the only output parameter, and its value is read into TotalCount only after
            // the stored procedure listpagetext has run.
            parameters[8].Direction = System.Data.ParameterDirection.Output; 
            DataSet receordCoduct= MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"listpagetext",parameters);
            TotalCount = Convert.ToInt32(parameters[8].Value);
            return receordCoduct;
		}

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="paynotifyID"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public int UpdateStatus(int paynotifyID,int status)
        {
            // Unlike the other writers, this method has no try/catch, so a database error reaches
            // the caller instead of becoming -1.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update AdvNotify set Status = "+status + " where AdvNotifyID = " + paynotifyID, null);
        }

        /// <summary>
        /// Sets IsDelete to 1 for every ID in a comma-separated list and leaves the rows in place.
        /// </summary>
        public int UpdataIsDelete(string ids)
        {
            List<string> idList = new List<string>();
            if (ids != null)
            {
                // Each piece is trimmed and must parse as an int, or it is dropped; for example,
                // "3, x,7" yields 3 and 7.
                foreach (string id in ids.Split(','))
                {
                    int value;
                    if (int.TryParse(id.Trim(), out value))
                    {
                        // The parsed value is re-formatted, so only plain integers reach the SQL
                        // text below.
                        idList.Add(value.ToString());
                    }
                }
            }
            // A null, empty or fully unparsable list returns 0 without touching the database,
            // since an empty IN () would be invalid SQL.
            if (idList.Count == 0)
            {
                return 0;
            }

            // Duplicate IDs are kept, which IN tolerates, and the method returns ExecuteNonQuery's
            // result.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update AdvNotify set IsDelete = 1 where AdvNotifyID IN (" + string.Join(",", idList) + ")", null);

        }
    }
}
