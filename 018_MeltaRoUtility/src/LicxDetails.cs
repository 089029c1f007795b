/*
 * Carries a domain, expiry date, user name, product count, SQL type, modules and a Licensed flag
 * as plain fields.
 */
namespace MeltaRo.Utility
{
	public class LicxDetails
	{
        public string Domain;
        public string ExpireDate;
        public string UserName;
        public int ProductNum;
        public string SQLType;
        public string Modules;
        public bool Licensed;
	}
}
