/*
 * Gives a reading that moves over time from the most recently pushed value toward the one before
 * it, taking as long as the gap between the last two pushes. For example, pushing 100 and then 40
 * one second later reads 40 at once, 70 half a second later, and 100 from then on.
 */
using System;

namespace com.zalrotor.domain.utils
{
    public class Walker
    {
        private double v1;
        private double v2;
        private DateTime t1;
        private DateTime t2;
        private double diffPerMillis = 0;
        private bool dryDescent = false;

        public Walker withDryDescent()
        {
            dryDescent = true;
            return this;
        }

        public Walker(double v1)
        {
            this.v1 = this.v2 = v1;
            this.t1 = DateTime.Now;
        }

        /// <summary>
        /// With dry descent, a value above the previous one is ignored: the reading stays at the
        /// previous value and movement stops.
        /// </summary>
        public void push(double v)
        {
            this.v2 = this.v1;
            this.v1 = v;
            this.t2 = this.t1;
            this.t1 = DateTime.Now;
            var time = (t1 - t2).TotalMilliseconds;

            if (time <= 0 || (dryDescent && v2 < v1))
            {
                diffPerMillis = 0;
                v1 = v2;
            }
            else
            {
                diffPerMillis = (v2 - v1) / time;
            }
        }

        /// <summary>
        /// The result stops at v2, the value before the last push; before any push it is the first value.
        /// </summary>
        public double get()
        {
            var v = v1 + diffPerMillis * (DateTime.Now - t1).TotalMilliseconds;
            return diffPerMillis >= 0 ? Math.Min(v2, v) : Math.Max(v2, v);
        }
    }
}
