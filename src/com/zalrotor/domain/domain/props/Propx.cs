/*
 * Base for DTOs that carry string properties. Values are stored as strings, typed getters parse
 * them on read, and AMF serialization writes and reads the whole dictionary.
 */
using System.Collections.Generic;
using com.zalrotor.airong.ds;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.props {
	public abstract class Propx : RequestReplyDto {

		internal Dictionary<string, string> props = new Dictionary<string, string> ();

		protected Propx(){
		}

		public override string ToString ()
		{
			// Shows the type name and entry count, for example "RemoteProps[3]".
			return GetType().Name + "[" + props?.Count + "]";
		}
	
		private string retrieve(string prop){
			if(this.props.TryGetValue(prop, out string v))return v;
			else return null;
		}

		public string asStringOrDefault(string prop, string defaultValue = null){
			return retrieve(prop) ?? defaultValue;
		}

		public int asIntOrDefault(string prop, int defaultValue = -1){
			// A present but non-numeric value still throws FormatException; only a missing key
			// yields the default.
			return (retrieve(prop) != null) ? int.Parse(this.props[prop]): defaultValue;
		}

		public float asFloatOrDefault(string prop, float defaultValue = 0){
			return (retrieve(prop) != null) ? float.Parse(this.props[prop], System.Globalization.CultureInfo.InvariantCulture): defaultValue;
		}

		public string asString(string prop){
			// The strict getters throw KeyNotFoundException when the key is missing.
			return this.props[prop];
		}

		public int asInt(string prop){
			return int.Parse(this.props[prop]);
		}
			
		public float asFloat(string prop){
			return float.Parse(this.props[prop], System.Globalization.CultureInfo.InvariantCulture);
		}

		public Propx with(string key, string prop){
			this.props[key] = prop;
			// Returning this lets calls be chained.
			return this;
		}

		public Propx with(string key, int prop){
			// An int is stored as its decimal text: 5 becomes "5".
			this.props[key] = prop + "";
			return this;
		}

		public Propx with(string key, float prop){
			this.props[key] = prop + "";
			return this;
		}
		
		public override void ReadExternal (ucss.amf.IDataInput input)
		{
			// Replaces the whole dictionary with the received one.
			props = input.ReadDictionary<string, string>();
		}
			
		public bool hasProp(string prop){
			return this.props.ContainsKey (prop);
		}

		public override void WriteExternal(ucss.amf.IDataOutput output)
		{
			output.WriteDictionary<string, string>(props);
		}
	}
}
