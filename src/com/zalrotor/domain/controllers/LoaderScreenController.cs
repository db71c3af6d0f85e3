/*
 * Base for loader screens, told which item is downloading and a float percent for a named load.
 */
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.ui.d2;
using UnityEngine;

namespace com.zalrotor.domain.controllers {
    public abstract class LoaderScreenController : ZalrotorComponent {

		public abstract void SetDownloadItem( string name );
		public abstract void LoadValueChanged( string name, float percent );
    }

}
