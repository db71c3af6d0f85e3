/*
 * An empty subclass of ZalrotorComponent that game components such as StartMenu derive from.
 */
using com.zalrotor.domain.ui.d2;

namespace com.main.components {
    public class ThunderComponent : ZalrotorComponent {
    }
}
