/*
 * Holds one record's values as public fields with no behaviour; the empty constructor leaves
 * numbers at zero, the date at DateTime.MinValue and strings null until a caller fills them.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Encrypt;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 盘点记录实体
    /// </summary>
    public class StorageCheckDetails
    {
        public int StorageCheckID;
        public string ProductNo;
        public int Amount;
        public int Warehousing;
        public int Leave;
        public int MemberID;
        public DateTime Times;
        public string Remark;
        public string Issue;
        public int GoodsID;
        public string Specs;

        public StorageCheckDetails()
        { }
    }
}
