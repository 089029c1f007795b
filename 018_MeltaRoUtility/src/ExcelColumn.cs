// ExcelColumn: one column heading of an Excel export (ExcelColumnCollection, ExcelBook), written from its callers; the class was not in the files.
using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 属性对照表实体类：导出Excel时的一个列标题。
    /// </summary>
    public class ExcelColumn
    {
        private string name;

        public ExcelColumn()
        {
        }

        public ExcelColumn(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// 列标题
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
