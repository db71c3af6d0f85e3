/*
 * Carries a player's position, skin and weapon type after the PlayerDto fields, in the order x, y,
 * skin, weapon. PlayerStatusInitial extends this and appends a name. Any field added here shifts
 * where that name sits in the stream, so both classes must stay in step.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerStatus : PlayerDto
    {
        public short x { get; private set; }
        public short y { get; private set; }
        public byte skin { get; private set; }
        public byte weapon { get; private set; }

        public PlayerStatus() { }

        public PlayerStatus(short x, short y, byte skin, byte weapon)
        {
            this.x = x;
            this.y = y;
            this.skin = skin;
            this.weapon = weapon;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            x = input.ReadShort();
            y = input.ReadShort();
            skin = input.ReadByte();
            weapon = input.ReadByte();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteShort(x);
            output.WriteShort(y);
            output.WriteByte(skin);
            output.WriteByte(weapon);
        }

        /// <summary>
        /// Appends the position to the base text, e.g. ": 12:-4" for x 12 and y -4.
        /// </summary>
        public override string ToString() => base.ToString() + ": " + x + ":" + y;
    }
}
