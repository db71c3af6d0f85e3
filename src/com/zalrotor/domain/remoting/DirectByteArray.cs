/*
 * Serializes objects as a UTF alias followed by the object's own externalized fields, with
 * reserved aliases for null and plain strings. Reading works the other way round: the alias is
 * read first, then mapped back through RemoteClassRegistry to build an instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ucss.amf;

using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.remoting {
	class DirectByteArray : ByteArray {

		public DirectByteArray() : base() {}
		public DirectByteArray(MemoryStream ms) : base(ms) {} 

		public override object ReadObject() {
			string clazz = this.ReadUTF();
			if (clazz.Equals(RemoteClassRegistry.NULL_ALIAS)) {
				return null;
			}
			else if (clazz.Equals(RemoteClassRegistry.STRING_ALIAS)) {
				return this.ReadUTF();
			}
			else {
				// Any other alias must name a registered IExternalizable, and the new instance
				// then reads its own fields from this same stream.
				IExternalizable lInstance = RemoteClassRegistry.createInstance(clazz);
				lInstance.ReadExternal(this);
				return lInstance;
			}
		}
		
		public override T Read<T>() {
			object obj = this.ReadObject();
			
			return (T) obj;
		}

		public override List<T> ReadList<T>() {
			List<T> list = new List<T>();
			// A list is an int count followed by that many objects, so a count of zero or less
			// gives an empty list.
			int n = ReadInt();
			for (int i = 0; i < n; i++) {
				list.Add(Read<T>());
			}
			return list;
		}

		public override void Write(object obj) {
			WriteObject(obj);
		}
		
		public override void WriteObject(object obj) {
			if (obj == null) {
				this.WriteUTF(RemoteClassRegistry.NULL_ALIAS);
			} 
			else if (obj is string) {
				this.WriteUTF(RemoteClassRegistry.STRING_ALIAS);
				this.WriteUTF((string) obj);
			}
			else if (obj is Enum) {
				// Enums travel as their name through the string branch, so reading them back gives
				// a string.
				this.WriteObject(obj.ToString());
			}
			else {
				String alias = ucss.UCSS.Instance.mapAlias(obj.GetType());
				this.WriteUTF(alias);
				((IExternalizable) obj).WriteExternal(this);
			}
		}
	}
}
