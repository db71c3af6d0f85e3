/*
 * Owns the live text flag store, replaced as a whole by a server SFlags reply. Unlike the integer
 * controller, Set and Remove change only the local store: nothing goes to Dispatcher and no events
 * fire.
 */
#define LOG

using System;
using System.Collections.Generic;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using com.zalrotor.airong.utils;
using Debug = UnityEngine.Debug;

namespace com.zalrotor.domain.domain.stats
{
    public sealed class SFlagsController : RemoteCommandRegister
    {
        public static readonly SFlagsController ME = new SFlagsController(); // SINGLETON

        private SFlags sflags = new SFlags();

        private SFlagsController()
        {
        }

        public void reset(SFlags sflags)
        {
            this.sflags = sflags;
        }

        public override void execute(Dto dto)
        {
            reset(dto as SFlags);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a flag with no stored text.
        /// </summary>
        public string Retrieve(int flag)
        {
            return sflags.Retrieve(flag);
        }

        public void Set(int flag, string value)
        {
            sflags.Set(flag, value);
        }

        public bool Remove(int flag)
        {
            return sflags.Remove(flag);
        }

        public void dump()
        {
            Utils.log(sflags);
        }

        public override Type[] getRegistrees()
        {
            return new[] {typeof(SFlags)};
        }
    }
}
