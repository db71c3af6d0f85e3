/*
 * Signals that the chat service is available; each instance counts as fresh for ten seconds after
 * it is created.
 */
using com.zalrotor.domain.domain.remoting;
using System;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieAvailable : AngieReply, LogIgnore {
        private readonly DateTime timestamp = DateTime.Now;
        public bool expired() => DateTime.Now.Subtract(timestamp).TotalMilliseconds > 10000;
    }
}
