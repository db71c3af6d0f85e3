using System.Collections.Generic;
using System.Linq;

namespace com.zalrotor.airong.ds {
    public static class ListUtils {
        /// <summary>The items joined by the separator, each behind the prefix.</summary>
        public static string toString<T>(IEnumerable<T> list, string separator = ",", string prefix = "") {
            return list == null ? "null" : string.Join(separator, list.Select(x => prefix + x));
        }
    }

    public static class DictionaryUtils {
        public static string toString<K, V>(IDictionary<K, V> dictionary) {
            return dictionary == null ? "null" : string.Join(",", dictionary.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class ComparisonUtils {
        /// <summary>Equal, where two nulls are equal too.</summary>
        public static bool compareEqualsNull(object a, object b) {
            return a == null ? b == null : a.Equals(b);
        }
    }
}
