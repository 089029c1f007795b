/*
 * Reads and writes the Currency table through MeltaRoDB, where each row has a name, code, sign,
 * exchange rate and a default flag. Lookups find a currency by ID, code or sign, and prices are
 * converted by dividing by the stored rate. SetDefaultCurrency keeps a single row flagged by
 * clearing every flag before setting one, while AddCurrency and UpdateCurrency write the flag
 * exactly as given. Many methods turn an exception into -1, an empty string or the input price.
 * GetCurrentyNum, GetCurrentyID, GetCurrencyRate and GetCurrencyCodeBySign let exceptions reach
 * the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 数据访问类Currency 的摘要说明。
    /// </summary>
    public class CurrencyDB
    {
        public CurrencyDB()
        {
        }

        /// <summary>
        /// Counts every currency row. Nothing here catches, so a failed query or an unparsable
        /// result throws to the caller.
        /// </summary>
        public int GetCurrentyNum()
        {
            int totalNum;
            totalNum = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(CurrencyID) FROM [Currency]").ToString());

            return totalNum;
        }

        /// <summary>
        /// Returns an open reader over all columns in ID order, and the caller must close it.
        /// </summary>
        public SqlDataReader GetCurrencies()
        {
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM [Currency] ORDER BY CurrencyID");
        }

        public CurrencyDetails GetCurrencyDetails(int currencyID)
        {
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,
                "SELECT CurrencyID,[Name],Code,Sign,Rate,IsDefault " 
                +"FROM [Currency] WHERE\tCurrencyID = " 
                + currencyID);
            CurrencyDetails currencyDetails = new CurrencyDetails();
            // With no matching row the object keeps its defaults (ID 0, null strings, rate 0).
            // IsDefault is true only when the column's text form is exactly "1".
            if (reader.HasRows)
            {
                reader.Read();
                currencyDetails.CurrencyID = currencyID;
                currencyDetails.Name = reader.GetString(1);
                currencyDetails.Code = reader.GetString(2);
                currencyDetails.Sign = reader.GetString(3);
                currencyDetails.Rate = reader.GetDecimal(4);
                currencyDetails.IsDefault = reader.GetValue(5).ToString() == "1" ? true : false;
            }

            reader.Close();

            return currencyDetails;
        }

        public int AddCurrency(string name, string code, string sign, decimal rate, bool isDefault)
        {
            // The new ID is MAX + 1, so an empty table, whose MAX is NULL and reads back as empty
            // text, starts at 1. If the highest ID is 3, the new row gets 4.
            string CurrencyID1 = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CurrencyID) + 1 FROM [Currency]").ToString();
            int CurrencyID = int.Parse(CurrencyID1 == "" ? "1" : CurrencyID1.ToString());
            // The text fields have their single quotes doubled, the rate is written with the
            // decimal's ToString, and isDefault becomes 1 or 0. Adding a row as default does not
            // clear the flag on the other rows.
            string insertScript = "INSERT INTO [Currency] (CurrencyID,[Name],Code,Sign,Rate,IsDefault) VALUES (" 
                + CurrencyID + ",'"
                + name.Replace("'", "''") + "','" 
                + code.Replace("'", "''") + "','"
                + sign.Replace("'", "''") + "'," 
                + rate + "," 
                + (isDefault ? "1" : "0") 
                + ")";
             try
             {

                 MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, insertScript);
             }
             catch
             {
                 CurrencyID = -1;
             }

            return CurrencyID;
        }

        public int UpdateCurrency(int currencyID, string name, string code, string sign, decimal rate, bool isDefault)
        {
            // The result is the number of rows affected, which is 0 for an unknown ID, or -1 if
            // the command throws. The default flag is written as given, without touching other
            // rows.
            string updateScript = "UPDATE [Currency] SET\t[Name] = '" 
                + name.Replace("'", "''") + "',Code = '" 
                + code.Replace("'", "''") + "',Sign = '" 
                + sign.Replace("'", "''") + "',Rate = " 
                + rate + ",IsDefault = " 
                +(isDefault ? "1" : "0") 
                + " WHERE CurrencyID = " + currencyID;

            int result = 0;
            try
            {
                result =MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, updateScript);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Returns the number of rows deleted, or -1 when the command throws.
        /// </summary>
        public int DeleteCurrency(int currencyID)
        {
            int i=0;
            try
            {
                i=MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM [Currency] WHERE CurrencyID = " + currencyID);
            }
            catch
            {
                i=-1;
            }
            return i;
        }

        /// <summary>
        /// Clears the flag on every row first, then sets it on the chosen ID; swapping these steps
        /// would leave no default at all. If the ID matches no row, every currency ends up
        /// non-default. The two statements run separately and neither is caught.
        /// </summary>
        public void SetDefaultCurrency(int currencyID)
        {
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE [Currency] SET IsDefault = 0");
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE [Currency] SET IsDefault = 1 WHERE CurrencyID = " + currencyID);
        }

        /// <summary>
        /// Among the rows flagged default, takes the one with the highest ID. Any exception,
        /// including none from a missing row, gives an empty string.
        /// </summary>
        public string GetDefaultCurrencySign()
        {
            string sqlStr = "SELECT TOP 1 Sign FROM [Currency] where IsDefault = 1 ORDER BY CurrencyID DESC";
            string defaultCurrency = "";
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr);
                defaultCurrency = obj.ToString();
            }
            catch
            {
                defaultCurrency = "";
            }

            return defaultCurrency;
        }

        /// <summary>
        /// Follows the same selection as GetDefaultCurrencySign but returns the ID as text, or an
        /// empty string on any exception.
        /// </summary>
        public string GetDefaultCurrencyCurrencyID()
        {
            string sqlStr = "SELECT TOP 1 CurrencyID FROM [Currency] where IsDefault = 1 ORDER BY CurrencyID DESC";
            string defaultCurrency = "";
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr);
                defaultCurrency = obj.ToString();
            }
            catch
            {
                defaultCurrency = "";
            }

            return defaultCurrency;
        }

        /// <summary>
        /// Returns -1 when no row matches, when the result is not an int, or when the query throws.
        /// If several rows share the code, the scalar takes the first row returned.
        /// </summary>
        public int GetCurrencyIDByCode(string code)
        {
            string sqlStr = "SELECT CurrencyID FROM [Currency] where Code = @Code";
            int currencyID = 0;
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr, new SqlParameter[] { new SqlParameter("@Code", code ?? string.Empty) });
                currencyID = int.Parse(obj.ToString());
            }
            catch
            {
                currencyID = -1;
            }

            return currencyID;
        }

        public int GetCurrencyIDBySign(string sign)
        {
            string sqlStr = "SELECT CurrencyID FROM [Currency] where [Sign] = @Sign";
            int currencyID = 0;
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr, new SqlParameter[] { new SqlParameter("@Sign", sign ?? string.Empty) });
                currencyID = int.Parse(obj.ToString());
            }
            catch
            {
                currencyID = -1;
            }

            return currencyID;
        }


        /// <summary>
        /// The division happens in SQL: a price of 100 with a rate of 4 returns 25. If no row
        /// matches, for example because the currency's code is CNY or the rate is 0, then either
        /// the parse fails or the query throws, and the catch returns the price unchanged.
        /// </summary>
        public decimal GetCurrencyRatePrice(decimal price, int currencyID)
        {
            string sqlStr = "SELECT " + price + "/Rate FROM [Currency] WHERE CurrencyID=" + currencyID + " and Code<>'CNY'";
            decimal rate = 0;
            try
            {
                rate = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr).ToString());
            }
            catch
            {
                rate = price;
            }

            return rate;
        }

        /// <summary>
        /// Not caught, so with no default row the parse throws. With several default rows,
        /// whichever row the query returns first is used.
        /// </summary>
        public int GetCurrentyID()
        {
            string sqlStr = "SELECT CurrencyID FROM [Currency] Where IsDefault=1";
            int currency;
            currency = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr).ToString());

            return currency;
        }

        /// <summary>
        /// Throws when the ID does not exist or the rate cannot be parsed.
        /// </summary>
        public decimal GetCurrencyRate(int currencyID)
        {
            string sqlStr = "SELECT [Rate] FROM [Currency] Where CurrencyID = " + currencyID;
            decimal currencyRate;
            currencyRate = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr).ToString());

            return currencyRate;
        }

        /// <summary>
        /// Returns the Code of the currency with this sign. A null sign is sent as an empty string,
        /// and failures are not caught.
        /// </summary>
        public string GetCurrencyCodeBySign(string currencySign)
        {
            string sqlStr = "SELECT [Code] FROM [Currency] Where [Sign] = @Sign";
            string currencyRate;
            currencyRate = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr, new SqlParameter[] { new SqlParameter("@Sign", currencySign ?? string.Empty) }).ToString();
            return currencyRate;
        }

        /// <summary>
        /// Returns an open reader of (CurrencyID, Code) pairs in ID order, and the caller must
        /// close it.
        /// </summary>
        public SqlDataReader GetCurrencyInfo()
        {
            string sqlStr = "SELECT CurrencyID,Code FROM [Currency] ORDER BY CurrencyID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr);
        }



        /// <summary>
        /// Looks up the sign of one specific currency by ID, or returns an empty string on any
        /// exception.
        /// </summary>
        public string GetDefaultCurrencySign(int currencyID)
        {
            string sqlStr = "SELECT TOP 1 Sign FROM [Currency] where CurrencyID = " + currencyID + " ORDER BY CurrencyID DESC";
            string defaultCurrency = "";
            try
            {
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr);
                defaultCurrency = obj.ToString();
            }
            catch
            {
                defaultCurrency = "";
            }

            return defaultCurrency;
        }
    }
}
