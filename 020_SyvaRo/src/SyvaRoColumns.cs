/*
 * Holds one grid column's description, with get/set properties over plain fields: its name, size,
 * data type and whether it is the identity or key column. A column can also carry its own list of
 * further column descriptions.
 */
namespace SyvaRo
{
    using System.Collections.Generic;

    /// <summary>
    /// SyvaRoColumns 的摘要说明
    /// </summary>
    class SyvaRoColumns
    {
        string columnName;//列名

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }
        int columnSize;//列的大小

        public int ColumnSize
        {
            get { return columnSize; }
            set { columnSize = value; }
        }
        string dataType;//列的数据类型

        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }
        bool isIdentity = false;//是否是标识列（默认为不自动增长）或主键

        public bool IsIdentity
        {
            get { return isIdentity; }
            set { isIdentity = value; }
        }

        /// <summary>
        /// Starts as an empty list, so callers can add entries without creating the list first.
        /// </summary>
        List<SyvaRoColumns> jqGridColumnsList = new List<SyvaRoColumns>();//创建jqGrid自定义集合

        public List<SyvaRoColumns> JqGridColumnsList
        {
            get { return jqGridColumnsList; }
            set { jqGridColumnsList = value; }
        }
    }
}
