/*
 * Wraps the argument array that travels with an Invocation; the array reference is stored as
 * given, not copied.
 */
namespace com.zalrotor.domain.navigation
{
	public class Carry
	{
		public readonly object[] carry;

		public static Carry with(params object[] carry) {
			return new Carry (carry);
		}

		public Carry(params object[] carry) {
			this.carry = carry;
		}
	}
}
