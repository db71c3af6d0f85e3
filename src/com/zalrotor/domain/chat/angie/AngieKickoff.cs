/*
 * Request that opens a chat on a subject. It writes the inherited tail, then subject, primary and
 * secondary, in that order. The parameterless constructor leaves all three null, so nulls are
 * written.
 */
using ucss.amf;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieKickoff : AngieRequest
    {
        private readonly string subject;
        private readonly string primary;
        private readonly string secondary;
        private const string STORE = "STORE";
        private const string GAME_BUG = "GAME_BUG";
        private const string HOW_TO_PLAY = "HOW_TO_PLAY";
        private const string MARATHON = "MARATHON";
        private const string VIP = "VIP";
        private const string OTHERS = "OTHERS";

        public AngieKickoff(string subject, string primary, string secondary) {
            this.subject = subject;
            this.primary = primary;
            this.secondary = secondary;
        }

        public AngieKickoff() {
        }

        /// <summary>
        /// Field order here must match what the receiver reads after the tail.
        /// </summary>
        public override void WriteExternal(IDataOutput output) {
            base.WriteExternal(output);
            output.Write(subject);
            output.Write(primary);
            output.Write(secondary);
        }
    }
}
