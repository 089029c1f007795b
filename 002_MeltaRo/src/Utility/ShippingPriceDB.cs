/*
 * Works out shipping fees from formula text and maintains the ShippingPrice table, which holds a
 * formula per area and shipping method. A formula may use only w for weight, p for price, q for
 * quantity, c for ceiling, digits, a point, the four operators, brackets and whitespace, and
 * IsArithmeticExpression enforces this before either evaluator runs. Calc compiles the formula
 * into a small in-memory C# class and caches one instance per formula, while CountExpression
 * substitutes the numbers into the text and lets the database evaluate it.
 * GetShippingPriceExpression chooses the formula for an area and method, falling back to the
 * Shipping table's Price.
 */
using System;
using System.Text;
using MeltaRo.DBUtility;
using System.Data;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Data.SqlClient;
using System.Collections.Generic;
using Microsoft.CSharp;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ShippingPrice 的摘要说明
    /// </summary>
    public class ShippingPriceDB
    {
        /// <summary>
        /// Compiled calculator instances keyed by the rewritten formula text, shared by every
        /// instance of this class and guarded by locking the dictionary itself; entries are only
        /// ever added.
        /// </summary>
        private static readonly Dictionary<string, object> calcInstances = new Dictionary<string, object>();
        /// <summary>
        /// 快速实时运算
        /// </summary>
        /// <param name="weight">重量</param>
        /// <param name="price">商品价格</param>
        /// <param name="quantity">商品数量</param>
        /// <param name="expression">运送方式费用计算表达式</param>
        /// <returns></returns>
        public object Calc(decimal weight, decimal price, int quantity, string expression)
        {
            string className = "Calc";//类名
            string methodName = "Run";//方法名  

            //把表达式中的各种符号换成对应的代码，变量作为方法参数传入
            expression = expression.ToLower();
            // Lowercasing comes first so W, P, Q and C pass the check; any character outside the
            // allowed set is rejected before the text reaches the compiler.
            if (!IsArithmeticExpression(expression))
                throw new ArgumentException("Unsupported characters in expression.", "expression");
            // c becomes a call to the generated ceil helper, and curly and square brackets become
            // parentheses, so c{w/2} turns into ceil(w/2) before the next step.
            expression = expression.Replace("c", "ceil").Replace("{", "(").Replace("}", ")").Replace("[", "(").Replace("]", ")");
            // Forces real division when both sides are integers: with q = 3, q/2 would be 1 in C#,
            // while q*1.0/2 gives 1.5. After this step c{w/2} reads ceil(w*1.0/2).
            expression = expression.Replace("/", "*1.0/");//保证除法生成浮点数值

            object obj;
            // Lookup, compile and store happen under one lock, so two threads can't compile the
            // same formula at once. The key is the rewritten text, so formulas that differ only in
            // letter case or bracket style share one entry.
            lock (calcInstances)
            {
                if (!calcInstances.TryGetValue(expression, out obj))
                {
                    //C#编译器的实例
                    ICodeCompiler icc = new CSharpCodeProvider().CreateCompiler();
                    //编译器参数类
                    System.CodeDom.Compiler.CompilerParameters objCompilerParameters = new System.CodeDom.Compiler.CompilerParameters();
                    objCompilerParameters.GenerateExecutable = false;//不是为了生成执行程序文件，保存在内存中即可。
                    objCompilerParameters.GenerateInMemory = true;

                    //生成类代码，简单的说，就是用C#写的类
                    StringBuilder sb = new StringBuilder();
                    sb.Append("public  class  " + className + "\n");
                    sb.Append("{\n");
                    sb.Append("        private  static  double  ceil(double  v)\n");
                    sb.Append("        {\n");
                    sb.Append("                return  System.Math.Ceiling(v);\n");
                    sb.Append("        }\n");
                    // The generated Run takes weight and price as double and quantity as int,
                    // which is why w, p and q are the only variable names a formula can use; its
                    // result is boxed as object.
                    sb.Append("        public  object  " + methodName + "(double  w,  double  p,  int  q)\n");
                    sb.Append("        {\n");
                    sb.Append("                return  " + expression + ";\n");
                    sb.Append("        }\n");
                    sb.Append("}");

                    //动态编译
                    CompilerResults objCompilerResults = icc.CompileAssemblyFromSource(objCompilerParameters, sb.ToString());
                    // A formula that passed the character check can still be malformed, e.g. w**
                    // or unbalanced brackets; the first compiler error is thrown and nothing is
                    // cached.
                    if (objCompilerResults.Errors.HasErrors)
                        throw new InvalidOperationException(objCompilerResults.Errors[0].ErrorText);
                    //获取编译成功后的类型，也就是上面C#代码里的类名，类型是Assembly
                    Assembly CompiledAssembly = objCompilerResults.CompiledAssembly;
                    //创建一个实例，通过类来创建实例
                    obj = CompiledAssembly.CreateInstance(className);
                    calcInstances[expression] = obj;
                    //回收垃圾，节省空间
                    GC.Collect();
                }
            }
            //此类的方法类型为MethodInfo
            MethodInfo mi = obj.GetType().GetMethod(methodName);
            //调用方法，返回的结果就是表达式的结果了
            object objResult = mi.Invoke(obj, new object[] { (double)weight, (double)price, quantity });

            // The result has the C# type of the formula, so ceil(w*1.0/2) returns a boxed double
            // while an all-integer formula such as q+1 returns a boxed int.
            return objResult;
        }

        /// <summary>
        /// 数据库计算运算
        /// </summary>
        /// <param name="weight">重量</param>
        /// <param name="price">商品价格</param>
        /// <param name="quantity">商品数量</param>
        /// <param name="expression">运送方式费用计算表达式</param>
        /// <returns></returns>
        public string CountExpression(decimal weight, decimal price, int quantity, string expression)
        {
            // 替换表达式中的参数为实际值
            if (!IsArithmeticExpression(expression.ToLower()))
                throw new ArgumentException("Unsupported characters in expression.", "expression");
            // Values are substituted after c becomes ceiling, and ceiling contains none of w, p or
            // q, so its letters are left alone. With weight 2.3, c[w]*5 becomes ceiling(2.3)*5,
            // which the database evaluates to 15.
            expression = expression.ToLower().Replace("c", "ceiling").Replace("w", weight.ToString()).Replace("p", price.ToString()).Replace("q", quantity.ToString()).Replace("{", "(").Replace("}", ")").Replace("[", "(").Replace("]", ")");

            // 通过数据库中表达式计算获取运费(标准SQL表达式)
            string sqlCommand = "SELECT " + expression + " AS Exp";
            SqlParameter[] paras = new SqlParameter[1];
            paras[0] = new SqlParameter("@Expression", SqlDbType.NVarChar, 50);
            paras[0].Value = expression;
            // The query is a bare SELECT of the arithmetic, so exactly one value comes back and is
            // returned as text.
            object count = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlCommand, paras);

            return count.ToString();
        }

        /// <summary>
        /// True when every non-whitespace character is one of the formula letters c, w, p, q, a
        /// digit, a point, an operator or a bracket; an empty string passes.
        /// </summary>
        private static bool IsArithmeticExpression(string expression)
        {
            foreach (char ch in expression)
            {
                if (!char.IsWhiteSpace(ch) && "cwpq0123456789.+-*/(){}[]".IndexOf(ch) < 0)
                    return false;
            }
            return true;
        }

        private double GetCeil(double expval)
        {
            return Math.Ceiling(expval - 0.000001);
        }
        private double GetVal(double expval)
        {
            if (expval > 0.000001)
                return 1.00;
            else if ((expval > -0.000001) && (expval < 0.000001))
                return 0.50;
            else
                return 0.00;
        }

        /// <summary>
        /// 获取一个通过送货地区ID和送货方式ID的运费计算表达式
        /// </summary>
        /// <param name="areaID">送货地区ID</param>
        /// <param name="shippingID">送货方式ID</param>
        /// <returns></returns>
        public string GetShippingPriceExpression(int areaID, int shippingID)
        {
            string expression = "";

            // 在运费表达式表中查找，若有则返回
            string strSql;
            // An area-specific formula for this shipping method takes priority when one exists.
            strSql = "SELECT ShippingExpression FROM ShippingPrice WHERE ShippingAreaID = " + areaID +
                " AND ShippingID = " + shippingID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            // Without one, the method's own Price from the Shipping table is used as the formula
            // text; if that lookup throws for any reason, the result is an empty string.
            if (obj == null)
            {
                try
                {
                    strSql = "SELECT Price FROM Shipping WHERE ShippingID = " + shippingID;
                    expression = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
                }
                catch
                {
                    expression = "";
                }
            }
            else
                expression = obj.ToString();

            return expression;
        }

        /// <summary>
        /// 获取所有运费价格表
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetShippingPrices()
        {
            string strSql;
            // Ordered by ID; the caller reads and closes the reader.
            strSql = "SELECT * FROM ShippingPrice ORDER BY ShippingPriceID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取一个运费价格表的详细情况
        /// </summary>
        /// <param name="shippingPriceID">运费价格表ID</param>
        /// <returns></returns>
        public ShippingPriceDetails GetShippingPriceDetials(int shippingPriceID)
        {
            string strSql;
            // Column positions in this list match the GetInt32 and GetString indexes used below.
            strSql = "SELECT ShippingPriceID,ShippingAreaID,ShippingID,ShippingExpression FROM ShippingPrice WHERE" +
                "\tShippingPriceID = " + shippingPriceID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // A missing ID yields this default object, with zero IDs and a null
            // ShippingExpression.
            ShippingPriceDetails shippingPriceDetails = new ShippingPriceDetails();
            if (dr.HasRows)
            {
                dr.Read();
                shippingPriceDetails.ShippingPriceID = shippingPriceID;
                shippingPriceDetails.ShippingAreaID = dr.GetInt32(1);
                shippingPriceDetails.ShippingID = dr.GetInt32(2);
                shippingPriceDetails.ShippingExpression = dr.GetString(3);
            }
            dr.Close();
            return shippingPriceDetails;

        }

        /// <summary>
        /// 增加一个运费价格表
        /// </summary>
        /// <param name="shippingAreaID">送货地区ID</param>
        /// <param name="shippingID">送货方式ID</param>
        /// <param name="shippingExpression">任送方式费用计算公式</param>
        /// <returns>运费价格表ID,若小于0为插入失败</returns>
        public int AddShippingPrice(int shippingAreaID, int shippingID, string shippingExpression)
        {
            // 计算运费价格表ID
            string strSql;
            // The next ID is the maximum plus one, computed outside the try, so a failure here
            // throws.
            strSql = "SELECT Max(ShippingPriceID) + 1 FROM ShippingPrice";
            string tableCnts = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            // An empty result text means an empty table, so the first row gets ID 1.
            int shippingPriceID = int.Parse(tableCnts == "" ? "1" : tableCnts.ToString());

            try
            {
                strSql = "INSERT INTO ShippingPrice (ShippingPriceID,ShippingAreaID,ShippingID,ShippingExpression) VALUES (" + shippingPriceID + "," + shippingAreaID +
                    "," + shippingID + ",'" + shippingExpression.Replace("'", "''") + "')";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                shippingPriceID = -1;
            }

            return shippingPriceID;
        }

        /// <summary>
        /// 修改一个运费价格表
        /// </summary>
        /// <param name="shippingAreaID">送货地区ID</param>
        /// <param name="shippingID">送货方式ID</param>
        /// <param name="shippingExpression">任送方式费用计算公式</param>
        /// <returns>返回小于0表明操作发生错误</returns>
        public int UpdateShippingPrice(int shippingAreaID, int shippingID, string shippingExpression)
        {

            string strSql;
            // Acts as an upsert: rows for this area and method pair are counted first to choose
            // between insert and update.
            strSql = "SELECT COUNT(ShippingPriceID) FROM ShippingPrice WHERE ShippingAreaID = " + shippingAreaID +
                " AND ShippingID = " + shippingID;

            int count = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());
            if (count == 0)
            {
                // 若无记录，则插入
                int result;
                // This branch returns the new ShippingPriceID or -1, while the update branch
                // returns a row count, so callers should only test for a negative result.
                result = this.AddShippingPrice(shippingAreaID, shippingID, shippingExpression);
                return result;
            }
            else
            {
                // 若有记录，则修改
                int result2 = 0;
                try
                {
                    strSql = "UPDATE ShippingPrice SET" +
                        "\tShippingExpression ='" + shippingExpression.Replace("'", "''") +
                        "' WHERE ShippingAreaID = " + shippingAreaID + " AND ShippingID = " + shippingID;

                    // Every row for the pair gets the new formula; the result is the number of
                    // rows changed, or -1 on error.
                    result2 = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                }
                catch
                {
                    result2 = -1;
                }

                return result2;
            }
        }

        /// <summary>
        /// 删除一个运费价格表
        /// </summary>
        /// <param name="shippingPriceID">运费价格表ID</param>
        /// <returns>如果返回值小于0则操作发生错误</returns>
        public int DeleteShippingPrice(int shippingPriceID)
        {
            string strSql;
            // Removes one row by its own ID; 0 means the ID was not found.
            strSql = "DELETE FROM ShippingPrice WHERE ShippingPriceID = " + shippingPriceID;
            int result = 0;

            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 删除一个地区的自定义运费
        /// </summary>
        /// <param name="shippingAreaID">送货地区ID</param>
        /// <returns>如果返回值小于0则操作发生错误</returns>
        public int DeleteShippingAreaPrice(int shippingAreaID)
        {
            string strSql;
            // Removes every formula the area has, so GetShippingPriceExpression then falls back to
            // each method's default Price for it.
            strSql = "DELETE FROM ShippingPrice WHERE ShippingAreaID = " + shippingAreaID;
            int result = 0;

            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }
    }
}
