/*
 * Holds one currency's ID, name, code, sign, rate and default flag in public fields, with no
 * behavior.
 */
namespace MeltaRo.Utility
{
    /// <summary>
    /// CurrencyDetails 是货币的实体类
    /// </summary>
    public class CurrencyDetails
    {
        public CurrencyDetails() { }

        public int CurrencyID;
        public string Name;
        public string Code;
        public string Sign;
        public decimal Rate;
        public bool IsDefault;

       

        
    }
}
