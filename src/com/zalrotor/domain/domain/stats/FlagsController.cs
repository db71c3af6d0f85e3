/*
 * Holds the session's on/off flag set and applies local changes to it; each real change is
 * forwarded to Dispatcher for the server and, for productions, kept as recent until consumed.
 * setFlags must run before any query or change, because every member dereferences the stored set.
 */
#define LOG

using System;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.airong.utils;
using Debug = UnityEngine.Debug;

namespace com.zalrotor.domain.domain.stats
{
    public sealed class FlagsController
    {
        public static readonly FlagsController ME = new FlagsController(); // SINGLETON

        private readonly List<int> recents = new List<int>();
        private StatsFlags flags;

        private FlagsController()
        {
        }

        internal void setFlags(StatsFlags flags)
        {
            this.flags = flags;
        }

        public void forEach(Action<int> action)
        {
            flags.forEach(action);
        }

        public List<int> absent(List<int> flagss)
        {
            List<int> list = new List<int>();
            flagss.ForEach(flag =>
            {
                if (!contains(flag))
                    list.Add(flag);
            });
            return list;
        }

        /// <summary>
        /// List.Find returns 0 when every listed flag is present.
        /// </summary>
        public int firstAbsent(List<int> flagss)
        {
            return flagss.Find(flag => !contains(flag)); //0 if not found
        }

        public bool set(int flag, bool value)
        {
            if (value)
                return produce(flag);
            else
                return consume(flag);
        }

        public bool contains(int flag)
        {
            return flags.contains(flag);
        }

        /// <summary>
        /// Counts present flags: [1, 2, 3] with 1 and 3 set gives 2.
        /// </summary>
        public int sum(int[] flagss)
        {
            return flagss.Aggregate(0, (sum, flag) => sum + (contains(flag) ? 1 : 0));
        }

        public void produce(int[] flags)
        {
            foreach (var flag in flags)
                produce(flag);
        }

        public bool produce(int flag)
        {
            // Only a change the set reports reaches the dispatcher and recents, so producing an
            // already set flag sends nothing.
            if (flags.produce(flag))
            {
                Dispatcher.ME.ProduceFlag(flag);
                recents.Add(flag);
                return true;
            }
            else
                return false;
        }

        public bool consume(int flag)
        {
            if (flags.consume(flag))
            {
                Dispatcher.ME.ConsumeFlag(flag);
                recents.Remove(flag);
                return true;
            }
            else
                return false;
        }

        public bool isRecent(int flag)
        {
            return recents.Contains(flag);
        }

        /// <summary>
        /// Removes only the recent mark, leaving the flag set; returns false if it was not recent.
        /// </summary>
        public bool consumeRecent(int flag)
        {
            return recents.Remove(flag);
        }
        
        public void dump()
        {
            Utils.log(flags);
        }
    }
}
