/*
 * Performs the installation when called with type=setup in the query string. It refuses to run if
 * install.lock exists. Otherwise it runs the five scripts in sqlscript against the given server
 * and writes the connection settings into web.config, creating install.lock only if everything
 * succeeded. A failed step does not stop later ones: each failure overwrites message with the
 * latest exception text and clears installOk. The response body is message alone, which is "ok" on
 * success or the last error otherwise.
 */
using System.IO;
using System.Xml;
using System.Text;
using MeltaRo.DBUtility;
namespace MeltaRo.Install
{
    /// <summary>
    /// Step2 的摘要说明。
    /// </summary>
    public class Step2 : System.Web.UI.Page
    {
        /// <summary>
        /// Holds "ok" until some step fails; after that, it holds the most recent error text.
        /// </summary>
        public string message = "ok";
        /// <summary>
        /// Cleared by any failure and never set back to true. Setup uses it to decide whether to
        /// write install.lock.
        /// </summary>
        bool installOk=true;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if(Request.QueryString["type"]=="setup") //只要访问内含 type的参数值为setup的url 则表示执行以下代码
            {
                // The lock file turns every later setup request into a notice. Response.End ends
                // the request, so the return is reached only if End does not stop execution.
                if (File.Exists(Server.MapPath("install.lock")))
                {
                    Response.Write("系统已安装!");
                    Response.End();
                    return;
                }
                // A non-empty value gets a trailing slash; for example, "shop" becomes "shop/", so
                // Setup checks "/shop/Install/". An empty value stays empty, giving "/Install/".
                string virtualDir=Request.QueryString["virtual"].ToString() == "" ? "" : Request.QueryString["virtual"].ToString() +"/";
                string server = Request.QueryString["ip"];
                string dbname = Request.QueryString["name"];
                string user = Request.QueryString["account"];
                string pwd=Request.QueryString["pass"];

                Setup(virtualDir,server ,dbname ,user,pwd); //安装Install
            }               
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any ']' inside it; for example, a]b becomes
        /// [a]]b], and null becomes [].
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Runs one script through MeltaRoDB.ExecuteCommandWithSplitter and turns any exception
        /// into message and installOk, so callers never see that exception.
        /// </summary>
        private void ExecuteSql(string strServer, string strDBName, string strUser, string strPwd, string strSql)
        {
            string connStr;
            // Built the same way as the SQLConnString value that WriteWebConfig saves.
            connStr = "SERVER=" + strServer + ";UID=" + strUser + ";PWD=" + strPwd + ";DATABASE=" + strDBName + ";";
            try
            {
                MeltaRoDB.ExecuteCommandWithSplitter(connStr, strSql);
            }
            catch (System.Exception E)
            {
                // Single quotes become spaces, backslashes become slashes, and line breaks become
                // the literal two-character sequences \r and \n. For example, "Can't\r\nlog in"
                // becomes "Can t\r\nlog in" on a single line.
                message = E.Message.Replace("'", " ");
                message = message.Replace("\\", "/");
                message = message.Replace("\r\n", "\\r\\n");
                message = message.Replace("\r", "\\r");
                message = message.Replace("\n", "\\n");
                installOk = false;
            }
        }

        /// <summary>
        /// Runs setup1.sql. It is called first by AddDBTable, before anything is created.
        /// </summary>
        private void DeleteTableAndSP(string strServer, string strDBName, string strUser, string strPwd)
        {
            StringBuilder strSql = new StringBuilder();
            using (StreamReader sr = new StreamReader(Server.MapPath("sqlscript\\setup1.sql"), Encoding.UTF8))
            {
                strSql.Append(sr.ReadToEnd());
                sr.Close();
            }
            string sql = strSql.ToString();
            // For any account other than "sa" (a case-sensitive comparison), each [dbo] in the
            // script becomes the bracketed user name; for example, user web gives [web].
            if (strUser!="sa")
                sql=sql.Replace("[dbo]",QuoteName(strUser));
            ExecuteSql(strServer, strDBName, strUser, strPwd, sql);
        }

        /// <summary>
        /// Runs three scripts in order: tables (setup2.1), stored procedures (setup2.2), and views
        /// (setup2.3). A failure in one is recorded, and the next still runs.
        /// </summary>
        private void CreateTableAndSP(string strServer, string strDBName, string strUser, string strPwd)
        {			
            StringBuilder strSql = new StringBuilder();
            using (StreamReader sr = new StreamReader(Server.MapPath("sqlscript\\setup2.1.sql"), Encoding.UTF8))
            {
                strSql.Append(sr.ReadToEnd());
                sr.Close();
            }
            string sql = strSql.ToString();
            if (strUser!="sa")
                sql=sql.Replace("[dbo]",QuoteName(strUser));

            ExecuteSql(strServer, strDBName, strUser, strPwd, sql);
            //添加存储过程
            strSql.Remove(0, strSql.Length);
            using (StreamReader sr = new StreamReader(Server.MapPath("sqlscript\\setup2.2.sql"), Encoding.UTF8))
            {
                strSql.Append(sr.ReadToEnd());
                sr.Close();
            }
            sql = strSql.ToString();
            // Only the procedure script is trimmed, and every double quote in it is turned into a
            // single quote before it is sent.
            sql = sql.Trim().Replace("\"", "'");
            if (strUser!="sa")
                sql=sql.Replace("[dbo]",QuoteName(strUser));
            ExecuteSql(strServer, strDBName, strUser, strPwd, sql);
            //添加视图
            strSql.Remove(0, strSql.Length);
            using (StreamReader sr = new StreamReader(Server.MapPath("sqlscript\\setup2.3.sql"), Encoding.UTF8))
            {
                strSql.Append(sr.ReadToEnd());
                sr.Close();
            }
            sql = strSql.ToString();
            if (strUser!="sa")
                sql=sql.Replace("[dbo]",QuoteName(strUser));
            ExecuteSql(strServer, strDBName, strUser, strPwd, sql);
        }

