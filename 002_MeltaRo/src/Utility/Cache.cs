/*
 * Stores and reads DataTables in the ASP.NET application state, which all requests share, under a
 * key set by the constructor or the Name property. Writes and removals hold the application lock,
 * while reads do not.
 */
using System.Web;
using System.Data;
namespace MeltaRo.Utility
{
    /// <summary>
    /// Cache 的摘要说明。
    /// </summary>
    public class Cache
    {
        string name;
        DataTable strvalue;
        public Cache(string setname)
        {
            name = setname;
        }
        void SetCache(string setname, DataTable newvalue)
        {
            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application[setname] = newvalue;
            HttpContext.Current.Application.UnLock();
        }
        public void MakeCacheEmpty(string n)
        {
            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application.Remove(n);
            HttpContext.Current.Application.UnLock();
        }
        public string Name
        {
            set
            {
                name = value;
            }
        }
        public DataTable Values
        {
            get
            {
                // Gives null when nothing is stored under the name, and throws if the stored value
                // is not a DataTable.
                return (DataTable)HttpContext.Current.Application[name];
            }
            set
            {
                // With an empty name, the assignment is dropped without storing anything.
                if (name != "")
                {
                    strvalue = value;
                    SetCache(name, strvalue);
                }
            }
        }
        /// <summary>
        /// Checks the given key, not this instance's name.
        /// </summary>
        public bool CheckCache(string n)
        {
            bool e = false;
            if (HttpContext.Current.Application[n] != null)
                e = true;
            return e;
        }

    }
}
