/*
 * Integer flag store filled from a server reply; values live in Cheater wrappers, and a missing
 * flag reads as 0.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class IFlags : ReplyDto
    {
        private readonly Dictionary<int, Cheater> flags = new Dictionary<int, Cheater>();

        public int retrieve(IFlag flag) => retrieve(flag.flag);

        public int retrieve(int flag) => flags.ContainsKey(flag) ? flags[flag].value : 0;

        /// <summary>
        /// Returns true only on a real change; a missing flag is first created at 0, so set(9, 0)
        /// adds the entry yet returns false.
        /// </summary>
        public bool set(int flag, int value)
        {
            if (!flags.ContainsKey(flag))
                flags[flag] = new Cheater(0);

            if (flags[flag].value != value)
            {
                flags[flag].value = value;
                return true;
            }

            return false;
        }

        public int increment(int flag, int inc = 1)
        {
            set(flag, retrieve(flag) + inc);
            return flags[flag].value;
        }

        public bool remove(int flag)
        {
            return flags.Remove(flag);
        }

        public override void ReadExternal(IDataInput input)
        {
            List<int> keys = input.ReadListInt();
            List<int> values = input.ReadListInt();
            // Keys and values arrive as parallel lists that must match in length; a repeated key
            // keeps its last value.
            if (keys.Count != values.Count)
                throw new Exception();

            for (int i = 0; i < keys.Count; i++)
                flags[keys[i]] = new Cheater(values[i]);
        }
    }
}
