/*
 * Zipping event with its rating, parsed from meta JSON.
 */
using System;

namespace com.zalrotor.domain.chat.angie
{
    [Serializable]
    public class Zipping : MetaPayload
    {
        public int rating;
    }
}
