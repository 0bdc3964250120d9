// Stand-in for the maker's library Belveza.Utils (not obtainable): the extension methods the configuration classes call.
using System;
using System.Collections.Generic;

namespace Belveza.Utils
{
    public static class Extensions
    {
        public static void ForEachObject<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items) action(item);
        }

        public static bool IsNullableType(this Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
}
