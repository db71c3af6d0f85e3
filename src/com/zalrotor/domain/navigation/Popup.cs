/*
 * Base component for popup views; subclasses take their Carry payload in Initiate.
 */
using com.zalrotor.domain.ui.d2;

namespace com.zalrotor.domain.navigation {
	public abstract class Popup : ZalrotorComponent {

		public abstract void Initiate(Carry carry);
	}
}
