/*
 * Carries an id and a health value, one byte each, so both range from 0 to 255. It doesn't call
 * the RequestReplyDto read or write, so these two bytes are its whole payload.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;
using System;

namespace com.main.dto
{
    [Obsolete("Review if its necessary")]
    public class PlayerHit : RequestReplyDto
    {
        public byte id { get; private set; }

        public byte health { get; private set; }

        public override void ReadExternal(IDataInput input)
        {
            id = input.ReadByte();
            health = input.ReadByte();
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteByte(id);
            output.WriteByte(health);
        }
    }
}
