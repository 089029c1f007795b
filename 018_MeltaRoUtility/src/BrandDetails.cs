/*
 * Holds one brand's values in public fields, with no behavior and no database access of its own.
 */
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class BrandDetails
    {
        public int BrandID;
        public string BrandName;
        public string Logo;
        public string Description;
        public int Sort;
        public int Status;
        public int Hit;
        public string AfterService;
        public string AD;
    }
}
