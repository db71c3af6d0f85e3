/*
 * Serializes a request as the current Player.ME followed by the wrapped dto, which is null when
 * built with the parameterless constructor.
 */
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.domain.remoting
{
	public class CommonRemoteCommand : RequestDto
	{
		private readonly Dto dto;
		
		public CommonRemoteCommand() : base()
		{
			dto = null;
		}
		
		public CommonRemoteCommand(Dto dto) : base()
		{
			this.dto = dto;
		}
		
		public override void WriteExternal(ucss.amf.IDataOutput output)
		{
			output.Write(Player.ME);
			output.Write(dto);
		}
	}
}
