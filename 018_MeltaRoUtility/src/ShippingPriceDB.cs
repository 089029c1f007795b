/*
 * Evaluates shipping-fee formulas and stores them in the ShippingPrice table, one per shipping
 * area and shipping method. A formula is a short arithmetic expression over w (weight), p (price)
 * and q (quantity), with c standing for a ceiling function, and both evaluators first reject any
 * character outside that vocabulary. Calc compiles the rewritten formula into an in-memory C#
 * class and caches one instance per formula in a shared static dictionary. CountExpression instead
 * substitutes the values into the text and lets SQL Server compute the result.
 * GetShippingPriceExpression supplies the formula for an area and method, falling back to the
 * method's flat Price; the remaining members list, add, upsert and delete rules, partly through
 * stored procedures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 运费价格数据库操作类
	/// </summary>
	public class ShippingPriceDB
	{
		/// <summary>
		/// Maps a rewritten expression to its compiled Calc instance. It is shared by all
		/// ShippingPriceDB objects and accessed under a lock, and entries are never removed, so
		/// each distinct formula is compiled once per process.
		/// </summary>
		private static readonly Dictionary<string, object> calcInstances = new Dictionary<string, object>();
		#region 私有方法
		/// <summary>
		/// 计算运费价格
		/// </summary>
		/// <param name="weight">重量</param>
		/// <param name="price">价格</param>
		/// <param name="quantity">数量</param>
		/// <param name="expression">价格表达式</param>
		public object Calc(decimal weight,decimal price,int quantity,string expression)
		{
			string classname="Calc";
			string func="Run";
			// w, p and q are passed to the compiled method as its parameters.
			expression=expression.ToLower();
			// The whitelist runs after lowercasing, so "W*2" passes as "w*2".
			if(!IsArithmeticExpression(expression))
				throw new ArgumentException("Unsupported characters in expression.","expression");
			// After the check, each c becomes a call to the generated ceil helper, and braces and
			// brackets become parentheses, so "c{w/2}*5" turns into "ceil(w/2)*5".
			expression=expression.Replace("c","ceil").Replace("{","(").Replace("}",")").Replace("[","(").Replace("]",")");

			// 2/x不是浮点运算，所以改为乘以1.0后再除。
			expression=expression.Replace("/","*1.0/");

			// The cache key is the fully rewritten text, so formulas that differ only in case or
			// bracket style share one compiled instance; continuing the example, the key is
			// "ceil(w*1.0/2)*5".
			object aa;
			// Lookup, compilation and storage happen under one lock, so two threads with the same
			// new formula cannot both compile it, but while one formula compiles, every other
			// caller waits.
			lock(calcInstances)
			{
				if(!calcInstances.TryGetValue(expression,out aa))
				{
					ICodeCompiler code=new Microsoft.CSharp.CSharpCodeProvider().CreateCompiler();
					CompilerParameters para=new CompilerParameters();
					para.GenerateExecutable=false;
					para.GenerateInMemory=true;
					System.Text.StringBuilder sb=new System.Text.StringBuilder();
					sb.Append("public  class  "+classname+"\n");
					sb.Append("{\n");
					sb.Append("        private  static  double  ceil(double  v)\n");
					sb.Append("        {\n");
					sb.Append("                return  System.Math.Ceiling(v);\n");
					sb.Append("        }\n");
					// Run takes weight and price as double and quantity as int, matching the
					// argument array built at the Invoke call; changing this signature requires
					// changing that array too.
					sb.Append("        public  object  "+func+"(double  w,  double  p,  int  q)\n");
					sb.Append("        {\n");
					// The formula becomes the body of Run verbatim, so its result type follows C#
					// rules: "q*2" returns a boxed int, while anything involving w, p, ceil or a
					// division returns a boxed double.
					sb.Append("                return  "+expression+";\n");
					sb.Append("        }\n");
					sb.Append("}");
					CompilerResults res=code.CompileAssemblyFromSource(para,sb.ToString());
					// Only the first compiler error is reported; a broken formula such as "w*"
					// fails here with an InvalidOperationException, and nothing is cached for it.
					if(res.Errors.HasErrors)
						throw new InvalidOperationException(res.Errors[0].ErrorText);
					Assembly ass=res.CompiledAssembly;
					aa=ass.CreateInstance(classname);
					calcInstances[expression]=aa;
					System.GC.Collect();
				}
			}
			// Reflection on the cached instance happens outside the lock; the generated class has
			// no fields, so concurrent calls share no mutable state.
			MethodInfo mi=aa.GetType().GetMethod(func);
			// With weight 3, price 10, quantity 2 and the formula "c(w/2)*5", Run computes
			// ceil(3*1.0/2)*5 = ceil(1.5)*5 = 10.0.
			object result=mi.Invoke(aa,new object[] {(double)weight,(double)price,quantity});
			return result;
		}


		#endregion

		/// <summary>
		/// 计算价格的表达式
		/// </summary>
		/// <param name="weight">重量</param>
		/// <param name="price">价格</param>
		/// <param name="quantity">数量</param>
		/// <param name="expression">表达式</param>
		/// <returns>计算结果,应该是数字字符串</returns>
		public string CountExpression(decimal weight,decimal price,int quantity,string expression)
		{

			// The same character whitelist as in Calc is applied before the text is placed into
			// the SELECT below.
			if(!IsArithmeticExpression(expression.ToLower()))
				throw new ArgumentException("Unsupported characters in expression.","expression");
			// Order matters: c is replaced by SQL's ceiling before w, p and q are substituted, and
			// "ceiling" contains none of those letters, so the later replacements leave it intact;
			// e.g. "c(w/2)" with weight 3 becomes "ceiling(3/2)".
			expression = expression.ToLower().Replace("c","ceiling").Replace("w", weight.ToString()).Replace("p", price.ToString()).Replace("q", quantity.ToString()).Replace("{","(").Replace("}",")").Replace("[","(").Replace("]",")");
			// The whole expression is evaluated by SQL Server in a single SELECT, so its
			// arithmetic follows SQL rules rather than the C# rules Calc uses.
			string strSQL = "SELECT " + expression + " AS Exp";

			//参数添加
			SqlParameter[] parms = new SqlParameter[]{new SqlParameter("@Expression", SqlDbType.VarChar, 50)};
			//参数赋值
			parms[0].Value = expression;
			object calcValue = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSQL,parms);
			// There is no try block, so an expression SQL Server rejects, or one that divides by
			// zero, raises an exception in the caller.
			return calcValue.ToString();
		}

		private static bool IsArithmeticExpression(string expression)
		{
			// Whitespace and the listed characters are accepted; the first other character returns
			// false, and an empty string passes.
			foreach(char ch in expression)
			{
				if(!char.IsWhiteSpace(ch) && "cwpq0123456789.+-*/(){}[]".IndexOf(ch)<0)
					return false;
			}
			return true;
		}

		private double GetCeil(double expval)
		{
			return Math.Ceiling(expval- 1e-06);
		}

		private double GetVal(double expval)
		{
			if (expval > 1e-06)
				return 1;
			else if (expval > -1e-06 && expval < 1e-06)
				return 0.5;
			else
				return 0;
		}

		/// <summary>
		/// 获取运费价格
		/// </summary>
		/// <param name="areaID">地区ID</param>
		/// <param name="shippingID">送货方式ID</param>
		/// <returns>表达式</returns>
		public string GetShippingPriceExpression(int areaID,int shippingID)
		{
			string returnValue = "";
			// areaID and shippingID are formatted into the text as integers; the scalar is the
			// expression from the first matching rule.
			string strSQL = "SELECT ShippingExpression FROM ShippingPrice WHERE ShippingAreaID = " + areaID + " AND ShippingID = " + shippingID;
			object price = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSQL);
			// A null result is treated as having no rule for this area and method, so the method's
			// flat Price, in its text form, is used as the expression instead.
			if (price == null)
			{
				try
				{
					strSQL = "SELECT Price FROM Shipping WHERE ShippingID = " + shippingID;
					returnValue = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,strSQL).ToString();
				}
				catch
				{
					// Any failure in the fallback gives an empty string, including a shipping
					// method with no row, whose null scalar makes ToString throw.
					returnValue = "";
				}
			}
			else
			{
				returnValue = price.ToString();
			}
			return returnValue;
		}


		/// <summary>
		/// 获取所有的运费办法
		/// </summary>
		public SqlDataReader GetShippingPrices()
		{
			string strSQL = "SELECT * FROM ShippingPrice ORDER BY ShippingPriceID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
		}
		/// <summary>
		/// 获取指定的运费价格详细信息
		/// </summary>
		/// <param name="shippingPriceID">运费价格ID</param>
		/// <returns>运费价格详细信息</returns>
		public ShippingPriceDetails GetShippingPriceDetials(int shippingPriceID)
		{
			// The column list fixes the ordinals 1 to 3 read below; when no row matches, a
			// ShippingPriceDetails with default values is returned.
			string strSQL = "SELECT ShippingPriceID,ShippingAreaID,ShippingID,ShippingExpression FROM ShippingPrice WHERE\tShippingPriceID = " + shippingPriceID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,strSQL);
			ShippingPriceDetails spd = new ShippingPriceDetails();

			if (dr.HasRows)
			{
				dr.Read();
				spd.ShippingPriceID = shippingPriceID;
				spd.ShippingAreaID = dr.GetInt32(1);
				spd.ShippingID = dr.GetInt32(2);
				spd.ShippingExpression = dr.GetString(3);
			}
			dr.Close();
			return spd;
		}

		/// <summary>
		/// 添加运费价格
		/// </summary>
		/// <param name="shippingAreaID">地区ID</param>
		/// <param name="shippingID">送货方式ID</param>
		/// <param name="shippingExpression">运费表达式</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int AddShippingPrice(int shippingAreaID, int shippingID, string shippingExpression)
		{
			int returnValue = 0;
			try
			{
				// The expression goes in as a parameter and the IDs as literal integers;
				// ShippingPriceID is left out of the insert.
				string strSQL = "INSERT INTO ShippingPrice (ShippingAreaID,ShippingID,ShippingExpression) " +
					"VALUES (" + shippingAreaID + "," + shippingID + ",@ShippingExpression)";
				SqlParameter[] parms = new SqlParameter[]{new SqlParameter("@ShippingExpression", SqlDbType.VarChar)};
				parms[0].Value = shippingExpression;
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,strSQL,parms);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}

		/// <summary>
		/// 更新运费价格
		/// </summary>
		/// <param name="shippingAreaID">地区ID</param>
		/// <param name="shippingID">送货方式ID</param>
		/// <param name="shippingExpression">运费表达式</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int UpdateShippingPrice(int shippingAreaID, int shippingID, string shippingExpression)
		{
			// Works as an upsert keyed on area and method: with no existing rule the call becomes
			// AddShippingPrice, otherwise every matching row gets the new expression.
			string strSQL = "SELECT COUNT(ShippingPriceID) FROM ShippingPrice WHERE ShippingAreaID = " + shippingAreaID + " AND ShippingID = " + shippingID;

			// This count query sits outside any try block, so its failure propagates to the caller
			// instead of returning -1.
			int rowsnum = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL).ToString());
			if (rowsnum == 0)
			{
				return AddShippingPrice(shippingAreaID, shippingID, shippingExpression);
			}
			else
			{
				int returnValue = 0;
				try
				{
					strSQL = "UPDATE ShippingPrice SET\tShippingExpression =@ShippingExpression" +
						" WHERE ShippingAreaID = " + shippingAreaID + " AND ShippingID = " + shippingID;
					SqlParameter[] parms = new SqlParameter[]{new SqlParameter("@ShippingExpression", SqlDbType.VarChar)};
					parms[0].Value = shippingExpression;
					returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text , strSQL, parms);
				}
				catch
				{
					returnValue = -1;
				}

				return returnValue;
			}
		}
		/// <summary>
		/// 删除运费价格
		/// </summary>
		/// <param name="shippingPriceID">运费价格ID</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int DeleteShippingPrice(int shippingPriceID)
		{
			string strSQL = "DELETE FROM ShippingPrice WHERE ShippingPriceID = " + shippingPriceID;
			int returnValue = 0;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text , strSQL);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 删除运费价格
		/// </summary>
		/// <param name="shippingAreaID">地区ID</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int DeleteShippingAreaPrice(int shippingAreaID)
		{
			string strSQL = "DELETE FROM ShippingPrice WHERE ShippingAreaID = " + shippingAreaID;
			int returnValue = 0;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 当省市和shippingid都有时取得地区所对该配送方式的运费价格方案
		/// </summary>
		public static DataSet GetAreasAndShippingsBySid(int sid, int parentID, int shippingID)
		{

			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid),
					MeltaRoDB.AddInParam("@parentid",SqlDbType.Int,4,parentID),
					MeltaRoDB.AddInParam("@shippingid",SqlDbType.Int,4,shippingID)
				};

			// Passes sid, parentID and shippingID to XpProc_ShippingPrice_Select and returns its
			// DataSet; exceptions are not caught.
			return  MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_ShippingPrice_Select", param);
		}

		public static int SetAreasAndShippingsBySid(int sid, string shippingAreaIDs, string shippingExpressions, string shippingPriceIDs, int shippingID)
		{
			// @errorFlag is placed first because it is read back from param[0]. The three string
			// arguments travel as varchar values of up to 200, 1024 and 200 characters, and
			// XpProc_ShippingPrice_Update defines their format.
			SqlParameter[] param =
				{
					MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
					MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4, sid),
					MeltaRoDB.AddInParam("@shippingareaids",SqlDbType.VarChar,200, shippingAreaIDs),
					MeltaRoDB.AddInParam("@shippingexpression",SqlDbType.VarChar,1024, shippingExpressions),
					MeltaRoDB.AddInParam("@shippingpriceids",SqlDbType.VarChar,200, shippingPriceIDs),
					MeltaRoDB.AddInParam("@shippingid",SqlDbType.Int,4,shippingID)
				};
			try
			{
				MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_ShippingPrice_Update", param);
				// ExecuteDataset only runs the procedure and its DataSet is discarded; the flag is
				// the return value. Any exception becomes -1, including a NULL flag, which
				// Convert.ToInt32 cannot convert.
				return Convert.ToInt32(param[0].Value);
			}
			catch
			{
				return -1;
			}
		}
	}
}
