/*
 * Base for chat entries read from the remote stream: sender id, text, timestamp, an optional
 * moderator and a receipt number. How long an entry stays current and whether it counts as the
 * player's own both depend on whether the local player is a moderator.
 */
using ucss.amf;
using com.zalrotor.domain.domain.main;
using System;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieAbstractMessage : AngieReply
    {
        public int pid { get; private set; }
        public string textt { get; private set; }
        public DateTime timestamp { get; private set; }
        public User moderator { get; private set; }
        public int  receipt { get; protected set; }
        public AngieAbstractMessage(int pid, string textt, DateTime timestamp, int receipt) {
            this.pid = pid;
            this.textt = textt;
            this.timestamp = timestamp;
            this.receipt = receipt;
        }
        /// <summary>
        /// Milliseconds: 3600000 is one hour for a moderator and 1800000 is thirty minutes
        /// otherwise.
        /// </summary>
        public long expireTimeout() => Player.ME.isModerator() ? 3600000 : 1800000;
        public bool expired() {
            _ = timestamp;
            // Measured on the local clock, e.g. a player's entry stamped 31 minutes ago gives
            // 1860000 > 1800000, so it has expired.
            return DateTime.Now.Subtract(timestamp).TotalMilliseconds > expireTimeout();
        }

        /// <summary>
        /// A moderator owns entries that carry a moderator, and a player owns entries that do not.
        /// </summary>
        public bool mine() => (moderator != null) == Player.ME.isModerator();

        /// <summary>
        /// Fields must be read in stream order after the base reads its leading string; receipt is
        /// not read and keeps its constructor value.
        /// </summary>
        public override void ReadExternal(IDataInput input) {
            base.ReadExternal(input);
            pid = input.ReadInt();
            textt = input.Read<string>();
            timestamp = input.ReadDate();
            moderator = input.Read<User>();
        }
    }
}
