// Stand-in for Discuz.Config (GeneralConfigInfo, GeneralConfigs): the forum's general settings, read from ~/config/general.config when that file is there.
using System;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace Discuz.Config
{
    [Serializable]
    public class GeneralConfigInfo
    {
        private string _extname = "aspx";
        private string _passwordkey = "";
        private int _onlinetimeout = 10;
        private string _censoruser = "";
        private int _passwordmode = 0;
        private int _secques = 0;
        private int _regverify = 0;
        private int _regadvance = 0;
        private int _welcomemsg = 0;
        private int _attachimgpost = 1;
        private int _showattachmentpath = 0;
        private int _smiliesmax = 0;

        /// <summary>Extension of the forum's page addresses.</summary>
        public string Extname { get { return _extname; } set { _extname = value; } }
        /// <summary>Key of the forum's sign-in cookie.</summary>
        public string Passwordkey { get { return _passwordkey; } set { _passwordkey = value; } }
        /// <summary>Minutes after which an online row lapses.</summary>
        public int Onlinetimeout { get { return _onlinetimeout; } set { _onlinetimeout = value; } }
        /// <summary>Banned user names, one a line (* matches anything).</summary>
        public string Censoruser { get { return _censoruser; } set { _censoruser = value; } }
        /// <summary>1: passwords in the other board's form.</summary>
        public int Passwordmode { get { return _passwordmode; } set { _passwordmode = value; } }
        /// <summary>1: sign-in asks the security question.</summary>
        public int Secques { get { return _secques; } set { _secques = value; } }
        /// <summary>0 none, 1 by mail, 2 by an administrator.</summary>
        public int Regverify { get { return _regverify; } set { _regverify = value; } }
        public int Regadvance { get { return _regadvance; } set { _regadvance = value; } }
        public int Welcomemsg { get { return _welcomemsg; } set { _welcomemsg = value; } }
        public int Attachimgpost { get { return _attachimgpost; } set { _attachimgpost = value; } }
        public int Showattachmentpath { get { return _showattachmentpath; } set { _showattachmentpath = value; } }
        public int Smiliesmax { get { return _smiliesmax; } set { _smiliesmax = value; } }
    }

    public class GeneralConfigs
    {
        private static GeneralConfigInfo _config;
        private static readonly object _lock = new object();

        /// <summary>The settings from ~/config/general.config (XML of GeneralConfigInfo), else the defaults.</summary>
        public static GeneralConfigInfo GetConfig()
        {
            lock (_lock)
            {
                if (_config == null)
                {
                    GeneralConfigInfo config = null;
                    if (HttpContext.Current != null)
                    {
                        string path = HttpContext.Current.Server.MapPath("~/config/general.config");
                        if (File.Exists(path))
                        {
                            using (FileStream fs = File.OpenRead(path))
                                config = (GeneralConfigInfo)new XmlSerializer(typeof(GeneralConfigInfo)).Deserialize(fs);
                        }
                    }
                    _config = config ?? new GeneralConfigInfo();
                }
                return _config;
            }
        }
    }
}
