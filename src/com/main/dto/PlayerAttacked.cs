/*
 * Carries an attack by the player with the base pid, and its direction as a float written after
 * the PlayerDto fields. Read and write use the same order.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerAttacked : PlayerDto
    {
        public override string ToString() => $"[PLAYER ATTACK] PID: {pid} DIRECTION: {direction}";
        public float direction { get; private set; }

        public PlayerAttacked(float direction)
        {
            this.direction = direction;
        }

        /// <summary>
        /// Creates an empty instance for ReadExternal to fill.
        /// </summary>
        public PlayerAttacked() { }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            direction = input.ReadFloat();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteFloat(direction);
        }
    }
}
