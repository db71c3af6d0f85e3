/*
 * Serializes the Facebook login taken from Utils.PROPS as six strings: uid, accessToken,
 * firstName, lastName, referer, then an empty string.
 */
using com.zalrotor.airong.error;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.domain.maskavo {
	public class FBCredential : RequestDto, AssociateCredential, PlayerCredential, WelcomeCredential {
		
		public override string ToString()
		{
			return "FBCredential[" + Utils.asString("uid") +"]";
		}

		public override void WriteExternal(ucss.amf.IDataOutput output)
		{
			// The sequence of these writes fixes the field order on the wire.
			output.Write(Utils.asString("uid"));
			output.Write(Utils.asString("accessToken"));
			output.Write(Utils.asString("firstName"));
			output.Write(Utils.asString("lastName"));
			// Read with asStringOrNull, unlike the other entries.
			output.Write(Utils.asStringOrNull("referer"));
			output.Write("");

		}	
	}
}
