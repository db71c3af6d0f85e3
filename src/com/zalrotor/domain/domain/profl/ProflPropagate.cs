/*
 * Typed view over Propx for the profile changes sent by propagateProfile.
 */
using com.zalrotor.domain.domain.props;
using com.zalrotor.airong.ds;

namespace com.zalrotor.domain.domain.profl {
	public class ProflPropagate : Propx {
	
		public int pix{
			// Reads -1 when "pix" is not set.
			get{ return asIntOrDefault("pix"); }
			set{ with ("pix", value); }
		}

		public string firstName{
			// firstName is stored under the key "name".
			get{ return asStringOrDefault("name"); }
			set{ with ("name", value); }
		}

		public string lastName{
			get{ return asStringOrDefault("lastName"); }
			set{ with ("lastName", value); }
		}
	
		public override string ToString()
		{
			return "ProflPropagate[" + DictionaryUtils.toString(props) + "]";
		}
	}

}
