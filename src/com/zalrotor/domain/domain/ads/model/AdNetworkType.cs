/*
 * Fixed ad network identifiers, each pairing an upper-case network name with a lower-case package
 * name.
 */
namespace com.zalrotor.domain.domain.ads.model
{
    public class AdNetworkType
    {
		public static readonly AdNetworkType SANDBOX = new AdNetworkType("SANDBOX", "sandbox");
		public static readonly AdNetworkType MOPUB = new AdNetworkType("MOPUB", "mopub");
		public static readonly AdNetworkType IRONSOURCE = new AdNetworkType("IRONSOURCE", "ironsource");

		public readonly string network;
		public readonly string package;

		public AdNetworkType( string network, string package ) {
			this.network = network;
			this.package = package;
		}
    }
}
