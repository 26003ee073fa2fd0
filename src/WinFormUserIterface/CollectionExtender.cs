using System.Collections.Generic;
using PRESISTENTCOMLib;

namespace WinFormUserIterface
{
    public static class CollectionExtender
    {
        /// <summary>
        /// The items of a set collection (1-based) that are of type T, in order.
        /// </summary>
        public static List<T> ToList<T>(this IPsetItemCol collection)
        {
            var list = new List<T>();
            for (int i = 1; i <= collection.Count(); i++)
                if (collection.Item(i) is T item)
                    list.Add(item);
            return list;
        }
    }
}
