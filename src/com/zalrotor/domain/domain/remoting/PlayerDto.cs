/*
 * Carries a player id and an rid over the wire as an int then a short; ReadExternal must read the
 * fields in the same order WriteExternal writes them.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.remoting
{
	public class PlayerDto : RequestReplyDto
	{
		public int pid { get; set; }
		public short rid { get; set; }
		
		public PlayerDto(){}

		public PlayerDto(int pid, short rid)
		{
			this.pid = pid;
			this.rid = rid;
		}

		public override void WriteExternal(IDataOutput output)
		{
			output.WriteInt(pid);
			output.WriteShort(rid);
		}
		
		public override void ReadExternal(IDataInput input)
		{
			pid = input.ReadInt();
			rid = input.ReadShort();
		}
	}
}
