/*
 * Parsed JSON of a meta entry, in which the event type is given by whichever field is present.
 * getPayload picks one field, and the is* checks test its type.
 */
using System;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.chat.angie
{
    [Serializable]
    public class Meta
    {
        public Kickoff kickoff;
        public Zipping zip;
        public ReadNotification read;
        public ReceiveNotification receive;
        public Resolved resolved;
        public Reopened reopened;
        private MetaPayload payload;
        /// <summary>
        /// Picks the first non-null field in order kickoff, zip, read, receive, resolved, reopened,
        /// and caches it. When none is set it logs an error and returns null, so every is* check
        /// returns false and the next call checks the fields again.
        /// </summary>
        public MetaPayload getPayload() {
            if (payload != null) return payload;
            if (kickoff != null) payload = kickoff;
            else if (zip != null) payload = zip;
            else if (read != null) payload = read;
            else if (receive != null) payload = receive;
            else if (resolved != null) payload = resolved;
            else if (reopened != null) payload = reopened;
            else Utils.logError("[ANGIE] Invalid MetaPayload");
            return payload;
        }
        public bool isZipping() => getPayload() is Zipping;
        public bool isKickoff() => getPayload() is Kickoff;
        public bool isReceive() => getPayload() is ReceiveNotification;
        public bool isRead() => getPayload() is ReadNotification;
    }
}
