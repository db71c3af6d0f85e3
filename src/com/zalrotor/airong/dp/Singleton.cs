/*
 * The single-instance check: enforce passes when the place is empty or already holds this same
 * object, and throws otherwise.
 */
using com.zalrotor.airong.error;

namespace com.zalrotor.airong.dp {
    public static class Singleton {
        /// <summary>Throws when another instance already holds the place.</summary>
        public static void enforce<T>(T current, T candidate) where T : class {
            // Compares by reference, so an equal but different object still throws.
            if (current != null && !ReferenceEquals(current, candidate))
                throw new ZalrotorException("singleton " + typeof(T).Name + " already exists");
        }
    }
}
