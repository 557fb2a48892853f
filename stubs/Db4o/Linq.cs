// Stand-in for db4o's LINQ support: the container's objects of one class, and the descending
// order that HighScoreClient's queries ask for.
using System;
using System.Collections.Generic;

namespace Db4objects.Db4o.Linq
{
    public static class Db4oLinqQueryExtensions
    {
        public static IEnumerable<T> Cast<T>(this IObjectContainer container)
        {
            return System.Linq.Enumerable.Cast<T>(container.QueryByExample(typeof(T)));
        }

        public static IEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            return System.Linq.Enumerable.OrderByDescending(source, key);
        }
    }
}
