/*
 * Wraps a reflected method for a QA console, together with an id and a target object for invoking
 * it. The name and description come from a QaConsoleAttribute on the method when one is present;
 * otherwise they come from the constructor values. GestureDone is a plain parameterless
 * UnityEvent.
 */
using System.Linq;
using System.Reflection;

using UnityEngine.Events;

namespace com.zalrotor.domain.qatools {
    public class GestureDone : UnityEvent {}

    class QaConsoleMethod
    {
        private readonly string methodName;
        private readonly string methodDescription;

        public string id { get; private set; }
        public MethodInfo method { get; private set; }
        public object target { get; private set; }

        public string MethodName { get => MethodDebugConsoleAttribute != null ? MethodDebugConsoleAttribute.name : methodName; }

        public string MethodDescription { get => MethodDebugConsoleAttribute != null ? MethodDebugConsoleAttribute.description : methodDescription; }

        public QaConsoleAttribute MethodDebugConsoleAttribute {
            get {
                // Looked up by reflection on every access. The single-argument constructor leaves
                // the name, description, id and target null, so the attribute is then the only
                // source of name and description.
                return method.GetCustomAttributes(true)
                    .FirstOrDefault(x => x is QaConsoleAttribute) as QaConsoleAttribute;
            }
        }
            
        public QaConsoleMethod(MethodInfo method)
        {
            this.method = method;
        }

        public QaConsoleMethod(string id, string methodName, string methodDescription, object target, MethodInfo method)
        {
            this.id = id;
            this.method = method;
            this.target = target;

            this.methodName = methodName;
            this.methodDescription = methodDescription;
        }
    }
}
