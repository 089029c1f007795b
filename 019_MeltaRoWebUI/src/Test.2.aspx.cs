/*
 * A test page whose button handlers each run one standalone task. The tasks are hashing text,
 * copying or updating members from an Access (Jet) database into MemberDB, listing the tables and
 * columns of two Access files, rewriting stored passwords, counting rows in an XML file, and
 * filling a PayPal cart button. The handlers share only page controls, and each one opens and
 * closes its own connection. OnInit calls InitializeComponent, which attaches the click handlers
 * and Page_Load. File names typed by the user pass through GetPathInBaseDirectory, which throws if
 * the path resolves outside the application's base directory.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls; 
using System.Data.SqlClient ;
using System.Xml;
using MeltaRo.Utility;
using PayPal;
using PayPal.Web.Controls;

namespace MeltaRo.WebUI
{
	public class Test : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button btnGetValue;
		protected System.Web.UI.WebControls.Button btnUploadUsers;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.TextBox TextBox3;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button btnGetDataTableSchema;
		protected System.Web.UI.WebControls.DataGrid dgTableSchema;
		protected System.Web.UI.WebControls.TextBox txtAccessFile1;
		protected System.Web.UI.WebControls.TextBox txtAccessFile2;
		protected System.Web.UI.WebControls.Label lblSchema1;
		protected System.Web.UI.WebControls.Label lblSchema2;
		protected System.Web.UI.WebControls.Button btnUpdatePassword;
		protected System.Web.UI.WebControls.TextBox txtUPFile;
		protected System.Web.UI.WebControls.Button btnCount;
		protected System.Web.UI.WebControls.Button btnGetXml;
		protected System.Web.UI.WebControls.Button btnTestFolder;
		protected PayPal.Web.Controls.UploadCompleteCartButton UploadCompleteCartButton1;
		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		protected System.Web.UI.WebControls.LinkButton lnktest;
		protected System.Web.UI.WebControls.TextBox txtUserID;

	
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			 // Runs on every request, postbacks included, so the base directory always appears at
			 // the top of the response.
			 Response.Write(AppDomain.CurrentDomain.BaseDirectory.ToString());

			// BusinessEmail is assigned only on the first request; postbacks do not set it again
			// here.
			if (! IsPostBack) 
			{
				UploadCompleteCartButton1.BusinessEmail = "merchant@shop.example";
			}
		
		}

		/// <summary>
		/// The lookup itself happens in WebUtils.GetString; this method only forwards the key.
		/// </summary>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}


		/// <summary>
		/// Splits the input on commas and parses each piece as an integer, putting that number into
		/// all three columns. A piece that fails to parse is dropped by the empty catch, so "3,x,
		/// 5" gives two rows, 3 and 5 (Int32.Parse accepts surrounding spaces). A null input throws
		/// at Split, before the loop's try.
		/// </summary>
		public  DataTable GetValuesTable( string strFieldValues )
		{ 
			DataTable dtValue = new DataTable(); 
			ProductFieldDB ob = new ProductFieldDB();
		
			string[] arrValue = strFieldValues.Split( ',' ); 

			dtValue.Columns.Add(new DataColumn("FieldID", typeof(Int32)));	
			dtValue.Columns.Add(new DataColumn("FieldName", typeof(string)));	
			dtValue.Columns.Add(new DataColumn("FieldValue", typeof(string)));	
 
			for(int i=0;i<arrValue.Length;i++)
			{	
				try
				{
					int id =Int32.Parse(arrValue[i].ToString()); 
	 
					DataRow dr = dtValue.NewRow(); 

					dr[0]	= id; 
					dr[1]	= id; 
					dr[2]	= id;
		 
					dtValue.Rows.Add(dr); 				
				}	
				catch{}
	
			}  


			return dtValue; 
		}
		 

		/// <summary>
		/// Encoding.Default is the machine's ANSI code page, so the same non-ASCII text can hash
		/// differently on another server.
		/// </summary>
		private string GetMD5String(string strInput)
		{  
			byte[] encryptstring =  System.Text.Encoding.Default.GetBytes(strInput); 
			encryptstring = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(encryptstring);
            
			string encryptvalue="";
			// Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
			// string.
			for(int i=0;i<encryptstring.Length;i++)
			{ encryptvalue += encryptstring[i].ToString("x").PadLeft(2, '0');}
			// Keeps characters 8 to 23 of the 32, which are the middle 8 bytes of the hash,
			// returned as 16 hex characters.
			return encryptvalue.Substring(8,16);
		}

		/// <summary>
		/// GetFullPath resolves "..", so a name like "..\x.mdb" ends outside the base folder and
		/// throws instead of being returned.
		/// </summary>
		private static string GetPathInBaseDirectory(string filePath)
		{
			string basePath = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
			// The trailing separator stops a sibling folder such as "app2" from matching the
			// prefix "app".
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(filePath);
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
				throw new UnauthorizedAccessException("The file is outside the application folder.");
			return fullPath;
		}



		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the Load event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.btnUploadUsers.Click += new System.EventHandler(this.btnUploadUsers_Click);
			this.btnGetValue.Click += new System.EventHandler(this.btnGetValue_Click);
			this.btnGetDataTableSchema.Click += new System.EventHandler(this.btnGetDataTableSchema_Click);
			this.btnUpdatePassword.Click += new System.EventHandler(this.btnUpdatePassword_Click);
			this.btnCount.Click += new System.EventHandler(this.btnCount_Click);
			this.btnGetXml.Click += new System.EventHandler(this.btnGetXml_Click);
			this.btnTestFolder.Click += new System.EventHandler(this.btnTestFolder_Click);
			this.UploadCompleteCartButton1.Click += new System.EventHandler(this.UploadCompleteCartButton1_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{  
			Response.Write(  GetMD5String(TextBox1.Text.Trim() )); 
		}


		/// <summary>
		/// Scales the source image to 220 pixels wide and keeps the aspect ratio with integer
		/// division. For example, 440×300 gives 300*220/440 = 150, so 220×150.
		/// </summary>
		private void GetThumbnailPic(int width)
		{
			String picPath = @"G:\wwwroot\MeltaRo1x\MeltaRo_WebUI\Upload\B-50.jpg";   
			String path = @"G:\wwwroot\MeltaRo1x\MeltaRo_WebUI\Upload\B-502.jpg";  

			System.Drawing.Image image = System.Drawing.Image.FromFile( picPath );  
			Size thumbnailSize   = new Size(220,image.Height*220/image.Width); 
			System.Drawing.Image bitmap = new Bitmap(thumbnailSize.Width, thumbnailSize.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			// The white fill shows through any transparent areas, because JPEG has no
			// transparency.
			graphics.Clear(Color.White);
			graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 
			new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
			
			bitmap.Save( path ,System.Drawing.Imaging.ImageFormat.Jpeg);
			graphics.Dispose();

		}

		private void btnGetValue_Click(object sender, System.EventArgs e)
		{
			// Reads user names and passwords from db/ly.mdb. The connection is closed before the
			// loop because the filled DataSet no longer needs it.
			string accessFile = AppDomain.CurrentDomain.BaseDirectory + "db/ly.mdb";
			System.Data.OleDb.OleDbConnection myConnection = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + accessFile  );
			
		
			System.Data.OleDb.OleDbDataAdapter myDataAdapter = new System.Data.OleDb.OleDbDataAdapter("SELECT UserName,UserPassword FROM Dv_User ORDER BY UserID",myConnection);
			
			
			DataSet myDataSet = new DataSet();
			myConnection.Open();
			
			myDataAdapter.Fill(myDataSet,"Members" );  
			
			myConnection.Close();

			MemberDB memDB = new MemberDB();
		  
			for(int i=0 ; i < myDataSet.Tables[0].Rows.Count ;i++)
			{
				// Only names that already exist in MemberDB get their password replaced; other
				// names are skipped.
				if(memDB.MemberNameExist(myDataSet.Tables[0].Rows[i]["UserName"].ToString().Trim()))
				{
					memDB.UpdatePW(myDataSet.Tables[0].Rows[i]["UserName"].ToString().Trim(),myDataSet.Tables[0].Rows[i]["UserPassword"].ToString().Trim()) ;
				}
			}
			
			return;
 
		 
		}
 
		/// <summary>
		/// Not attached in InitializeComponent, so nothing calls this or the two handlers below.
		/// </summary>
		private void dgProuctFields_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			 
		}


		private void dgProuctFields_ItemCommand(Object source, DataGridCommandEventArgs e) 
		{
		}
		
		private void dgProuctFields_ItemDataBound(object sender,System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
		}



		private void btnUploadUsers_Click(object sender, System.EventArgs e)
		{
			 
			// Int32.Parse below throws FormatException on an empty or non-numeric ID before any
			// connection opens.
			string usersno = txtUserID.Text.Trim();
			 
			string accessFile = AppDomain.CurrentDomain.BaseDirectory + "db/ly.mdb";
			
			System.Data.OleDb.OleDbConnection myConnection = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + accessFile  );
			
		
			// OleDb binds "?" placeholders by position, not by the parameter name, so parameter
			// order must follow placeholder order.
			System.Data.OleDb.OleDbDataAdapter myDataAdapter = new System.Data.OleDb.OleDbDataAdapter("SELECT UserName,UserPassword,UserEmail,UserMobile,identify,userqq,realname FROM Dv_User Where UserID >= ? ORDER BY UserID",myConnection);
			myDataAdapter.SelectCommand.Parameters.Add(new OleDbParameter("@UserID", Int32.Parse(usersno)));
			 
			
			DataSet myDataSet = new DataSet();
			myConnection.Open();
			
			myDataAdapter.Fill(myDataSet,"Members" );  
			
			myConnection.Close();

			MemberDB memDB = new MemberDB();
  
			for(int i=0 ; i < myDataSet.Tables[0].Rows.Count ;i++)
			{
 
				// Only names not yet in MemberDB are added, so running the import twice does not
				// duplicate members.
				if(!memDB.MemberNameExist(myDataSet.Tables[0].Rows[i]["UserName"].ToString().Trim() ) )
				{
					// The user name is passed twice. Every imported member gets the same constants
					// and the current time in the date positions; what each position means is set
					// by MemberDB.AddMember.
					memDB.AddMember(myDataSet.Tables[0].Rows[i]["UserName"].ToString().Trim() ,myDataSet.Tables[0].Rows[i]["UserPassword"].ToString(),myDataSet.Tables[0].Rows[i]["UserEmail"].ToString(),true,"0","",DateTime.Now,myDataSet.Tables[0].Rows[i]["userqq"].ToString() ,"","",myDataSet.Tables[0].Rows[i]["UserName"].ToString()   ,"importadmin",true,
											DateTime.Now,myDataSet.Tables[0].Rows[i]["realname"].ToString()
											,DateTime.Now,1,"nophoto.gif","暂无自我介绍",0M,0,1 )  ;
				}
			}
			 
		}
		
		/// <summary>
		/// Lists each table name in bold followed by its columns, once for each of the two files,
		/// and writes the results as HTML into the two labels.
		/// </summary>
		private void btnGetDataTableSchema_Click(object sender, System.EventArgs e)
		{
			string txtFile = txtAccessFile1.Text.Trim();
			string txtFile2 = txtAccessFile2.Text.Trim();

			string  strResult = "";
			string accessFile = GetPathInBaseDirectory(AppDomain.CurrentDomain.BaseDirectory + txtFile);
			
			System.Data.OleDb.OleDbConnection myConnection = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + accessFile  );
			myConnection.Open();

			// Null restriction slots mean no filter, so every table type the provider reports is
			// listed, not only user tables.
			DataTable  schemaTable = myConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] {null, null, null, null});
			foreach (DataRow row in schemaTable.Rows) 
			{
				// 获取数据库中的表名
				string tableName = row["TABLE_NAME"].ToString(); 
				strResult += "<b>" + tableName + "</b><br>"; 

				// The third restriction slot is the table name, which limits the column rows to
				// that table.
				DataTable schemaTableColumns = myConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new Object[] {null, null,tableName , null});
				foreach (DataRow column in schemaTableColumns.Rows) 
				{
					// 获取列名
					string ColumnName = column["COLUMN_NAME"].ToString(); 
					strResult += ColumnName + "<br>"; 
				}  
			} 
 
			lblSchema1.Text = strResult;

			myConnection.Close();

			strResult = "";
			accessFile = GetPathInBaseDirectory(AppDomain.CurrentDomain.BaseDirectory + txtFile2);
			
			myConnection = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + accessFile  );
			myConnection.Open();

			schemaTable = myConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] {null, null, null, null});
			foreach (DataRow row in schemaTable.Rows) 
			{
				// 获取数据库中的表名
				string tableName = row["TABLE_NAME"].ToString(); 
				strResult += "<b>" + tableName + "</b><br>"; 

				DataTable schemaTableColumns = myConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new Object[] {null, null,tableName , null});
				foreach (DataRow column in schemaTableColumns.Rows) 
				{
					// 获取列名
					string ColumnName = column["COLUMN_NAME"].ToString(); 
					strResult += ColumnName + "<br>"; 
				}  
			} 
			 
			lblSchema2.Text = strResult;

			myConnection.Close();

			// The grid is hidden because the schema is shown only through the labels.
			dgTableSchema.Visible = false;
 
		}
  

		private void btnUpdatePassword_Click(object sender, System.EventArgs e)
		{
			string upFile = txtUPFile.Text.Trim();
			// Applies the base-directory check to the typed file name before Jet opens it.
			string accessFile = GetPathInBaseDirectory(AppDomain.CurrentDomain.BaseDirectory + upFile);
			
			System.Data.OleDb.OleDbConnection myConnection = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + accessFile  );
			 
		
			System.Data.OleDb.OleDbDataAdapter myDataAdapter = new System.Data.OleDb.OleDbDataAdapter("SELECT * FROM [Member]",myConnection);
			
			
			DataSet myDataSet = new DataSet();
			myConnection.Open();
			
			myDataAdapter.Fill(myDataSet,"Members" );  
			
			MeltaRoMD5 md=new MeltaRoMD5();
 
 
			// The connection stays open through the loop because each UPDATE runs on it. Rows
			// share no state, so if two rows have the same trimmed Name, the last one processed
			// sets the final password.
			foreach (DataRow row in myDataSet.Tables[0].Rows) 
			{
				string M_Password = row["Password"].ToString();
				 

				System.Data.OleDb.OleDbCommand myCommand = new System.Data.OleDb.OleDbCommand("UPDATE Member SET [Password] = ? WHERE [Name]=?", myConnection);
				// The stored value is decoded with MD5Decrypt2 and re-encoded with MD5Encrypt at
				// length 16. Both steps are defined in MeltaRoMD5.
				myCommand.Parameters.Add(new OleDbParameter("@Password", md.MD5Encrypt( md.MD5Decrypt2( M_Password ) , 16  )));
				myCommand.Parameters.Add(new OleDbParameter("@Name", row["Name"].ToString().Trim()));
				 
				myCommand.ExecuteNonQuery() ;
 
			} 
			myConnection.Close();
			
		}

		private void btnCount_Click(object sender, System.EventArgs e)
		{
			// Writes a fixed number; it reads nothing from the page.
			int i = 258; Response.Write( i.ToString() );
 
		}

		private void btnGetXml_Click(object sender, System.EventArgs e)
		{
			DataSet ds = new DataSet();
			// A missing "name" value leaves only ".xml". The mapped path must still lie inside the
			// base directory, or an exception is thrown.
			XmlTextReader reader = new XmlTextReader( GetPathInBaseDirectory( Server.MapPath( Request["name"] + ".xml") ) );
			// With no resolver, external DTDs and entities are not fetched while reading.
			reader.XmlResolver = null;
			try
			{
				ds.ReadXml( reader );
			}
			finally
			{
				// The finally block closes the file even when ReadXml throws.
				reader.Close();
			}
			// Tables[0] throws if the XML produced no tables.
			Response.Write( ds.Tables[0].Rows.Count.ToString() );
 
		}

		private void btnTestFolder_Click(object sender, System.EventArgs e)
		{
			ShoppingCartDB cart = new ShoppingCartDB();
			 
			// Writes the two cart identifiers separated by "|".
			Response.Write( cart.GetShoppingCartId() + "|" + cart.GetTempID());
			
		}

		private void UploadCompleteCartButton1_Click(object sender, System.EventArgs e)
		{
			PayPal.Web.Controls.CartItem m_CartItem = new PayPal.Web.Controls.CartItem();
 
			m_CartItem.ItemName = "OrderNo:11111";
			m_CartItem.Option1FieldName = "Member:demo_member"; 
			m_CartItem.Quantity = 1;
			m_CartItem.Amount = float.Parse("100"); 
			UploadCompleteCartButton1.CartItems.Add( m_CartItem ) ; 

			UploadCompleteCartButton1.Custom = "1";

			// Both URLs are built from the SERVER_NAME host followed by a page path.
			UploadCompleteCartButton1.ReturnUrl =  Request.ServerVariables["SERVER_NAME"].ToString() + "/OrderComplete.aspx?orderID=1";
			UploadCompleteCartButton1.CancelPurchaseUrl =  Request.ServerVariables["SERVER_NAME"].ToString() + "/Default.aspx";
			
		}

		
	
		
		
		/// <summary>
		/// Holds the page it is given and changes that page's response encoding on request.
		/// </summary>
		public class EncodingFilter 
		{
			private Page  thisPage;
			public EncodingFilter(Page mPage)
			{
				thisPage = mPage;
			}

			public  void G2BEncoding(string EncodingStyle)
			{
				// For "zh-tw", the body is encoded as GB2312 and passed through G2B5Filter, which
				// wraps the current filter, while the charset is declared as BIG5.
				if(EncodingStyle == "zh-tw")
				{
					//
					//Convert GB2312 to BIG5
					thisPage.Response.ContentEncoding =Encoding.GetEncoding("GB2312");
					thisPage.Response.Filter = new G2B5Filter(thisPage.Response.Filter);
					thisPage.Response.Charset = "BIG5";
				}
				// Any value other than "zh-tw" or "zh-cn" leaves the response unchanged.
				if(EncodingStyle == "zh-cn")
				{
					thisPage.Response.ContentEncoding =Encoding.GetEncoding("GB2312");
					thisPage.Response.Charset = "GB2312";
				}
			}
		}  
	}
}
