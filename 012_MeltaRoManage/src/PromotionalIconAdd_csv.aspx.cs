/*
 * Imports product promotion values from an uploaded .xls workbook. The upload handler saves the
 * file under a name built from the date and the admin ID. It reads Sheet1 through the Jet OLE DB
 * provider into a DataSet and streams a progress-bar page. It then calls UpdateProduct once per
 * row, which passes the row to ProductAskDB, and reports each row through inline script calls.
 * GetPercentage turns the row counter into the bar position.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// PromotionalIconAdd_csv 的摘要说明
    /// </summary>
    public class PromotionalIconAdd_csv : AdminBase
    {
        protected Button btnUpload;
        protected Label Label1;
        protected HtmlInputFile excel1;
        protected HtmlForm form1;

        /// <summary>
        /// Data-access object shared by the page; UpdateProduct calls its UpdatePromotionals once
        /// per sheet row.
        /// </summary>
        public MeltaRo.Utility.ProductAskDB p = new ProductAskDB();


        protected void Page_Load(object sender, EventArgs e)
        {
        }

        //计算进度条
        public int GetPercentage(int currentValue, int maxValue)
        {
            // The increment turns the caller's i+1 into i+2, so GetPercentage(1, 4) gives 2*100/4
            // = 50, and the last of 4 rows gives 5*100/4 = 125, clamped below to 100.
            currentValue++;
            // Integer division, so maxValue must be nonzero; the callers only run inside loops
            // over at least one row.
            int percentage = currentValue * 100 / maxValue;
            // 设置最大值和最小值
            if (percentage < 1) percentage = 1;
            if (percentage > 100) percentage = 100;
            return percentage;
        }

        //更新商品
        public int UpdateProduct(DataSet ds, int index)
        {
            // Stays 0 when parsing or the database call throws, because the empty catch swallows
            // the error; the caller logs any result of 0 or less as a failed row.
            int pep = 0;
            try
            {
                // Column 0 must parse as an int, column 1 is cut at its first '-' so "A12-red"
                // passes "A12", and column 2 comes from the second table, which holds the same
                // sheet rows.
                pep = p.UpdatePromotionals(int.Parse(ds.Tables[0].Rows[index][0].ToString()), ds.Tables[0].Rows[index][1].ToString().Split('-')[0].ToString(), ds.Tables[1].Rows[index][2].ToString());
            }
            catch
            {
            }
            return pep;
        }


        protected void btnUpload_Click(object sender, EventArgs e)
        {
            HttpPostedFile file = excel1.PostedFile;//获取execl
            // Date plus admin ID, so the same admin uploading twice on one day writes to the same
            // file name.
            string Prentuuid = DateTime.Now.ToString("yyyy-MM-dd") + CurrentAdmin.AdminID.ToString();       //根据当前时间生成唯一的stuuid
            //****执行插入操作****
            if (file.ContentLength > 0)
            {
                //合并成新的字符串
                string extension = System.IO.Path.GetExtension(file.FileName).ToLower();    //获取文件后缀,转换为小写
                string newexeclname = Prentuuid + extension;  //新文件名

                // Only .xls is accepted, matching the Jet 4.0 provider and Excel 8.0 properties
                // below; any other extension gets an alert and nothing is saved.
                if (extension == ".xls")
                {
                    file.SaveAs(Server.MapPath("../Upload/" + newexeclname));  //保存新的excel 用于提供出错信息后的下载  
                                                                               //转换为oledb链接方式
                    string innerDbConStr = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + Server.MapPath("../Upload/" + newexeclname) + ";Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";
                    // HDR=YES makes the first sheet row the column headers, so data row index 0 is
                    // sheet row 2, which is why messages print i+2; IMEX=1 reads mixed-type
                    // columns as text.
                    OleDbConnection dbcon = new OleDbConnection(innerDbConStr);
                    OleDbDataAdapter myOleDbDataAdapter = new OleDbDataAdapter("Select  * from [Sheet1$]", dbcon);
                    DataSet ds = new DataSet();
                    myOleDbDataAdapter.Fill(ds, "Book1");
                    // The second Fill adds a table with the same rows under another name, giving
                    // ds.Tables[1], which UpdateProduct reads for column 2.
                    myOleDbDataAdapter.Fill(ds, "Sheet1$");
                    Label1.Text = newexeclname; //记录上传的execl文件名 用于下载错误信息excel 防止多人提交覆盖
                    //显示进度条
                    int result = 1;
                    // 读取html网页 提供进度条
                    string htmlFilePath = System.IO.Path.Combine(Server.MapPath("."), "progressbar.htm");
                    // The template is written and flushed before any row is processed, so the
                    // browser shows the bar first and then runs each script chunk as it arrives.
                    System.IO.StreamReader reader = new System.IO.StreamReader(htmlFilePath);
                    string htmlContent = reader.ReadToEnd();
                    //输出时将进度条html中的跳转链接修改为本导入链接
                    htmlContent = htmlContent.Replace("back.html", "PromotionalIconAdd_csv.aspx");
                    reader.Close();
                    Response.Write(htmlContent);
                    Response.Flush();
                    int Totalcont = ds.Tables[0].Rows.Count;   //总数量
                    int errorcont = 0;                    //错误数量
                    string manymessage = "错误信息提示：<br/>";  //错误信息集合


                    //对数据库csv中的数据进行校验
                    for (int i = 0; i < Totalcont; i++)
                    {
                        string errormessage = null;
                        //有错误时输出错误信息
                        if (errormessage != null)
                        {
                            int ThisPercentage = GetPercentage(i + 1, Totalcont);
                            string insertStr1 = "<script>setPgb('pgbMain', '" + ThisPercentage + "'); ";
                            insertStr1 += "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">插入行号 #" + (i + 2) + " 失败" + errormessage + "</span> ');</script>";
                            Response.Write(insertStr1);
                            Response.Flush();
                            errorcont++;
                            manymessage = manymessage + "行号#" + (i + 2) + ":" + errormessage + "<br/>";
                        }
                    }

                    //当校验后 错误数量大于0 有错误数量时输出错误信息
                    if (errorcont != 0)
                    {
                        //输出错误信息
                        string insertStr2 = "<script>setPgb('pgbMain', '100'); ";
                        insertStr2 = insertStr2 + "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + manymessage + "</span> ');</script>";
                        Response.Write(insertStr2);
                        Response.Flush();
                        // Ending the response here means a single validation error blocks every
                        // update in the sheet.
                        Response.End();
                        return;   //错误数量大于0时跳出不执行执行更新数据函数
                    }
                    //对插入数据库进行插入 
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // result holds only the most recent row's outcome.
                        result = UpdateProduct(ds, i);

                        //输出进度条
                        int ThisPercentage = GetPercentage(i + 1, Totalcont);
                        string insertStr = "<script>setPgb('pgbMain', '" + ThisPercentage + "'); ";
                        // A result of 0 or less, including a swallowed exception, is logged as a
                        // failed update with its sheet row number; success logs the 1-based step
                        // number.
                        if (result <= 0)
                            insertStr = insertStr + "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">更新行号 #" + (i + 2) + " 失败</span> ');</script>";
                        else
                            insertStr = insertStr + "addLog('logMain', '<br/>执行步骤 #" + (i + 1) + " ');</script>";
                        Response.Write(insertStr);
                        Response.Flush();
                    }
                    Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><b>执行完毕 !</b>');</script>");
                    Response.Flush();
                    // Ends the request once the final progress and completion message are flushed.
                    Response.End();


                    if (result != 1)
                    {
                        Response.Write(Utils.ShowMsg("更新成功！"));
                        Response.Write(Utils.Redirect("PromotionalIconAdd_csv.aspx"));
                    }
                }
                else
                {
                    Response.Write("<script>alert('请选择一个execl文件！')</script>");
                }
            }
        }

    }
}
