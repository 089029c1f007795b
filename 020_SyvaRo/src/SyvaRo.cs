/*
 * Renders a server control that writes a jqGrid table, its pager and a jQuery script that
 * configures them, all keyed on the control's ID. The public properties hold grid options, with
 * defaults set in the field initializers. At render time BuildJqGridHtml turns these options into
 * a JavaScript options literal. Column definitions come from a per-table XML file: if it is
 * missing, SyvaRoColumnsConfig first generates it from the database schema, and BuildColModel then
 * converts its column nodes into the colModel array. Data loads and edits go to SyvaRoData.ashx,
 * with the table name and an action in the query string.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Configuration;

namespace SyvaRo
{
    [DefaultProperty("Text")]
        [ToolboxData("<{0}:SyvaRo runat=server></{0}:SyvaRo>")]
        public class SyvaRo : WebControl
        {
            /// <summary>
            /// The table name is placed in the data and edit URLs and also names the column XML
            /// file. Unlike the other backing fields, it has no default.
            /// </summary>
            private string _tableName;

            #region 属性

            [Description("每页显示行数")]
            public int RowNum
            {
                get { return _rowNum; }
                set { _rowNum = value; }
            }
            /// <summary>
            /// 排序字段
            /// </summary>
            [Description("排序字段")]
            public string Sortname
            {
                get { return _sortname; }
                set { _sortname = value; }
            }
            /// <summary>
            /// 排序方式
            /// </summary>
            [Description("排序字段")]
            public string Sortorder
            {
                get { return _sortorder; }
                set { _sortorder = value; }
            }

            [Description("显示总数量")]
            public bool Viewrecords
            {
                get { return _viewrecords; }
                set { _viewrecords = value; }
            }
            
            /// <summary>
            /// When true, the grid pages by scrolling, and RowList is left out of the script.
            /// </summary>
            [Description("是否使用滚动条翻页")]
            public bool Scroll
            {
                get { return _scroll; }
                set { _scroll = value; }
            }

            /// <summary>
            /// This value is inserted into the script verbatim as a JavaScript array, so it must be
            /// a literal such as [10,20,50]. It is only emitted when Scroll is false.
            /// </summary>
            [Description("每页显示行数选择，格式：[10,20,50]")]
            public string RowList
            {
                get { return _rowList; }
                set { _rowList = value; }
            }

            [Description("是否显示行号")]
            public bool Rownumbers
            {
                get { return _rownumbers; }
                set { _rownumbers = value; }
            }

            [Description("行号宽度")]
            public int RownumWidth
            {
                get { return _rownumWidth; }
                set { _rownumWidth = value; }
            }

            [Description("自适应宽度")]
            public bool AutoWidth
            {
                get { return _autowidth; }
                set { _autowidth = value; }
            }

            [Description("表格高度")]
            public int GridHeight
            {
                get { return _height; }
                set { _height = value; }
            }

            [Description("表格名称，如果为空则不显示表格名称行")]
            public string Caption
            {
                get { return _caption; }
                set { _caption = value; }
            }

            [Description("多选，默认否")]
            public bool Multiselect
            {
                get { return _multiselect; }
                set { _multiselect = value; }
            }

            /// <summary>
            /// This does not enable the built-in search button, which is always off. Instead it
            /// adds a separate custom search button to the pager.
            /// </summary>
            [Description("是否可查询，默认否")]
            public bool Search
            {
                get { return _search; }
                set { _search = value; }
            }

            [Description("是否可添加，默认否")]
            public bool Add
            {
                get { return _add; }
                set { _add = value; }
            }
            [Description("是否可编辑，默认否")]
            public bool Edit
            {
                get { return _edit; }
                set { _edit = value; }
            }

            [Description("是否可删除，默认否")]
            public bool Del
            {
                get { return _del; }
                set { _del = value; }
            }

            /// <summary>
            /// Becomes the select list of the schema query when the column XML is generated. Once
            /// that file exists, this value has no further effect.
            /// </summary>
            [Description("字段名称，格式如：id,field1,field2")]
            public string Fields
            {
                get { return _fields; }
                set { _fields = value; }
            }

            [Description("表名")]
            public string TableName
            {
                get { return _tableName; }
                set { _tableName = value; }
            }
            #endregion

            #region 属性默认值
            /// <summary>
            /// These defaults apply when a page leaves a property unset. _sortname assumes the
            /// table has an id column, and _fields "*" selects every column when the XML is
            /// generated.
            /// </summary>
            private int _rowNum = 50;
            private string _sortname = "id";
            private string _sortorder = "desc";
            private bool _viewrecords = true;
            private bool _scroll = false;
            private string _rowList = "[10,20,50]";
            private bool _rownumbers = false;
            private int _rownumWidth = 30;
            private bool _autowidth = false;
            private int _height = 400;
            private string _caption = string.Empty;
            private bool _multiselect = false;
            private bool _search = false;
            private bool _add = false;
            private bool _edit = false;
            private bool _del = false;
            private string _fields = "*";
            #endregion


            /// <summary>
            /// 构造jqGrid页面
            /// </summary>
            private string BuildJqGridHtml()
            {
                // Each option is appended on its own line ending with a comma. The final
                // gridview:true entry has no comma, so every optional option can be placed before
                // it without comma bookkeeping.
                StringBuilder sb = new StringBuilder();
                sb.Append("\n<script type=\"text/javascript\">\n");
                sb.Append("$(document).ready(function(){\n");
                // The selectors use #<ID>Table and #<ID>Pager, matching the elements
                // RenderContents writes after this script; with ID "grid1" they become #grid1Table
                // and #grid1Pager.
                sb.Append("$(\"#" + this.ID + "Table\").jqGrid({\n");
                // Rows are fetched as JSON from this handler with action=view. The jsonReader
                // repeatitems:false below makes jqGrid read each row as an object keyed by column
                // name rather than as a cell array.
                sb.Append("url:\"SyvaRoData.ashx?nocopyright=1&tablename=" + TableName + "&action=view\",\n");
                sb.Append("datatype: 'json',\n");
                sb.Append("rowNum: " + RowNum + ",\n");
                sb.Append("pager: '#" + this.ID + "Pager',\n");
                sb.Append("sortname: '" + Sortname + "',\n");
                sb.Append("recordtext: \"当前显示：{0}-{1}条 共：{2}条\",\n");
                sb.Append("emptyrecords: \"没有记录\",\n");
                sb.Append("pgtext : \"当前页：{0} 共：{1}页\",\n");
                sb.Append("sortorder: '" + Sortorder + "',\n");
                sb.Append("viewrecords: true,\n");
                // Scroll mode and the page-size list are exclusive: scroll:1 takes the place of
                // rowList.
                if (Scroll)
                    sb.Append("scroll: 1,\n");
                else
                    sb.Append("rowList:" + RowList + ",\n");
                if (Rownumbers)
                {
                    sb.Append("rownumbers: true,\n");
                    sb.Append("rownumWidth: " + RownumWidth + ",\n");
                }
                sb.Append("height: " + GridHeight + ",\n");
                // The caption entry, and with it the caption bar, is only emitted when Caption is
                // non-empty.
                if (Caption != string.Empty)
                    sb.Append("caption:'" + Caption + "',\n");
                if (Multiselect)
                    sb.Append("multiselect: " + Multiselect.ToString().ToLower() + ",\n");
                if (AutoWidth)
                    sb.Append("autowidth: " + AutoWidth.ToString().ToLower() + ",\n");
                // Inline edits post to the same handler with action=edit. The edit URL is only set
                // when Edit is on.
                if (Edit)
                    sb.Append("editurl:'SyvaRoData.ashx?nocopyright=1&tablename=" + TableName + "&action=edit',\n");
                sb.Append("jsonReader:{repeatitems : false},\n");
                sb.Append("colModel:[\n");

                //自动识别xml配置是否存在
                string colModelPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["GridXml"] + TableName + ".xml";
                // Once generated, the file is reused on every later render. Later changes to
                // Fields, Edit or the table schema only take effect after the file is removed.
                if (File.Exists(colModelPath))//确定XML是否存在
                {
                    sb.Append(BuildColModel(colModelPath));
                }
                else//执行数据库查询
                {
                    // Queries the table schema and writes the XML to colModelPath. The new file is
                    // then read back through the same BuildColModel call used for an existing
                    // file.
                    new SyvaRoColumnsConfig().BuildColModelXML(colModelPath, Fields, TableName, Edit);
                    sb.Append(BuildColModel(colModelPath));
                }

                sb.Append("],\n");
                sb.Append("gridComplete: function(){\n");
                // The global function GridComplete, and the addFunc and editFunc referenced below,
                // are not defined in this script. The page must provide them by the time the
                // generated code reaches them.
                sb.Append("GridComplete();\n");
                sb.Append("},\n");
                sb.Append("gridview:true\n");
                sb.Append("});\n");

                // Add, edit and delete buttons follow their properties. Add and edit are routed to
                // the page's addFunc and editFunc rather than to jqGrid's own forms.
                sb.Append("$(\"#" + this.ID + "Table\").jqGrid('navGrid','#" + this.ID + "Pager',{");
                sb.Append("search:false,");
                sb.Append("add:" + Add.ToString().ToLower() + ",addtext:'添加',addfunc:addFunc,");
                sb.Append("edit:" + Edit.ToString().ToLower() + ",edittext:'编辑',editfunc:editFunc,");
                sb.Append("del:" + Del.ToString().ToLower() + ",deltext:'删除',");
                sb.Append("refresh: true,refreshtext:'重置',");
                // Drops the trailing comma after the last button option so the object literal
                // closes cleanly.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("});\n");
                // With Search on, a custom pager button opens the multi-condition search dialog.
                // sopt limits the operators offered to cn, ge and le.
                if (Search)
                {
                    sb.Append("$(\"#" + this.ID + "Table\").jqGrid('navButtonAdd','#" + this.ID + "Pager',{caption: '查询',title: '数据查询',");
                    sb.Append("onClickButton : function (){");
                    sb.Append("var filterSettings = {");
                    sb.Append("multipleSearch:true,");
                    sb.Append("closeAfterSearch:true,");
                    sb.Append("closeOnEscape:true,");
                    sb.Append("loadDefaults:true,");
                    sb.Append("sopt: ['cn','ge','le']");
                    sb.Append("};");
                    sb.Append("$(\"#" + this.ID + "Table\").jqGrid('searchGrid', filterSettings);");
                    sb.Append("}\n});\n");
                }
                // Closes the $(document).ready handler opened at the top of the script.
                sb.Append("});\n");
                sb.Append("</script>");
                return sb.ToString();
            }

            /// <summary>
            /// 构造colModel
            /// </summary>
            /// <returns></returns>
            protected string BuildColModel(string xmlPath)
            {
                // Turns each columns element into one colModel object literal. A node is skipped
                // unless its IsIdentity attribute is absent or exactly "False", so generated
                // files, which mark identity columns "True", never show them.
                StringBuilder sb = new StringBuilder();
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xmldoc.XmlResolver = null;
                xmldoc.Load(xmlPath);
                // root//columns matches columns elements at any depth below root; generated files
                // keep them as direct children.
                XmlNodeList columnNodeList = xmldoc.SelectNodes("root//columns");
                foreach (XmlNode nd in columnNodeList)
                {
                    if (nd.Attributes["IsIdentity"] == null || nd.Attributes["IsIdentity"].Value == "False")
                    {
                        sb.Append("{");

                        for (int i = 0; i < nd.Attributes.Count; i++)
                        {
                            // Every attribute becomes a property of the same name. These four are
                            // written unquoted because their values are JavaScript booleans or
                            // object literals such as {integer:true}. All other attributes are
                            // quoted, so name="Title" width="150" sortable="false" yields
                            // {name:'Title',width:'150',sortable:false}.
                            switch (nd.Attributes.Item(i).Name)
                            {
                                case "sortable":
                                case "search":
                                case "editrules":
                                case "editable":
                                    sb.Append(nd.Attributes.Item(i).Name + ":" + nd.Attributes.Item(i).Value + ",");
                                    break;
                                default:
                                    sb.Append(nd.Attributes.Item(i).Name + ":'" + nd.Attributes.Item(i).Value + "',");
                                    break;
                            }
                        }
                        // Removes the comma after the object's last property before closing it.
                        sb.Remove(sb.ToString().Length - 1, 1);
                        sb.Append("},");
                    }
                }
                // Removes the comma after the last object. Generated files always include the act
                // and trailing blank columns, neither marked as identity, so there is a comma here
                // to remove.
                sb.Remove(sb.ToString().Length - 1, 1);
                sb.Append("\n");
                return sb.ToString();
            }



            /// <summary>
            /// 重写呈现
            /// </summary>
            /// <param name="output"></param>
            protected override void RenderContents(HtmlTextWriter output)
            {
                // At design time nothing of the grid is written; only the base rendering below
                // runs.
                if (!this.DesignMode)
                {
                    // The script is written before the table and pager, but it only touches them
                    // inside $(document).ready, by which point both elements exist.
                    string Html = "\n<table id=\"" + this.ID + "Table\""
                                      + "></table>\n"
                                      + "<div id=\"" + this.ID + "Pager\""
                                      + "></div>";

                    output.Write(BuildJqGridHtml() + Html);
                }
                // Still calls the base implementation, so any child controls render after the grid
                // markup.
                base.RenderContents(output);
            }
        }
}
