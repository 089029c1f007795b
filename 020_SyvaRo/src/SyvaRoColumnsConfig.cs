/*
 * Reads a table's column schema and writes it out as the XML column file that SyvaRo turns into a
 * jqGrid colModel. GetColumnsList runs a select over the requested fields only to read the
 * result's schema, mapping each schema row to a SyvaRoColumns. BuildColModelXML places those
 * columns between a leading act column and a trailing blank one, choosing width, sorttype,
 * editrules and editability for each. The element and attribute names it writes are the ones
 * BuildColModel reads back, including IsIdentity, which keeps a column out of the grid.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Data.Common;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace SyvaRo
{
    #region 表格列对象
    /// <summary>
    /// 表格列对象
    /// </summary>
    class SyvaRoColumns
    {
        public string ColumnName { get; set; }
        public int ColumnSize { get; set; }
        /// <summary>
        /// Holds the CLR type name from the schema, such as System.Int32, which BuildColModelXML
        /// switches on.
        /// </summary>
        public string DataType { get; set; }
        public bool IsIdentity { get; set; }
    }
    #endregion

    #region 表格列配置
    /// <summary>
    /// 表格列配置
    /// </summary>
    class SyvaRoColumnsConfig
        {
            /// <summary>
            /// 获取指定表的列信息
            /// </summary>
            /// <param name="fields">字段名称，格式如：id,field1,field2</param>
            /// <param name="tableName">表名</param>
            /// <returns></returns>
            public List<SyvaRoColumns> GetColumnsList(string fields, string tableName)
            {
                List<SyvaRoColumns> list = new List<SyvaRoColumns>();
                SyvaRoColumns column;
                // The select list is the fields string verbatim, so "*" yields every column and a
                // list yields only those columns, in that order. Only GetSchemaTable is used and
                // no rows are read. The reader is closed before the schema rows are walked, which
                // the separate DataTable allows.
                SqlDataReader rdr = MeltaRoDB.ExecuteReader(CommandType.Text, "select " + fields + " from " + tableName);
                DataTable schemaTable = rdr.GetSchemaTable();
                rdr.Close();
                foreach (DataRow dataRow in schemaTable.Rows)
                {
                    column = new SyvaRoColumns();
                    column.ColumnName = dataRow["ColumnName"].ToString();
                    // Schema values are parsed from their string form; IsIdentity reads as True or
                    // False.
                    column.ColumnSize = int.Parse(dataRow["ColumnSize"].ToString());
                    column.DataType = dataRow["DataType"].ToString();
                    column.IsIdentity = bool.Parse(dataRow["IsIdentity"].ToString());
                    list.Add(column);
                }
                return list;
            }

            /// <summary>
            /// 获取指定表的列信息并生成列配置XML文件
            /// </summary>
            /// <param name="xmlDocPath">XML文件路径</param>
            /// <param name="fields">字段列表</param>
            /// <param name="tableName">表名</param>
            public void BuildColModelXML(string xmlDocPath,string fields,string tableName,bool edit)
            {
                List<SyvaRoColumns> list = GetColumnsList(fields, tableName);

                // XmlTextWriter creates or overwrites the file at xmlDocPath, so regenerating it
                // replaces any hand edits.
                XmlTextWriter xw = new XmlTextWriter(xmlDocPath, Encoding.UTF8);
                xw.Formatting = Formatting.Indented;
                xw.WriteStartDocument();
                xw.WriteStartElement("root");
                // The root records the fields and table the file was generated from; BuildColModel
                // reads only the columns elements.
                xw.WriteAttributeString("fields", fields);
                xw.WriteAttributeString("tableName", tableName);
                    //添加act操作列
                    xw.WriteStartElement("columns");
                        // The act column comes first. It is not a field, has a fixed label and
                        // width 10, and is never sortable.
                        xw.WriteAttributeString("name", "act");
                        xw.WriteAttributeString("index", "act");
                        xw.WriteAttributeString("label", "操作");
                        xw.WriteAttributeString("isfield", "false");
                        xw.WriteAttributeString("width", "10");
                        xw.WriteAttributeString("align", "left");
                        xw.WriteAttributeString("sortable", "false");
                    xw.WriteEndElement();
                    foreach (SyvaRoColumns gc in list)
                    {
                        xw.WriteStartElement("columns");
                        // Identity columns are still written but flagged IsIdentity="True", which
                        // makes BuildColModel leave them out. Non-identity columns get no
                        // IsIdentity attribute at all.
                        if (gc.IsIdentity)
                            xw.WriteAttributeString("IsIdentity", "True");
                        xw.WriteAttributeString("name", gc.ColumnName);
                        xw.WriteAttributeString("index", gc.ColumnName);
                        xw.WriteAttributeString("label", gc.ColumnName);
                        xw.WriteAttributeString("isfield", "true");

                        // Width is a two-step choice based on ColumnSize: a size of 50 gives 100,
                        // and a size of 100 or more, such as 255, gives 150.
                        if (gc.ColumnSize < 100)
                            xw.WriteAttributeString("width", "100");
                        else
                            xw.WriteAttributeString("width", "150");

                        xw.WriteAttributeString("align", "left");
                        xw.WriteAttributeString("sortable", "false");
                        // Types other than these four get no sorttype or editrules. The editrules
                        // values are object literals, which BuildColModel writes unquoted.
                        switch (gc.DataType)
                        {
                            case "System.DateTime":
                                xw.WriteAttributeString("sorttype", "date");
                                xw.WriteAttributeString("editrules", "{date:true}");
                                break;
                            case "System.Int32":
                                xw.WriteAttributeString("sorttype", "int");
                                xw.WriteAttributeString("editrules", "{integer:true}");
                                break;
                            case "System.Decimal":
                                xw.WriteAttributeString("sorttype", "float");
                                xw.WriteAttributeString("editrules", "{number:true}");
                                break;
                            case "System.String":
                                xw.WriteAttributeString("sorttype", "text");
                                break;
                        }


                        // When edit is true, every non-identity column is editable; otherwise the
                        // editable attribute is omitted.
                        if (edit&&!gc.IsIdentity)
                            xw.WriteAttributeString("editable", "true");  

                        xw.WriteEndElement();
                    }

                    // A final column with empty name, index and label and a width of 100 closes
                    // the list.
                    xw.WriteStartElement("columns");
                        xw.WriteAttributeString("name", "");
                        xw.WriteAttributeString("index", "");
                        xw.WriteAttributeString("label", "");
                        xw.WriteAttributeString("isfield", "false");
                        xw.WriteAttributeString("width", "100");
                        xw.WriteAttributeString("align", "left");
                        xw.WriteAttributeString("sortable", "false");
                    xw.WriteEndElement();

                xw.WriteEndElement();
                xw.WriteEndDocument();
                // Close ends the document and flushes the file. BuildColModel reads the file right
                // after this call returns.
                xw.Close();
            }
        }
    #endregion
}
