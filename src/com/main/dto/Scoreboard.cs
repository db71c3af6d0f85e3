/*
 * Carries the whole scoreboard as one string, which GameHud.NotifyRanking hands to Ranking. It
 * skips the RequestReplyDto read and write, so the string is its only payload.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.main.dto
{
    public class Scoreboard : RequestReplyDto
    {
        public string board { get; private set; }
        public Scoreboard() { }
        public Scoreboard(string board)
        {
            this.board = board;
        }
        public override void ReadExternal(IDataInput input)
        {
            board = input.Read<string>();
        }
        public override void WriteExternal(IDataOutput output)
        {
            output.Write(board);
        }
    }
}
