/*
 * Static helpers for an ASP.NET shop that all read from the live HttpContext: request parameters,
 * the client address, the host name and the response charset. Request and database values are
 * converted with a fallback default. Pages are fetched over HTTP and saved as static HTML files,
 * and files are deleted or sent as downloads. Strings are hashed and DES-encrypted as hex, script
 * snippets are produced for alerts and redirects, and a few SQL lookups on member groups go
 * through MeltaRoDB. The configuration fields are read once, when the type is first used.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using MeltaRo.DBUtility;
namespace MeltaRo.Common
{
	/// <summary>
	/// 常用函数
	/// </summary>
	public class Utils
	{
		public static readonly decimal MAX_VALUE = 1000M;
		public static readonly int max=10000;
		/// <summary>
		/// The database user name followed by a dot, used as a prefix for object names; if the
		/// setting is missing, the prefix is just a dot.
		/// </summary>
		public static readonly string dbo = System.Configuration.ConfigurationSettings.AppSettings["databaseuser"] + ".";
		public static readonly string connectionErp = System.Configuration.ConfigurationSettings.AppSettings["SQLConnStringToErp"];
		public static readonly string AdminFolder = System.Configuration.ConfigurationSettings.AppSettings["AdminFolder"];
		public static readonly string ShopFolder=System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
		/// <summary>
		/// Built once, from whichever request first touches Utils, so a live HttpContext must exist
		/// at that moment; port 80 is left out of the result, and any other port is written as a
		/// colon and its number before the slash and ShopFolder.
		/// </summary>
		public static readonly string webSite="http://" +  System.Web.HttpContext.Current.Request.Url.Host + (System.Web.HttpContext.Current.Request.Url.Port == 80 ? "" : ":" + System.Web.HttpContext.Current.Request.Url.Port) + "/" + ShopFolder;
		public static readonly string picPath=System.Configuration.ConfigurationSettings.AppSettings["picPath"];
		public static readonly string CachePath=System.Configuration.ConfigurationSettings.AppSettings["CachePath"];
		public static readonly string CacheSecurityKey=System.Configuration.ConfigurationSettings.AppSettings["CacheSecurityKey"];
		public static readonly string MiddlePictureWidth=System.Configuration.ConfigurationSettings.AppSettings["MiddlePictureWidth"];
		public static readonly string MiddlePictureHeight=System.Configuration.ConfigurationSettings.AppSettings["MiddlePictureHeight"];
		public static readonly string SmallPictureWidth=System.Configuration.ConfigurationSettings.AppSettings["SmallPictureWidth"];
		public static readonly string SmallPictureHeight=System.Configuration.ConfigurationSettings.AppSettings["SmallPictureHeight"];
		public static readonly string Transparent=System.Configuration.ConfigurationSettings.AppSettings["Transparent"];
		public static readonly string WaterMark=System.Configuration.ConfigurationSettings.AppSettings["WaterMark"];
		public static readonly string WaterMarkSize=System.Configuration.ConfigurationSettings.AppSettings["WaterMarkSize"];
		public static readonly string Position=System.Configuration.ConfigurationSettings.AppSettings["Position"];
		public static readonly string WaterMarkQuality=System.Configuration.ConfigurationSettings.AppSettings["Position"];
		public Utils()
		{}

		#region BBS MD5加密算法 
		/// <summary> 
		/// BBS MD5加密算法 
		/// </summary> 
		/// <param name="str">要加密的字符串</param> 
		public static string BBSMD5(string str) 
		{ 
			// Encoding.Default is the machine's ANSI code page, so the same non-ASCII text can
			// hash differently on servers set to different code pages.
			byte[] b = System.Text.Encoding.Default.GetBytes(str); 
			b = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(b); 
			string ret = ""; 
			for (int i = 0; i < b.Length;i++) 
				ret += b[i].ToString("x").PadLeft(2,'0'); 
			return ret; 
		} 
		#endregion 

        public static string GetIP()
        {
            string result = String.Empty;
    
            // Checked in order: the forwarded header, then REMOTE_ADDR, then UserHostAddress; the
            // first non-empty value wins even if it later fails IsIP.
            result = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
             if (result == null || result == "")
            {
                result = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            if (result == null || result == "")
            {
                result = System.Web.HttpContext.Current.Request.UserHostAddress;
            }
            if (result == null || result == "" || !Utils.IsIP(result))
            {
                return "127.0.0.1";
            }
            return result;

        }
        public static  bool IsIP(string ip)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }
		/// <summary>
		/// Ukey防复制随机数组
		/// </summary>
		public static string GetUKeyChallengeString()
		{
			System.Security.Cryptography.RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();//负责加密的类
			byte[] Rand = new byte[16];
			RNG.GetBytes(Rand); //存储生成对象的随机数
			string Str = "";   //生成的随机数组转换为字母加数字的组合
			for (int i = 0; i < 16; i++)
			{
				// Scales each random byte into the range 47 to 122, e.g. byte 128 gives 0.5*76+47
				// = 85, written as hex "55".
				double tempd = (double)Rand[i] / 256.0;
				Rand[i] = (byte)(tempd * 76 + 47);
				// Every scaled value is at least 0x2F, so each byte always gives two hex digits
				// and the string is always 32 characters.
				Str += System.Convert.ToString(Rand[i],16).ToUpper();
			}
			// The challenge is kept in session under "ikeyRandom" so a later request can compare
			// the key's answer against it; each call overwrites the previous one.
			System.Web.HttpContext.Current.Session.Add("ikeyRandom", Str);
			return Str;
		}
		
		#region 关闭当前窗口
		/// <summary>
		/// 关闭当前窗口
		/// </summary>
		public static string CloseWindow()
		{
			return ("<script language=javascript>window.close();</script>");
		}
		#endregion

		#region 转向URL
		public static string Redirect(string url)
		{
            // Returns markup to write into the page output; the url is placed inside a
            // double-quoted script string as given.
            return "<script language=javascript>this.location = \"" + url + "\";</script>";
		}
        public static string RedirectParent(string url)
        {
            // Same as Redirect, but navigates the parent frame instead of the current window.
            return "<script language=javascript>parent.location = \"" + url + "\";</script>";
        }
		#endregion

		#region 生成随机数
		/// <summary>
		/// 生成随机数
		/// </summary>
		public static string Rndnum(int length)
		{
			string Zvalue = "0,1,2,3,4,5,6,7,8,9,a,b,c,d,e,f,g,h,i,g,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";
			string[] Zbuffer = Zvalue.Split(',');
			string s_tmp="";
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			byte[] rndBytes = new byte[4];
			for (int i=1;i<length+1;i++)
			{
				rng.GetBytes(rndBytes);
				// The remainder ranges from 0 to 25, so characters are drawn only from the first
				// 26 entries of Zbuffer, the digits through "p".
				int num=(int)(BitConverter.ToUInt32(rndBytes,0) % 26);
				s_tmp+=Zbuffer[num];
			}
			return(s_tmp);
		}
		#endregion

		/***************************************************
		'函数名：EncryptionString
		'作  用：对字符串进行MD5加密
		'参  数：str--要加密的原字符串
		'        code--加密位数，16或32
		'返回值：加密后字符串
		***************************************************/
		#region 对字符串进行MD5加密
		public static string EncryptionString(string str,int code)
		{
			if(code==16)
			{
				// The framework returns 32 uppercase hex digits; the 16-character form is the
				// lowercase middle slice, characters 8 through 23.
				return(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8,16));
			}
			else if(code==32)
			{
				return(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower());
			}
			// Any code other than 16 or 32 gets a fixed 32-character string of zeros, whatever the
			// input.
			return("00000000000000000000000000000000");
		}
		#endregion

   
		/***************************************************
		'函数名：CreatePicName
		'作  用：生成新的图片名字
		'参  数：picName--原图片名
		'返回值：新的图片名
		***************************************************/
		#region 生成新的图片名字
		public static string CreatePicName(String picName)
		{
			// The same name always gives the same 16-character result, so re-uploading a file with
			// one name maps to the same new name.
			return(Utils.EncryptionString(picName,16));
		}
		#endregion

		#region 显示信息框
		public static string ShowMsg(string msg)
		{
			// Double quotes are backslash-escaped so the message stays inside the alert's string
			// literal.
			return ("<script language=javascript>alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
		}

		public static void ShowMsg2(Page page, string msg)
		{
			// A fresh Guid key per call means every message is registered, since the page ignores
			// a second startup script with a key it already has.
			page.RegisterStartupScript(Guid.NewGuid().ToString(), "<script type=\"text/javascript\">alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
		}
		public static void WriteJS(Page page, string jsCode)
		{
			page.RegisterStartupScript(Guid.NewGuid().ToString(), "<script type=\"text/javascript\">" + jsCode + "</script>");
		}
		#endregion

		/***************************************************
		'函数名：bShow
		'作  用：把^ 转换为<br>
		***************************************************/
		public static string bShow(object lee)
		{
			string str="";
			if(lee!=null)
			{
				if(lee.ToString()!="")
				{
					// Empty pieces are skipped, so "a^^b" becomes "a<br />b<br />"; every kept
					// piece, the last included, gets a trailing break; null or empty input gives
					// "".
					string[] strarry=lee.ToString().Split('^');
					for(int i=0;i<strarry.Length;i++)
					{
						if(strarry[i]!=null && strarry[i]!="")
						{
							str+=strarry[i].ToString()+"<br />";
						}
					}
				}
			}
			return(str);
		}

		/// <summary>An uploaded picture: its content reads as an image and its name ends in .jpg, .jpeg, .gif, .png or .bmp.</summary>
		public static bool IsImage(HttpPostedFile postedFile)
		{
			string ext = Path.GetExtension(postedFile.FileName).ToLower();
			// Both tests must pass: the bytes must decode as an image and the extension must be
			// one of the five listed; the check reads the upload's InputStream.
			return IsImage(postedFile.InputStream) && Array.IndexOf(new string[] { ".jpg", ".jpeg", ".gif", ".png", ".bmp" }, ext) >= 0;
		}

		public static  bool IsImage(Stream postedFileStream)
		{
			bool isImage = false;
			try
			{
				// FromStream throws on data it cannot decode; any exception is treated as not an
				// image.
				System.Drawing.Image image = System.Drawing.Image.FromStream(postedFileStream);
				isImage = true;
			}
			catch
			{
				isImage = false; 
			}
			return(isImage);
		} 

		public static bool CheckIndexOf(int i)
		{
			// Meant for IndexOf results, where -1 means not found and any index from 0 up means
			// found.
			if (i < 0)
			{
				return (false);
			}
			else
			{
				return (true);
			}
		}

		public static string LeeAddSign(string str)
		{
			// Wraps a value in commas, e.g. "5" becomes ",5,", so a search in a comma-wrapped list
			// matches whole items only and ",5," is not found inside ",15,".
			return "," + str + ",";
		}

		public static string GetUrl(string url)
		{
			// The page is decoded with the charset the current response is using, so the fetched
			// page is expected to share it.
			string m_Encoding = HttpContext.Current.Response.Charset;  //设置html页的编码
			System.IO.StreamReader sr = null;

			try
			{
				System.Net.WebRequest wReq = System.Net.WebRequest.Create(url);
				System.Net.WebResponse wResp = wReq.GetResponse();

				System.IO.Stream s = wResp.GetResponseStream();
				if(m_Encoding == "utf-8")
				{
					// For utf-8 the reader is told not to detect byte order marks and decodes as
					// UTF-8 regardless.
					sr = new System.IO.StreamReader(s, System.Text.Encoding.GetEncoding(m_Encoding),false);
				}
				else
				{
					sr = new System.IO.StreamReader(s, System.Text.Encoding.GetEncoding(m_Encoding));
				}

				string html = sr.ReadToEnd();
				s.Flush();
				s.Close();
				sr.Close();
				return html;
			}
			catch
			{
				// Any failure, from the request to decoding, returns an empty string, which
				// CreateHtml and CreateHtml1 take as a signal to write nothing.
				return "";
			}
		}

		public static void CreateHtml(string url,string filename,string folder)
		{
			string html = GetUrl(url);
			if(html != "")
			{
				// The folder is resolved one level up from the current page ("../"), unlike
				// CreateHtml1, which resolves from the site root.
				CreateFile(html,filename + ".html",folder);
			}
		}	
	
		public static void CreateHtml1(string url,string filename,string folder)
		{
			string html = GetUrl(url);
			if(html != "")
			{
				CreateFile1(html,filename + ".html",folder);
			}
		}

		public static void CreateFile(string content,string page,string folder)
		{
			string m_Encoding = HttpContext.Current.Response.Charset;  //设置html页的编码
			System.IO.StreamWriter sw = null;

			// When the target folder does not exist, nothing is written and no error is raised.
			if (System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("../"+folder)))
			{
				if(m_Encoding == "utf-8")
				{
					// A StreamWriter without an explicit encoding writes UTF-8 without a byte
					// order mark, which is why the utf-8 case takes this branch.
					sw = new System.IO.StreamWriter(HttpContext.Current.Server.MapPath("../"+folder) + page, false);
				}

				if(sw == null)
				{
					// The file name is appended straight onto the mapped folder path with no
					// separator added, and an existing file is overwritten.
					sw = new System.IO.StreamWriter(HttpContext.Current.Server.MapPath("../"+folder)+ page, false, System.Text.Encoding.GetEncoding(m_Encoding));
				}
				sw.Write(content);
				sw.Flush();
				sw.Close();
			}
		}

		#region 创建新的Html页面
		/// <summary>
		/// 创建新的Html页面
		/// </summary>
		/// <param name="content">Html内容</param>
		/// <param name="page">Html名称</param>
		/// <param name="folder">Html存放文件夹</param>
		public static void CreateFile1(string content,string page,string folder)
		{
			string m_Encoding = HttpContext.Current.Response.Charset;  //设置html页的编码
			System.IO.StreamWriter sw = null;

			// Resolves the folder from the site root ("/") rather than from the current page;
			// otherwise it behaves exactly like CreateFile.
			if (System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("/"+folder)))
			{
				if(m_Encoding == "utf-8")
				{
					sw = new System.IO.StreamWriter(HttpContext.Current.Server.MapPath("/"+folder) + page, false);
				}

				if(sw == null)
				{
					sw = new System.IO.StreamWriter(HttpContext.Current.Server.MapPath("/"+folder)+ page, false, System.Text.Encoding.GetEncoding(m_Encoding));
				}
				sw.Write(content);
				sw.Flush();
				sw.Close();
			}
		}
		#endregion

		public static void DeleteFile(string page,string folder)
		{
			// Builds the same "../"+folder path and ".html" suffix that CreateHtml writes, so
			// passing the same page and folder removes that file.
			if (System.IO.File.Exists(HttpContext.Current.Server.MapPath("../"+folder)+page + ".html"))
			{
				System.IO.File.Delete(HttpContext.Current.Server.MapPath("../"+folder)+page + ".html");
			}
		}

		public static void DeleteFolder(string dir)
		{
			if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
			{
				// Directory.Delete without the recursive flag only removes an empty directory, so
				// files are deleted and subfolders recursed into first.
				foreach(string d in Directory.GetFileSystemEntries(dir)) 
				{ 
					if (File.Exists(d)) 
						File.Delete(d); //直接删除其中的文件 
					else 
						DeleteFolder(d); //递归删除子文件夹 
				} 
				Directory.Delete(dir); //删除已空文件夹 
			} 
		}


