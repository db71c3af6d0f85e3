/*
 * Request pairing a chat with an action; it writes the chat id first, then the action's own
 * fields.
 */
using com.zalrotor.domain.domain.zappy;
using com.zalrotor.domain.domain.zappy.actions;
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.actions
{
    public class ZappyChatAction : ZappyRequest
    {
        public readonly ZappyChat chat;
        public readonly ZappyAction action;

        /// <summary>
        /// Both arguments default to null, but WriteExternal dereferences both, so each must be set
        /// before the request is sent.
        /// </summary>
        public ZappyChatAction(ZappyChat chat = null, ZappyAction action = null)
        {
            this.chat = chat;
            this.action = action;
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteInt(chat.chatId);

            action.WriteExternal(output);
        }
    }
}
