/*
 * Holds one row of the OutStockReg table as public fields and has no logic of its own; callers
 * fill and read the member, product, email and notification fields directly.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;


namespace MeltaRo.Utility

{
    /// <summary>
    /// OutStockReg表的实体类
    /// </summary>
    public class OutStockRegDetails
    {
        public int OutStockRegID, MemberID, ProductID;
        public string Email;
        public string MemberName;
        public DateTime AddTime, NotifyTime;
        public bool IsNotified;
        public string ProductSpecs;
        public int GoodsID;

    }
}
