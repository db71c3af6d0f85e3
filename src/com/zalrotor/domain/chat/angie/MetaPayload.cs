using System;

namespace com.zalrotor.domain.chat.angie
{
    /// <summary>The payload of a meta message: one of kickoff, zip, read, receive, resolved or reopened.</summary>
    [Serializable]
    public class MetaPayload
    {
    }
}
