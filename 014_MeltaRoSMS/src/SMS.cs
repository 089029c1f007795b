namespace MeltaRo.SMS
{
    /// <summary>
    /// Base of the gateway classes (ECardSMS, Winic): the account on the gateway, the receiving
    /// mobile number and the text of the message.
    /// </summary>
    public class SMS
    {
        private string _account;
        private string _content;
        private string _mobile;
        private string _password;

        public string Account
        {
            get => 
                this._account;
            set => 
                this._account = value;
        }

        public string Password
        {
            get => 
                this._password;
            set => 
                this._password = value;
        }

        public string Mobile
        {
            get => 
                this._mobile;
            set => 
                this._mobile = value;
        }

        public string Content
        {
            get => 
                this._content;
            set => 
                this._content = value;
        }
    }
}
