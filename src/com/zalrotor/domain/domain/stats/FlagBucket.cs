/*
 * Holds a fixed copy of the given flags and splits it by whether each is set right now; both lists
 * are rebuilt, as new lists, on every access.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.zalrotor.domain.domain.stats
{
    public class FlagBucket<E> where E : Flag
    {
        public readonly List<E> flags;

        public FlagBucket(IEnumerable<E> flags)
        {
            this.flags = flags.ToList();
        }

        public List<E> unavailableItems => flags.Where(u => !u.contains).ToList();
        public List<E> availableItems => flags.Where(u => u.contains).ToList();
    }
}
