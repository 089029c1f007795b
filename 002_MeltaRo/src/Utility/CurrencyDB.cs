/*
 * Reads and writes rows of the Currency table, building SQL text for each call and keeping no
 * state between calls. New ids are the table maximum plus one. SetDefaultCurrency keeps one
 * default by clearing every flag before setting one, while AddCurrency and UpdateCurrency write
 * the flag as given. When several rows are flagged, the TOP 1 lookups pick the highest id.
 * Failures come back as a sentinel (-1, an empty string or the unconverted price) or reach the
 * caller, depending on the method.
 */
namespace MeltaRo.Utility
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using MeltaRo.DBUtility;

	/// <summary>
	/// 货币单位管理 数据层
	/// </summary>
	public class CurrencyDB
	{
		/// <summary>
		/// Data access for the Currency table; every method opens its own command through
		/// MeltaRoDB.
		/// </summary>
		public CurrencyDB()
		{}

		#region 公共方法
		/// <summary>
		/// 获取记录数
		/// </summary>
		/// <returns></returns>
		public int GetCurrentyNum()
		{
			// COUNT never returns NULL, so the scalar always parses; with no catch, a failed query
			// reaches the caller.
			int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT COUNT(CurrencyID) FROM [Currency]").ToString());
			return result;
		}

		/// <summary>
		/// 获取所有货币列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetCurrencies()
		{
			// The reader is returned open and the caller owns it, so the caller must close it, as
			// GetCurrencyDetails does with its own reader.
			string strSql = "SELECT * FROM [Currency] ORDER BY CurrencyID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 获取货币详细信息
		/// </summary>
		/// <param name="currencyID"></param>
		/// <returns></returns>
		public CurrencyDetails GetCurrencyDetails(int currencyID)
		{			
			string strSql = "SELECT CurrencyID,[Name],Code,Sign,Rate,IsDefault FROM [Currency] WHERE\tCurrencyID = " + currencyID;			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			CurrencyDetails tM = new CurrencyDetails();
			// With no matching row the object keeps its defaults (CurrencyID 0, null strings, Rate
			// 0, IsDefault false), so a miss shows up as CurrencyID 0.
			if(reader.HasRows)
			{
				reader.Read();
				// The id is copied from the argument, not column 0. Ordinals 1 to 5 follow the
				// SELECT list, so reordering that list means changing these reads.
				tM.CurrencyID = currencyID;
				tM.Name = reader.GetString(1);
				tM.Code = reader.GetString(2);
				tM.Sign = reader.GetString(3);
				tM.Rate = reader.GetDecimal(4);
				// The flag becomes true only when the column value's text is exactly "1"; any
				// other text leaves it false.
				if(reader.GetValue(5).ToString()== "1")
				{
					tM.IsDefault = true;
				}
				else
				{
					tM.IsDefault = false;
				}
			}
			reader.Close();
			return tM;
		}

		/// <summary>
		/// 添加货币
		/// </summary>
		/// <param name="name"></param>
		/// <param name="code"></param>
		/// <param name="sign"></param>
		/// <param name="rate"></param>
		/// <param name="isDefault"></param>
		/// <returns></returns>
		public int AddCurrency(string name, string code, string sign, decimal rate, bool isDefault)
		{
			// Max + 1 on an empty table is NULL, which reads as an empty string, so the first
			// currency gets id 1; with ids 1, 2 and 5 present the next is 6. This query sits
			// outside the try, so its failure is thrown rather than turned into -1.
			string maxCurrencyID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(CurrencyID) + 1 FROM [Currency]").ToString();

			int currencyID = int.Parse(maxCurrencyID == "" ? "1" : maxCurrencyID.ToString());

			// Single quotes in name, code and sign are doubled so they are stored as typed. Rate
			// goes in as a literal and the flag as 1 or 0.
			string strSql = "INSERT INTO [Currency] (CurrencyID,[Name],Code,Sign,Rate,IsDefault) VALUES ("+ currencyID + ",'"
				+ name.Replace("'","''") + "','" + code.Replace("'","''") + "','" + sign.Replace("'","''") + "'," + rate + "," + (isDefault?"1":"0") + ")";

			// Only the insert is guarded: on success the computed id is returned, on any exception
			// -1.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				currencyID = -1;
			}
			return currencyID;
		}

		/// <summary>
		/// 更新货币
		/// </summary>
		/// <param name="currencyID"></param>
		/// <param name="name"></param>
		/// <param name="code"></param>
		/// <param name="sign"></param>
		/// <param name="rate"></param>
		/// <param name="isDefault"></param>
		/// <returns></returns>
		public int UpdateCurrency(int currencyID, string name, string code, string sign, decimal rate, bool isDefault)
		{
			string strSql = "UPDATE [Currency] SET\t[Name] = '" + name.Replace("'","''") + "',Code = '" + code.Replace("'","''") + "',Sign = '" + sign.Replace("'","''") + "',Rate = " + rate + ",IsDefault = " + (isDefault?"1":"0") + " WHERE CurrencyID = " + currencyID;				

			// Returns ExecuteNonQuery's count, so 0 when no row has this id, or -1 when the
			// command throws.
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除货币
		/// </summary>
		/// <param name="currencyID"></param>
		/// <returns></returns>
		public int DeleteCurrency(int currencyID)
		{
			// Same convention as UpdateCurrency: affected count, 0 for an unknown id, -1 on
			// failure.
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM [Currency] WHERE CurrencyID = " + currencyID);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 设置默认货币
		/// </summary>
		/// <param name="currencyID"></param>
		public void SetDefaultCurrency(int currencyID)
		{
			// Clearing must come first; in the other order this statement would wipe the new
			// default. The two commands run separately, so an id with no row leaves no currency
			// flagged.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE [Currency] SET IsDefault = 0");
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE [Currency] SET IsDefault = 1 WHERE CurrencyID = " + currencyID);
		}

		/// <summary>
		/// 取默认货币符号
		/// </summary>
		/// <returns></returns>
		public string GetDefaultCurrencySign()
		{
			// TOP 1 with descending order picks the highest CurrencyID among the flagged rows.
			string strCmd = "SELECT TOP 1 Sign FROM [Currency] where IsDefault = 1 ORDER BY CurrencyID DESC";
			string result = "";
			try
			{
				// Any exception from the query or from converting its result yields an empty
				// string.
				object oresult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strCmd);
				result = oresult.ToString();
				
			}
			catch ( Exception ex)
			{
				result = "";
			}

			return result;
		}
        public string GetDefaultCurrencyCurrencyID()
        {
            // Same selection as GetDefaultCurrencySign, but returns the id as text, so a failed
            // lookup gives "" instead of a number.
            string strCmd = "SELECT TOP 1 CurrencyID FROM [Currency] where IsDefault = 1 ORDER BY CurrencyID DESC";
            string result = "";
            try
            {
                object oresult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strCmd);
                result = oresult.ToString();

            }
            catch (Exception ex)
            {
                result = "";
            }

            return result;
        }


		/// <summary>
		/// 根据货币代码取货币ID
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public int GetCurrencyIDByCode(string code)
		{
			// The code is bound as a parameter, and a null code is sent as an empty string.
			string strCmd = "SELECT CurrencyID FROM [Currency] where Code = @Code";

			int result = 0;

			try
			{
				object oResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strCmd,new SqlParameter[] { new SqlParameter("@Code", code ?? "") });
				// A missing row cannot be parsed as a number, so it falls to -1, the same value a
				// query error gives.
				result = int.Parse(oResult.ToString());
			}
			catch ( Exception ex)
			{
				result = -1;
			}
			return result;
		}


		/// <summary>
		/// 根据货币符号取货币ID
		/// </summary>
		/// <param name="sign"></param>
		/// <returns></returns>
		public int GetCurrencyIDBySign(string sign)
		{
			string strCmd = "SELECT CurrencyID FROM [Currency] where [Sign] = @Sign";

			int result = 0;
			try
			{
				// Same pattern as GetCurrencyIDByCode: a null sign becomes an empty string, and a
				// miss or any error gives -1.
				object oResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strCmd,new SqlParameter[] { new SqlParameter("@Sign", sign ?? "") });
				result = int.Parse(oResult.ToString());
			}
			catch ( Exception ex)
			{
				result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// 获取汇率转换价格
		/// </summary>
		/// <param name="price"></param>
		/// <param name="currencyID"></param>
		/// <returns></returns>
		public decimal GetCurrencyRatePrice(decimal price,int currencyID)
		{
			string strSql;
			decimal result;
			// The division runs in SQL; with price 100 and Rate 8 the result is 12.5. Rows whose
			// Code is CNY are excluded, so for that currency no value comes back.
			strSql = "SELECT " + price + "/Rate FROM [Currency] WHERE CurrencyID=" + currencyID + " and Code<>'CNY'";

			result = new decimal(0);

			try
			{
				// A missing row, the CNY case, a zero Rate or any other error lands in the catch,
				// which returns the price unconverted.
				result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString());
			}
			catch
			{
				result = price;
			}

			return result;
		}

		/// <summary>
		/// 获取默认货币号
		/// </summary>
		/// <returns></returns>
		public int GetCurrentyID()
		{
			string strSql = "SELECT CurrencyID FROM [Currency] Where IsDefault=1";

			// No catch: if no row is flagged or the value will not parse, the exception reaches
			// the caller.
			int result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString());
			return result;
		}
	
		/// <summary>
		/// 获取货币汇率
		/// </summary>
		/// <param name="currencyID"></param>
		/// <returns></returns>
		public decimal GetCurrencyRate(int currencyID)
		{
			string strSql = "SELECT [Rate] FROM [Currency] Where CurrencyID = " + currencyID;

			// There is no fallback rate; any failure, such as an unknown id, reaches the caller.
			decimal result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString());

			return result;
		}
	
		/// <summary>
		/// 根据货币符号获得Code代码
		/// </summary>
		/// <param name="currencySign"></param>
		/// <returns></returns>
		public string GetCurrencyCodeBySign(string currencySign)
		{
			string strSql = "SELECT [Code] FROM [Currency] Where [Sign] = @Sign";

			// Has no catch, so errors reach the caller, unlike GetCurrencyIDBySign, which maps
			// them to -1.
			string result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,new SqlParameter[] { new SqlParameter("@Sign", currencySign ?? "") }).ToString();

			return result;
		}

		/// <summary>
		/// 获取货币信息列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetCurrencyInfo()
		{
			// Only id and code are selected, in id order; the caller closes the returned reader.
			string strSql ="SELECT CurrencyID,Code FROM [Currency] ORDER BY CurrencyID";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 根据货币ID取默认货币符号
		/// </summary>
		/// <param name="currencyID"></param>
		/// <returns></returns>
		public string GetDefaultCurrencySign(int currencyID)
		{
			// This overload reads the sign of the given id without checking IsDefault; a missing
			// id or any error gives an empty string.
			string strCmd = "SELECT TOP 1 Sign FROM [Currency] where CurrencyID = " + currencyID + " ORDER BY CurrencyID DESC";

			string result = "";
			try
			{
				object oresult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strCmd);
				result = oresult.ToString();
				
			}
			catch ( Exception ex)
			{
				result = "";
			}
			return result;
		}

		#endregion
	}
}
