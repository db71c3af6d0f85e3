/*
 * Carries where a player respawns and the weapon they get, after the PlayerDto fields. The order
 * is x, y, weapon type, weaponId. This differs from InitialWeaponPosition, where weaponId comes
 * first, so each class must keep its own read and write orders matched.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerRespawn : PlayerDto
    {
        public short x { get; private set; }
        public short y { get; private set; }
        public byte weapon { get; private set; }
        public short weaponId { get; private set; }

        public PlayerRespawn() { }

        public PlayerRespawn(short x, short y, byte weapon, short weaponId)
        {
            this.x = x;
            this.y = y;
            this.weapon = weapon;
            this.weaponId = weaponId;
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteShort(x);
            output.WriteShort(y);
            output.WriteByte(weapon);
            output.WriteShort(weaponId);
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            x = input.ReadShort();
            y = input.ReadShort();
            weapon = input.ReadByte();
            weaponId = input.ReadShort();
        }
    }
}
