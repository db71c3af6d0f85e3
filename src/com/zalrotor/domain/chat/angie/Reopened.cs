/*
 * Reopen event parsed from a meta entry's JSON.
 */
using System;

namespace com.zalrotor.domain.chat.angie
{
    [Serializable]
    public class Reopened : MetaPayload
    {
        public string payload;
    }
}
