/*
 * Singleton that keeps the support chat in step with the remote service by polling. initiate
 * fetches the client services, registers this object for chat, recent-activity and availability
 * replies, and starts a repeating timer. Until a chat arrives, each tick asks for a full load;
 * after that, ticks send poll requests. Replies come back through execute, which stores the chat
 * or the availability and feeds recent activities into the chat. Posts are sent at once and kept
 * in a queue until the server echoes back a matching own message.
 */
using com.zalrotor.domain.domain.remoting;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.remoting;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieController : RemoteCommand
    {
        public static readonly AngieController ME = new AngieController();
        /// <summary>
        /// Tick interval handed to the SimpleTimer created in initiate.
        /// </summary>
        public const long POOLING_INTERVAL_MAX = 1000;
        private const int MAX_TEXT_LENGTH = 256;
        /// <summary>
        /// Matches leading or trailing whitespace; adjust deletes it to trim the text.
        /// </summary>
        private static readonly Regex regex = new Regex("^\\s+|\\s+$");
        private AngieClientServices services;
        private AngieChat chat;
        private AngieAvailable avail;
        private bool interacting;
        private SimpleTimer timer;
        private int pings;
        /// <summary>
        /// Posts that have been sent but not yet confirmed by an echoed own message.
        /// </summary>
        private readonly List<AngiePostPlayer> postQueue = new List<AngiePostPlayer>();
        private bool initiated;
        
        /// <summary>
        /// Null until services is set; every send uses ?. so nothing is sent then.
        /// </summary>
        private RemoteDataSource dataSource => services?.getChatRemoteDataSource();

        /// <summary>
        /// Calling this twice has no effect. If activation is refused, initiated stays false, so a
        /// later call checks again.
        /// </summary>
        public void initiate() {
            if (initiated)
                return;

            services = DomainContext.ME.hudServices.getAngieClientServices();

            if (!services.shouldActivateAngie())
                return;

            initiated = true;
            RemoteCommands.ME.register(typeof(AngieChat), this);
            RemoteCommands.ME.register(typeof(AngieRecentActivities), this);
            RemoteCommands.ME.register(typeof(AngieAvailable), this);
            timer = new SimpleTimer(POOLING_INTERVAL_MAX, true, listener, true);
        }
        
        /// <summary>
        /// With pings counting up, ticks 1 to 9 poll only while interacting and tick 10 always
        /// polls; once interacting is set it stays set.
        /// </summary>
        private void listener() {
            if (chat == null) {
                reload();
            }
            else {
                ++pings;
                if (interacting || pings % 10 == 0)
                    pool();
            }
        }

        /// <summary>
        /// Recent activities that arrive before any chat are logged and dropped, because the
        /// guarded cases are tested in order.
        /// </summary>
        public void execute(Dto dto) {
            switch (dto) {
                case AngieAvailable _avail:
                    avail = _avail;
                    return;
                case AngieRecentActivities recent when chat is null:
                    Utils.print("EXECUTING " + dto + " chat is null");
                    return;
                case AngieRecentActivities recent when chat is { }:
                    processRecentActivities(recent);
                    return;
                // A new chat replaces the old one and triggers an immediate poll.
                case AngieChat _chat:
                    chat = _chat;
                    services.notifyAngieChat(chat);
                    pool();
                    return;
                default:
                    throw new ArgumentException("Invalid dto " + dto);
            }
        }
        
        /// <summary>
        /// A user message switches to frequent polling. Its notification is skipped when it
        /// confirms a queued post, because post already returned a local copy to the caller.
        /// </summary>
        private void processRecentActivities(AngieRecentActivities recent) {
            recent.activities.ForEach((reply) => {
                switch (reply) {
                    case AngieMetaMessage m:
                        chat.push(m);
                        services.notifyAngieMetaMessage(chat, m);
                        return;
                    case AngieMessage msg:
                        interacting = true;
                        chat.push(msg);
                        if (!checkMyPost(msg))
                            services.notifyAngieMessage(chat, msg);
                        return;
                    default:
                        throw new ArgumentException("Invalid reply " + reply);
                }
            });
        }

        public void reload() => dataSource?.send(new AngieLoadPlayer());
        public void pool() {
            if (chat == null)
                return;
            
            dataSource?.send(new AngiePoolPlayer());
        }

        public bool shouldDisplay() => chat is {} && chat.shouldDisplay();
        
        /// <summary>
        /// Reports a failed post only if it is still queued, so the same post is never reported
        /// twice.
        /// </summary>
        private void consumePostProblem(AngiePostPlayer post) {
            if (postQueue.Remove(post))
                services.notifyAngiePostStatus(post.receiptt, false);
        }

        private static bool hasSettingsAccess() => Player.ME.supportEnabled();

        /// <summary>
        /// Requires an availability reply received within the last ten seconds.
        /// </summary>
        private bool available() => avail != null && !avail.expired();

        public bool isSettingsAvailable() => hasSettingsAccess() && available();

        private void pushPost(AngiePostPlayer post) => postQueue.Add(post);

        /// <summary>
        /// Matching is by text alone, so with two queued posts of the same text the first one found
        /// is confirmed.
        /// </summary>
        private bool checkMyPost(AngieMessage message) {
            if (!message.mine() || postQueue.Count == 0) return false;
            AngiePostPlayer post = postQueue.Find(queued => queued.check(message));
            if (post == null) return false;
            postQueue.Remove(post);
            services.notifyAngiePostStatus(post.receiptt, true);
            return true;
        }

        /// <summary>
        /// Sends the post, queues it for confirmation and returns a local message carrying its
        /// receipt for immediate display.
        /// </summary>
        private AngieMessage deliverPostable(AngiePostPlayer post) {
            dataSource?.send(post);
            pushPost(post);
            return post.createMessage();
        }

        /// <summary>
        /// Returns null when the service is unavailable or the cleaned text fails validation, e.g.
        /// "  hi\n" becomes "hi" and is sent.
        /// </summary>
        public AngieMessage post(string text) {
            if (!available()) return null;
            interacting = true;
            string input = adjust(text);
            return validate(input) ? deliverPostable(new AngiePostPlayer(input)) : null;
        }
       
        /// <summary>
        /// Opens a chat on the given subject; primary and secondary are sent as fixed strings.
        /// </summary>
        public void kickoff(string subject) {
            if (!available()) return;
            interacting = true;
            dataSource?.send(new AngieKickoff(subject, "primary", "secondary"));
        }

        /// <summary>
        /// Sends the rating together with the pid of the current chat's user.
        /// </summary>
        public void zip(int rating) {
            if (!available())
                return;

            dataSource?.send(new AngieZipping(rating, chat.uinfo.pid));
        }

        /// <summary>
        /// Sent only when the chat ends with a message from the other side or with a receive
        /// notice.
        /// </summary>
        public void notifyRead() {
            if (chat is null || !chat.hasMessageToNotifyRead())
                return;
            
            dataSource?.send(new AngieReadNotification(chat.uinfo.pid));
        }

        /// <summary>
        /// Rejects empty text, text longer than 256 characters and any text containing "{".
        /// </summary>
        private static bool validate(string text) => 
            !string.IsNullOrEmpty(text) && text.Length <= MAX_TEXT_LENGTH && 
                    text.IndexOf("{", StringComparison.Ordinal) == -1;

        /// <summary>
        /// Trims the ends, then removes newlines, tabs and carriage returns everywhere, e.g. " a\tb
        /// \n" becomes "a\tb" and then "ab".
        /// </summary>
        private static string adjust(string text) => text is null ? null : regex.Replace(text, "")
                .Replace("\n", "")
                .Replace("\t", "")
                .Replace("\r", "");
    }
}
