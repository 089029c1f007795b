/*
 * Declares an empty class that has only a default constructor.
 */
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class OrderBase
    {
        public OrderBase() { }
    }
}