/// <summary>
/// DES 加密字符串
/// </summary>
/// <param name="pToEncrypt">待加密的字符串</param>
/// <param name="sKey">8位字符的密钥字符串</param>
/// <returns>加密后的字符串</returns>
public static string DESEncrypt(string pToEncrypt, string sKey)
{
	DESCryptoServiceProvider des = new DESCryptoServiceProvider();

	byte[] inputByteArray = System.Text.Encoding.Default.GetBytes(pToEncrypt);
	// DES needs an 8-byte key, so sKey must be exactly 8 ASCII characters; the same bytes serve as
	// both key and IV.
	des.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
	des.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
	System.IO.MemoryStream ms = new System.IO.MemoryStream();
	CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
	cs.Write(inputByteArray, 0, inputByteArray.Length);
	// FlushFinalBlock pads the last block, so the ciphertext is a multiple of 8 bytes, e.g. 5
	// input bytes give 8 bytes and 16 hex characters.
	cs.FlushFinalBlock();
	System.Text.StringBuilder ret = new System.Text.StringBuilder();
	foreach (byte b in ms.ToArray()) {
		// Each byte is written as two uppercase hex digits, the form DESDecrypt parses back.
		ret.AppendFormat("{0:X2}", b);
	}
	return ret.ToString();  
}

        /// <summary>
        /// DES 解密字符串
        /// </summary>
        /// <param name="pToDecrypt">待解密的字符串</param>
        /// <param name="sKey">8位字符的密钥字符串(需要和加密时相同)</param>
        /// <returns>解密后的字符串</returns>
