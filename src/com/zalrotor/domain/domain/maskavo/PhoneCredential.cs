/*
 * Sends a phone number as a credential; WriteExternal writes it followed by an empty string.
 */
using com.zalrotor.airong.error;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.domain.maskavo{
	public class PhoneCredential : RequestDto, AssociateCredential, PlayerCredential {
		private readonly string phone;

		public PhoneCredential(string phone = null) {
			this.phone = phone;
		}


		public override void WriteExternal(ucss.amf.IDataOutput output)
		{
			// A null phone fails only when the object is serialized.
			if(phone == null)throw new ZalrotorException (null);
			output.Write(phone);
			output.Write("");
		}
	}
}
