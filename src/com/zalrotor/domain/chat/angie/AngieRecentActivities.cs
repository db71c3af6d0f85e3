/*
 * Batch of recent chat entries returned by polling. The controller pushes each entry into the
 * current chat in list order.
 */
using ucss.amf;
using com.zalrotor.domain.domain.remoting;
using System.Collections.Generic;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieRecentActivities : AngieReply, LogIgnore
    {
        public List<AngieReply> activities { get; private set; }
        
        public override void ReadExternal(IDataInput input) {
            base.ReadExternal(input);
            activities = input.ReadList<AngieReply>();
        }
    }
}
