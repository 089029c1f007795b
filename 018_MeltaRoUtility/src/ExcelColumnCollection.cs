/*
 * Holds ExcelColumn items in CollectionBase's inner list and lets callers add, find, remove and
 * replace them by position or by Name. The string indexer scans the list from the front and uses
 * the first item whose Name equals the key. Reading a missing key returns null, but writing a
 * missing key throws rather than appending.
 */
using System;
using System.Collections;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 属性对照表实体类的集合。
    /// </summary>
    /// <remarks>
    /// 继承自系统内置的 CollectionBase 类。
    /// </remarks>
    public class ExcelColumnCollection : CollectionBase
    {
        public ExcelColumnCollection()
        {	
        }

        /// <summary>
        /// 添加指定的属性对照表实体到集合中。
        /// </summary>
        /// <param name="value">属性对照表实体</param>
        /// <returns>返回操作结果。</returns>
        public int Add(ExcelColumn value)
        {
            // Returns the position the item took in the inner list, so the first Add returns 0.
            return base.List.Add(value);
        }

        /// <summary>
        /// 返回指定属性对照表实体的索引位置。
        /// </summary>
        /// <param name="value">需要判断的属性对照表实体。</param>
        /// <returns>返回属性对照表实体的索引，如果属性对照表实体不在集合中，则返回 -1。</returns>
        public int IndexOf(ExcelColumn value)
        {
            return base.List.IndexOf(value);
        }

        /// <summary>
        /// 从集合中删除一个指定的属性对照表实体。
        /// </summary>
        /// <param name="value">要移除的属性对照表实体。</param>
        public void Remove(ExcelColumn value)
        {
            base.List.Remove(value);
        }
        
        /// <summary>
        /// 指示集合中指定索引处的属性对照表实体。
        /// </summary>
        public ExcelColumn this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the inner
                // list.
                return (ExcelColumn) base.List[index];
            }
            set
            {
                base.List[index] = value;
            }
        }
        /// <summary>
        /// 指示集合中指定关键字的属性对照表实体。
        /// </summary>
        /// <param name="name">需要查询的属性对照表关键字</param>
        public ExcelColumn this[string name]
        {
            get
            {
                foreach(ExcelColumn c in base.List)
                {
                    // The string == comparison is ordinal and case-sensitive, so "Price" does not
                    // match "price"; with duplicate names only the earliest one is ever found.
                    if(c.Name == name)
                    {
                        return c;
                    }
                }
                return null;
            }
            set
            {
                for(int i = 0; i < base.List.Count; i++)
                {
                    ExcelColumn c = (ExcelColumn) base.List[i];
                    if(c.Name == name){
                        // Only the first match is replaced, and the new item's Name need not equal
                        // the key, so a later lookup by the same key may miss it.
                        base.List[i] = value;
                        return;
                    }
                }
                // Reached only after every item was checked without a match; nothing in the list
                // has changed.
                throw new ArgumentException("设置未成功，集合中未找到指定关键字的元素。");
            }
        }
    }
}
