/*
 * Serializable pair of strings, an error code and a session key, each defaulting to an empty
 * string so an unset value has Length 0 rather than being null.
 */
using System;

namespace MeltaRo.TPLogin
{
    /// <summary>
    /// Json方式获取到的token格式
    /// </summary>
    [Serializable]
    public class JsonToken
    {
        private string error_code="";
        public string Error_code
        {
            get { return error_code; }
            set { error_code = value; }
        }

        private string session_key = "";
        public string Session_key
        {
            get { return session_key; }
            set { session_key = value; }
        }
    }
}
