#define BOUND_LOG

using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.domain.stats
{
    public class Cheater
    {
        public Cheater(int valuee = 0)
        {
            value = valuee;
        }

        private int gett
        {
            get => (int) ((valuee - p2) / p1);
        }

        public int value
        {
            get => gett;
            set
            {
                if (value > MAX_VALUE || value < MIN_VALUE)
                {
#if BOUND_LOG
                    Utils.log("value: " + value + " - MAX: " + MAX_VALUE + " / MIN: " + MIN_VALUE);
#endif
                    throw new ZalrotorException("Cheater Invalid Boundaries");
                }

                p1 = prime;
                p2 = prime;
                valuee = (long) value * p1 + p2;
#if BOUND_LOG
                if (gett != value)
                {
                    Utils.log("values/gett: " + value + "/" + gett);
                    throw new ZalrotorException("values are not the same");
                }

#endif
            }
        }

        private static readonly int[] PRIMES = new[]
        {
            31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97,
            101, 103, 107, 109, 113, 127, 131, 137, 139, 149, 151, 157, 163, 167, 173,
            179, 181, 191, 193, 197, 199, 211, 223, 227, 229, 233, 239, 241, 251, 257,
            263, 269, 271, 277, 281, 283, 293, 307, 311, 313, 317, 331, 337, 347, 349,
            353, 359, 367, 373, 379, 383, 389, 397, 401, 409, 419, 421, 431, 433, 439,
            443, 449, 457, 461, 463, 467, 479, 487, 491, 499, 503, 509, 521, 523, 541
        };

        private static readonly long MAX_VALUE = long.MaxValue / maxPrime - maxPrime;
        private static readonly long MIN_VALUE = long.MinValue / maxPrime + maxPrime;

        private static int maxPrime
        {
            get => PRIMES[PRIMES.Length - 1];
        }

        private static int primeWalker = 0;

        private static int prime
        {
            get => PRIMES[primeWalker++ % PRIMES.Length];
        }

        private long valuee = 0;
        private int p1 = 0, p2 = 0;
    }
}
