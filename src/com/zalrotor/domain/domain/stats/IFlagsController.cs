/*
 * Owns the live integer flag store: reads return stored values, and writes that really change a
 * value are queued through Dispatcher and announced on UPDATE_LISTENER. A server IFlags reply
 * replaces the whole store and raises RESET_LISTENER instead of per-flag updates.
 */
#define LOG

using System;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using Debug = UnityEngine.Debug;

namespace com.zalrotor.domain.domain.stats
{
    public sealed class IFlagsController : RemoteCommandRegister
    {
        #region EVENTS

        public delegate void UpdateListener(object sender, UpdateListenerArgs e = null);

        public event UpdateListener UPDATE_LISTENER;

        public class UpdateListenerArgs : EventArgs
        {
            public int flag { get; set; }
            public int value { get; set; }
        }

        public delegate void ResetListener(object sender, EventArgs e = null);

        public event ResetListener RESET_LISTENER;

        #endregion

        public static readonly IFlagsController ME = new IFlagsController(); // SINGLETON

        private IFlags iflags = new IFlags();

        private IFlagsController()
        {
        }

        public void reset(IFlags iflags)
        {
            this.iflags = iflags;
            RESET_LISTENER?.Invoke(this);
        }

        public override void execute(Dto dto)
        {
            reset(dto as IFlags);
        }

        public int Retrieve(int flag)
        {
            return iflags.retrieve(flag);
        }

        /// <summary>
        /// Always returns the requested value; when it equals the stored one, nothing is queued and
        /// no event fires.
        /// </summary>
        public int Set(int flag, int value)
        {
            if (iflags.set(flag, value))
            {
                Dispatcher.ME.SetIFlag(flag, value);
                UPDATE_LISTENER?.Invoke(this, new UpdateListenerArgs() {flag = flag, value = value});
            }

            return value;
        }

        public int Decrement(int flag, int dec = 1)
        {
            // Example: a flag at 5 with Decrement(f, 2) stores and returns 3; a missing flag reads
            // 0 and becomes -2.
            return Set(flag, Retrieve(flag) - dec);
        }

        public int Increment(int flag, int inc = 1)
        {
            return Set(flag, Retrieve(flag) + inc);
        }

        public bool Remove(int flag)
        {
            // Removal reaches the server as a write of 0, and listeners see 0, matching how a
            // missing flag reads.
            if (iflags.remove(flag))
            {
                Dispatcher.ME.SetIFlag(flag, value: 0);
                UPDATE_LISTENER?.Invoke(this, new UpdateListenerArgs() {flag = flag, value = 0});
                return true;
            }

            return false;
        }

        public void dump()
        {
            Utils.log(iflags);
        }

        public override Type[] getRegistrees()
        {
            return new[] {typeof(IFlags)};
        }
    }
}
