/*
 * On/off flag identified by its number; queries and changes go through FlagsController.ME, which
 * queues real changes for the server and remembers recent productions. As a FlagsSource it
 * produces only itself and consumes nothing, so MainStats.collect sets it. Equality and hashing
 * use only the number.
 */
using System.Linq;
using com.zalrotor.airong.error;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class Flag: FlagsSource
    {
        public readonly int flag;

        public override string ToString() => "Flag[" + flag + "]";

        public Flag(IDataInput input) : this(input.ReadInt())
        {
        }

        public Flag(int flag)
        {
            this.flag = flag;
        }

        public int[] produces
        {
            get => new int[] {flag};
        }

        public int[] consumes
        {
            get => null;
        }

        public bool consume()
        {
            return FlagsController.ME.consume(flag);
        }

        public bool consumeRecent()
        {
            // Clears only the recent mark; the flag itself stays set.
            return FlagsController.ME.consumeRecent(flag);
        }

        public bool produce()
        {
            return FlagsController.ME.produce(flag);
        }

        public bool recent
        {
            get => FlagsController.ME.isRecent(flag);
        }

        public bool contains
        {
            get => FlagsController.ME.contains(flag);
        }

        public override bool Equals(object obj)
        {
            return obj is Flag o && Equals(o);
        }

        protected bool Equals(Flag other)
        {
            return flag == other.flag;
        }

        public override int GetHashCode()
        {
            return flag;
        }

        public static T[] asArray<T>(params int[] iflags) where T : Flag
        {
            // Reflection finds only a public constructor taking one int; a T without one throws
            // ZalrotorException before any element is built.
            var cinfo = typeof(T).GetConstructor(new[] {typeof(int)});
            if (cinfo == null) throw new ZalrotorException();

            return iflags.Select(f => (T) cinfo.Invoke(new object[] {f})).ToArray();
        }

        public static T[] asArrayFromRange<T>(int flag0, int flag1) where T : Flag
        {
            // Inclusive range: (5, 7) yields flags 5, 6 and 7; flag1 below flag0 - 1 gives a
            // negative length and throws OverflowException.
            int[] flags = new int[flag1 - flag0 + 1];
            for (int i = 0; i < flags.Length; i++)
                flags[i] = flag0 + i;
            return asArray<T>(flags);
        }
    }
}