public static string DESDecrypt(string pToDecrypt, string sKey) {
	DESCryptoServiceProvider des = new DESCryptoServiceProvider();
	// Reads the text as hex pairs; an odd trailing character is ignored because the length is
	// halved with integer division.
	byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
	for(int x = 0; x < pToDecrypt.Length / 2; x++) {
		int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
		inputByteArray[x] = (byte)i;
	}
	des.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
	des.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
	System.IO.MemoryStream ms = new System.IO.MemoryStream();
	CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
	cs.Write(inputByteArray, 0, inputByteArray.Length);
	cs.FlushFinalBlock();
    // Decodes with Encoding.Default, so encryption and decryption must run under the same ANSI
    // code page to round-trip non-ASCII text.
    return System.Text.Encoding.Default.GetString(ms.ToArray());
}


public static string GenerateKey() {
	DESCryptoServiceProvider desCrypto =(DESCryptoServiceProvider)DESCryptoServiceProvider.Create();
	// Create gives a provider with a freshly generated random 8-byte key, which is turned into a
	// string through ASCII decoding.
	return System.Text.ASCIIEncoding.ASCII.GetString(desCrypto.Key);
}

public static object GetTableValues(string tableName, string fieldName, string parameter, string val, string total)
{

    // Only val is sent as a parameter; the table, field, column and trailing total clause are
    // placed directly into the SQL text, e.g. total "" gives "Select F From T Where P = @val ".
    string sql = "Select " + fieldName + " From " + tableName + " Where " + parameter + " = @val " + total;
    // A null val is sent as an empty string, and the result of ExecuteScalar is returned without
    // conversion.
    return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@val", val ?? "") });
}


		public static bool request(object obj)
		{
			// True only for a non-null value whose text is non-empty; a DBNull gives an empty
			// string and so returns false.
			if(obj!=null && obj.ToString()!="")
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		

		/// <summary>
		/// 判断是否为数字
		/// </summary>
		public static bool IsInt(string a)
		{
			try
			{
				// Parse throws on null, bad format and overflow, so "2147483648" returns false
				// along with "abc".
				int i = int.Parse(a);
				return true;
			}
			catch
			{
				return false;
			}
		}


		#region 转换请求值
		/// <summary>
		/// 获取一个整形
		/// </summary>
		public static int ReqIntParams(string strName, int defValue)
		{
			// Request.Params returns a string, so this call binds to the string overload of
			// GetIntValue, where TryParse also turns null into the default.
			return GetIntValue(System.Web.HttpContext.Current.Request.Params[strName], defValue);
		}


		public static int GetIntValue(object strValue,int defValue)
		{
			// Both null and DBNull map straight to the default before any parsing.
			if (strValue==null || strValue==System.DBNull.Value)
				return defValue;

			int intValue;
			if (!int.TryParse(strValue.ToString(),out intValue))
			{
				intValue=defValue;
			}
			return intValue;
		}
		/// <summary>
		/// 获取一个整数
		/// </summary>
		public static int GetIntValue(string strValue,int defValue)
		{
			int intValue;
			if (!int.TryParse(strValue,out intValue))
			{
				intValue=defValue;
			}
			return intValue;
		}
		/// <summary>
		/// 获取一个字符串
		/// </summary>
		public static string ReqStrParams(string strName, string defValue)
		{
			// Returns the raw parameter text, so an empty but present parameter gives "" rather
			// than the default.
			return GetStrValue(System.Web.HttpContext.Current.Request.Params[strName], defValue);
		}

		public static string GetStrValue(object strValue,string defValue)
		{
			if (strValue==null || strValue==System.DBNull.Value)
				return defValue;
			return strValue.ToString();
		}
		/// <summary>
		/// 获取一个decimal
		/// </summary>
		public static decimal ReqDecParams(string strName, decimal defValue)
		{
			return GetDecValue(System.Web.HttpContext.Current.Request.Params[strName], defValue);
		}

		public static decimal GetDecValue(object strValue, decimal defValue)
		{
			if (strValue==null || strValue==System.DBNull.Value)
				return defValue;

			decimal decValue;
			// TryParse uses the current culture, so the decimal separator accepted depends on the
			// server's culture settings.
			if (!decimal.TryParse(strValue.ToString(),out decValue))
			{
				decValue=defValue;
			}
			return decValue;
		}


        public static decimal GetDecValue(string strValue, decimal defValue)
        {
            decimal decValue;
            if (!decimal.TryParse(strValue, out decValue))
            {
                decValue = defValue;
            }
            return decValue;
        }
		/// <summary>
		/// 获取一个时间
		/// </summary>
		public static DateTime ReqDTParams(string strName, DateTime defValue)
		{
				return GetDTValue(System.Web.HttpContext.Current.Request.Params[strName], defValue);
		}
		public static System.DateTime ReqDTParams(string strName)
		{
			// A missing or unparsable value gives DateTime.MinValue, which callers can test to
			// mean no date given.
			return GetDTValue(System.Web.HttpContext.Current.Request.Params[strName], System.DateTime.MinValue);
		}

		public static DateTime GetDTValue(object strValue,DateTime defValue)
		{
			if (strValue==null || strValue==System.DBNull.Value)
				return defValue;
			
			System.DateTime dtValue;
			if (!System.DateTime.TryParse(strValue.ToString(),out dtValue))
			{
				dtValue=defValue;
			}
			return dtValue;

		}
		/// <summary>
		/// 获取一个时间
		/// </summary>
		public static DateTime GetDTValue(string strValue,DateTime defValue)
		{
			System.DateTime dtValue;
			if (!System.DateTime.TryParse(strValue,out dtValue))
			{
				dtValue=defValue;
			}
			return dtValue;
		}
		/// <summary>
		/// 获取一个bool值
		/// </summary>
		public static bool ReqBooParams(string strName, bool defValue)
		{
			return GetBooValue(System.Web.HttpContext.Current.Request.Params[strName], defValue);
		}

		public static bool GetBooValue(object strValue,bool defValue)
		{
			if (strValue==null || strValue==System.DBNull.Value)
				return defValue;

			bool booValue;
			// bool.TryParse accepts only "true" or "false" in any case, so "1" or "on" gives the
			// default.
			if (!bool.TryParse(strValue.ToString(),out booValue))
			{
				booValue=defValue;
			}
			return booValue;
		}

		#endregion

		public static string SplitText(string text,int len,string stext)
		{
			string result = text;
			// Cuts to len characters and appends stext only when longer, e.g. ("abcdef", 3, "...")
			// gives "abc..."; text must not be null.
			if(text.Length > len)
			{
				result = text.Substring(0,len) + stext;
			}
			return result;
		}

		/// <summary>
		/// 下载请求文件,该文件实际存放在服务器上
		/// </summary>
		/// <param name="path">文件所在的目录</param>
		/// <param name="s_fileName">文件名</param>
		public static void DownLoad(string path,string s_fileName)
		{
			HttpContext curContext = HttpContext.Current;
			//设置contenttype为application，以便下载
			curContext.Response.ContentType = "application/ms-download";
			// 文件本地路径
			FileInfo f = new FileInfo(curContext.Server.MapPath(path) + s_fileName);
			// Clear discards anything already buffered so only the file bytes follow the headers.
			curContext.Response.Clear();
			curContext.Response.AddHeader("Content-Type", "application/octet-stream");
			curContext.Response.Charset="utf-8";
			// The file name is URL-encoded as UTF-8 so non-ASCII names survive in the header.
			curContext.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(f.Name,System.Text.Encoding.UTF8));
			curContext.Response.AddHeader("Content-Length", f.Length.ToString());
			curContext.Response.WriteFile(f.FullName);
			curContext.Response.Flush();
			curContext.Response.Clear();
			// End stops the rest of the page from running and adding output after the file.
			curContext.Response.End();
		}


		public static bool filter(string str)
		{
			string sqlstr = ";|and|1=1|exec|insert|select|delete|update|like|count|chr|mid|master|or|truncate|char|declare|join|@";
			string[] sqlstrarry = sqlstr.Split(new char[]{'|'});
			// Blank or all-space input always passes; otherwise a keyword fails the check only
			// when a space sits right before or after it.
			if(str.Trim()!="")
			{
				foreach(string sqlstring in sqlstrarry)
				{
					// For example "a or b" contains " or" and returns false, while "select" on its
					// own has no neighbouring space and returns true.
					if(str.ToLower().IndexOf(sqlstring+" ")>-1 || str.ToLower().IndexOf(" "+sqlstring)>-1)
					{
						return false;
					}
				}
			}
			return true;
		}


		#region 获取比要求消费金额低的最高会员组ID
		/// <summary>
		/// 获取比要求消费金额低的最高会员组ID
		/// </summary>
		/// <param name="expenditure">消费金额</param>
		/// <returns>比要求消费金额低的最高会员组ID</returns>
		private static int GetTopGroupID(decimal expenditure)
		{
			int result = 0;     //会员组ID
			// Picks the group with the largest LeastAmount not above expenditure; the amount is
			// written into the SQL text using the current culture's number format.
			string cmdText = "Select Top 1 MemberGroupID From MemberGroup Where LeastAmount <= "  + expenditure + " Order By LeastAmount Desc";
			try
			{
				// When no group qualifies, ExecuteScalar's result has no usable text, the
				// exception is swallowed, and 0 is returned.
				result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null).ToString());
			}
			catch
			{}
			return result;
		}
		#endregion

		#region 更改会员组ID
		/// <summary>
		/// 更改会员组ID
		/// </summary>
		/// <param name="groupID">会员组ID</param>
		/// <param name="memberID">会员ID</param>
		/// <returns>-1失败，0没有更改，1成功</returns>
		private static int UpdateMember(int groupID,int memberID)
		{
			string cmdText = "UPDATE Member SET	GroupID = " + groupID + " Where MemberID = " + memberID;
			int result = 0;
			try
			{
				// Returns whatever ExecuteNonQuery reports, or -1 when the update throws.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		#endregion

		#region 获取会员以前所在的会员组ID
		/// <summary>
		/// 获取会员以前所在的会员组ID
		/// </summary>
		/// <returns>会员以前所在的会员组ID</returns>
		private static int GetMemberOldGroupID(int memberID)
		{
			string sql = "select GroupID from Member where MemberID = " + memberID;
			// The unboxing cast only succeeds when GroupID comes back as an int.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sql,null);
		}
		#endregion

		#region 返回主机名
		/// <summary>
		/// 返回主机名
		/// </summary>
        public static string GetHost()
        {
            // Same text as the webSite field, but built from the current request on every call.
            return "http://" + System.Web.HttpContext.Current.Request.Url.Host + (System.Web.HttpContext.Current.Request.Url.Port == 80 ? "" : ":" + System.Web.HttpContext.Current.Request.Url.Port) + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
        }
		#endregion

		#region 数据库数据转换到数字，为空时返回默认值
		public static int GetDbIntValue(object obj,int defValue)
		{
			// Only DBNull maps to the default; null is not handled, and text that does not parse
			// throws FormatException.
			if (obj == System.DBNull.Value)
			{
				return defValue;
			}
			else
			{
				return int.Parse(obj.ToString());
			}
		}
		#endregion
		#region 数据库数据转换到字符串，为空时返回默认值
		public static string GetDbStringValue(object obj,string defValue)
		{
			if (obj == System.DBNull.Value)
			{
				return defValue;
			}
			else
			{
				return obj.ToString();
			}
		}
		#endregion
		#region 数据库数据转换到浮点数，为空时返回默认值
		public static float GetDbFloatValue(object obj,float defValue)
		{
			// Unlike the other GetDb helpers, null also returns the default here.
			if (obj == System.DBNull.Value || obj == null)
			{
				return defValue;
			}
			else
			{
				return float.Parse(obj.ToString());
			}
		}
		#endregion
		#region 数据库数据转换到decimal，为空时返回默认值
		public static decimal GetDbDecimalValue(object obj,decimal defValue)
		{
			if (obj == System.DBNull.Value)
			{
				return defValue;
			}
			else
			{
				return decimal.Parse(obj.ToString());
			}
		}
		#endregion
		#region 数据库数据转换到日期类型，为空时返回默认值
		public static DateTime GetDbDateTimeValue(object obj,DateTime defValue)
		{
			if (obj == System.DBNull.Value)
			{
				return defValue;
			}
			else
			{
				return DateTime.Parse(obj.ToString());
			}
		}
		#endregion
		#region 数据转换
		public static T Parse<T>(object objValue,T defValue)
		{
			T returnValue = defValue;
			if (objValue == null)
			{
				return returnValue;
			}
			
			if (objValue == DBNull.Value)
			{
				return returnValue;
			}
			
			try
			{
				// This is a plain cast, not a conversion: a boxed int with T as long fails and
				// returns the default, so Parse<long>((object)5, 0L) gives 0.
				returnValue = (T)objValue;
			}
			catch
			{
				returnValue = defValue;
			}
			
			return returnValue;
		}

		public static T Parse<T>(object objValue)
		{
			return Parse<T>(objValue, default(T));
		}
		#endregion

		#region 过滤Json特殊字符
		public static string JsonCharFilter(string sourceStr)
		{
			// Backslashes are doubled first so the backslashes added by the later replacements are
			// not doubled again.
			sourceStr = sourceStr.Replace(@"\", @"\\");
			sourceStr = sourceStr.Replace("\b", @"\" + "b");
			sourceStr = sourceStr.Replace("\t", @"\" + "t");
			sourceStr = sourceStr.Replace("\n", @"\" + "n");
			sourceStr = sourceStr.Replace("\f", @"\" + "f");
			sourceStr = sourceStr.Replace("\r", @"\" + "r");
			// Quotes are escaped so the text can sit inside a double-quoted JSON string; a tab
			// becomes the two characters backslash and t.
			sourceStr = sourceStr.Replace("\"", @"\" + "\"");

			return sourceStr;
		}
		#endregion


        public static bool IsChineseLetter(string str)
        {	
            bool result=false;	
            for(int i=0;i<str.Length;i++)
            {
                // Each pass overwrites result, so only the last character decides: "a中" gives
                // true, "中a" gives false, and an empty string gives false.
                if(Convert.ToInt32(Convert.ToChar(str.Substring(i,1)))<Convert.ToInt32(Convert.ToChar(128)))
                {
                    result=false;		
                }
                else
                {
                    result=true;		
                }
            }
            return result;
        }	



	}
}
