/*
 * Handle for one integer flag, identified by its number; every read and write goes through
 * IFlagsController.ME, so real changes are queued for the server and raise update events. Static
 * helpers build handle arrays from lists of numbers or inclusive ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class IFlag
    {
        public readonly int flag;

        public IFlag(int flag)
        {
            this.flag = flag;
        }

        public IFlag(IDataInput input) : this(input.ReadInt())
        {
        }

        public int get => IFlagsController.ME.Retrieve(flag);

        /// <summary>
        /// A missing flag reads as 0, so a flag set to zero and one never set both report false.
        /// </summary>
        public bool contains => get != 0;

        public int set(int value)
        {
            return IFlagsController.ME.Set(flag, value);
        }

        public int decrement(int value = 1)
        {
            return IFlagsController.ME.Decrement(flag, value);
        }

        public int increment(int value = 1)
        {
            return IFlagsController.ME.Increment(flag, value);
        }

        public bool remove()
        {
            return IFlagsController.ME.Remove(flag);
        }

        /// <summary>
        /// Same as remove: the flag then reads 0, and a write of 0 is queued.
        /// </summary>
        public bool reset()
        {
            return remove();
        }

        public DateTime asDate
        {
            // The flag holds seconds since 1970, so a round trip through toDate and asDate drops
            // anything below a second.
            get => new DateTime(1970, 1, 1).AddSeconds(get);
        }

        public int toDate(DateTime date)
        {
            return set((int) (date - new DateTime(1970, 1, 1)).TotalSeconds);
        }

        public override bool Equals(object obj)
        {
            return obj is IFlag o && Equals(o);
        }

        protected bool Equals(IFlag other)
        {
            return flag == other.flag;
        }

        public override int GetHashCode()
        {
            return flag;
        }

        public static IFlag[] asArray(params int[] iflags)
        {
            return iflags.Select(f => new IFlag(f)).ToArray();
        }

        public static IFlag[] asArrayFromRange(int flag0, int flag1)
        {
            // Inclusive range: (10, 12) gives flags 10, 11 and 12; flag1 equal to flag0 - 1 gives
            // an empty array.
            int[] flags = new int[flag1 - flag0 + 1];
            for (int i = 0; i < flags.Length; i++)
                flags[i] = flag0 + i;
            return asArray(flags);
        }
    }
}
