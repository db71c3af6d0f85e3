/*
 * Kickoff details parsed from a meta entry's JSON.
 */
using System;

namespace com.zalrotor.domain.chat.angie
{
    [Serializable]
    public class Kickoff : MetaPayload
    {
        public string subject;
        public string primary;
        public string secondary;
    }
}
