/*
 * Singleton holding a mutable origin string that starts as SIGN_IN; SIGN_IN, CREATE and SWITCH are
 * its named values.
 */
namespace com.zalrotor.domain.controllers {

    public class LoginController {

		public const string SIGN_IN = "SIGN_IN";
		public const string CREATE = "CREATE";
		public const string SWITCH = "SWITCH";

		public string origin = SIGN_IN;

		private LoginController() { }
		public static LoginController ME = new LoginController();

    }

}
