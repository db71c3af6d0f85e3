/*
 * Base for periodic pingers: start builds one SimpleTimer whose callback runs the subclass
 * dispatch and then increments pings, so dispatch sees 0 on the first tick.
 */
using com.zalrotor.airong.error;
using com.zalrotor.airong.threads;


namespace com.zalrotor.domain.controllers {
    public abstract class PingerService {

		private readonly long firstInterval;
		protected SimpleTimer timer;
		protected int pings;

		protected abstract void dispatch();

		protected PingerService( long firstInterval ) {
			this.firstInterval = firstInterval;
		}

		public virtual void start() {
			// start may run only once; a second call finds a timer and throws.
			if( timer != null ) throw new ZalrotorException( null );
			timer = new SimpleTimer( firstInterval, true, ping, true );
		}
		private void ping() {
			dispatch();
			pings++;
		}
    }

}
