/*
 * User chat message with three delivery flags: received and read by the other side, and read
 * locally. The flags are set by AngieChat.push, and readLocal is also set when the message is read
 * from the stream.
 */
using ucss.amf;
using System;
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieMessage : AngieAbstractMessage
    {
        public bool receivedRemote { get; set; }
        public bool readRemote { get; set; }
        public bool readLocal { get; set; }
        /// <summary>
        /// Chains to the optional-parameter constructor with all defaults.
        /// </summary>
        public AngieMessage() : this(default) {
        }

        public AngieMessage(int pid = default, string textt = default,
                DateTime timestamp = default, int receipt = default) : base(pid, textt, timestamp, receipt) {
        }

        public override void ReadExternal(IDataInput input) {
            base.ReadExternal(input);
            // Own messages count as already read locally; others start unread.
            readLocal = mine();
        }
    }
}
