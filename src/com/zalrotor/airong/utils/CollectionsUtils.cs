/*
 * Joins items one per line, writing a null sequence as "null".
 */
using System.Collections.Generic;

namespace com.zalrotor.airong.utils {
    public static class CollectionsUtils {
        public static string toString<T>(IEnumerable<T> items) {
            return items == null ? "null" : string.Join("\n", items);
        }
    }
}
