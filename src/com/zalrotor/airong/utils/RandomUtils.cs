using System;

namespace com.zalrotor.airong.utils {
    public static class RandomUtils {
        private static readonly Random random = new Random();

        /// <summary>An int from 0 to n - 1.</summary>
        public static int generate(int n) {
            lock (random) return random.Next(n);
        }

        /// <summary>An int from min to max, both included.</summary>
        public static int generateInRange(int min, int max) {
            lock (random) return random.Next(min, max + 1);
        }
    }
}
