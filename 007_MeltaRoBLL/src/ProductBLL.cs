/*
 * Each public static method forwards its arguments unchanged and in the same order to the
 * like-named ProductDB method, and returns that call's integer count as is. Every method ends with
 * the same product filter parameters, from productID or productName through status, so one set of
 * search criteria can drive any of the batch edits. The arguments ahead of the filter parameters
 * carry the change to apply. No state is kept, so the methods can be called in any order.
 */
namespace MeltaRo.BLL
{
    /// <summary>
    /// 产品业务逻辑
    /// </summary>
    public class ProductBLL
    {
        /// <summary>
        /// 批量修改商品简短描述
        /// </summary>
        /// <returns>修改的商品数量</returns>
        public static int BatchUpdateShortDesc(int shortDescType, string find, string replace, string shortDesc,
            int productID, string productName, string productNo, string keyword, int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
            int startStorage, int endStorage, string startAddTime, string endAddTime, int isForSale, int status)
        {
            // No argument is checked or defaulted here, so empty or null find, replace and
            // shortDesc strings reach ProductDB unchanged, and its return value comes back
            // untouched.
            return MeltaRo.Utility.ProductDB.BatchUpdateShortDesc(shortDescType, find, replace, shortDesc,
                productID, productName, productNo, keyword, categoryID, brandID, startMemberPrice, endMemberPrice, 
                startStorage, endStorage, startAddTime, endAddTime, isForSale, status);
        }

        /// <summary>
        /// 批量更新商品品牌
        /// </summary>
        /// <returns>修改的商品数量</returns>
        public static int BatchUpdateBrand(int modifiBrandID,string brandName,
            int productID, string productName, string productNo, string keyword, int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
            int startStorage, int endStorage, string startAddTime, string endAddTime, int isForSale, int status)
        {
            // modifiBrandID and brandName lead the call, while brandID sits in the filter group
            // further on. Both are ints, so swapping them would still compile but would send each
            // value to the other's slot.
            return MeltaRo.Utility.ProductDB.BatchUpdateBrand(modifiBrandID, brandName,
                productID, productName, productNo, keyword, categoryID, brandID, startMemberPrice, endMemberPrice,
                startStorage, endStorage, startAddTime, endAddTime, isForSale, status);
        }

        /// <summary>
        /// 批量更新商品重量
        /// </summary>
        /// <returns>修改的商品数量</returns>
        public static int BatchUpdateWeight(int weightType,string weightFlag,decimal weight,
            int productID, string productName, string productNo, string keyword, int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
            int startStorage, int endStorage, string startAddTime, string endAddTime, int isForSale, int status)
        {
            // weightType and weightFlag go ahead of the decimal weight. Like the filter bounds,
            // these are positional arguments, so reordering the parameters here must be matched in
            // the ProductDB call.
            return MeltaRo.Utility.ProductDB.BatchUpdateWeight(weightType,weightFlag,weight,
                productID, productName, productNo, keyword, categoryID, brandID, startMemberPrice, endMemberPrice,
                startStorage, endStorage, startAddTime, endAddTime, isForSale, status);
        }

        /// <summary>
        /// 批量修改商品名称
        /// </summary>
        /// <returns>修改的商品数量</returns>
        public static int BatchUpdateName(int nameType,string find,string replace, string valueName,
            int productID, string productName, string productNo, string keyword, int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
            int startStorage, int endStorage, string startAddTime, string endAddTime, int isForSale, int status)
        {
            // This has the same shape as the short description update: a type code, a find and
            // replace pair, and a new value, then the shared filters.
            return MeltaRo.Utility.ProductDB.BatchUpdateName(nameType, find, replace, valueName,
                productID, productName, productNo, keyword, categoryID, brandID, startMemberPrice, endMemberPrice,
                startStorage, endStorage, startAddTime, endAddTime, isForSale, status);
        }

        /// <summary>
        /// 批量修改商品上下架
        /// </summary>
        /// <returns>修改的商品数量</returns>
        public static int BatchUpdateIsforsale(int type, 
            int productID, string productName, string productNo, string keyword, int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
            int startStorage, int endStorage, string startAddTime, string endAddTime, int isForSale, int status)
        {
            // type is the only change argument. The isForSale near the end is a separate filter
            // value, so a caller can filter on one sale state and set another.
            return MeltaRo.Utility.ProductDB.BatchUpdateIsforsale(type,
                productID, productName, productNo, keyword, categoryID, brandID, startMemberPrice, endMemberPrice,
                startStorage, endStorage, startAddTime, endAddTime, isForSale, status);
        }

        /// <summary>
        /// 批量修改商品价格
        /// </summary>
        /// <returns>修改的商品数量</returns>
        public static int UpdateSiftPdtPrice(
            int productID, int pricType, string pricFlag, decimal marketPrice, decimal memberPrice,
            string productName, string productNo, string keyword, int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
            int startStorage, int endStorage, string startAddTime, string endAddTime, int isForSale, int status)
        {
            // productID comes first here, ahead of the price arguments, rather than leading the
            // filter group as in the other methods. The adjacent int and decimal parameters mean a
            // misordered call still compiles.
            return MeltaRo.Utility.ProductDB.UpdateSiftPdtPrice(productID, pricType, pricFlag, marketPrice, memberPrice,
                productName, productNo, keyword, categoryID, brandID, startMemberPrice, endMemberPrice,
                startStorage, endStorage, startAddTime, endAddTime, isForSale, status);
        }
    }
}
