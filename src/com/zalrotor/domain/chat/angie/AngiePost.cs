/*
 * Request carrying the text of a chat post. Each post gets a receipt number from a shared counter,
 * so the first is 1 and the next 2. The same receipt is used for the local copy made by
 * createMessage, and check links a post to the echoed server message.
 */
using com.zalrotor.domain.domain.main;
using ucss.amf;
using System;

namespace com.zalrotor.domain.chat.angie
{
    public class AngiePost : AngieRequest
    {
        private string text { get; }
        public int receiptt { get; }
        private static int receiptCount = 0;

        public AngiePost(string text) {
            this.text = text;
            // Increments before assigning, so receipts start at 1.
            receiptt = receiptCount += 1;
        }

        public override void WriteExternal(IDataOutput output) {
            base.WriteExternal(output);
            output.Write(text);
        }

        public AngieMessage createMessage() => new AngieMessage(Player.ME.uinfo.pid, text,
                DateTime.Now, receiptt);

        /// <summary>
        /// Equal text is the only criterion; sender and time are not compared.
        /// </summary>
        public bool check(AngieMessage message)
            => message != null && message.textt == text;
    }
}
