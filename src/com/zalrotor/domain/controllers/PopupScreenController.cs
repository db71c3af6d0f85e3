/*
 * Base for popup screens, each set up through Initiate with an Invocation.
 */
using com.zalrotor.domain.ui.d2;
using com.zalrotor.domain.navigation;

namespace com.zalrotor.domain.controllers {
    public abstract class PopupScreenController : ZalrotorComponent {

		public abstract void Initiate( Invocation invocation );
	}

}
