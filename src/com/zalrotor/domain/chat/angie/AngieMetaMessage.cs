/*
 * Chat entry whose text is JSON describing an event such as kickoff, zipping, read or receive. The
 * JSON is parsed into a Meta when the entry is read from the stream.
 */
using com.zalrotor.domain.domain.main;
using ucss.amf;
using System;
using UnityEngine;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieMetaMessage : AngieAbstractMessage
    {
        public Meta meta { get; private set; }
        public AngieMetaMessage() : this(default) {
        }

        public AngieMetaMessage(int pid = default, string textt = default, DateTime timestamp = default,
                int receipt = default, Meta meta = default) : base(pid, textt, timestamp, receipt) {
            this.meta = meta;
        }

        public override void ReadExternal(IDataInput input) {
            base.ReadExternal(input);
            // Parsing needs the base to have set textt first.
            meta = JsonUtility.FromJson<Meta>(textt);
        }

        /// <summary>
        /// Each check delegates to the parsed Meta.
        /// </summary>
        public bool isZipping() => meta.isZipping();

        public bool isKickoff() => meta.isKickoff();

        public bool isReceive() => meta.isReceive();
    }
}
