/*
 * Reports that a player collected a weapon. After the PlayerDto fields it carries only the weapon
 * type as one byte, so types range from 0 to 255 and no unique id travels with it.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerCollectedWeapon : PlayerDto
    {
        public byte weapon { get; private set; }

        public PlayerCollectedWeapon() { }

        public PlayerCollectedWeapon(byte weapon)
        {
            this.weapon = weapon;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            weapon = input.ReadByte();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteByte(weapon);
        }
    }
}
