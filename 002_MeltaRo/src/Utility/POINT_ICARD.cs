/*
 * Keeps a visitor's shopping cart in ShoppingCart rows keyed by a cart ID that is stored in a
 * browser cookie. Each cart line is identified by its product, a sorted list of custom item IDs
 * and a spec string. Each chosen custom item also gets a child row in ShoppingCartProductItems,
 * linked to the line by RecordID. Callers get the cart ID from GetShoppingCartId, add lines with
 * AddCartProduct, then read the lines and totals, and the totals query Product prices, weights and
 * scores live. A small regex helper and a category data holder sit alongside the cart class.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using MeltaRo.DBUtility;
using System.Data.SqlClient;
using System.Xml.XPath;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 购物车类型
    /// </summary>
    

	public class ShoppingCartDB
	{

        /// <summary>
        /// Runs the given SQL text with no parameters and returns the reader still open, so the
        /// caller must close it.
        /// </summary>
        public System.Data.SqlClient.SqlDataReader TestSql(string sql)
        {
            return MeltaRoDB .ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

		/// <summary>
		/// A null value is sent as an empty string, so the Items and ProductSpecs comparisons in
		/// the queries below match stored empty strings and never test for NULL.
		/// </summary>
		private static SqlParameter MakeParam(string name, string value)
		{
			return new SqlParameter(name, value ?? "");
		}

		private static SqlParameter[] ItemParams(string cartID, string items, string productSpecs)
		{
			return new SqlParameter[] { MakeParam("@CartID", cartID), MakeParam("@Items", items), MakeParam("@ProductSpecs", productSpecs) };
		}

		private static SqlParameter[] CartParams(string cartID)
		{
			return new SqlParameter[] { MakeParam("@CartID", cartID) };
		}

		/// <summary>
		/// 将以,分开的编号转换为整数列表
		/// </summary>
		private static string ToIdList(string items)
		{
			StringBuilder ids = new StringBuilder();
			foreach(string id in items.Split(','))
			{
				if(ids.Length > 0) ids.Append(",");
				ids.Append(int.Parse(id));
			}
			return ids.ToString();
		}

		/// <summary>
		/// 得到当前购物车里面的购买项目
		/// </summary>
		/// <param name="cartID">购物车编号</param>
		/// <returns>
		///  Return Fields: 
		///     Product.ProductID,Product.Name,Product.ProductNo,Product.Brand,Product.ShortDesc,
		///     Product.Unit,Product.Weight,Product.MarketPrice,Product.MemberPrice,Product.Score,Product.ThumbnailImg,
		///     Product.ProductImg,Product.Description,Product.Storage,Product.MiniNum,Product.IsForSale,Product.IsCommend,
		///     Product.IsHot,Product.IsSpecialOffer,Product.AddTime,Product.Status,Product.Sort,Product.IsVirtual,
		///     Product.CanReview,Product.IsDiscount,
		///
		///     ShoppingCart.Quantity,ShoppingCart.Items,ShoppingCart.RecordID,ShoppingCart.ProductSpecs
		/// </returns>
		public SqlDataReader GetItems(string cartID)
		{
			// Joins each cart line to its Product row, so lines whose product no longer exists are
			// left out. The result is ordered by RecordID, which is the order the lines were
			// added. Besides the listed fields it returns MemberPrice again as Price, and
			// Product.Min. The reader is returned open, so the caller must close it.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("SELECT Product.ProductID,Product.Name,Product.ProductNo,Product.Brand,Product.ShortDesc,");
			strSql.Append("Product.Unit,Product.Weight,Product.MarketPrice,Product.MemberPrice,Product.Score,Product.ThumbnailImg,");
			strSql.Append("Product.ProductImg,Product.Description,Product.Storage,Product.MiniNum,Product.IsForSale,Product.IsCommend,");
			strSql.Append("Product.IsHot,Product.IsSpecialOffer,Product.AddTime,Product.Status,Product.Sort,Product.IsVirtual,");
			strSql.Append("Product.CanReview,Product.IsDiscount,");
			strSql.Append("ShoppingCart.Quantity,ShoppingCart.Items,ShoppingCart.RecordID,ShoppingCart.ProductSpecs, Product.MemberPrice as Price,Product.Min FROM Product,ShoppingCart WHERE Product.ProductID = ShoppingCart.ProductID AND ShoppingCart.CartID = @CartID Order By ShoppingCart.RecordID");
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql.ToString(),CartParams(cartID));
			return reader;
		}

		/// <param name="cartID">购物车编号</param>
		/// <param name="quantity">购买的数量</param>
		/// <param name="productID">产品ID</param>
		/// <param name="items">包含的项目字符串[以,分开]</param>
		/// <param name="addTime">添加的时间</param>
		public int AddCartProduct(string cartID, int quantity, int productID , string items, DateTime addTime, string productSpecs)
		{
			//先判断如果是已经存在记录就直接更新购物车的数量，如果没有就插入新记录
			string strSql = "";
			// items2 becomes the normalized item list that is stored and compared. It keeps only
			// IDs found in CustomFieldItem, in ascending order, so "7,3" and "3,7" give the same
			// cart line "3,7".
			string items2 = "";
			SqlDataReader r;
			
			//将 items 按先按大小排序
			if(items.Length > 0)
			{
				strSql = "SELECT CustomFieldItemID AS ItemID FROM CustomFieldItem WHERE CustomFieldItemID IN(" + ToIdList(items) + ") Order By CustomFieldItemID";
				r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

				while(r.Read()) items2 += r.GetInt32(0) + ",";
				r.Close();
				// Drops the trailing comma added by the loop. If no IDs were found, the list stays
				// empty.
				items2 = items2.Length > 0 ? items2.Remove(items2.Length - 1,1) : "";
			}

			
			// A line counts as the same only when product, cart, normalized items and specs all
			// match, so different specs or options create separate lines.
			strSql = "SELECT COUNT(RecordID) FROM ShoppingCart WHERE ProductID = " + productID + " AND CartID = @CartID AND Items = @Items AND ProductSpecs = @ProductSpecs";
			int iCount = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, ItemParams(cartID, items2, productSpecs));
			if( iCount > 0)
			{
				// An existing line adds the new quantity to the old one, for example 2 added to 3
				// gives 5. No new child item rows are written in this case.
				strSql = "UPDATE ShoppingCart SET Quantity = (" + quantity + " + ShoppingCart.Quantity) WHERE ProductID = " + productID + " AND CartID = @CartID AND Items = @Items AND ProductSpecs = @ProductSpecs";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,ItemParams(cartID, items2, productSpecs));
			}
			else
			{
				strSql = "SELECT Max(RecordID) + 1 FROM ShoppingCart";
				string maxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString();
				// The new RecordID is one more than the current maximum. When the scalar comes
				// back as an empty string, 1 is used instead.
				int recordID = int.Parse(maxID == "" ? "1" : maxID.ToString());

				// addTime is written with the "s" format, the culture-independent
				// yyyy-MM-ddTHH:mm:ss pattern, so the database can parse it whatever the server's
				// locale.
				strSql = "INSERT INTO ShoppingCart (RecordID,CartID,Quantity,ProductID,Items,AddTime,ProductSpecs) VALUES (" + recordID + ",@CartID," + quantity + "," + productID + ",@Items,'" + addTime.ToString("s") + "',@ProductSpecs)";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,ItemParams(cartID, items2, productSpecs));

				if(items2.Length > 0)
				{
					// Each selected custom item gets its own child row with quantity 1, tied to
					// the line just inserted. The line must exist first because the child rows
					// reference its recordID.
					foreach(string itemID in items2.Split(','))
					{
						int _itemID = int.Parse(itemID);
						this.AddCartProductItem(recordID,1,_itemID);
					}
				}
			}

			

			// The result is 1 whether the line was updated or inserted. Database errors are not
			// caught here and reach the caller.
			return 1;
		}

		public void AddCartProductItem(int recordID, int quantity ,int fieldItemID)
		{
			// Uses the same max-plus-one numbering as cart lines, starting at 1 when the scalar is
			// an empty string. The AddTime is the current server time, not a time the caller
			// passes in.
			string strSql = "SELECT Max(ItemID) + 1 FROM ShoppingCartProductItems";
			string maxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString();
			int itemID = int.Parse(maxID == "" ? "1" : maxID.ToString());
			
			strSql = "INSERT INTO ShoppingCartProductItems (ItemID,RecordID,Quantity,FieldItemID,AddTime) VALUES (" + itemID +"," + recordID + "," + quantity + "," + fieldItemID + ",'" + DateTime.Now.ToString("s") + "')";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 更新购物车的数量
		/// </summary>
		/// <param name="recordID">购物车编号</param>
		/// <param name="quantity">数量</param>
		public int UpdateItem(int recordID, int quantity)
		{
			// Zero is rejected as well as negative numbers, so the quantity is at least 1.
			// Removing a line goes through RemoveItem.
			if(quantity <= 0) throw new Exception("Quantity cannot be a negative number");

			string strSql;
			int reVal;

			strSql = "UPDATE ShoppingCart SET	Quantity = " + quantity + " WHERE RecordID = " + recordID;

			reVal = 0;

			try
			{
				// Returns the number of rows updated, so 0 means no line had that RecordID. Any
				// database error is turned into -1.
				reVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				reVal = -1;
			}

			return reVal;
		}

		/// <summary>
		/// 从购物车里面删除项目
		/// </summary>
		/// <param name="cartID">购物车ID</param>
		/// <param name="productID">产品ID</param>
		/// <param name="items">选择的项目</param>
		public int RemoveItem(string cartID, int productID , string items,string choice)
		{
			int reVal = 0;

			try
			{
				// Child item rows go first, because their subquery finds the line in ShoppingCart.
				// Deleting the line first would leave those children unreachable. items must be
				// given in the stored, normalized form built by AddCartProduct, or nothing
				// matches.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCartProductItems WHERE RecordID = (SELECT RecordID FROM ShoppingCart WHERE CartID = @CartID AND ProductID = " + productID + " AND Items = @Items AND ProductSpecs = @ProductSpecs)",ItemParams(cartID, items, choice));
				reVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCart WHERE CartID = @CartID AND ProductID = " + productID + " AND Items = @Items AND ProductSpecs = @ProductSpecs",ItemParams(cartID, items, choice));
			
			}
			catch
			{
				reVal = -1;
			}
			
			return reVal;
		}

		/// <summary>
		/// 从购物车里面删除项目
		/// </summary>
		/// <param name="itemID">自定义项目ID</param>
		public void RemoveProductItem(int itemID)
		{
			// Here the order is reversed: cart lines that contain the custom item are deleted
			// while the child rows still exist for the subquery to find them. The child rows are
			// removed afterwards.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCart WHERE RecordID IN (SELECT RecordID FROM ShoppingCartProductItems WHERE FieldItemID = " + itemID + ")");
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCartProductItems WHERE FieldItemID = " + itemID);
		}

		public int RemoveItem(int productID)
		{
			int reVal = 0;

			try
			{
				// Works across every cart, not just the current visitor's. Child rows are removed
				// before their lines so the subquery can still find them.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCartProductItems WHERE RecordID IN (SELECT RecordID FROM ShoppingCart WHERE ProductID = " + productID + ")");
				reVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCart WHERE ProductID = " + productID);
			}
			catch
			{
				reVal = -1;
			}

			return reVal;
		}

		public void  ClearProductInCart(int productID)
		{
			// Same deletes as RemoveItem(int), but with no try/catch, so database errors reach the
			// caller instead of becoming -1.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCartProductItems WHERE RecordID IN (SELECT RecordID FROM ShoppingCart WHERE ProductID = " + productID + ")");
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM ShoppingCart WHERE ProductID = " + productID);
		}

		/// <summary>
		/// 清除库存不足的产品
		/// </summary>
		public int RemoveItem()
		{
			// Removes lines in every cart whose product has zero or negative Storage. Only
			// ShoppingCart rows are targeted by this statement.
			string strSql = "DELETE FROM ShoppingCart WHERE ProductID in (select ProductID from Product where Storage<=0)";
			int reVal = 0;

			try
			{
				reVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				reVal = -1;
			}

			return reVal;
		}

		/// <summary>
		/// 根据购物车的编号得到产品的ID
		/// </summary>
		public int GetProductID(int recordID)
		{
			string strSql = "select ProductID from  ShoppingCart  WHERE RecordID = " + recordID;
			int reVal = 0;

			// Parses the scalar's text form, so an error raised while reading or parsing it
			// reaches the caller.
			reVal = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString());

			return reVal;
		}
		/// <summary>
		/// 获取临时编号.
		/// </summary>
		public int GetTempID()
		{
			// Takes the second hyphen-separated group of the cart ID and reads it as hexadecimal;
			// Convert.ToInt32 with base 16 accepts the "0x" prefix. For an ID of the form
			// "xxxxxxxx-1a2b-...", "0x1a2b" gives 6699. A GUID's second group has four hex digits,
			// so the result is 0 to 65535. A cart ID with no hyphen throws
			// IndexOutOfRangeException.
			string sID = "0x" + GetShoppingCartId().Split('-')[1].Trim();
            return Convert.ToInt32(sID, 16);
		}
		/// <summary>
		/// 得到购物车的ID
		/// </summary>
		/// <returns>
		/// 购物车ID
		/// </returns>
		public string GetShoppingCartId()
		{
			// Needs a current HTTP request, because both the cart ID read and the cookie write go
			// through HttpContext.Current.
			HttpContext Context = HttpContext.Current;
	
			if(Context.Request.Cookies["MeltaRo_CartID"] != null)
			{
				return Context.Request.Cookies["MeltaRo_CartID"].Value;
			}
			else
			{
				//创建新的Cookie，放在Reponse中，保存
				Guid id = Guid.NewGuid();
				// The new GUID goes into a response cookie with no Expires set, so it is a session
				// cookie. The same ID is returned at once, so this request can use it before the
				// browser sends it back.
				Context.Response.Cookies["MeltaRo_CartID"].Value = id.ToString();
				
				return id.ToString();
			}
		}

		/// <summary>
		/// 清除购物车里面的数据
		/// </summary>
		/// <param name="cartID">购物车编号</param>
		public void ClearCart(string cartID)
		{
			// Only ShoppingCart rows for this cart are targeted. The statement does not touch
			// ShoppingCartProductItems.
			string strSql = "DELETE FROM ShoppingCart WHERE CartID = @CartID";
			
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID));
		}

		/// <summary>
		/// 得到购物车中的项目总数
		/// </summary>
		/// <param name="cartID">购物ID</param>
		public int GetTotalQuantity(string cartID)
		{
			string strSql = "SELECT SUM(Quantity) FROM ShoppingCart WHERE CartID = @CartID";
			
			int reVal = 0;

            try
			{
				// Sums units, not lines: quantities 3 and 1 give 4. If the cart is empty the SUM
				// has no number, parsing fails, and the empty catch leaves the result at 0. Any
				// other failure also gives 0.
				reVal = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString());
			}
			catch
			{
			}

			return reVal;
		}

		public int GetCartScore(string cartID,int markUnit)
		{
			int reVal = 0;

			// Only markUnit 1 computes a score. Every other value, including -1 and 0, returns 0.
			switch(markUnit)
			{
				case -1:
					reVal = 0;
					break;
				case 1:
					// Adds score times quantity per line, for example Score 5 with quantity 2 plus
					// Score 3 with quantity 1 gives 13.
					string strSql = "SELECT SUM(Product.Score * ShoppingCart.Quantity) FROM ShoppingCart,Product WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID";
					string s = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString();

					if(s != "") 
					{
						reVal = int.Parse(s);
					}
					else
						reVal = 0;

					break;
				case 0:
				default:
					reVal = 0;
					break;
			}

			return reVal;
		}

		/// <summary>
		/// 得到当前商品重量之总和
		/// </summary>
		/// <param name="cartID">当前的购物车编号</param>
		public decimal GetTotalWeight(string cartID)
		{
			string strSql = "SELECT SUM(Product.Weight * ShoppingCart.Quantity) FROM ShoppingCart,Product WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID";

            try
			{
				string totalValue = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString();

				// Divides the summed weight by 1000, so 2500 becomes 2.5. An empty cart or any
				// error returns 0.
				decimal reVal  = decimal.Parse(totalValue) / 1000;
				
				return reVal;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 得到购物车里面的产品总价格
		/// </summary>
		/// <param name="cartID">购物车编号</param>
		public decimal GetTotalPrice(string cartID)
		{
			string strSql = "SELECT SUM(Product.MemberPrice * ShoppingCart.Quantity) FROM ShoppingCart,Product WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID";

			string sTotal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString();

			// Adds the custom item prices to the product total, for example MemberPrice 20 with
			// quantity 2 gives 40, plus an item priced 3 on that line gives 6, for 46. If the
			// product sum is empty, custom items are not added.
			if(sTotal != "")
				return decimal.Parse(sTotal) + this.GetCustomItemsTotalPrice(cartID);
			else
				return 0;
		}

		/// <summary>
		/// 得到购物车内定单项目的总价
		/// </summary>
		public decimal GetCustomItemsTotalPrice(string cartID)
		{
			decimal reVal = 0;
			SqlDataReader r;
			// Goes line by line because each line's Items list has to be priced on its own.
			string strSql = "SELECT Items,Quantity FROM ShoppingCart WHERE CartID = @CartID";
			r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID));
			while(r.Read()) reVal += this.GetRecordItemPrice(r.GetString(0)) * r.GetInt32(1);
			r.Close();

			return reVal;
		}
		
		/// <summary>
		/// 得到购物车里面的折扣产品总价格
		/// </summary>
		/// <param name="cartID">购物车编号</param>
		/// <param name="discount">折扣%</param>
		public decimal GetDiscountTotalPrice(string cartID,float discount)
		{
			// discount is a percentage applied only to products with IsDiscount = 1, so
			// MemberPrice 100, quantity 1 and discount 80 give 80. Custom item prices are not
			// included.
			string strSql = "SELECT SUM(Product.MemberPrice * ShoppingCart.Quantity*" + discount + "/100) FROM ShoppingCart,Product WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID AND Product.IsDiscount = 1";
			string sTotal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString();

			if(sTotal != "")
				return decimal.Parse(sTotal);
			else
				return 0;
		}

		/// <summary>
		/// 得到购物车里面的非折扣产品总价格
		/// </summary>
		/// <param name="cartID">购物车编号</param>
		public decimal GetDiscountTotalPrice(string cartID)
		{
			// Adds only products with IsDiscount = 0. Together with the discounted overload this
			// covers every product line, without custom item prices.
			string strSql = "SELECT SUM(Product.MemberPrice * ShoppingCart.Quantity) FROM ShoppingCart,Product WHERE ShoppingCart.CartID = @CartID AND Product.ProductID = ShoppingCart.ProductID AND Product.IsDiscount = 0";

			string sTotal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString();

			if(sTotal != "")
				return decimal.Parse(sTotal);
			else
				return 0;
		}

		/// <summary>
		/// 获取购物车里面的项目数量
		/// </summary>
		/// <param name="cartID">购物车编号</param>
		public int GetItemCount(string cartID)
		{
			// Counts lines, not units: two lines with quantities 3 and 1 give 2, while
			// GetTotalQuantity gives 4.
			string strSql = "SELECT COUNT(ProductID) FROM ShoppingCart WHERE CartID = @CartID";

			string sTotal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,CartParams(cartID)).ToString();

			if(sTotal != "")
				return int.Parse(sTotal);
			else
				return 0;
		}


		/// <summary>
		/// 取得选择项目的价格
		/// </summary>
		/// <param name="items">是CustomFieldItem的ID</param>
		public decimal GetRecordItemPrice(string items)
		{
            // An empty list costs nothing. Because the query uses IN, a repeated ID such as "3,3"
            // is priced only once.
            if(items.Length > 0)
			{
				string strSql = "SELECT SUM(Price) FROM CustomFieldItem WHERE CustomFieldItemID IN (" + ToIdList(items) + ")";
			
				decimal itemPrice = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql).ToString());
			
				return itemPrice;
			}
            else
                return 0;
		}
    }
	
	public class SimplexRegex    //新建 SimplexRegex类文件
	{
		/// <summary>
		/// Matches anywhere in strIn unless the pattern is anchored. The Regex is rebuilt on every
		/// call, and an invalid pattern throws ArgumentException.
		/// </summary>
		public static bool IsMatch(string strIn,string reg) //创建方法 IsMatch进行匹配
		{
			System.Text.RegularExpressions.Regex r =new System.Text.RegularExpressions.Regex(reg); //创建 Regex 类的对象
			System.Text.RegularExpressions.Match m= r.Match(strIn); //创建 Match 类的对象，使用此对象进行匹配操作
			return m.Success; //如果匹配 则 m.Success 成功 否则失败
		}
	} 

	/// <summary>
	/// 实体类SoftCategoryDetails 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class SoftCategoryDetails
	{
		#region Model
		/// <summary>
		/// Plain public fields with no behavior or validation; each holds whatever value the caller
		/// assigns.
		/// </summary>
		public int CategoryID;
		public string CategoryName;
		public int ParentID;
		public string ParentPath;
		public string ChildIDs;
		public int Depth;
		public int RootID;
		public int Sort;
		public int Child;
		public string Readme;
		public bool IsActive;
		public int SoftwareNum;
		#endregion Model

	}
	
}
