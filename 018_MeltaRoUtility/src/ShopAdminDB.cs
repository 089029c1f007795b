/*
 * Maps back-office administrator and supplier accounts in the ShopAdmin table to ShopAdminDetail
 * objects and back, using parameterized SQL text and one login procedure. The two lookups build
 * the object field by field from a reader, mixing column ordinals with name-based reads through
 * Utils helpers, and return null when no row matches. Insert, update and delete pass every field
 * as a parameter and return the affected row count. Exceptions from MeltaRoDB are not caught here
 * and reach the caller.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ShopAdminDB数据访问类
    /// </summary>
    public class ShopAdminDB
    {
        public static ShopAdminDetail GetShopAdminDetail(int id)
        {
            SqlParameter[] parms = { MeltaRoDB.AddInParam("@id", SqlDbType.Int, 4, id) };
            // The SELECT column order fixes the ordinals read below: 1 username, 2 password, 3
            // flag, 5 supplierid, 10 addtime.
            string commandText = "SELECT id,username,password,flag,power,supplierid,realname,phone,email,status,addtime" +
                                 " FROM " + " ShopAdmin" + " WHERE id = @id";
            SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.Text, commandText, parms);
            // Read returns false for an unknown id, and the method then returns null. The reader
            // is closed on both paths before returning.
            if (dr.Read())
            {
                var shopAdminDetail = new ShopAdminDetail();
                shopAdminDetail.ID = id;
                shopAdminDetail.Username = dr.GetString(1);
                shopAdminDetail.Password = dr.GetString(2);
                // Flag is true only when the column's text is "1". Power, RealName, Phone and
                // Email fall back to an empty string, and Status to 0, through the defaults passed
                // to the Utils helpers.
                shopAdminDetail.Flag = dr.GetValue(3).ToString() == "1";
                shopAdminDetail.Power = Utils.GetDbStringValue(dr["Power"], "");
                shopAdminDetail.SupplierID = dr.GetInt32(5);
                shopAdminDetail.RealName = Utils.GetDbStringValue(dr["RealName"], "");
                shopAdminDetail.Phone = Utils.GetDbStringValue(dr["Phone"], "");
                shopAdminDetail.Email = Utils.GetDbStringValue(dr["Email"], "");
                shopAdminDetail.Status = Utils.GetDbIntValue(dr["Status"], 0);
                shopAdminDetail.AddTime = dr.GetDateTime(10);

                dr.Close();
                return shopAdminDetail;
            }
            else
            {
                dr.Close();
                return null;
            }
        }

        /// <summary>
        /// 根据用户名密码获取后台用户或供应商实体
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>【后台用户实体】</returns>
        public static ShopAdminDetail GetShopAdminDetail(string username, string password)
        {
            SqlParameter[] parms =
                {
                    MeltaRoDB.AddInParam("@username", SqlDbType.VarChar, 20, username),
                    MeltaRoDB.AddInParam("@password", SqlDbType.VarChar, 20, password)
                };
            // The procedure receives the username and password and returns the matching row.
            // Because ordinals 3, 5 and 10 are read below, its result must keep the same column
            // positions as the SELECT in the id overload.
            SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.StoredProcedure, "XpProc_SupplierLogin_Select",
                                                      parms);
            if (dr.Read())
            {
                var shopAdminDetail = new ShopAdminDetail();
                // Here ID comes from the row, and Password is never assigned, so the returned
                // object carries no password.
                shopAdminDetail.ID = dr.GetInt32(0);
                shopAdminDetail.Username = dr.GetString(1);
                shopAdminDetail.Flag = dr.GetValue(3).ToString() == "1";
                shopAdminDetail.Power = Utils.GetDbStringValue(dr["Power"], "");
                shopAdminDetail.SupplierID = dr.GetInt32(5);
                shopAdminDetail.RealName = Utils.GetDbStringValue(dr["RealName"], "");
                shopAdminDetail.Phone = Utils.GetDbStringValue(dr["Phone"], "");
                shopAdminDetail.Email = Utils.GetDbStringValue(dr["Email"], "");
                shopAdminDetail.Status = Utils.GetDbIntValue(dr["Status"], 0);
                shopAdminDetail.AddTime = dr.GetDateTime(10);

                dr.Close();
                return shopAdminDetail;
            }

            dr.Close();
            // No matching row returns null, after the reader has been closed.
            return null;
        }

        /// <summary>
        /// 得到后台管理员集合列表
        /// </summary>
        /// <returns></returns>
        public static SqlDataReader GetShopAdmins()
        {
            // Selects every column ordered by ID and returns the reader still open, so the caller
            // must close it.
            string commandText = "SELECT * FROM " + "ShopAdmin" + " ORDER BY ID ";
            return MeltaRoDB.ExecuteReader(CommandType.Text, commandText);
        }

        /// <summary>
        /// 插入一个后台管理员
        /// </summary>
        /// <param name="shopAdminDetail"></param>
        /// <returns></returns>
        public static int AddShopAdmin(ShopAdminDetail shopAdminDetail)
        {
            // The id is not part of the insert. Flag, a bool, is sent as TinyInt.
            SqlParameter[] parms =
                {
                    MeltaRoDB.AddInParam("@username", SqlDbType.VarChar, 20, shopAdminDetail.Username),
                    MeltaRoDB.AddInParam("@password", SqlDbType.VarChar, 20, shopAdminDetail.Password),
                    MeltaRoDB.AddInParam("@flag", SqlDbType.TinyInt, 1, shopAdminDetail.Flag),
                    MeltaRoDB.AddInParam("@power", SqlDbType.VarChar, 1000, shopAdminDetail.Power),
                    MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 0, shopAdminDetail.SupplierID),
                    MeltaRoDB.AddInParam("@realname", SqlDbType.VarChar, 100, shopAdminDetail.RealName),
                    MeltaRoDB.AddInParam("@phone", SqlDbType.VarChar, 20, shopAdminDetail.Phone),
                    MeltaRoDB.AddInParam("@email", SqlDbType.VarChar, 50, shopAdminDetail.Email),
                    MeltaRoDB.AddInParam("@status", SqlDbType.Int, 1, shopAdminDetail.Status),
                    MeltaRoDB.AddInParam("@addtime", SqlDbType.DateTime, 0, shopAdminDetail.AddTime)
                };
            string commandText =
                "insert into ShopAdmin(username,password,flag,power,supplierid,realname,phone,email,status,addtime) values (@username,@password,@flag,@power,@supplierid,@realname,@phone,@email,@status,@addtime)";
            // Returns the affected row count, which is 1 on success, rather than the new id.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, commandText, parms);
        }

        public static int UpdateShopAdmin(int id, ShopAdminDetail shopAdminDetail)
        {
            // The row is chosen by the id argument, not by shopAdminDetail.ID.
            SqlParameter[] parms =
                {
                    MeltaRoDB.AddInParam("@id", SqlDbType.Int, 4, id),
                    MeltaRoDB.AddInParam("@username", SqlDbType.VarChar, 20, shopAdminDetail.Username),
                    MeltaRoDB.AddInParam("@password", SqlDbType.VarChar, 20, shopAdminDetail.Password),
                    MeltaRoDB.AddInParam("@flag", SqlDbType.TinyInt, 1, shopAdminDetail.Flag),
                    MeltaRoDB.AddInParam("@power", SqlDbType.VarChar, 1000, shopAdminDetail.Power),
                    MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 0, shopAdminDetail.SupplierID),
                    MeltaRoDB.AddInParam("@realname", SqlDbType.VarChar, 100, shopAdminDetail.RealName),
                    MeltaRoDB.AddInParam("@phone", SqlDbType.VarChar, 20, shopAdminDetail.Phone),
                    MeltaRoDB.AddInParam("@email", SqlDbType.VarChar, 50, shopAdminDetail.Email),
                    MeltaRoDB.AddInParam("@status", SqlDbType.Int, 1, shopAdminDetail.Status),
                    MeltaRoDB.AddInParam("@addtime", SqlDbType.DateTime, 0, shopAdminDetail.AddTime)
                };
            // Overwrites every column, including password and addtime, so a caller changing one
            // field must pass the full current record.
            string commandText =
                "update ShopAdmin set username = @username,password = @password,flag = @flag,power = @power,supplierid = @supplierid,realname = @realname,phone = @phone,email = @email,status = @status,addtime = @addtime where id = @id";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, commandText, parms);
        }

        public static int DeleteShopAdmin(int id)
        {
            SqlParameter[] parms =
                {
                    MeltaRoDB.AddInParam("@id", SqlDbType.Int, 4, id)
                };
            string commandText = "delete from ShopAdmin where id = @id";
            // Returns 1 when the row existed and 0 otherwise.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, commandText, parms);
        }

        public static string GetShopAdminPassword(int id)
        {
            SqlParameter[] parms = { MeltaRoDB.AddInParam("@id", SqlDbType.Int, 4, id) };
            string commandText = "select password from ShopAdmin where id = @id";
            object dbValue = MeltaRoDB.ExecuteScalar(CommandType.Text, commandText, parms);
            // When the id is unknown, no value comes back, and "" is the fallback passed to
            // Utils.GetStrValue.
            return Utils.GetStrValue(dbValue, "");
        }
    }
}
