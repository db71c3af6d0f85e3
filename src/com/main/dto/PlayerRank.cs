/*
 * Carries one player's score after the PlayerDto fields as a single byte. Scores range from 0 to
 * 255, and anything larger can't be represented in this message.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class PlayerRank : PlayerDto
    {
        public byte score { get; private set; }

        public PlayerRank() { }

        public PlayerRank(byte score)
        {
            this.score = score;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            score = input.ReadByte();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteByte(score);
        }
    }
}
