/*
 * Reads and writes rows of the Repair table through the static MeltaRoDB helper, building SQL text
 * by concatenation, except for the paged list, which calls the stored procedure "listpagetext"
 * with named parameters. AddRepair picks the next RepairID itself from the current maximum and
 * returns it. UpdateMemberSendInfo and UpdateAdminSendInfo later fill in member-side and
 * admin-side shipping fields for that ID, and UpdateStatus sets one integer column. GetRepairs
 * hands an open reader to the caller, while GetRepairDetails copies one row into a RepairDetails
 * and closes its own reader. DeleteRepair takes a comma-separated ID string, which ToIdList
 * re-parses as integers before it is placed in an IN list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    ///<summary>

    /// 产品维修
    ///</summary>
    public class RepairDB
    {

        /// <summary>
        /// 得到维修列表
        /// </summary>
        /// <param name="memberID"></param>
        /// <returns></returns>
        public SqlDataReader GetRepairs(int memberID)
        {
            // A memberID of 0 drops the filter so every repair row is returned; otherwise, for
            // example, 7 gives "SELECT * FROM Repair  WHERE MemberID = 7 ORDER BY RepairID DESC",
            // newest ID first.
            string strWhere = (memberID != 0) ? (" WHERE MemberID = " + memberID) : "";
            string strSql = "SELECT * FROM Repair " + strWhere + " ORDER BY RepairID DESC";
            // The reader is returned unread and still open, so the caller owns reading it and
            // closing it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 得到维修详细信息
        /// </summary>
        /// <param name="repairID"></param>
        /// <returns></returns>
        public RepairDetails GetRepairDetails(int repairID)
        {
            // The column order in this SELECT fixes the ordinal positions used by the getters
            // below; inserting or reordering a column shifts every index after it.
            string strSql  = "SELECT RepairID,MemberID,OrderNo,ProductNo,ProductName,RepairType,MemberRemark,IsConfirm,"
                          + "ShippingName,ShippingNo,ShippingPrice,SenderName,SenderAddress,SenderPhone,SenderPostalcode,"
                          + "AdminAddress,AdminPostalcode,AdminRemark,AddTime,MemberShipStatus,AdminShipStatus,AdminShipName,AdminShipNo,AdminShipPrice "
                          + "FROM Repair WHERE RepairID = " + repairID;
            
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            RepairDetails repairDetails = new RepairDetails();
            // When no row matches, the freshly constructed RepairDetails is returned with none of
            // these fields assigned, rather than null.
            if (reader.HasRows)
            {
                // Only the first matching row is copied.
                reader.Read();

                // RepairID is taken from the argument, so ordinal 0 is never read.
                repairDetails.RepairID           = repairID;
                // The typed getters throw when a column holds NULL or a different type, so every
                // one of these columns must be non-null and of the matching type for this method
                // to return.
                repairDetails.MemberID           = reader.GetInt32(1);
                repairDetails.OrderNo            = reader.GetString(2);
                repairDetails.ProductNo          = reader.GetString(3);
                repairDetails.ProductName        = reader.GetString(4);
                repairDetails.RepairType         = reader.GetInt32(5);
                repairDetails.MemberRemark       = reader.GetString(6);
                repairDetails.IsConfirm          = reader.GetInt32(7);
                repairDetails.ShippingName       = reader.GetString(8);
                repairDetails.ShippingNo         = reader.GetString(9);
                repairDetails.ShippingPrice      = reader.GetDecimal(10);
                repairDetails.SenderName         = reader.GetString(11);
                repairDetails.SenderAddress      = reader.GetString(12);
                repairDetails.SenderPhone        = reader.GetString(13);
                repairDetails.SenderPostalcode   = reader.GetString(14);
                repairDetails.AdminAddress       = reader.GetString(15);
                repairDetails.AdminPostalcode    = reader.GetString(16);
                repairDetails.AdminRemark        = reader.GetString(17);
                repairDetails.AddTime            = reader.GetDateTime(18);
                repairDetails.MemberShipStatus   = reader.GetInt32(19);
                repairDetails.AdminShipStatus    = reader.GetInt32(20);
                repairDetails.AdminShipName      = reader.GetString(21);
                repairDetails.AdminShipNo        = reader.GetString(22);
                repairDetails.AdminShipPrice     = reader.GetDecimal(23);
            }
            // Closing the reader here lets the method return a plain object with no open reader
            // left behind.
            reader.Close();

            return repairDetails;
        }

        /// <summary>
        /// 添加维修
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="orderNo"></param>
        /// <param name="productNo"></param>
        /// <param name="productName"></param>
        /// <param name="repairType"></param>
        /// <param name="memberRemark"></param>
        /// <param name="isConfirm"></param>
        /// <param name="shippingName"></param>
        /// <param name="shippingNo"></param>
        /// <param name="shippingPrice"></param>
        /// <param name="senderName"></param>
        /// <param name="senderAddress"></param>
        /// <param name="senderPhone"></param>
        /// <param name="senderPostalcode"></param>
        /// <param name="adminAddress"></param>
        /// <param name="adminPostalcode"></param>
        /// <param name="adminRemark"></param>
        /// <param name="addTime"></param>
        /// <param name="memberShipStatus"></param>
        /// <param name="adminShipStatus"></param>
        /// <param name="AdminShipName"></param>
        /// <param name="adminShipNo"></param>
        /// <param name="AdminShipPrice"></param>
        /// <returns></returns>
        public int AddRepair(int memberID, string orderNo, string productNo, string productName, int repairType, string memberRemark, int isConfirm, string shippingName, string shippingNo, decimal shippingPrice, string senderName, string senderAddress, string senderPhone, string senderPostalcode, string adminAddress, string adminPostalcode, string adminRemark, DateTime addTime, int memberShipStatus, int adminShipStatus, string AdminShipName, string adminShipNo, decimal AdminShipPrice)
        {
            // The new ID is the current maximum plus one, for example 41 becomes 42. On an empty
            // table MAX yields NULL; if that arrives as DBNull, its ToString is empty, and the
            // next line maps that to 1.
            string id =MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(RepairID) + 1 FROM Repair", null).ToString();
            int intId = int.Parse(id == "" ? "1" : id.ToString());
            // Each string value is wrapped in single quotes with embedded quotes doubled, so
            // O'Neil is written as 'O''Neil'. AdminShipName and adminShipNo are turned into empty
            // strings when null; a null in any other string argument throws NullReferenceException
            // before the database is reached. addTime is written in the "s" sortable pattern
            // yyyy-MM-ddTHH:mm:ss, and the decimals use their default ToString text.
            string strSql  = "INSERT INTO Repair (RepairID,MemberID,OrderNo,ProductNo,ProductName,RepairType,MemberRemark,IsConfirm,ShippingName,ShippingNo,ShippingPrice,SenderName,SenderAddress,SenderPhone,SenderPostalcode,AdminAddress,AdminPostalcode,AdminRemark,AddTime,MemberShipStatus,AdminShipStatus,AdminShipName,AdminShipNo,AdminShipPrice) "
                          + "VALUES (" + intId + ", " + memberID + ", '" + orderNo.Replace("'", "''") + "', '" + productNo.Replace("'", "''") + "', '" + productName.Replace("'", "''") + "', "
                          + repairType + ", '" + memberRemark.Replace("'", "''") + "', " + isConfirm + ", " 
                          + "'" + shippingName.Replace("'", "''") + "', '" + shippingNo.Replace("'", "''") + "', " + shippingPrice + ", "
                          + "'" + senderName.Replace("'", "''") + "', '" + senderAddress.Replace("'", "''") + "', '" + senderPhone.Replace("'", "''") + "', '" + senderPostalcode.Replace("'", "''") + "', "
                          + "'" + adminAddress.Replace("'", "''") + "', '" + adminPostalcode.Replace("'", "''") + "', '" + adminRemark.Replace("'", "''") + "', "
                          + "'" + addTime.ToString("s") + "', " + memberShipStatus + ", " + adminShipStatus + ", '" + (AdminShipName ?? "").Replace("'", "''") + "','" + (adminShipNo ?? "").Replace("'", "''") + "'," + AdminShipPrice + ")";
            // The row count from the insert is ignored. The ID lookup and the insert run as two
            // separate commands, and the method returns the ID computed above.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return intId;
        }


        /// <summary>
        /// 更新会员维修信息
        /// </summary>
        /// <param name="repairID"></param>
        /// <param name="shippingName"></param>
        /// <param name="shippingNo"></param>
        /// <param name="shippingPrice"></param>
        /// <param name="senderName"></param>
        /// <param name="senderAddress"></param>
        /// <param name="senderPhone"></param>
        /// <param name="senderPostalcode"></param>
        /// <param name="adminAddress"></param>
        /// <param name="adminPostalcode"></param>
        /// <param name="memberShipStatus"></param>
        /// <returns></returns>
        public int UpdateMemberSendInfo(int repairID, string shippingName, string shippingNo, decimal shippingPrice, string senderName, string senderAddress, string senderPhone, string senderPostalcode, string adminAddress, string adminPostalcode, int memberShipStatus)
        {
            int intResult = 0;
           // Only the shipping, sender and admin-address columns and MemberShipStatus change.
           // MemberShipStatus is written as a quoted literal such as '2', leaving the conversion
           // to SQL Server. A null string argument throws here, before the try block, so it
           // propagates instead of becoming -1.
           string  strSql = "UPDATE Repair Set ShippingName = '" + shippingName.Replace("'", "''") + "',"
                         + "ShippingNo = '" + shippingNo.Replace("'", "''") + "'," 
                         + "ShippingPrice = " + shippingPrice + "," +
                           "SenderName = '" + senderName.Replace("'", "''") + "'," + "SenderAddress = '" + senderAddress.Replace("'", "''") + "'," + "SenderPhone = '" + senderPhone.Replace("'", "''") + "'," + "SenderPostalcode = '" + senderPostalcode.Replace("'", "''") + "'," + "AdminAddress = '" + adminAddress.Replace("'", "''") + "'," + "AdminPostalcode = '" + adminPostalcode.Replace("'", "''") + "'," + "MemberShipStatus = '" + memberShipStatus + "' " +
                         "Where RepairID = " + repairID;
            // Any database exception is swallowed and reported as -1. Otherwise the result is the
            // affected-row count, which is 0 when no row has this RepairID.
            try
            {
                intResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                intResult = -1;
            }
            return intResult;
        }

        /// <summary>
        /// 更新管理员维修信息
        /// </summary>
        /// <param name="repairID"></param>
        /// <param name="adminShipName"></param>
        /// <param name="adminShipNo"></param>
        /// <param name="adminShipPrice"></param>
        /// <param name="receiverName"></param>
        /// <param name="receiverAddress"></param>
        /// <param name="receiverPhone"></param>
        /// <param name="receiverPostalcode"></param>
        /// <param name="adminRemark"></param>
        /// <param name="adminShipStatus"></param>
        /// <returns></returns>
        public int UpdateAdminSendInfo(int repairID, string adminShipName, string adminShipNo, decimal adminShipPrice, string receiverName, string receiverAddress, string receiverPhone, string receiverPostalcode, string adminRemark, int adminShipStatus)
        {
            int intResult = 0;
            // The receiver* arguments are written into the Sender* columns, replacing whatever
            // UpdateMemberSendInfo stored there. AdminAddress and AdminPostalcode are left
            // untouched.
            string strSql = "UPDATE Repair Set AdminShipName = '" + adminShipName.Replace("'", "''") + "'," + "AdminShipNo = '" + adminShipNo.Replace("'", "''") + "'," +
                         "AdminShipPrice = " + adminShipPrice + "," + "SenderName = '" + receiverName.Replace("'", "''") + "'," + "SenderAddress = '" + receiverAddress.Replace("'", "''") + "'," + "SenderPhone = '" + receiverPhone.Replace("'", "''") + "'," + "SenderPostalcode = '" + receiverPostalcode.Replace("'", "''") + "'," + "AdminRemark = '" + adminRemark.Replace("'", "''") + "'," + "AdminShipStatus = " + adminShipStatus + " " +
                         "Where RepairID = " + repairID;
            // Same result convention as UpdateMemberSendInfo: -1 on any exception, otherwise the
            // affected-row count.
            try
            {
                intResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                intResult = -1;
            }
            return intResult;
        }

        /// <summary>
        /// 得到维修列表
        /// </summary>
        /// <param name="CurPage"></param>
        /// <param name="PageSize"></param>
        /// <param name="isConfirm"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataSet GetList(int CurPage, int PageSize, int isConfirm, ref int totalCount)
        {
            string sqlWhere = "";
            string sqlOrder = "";
          
            // The filter is passed as a bare condition without the WHERE keyword, for example "
            // IsConfirm=1".
            sqlWhere += " IsConfirm=" + isConfirm;
            sqlOrder = " ORDER BY RepairID DESC";

            // The procedure matches these nine parameters by name, and the assignments below
            // depend on this array order: parm[8] must stay the output @rows.
            SqlParameter[] parm ={ 
                new SqlParameter("@pagerows",SqlDbType.Int),
                new SqlParameter("@pageindex",SqlDbType.Int),
                new SqlParameter("@tab",SqlDbType.NVarChar,50),
                new SqlParameter("@keyid",SqlDbType.NVarChar,50),
                new SqlParameter("@total",SqlDbType.NVarChar,4000),
                new SqlParameter("@sort",SqlDbType.NVarChar,50),
                new SqlParameter("@kid",SqlDbType.NVarChar,350),
                new SqlParameter("@tt",SqlDbType.NVarChar,50),
                new SqlParameter("@rows",SqlDbType.Int)
                };

            parm[0].Value = PageSize;
            parm[1].Value = CurPage;
            parm[2].Value = "Repair";
            parm[3].Value = "RepairID";
            parm[4].Value = sqlWhere;
            parm[5].Value = sqlOrder;
            // @kid carries the select list, including a correlated subquery that looks up each
            // row's member name. This string must stay within the 350-character size declared for
            // it.
            parm[6].Value = "RepairID,OrderNo,ProductNo,ProductName,RepairType,AddTime,(select [Name] from Member where Repair.MemberID=Member.MemberID) as MemberName";
            parm[7].Value = "*";
            // @rows is the only output parameter, and its value is read only after the procedure
            // has run.
            parm[8].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);
            // totalCount is filled from @rows, while the returned DataSet holds whatever rows the
            // procedure returns for the requested page.
            totalCount = Convert.ToInt32(parm[8].Value);
            return ds;
        }

        

        /// <summary>
        /// 更新维修状态
        /// </summary>
        /// <param name="repairID"></param>
        /// <param name="columnName"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public int UpdateStatus(int repairID, string columnName, int val)
        {
            // The column name is bracket-quoted with any ']' doubled so it stays a single
            // identifier, for example IsConfirm becomes [IsConfirm]. Unlike the two update methods
            // above, database exceptions propagate to the caller.
            string strSql = "UPDATE Repair SET [" + columnName.Replace("]", "]]") + "] = " + val + " WHERE RepairID = " + repairID;
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 删除维修
        /// </summary>
        /// <param name="repairIDs"></param>
        /// <returns></returns>
        public int DeleteRepair(string repairIDs)
        {
            int intResult = 0;
            // An empty string returns 0 without touching the database. A null passes this check,
            // and ToIdList then returns null, which gives -1.
            if (repairIDs != "")
            {
                // For example " 3, 5,12" becomes "3,5,12". If any part is not an integer, as in
                // "3,,5", nothing is deleted and -1 is returned.
                string strIds = ToIdList(repairIDs);
                if (strIds == null)
                {
                    return -1;
                }
                // On success the result is the number of rows deleted, and it can be smaller than
                // the number of IDs given.
                string strSql = "DELETE FROM Repair Where RepairID IN (" + strIds + ")";
                try
                {
                    intResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                }
                catch
                {
                    intResult = -1;
                }
            }
            return intResult;
        }

        /// <summary>
        /// 将逗号分隔的编号转换为整数列表，无效时返回 null
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            if (ids == null)
            {
                return null;
            }
            List<string> list = new List<string>();
            // Split keeps empty entries, so a trailing comma such as "1,2," produces an empty part
            // that fails to parse and makes the whole list invalid.
            foreach (string part in ids.Split(','))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id))
                {
                    return null;
                }
                // Each ID is re-formatted from the parsed int, so only the digits and optional
                // minus sign of int.ToString reach the SQL. Duplicate IDs are kept.
                list.Add(id.ToString());
            }
            return string.Join(",", list.ToArray());
        }
    }
}
