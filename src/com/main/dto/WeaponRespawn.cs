/*
 * Carries a weapon spawning on the map: an id, a position and the weapon type, in the order id, x,
 * y, weapon. It doesn't call the RequestReplyDto read or write, so these four values are its whole
 * payload, and both methods must keep that order.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class WeaponRespawn : RequestReplyDto
    {
        public short id { get; private set; }
        public short x { get; private set; }
        public short y { get; private set; }
        public byte weapon { get; private set; }
        public WeaponRespawn() { }
        public WeaponRespawn(short id, short x, short y, byte weapon)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            this.weapon = weapon;
        }

        public override void ReadExternal(IDataInput input)
        {
            id = input.ReadShort();
            x = input.ReadShort();
            y = input.ReadShort();
            weapon = input.ReadByte();
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteShort(id);
            output.WriteShort(x);
            output.WriteShort(y);
            output.WriteByte(weapon);
        }
    }
}
