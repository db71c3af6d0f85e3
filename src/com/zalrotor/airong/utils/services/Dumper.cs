/*
 * Declares the one call that receives error reports, as Utils.logError makes them.
 */
using System.Text;

namespace com.zalrotor.airong.utils.services {
    /// <summary>Where error reports go.</summary>
    public interface Dumper {
        void dump(string name, string message, string stack, bool fatal, StringBuilder buffer);
    }
}
