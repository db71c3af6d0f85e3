using System.Diagnostics;

namespace com.zalrotor.airong.utils.services {
    /// <summary>Milliseconds since the clock was made.</summary>
    public class Clock {
        private readonly Stopwatch watch = Stopwatch.StartNew();
        public long millis => watch.ElapsedMilliseconds;
    }
}
