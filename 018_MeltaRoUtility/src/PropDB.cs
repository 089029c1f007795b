/*
 * Data access for properties and their value descriptions, run through the MeltaRoDB helper. Plain
 * inserts, updates, deletes and selects are written as parameterized SQL text. Property deletion,
 * value insertion and bulk sort updates call stored procedures instead. Those procedure calls
 * report back through two output parameters, an error flag and an error message, which are read
 * after execution and copied into the caller's ref arguments. Values arrive as PropDetail or
 * PropValueDetail entities, and reads come back as DataTables.
 */
using System.Data;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 属性数据访问类
    /// </summary>
    public class PropDB
    {
        /// <summary>
        /// 添加属性
        /// </summary>
        public static int AddProp(PropDetail prop)
        {
            // The new row's pid is not passed; the insert lists only pname, alias and remark, so
            // pid is left to the database.
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@pname",SqlDbType.VarChar,50,prop.pname),
                MeltaRoDB.AddInParam("@alias",SqlDbType.VarChar,50,prop.alias),
                MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,50,prop.remark)
            };

            string sql = "insert into prop (pname,alias,remark) values(@pname,@alias,@remark)";

            // The result is whatever MeltaRoDB.ExecuteNonQuery returns for the insert; no output
            // parameter carries the new pid back.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }

        /// <summary>
        /// 修改属性
        /// </summary>
        public static int UpdateProp(PropDetail prop)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@pid",SqlDbType.Int,4,prop.pid),
                MeltaRoDB.AddInParam("@pname",SqlDbType.VarChar,50,prop.pname),
                MeltaRoDB.AddInParam("@alias",SqlDbType.VarChar,50,prop.alias),
                MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,50,prop.remark)
            };

            // Only the row whose pid matches is changed; a pid that matches nothing updates no row
            // and raises no error here.
            string sql = "update prop set pname=@pname,alias=@alias,remark=@remark where pid=@pid";

            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }

        /// <summary>
        /// 删除属性
        /// </summary>
        /// <param name="pid">属性编号</param>
        public static void DeleteProp(int pid, ref int errorFlag, ref string errorMsg)
        {
            // The two output parameters must stay at indexes 0 and 1, because their values are
            // read back by position after the call.
            SqlParameter[] sqlParams = new SqlParameter[]{
                    MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
                    MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
                    MeltaRoDB.AddInParam("@pid", SqlDbType.Int, 4, pid)
            };

            // The return value is dropped; the outcome is known only from the output parameters
            // read below.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Prop_Delete", sqlParams);
            // Output values exist only after the procedure has run, so these reads must follow the
            // execute call; 0 and an empty string are the fallbacks passed to Utils.Parse.
            errorFlag = Utils.Parse<int>(sqlParams[0].Value, 0);
            errorMsg = Utils.Parse<string>(sqlParams[1].Value, "");
        }

        /// <summary>
        /// 添加属性描述
        /// </summary>
        public static void AddPropValue(PropValueDetail propValue, ref int errorFlag, ref string errorMsg)
        {
            // Unlike UpdatePropValue, adding a value goes through a stored procedure, and pid ties
            // the new description to its parent property.
            SqlParameter[] sqlParams = new SqlParameter[]{
                    MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
                    MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
                    MeltaRoDB.AddInParam("@vname",SqlDbType.VarChar,50,propValue.vname),
                    MeltaRoDB.AddInParam("@alias",SqlDbType.VarChar,50,propValue.alias),
                    MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,50,propValue.remark),
                    MeltaRoDB.AddInParam("@pid", SqlDbType.Int, 4, propValue.pid)
            };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PropValue_Add", sqlParams);
            errorFlag = Utils.Parse<int>(sqlParams[0].Value, 0);
            errorMsg = Utils.Parse<string>(sqlParams[1].Value, "");
        }

        /// <summary>
        /// 修改属性描述
        /// </summary>
        public static int UpdatePropValue(PropValueDetail propValue)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@vid",SqlDbType.Int,4,propValue.vid),
                MeltaRoDB.AddInParam("@vname",SqlDbType.VarChar,50,propValue.vname),
                MeltaRoDB.AddInParam("@alias",SqlDbType.VarChar,50,propValue.alias),
                MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,50,propValue.remark)
            };

            // pid is not among the updated columns, so this method cannot move an existing
            // description to another property.
            string sql = "update propvalue set vname=@vname,alias=@alias,remark=@remark where vid=@vid";

            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }

        /// <summary>
        /// 删除属性描述
        /// </summary>
        /// <param name="vid">属性描述ID</param>
        public static int DeletePropValue(int vid)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@vid",SqlDbType.Int,4,vid),
            };

            // Removes one description by vid with plain SQL and reports no error flag.
            string sql = "delete from propvalue where vid=@vid";

            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        /// <returns>属性Table：pid,pname,alias,remark</returns>
        public static DataTable GetProps()
        {
            // There are no parameters, so null is passed for the parameter array; rows come back
            // in ascending pid order.
            string sql = "select pid,pname,alias,remark from prop order by pid";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, null);
        }

        /// <summary>
        /// 获取属性描述
        /// </summary>
        /// <param name="pid">属性ID</param>
        /// <returns>属性描述Table:vid,vname,alias,remark,sort</returns>
        public static DataTable GetPropValue(int pid)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@pid",SqlDbType.Int,4,pid)
            };
            // Rows are ordered by the sort column ascending, the column that UpdatePropValueSort
            // rewrites.
            string sql = "select vid,vname,alias,remark,sort from propvalue where pid=@pid order by sort asc";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, paras);
        }

        /// <summary>
        /// 获取属性描述
        /// </summary>
        /// <param name="pid">属性ID</param>
        /// <returns>属性描述Table:vid,vname,alias,remark,sort</returns>
        public static DataTable GetPropValues(int pid)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@pid",SqlDbType.Int,4,pid)
            };
            string sql = "select vid,vname,alias,remark,sort from propvalue where pid=@pid order by sort asc";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, paras);
        }

        /// <summary>
        /// 批量重新设置属性描述排序
        /// </summary>
        public static void UpdatePropValueSort(string vids, string sorts, ref int errorFlag, ref string errorMsg)
        {
            // vids and sorts are passed as whole strings of up to 8000 characters; how they are
            // split and paired is left to the stored procedure.
            SqlParameter[] paras = new SqlParameter[]{
                    MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
                    MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
                    MeltaRoDB.AddInParam("@vids", SqlDbType.VarChar,8000,vids),
                    MeltaRoDB.AddInParam("@sorts", SqlDbType.VarChar,8000,sorts)
            };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PropValueSort_Update", paras);

            // These are read by position after the procedure runs, as in the other procedure calls
            // in this class.
            errorFlag = Utils.Parse<int>(paras[0].Value, 0);
            errorMsg = Utils.Parse<string>(paras[1].Value, "");
        }
    }
}
