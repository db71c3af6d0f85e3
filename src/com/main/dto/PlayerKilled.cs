/*
 * Reports a kill. The base pid is the player who died, and killer is the pid of the player who
 * killed them, written as a 32-bit int after the PlayerDto fields.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerKilled : PlayerDto
    {
        public override string ToString() => $"[PLAYER KILLED] KILLER: {killer} KILLED {pid}";
        public int killer { get; private set; }

        public PlayerKilled() { }

        public PlayerKilled(int killer)
        {
            this.killer = killer;
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteInt(killer);
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            killer = input.ReadInt();
        }
    }
}
