/*
 * Carries one weapon event after the PlayerDto fields: the weapon's unique id, position, type and
 * the pickup flag. The order is weaponId, x, y, weapon, pickup, and ReadExternal must match
 * WriteExternal field for field.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class WeaponPickupDrop : PlayerDto
    {
        /// <summary>
        /// Prints all five fields, for example "UNIQUE ID 4, X: 10, Y 3, TYPE: 1, PICKUP True".
        /// </summary>
        public override string ToString() => $"UNIQUE ID {weaponId}, X: {x}, Y {y}, TYPE: {weapon}, PICKUP {pickup}";
        public short weaponId { get; private set; }
        public short x { get; private set; }
        public short y { get; private set; }
        public byte weapon { get; private set; }
        public bool pickup { get; private set; }
        public WeaponPickupDrop() { }

        public WeaponPickupDrop(short weaponId, short x, short y, byte weapon, bool pickup)
        {
            this.weaponId = weaponId;
            this.x = x;
            this.y = y;
            this.weapon = weapon;
            this.pickup = pickup;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            weaponId = input.ReadShort();
            x = input.ReadShort();
            y = input.ReadShort();
            weapon = input.ReadByte();
            pickup = input.ReadBoolean();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteShort(weaponId);
            output.WriteShort(x);
            output.WriteShort(y);
            output.WriteByte(weapon);
            output.WriteBoolean(pickup);
        }
    }
}
