/*
 * Base for chat actions: each writes its integer action code, can refuse itself for a given chat,
 * and wraps itself with a chat into a request that can be sent.
 */
using com.zalrotor.domain.domain.zappy;
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.actions
{
    public abstract class ZappyAction
    {
        public virtual void WriteExternal(IDataOutput output)
        {
            output.WriteInt(action);
        }

        protected abstract int action { get; }

        public virtual bool validatePermissions(ZappyChat chat)
        {
            return true;
        }

        public ZappyChatAction createAction(ZappyChat chat)
        {
            return new ZappyChatAction(chat, this);
        }
    }
}
