using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo;
using MeltaRo.Entity;
using MeltaRo.Encrypt;
using Discuz.Config;
using Discuz.Entity;

namespace MeltaRo.WebUI
{
    public class VideoShow : WebUIBase
    {

        /// <summary>
        /// 播放器HTML
        /// </summary>
        public StringBuilder sBuilder = new StringBuilder();
        public MeltaRo.Utility.VideoDetails detail = new MeltaRo.Utility.VideoDetails();


        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["vid"] != null && Request.QueryString["vid"] != "")
                {
                    int vid = int.Parse(Request.QueryString["vid"]);
                    VideoDB vdb = new VideoDB();
                    detail = vdb.GetVideoDetails(vid);
                    string extension = "";
                    string FileName = "";

                    if (detail.SrcType == true)
                    {
                        FileName = detail.Url;
                        extension = Path.GetExtension(FileName);
                    }
                    else
                    {
                        FileName = "/" + ShopFolder +"upload/video/file/" + detail.FileName;

                        extension = Path.GetExtension(FileName);
                    }

                    if (extension == ".rmvb" || extension == ".rm")
                    {
                        //Rv10Lib控件RealPlayer
                        sBuilder.Append("<object id='Object1' name='player' classid='clsid:CFCDAA03-8BE4-11cf-B84B-0020AFBBCCFA' class='css_player'>");
                        sBuilder.Append("<param name='_ExtentX' value='18415'>");
                        sBuilder.Append("<param name='_ExtentY' value='9102'>");
                        sBuilder.Append("<param name='AUTOSTART' value='-1'>");
                        sBuilder.Append("<param name='SHUFFLE' value='0'>");
                        sBuilder.Append("<param name='PREFETCH' value='0'>");
                        sBuilder.Append("<param name='NOLABELS' value='-1'>");
                        sBuilder.Append("<param name='SRC' value='" + FileName + "'>");
                        sBuilder.Append("<param name='CONTROLS' value='Imagewindow'>");
                        sBuilder.Append("<param name='CONSOLE' value='clip1'>");
                        sBuilder.Append("<param name='LOOP' value='0'>");
                        sBuilder.Append("<param name='NUMLOOP' value='0'>");
                        sBuilder.Append("<param name='CENTER' value='0'>");
                        sBuilder.Append("<param name='MAINTAINASPECT' value='0'>");
                        sBuilder.Append("<param name='BACKGROUNDCOLOR' value='#000000'>");
                        sBuilder.Append("</object>");
                        sBuilder.Append("<br>");
                        sBuilder.Append("<object ID='RP2' CLASSID='clsid:CFCDAA03-8BE4-11cf-B84B-0020AFBBCCFA' WIDTH='380' HEIGHT='50'>");
                        sBuilder.Append("<param name='_ExtentX' value='18415'>");
                        sBuilder.Append("<param name='_ExtentY' value='1005'>");
                        sBuilder.Append("<param name='AUTOSTART' value='-1'>");
                        sBuilder.Append("<param name='SHUFFLE' value='0'>");
                        sBuilder.Append("<param name='PREFETCH' value='0'>");
                        sBuilder.Append("<param name='NOLABELS' value='-1'>");
                        sBuilder.Append("<param name='SRC' value='" + FileName + "'>");
                        sBuilder.Append("<PARAM NAME='CONTROLS' VALUE='ControlPanel,StatusBar'>");
                        sBuilder.Append("<param name='CONSOLE' value='clip1'>");
                        sBuilder.Append("<param name='LOOP' value='0'>");
                        sBuilder.Append("<param name='NUMLOOP' value='0'>");
                        sBuilder.Append("<param name='CENTER' value='0'>");
                        sBuilder.Append("<param name='MAINTAINASPECT' value='0'>");
                        sBuilder.Append("<param name='BACKGROUNDCOLOR' value='#000000'>");
                        sBuilder.Append("</object>");
                    }
                    else
                    {
                        //MediaPlayer Control
                        sBuilder.Append("<object id='player' classid='CLSID:6BF52A52-394A-11d3-B153-00C04F79FAA6' class='css_player'>");
                        sBuilder.Append("<param NAME='AutoStart' value='-1'>");	//是否自动播放
                        sBuilder.Append("<param NAME='Balance' value='0'>");	//调整左右声道平衡
                        sBuilder.Append("<param name='enabled' value='-1'>");	//播放器是否可人为控制
                        sBuilder.Append("<param NAME='EnableContextMenu' value='-1'>");	//是否启用上下文菜单
                        sBuilder.Append("<param NAME='url' value='" + FileName + "'>");	//播放的文件地址
                        sBuilder.Append("<param NAME='PlayCount' value='1'>");	//播放次数控制.为整数.
                        sBuilder.Append("<param name='rate' value='1'>");	//播放速率.1为正常,可以调整各种速率的快慢,比如0.5,1.5,2.0
                        sBuilder.Append("<param name='currentPosition' value='0'>");	//控制从多少秒开始播放,主要用于在播放前调整 
                        sBuilder.Append("<param name='currentMarker' value='0'>");	//播放从几秒开始,用于一个长的文件它是以秒为单位的.
                        sBuilder.Append("<param name='defaultFrame' value=''>");	//用于播放的空闲时直接显示网页,画面.
                        sBuilder.Append("<param name='invokeURLs' value='0'>");	//脚本命令设置:是否以URL方式播放
                        sBuilder.Append("<param name='baseURL' value=''>");	//同上项URLbase=’baseURL’可以当使用脚本时设置该项来使用相对地址.
                        sBuilder.Append("<param name='stretchToFit' value='0'>");	//是否按比例伸展
                        sBuilder.Append("<param name='volume' value='50'>");	//初始音量大小.0-100的值.
                        sBuilder.Append("<param name='mute' value='0'>");	//是否静音.
                        sBuilder.Append("<param name='uiMode' value='Full'>");	//Mini/Full uiMode属性用于设置播放器的外观 
                        sBuilder.Append("<param name='windowlessVideo' value='0'>");	//是否无窗口方式显示视频
                        sBuilder.Append("<param name='fullScreen' value='0'>");	//是否自动全屏
                        sBuilder.Append("<param name='enableErrorDialogs' value='-1'>");	//是否启用出错误提示对话框.但是运行时出的错没有办法掌控.
                        sBuilder.Append("<param name='SAMIStyle' value>");	//字幕样式
                        sBuilder.Append("<param name='SAMILang' value>");
                        sBuilder.Append("<param name='SAMIFilename' value>");	//应该是字幕之类的东西
                        sBuilder.Append("</object>");
                    }

                }


            }

        }
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN： 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }

        /// <summary>
        /// 得到当前栏目
        /// </summary>
        /// <returns></returns>
        public string GetCurrentPosition()
        {
            string posStr = "<a href=\"/" + ShopFolder  + "Default.aspx\">" + GetResourceString("Home") + "</a>&nbsp;&gt;&nbsp;<a href='/" + ShopFolder  + "VideoList."+ Discuz.Config.GeneralConfigs.GetConfig().Extname  + "'>视频列表</a>";
            int classID = 0;
            if (Request.QueryString["vid"] != null)
            {
                classID = detail.CategoryID;
                try
                {
                    VideoCatDB category = new VideoCatDB();
                    decimal parentNo = category.GetCategoryNo(classID);
                    string strPos = "";
                    while (parentNo > Utils.MAX_VALUE)
                    {
                        string catname = category.GetCategoryName(decimal.Parse(parentNo.ToString("f0")));
                        strPos = "&nbsp;&gt;&nbsp;<a href=\"/" + ShopFolder  + "VideoList-" + category.GetCategoryID(decimal.Parse(parentNo.ToString("f0"))) + "." + Discuz.Config.GeneralConfigs.GetConfig().Extname +  "\">" + catname + "</a>" + strPos;
                        parentNo = decimal.Parse(((parentNo / Utils.MAX_VALUE) - decimal.Parse("0.5")).ToString("f0"));
                    }

                    posStr += strPos;
                }
                catch
                {
                }
            }
            return posStr;
        }

    }
}
