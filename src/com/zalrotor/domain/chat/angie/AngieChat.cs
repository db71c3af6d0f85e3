/*
 * Holds one chat as read from the stream, with its user, locale, priority, access and ordered
 * entries. The queries scan the entries from the end to find the latest relevant one. push updates
 * read and receive flags on earlier entries before appending.
 */
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.domain.main;
using ucss.amf;
using System.Collections.Generic;
using System.Linq;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieChat : AngieReply
    {
        public User uinfo { get; private set; }
        public Locale locale { get; private set; }
        public int priority { get; private set; }
        public int access { get; private set; }
        public List<AngieAbstractMessage> messages { get; private set; }

        public override void ReadExternal(IDataInput input) {
            base.ReadExternal(input);
            uinfo = input.Read<User>();
            locale = Locale.read(input);
            priority = input.ReadInt();
            access = input.ReadInt();
            messages = input.ReadList<AngieAbstractMessage>();
        }

        /// <summary>
        /// Latest user message or kickoff or zipping meta entry; null when there is none.
        /// </summary>
        public AngieAbstractMessage lastMessage() =>
            messages.FindLast(message => message is AngieMessage || (message as AngieMetaMessage) is { } m && 
                    (m.isKickoff() || m.isZipping()));

        /// <summary>
        /// Like lastMessage, but a kickoff does not count.
        /// </summary>
        public AngieAbstractMessage lastUserMessageOrZipping() =>
            messages.FindLast(message => message is AngieMessage || (message as AngieMetaMessage) is { } m && 
                m.isZipping());

        /// <summary>
        /// Counts user messages that have not been read locally; meta entries are ignored.
        /// </summary>
        public int unreadMessages() =>
            messages.FindAll(message => (message as AngieMessage) is { } msg && !msg.readLocal).Count;

        /// <summary>
        /// True when the last entry is someone else's message or a receive notice; an empty list
        /// gives false because both null-conditional comparisons fail.
        /// </summary>
        public bool hasMessageToNotifyRead() =>
            (messages.LastOrDefault() as AngieMessage)?.mine() ==  false || (messages.LastOrDefault() as AngieMetaMessage)?.isReceive() == true;

        /// <summary>
        /// The chat counts as zipped only when its very last entry is a zipping meta entry.
        /// </summary>
        public bool isZipped() => messages.Count > 0 && messages.Last() is AngieMetaMessage { } last && last.isZipping();


        /// <summary>
        /// Shown only if the latest user-or-zipping entry is a user message that is unread or still
        /// within its expiry window; a later zipping entry hides it.
        /// </summary>
        public bool shouldDisplay() => messages.Count > 0 && !isZipped() && lastUserMessageOrZipping() is AngieMessage { } message &&
                (!message.readLocal || !message.expired());

        public void push(AngieAbstractMessage message) {
            if (message is AngieMetaMessage metaMessage) {
                // A read notice marks the latest message from the other side. If that message is
                // our own, the other side has read it; otherwise we have.
                if (metaMessage.meta.isRead()) {
                    AngieAbstractMessage match = messages.FindLast(abs
                            => abs is AngieMessage && abs.mine() != metaMessage.mine());
                    if (match?.mine() == true)
                        ((AngieMessage)match).readRemote = true;
                    else if (match != null)
                        ((AngieMessage)match).readLocal = true;
                }
                else if (metaMessage.isReceive()) {
                    // A receive notice marks our latest own message as received remotely.
                    AngieAbstractMessage match = messages.FindLast(abs => abs is AngieMessage m && m.mine());
                    if (match != null) ((AngieMessage)match).receivedRemote = true;
                }
            }
            
            // Every entry is appended, including the meta entry that was just applied.
            messages.Add(message);
        }
    }
}
