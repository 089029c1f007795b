// Enums of the auction/group-buy products (NewProduct) that the storefront (ChuJia) names; written from their callers, the enums were not in the files.
// Values follow NewProductDB.GetNewProductsTable: its status 0 尚未开始, 1 正在进行, 2 已经结束, and the column NewProduct.Status = 2 for an ended item.
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// NewProduct.Status：2 已终止（GetNewProductsTable 以 Status = 2 为已经结束）
	/// </summary>
	public enum NewProductStatus
	{
		Zhuizhong = 2
	}

	/// <summary>
	/// 竞价商品状态：0 尚未开始，1 正在进行，2 已经结束（同 GetNewProductsTable 的 status）
	/// </summary>
	public enum bidProductStatus
	{
		Weikaishi = 0,
		Jinxingzhong = 1,
		Lvzhiyijie = 2
	}
}
