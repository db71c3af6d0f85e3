/*
 * A boolean flag that moves only from false to true by producing, and from true to false by
 * consuming. Each change happens under a lock on the instance, so two callers cannot both succeed
 * at the same step.
 */
using com.zalrotor.airong.error;

namespace com.zalrotor.airong.dp {
    /// <summary>A flag that is produced once and consumed once.</summary>
    public class BoolAsserter {
        private bool value;

        public BoolAsserter() : this(false) { }
        public BoolAsserter(bool value) { this.value = value; }

        /// <summary>
        /// Returns false when the flag is already set, and leaves it set.
        /// </summary>
        public bool tryProduce() {
            lock (this) {
                if (value) return false;
                value = true;
                return true;
            }
        }

        public bool tryConsume() {
            lock (this) {
                if (!value) return false;
                value = false;
                return true;
            }
        }

        public void produce() {
            // The throwing form of tryProduce: producing twice without a consume in between
            // throws.
            if (!tryProduce()) throw new ZalrotorException("already produced");
        }
    }
}