        /// <summary>
        /// 初始化系统基本数据
        /// </summary>
        /// <param name="strServer"></param>
        /// <param name="strDBName"></param>
        /// <param name="strUser"></param>
        /// <param name="strPwd"></param>
        private void InitialDB(string strServer, string strDBName, string strUser, string strPwd)
        {
            // Because ExecuteSql catches its own errors, this catch sees only failures in reading
            // setup3.sql.
            try
            {
                StringBuilder strSql = new StringBuilder();
                using (StreamReader sr = new StreamReader(Server.MapPath("sqlscript\\setup3.sql"), Encoding.UTF8))
                {
                    strSql.Append(sr.ReadToEnd());
                    sr.Close();
                }
                string sql = strSql.ToString();
                if (strUser!="sa")
                    sql=sql.Replace("[dbo]",QuoteName(strUser));
                ExecuteSql(strServer, strDBName, strUser, strPwd, sql);
            }
            catch (System.Exception E)
            {
                message = E.Message.Replace("'", " ");
                message = message.Replace("\\", "/");
                message = message.Replace("\r\n", "\\r\\n");
                message = message.Replace("\r", "\\r");
                message = message.Replace("\n", "\\n");
                installOk=false;
            }   
        }

        /// <summary>
        /// The order matters: drop first, then create, then load the base data.
        /// </summary>
        protected void AddDBTable(string strServer, string strDBName, string strUser, string strPwd)
        {         
            try
            {
                DeleteTableAndSP(strServer, strDBName, strUser, strPwd);
                CreateTableAndSP(strServer, strDBName, strUser, strPwd);
                InitialDB(strServer, strDBName, strUser, strPwd);
            }
            catch (System.Exception E)
            {
                message = E.Message.Replace("'", " ");
                message = message.Replace("\\", "/");
                message = message.Replace("\r\n", "\\r\\n");
                message = message.Replace("\r", "\\r");
                message = message.Replace("\n", "\\n");
                installOk=false;
            }
        }

        /// <summary>
        /// Sets the DbName, SQLConnString and ShopFolder values in web.config. All three are
        /// changed in memory before Save, so a missing key throws first and nothing is written to
        /// disk.
        /// </summary>
        private void WriteWebConfig(string strVirtual, string strServer, string strDBName, string strUser, string strPwd)
        {	
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, Load does not fetch any external resources referenced by
                // web.config.
                xmlDoc.XmlResolver = null;
                string configFile=System.Web.HttpContext.Current.Server.MapPath("../web.config");
                string xmlPath = "/configuration/appSettings/add[@key='?']";
                xmlDoc.Load(configFile);
                XmlNode xmlNode1 = xmlDoc.SelectSingleNode(xmlPath.Replace("?","DbName"));
                XmlNode xmlNode2 = xmlDoc.SelectSingleNode(xmlPath.Replace("?","SQLConnString")); //这是该操作的关键
                XmlNode xmlNode3 = xmlDoc.SelectSingleNode(xmlPath.Replace("?","ShopFolder"));
            
                xmlNode1.Attributes["value"].InnerText=strDBName;
                xmlNode2.Attributes["value"].InnerText="SERVER="+strServer+";UID="+strUser+";PWD="+strPwd+";DATABASE="+strDBName+";";
                xmlNode3.Attributes["value"].InnerText=strVirtual;

                // The file is written only after all three values are set.
                xmlDoc.Save(configFile);
            }
            catch(System.Exception E)
            {
                message = E.Message.Replace("'", " ");
                message = message.Replace("\\", "/");
                message = message.Replace("\r\n", "\\r\\n");
                message = message.Replace("\r", "\\r");
                message = message.Replace("\n", "\\n");
                installOk=false;
            }
        }

		/// <summary>
		/// Validates the virtual directory, builds the database, then writes web.config, and
		/// finally answers with message.
		/// </summary>
		private void Setup(string virtualDir, string server, string dbname, string user, string pwd)
		{
			// 二、1、判断虚拟目录是否存在
			if (!Directory.Exists(Server.MapPath("/" + virtualDir + "Install/"))) //如果无虚拟目录
			{
				// Response.End ends the request here, so no database work starts when the folder
				// is missing.
				installOk=false;
				message="虚拟目录不存在!";
				Response.Write(message);
				Response.End();
			}

            // 二、2、创建数据库表 添加存储过程 视图 初始化数据
            AddDBTable(server, dbname, user, pwd);
				
			// 二、3、修改web.config配置文件
            WriteWebConfig(virtualDir, server, dbname, user, pwd);
            // The lock is written only if every step succeeded, so a failed install can be run
            // again. WriteWebConfig itself runs even after a database failure.
            if (installOk)
                File.WriteAllText(Server.MapPath("install.lock"), System.DateTime.Now.ToString());

			// The response contains only message, which is either "ok" or the last recorded error.
			Response.Write(message);
			Response.End();
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Attaches Page_Load before base.OnInit raises any later page events.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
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
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
