/*
 * Plain data holder for eleven token and user strings, each a private camelCase field exposed
 * through a get/set property named in lower case with underscores.
 */
namespace MeltaRo.TPLogin
{ 
    public class TaoBaoToken
    {
        /// <summary>
        /// These backing fields have no initializer, so unlike the other token classes here every
        /// property returns null until it is set.
        /// </summary>
        private string accessToken;
        private string tokenType;
        private string expiresIn;
        private string refreshToken;
        private string reExpiresIn;
        private string hraExpiresIn;
        private string taobaoUserId;
        private string taobaoUserNick;
        private string taobaoSubUserId;
        private string taobaoSubUserNick;
        private string mobileToken;
        /// <summary>
        /// Code that reads or binds these values by property name sees the underscored names such
        /// as access_token, not the camelCase field names.
        /// </summary>
        public string access_token
        {
            get { return accessToken; }
            set { accessToken = value; }
        }
        public string token_type
        {
            get { return tokenType; }
            set { tokenType = value; }
        }
        public string expires_in
        {
            get { return expiresIn; }
            set { expiresIn = value; }
        }
        public string refresh_token
        {
            get { return refreshToken; }
            set { refreshToken = value; }
        }

        /// <summary>
        /// Like expires_in, these are kept as raw strings with no parsing or range check.
        /// </summary>
        public string re_expires_in
        {
            get { return reExpiresIn; }
            set { reExpiresIn = value; }
        }
        public string hra_expires_in
        {
            get { return hraExpiresIn; }
            set { hraExpiresIn = value; }
        }
        /// <summary>
        /// User and sub-user id/nick pairs are stored independently; nothing in the class ties a
        /// sub-user to the main user.
        /// </summary>
        public string taobao_user_id
        {
            get { return taobaoUserId; }
            set { taobaoUserId = value; }
        }
        public string taobao_user_nick
        {
            get { return taobaoUserNick; }
            set { taobaoUserNick = value; }
        }
        public string taobao_sub_user_id
        {
            get { return taobaoSubUserId; }
            set { taobaoSubUserId = value; }
        }
        public string taobao_sub_user_nick
        {
            get { return taobaoSubUserNick; }
            set { taobaoSubUserNick = value; }
        }
        public string mobile_token
        {
            get { return mobileToken; }
            set { mobileToken = value; }
        }
    }
}
