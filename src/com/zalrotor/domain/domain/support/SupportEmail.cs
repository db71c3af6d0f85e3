/*
 * Request carrying one support message with the sender's contact, device and session details,
 * written as eight strings followed by a date.
 */
using com.zalrotor.domain.domain.remoting;
using System;
using ucss.amf;

namespace com.zalrotor.domain.domain.support
{
    public class SupportEmail : RequestDto
    {
        /// <summary>
        /// The write order here sets the field order on the wire, so moving a line changes what the
        /// receiver reads in each position.
        /// </summary>
        public override void WriteExternal(IDataOutput output)
        {
            output.Write(email);
            output.Write(subject);
            output.Write(message);
            output.Write(name);
            output.Write(origin);
            output.Write(device);
            output.Write(osVersion);
            output.Write(gameSessionId);
            output.WriteDate(timestamp);
        }

        internal string email { get; }
        internal string subject { get; }
        internal string message { get; }
        internal string name { get; }
        internal string origin { get; }
        internal string device { get; }
        internal string osVersion { get; }
        internal string gameSessionId { get; }
        internal DateTime timestamp { get; }

        public SupportEmail(string email, string subject, string message, string name, string origin, string device, string osVersion, string gameSessionId, DateTime timestamp)
        {
            this.email = email;
            this.subject = subject;
            this.message = message;
            this.name = name;
            this.origin = origin;
            this.device = device;
            this.osVersion = osVersion;
            this.gameSessionId = gameSessionId;
            this.timestamp = timestamp;
        }

        /// <summary>
        /// Leaves every string null and timestamp at DateTime.MinValue, because the get-only
        /// properties are assigned only by the other constructor.
        /// </summary>
        public SupportEmail()
        {
        }
    }
}
