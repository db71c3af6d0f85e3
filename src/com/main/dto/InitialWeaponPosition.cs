/*
 * Carries a weapon's starting placement (unique id, position and weapon type) after the fields
 * PlayerDto writes. Values are read back in the order they were written, so ReadExternal and
 * WriteExternal must keep the same sequence.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class InitialWeaponPosition : PlayerDto
    {
        public short weaponId { get; private set; }
        public short x { get; private set; }
        public short y { get; private set; }
        public byte weapon { get; private set; }

        /// <summary>
        /// Lets the object be created empty and then filled by ReadExternal.
        /// </summary>
        public InitialWeaponPosition() { }

        /// <summary>
        /// pid and rid go to the PlayerDto constructor.
        /// </summary>
        public InitialWeaponPosition(int pid, short rid, short weaponId, short x, short y, byte weapon) : base(pid, rid)
        {
            this.weaponId = weaponId;
            this.x = x;
            this.y = y;
            this.weapon = weapon;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            // The order is weaponId, x, y, then the one-byte weapon type. x and y are 16-bit whole
            // numbers.
            weaponId = input.ReadShort();
            x = input.ReadShort();
            y = input.ReadShort();
            weapon = input.ReadByte();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteShort(weaponId);
            output.WriteShort(x);
            output.WriteShort(y);
            output.WriteByte(weapon);
        }
    }
}
