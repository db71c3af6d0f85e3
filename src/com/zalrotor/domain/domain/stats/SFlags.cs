/*
 * Text-valued flag store filled from a server reply as parallel lists of keys and strings; the
 * lengths must match or reading throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class SFlags : ReplyDto
    {
        private readonly Dictionary<int, string> flags = new Dictionary<int, string>();

        public string Retrieve(int flag)
        {
            // Direct indexing: a flag never set throws KeyNotFoundException rather than returning
            // null.
            return flags[flag];
        }

        public void Set(int flag, string value)
        {
            flags[flag] = value;
        }

        public bool Remove(int flag)
        {
            return flags.Remove(flag);
        }

        public override void ReadExternal(IDataInput input)
        {
            List<int> keys = input.ReadListInt();
            List<string> values = input.ReadList<string>();
            if (keys.Count != values.Count)
                throw new Exception();

            // A repeated key keeps its last value.
            for (int i = 0; i < keys.Count; i++)
                flags[keys[i]] = values[i];
        }
    }
}
