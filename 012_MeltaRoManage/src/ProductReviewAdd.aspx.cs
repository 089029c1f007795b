/*
 * Imports product reviews in bulk from an uploaded .xls workbook. The file is saved under
 * ../Upload and its first sheet is read through the Jet OLE DB provider. A progress-page template
 * is streamed first, then script snippets drive its bar and log while every row is validated. If
 * any row fails validation, all errors are shown and the response ends before any review is
 * inserted. Otherwise each row is passed to ProductReviewDB.BatchAddPdtReview, and each step and a
 * final success/failure count are reported.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;
using System.IO;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public partial class ProductReviewAdd : AdminBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 前台显示的进度条位置
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public int GetPercentage(int currentValue, int maxValue)
        {
            // Converts a zero-based row index into a bar position in percent, using integer
            // division clamped to 1..100. For 4 rows, index 0 gives 1*100/4 = 25 and index 3 gives
            // 100. maxValue must be non-zero; the caller ends the response for an empty sheet
            // before calling this.
            currentValue = currentValue + 1;
            int percentage = currentValue * 100 / maxValue;

            if (percentage <= 0)
            {
                percentage = 1;
            }
            if (percentage > 100)
            {
                percentage = 100;
            }
            return percentage;
        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            HttpPostedFile file = excel1.PostedFile;

            //文件名
            string fileName = DateTime.Now.ToString("yyyy-MM-dd") + CurrentAdmin.AdminID.ToString();

            // The saved name is the current day as yyyy-MM-dd followed by the admin ID, so a
            // second upload by the same admin on the same day replaces the earlier file.
            if (file.ContentLength > 0) //文件属性大于0,也就是说这个文件是存在的
            {
                string fileExtension = System.IO.Path.GetExtension(file.FileName).ToLower(); //返回文件的扩展名


                string newFileName = fileName + fileExtension; //生成的新文件名

                // Only .xls is accepted, which matches the Excel 8.0 format named in the
                // connection string.
                if (fileExtension == ".xls")
                {
                    file.SaveAs(Server.MapPath("../Upload/") + newFileName); //以新文件名保存在站点下"Upload"下


                    // HDR=YES makes the first sheet row a header row, so data row i is spreadsheet
                    // row i+2 in the error messages below. IMEX=1 reads mixed-type columns as
                    // text.
                    string excelConnectionString = "Provider=Microsoft.Jet.Oledb.4.0;"
                        + "Data Source=" + Server.MapPath("../Upload/") + newFileName + ";"
                        + "Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";


                    //执行操作
                    OleDbConnection conn = new OleDbConnection(excelConnectionString);

                    // Only a worksheet named Sheet1 is read.
                    OleDbDataAdapter da = new OleDbDataAdapter("Select  * from [Sheet1$]", conn);
                    DataSet myDataSet = new DataSet();

                    // Tables[0], used in all the loops below, is the table filled here under the
                    // name "Book1".
                    da.Fill(myDataSet, "Book1");
                    da.Fill(myDataSet, "Sheet1$");


                    Label1.Text = newFileName;



                    //--------------- 前台进度条 -----------------------
                    string filename = Path.Combine(Server.MapPath("."), "progressbar.htm");
                    // The template is written and flushed before any rows are processed, so the
                    // browser shows the page while later script blocks call setPgb and addLog on
                    // its pgbMain and logMain elements.
                    StreamReader txtRead = new StreamReader(filename);
                    string fileContent = txtRead.ReadToEnd();
                    // The "back.html" link in the template is pointed back at this page.
                    fileContent = fileContent.Replace("back.html", "ProductReviewAdd.aspx");
                    txtRead.Close();
                    Response.Write(fileContent);
                    Response.Flush();

                    int MaxCount = myDataSet.Tables[0].Rows.Count;
                    int FailureCount = 0;
                    string errorInfo = "错误信息提示：<br/>";

                    //-------------------------------------

                    if (MaxCount == 0)
                    {
                        Response.Write(Common.Utils.ShowMsg("这个模版文件中没有数据，请重新选择！"));
                        Response.Write(Common.Utils.Redirect("ProductReviewAdd.aspx"));
                        // Response.End stops the request here, so an empty sheet never reaches
                        // GetPercentage or the loops.
                        Response.End();
                    }
                    for (int i = 0; i < MaxCount; i++)
                    {
                        // errorMsg stays null only when every check passes; each failed check
                        // appends a parenthesised note, and += on null yields just the note.
                        string errorMsg = null;
                        try
                        {
                            // Column 0 must be an integer product ID. Column 2 is never checked
                            // here.
                            int.Parse(myDataSet.Tables[0].Rows[i][0].ToString().Trim());
                        }
                        catch
                        {
                            errorMsg += "(商品ID只能是整数)";
                        }
                        if (myDataSet.Tables[0].Rows[i][1].ToString().Trim().Length > 255)
                        {
                            errorMsg += "(商品评论的标题超过最大长度255)";
                        }
                        try
                        {
                            // Column 3 is the score and must be an integer from 1 to 5; a parse
                            // failure and an out-of-range value give the same message.
                            int temp = int.Parse(myDataSet.Tables[0].Rows[i][3].ToString().Trim());
                            if (temp > 5 || temp < 1)
                            {
                                errorMsg += "(商品评论分数只能是1至5的整数)";
                            }
                        }
                        catch
                        {
                            errorMsg += "(商品评论分数只能是1至5的整数)";
                        }
                        try
                        {
                            // Column 4 must parse as a date and time; column 5 is the reviewer
                            // name, limited to 50 characters.
                            DateTime temp = DateTime.Parse(myDataSet.Tables[0].Rows[i][4].ToString().Trim());
                        }
                        catch
                        {
                            errorMsg += "(商品评论时间格式不正确)";
                        }
                        if (myDataSet.Tables[0].Rows[i][5].ToString().Trim().Length > 50)
                        {
                            errorMsg += "(评论人名称超过最大长度50)";
                        }
                        if (errorMsg != null)
                        {
                            int percentage = GetPercentage(i, MaxCount);
                            // The reported row number is i+2 to account for the header row and the
                            // zero-based index.
                            Response.Write("<script>setPgb('pgbMain', '" + percentage + "'); addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">行号 #" + (i + 2).ToString() + " 格式不正确" + errorMsg + "</span> ');</script>");
                            Response.Flush();
                            FailureCount += 1;
                            errorInfo = errorInfo + "行号#" + (i + 2).ToString() + ":" + errorMsg + "<br/>";
                        }
                    }//end if for循环
                    // Any validation failure rejects the whole batch: the bar jumps to 100, every
                    // collected error is shown, and the response ends before the insert loop.
                    if (FailureCount != 0)
                    {
                        string Content = "<script>setPgb('pgbMain', '100'); ";
                        Content += "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + errorInfo + "</span> ');</script>";
                        Response.Write(Content);
                        Response.Flush();
                        Response.End();
                    }//end if 上面判断结束

                    // Every row passed validation, so the repeated parses here succeed.
                    for (int i = 0; i < myDataSet.Tables[0].Rows.Count; i++)
                    {
                        // res and safeSql are filled by reference; a res of 0 is treated as
                        // success, and safeSql is echoed into the log either way.
                        int res = 1;
                        string safeSql = "";
                        ProductReviewDB.BatchAddPdtReview(int.Parse(myDataSet.Tables[0].Rows[i][0].ToString().Trim()), myDataSet.Tables[0].Rows[i][1].ToString().Trim(), myDataSet.Tables[0].Rows[i][2].ToString().Trim(), int.Parse(myDataSet.Tables[0].Rows[i][3].ToString().Trim()), DateTime.Parse(myDataSet.Tables[0].Rows[i][4].ToString().Trim()), myDataSet.Tables[0].Rows[i][5].ToString().Trim(), Request.ServerVariables["Remote_Addr"],CurrentAdmin.AdminID,CurrentAdmin.AdminName, ref res, ref safeSql);

                        int percentage = GetPercentage(i, MaxCount);
                        if (res == 0)
                        {

                            // Step numbers are i+1, counting data rows from 1.
                            Response.Write("<script>setPgb('pgbMain', '" + percentage + "'); addLog('logMain', '<br/>执行步骤 #" + (i + 1).ToString() + " " + safeSql + "');</script>");
                            Response.Flush();
                        }
                        else
                        {
                            Response.Write("<script>setPgb('pgbMain', '" + percentage + "'); addLog('logMain', '<br/> <span style=\"font-size:12px;color:red;\">执行步骤 #" + (i + 1).ToString() + " " + safeSql + "</span>');</script>");
                            FailureCount += 1;
                            Response.Flush();
                        }
                    }
                    // At this point FailureCount holds only insert failures, because validation
                    // failures have already ended the response.
                    Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><span style=\"font-size:12px;font-weight:bold;color:red;\">执行完毕!成功(" + (MaxCount - FailureCount).ToString() + "),失败(" + FailureCount + ")</span></b>');</script>");
                    Response.Flush();



                    // On full success a message and redirect are written; otherwise the response
                    // ends so the red log entries stay visible.
                    if (FailureCount == 0)
                    {
                        Response.Write(Common.Utils.ShowMsg("更新成功！"));
                        Response.Write(Common.Utils.Redirect("ProductReviewAdd.aspx"));
                    }
                    else
                    {
                        Response.Write(Common.Utils.ShowMsg("上传过程出现问题,请注意查看红色标记的错误信息!"));
                        Response.End();
                    }
                }//end if 判断是否是excel文件
                else
                {
                    // A non-.xls upload gets only an alert and is not saved.
                    Response.Write("<script>alert('请选择一个execl文件！')</script>");
                }
            }//end if 判断文件大小
            else
            {
                Response.Write(Common.Utils.ShowMsg("没有选择模版文件，请重新选择！"));
                Response.Write(Common.Utils.Redirect("ProductReviewAdd.aspx"));
                Response.End();
            }
        }
    }
}
