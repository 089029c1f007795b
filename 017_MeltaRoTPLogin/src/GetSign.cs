/*
 * Five auto-implemented string properties with no defaults or logic, so each stays null until
 * assigned; nothing in this class builds or checks a signature.
 */
using System;

namespace MeltaRo.TPLogin
{
    public class GetSign
    {
        public  string Version
        {
            get;
            set;
        }
        public string api_key
        {
            get;
            set;
        }
        public string method
        {
            get;
            set;
        }
        public string call_id
        {
            get;
            set;
        }
        public string session_key
        {
            get;
            set;
        }
    }
}
