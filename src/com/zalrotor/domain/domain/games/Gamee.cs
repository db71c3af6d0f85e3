/*
 * Identifies a game by id in remote messages and keeps a static registry of every instance built
 * with full data, so Get can find it by id. Equality and hashing use only the id.
 */
using System.Collections.Generic;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.games
{
    public class Gamee : RequestReplyDto
    {
        public readonly int versionTag;
        public readonly int code;
        public string id;
        public readonly string key;

        private static readonly Dictionary<string, Gamee> hash = new Dictionary<string, Gamee>();

        public override string ToString() => GetType() + "[]";

        protected Gamee()
        {
        }

        protected Gamee(int versionTag, int code, string id, string key)
        {
            this.versionTag = versionTag;
            this.code = code;
            this.id = id;
            this.key = key;

            // A later instance with the same id replaces the earlier one in the registry.
            hash[id] = this;
        }

        public static Gamee Get(string idd)
        {
            // Throws KeyNotFoundException for an id that was never registered.
            return hash[idd];
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Gamee);
        }

        public override int GetHashCode()
        {
            return id?.GetHashCode() ?? 0;
        }

        protected bool Equals(Gamee other)
        {
            return other != null && string.Equals(id, other.id);
        }

        public override void WriteExternal(IDataOutput output)
        {
            // no-op
        }

        public override void ReadExternal(IDataInput input)
        {
            // Only the id is read. Instances filled this way are not in the registry and keep
            // default values for their other fields.
            id = input.Read<string>();
        }
    }
}
