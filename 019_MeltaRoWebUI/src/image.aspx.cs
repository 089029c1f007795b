/*
 * Serves a verification-code image of five random characters and stores the same characters in a
 * cookie. The query-string type selects the cookie: 1–2 LoginCode, 3–4 RegisterCode, 5–6
 * LossPassCode and 7–8 ResetPassCode, each kept for one hour. It also selects the look: odd types
 * draw onto images/code_bg.jpg, and even types draw on a plain 75×20 bitmap. RndNum produces a
 * comma-separated code, and ValidateCode draws it, writes the JPEG and ends the response.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI
{
	public class image  : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string VNum;
            int type;
            // A missing type counts as 1, and a non-numeric one makes int.Parse throw. A value
            // outside 1–8 matches no branch, so neither a cookie nor an image is written.
            type = (Request.QueryString["type"] == null) ? 1 : int.Parse(Request.QueryString["type"]);

            //如果是用户的登录与注销
            if (type == 1 || type == 2)
            {
                VNum = RndNum(5);
                // The cookie holds the code without separators; for example, "a,3,k,m,7," is
                // stored as "a3km7". The drawing code still needs the commas to split the
                // characters.
                Response.Cookies["LoginCode"].Value = VNum.Replace(",", "");
                Response.Cookies["LoginCode"].Expires = DateTime.Now.AddHours(1);
                // ValidateCode ends the response, so the later type checks never run after a
                // match.
                ValidateCode(VNum, type);
            }
            if (type == 3 || type == 4)
            {
                VNum = RndNum(5);
                Response.Cookies["RegisterCode"].Value = VNum.Replace(",", "");
                Response.Cookies["RegisterCode"].Expires = DateTime.Now.AddHours(1);
                ValidateCode(VNum, type);
            }
            if (type == 5 || type == 6)
            {
                VNum = RndNum(5);
                Response.Cookies["LossPassCode"].Value = VNum.Replace(",", "");
                Response.Cookies["LossPassCode"].Expires = DateTime.Now.AddHours(1);
                ValidateCode(VNum, type);
            }
            if (type == 7 || type == 8)
            {
                VNum = RndNum(5);
                Response.Cookies["ResetPassCode"].Value = VNum.Replace(",", "");
                Response.Cookies["ResetPassCode"].Expires = DateTime.Now.AddHours(1);
                ValidateCode(VNum, type);
            }

        }

        /// <summary>
        /// 图片验证码
        /// </summary>
        /// <param name="VNum">要出现的数字( 数字之间用 ',' 分开 )</param>
        private void ValidateCode(string VNum, int type)
        {
            Bitmap Bmp = null;
            Graphics g = null;
            MemoryStream ms = null;

            //带背景图的图片验证码
            if (type != 2 && type != 4 && type != 6 && type != 8)
            {
                //读出背景位图
                System.Drawing.Image i = System.Drawing.Image.FromFile(Server.MapPath("images/code_bg.jpg"));
                Bmp = new Bitmap(i);
                g = Graphics.FromImage(Bmp);
                Font CodeFont = new Font("Verdana,Arial", 16, FontStyle.Italic);
                SolidBrush FontBrush = new SolidBrush(Color.Black);
                RectangleF Rect = new RectangleF(0, 0, 0, 0);
                // Splitting the trailing-comma string yields six parts, the last one empty; that
                // part reuses the fifth rectangle and draws nothing.
                string[] Num = VNum.Split(',');

                for (int i_num = 0; i_num < Num.Length; i_num++)
                {
                    if (i_num == 0)
                    {
                        // Fixed 25×25 slots alternate between y 10 and y 0 to stagger the
                        // characters. The x positions run 15, 46, 77 and 108, and the fifth slot
                        // starts at 149.
                        Rect = new Rectangle(15, 10, 25, 25);
                    }
                    if (i_num == 1)
                    {
                        Rect = new Rectangle(46, 0, 25, 25);
                    }
                    if (i_num == 2)
                    {
                        Rect = new Rectangle(77, 10, 25, 25);
                    }
                    if (i_num == 3)
                    {
                        Rect = new Rectangle(108, 0, 25, 25);
                    }
                    if (i_num == 4)
                    {
                        Rect = new Rectangle(149, 10, 25, 25);
                    }

                    g.DrawString(Num[i_num], CodeFont, FontBrush, Rect);
                }
            }
            else
            {
                //定义数字图片验证码
                int VNum_W = 75;
                int VNum_H = 20;
                Bmp = new Bitmap(VNum_W, VNum_H);
                g = Graphics.FromImage(Bmp);
                g.Clear(Color.MintCream);
                Font CodeFont = new Font("Verdana,Arial", 12);
                SolidBrush FontBrush = new SolidBrush(Color.DeepPink);

                //循环取出验证码中的数字，并在图片中输出
                string[] Num = VNum.Split(',');

                for (int i_num = 0; i_num < Num.Length; i_num++)
                {
                    // The first character keeps the DeepPink brush, and each later index switches
                    // to its own color. Each character sits 14 pixels right of the previous one at
                    // y 1; for example, index 3 is drawn at x 42.
                    if (i_num == 1)
                    {
                        FontBrush = new SolidBrush(Color.Blue);
                    }
                    if (i_num == 2)
                    {
                        FontBrush = new SolidBrush(Color.DarkSeaGreen);
                    }
                    if (i_num == 3)
                    {
                        FontBrush = new SolidBrush(Color.MediumOrchid);
                    }
                    if (i_num == 4)
                    {
                        FontBrush = new SolidBrush(Color.Firebrick);
                    }
                    g.DrawString(Num[i_num], CodeFont, FontBrush, i_num * 14, 1);

                }
            }

            //保存图片数据
            ms = new MemoryStream();
            // The image is encoded to memory first, so the whole JPEG can be sent with BinaryWrite
            // after any buffered output is cleared.
            Bmp.Save(ms, ImageFormat.Jpeg);

            //输出图片流
            Response.ClearContent();
            Response.ContentType = "image/Jpeg";
            Response.BinaryWrite(ms.ToArray());

            g.Dispose();
            Bmp.Dispose();
            // Ends the request here so no page markup is appended after the image bytes.
            Response.End();
        }

        //不产生重复的随机数
        private string RndNotRepeatedNum(int VcodeNum)
        {
            string allChar = "1,2,3,4,5,6,7,8,9,a,b,c,d,e,f,h,k,m,n,p,r,s,t,u,w,x";
            string []allCharArray=allChar.Split(',');
            string randomCode="";
            int temp=-1;
            
            Random rand=new Random();
            for(int i=1;i<VcodeNum+1;i++)
            {
                if(temp!=-1)
                {
                    rand=new Random(i*temp*unchecked((int)DateTime.Now.Ticks));//初始化随机类
                }
                int t=rand.Next(26);//获取随机数
                if(temp!=-1&&temp==t)
                {
                    return RndNum(VcodeNum);//如果获取的随机数重复，则递归调用
                }
                temp=t;//把本次产生的随机数记录起来
                randomCode+=allCharArray[t]+",";//随机数的位数加1
            }
            return randomCode;
        }
 
        //可以产生重复的随机数
        private string RndNum(int VcodeNum)
        {
            string allChar = "1,2,3,4,5,6,7,8,9,a,b,c,d,e,f,h,k,m,n,p,r,s,t,u,w,x";
            string[] allCharArray = allChar.Split(',');
            string randomCode = "";

            // Each character comes from a cryptographic generator: four random bytes are read as
            // an unsigned integer and reduced modulo 26 to index the 26 symbols. For example, a
            // value of 30 gives index 4, the symbol "5". Each symbol is followed by a comma, so
            // five characters yield a string such as "a,3,k,m,7,".
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 1; i < VcodeNum + 1; i++)
                {
                    rng.GetBytes(buffer);
                    int t = (int)(BitConverter.ToUInt32(buffer, 0) % 26);//获取随机数

                    randomCode += allCharArray[t] + ",";//随机数的位数加1
                }
            }
            return randomCode;
        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
