/*
 * Wraps ADO.NET calls against SQL Server as static helpers that run one SQL statement or stored
 * procedure and return a row count, scalar, DataSet, DataTable, data reader or XmlReader. Each
 * public Execute method builds a fresh SqlCommand, hands it to PrepareCommand to open the
 * connection and attach the text, type, optional transaction and parameters, runs it, then clears
 * the command's parameter list. Overloads differ in who owns the connection: a connection string
 * means the helper opens and disposes its own connection, while a SqlConnection or SqlTransaction
 * argument leaves the connection open for the caller. The only shared state is the configured
 * connection string and a synchronized parameter cache.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Data.Common;
using System.Xml;

namespace MeltaRo.DBUtility
{
        /// <summary>
        /// Static-only helper: the shared state is the connection string read once from appSettings
        /// key "SQLConnString" (null if the key is absent) and a Hashtable wrapped by
        /// Hashtable.Synchronized, so concurrent CacheParameters writes from several threads do not
        /// corrupt it.
        /// </summary>
        public class MeltaRoDB
        {
            //数据连接字符串
            public static readonly string ConnectionString = ConfigurationSettings.AppSettings["SQLConnString"];
            // 参数缓存
            private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());
            //执行一个sql语句..不返回结果集
            public static int ExecuteNonQuery(string cmdText)
            {
                // Runs raw text with the default CommandType.Text and no parameters on the
                // configured connection string; there is no way to pass values here, so any values
                // must already be in cmdText.
                using (SqlConnection connection = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(cmdText, connection))
                    {
                        // The connection is opened only after the command is built, and both using
                        // blocks close it even when ExecuteNonQuery throws.
                        connection.Open();
                        // ADO.NET returns the rows affected by INSERT, UPDATE and DELETE, and -1
                        // for other statements or when the batch runs with SET NOCOUNT ON.
                        return cmd.ExecuteNonQuery();
                    }
                }
            }

            #region ExecuteNonQuery
            /// <summary>
            /// 执行Sql语句--(返回受影响的行数)
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">i执行的SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>运行结果-执行成功返回-1</returns>
            public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();

                // No explicit Open here: PrepareCommand opens the connection, and the using block
                // disposes and closes it after the return value is captured.
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    int val = cmd.ExecuteNonQuery();
                    // Clearing detaches the caller's SqlParameter objects from this command; a
                    // SqlParameter can belong to only one command's collection at a time, so
                    // without this the same parameters could not be added to another command.
                    cmd.Parameters.Clear();
                    return val;
                }
            }
            /// <summary>
            /// 执行Sql语句--(返回受影响的行数)
            /// </summary>
            /// <param name="connection">连接字符串</param>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">i执行的SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>运行结果</returns>
            public static int ExecuteNonQuery(SqlConnection connection, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();

                // The caller's connection is opened by PrepareCommand if it is not already open
                // and is never closed here, so the caller remains responsible for disposing it.
                PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }

            /// <summary>
            /// 执行Sql语句--(返回受影响的行数)
            /// </summary>
            /// <param name="trans">Sql事物</param>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">i执行的SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>运行结果-执行成功返回-1</returns>
            public static int ExecuteNonQuery(SqlTransaction trans, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();

                // The command runs on the transaction's own connection and is enlisted in that
                // transaction, so its changes commit or roll back with the caller's other work.
                PrepareCommand(cmd, trans.Connection, trans, cmdType, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
            #endregion



            #region 执行包含多条命令的SQL
            /// <summary>
            /// 执行包含多条命令的SQL
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="cmdText">sql语句(包含多条命令的SQL)</param>
            /// <param name="splitter">分隔符</param>
            public static void ExecuteCommandWithSplitter(string connectionString, string cmdText, string splitter)
            {
                // Walks cmdText fragment by fragment. Example with splitter "\r\nGO\r\n" (6 chars)
                // and text "A\r\nGO\r\nB" (8 chars): start 0 finds end 1, runs "A", start becomes
                // 7; IndexOf then returns -1, length is 8-7=1, runs "B" and stops.
                int start = 0;
                while (true)
                {
                    int end = cmdText.IndexOf(splitter, start);
                    // When no further splitter is found, end is -1 and the fragment runs to the
                    // end of the text; otherwise it stops just before the splitter.
                    int length = (end >= start ? end : cmdText.Length) - start;
                    // 当前执行的sql  
                    string cmd = cmdText.Substring(start, length);
                    // Blank or whitespace-only fragments, such as those between two consecutive
                    // splitters, are skipped rather than sent to the server.
                    if (cmd.Trim().Length > 0)
                    {
                        // Each fragment runs on its own new connection with no shared transaction,
                        // so if a later fragment throws, the fragments already executed stay
                        // applied and the remaining ones are not run.
                        ExecuteNonQuery(connectionString, CommandType.Text, cmd);
                    }
                    if (end == -1)
                    {
                        break;
                    }
                    // Skips past the splitter itself; if the text ends exactly with a splitter,
                    // start reaches the text length and the loop stops without running an empty
                    // fragment.
                    start = end + splitter.Length;
                    if (start >= cmdText.Length)
                    {
                        break;
                    }
                }
            }
            /// <summary>
            /// 执行包含GO语句的SQL调用
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="cmdText">SQL语句</param>
            public static void ExecuteCommandWithSplitter(string connectionString, string cmdText)
            {
                // The match is exact and case-sensitive: GO must stand on its own line with CRLF
                // on both sides, so a lowercase "go", LF-only line endings or a GO on the first or
                // last line is not treated as a separator.
                ExecuteCommandWithSplitter(connectionString, cmdText, "\r\nGO\r\n");
            }
            #endregion

            #region ExecuteDataset执行数据返回数据集
            /// <summary>
            /// 执行数据返回数据集
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>数据集</returns>
            public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                // Allows up to 60 seconds for the query instead of SqlCommand's 30-second default.
                cmd.CommandTimeout = 60;
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                    SqlDataAdapter da = new SqlDataAdapter(cmd);

                    DataSet ds = new DataSet();
                    // Fill adds one DataTable to the DataSet for each result set the command
                    // returns, in order, so a batch of two SELECTs yields ds.Tables[0] and
                    // ds.Tables[1].
                    da.Fill(ds);
                    cmd.Parameters.Clear();
                    return ds;
                }
            }
            /// <summary>
            /// 执行数据返回数据集
            /// </summary>
            /// <param name="connection">连接字符串</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>数据集</returns>
            public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandTimeout = 60;
                // PrepareCommand opens the caller's connection if needed and it stays open after
                // Fill returns, because the connection was open before the adapter ran.
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                SqlDataAdapter da = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();
                da.Fill(ds);
                cmd.Parameters.Clear();
                return ds;
            }
            /// <summary>
            /// 执行数据返回数据集
            /// </summary>
            /// <param name="transaction">Sql事物</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>数据集</returns>
            public static DataSet ExecuteDataset(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandTimeout = 60;
                // Runs inside the caller's transaction on its connection; reading within the
                // transaction sees that transaction's uncommitted changes.
                PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
                SqlDataAdapter da = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();
                da.Fill(ds);
                cmd.Parameters.Clear();
                return ds;
            }
            #endregion ExecuteDataset


            #region ExecuteDataTable执行数据返回单表
            /// <summary>
            /// 执行数据返回数据集
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>数据集</returns>
            public static DataTable ExecuteDataTable(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                // Unlike the other overloads in this region, no CommandTimeout is set here, so
                // this overload keeps SqlCommand's default 30-second timeout.
                SqlCommand cmd = new SqlCommand();

                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                    SqlDataAdapter da = new SqlDataAdapter(cmd);

                    // The returned table is always named "Area"; the other ExecuteDataTable
                    // overloads return unnamed tables. If the command returns several result sets,
                    // only the first is loaded into this single table.
                    DataTable dt = new DataTable("Area");
                    da.Fill(dt);
                    cmd.Parameters.Clear();
                    return dt;
                }
            }
            /// <summary>
            /// 执行数据返回数据集
            /// </summary>
            /// <param name="connection">连接字符串</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>数据集</returns>
            public static DataTable ExecuteDataTable(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandTimeout = 60;
                // Leaves the caller's connection open after the fill; the caller must close it.
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                SqlDataAdapter da = new SqlDataAdapter(cmd);

                DataTable dt = new DataTable();
                da.Fill(dt);
                cmd.Parameters.Clear();
                return dt;
            }
            /// <summary>
            /// 执行数据返回数据集
            /// </summary>
            /// <param name="transaction">Sql事物</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>数据集</returns>
            public static DataTable ExecuteDataTable(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandTimeout = 60;
                // Uses the transaction's connection so the read participates in the caller's
                // transaction.
                PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
                SqlDataAdapter da = new SqlDataAdapter(cmd);

                DataTable dt = new DataTable();
                da.Fill(dt);
                cmd.Parameters.Clear();
                return dt;
            }
            #endregion ExecuteDataTable


            #region ExecuteReader
            /// <summary>
            /// 创建 SqlDataReader 对象
            /// </summary>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>SqlDataReader 对象</returns>
            public static SqlDataReader ExecuteReader(CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                // The connection is not in a using block because it must stay open while the
                // caller reads; ownership passes to the returned reader.
                SqlConnection conn = new SqlConnection(ConnectionString);

                try
                {
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    // CloseConnection makes disposing or closing the reader also close this
                    // connection, so the caller must dispose the reader to release it.
                    SqlDataReader returnReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    cmd.Parameters.Clear();
                    return returnReader;
                }
                catch
                {
                    // If opening or executing fails, no reader exists to close the connection, so
                    // it is closed here before the exception is rethrown unchanged.
                    conn.Close();
                    throw;
                }
            }
            /// <summary>
            /// 创建 SqlDataReader 对象
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>SqlDataReader 对象</returns>
            public static SqlDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                // Same lifetime rules as the overload above, but with a caller-supplied connection
                // string instead of the configured one.
                SqlCommand cmd = new SqlCommand();
                SqlConnection conn = new SqlConnection(connectionString);

                try
                {
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    SqlDataReader returnReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    cmd.Parameters.Clear();
                    return returnReader;
                }
                catch
                {
                    conn.Close();
                    throw;
                }
            }
            #endregion REader

            #region ExecuteScalar
            /// <summary>
            /// 执行命令，返回第一行第一列
            /// </summary>
            /// <param name="connectionString">连接字符串</param>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">SQL语句</param>
            /// <param name="commandParameters">参数</param>     
            /// <returns>返回执行结果的首行首列</returns>
            public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();

                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    // ExecuteScalar returns null when the command returns no rows and DBNull.Value
                    // when the first column of the first row is NULL, so callers must check for
                    // both.
                    object val = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                    return val;
                }
            }
            /// <summary>
            /// 执行命令，返回第一行第一列
            /// </summary>
            /// <param name="connection">连接</param>
            /// <param name="cmdType">CommandType</param>
            /// <param name="cmdText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>返回执行结果的首行首列</returns>
            public static object ExecuteScalar(SqlConnection connection, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();

                // The caller's connection is opened if necessary and left open after the scalar is
                // read.
                PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
            #endregion End ExecuteScalar 方法

            /// <summary>
            /// 使用提供的参数创建SqlCommand命令
            /// </summary>
            /// <param name="cmd">SqlCommand 命令</param>
            /// <param name="conn">已经存在的数据库连接</param>
            /// <param name="trans">SqlTransaction事务</param>
            /// <param name="cmdType">命令类型例如 存储过程或T-SQL</param>
            /// <param name="cmdText">存储过程名称或T-SQL语句</param>
            /// <param name="cmdParms">执行命令所需的参数</param>
            private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
            {

                // A connection that is already open is reused as is, which lets the SqlConnection
                // and SqlTransaction overloads run several commands on one connection.
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                cmd.Connection = conn;
                cmd.CommandText = cmdText;

                // Only assigned when present, so commands built from a connection string run
                // outside any transaction.
                if (trans != null)
                    cmd.Transaction = trans;

                cmd.CommandType = cmdType;

                // A null parameter array is allowed and simply adds no parameters; the
                // SqlParameter objects themselves are added, not copies.
                if (cmdParms != null)
                {
                    foreach (SqlParameter parm in cmdParms)
                        cmd.Parameters.Add(parm);
                }
            }

            #region 执行带参数的SQL语句
            #region ExecuteXmlReader
            /// <summary>
            /// 执行数据返回XML
            /// </summary>
            /// <param name="connection">连接字符串</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>XmlReader</returns>
            public static System.Xml.XmlReader ExecuteXmlReader(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandTimeout = 60;
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                // The connection has no CloseConnection behavior here, so it stays open while the
                // XmlReader is read and afterwards; the command text must produce XML, for example
                // a FOR XML query.
                System.Xml.XmlReader retval = cmd.ExecuteXmlReader();
                cmd.Parameters.Clear();
                return retval;
            }
            /// <summary>
            /// 执行数据返回XML
            /// </summary>
            /// <param name="transaction">Sql事物</param>
            /// <param name="commandType">CommandType</param>
            /// <param name="commandText">SQL语句</param>
            /// <param name="commandParameters">参数</param>
            /// <returns>XmlReader</returns>
            public static System.Xml.XmlReader ExecuteXmlReader(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandTimeout = 60;
                PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
                // The XmlReader is read on the transaction's connection, which cannot run other
                // commands until the reader is closed.
                System.Xml.XmlReader retval = cmd.ExecuteXmlReader();
                cmd.Parameters.Clear();
                return retval;
            }
            #endregion ExecuteXmlReader

            #region 缓存参数

            /// <summary>
            /// 存储存储过程参数
            /// </summary>
            /// <param name="cacheKey">参数缓存KEY</param>
            /// <param name="commandParameters">缓存的参数序列</param>
            public static void CacheParameters(string cacheKey, params SqlParameter[] commandParameters)
            {
                // Stores the array reference itself under the key, replacing any earlier entry;
                // later changes to the caller's array or its parameters are therefore seen by
                // everyone reading this key.
                parmCache[cacheKey] = commandParameters;
            }

            /// <summary>
            /// 取存储过程参数
            /// </summary>
            /// <param name="cacheKey">参数缓存KEY</param>
            /// <returns>缓存的参数序列</returns>
            public static SqlParameter[] GetCachedParameters(string cacheKey)
            {
                // A missing key yields null from the Hashtable, which is returned as is, so
                // callers must build and cache the parameters on first use.
                SqlParameter[] cachedParms = (SqlParameter[])parmCache[cacheKey];

                if (cachedParms == null)
                    return null;

                SqlParameter[] clonedParms = new SqlParameter[cachedParms.Length];

                for (int i = 0, j = cachedParms.Length; i < j; i++)
                    clonedParms[i] = (SqlParameter)((ICloneable)cachedParms[i]).Clone();

                return clonedParms;
            }

            #endregion
            #endregion 查询带参数的SQL语句


            #region 默认连接与参数
            /// <summary>
            /// Shortcuts for the overloads above that use the configured connection string and so
            /// open and close their own connection per call.
            /// </summary>
            public static int ExecuteNonQuery(CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                return ExecuteNonQuery(ConnectionString, cmdType, cmdText, commandParameters);
            }

            public static object ExecuteScalar(CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
            {
                return ExecuteScalar(ConnectionString, cmdType, cmdText, commandParameters);
            }

            public static DataSet ExecuteDataset(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                return ExecuteDataset(ConnectionString, commandType, commandText, commandParameters);
            }

            /// <summary>
            /// Delegates to the connection-string overload, so the result table is named "Area" and
            /// uses the default command timeout.
            /// </summary>
            public static DataTable ExecuteDataTable(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
            {
                return ExecuteDataTable(ConnectionString, commandType, commandText, commandParameters);
            }

            /// <summary>
            /// 生成输入参数
            /// </summary>
            public static SqlParameter AddInParam(string paramName, SqlDbType dbType, int size, object value)
            {
                SqlParameter param = new SqlParameter(paramName, dbType, size);
                // A C# null is turned into DBNull.Value because ADO.NET treats a parameter whose
                // Value is null as not supplied, whereas DBNull.Value sends SQL NULL.
                param.Value = value ?? DBNull.Value;
                return param;
            }

            /// <summary>
            /// 生成输出参数
            /// </summary>
            public static SqlParameter AddOutParam(string paramName, SqlDbType dbType, int size)
            {
                SqlParameter param = new SqlParameter(paramName, dbType, size);
                // No value is set; after the command has run, the server's value is read from
                // param.Value, which is DBNull.Value if the procedure left it NULL.
                param.Direction = ParameterDirection.Output;
                return param;
            }

            /// <summary>
            /// 生成带精度的输入参数（如 Decimal 18,2）
            /// </summary>
            public static SqlParameter AddInParam(string paramName, SqlDbType dbType, int precision, int scale, object value)
            {
                SqlParameter param = new SqlParameter(paramName, dbType);
                // The casts to byte are unchecked by default, so values above 255 wrap, for
                // example 300 becomes 44; pass the SQL Server precision and scale, such as 18 and
                // 2 for decimal(18,2).
                param.Precision = (byte)precision;
                param.Scale = (byte)scale;
                param.Value = value ?? DBNull.Value;
                return param;
            }

            /// <summary>
            /// 生成带精度的输出参数（如 Decimal 18,2）
            /// </summary>
            public static SqlParameter AddOutParam(string paramName, SqlDbType dbType, int precision, int scale)
            {
                // Same precision and scale handling as the input version, with the value filled in
                // by the server after execution.
                SqlParameter param = new SqlParameter(paramName, dbType);
                param.Precision = (byte)precision;
                param.Scale = (byte)scale;
                param.Direction = ParameterDirection.Output;
                return param;
            }
            #endregion

            #region 通用分页

            #region 获取分页数据
            /// <summary>
            /// 获取分页数据
            /// </summary>
            /// <param name="spName">分页存储过程名称</param>
            /// <param name="selectList">查询字段</param>
            /// <param name="tablename">表名</param>
            /// <param name="keyid">主键字段</param>
            /// <param name="strWhere">查询条件</param>
            /// <param name="sortName">排序字段</param>
            /// <param name="sortOrder">排序方式：desc或者asc</param>
            /// <param name="pageNo">当前页码</param>
            /// <param name="pageSize">每页记录数</param>
            /// <param name="rows">记录总数</param>
            /// <returns>结果数据集</returns>
            public static DataTable GetDataByPager(string spName, string selectList, string tablename, string keyid, string strWhere, string sortName, string sortOrder, int pageNo, int pageSize, ref int rows)
            {
                string spString = spName;
                // An empty condition becomes "1=1" so the procedure always receives a valid
                // predicate; only the exact empty string is replaced, so null or whitespace passes
                // through unchanged.
                string wherestr = strWhere == "" ? "1=1" : strWhere;
                // The ORDER BY clause is built by concatenation, for example sortName "AddTime"
                // and sortOrder "desc" give " ORDER BY AddTime desc", and is passed to the
                // procedure as text in @sort.
                string sortstr = " ORDER BY " + sortName + " " + sortOrder;

                #region 参数s        
                // Parameters are matched to the stored procedure by name, and the fixed sizes cap
                // each text value: with an explicit Size, ADO.NET truncates longer input strings,
                // so a table name over 50 characters or a condition over 4000 is cut off.
                SqlParameter[] Params = new SqlParameter[]{
                                                new SqlParameter("@pagerows", SqlDbType.Int),
                                                new SqlParameter("@pageindex", SqlDbType.Int),
                                                new SqlParameter("@tab", SqlDbType.NVarChar,50),
                                                new SqlParameter("@keyid", SqlDbType.NVarChar,50),
                                                new SqlParameter("@total", SqlDbType.NVarChar,4000),
                                                new SqlParameter("@sort", SqlDbType.NVarChar,50),
                                                new SqlParameter("@kid", SqlDbType.NVarChar,400),
                                                new SqlParameter("@tt", SqlDbType.NVarChar,50),
                                                new SqlParameter("@rows", SqlDbType.Int)
                                            };
                // Page size and page number are passed through unchanged; whether pages count from
                // 0 or 1 is decided by the stored procedure.
                Params[0].Value = pageSize;
                Params[1].Value = pageNo;

                Params[2].Value = tablename;
                Params[3].Value = keyid;
                Params[4].Value = wherestr;
                Params[5].Value = sortstr;
                Params[6].Value = selectList;
                // @tt is always set to "*" and @kid carries the caller's field list, so the
                // selected columns come from selectList.
                Params[7].Value = "*";
                // @rows receives the total record count from the procedure so the caller can
                // compute the number of pages.
                Params[8].Direction = ParameterDirection.Output;

                #endregion
                // Runs on the configured connection string through the overload that names the
                // table "Area" and opens and closes its own connection.
                DataTable result = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, spString, Params);
                // ExecuteDataTable cleared the command's parameter collection, but the Params
                // array still holds the same objects, so the output value is readable here;
                // Convert.ToInt32 gives 0 for a null Value and throws if the procedure returned
                // DBNull.
                rows = Convert.ToInt32(Params[8].Value);
                return result;
            }
            #endregion

            #endregion

        }  
}
