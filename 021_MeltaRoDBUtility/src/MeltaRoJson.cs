/*
 * Converts objects, data readers and data tables to and from JSON text. Serialize and Deserialize
 * go through DataContractJsonSerializer. The four reader and table methods build the text by hand,
 * escaping each cell value by doubling backslashes, escaping double quotes and turning line breaks
 * into <br/>. DrtToJSON and DtToJSON wrap the rows in an object keyed by a table name. GridJSON
 * and AutoGridJSON return comma-joined row objects with no enclosing brackets, each keyed by the
 * chosen id column.
 */
namespace MeltaRo.DBUtility
{
    using System.IO;
    using System.Text;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.Serialization.Json;
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// MeltaRoJson 的摘要说明
    /// </summary>
    public class MeltaRoJson
    {
        /// <summary> 
        /// JSON序列化 
        /// </summary> 
        public static string Serialize<T> (T obj)
        {
            // The serializer is built for the runtime type of obj rather than T, so a derived
            // object is written with its own data members. A null obj throws here.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            serializer.WriteObject(ms, obj);
            // The serializer writes UTF-8, so the bytes are decoded as UTF-8.
            string retVal = Encoding.UTF8.GetString(ms.ToArray());
            return retVal;
        }

        /// <summary> 
        /// JSON反序列化 
        /// </summary> 
        public static T Deserialize<T> (string json)
        {
            // An instance is created only to learn the type to read, so a class T needs a
            // parameterless constructor. The instance is then replaced by the one the serializer
            // reads.
            T obj = Activator.CreateInstance<T>();
            // The text is handed over as UTF-16 bytes; the serializer's JSON reader detects UTF-16
            // as well as UTF-8.
            MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(json));
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            obj = (T)serializer.ReadObject(ms);
            ms.Close();
            return obj;
        }


        /// <summary>
        /// 数据读取器转Json
        /// </summary>
        /// <param name="dr">阅读器</param>
        /// <param name="strTableName">表名</param>
        /// <returns>Json形式的字符串</returns>
        public static string DrtToJSON (SqlDataReader dr, string strTableName)
        {
            StringBuilder strSb = new StringBuilder();
            strSb.Append("{\"");
            strSb.Append(strTableName);
            strSb.Append("\":[");
            // haveRow decides whether there is a trailing comma to remove. With no rows the result
            // is {"name":[]}.
            bool haveRow = false;
            // If reading throws, the reader is closed and the exception is not passed on. The text
            // built so far is still closed with ']}' and returned.
            try
            {
                while (dr.Read())
                {
                    haveRow = true;
                    strSb.Append("{");
                    int i = 0;
                    // A comma follows every field but the last, so no row object ends with a
                    // comma.
                    while (i < dr.FieldCount)
                    {
                        strSb.Append("\"");
                        strSb.Append(dr.GetName(i));
                        strSb.Append("\":\"");
                        strSb.Append(dr.GetValue(i).ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>"));
                        if (i == dr.FieldCount - 1)
                            strSb.Append("\"");
                        else
                            strSb.Append("\",");
                        i++;
                    }
                    strSb.Append("},");
                }
                dr.Close();
                if (haveRow == true)
                {
                    strSb.Remove(strSb.Length - 1, 1);
                }
            }
            catch
            {
                dr.Close();
            }
            strSb.Append("]");
            strSb.Append("}");
            return strSb.ToString();
        }
        /// <summary>
        /// 数据表转Json
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <returns>Json形式的字符串</returns>
        public static string DtToJSON (DataTable dt)
        {
            StringBuilder jsonSb = new StringBuilder();
            jsonSb.Append("{\"");
            // The array is keyed by the table's TableName, written without escaping.
            jsonSb.Append(dt.TableName.ToString());
            jsonSb.Append("\":[");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonSb.Append("{");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonSb.Append("\"");
                    jsonSb.Append(dt.Columns[j].ColumnName);
                    jsonSb.Append("\":\"");
                    jsonSb.Append(dt.Rows[i][j].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>"));
                    if (j == dt.Columns.Count - 1)
                        jsonSb.Append("\"");
                    else
                        jsonSb.Append("\",");
                }
                // The separator is chosen by index, so no trailing comma needs removing, and an
                // empty table gives {"name":[]}.
                if (i == dt.Rows.Count - 1)
                {
                    jsonSb.Append("}");
                }
                else
                {
                    jsonSb.Append("},");
                }
            }
            jsonSb.Append("]");
            jsonSb.Append("}");
            return jsonSb.ToString();
        }

        /// <summary>
        /// 将数据集简单的转换成Json格式:{"id":"value","value":"value"}
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="keyColumns">要作为ID的列</param>
        /// <returns></returns>
        public static string GridJSON (DataTable dt, string keyColumns)
        {
            StringBuilder jsonSb = new StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // keyColumns must name a column of dt, because the row is indexed by it. Its value
                // becomes 'id' and is repeated under its own column name in the loop below.
                jsonSb.Append("{\"id\":\"" + dt.Rows[i][keyColumns].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>") + "\",");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonSb.Append("\"");
                    jsonSb.Append(dt.Columns[j].ColumnName);
                    jsonSb.Append("\":\"");
                    jsonSb.Append(dt.Rows[i][j].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>"));
                    if (j == dt.Columns.Count - 1)
                        jsonSb.Append("\"");
                    else
                        jsonSb.Append("\",");
                }
                if (i == dt.Rows.Count - 1)
                {
                    jsonSb.Append("}");
                }
                else
                {
                    jsonSb.Append("},");
                }
            }
            // Rows are joined by commas without surrounding brackets, for example
            // {"id":"7","Id":"7","Name":"li"},{...}. An empty table gives an empty string.
            return jsonSb.ToString();
        }

        /// <summary>
        /// 将数据集转换成自动生成Json列格式:{"id":"value","cell":["value1","value2",...]}
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="keyColumns"></param>
        /// <returns></returns>
        public static string AutoGridJSON (DataTable dt, string keyColumns)
        {
            StringBuilder jsonSb = new StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each row gives its key as 'id' and puts every column value, in column order and
                // without names, in the 'cell' array.
                jsonSb.Append("{\"id\":\"" + dt.Rows[i][keyColumns].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>") + "\",\"cell\":[");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonSb.Append("\"");
                    jsonSb.Append(dt.Rows[i][j].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "<br/>").Replace("\n", "<br/>"));

                    if (j == dt.Columns.Count - 1)
                        jsonSb.Append("\"");
                    else
                        jsonSb.Append("\",");
                }
                // The last row closes with ']}' and the others with ']},', so the rows form a
                // comma-separated list with no outer brackets.
                if (i == dt.Rows.Count - 1)
                {
                    jsonSb.Append("]}");
                }
                else
                {
                    jsonSb.Append("]},");
                }
            }
            return jsonSb.ToString();
        }
    }
}
