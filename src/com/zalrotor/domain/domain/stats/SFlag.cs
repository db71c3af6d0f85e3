/*
 * Handle for one text-valued flag, identified by its number; reads and writes go straight to
 * SFlagsController.ME, and equality and hashing use only the number.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class SFlag
    {
        public readonly int flag;

        public SFlag(int flag)
        {
            this.flag = flag;
        }

        public SFlag(IDataInput input) : this(input.ReadInt())
        {
        }

        /// <summary>
        /// Throws KeyNotFoundException when the flag has no stored text, because SFlags.Retrieve
        /// indexes its dictionary directly.
        /// </summary>
        public string get => SFlagsController.ME.Retrieve(flag);

        public void set(string value)
        {
            SFlagsController.ME.Set(flag, value);
        }

        public bool remove()
        {
            return SFlagsController.ME.Remove(flag);
        }

        public override bool Equals(object obj)
        {
            return obj is SFlag o && Equals(o);
        }

        protected bool Equals(SFlag other)
        {
            return flag == other.flag;
        }

        public override int GetHashCode()
        {
            return flag;
        }
    }
}
