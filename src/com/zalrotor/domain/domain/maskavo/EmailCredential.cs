/*
 * Sends an email address as a credential; WriteExternal writes the address followed by an empty
 * string.
 */
using com.zalrotor.airong.error;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.domain.maskavo{
	public class EmailCredential : RequestDto, AssociateCredential, PlayerCredential {
		private readonly string email;

		public EmailCredential(string email = null) {
			this.email = email;
		}


		public override void WriteExternal(ucss.amf.IDataOutput output)
		{
			// A null email fails only when the object is serialized, not when it is constructed.
			if(email == null)throw new ZalrotorException (null);
			output.Write(email);
			output.Write("");
		}
	}
}
