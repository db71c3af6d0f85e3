using System.Linq;
using System.Reflection;

namespace com.zalrotor.airong.utils.reflection {
    public static class FieldPrinter {
        /// <summary>Type[name=value,...] over the public properties and fields.</summary>
        public static string ToString(object o) {
            if (o == null) return "null";
            var type = o.GetType();
            var values = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + "=" + p.GetValue(o))
                .Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + "=" + f.GetValue(o)));
            return type.Name + "[" + string.Join(",", values) + "]";
        }
    }
}
