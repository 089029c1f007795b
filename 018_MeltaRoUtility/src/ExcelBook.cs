// ExcelBook: writes a DataTable as an Excel workbook (SpreadsheetML, .xls) to the HTTP response; written from its callers in the back office, the class was not in the files.
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Xml;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 将数据表导出为Excel文件并输出到客户端。
    /// </summary>
    public class ExcelBook
    {
        private DataTable data;
        private string sheetName;
        private ExcelColumnCollection columnNames;
        private bool isAutoFitWidth;

        /// <param name="dtData">生成excel的数据集</param>
        /// <param name="fileName">文件名（也用作工作表名）</param>
        public ExcelBook(DataTable dtData, string fileName)
        {
            this.data = dtData;
            this.sheetName = fileName;
        }

        /// <summary>
        /// 是否自动调整列宽
        /// </summary>
        public bool IsAutoFitWidth
        {
            get { return isAutoFitWidth; }
            set { isAutoFitWidth = value; }
        }

        /// <summary>
        /// 设置列标题，按顺序对应数据表的列；未给出标题的列用数据表的列名。
        /// </summary>
        public void AddColumnNamesCollection(ExcelColumnCollection columns)
        {
            this.columnNames = columns;
        }

        /// <summary>
        /// 生成工作簿的XML文本
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.Encoding = Encoding.UTF8;
            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("Workbook", ss);
                w.WriteAttributeString("xmlns", "ss", null, ss);
                w.WriteStartElement("Worksheet", ss);
                w.WriteAttributeString("Name", ss, SafeSheetName(sheetName));
                w.WriteStartElement("Table", ss);
                int cols = data == null ? 0 : data.Columns.Count;
                for (int c = 0; c < cols; c++)
                {
                    w.WriteStartElement("Column", ss);
                    w.WriteAttributeString("AutoFitWidth", ss, isAutoFitWidth ? "1" : "0");
                    if (isAutoFitWidth)
                    {
                        w.WriteAttributeString("Width", ss, (Math.Min(60, Math.Max(8, MaxLength(c))) * 7).ToString());
                    }
                    w.WriteEndElement();
                }
                // 标题行
                w.WriteStartElement("Row", ss);
                for (int c = 0; c < cols; c++)
                {
                    WriteCell(w, ss, "String", HeaderOf(c));
                }
                w.WriteEndElement();
                if (data != null)
                {
                    foreach (DataRow row in data.Rows)
                    {
                        w.WriteStartElement("Row", ss);
                        for (int c = 0; c < cols; c++)
                        {
                            object v = row[c];
                            if (v == null || v == DBNull.Value)
                                WriteCell(w, ss, "String", "");
                            else if (v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float)
                                WriteCell(w, ss, "Number", Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                            else if (v is DateTime)
                                WriteCell(w, ss, "String", ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss"));
                            else
                                WriteCell(w, ss, "String", v.ToString());
                        }
                        w.WriteEndElement();
                    }
                }
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// 输出Excel文件到客户端（下载）
        /// </summary>
        /// <param name="fileName">文件名，无扩展名时加 .xls</param>
        public void WriteExcelToClient(string fileName)
        {
            string name = string.IsNullOrEmpty(fileName) ? "export" : fileName;
            if (!name.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                name += ".xls";
            byte[] bytes = Encoding.UTF8.GetBytes(ToXml());
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.Charset = "utf-8";
            response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(name, Encoding.UTF8));
            response.BinaryWrite(bytes);
            response.Flush();
            response.End();
        }

        private string HeaderOf(int c)
        {
            if (columnNames != null && c < columnNames.Count && columnNames[c] != null && columnNames[c].Name != null)
                return columnNames[c].Name;
            return data.Columns[c].ColumnName;
        }

        private int MaxLength(int c)
        {
            int max = HeaderOf(c).Length * 2;
            foreach (DataRow row in data.Rows)
            {
                int len = Convert.ToString(row[c]).Length;
                if (len > max) max = len;
            }
            return max;
        }

        private static void WriteCell(XmlWriter w, string ss, string type, string text)
        {
            w.WriteStartElement("Cell", ss);
            w.WriteStartElement("Data", ss);
            w.WriteAttributeString("Type", ss, type);
            w.WriteString(text);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        private static string SafeSheetName(string name)
        {
            if (string.IsNullOrEmpty(name)) return "Sheet1";
            StringBuilder sb = new StringBuilder();
            foreach (char ch in name)
            {
                if ("[]:*?/\\".IndexOf(ch) < 0) sb.Append(ch);
            }
            string s = sb.ToString();
            if (s.Length > 31) s = s.Substring(0, 31);
            return s.Length == 0 ? "Sheet1" : s;
        }
    }
}
