/*
 * Serializable container for three token strings, each a private field exposed through a matching
 * get/set property; fields start as empty strings, so an unset value has Length 0 rather than
 * being null.
 */
using System;

namespace MeltaRo.TPLogin
{
    /// <summary>
    /// 获取的根据Code的token
    /// </summary>
    [Serializable]
    public class GetTokenQQ
    {
        /// <summary>
        /// Stored as text; no code here converts it to a duration or validates it.
        /// </summary>
        private string expires_in = "";
        /// <summary>
        /// 授权过期时间
        /// </summary>
        public string Expires_in
        {
            get { return expires_in; }
            set { expires_in = value; }
        }

        private string token_type = "";
        /// <summary>
        /// 授权token类型
        /// </summary>
        public string Token_type
        {
            get { return token_type; }
            set { token_type = value; }
        }

        private string access_token = "";
        /// <summary>
        /// 授权令牌 access_token
        /// </summary>
        public string Access_token
        {
            get { return access_token; }
            set { access_token = value; }
        }
    }
}
