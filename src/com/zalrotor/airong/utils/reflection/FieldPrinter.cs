using System.Linq;
using System.Reflection;

namespace com.zalrotor.airong.utils.reflection {
    public static class FieldPrinter {
        /// <summary>Type[name=value,...] over the public properties and fields.</summary>
        public static string ToString(object o) {
            if (o == null) return "null";
            var type = o.GetType();
            var values = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + "=" + value(p, o))
                .Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + "=" + f.GetValue(o)));
            return type.Name + "[" + string.Join(",", values) + "]";
        }

        /// <summary>A property that can't be read in this state prints as "?".</summary>
        private static object value(PropertyInfo p, object o) {
            try { return p.GetValue(o); } catch (TargetInvocationException) { return "?"; }
        }
    }
}
