/*
 * Tracks which reply types the client is still waiting for. waitReply adds a group of acceptable
 * types, starts a new SimpleTimer with TIMEOUT_INTERVAL, and tells the hud when waiting begins.
 * notifyReply is fed by RemoteCommands.dispatch; it removes the first group that contains the
 * reply's type, and it clears everything when the last group goes or when an ErrorDto arrives. If
 * the timer fires first, Reload.reload runs and the state is cleared, which also tells the hud.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.airong.ds;

namespace com.zalrotor.domain.remoting {
    public class RequestReplyController {
        private const bool LOG = true;

        private const long TIMEOUT_INTERVAL = 10000;

        public static readonly RequestReplyController ME = new RequestReplyController();
        private class TypeList {
            public readonly Type[] types;

            public TypeList(params Type[] types) {
                this.types = types;
            }
        }

        private RequestReplyController(){}

        private SimpleTimer replyTimer;

        private readonly List<TypeList> replyList = new List<TypeList>();

        public void dump() {			
            Utils.log("RequestReplyController");

            string txt = "replyList=";
            foreach (TypeList list in replyList) {
                txt += "/";
                txt += ListUtils.toString(list.types.ToList(),",","");
            }

            Utils.log(txt + "/");
        }

        public void waitReply(params Type[] replyTypes) {
            replyList.Add(new TypeList(replyTypes));

            replyTimer?.dispose();
            replyTimer = new SimpleTimer(TIMEOUT_INTERVAL, false, timeoutReply, true);

            // Only the first pending group notifies the hud, so nested waits show a single waiting
            // state.
            if ( replyList.Count == 1 ) DomainContext.ME.hudServices.notifyWaitingForReply(); 

            dump();
        }

        internal void notifyReply(Dto dto) {
            if ( dto == null ) return;

            bool isError = dto is ErrorDto;
            
            if ( isError ) {
                clear();
                return;
            }

            int beforecount = replyList.Count;
           
            // The loop runs over a copy so the matched group can be removed inside it, and only
            // one group is removed per reply; two groups that both list Ack need two Ack replies.
            foreach( TypeList list in replyList.ToList() ) {
                Type[] replyTypes = list.types;

                bool removeGotBack = replyTypes.Contains(dto.GetType());

                if ( removeGotBack ) {
                    replyList.Remove(list);
                    Utils.print(dto.GetType() + " removed");
                    dump();
                    break;
                }
            }          

            // beforecount stops a clear, and its hud notification, when nothing was pending.
            if ( beforecount > 0 && replyList.Count == 0 ) {
                clear();
            }
        }

        private void timeoutReply() {
            Reload.reload();
            clear();
        }

        private void clear() {
            Utils.print("RequestReplyController clear");

            replyTimer?.dispose();
            replyList.Clear();
            domain.main.DomainContext.ME.hudServices.notifyReplyCleared();
        }
    }
}
