/*
 * Singleton pinger that raises PING with the number of earlier pings, first after FIRST_INTERVAL,
 * then every RECURRENT_INTERVAL.
 */
using com.zalrotor.airong.utils;


namespace com.zalrotor.domain.controllers {
    public class Pinger : PingerService {
        
		public delegate void PingHandler( int pings );
		public event PingHandler PING;

		/// <summary>
		/// Gives 24000 in production and 6000 otherwise; the recurrent interval gives 45000 or
		/// 8000.
		/// </summary>
		public static readonly long FIRST_INTERVAL = 1000 * ( Execution.ME.production ? 24 : 6 );
		public static readonly long RECURRENT_INTERVAL = 1000 * ( Execution.ME.production ? 45 : 8 );

		public static readonly Pinger ME = new Pinger();

		private Pinger() : base( FIRST_INTERVAL ) { }

		protected override void dispatch() {
			PING?.Invoke( pings );
			timer.interval = RECURRENT_INTERVAL;
		}
    }

}
