/*
 * Defines an attribute, allowed only on methods, that tags each one with a name and a description
 * held in public fields.
 */
namespace com.zalrotor.domain.qatools {

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class QaConsoleAttribute : System.Attribute {

        public string name;
        public string description;

        public QaConsoleAttribute(string name, string description) {
            this.name = name;
            this.description = description;
        }

    }

}
