/*
 * Receive notice parsed from a meta entry's JSON.
 */
using System;

namespace com.zalrotor.domain.chat.angie
{
    [Serializable]
    public class ReceiveNotification : MetaPayload
    {
        public string payload;
    }
}
