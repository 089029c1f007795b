/*
 * Checks the environment before installing and reports each check as one row of an HTML table.
 * GetCheckInfo runs the checks in a fixed order. For the application root and six content folders,
 * it uses the private Write helper to create and then delete a probe file. It also edits
 * web.config once to test write access, and it confirms that the five SQL scripts Step2 reads are
 * present. If any required check fails, the Next button is disabled, so the wizard cannot move on
 * to Step2.
 */
using System;
using System.IO;
using System.Xml;
using System.Web.UI.WebControls;
namespace MeltaRo.Install
{		
	/// <summary>
	/// Step1 说明
	/// </summary>
	public class Step1 : System.Web.UI.Page
	{
		/// <summary>
		/// Wired to Next_Click, which redirects to Step2. GetCheckInfo disables it when a required
		/// check fails, and nothing here enables it again.
		/// </summary>
		protected Button Next;

		/// <summary>
		/// Does nothing. The checks run only when GetCheckInfo is called.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		/// <summary>
		/// 该函数用来确定文件夹权限、活动目录是否指定正确等等
		/// </summary>   
		public string GetCheckInfo()
		{
			// Starts true and is cleared by any failed required check. It is read once, at the
			// end, to decide whether Next stays enabled.
			bool allPassed = true;
			// Accumulates the result markup. The next statement replaces this empty value with the
			// table opening, and each check then appends exactly one row.
			string message = string.Empty;
            //根目录读写权限检查//
            message = "<table cellSpacing='0' cellPadding='0' width='90%' align='center' border='0'>";
            // Root write check. "../" maps one level above this page's folder. Write reports its
            // own failures as false, while this catch covers a failing MapPath or File.Delete;
            // both paths produce the same error row.
            try
            {
                string path = Server.MapPath("../test.txt"); // 要写的文件
                string messageWrite = "MeltaRo"; // 写入的内容
                if (Write(messageWrite, path))
                {
                    // Removes the probe so no test file is left behind. If Delete throws, the
                    // catch reports a failure even though the write worked.
                    File.Delete(path);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对根目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对根目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对根目录权限验证失败!</td></tr>";
                allPassed = false;
            }

           {
               // Unlike the other checks, a failure here only adds a warning row telling the user
               // to edit the config manually later. allPassed is left unchanged, so this check
               // never disables Next.
               try
               {
                   XmlDocument xmlDoc = new XmlDocument(); //实例化xmldocument类，对此我理解为以xml格式操作配置
                   // With no resolver, Load does not fetch external resources such as DTDs or
                   // external entities referenced by the file.
                   xmlDoc.XmlResolver = null;
                   string configFile;//声明一个字符串 为下面用到
                   // Points at the same web.config one level up that Step2's WriteWebConfig later
                   // rewrites.
                   configFile = System.Web.HttpContext.Current.Server.MapPath("../web.config");//总之得到 配置文件（在当前目录下中） 的路径
                   // The '?' is replaced with the key name; for example, "DbName" yields
                   // /configuration/appSettings/add[@key='DbName'].
                   string xmlPath = "/configuration/appSettings/add[@key='?']";
                   xmlDoc.Load(configFile); //XmlDocument载入配置文件的路径
                   XmlNode xmlNode1 = xmlDoc.SelectSingleNode(xmlPath.Replace("?", "DbName")); //选择XmlNode节点 （其参数 是 要操作的节点的 名字，与XmlDocument类密切相关 ）

                   // This is a real edit: the DbName value is overwritten with a fixed string. If
                   // the key is absent, SelectSingleNode returns null, the access throws, and the
                   // catch reports it as a permission failure.
                   xmlNode1.Attributes["value"].InnerText = "meltaro"; //得到节点属性 赋值
                   // Saving back to disk is the step that actually proves write access.
                   xmlDoc.Save(configFile);

                   message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对配置文件web.config的修改权限验证通过!</td></tr>";
               }
               catch
               {
                   message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;'>对配置文件web.config的修改权限验证失败</br>如果要继续安装,请安装成功后手动修改配置文件</br>否者在空间开通了Users用户的修改权限后再进行安装!</td></tr>";
               }
           }
            //Articles//
            if (Directory.Exists(Server.MapPath("../articles/")))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>Articles目录放置正确.</td></tr>";
            else
            {
                // A missing folder clears allPassed by itself.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>Articles目录放置错误!</td></tr>";
                allPassed = false;
            }
            // This write check runs even when the folder is missing. In that case CreateText
            // throws inside Write, which returns false, so the user sees two error rows for the
            // same folder.
            try
            {
                string path1 = Server.MapPath("../articles/test.txt"); // 要写的文件
                string messageWrite1 = "MeltaRo"; // 写入的内容
                // Only whether the file can be created matters; the written text is never read
                // back.
                if (Write(messageWrite1, path1))
                {
                    File.Delete(path1);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对 Articles 目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Articles 目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Articles 目录权限验证失败!</td></tr>";
                allPassed = false;
            }

            //Bulletin//
            if (Directory.Exists(Server.MapPath("../bulletin/")))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>Bulletin目录放置正确.</td></tr>";
            else
            {
                // Same pattern as Articles: the existence check and the write check are reported
                // independently.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>Bulletin目录放置错误!</td></tr>";
                allPassed = false;
            }

            // Any existing test.txt in this folder is replaced by Write and then deleted by
            // File.Delete, so the probe name must not clash with real content.
            try
            {
                string path2 = Server.MapPath("../bulletin/test.txt"); // 要写的文件
                string messageWrite2 = "MeltaRo"; // 写入的内容
                if (Write(messageWrite2, path2))
                {
                    File.Delete(path2);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对 Bulletin 目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Bulletin 目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Bulletin 目录权限验证失败!</td></tr>";
                allPassed = false;
            }


            //Categories//
            if (Directory.Exists(Server.MapPath("../categories/")))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>Categories目录放置正确.</td></tr>";
            else
            {
                // A missing Categories folder blocks the install the same way as the other content
                // folders.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>Categories目录放置错误!</td></tr>";
                allPassed = false;
            }
            // Every probe uses the name test.txt, so each folder check deletes its own test.txt on
            // success.
            try
            {
                string path3 = Server.MapPath("../categories/test.txt"); // 要写的文件
                string messageWrite3 = "MeltaRo"; // 写入的内容
                if (Write(messageWrite3, path3))
                {
                    File.Delete(path3);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对 Categories 目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Categories 目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Categories 目录权限验证失败!</td></tr>";
                allPassed = false;
            }

            //Helps//
            if (Directory.Exists(Server.MapPath("../helps/")))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>Helps目录放置正确.</td></tr>";
            else
            {
                // Helps follows the same two-row pattern: presence, then write access.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>Helps目录放置错误!</td></tr>";
                allPassed = false;
            }
            // Write access is checked per folder, because permissions on the root do not prove
            // permissions on each subfolder.
            try
            {
                string path4 = Server.MapPath("../helps/test.txt"); // 要写的文件
                string messageWrite4 = "MeltaRo"; // 写入的内容
                if (Write(messageWrite4, path4))
                {
                    File.Delete(path4);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对 Helps 目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Helps 目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Helps 目录权限验证失败!</td></tr>";
                allPassed = false;
            }
            //Products//
            if (Directory.Exists(Server.MapPath("../products/")))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>Products目录放置正确.</td></tr>";
            else
            {
                // Products is checked like the other folders; its failure alone is enough to
                // disable Next.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>Products目录放置错误!</td></tr>";
                allPassed = false;
            }
            // The catch covers failures outside Write itself, such as a MapPath error or a failing
            // File.Delete of the probe.
            try
            {
                string path5 = Server.MapPath("../products/test.txt"); // 要写的文件
                string messageWrite5 = "MeltaRo"; // 写入的内容
                if (Write(messageWrite5, path5))
                {
                    File.Delete(path5);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对 Products 目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Products 目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Products 目录权限验证失败!</td></tr>";
                allPassed = false;
            }

            //Upload//
            if (Directory.Exists(Server.MapPath("../upload/")))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>Upload目录放置正确.</td></tr>";
            else
            {
                // Upload is the last folder checked; after it come only the SQL script checks.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>Upload目录放置错误!</td></tr>";
                allPassed = false;
            }
            // Each block sets allPassed to false but never back to true, so one failure anywhere
            // keeps Next disabled.
            try
            {
                string path6 = Server.MapPath("../upload/test.txt"); // 要写的文件
                string messageWrite6 = "MeltaRo"; // 写入的内容
                if (Write(messageWrite6, path6))
                {
                    File.Delete(path6);
                    message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%;'>对 Upload 目录权限验证通过!</td></tr>";
                }
                else
                {
                    message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Upload 目录权限验证失败!</td></tr>";
                    allPassed = false;
                }
            }
            catch
            {
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>对 Upload 目录权限验证失败!</td></tr>";
                allPassed = false;
            }

            //SQLScript//
            if ((File.Exists(Server.MapPath("sqlscript/setup1.sql"))) && (File.Exists(Server.MapPath("sqlscript/setup2.1.sql"))) && (File.Exists(Server.MapPath("sqlscript/setup2.2.sql"))) && (File.Exists(Server.MapPath("sqlscript/setup2.3.sql"))) && (File.Exists(Server.MapPath("sqlscript/setup3.sql"))))
                message = message + "<tr><td style='width:5%;'><img src='images/right.jpg' /></td><td style='width:95%'>数据库文件放置正确.</td></tr>";
            else
            {
                // The script paths have no "../", so they resolve under this page's own sqlscript
                // folder, the same place Step2 reads them from. The && chain stops at the first
                // missing file, and this single row does not say which one is missing.
                message = message + "<tr><td style='width:5%;'><img src='images/error.jpg' /></td><td style='width:95%;color:red;'>请检查数据库文件是否放置正确!</td></tr>";
                allPassed = false;
            }

            // Closes the table opened at the start, so the returned string is complete markup.
            message = message + "</table>";
            if (!allPassed)
            {
                // Disabling only on failure means a fully passing run leaves the button as it
                // already was.
                Next.Enabled = false;
            }
            // The result is HTML markup, not plain text.
            return message;
        }

        /// <summary>
        /// Creates or replaces filePath with one line of text. Returns true on success and false on
        /// any exception, so it never throws to its callers.
        /// </summary>
        private bool Write(string message, string filePath)
        {
            try
            {
                StreamWriter sw = null;
                if (System.IO.File.Exists(filePath))
                {
                    File.Delete(filePath);//删除已存在的
                    sw = File.CreateText(filePath);
                }
                else
                    sw = File.CreateText(filePath);
                // WriteLine also appends a line terminator after the text.
                sw.WriteLine(message);
                // Close flushes and releases the file. Without it, the text may never be written,
                // and the File.Delete that follows in GetCheckInfo could fail on an open handle.
                sw.Close();
                return true;
            }
            catch
            {
                return false;
            }

        }
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load and Click handlers are attached
		/// before those events are raised.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Next.Click += new EventHandler(this.Next_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        /// <summary>
        /// “下一步”按钮的点击事件，跳转到Step2
        /// </summary>
        private void Next_Click(object sender, System.EventArgs e)
        {
            // Relative redirect to Step2.aspx in the same folder.
            Response.Redirect("Step2.aspx");
        }
    }
}
