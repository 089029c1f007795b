/*
 * Serializable holder for a session secret, an expiry and a session key, each a private string
 * field behind a get/set property; all three start as empty strings, so an unset one has Length 0
 * rather than being null.
 */
using System;

namespace MeltaRo.TPLogin
{
    [Serializable]
    public class ReuAccSess
    {
        private string session_secret = "";
        /// <summary>
        /// 人人session_secret
        /// </summary>
        public string Session_secret
        {
            get { return session_secret; }
            set { session_secret = value; }
        }

        private string expires_in="";
        /// <summary>
        /// 人人过期时间
        /// </summary>
        public string Expires_in
        {
            get { return expires_in; }
            set { expires_in = value; }
        }

        private string session_key = "";
        /// <summary>
        /// 人人session_key
        /// </summary>
        public string Session_key
        {
            get { return session_key; }
            set { session_key = value; }
        }
    }
}
