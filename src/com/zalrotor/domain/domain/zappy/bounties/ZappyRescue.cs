/*
 * Rescue request carrying an optional contact chat and a message text.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.bounties
{
	public class ZappyRescue : ZappyBountyRequest
	{
		public readonly ZappyContact			contact;
		public readonly string					text;

		public ZappyRescue(ZappyContact contact = null, string text = null)
		{
			this.contact = contact;
			this.text = text;
		}

		public override void WriteExternal(IDataOutput output)
		{
			// -1 stands for no contact chat, and the text follows.
			output.WriteInt(contact?.chatId ?? -1);
			output.Write(text);
		}
	}
}
