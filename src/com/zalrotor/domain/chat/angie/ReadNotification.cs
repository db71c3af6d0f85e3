/*
 * Read notice parsed from a meta entry's JSON.
 */
using System;

namespace com.zalrotor.domain.chat.angie
{
    [Serializable]
    public class ReadNotification : MetaPayload
    {
        public string payload;
    }
}
