/*
 * Carries a player's position and held weapon after the PlayerDto fields, as three 16-bit values
 * in the order x, y, weaponId. Positions therefore travel as whole numbers from -32768 to 32767.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerMoved : PlayerDto
    {
        public override string ToString() => $"[PLAYER MOVED] PID: {pid} X: {x} Y: {y}: WEAPON: {weaponId}";
        public short x { get; private set; }
        public short y { get; private set; }
        /// <summary>
        /// CharacterController.MoveCharacter, which takes the same position and weapon id, treats
        /// -1 as no weapon to sync.
        /// </summary>
        public short weaponId { get; private set; }

        public PlayerMoved() { }

        public PlayerMoved(short x, short y, short weaponId)
        {
            this.x = x;
            this.y = y;
            this.weaponId = weaponId;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            x = input.ReadShort();
            y = input.ReadShort();
            weaponId = input.ReadShort();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteShort(x);
            output.WriteShort(y);
            output.WriteShort(weaponId);
        }
    }
}
