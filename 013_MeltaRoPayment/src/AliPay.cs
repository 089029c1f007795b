/*
 * Declares an empty class with only a default constructor.
 */
namespace MeltaRo.Payment
{
    public class AliPay
    {
        public AliPay()
        {
        }
    }
}
