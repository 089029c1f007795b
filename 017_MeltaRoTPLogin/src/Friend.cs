/*
 * Serializable holder for three token strings, each a private field behind a plain get/set
 * property; every field starts as an empty string, so an unset value reads as "" rather than null.
 */
using System;

namespace MeltaRo.TPLogin
{
    [Serializable]
    public class Friend
    {
        private string access_token = "";
        /// <summary>
        /// 授权access_token
        /// </summary>
        public string Access_token
        {
            get { return access_token; }
            set { access_token = value; }
        }

        /// <summary>
        /// Held as text only; nothing here parses it into a number or a time.
        /// </summary>
        private string expires_in="";
        /// <summary>
        /// 授权access_token过期时间
        /// </summary>
        public string Expires_in
        {
            get { return expires_in; }
            set { expires_in = value; }
        }

        private string refresh_token = "";
        /// <summary>
        /// 用access_token换区的访问资源的refresh_token
        /// </summary>
        public string Refresh_token
        {
            get { return refresh_token; }
            set { refresh_token = value; }
        }
    }
}
