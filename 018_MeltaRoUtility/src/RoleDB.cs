/*
 * Wraps role and role-permission storage. Each static method packs its arguments into SqlParameter
 * objects and hands them to MeltaRoDB, either for a stored procedure or for a parameterized
 * SELECT. The write methods share one pattern: two output parameters, errorFlag and errorMsg, sit
 * at the front of the array, the procedure runs, and their values are then copied into the
 * caller's ref arguments. The read methods return DataTables with roleid, rolename, remark and
 * status columns. GetRolePermission is the exception: its columns come from its stored procedure,
 * and it also reports the role name through an output parameter.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    /// <summary> 
    /// 角色数据访问类
    /// </summary>
    public class RoleDB
    {
        /// <summary>
        /// 添加一个角色
        /// </summary>
        public static void AddRole(string roleName, string remark, int status, ref int errorFlag, ref string errorMsg)
        {
            // The two output parameters must stay at indexes 0 and 1, because their results are
            // read back by position after the call. The declared sizes cap rolename and remark at
            // 50 characters and errorMsg at 200.
            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@rolename",SqlDbType.VarChar,50,roleName),
                                       MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,50,remark),
                                       MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status)
                                   };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Role_Add", parms);
            // Output values exist only after the procedure has run, so these reads must follow
            // ExecuteNonQuery. Whatever the caller passed in errorFlag and errorMsg is
            // overwritten; the incoming values are never sent.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }
        /// <summary>
        /// 修改一个角色
        /// </summary>
        public static void UpdateRole(int roleID, string roleName, string remark, int status, ref int errorFlag, ref string errorMsg)
        {
            // Same layout as AddRole, with @roleid added after the outputs, so the positions of
            // the two outputs do not shift.
            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@roleid",SqlDbType.Int,4,roleID),
                                       MeltaRoDB.AddInParam("@rolename",SqlDbType.VarChar,50,roleName),
                                       MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,50,remark),
                                       MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status)
                                   };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Role_Update", parms);
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }
        /// <summary>
        /// 删除一个角色
        /// </summary>
        public static void DeleteRole(int roleID, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] parms = {
                                       MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@roleid",SqlDbType.Int,4,roleID)
                                   };
            // The return value of ExecuteNonQuery is not used, so the outcome of the delete
            // reaches the caller only through errorFlag and errorMsg.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Role_Delete", parms);
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }
        /// <summary>
        /// 获取角色详细信息
        /// </summary>
        public static DataTable GetRoleDetail(int roleID)
        {
            // The ID is bound as a parameter. When no role has that ID, the returned table has its
            // columns but no rows.
            SqlParameter[] parms = { MeltaRoDB.AddInParam("@roleid", SqlDbType.Int, 4, roleID) };
            string sql = "select roleid,rolename,remark,status from role where roleid=@roleid";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 获取角色列表
        /// </summary> 
        public static DataTable GetRoles()
        {
            // Returns every role with no filter and no ORDER BY, so row order is whatever the
            // database yields.
            string sql = "select roleid,rolename,remark,status from role";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql);
        }
        /// <summary>
        /// 获得一个角色的权限列表
        /// </summary>
        public static DataTable GetRolePermission(int roleID, ref string roleName)
        {
            // The role name comes back through a 20-character output parameter, shorter than the
            // 50 characters AddRole accepts. It is read only after the result table has been
            // filled.
            SqlParameter[] parms = { 
                                       MeltaRoDB.AddOutParam("@rolename",SqlDbType.VarChar,20),
                                       MeltaRoDB.AddInParam("@roleid",SqlDbType.Int,4,roleID)
                                   };
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_RolePermission_Get", parms);
            roleName = Utils.Parse<string>(parms[0].Value, "");
            return dt;
        }
        /// <summary>
        /// 添加角色权限列表
        /// </summary>
        public static void AddRolePermission(int roleID, string addUser, string pids, ref int errorFlag, ref string errorMsg)
        {
            // All permission IDs travel as one pids string of up to 8000 characters, and splitting
            // it is left to XpProc_RolePermission_Add. Outputs are read by index as in the other
            // write methods.
            SqlParameter[] parms = { 
                                       MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                       MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                       MeltaRoDB.AddInParam("@roleid",SqlDbType.Int,4,roleID),
                                       MeltaRoDB.AddInParam("@adduser",SqlDbType.VarChar,50,addUser),
                                       MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,8000,pids)
                                   };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_RolePermission_Add", parms);
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }
    }
}
