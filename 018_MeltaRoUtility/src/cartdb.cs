/*
 * Static cart and checkout calls for members, each a thin wrapper that binds parameters and runs
 * one stored procedure through MeltaRoDB. Most methods take the cart ID from
 * ShoppingCartDB.GetCartId(), while the overloads that accept a cartID string send the caller's
 * value instead. Output parameters come first in each array and are read back by index after
 * execution, so procedure-level errors arrive through the ref flag and message. Adding, quantity
 * updates, removal and checkout each use a separate procedure. The FQ and SecKill variants change
 * only which procedure runs.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class CartDB
    {
        #region 会员--购物车

        /// <summary>
        /// Adds items to the current cart. pids, gids and qtys are passed unchanged as three
        /// strings of up to 4000 characters each, so any splitting and pairing of their entries
        /// happens inside XpProc_CartItem_Add.
        /// </summary>
        public static DataSet AddCartItem(int memberID, string pids, string gids, string qtys, int ptype, ref int errorFlag, ref string errorMsg)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, memberID),
									      MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 4000, pids),
									      MeltaRoDB.AddInParam("@gids", SqlDbType.VarChar,4000 , gids),
									      MeltaRoDB.AddInParam("@qtys", SqlDbType.VarChar, 4000, qtys),
									      MeltaRoDB.AddInParam("@ptype", SqlDbType.Int, 4, ptype)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CartItem_Add", arrParas);
            // Index 0 holds @errorflag and index 1 holds @errormsg. Here the flag read passes 0 as
            // Parse's second argument, where the agent-pay methods pass 1.
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }

        /// <summary>
        /// Makes the same call as the overload above, but the cart ID comes from the caller and
        /// GetCartId is not used. The ID is sent as a 36-character VarChar.
        /// </summary>
        public static DataSet AddCartItem(string cartID, int memberID, string pids, string gids, string qtys, int ptype, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartID),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, memberID),
									      MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 4000, pids),
									      MeltaRoDB.AddInParam("@gids", SqlDbType.VarChar,4000 , gids),
									      MeltaRoDB.AddInParam("@qtys", SqlDbType.VarChar, 4000, qtys),
									      MeltaRoDB.AddInParam("@ptype", SqlDbType.Int, 4, ptype)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CartItem_Add", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }

        public static void UpdateCart(int quantity, int pid, string specs, int gid, int ptype, int sid, ref int pnum, ref int isErrorFlag, ref string errorMsg)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@pnum", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@iserrorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@qty", SqlDbType.Int, 4, quantity),
									      MeltaRoDB.AddInParam("@pid", SqlDbType.Int, 4, pid),
									      MeltaRoDB.AddInParam("@gid", SqlDbType.Int, 4, gid),
									      MeltaRoDB.AddInParam("@specs", SqlDbType.VarChar, 200, specs),
									      MeltaRoDB.AddInParam("@ptype", SqlDbType.Int, 4, ptype),
									      MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Cart_Update", arrParas);
            pnum = Common.Utils.Parse(arrParas[0].Value, 0);
            // Reads @iserrorflag, the name this procedure uses. Parameter names must match the
            // procedure's own, so this one cannot be renamed to @errorflag here alone.
            isErrorFlag = Common.Utils.Parse(arrParas[1].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[2].Value, "");
        }


        /// <summary>
        /// Looks up the current cart without output parameters, so this overload cannot report a
        /// procedure error. The four-argument overload runs the same XpProc_Cart_Look with error
        /// outputs and a caller-given cart ID.
        /// </summary>
        public static DataSet GetCartInfo(int mid)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid)};
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_Cart_Look", arrParas);
        }
        /// <summary>
        /// Takes the same inputs as GetCartInfo(int) but runs XpProc_CartFQ_Look.
        /// </summary>
        public static DataSet GetCartFQInfo(int mid)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid)};
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CartFQ_Look", arrParas);
        }

        /// <summary>
        /// Runs the same procedure as GetCartInfo(int) for a cart the caller names, and also fills
        /// errorFlag and errorMsg from indexes 0 and 1.
        /// </summary>
        public static DataSet GetCartInfo(int mid, string cartID, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartID),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_Cart_Look", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }

        public static DataSet UpdateCartPdtQty(int mid, int pid, int gid, int qty, int ptype, ref int errorFlag, ref string errorMsg)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@iserrorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid),
									      MeltaRoDB.AddInParam("@productid", SqlDbType.Int, 4, pid),
									      MeltaRoDB.AddInParam("@goodsid", SqlDbType.Int, 4, gid),
									      MeltaRoDB.AddInParam("@qty", SqlDbType.Int, 4, qty),
									      MeltaRoDB.AddInParam("@ptype", SqlDbType.Int, 4, ptype)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CartPdtQty_Update", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }


        /// <summary>
        /// Overload for a caller-supplied cart ID. It takes no ptype argument.
        /// </summary>
        public static DataSet UpdateCartPdtQty(string cartID, int mid, int pid, int gid, int qty, ref int errorFlag, ref string errorMsg)
        {
            // ptype is fixed here, so this overload always sends 1 as @ptype.
            int ptype = 1;
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@iserrorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartID),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid),
									      MeltaRoDB.AddInParam("@productid", SqlDbType.Int, 4, pid),
									      MeltaRoDB.AddInParam("@goodsid", SqlDbType.Int, 4, gid),
									      MeltaRoDB.AddInParam("@qty", SqlDbType.Int, 4, qty),
									      MeltaRoDB.AddInParam("@ptype", SqlDbType.Int, 4, ptype)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CartPdtQty_Update", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }


        /// <summary>
        /// Removes a line from the current cart through XpProc_CartPdt_Remove. qty is sent as well,
        /// and ptype is fixed at 1 as in the cartID overload of UpdateCartPdtQty.
        /// </summary>
        public static DataSet RemoveCartPdt(int mid, int pid, int gid, int qty, ref int errorFlag, ref string errorMsg)
        {
            string cartid = ShoppingCartDB.GetCartId();
            int ptype = 1;
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@iserrorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid),
									      MeltaRoDB.AddInParam("@productid", SqlDbType.Int, 4, pid),
									      MeltaRoDB.AddInParam("@goodsid", SqlDbType.Int, 4, gid),
									      MeltaRoDB.AddInParam("@qty", SqlDbType.Int, 4, qty),
									      MeltaRoDB.AddInParam("@ptype", SqlDbType.Int, 4, ptype)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CartPdt_Remove", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }

        public static DataSet InitCheckout(int mid, int sid, ref int errorFlag, ref string errorMsg)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid),
									      MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_Checkout_Init", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }

        /// <summary>
        /// Identical to InitCheckout except that it runs XpProc_CheckoutFQ_Init.
        /// </summary>
        public static DataSet InitCheckoutFQ(int mid, int sid, ref int errorFlag, ref string errorMsg)
        {
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid),
									      MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CheckoutFQ_Init", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }

        /// <summary>
        /// Flash-sale checkout uses its own procedure with the same inputs; it returns the six sets Checkout_SecKill reads (products, totals, addresses, payments, shippings, coupons).
        /// </summary>
        public static DataSet InitCheckout_SecKill(int mid, int sid, ref int errorFlag, ref string errorMsg)
        {
            // The cart ID is fetched at call time, so the flash-sale checkout works on whatever
            // cart GetCartId resolves at that moment.
            string cartid = ShoppingCartDB.GetCartId();
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@cartid", SqlDbType.VarChar, 36, cartid),
									      MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, mid),
									      MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CheckoutSecKill_Init", arrParas);
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 0);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
            return ds;
        }


        #endregion
    }
}
