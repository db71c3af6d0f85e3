/*
 * Base for secondary screens, each set up through Initiate with a Carry.
 */
using com.zalrotor.domain.navigation;
using com.zalrotor.domain.ui.d2;

namespace com.zalrotor.domain.controllers {

    public abstract class SecondaryScreenController : ZalrotorComponent {

		public abstract void Initiate( Carry carry );
    }

}
