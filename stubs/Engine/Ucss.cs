// Stand-in for the ucss AMF plug-in: the alias table and ByteArray. ByteArray reads and writes
// big-endian numbers and UTF strings (2-byte length, UTF-8) and, for whole objects, AMF3 values
// (externalizable objects travel under their alias). The maker's extensions (dates, int lists,
// dictionaries, batches) are written from those: a date as its milliseconds (a long), a list as
// an int count and its items, a dictionary as a count and key/value objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ucss
{
    public partial class UCSS
    {
        public static readonly UCSS Instance = new UCSS();
        readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>();
        readonly Dictionary<Type, string> mAliases = new Dictionary<Type, string>();

        /// <summary>Maps an alias to the type of the sample object, and back.</summary>
        public UCSS RegisterAlias(string alias, object sample)
        {
            var type = sample.GetType();
            mTypes[alias] = type;
            mAliases[type] = alias;
            return this;
        }
        public string mapAlias(Type type) => mAliases.TryGetValue(type, out var a) ? a : throw new KeyNotFoundException("No alias for " + type.FullName);
        public Type mapType(string alias) => mTypes.TryGetValue(alias, out var t) ? t : throw new KeyNotFoundException("No type for alias " + alias);
        internal bool TryType(string alias, out Type t) => mTypes.TryGetValue(alias, out t);
    }
}

namespace ucss.amf
{
    public interface IExternalizable
    {
        void ReadExternal(IDataInput input);
        void WriteExternal(IDataOutput output);
    }

    public interface IDataInput
    {
        bool ReadBoolean();
        byte ReadByte();
        short ReadShort();
        int ReadInt();
        long ReadLong();
        float ReadFloat();
        double ReadDouble();
        string ReadUTF();
        DateTime ReadDate();
        object ReadObject();
        T Read<T>();
        List<T> ReadList<T>();
        List<int> ReadListInt();
        Dictionary<K, V> ReadDictionary<K, V>();
        Dictionary<int, int> ReadDictionaryInt2();
    }

    public interface IDataOutput
    {
        void WriteBoolean(bool v);
        void WriteByte(byte v);
        void WriteShort(short v);
        void WriteInt(int v);
        void WriteLong(long v);
        void WriteFloat(float v);
        void WriteDouble(double v);
        void WriteUTF(string v);
        void WriteDate(DateTime v);
        void WriteObject(object v);
        void Write(object v);
        void WriteBatch(params object[] values);
        void WriteList<T>(IEnumerable<T> list);
        void WriteListInt(IEnumerable<int> list);
        void WriteDictionary<K, V>(Dictionary<K, V> dictionary);
        void WriteDictionaryInt2(Dictionary<int, int> dictionary);
    }

    public class ByteArray : IDataInput, IDataOutput
    {
        readonly MemoryStream mStream;
        readonly List<string> mStrings = new List<string>();
        readonly List<object> mObjects = new List<object>();
        readonly List<(string alias, bool ext, bool dyn, string[] names)> mTraits = new List<(string, bool, bool, string[])>();

        public ByteArray() { mStream = new MemoryStream(); }
        public ByteArray(MemoryStream ms) { mStream = ms; }
        public ByteArray(byte[] bytes) { mStream = new MemoryStream(bytes); }

        public uint Length => (uint)mStream.Length;
        public uint Position { get => (uint)mStream.Position; set => mStream.Position = value; }
        public uint BytesAvailable => (uint)(mStream.Length - mStream.Position);
        public byte[] ToArray() => mStream.ToArray();

        byte[] Take(int n)
        {
            var b = new byte[n];
            if (mStream.Read(b, 0, n) != n) throw new EndOfStreamException();
            return b;
        }
        void Put(byte[] b) => mStream.Write(b, 0, b.Length);
        static byte[] Big(byte[] b) { if (BitConverter.IsLittleEndian) Array.Reverse(b); return b; }

        public bool ReadBoolean() => ReadByte() != 0;
        public byte ReadByte() { int b = mStream.ReadByte(); if (b < 0) throw new EndOfStreamException(); return (byte)b; }
        public short ReadShort() => BitConverter.ToInt16(Big(Take(2)), 0);
        public ushort ReadUnsignedShort() => BitConverter.ToUInt16(Big(Take(2)), 0);
        public int ReadInt() => BitConverter.ToInt32(Big(Take(4)), 0);
        public long ReadLong() => BitConverter.ToInt64(Big(Take(8)), 0);
        public float ReadFloat() => BitConverter.ToSingle(Big(Take(4)), 0);
        public double ReadDouble() => BitConverter.ToDouble(Big(Take(8)), 0);
        public string ReadUTF() => Encoding.UTF8.GetString(Take(ReadUnsignedShort()));
        public string ReadUTFBytes(int n) => Encoding.UTF8.GetString(Take(n));
        public DateTime ReadDate() => DateTimeOffset.FromUnixTimeMilliseconds(ReadLong()).UtcDateTime;

        public void WriteBoolean(bool v) => WriteByte((byte)(v ? 1 : 0));
        public void WriteByte(byte v) => mStream.WriteByte(v);
        public void WriteShort(short v) => Put(Big(BitConverter.GetBytes(v)));
        public void WriteInt(int v) => Put(Big(BitConverter.GetBytes(v)));
        public void WriteLong(long v) => Put(Big(BitConverter.GetBytes(v)));
        public void WriteFloat(float v) => Put(Big(BitConverter.GetBytes(v)));
        public void WriteDouble(double v) => Put(Big(BitConverter.GetBytes(v)));
        public void WriteUTF(string v)
        {
            var b = Encoding.UTF8.GetBytes(v ?? "");
            if (b.Length > ushort.MaxValue) throw new ArgumentException("UTF string too long");
            Put(new[] { (byte)(b.Length >> 8), (byte)b.Length });
            Put(b);
        }
        public void WriteUTFBytes(string v) => Put(Encoding.UTF8.GetBytes(v ?? ""));
        public void WriteBytes(byte[] b) => Put(b);
        public void WriteDate(DateTime v) => WriteLong(new DateTimeOffset(v.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(v, DateTimeKind.Utc) : v).ToUnixTimeMilliseconds());

        public virtual T Read<T>()
        {
            var o = ReadObject();
            if (o == null) return default;
            if (o is T t) return t;
            return (T)Convert.ChangeType(o, typeof(T));
        }
        public virtual List<T> ReadList<T>()
        {
            int n = ReadInt();
            var list = new List<T>(Math.Max(0, n));
            for (int i = 0; i < n; i++) list.Add(Read<T>());
            return list;
        }
        public List<int> ReadListInt()
        {
            int n = ReadInt();
            var list = new List<int>(Math.Max(0, n));
            for (int i = 0; i < n; i++) list.Add(ReadInt());
            return list;
        }
        public Dictionary<K, V> ReadDictionary<K, V>()
        {
            int n = ReadInt();
            var d = new Dictionary<K, V>();
            for (int i = 0; i < n; i++) { var k = Read<K>(); d[k] = Read<V>(); }
            return d;
        }
        public Dictionary<int, int> ReadDictionaryInt2()
        {
            int n = ReadInt();
            var d = new Dictionary<int, int>();
            for (int i = 0; i < n; i++) { int k = ReadInt(); d[k] = ReadInt(); }
            return d;
        }

        public virtual void Write(object v) => WriteObject(v);
        public void WriteBatch(params object[] values) { foreach (var v in values) Write(v); }
        public void WriteList<T>(IEnumerable<T> list)
        {
            WriteInt(list?.Count() ?? 0);
            if (list != null) foreach (var v in list) Write(v);
        }
        public void WriteListInt(IEnumerable<int> list)
        {
            WriteInt(list?.Count() ?? 0);
            if (list != null) foreach (var v in list) WriteInt(v);
        }
        public void WriteDictionary<K, V>(Dictionary<K, V> d)
        {
            WriteInt(d?.Count ?? 0);
            if (d != null) foreach (var p in d) { Write(p.Key); Write(p.Value); }
        }
        public void WriteDictionaryInt2(Dictionary<int, int> d)
        {
            WriteInt(d?.Count ?? 0);
            if (d != null) foreach (var p in d) { WriteInt(p.Key); WriteInt(p.Value); }
        }

        // ---- AMF3 values ----
        void WriteU29(int v)
        {
            v &= 0x1FFFFFFF;
            if (v < 0x80) WriteByte((byte)v);
            else if (v < 0x4000) { WriteByte((byte)(v >> 7 | 0x80)); WriteByte((byte)(v & 0x7F)); }
            else if (v < 0x200000) { WriteByte((byte)(v >> 14 | 0x80)); WriteByte((byte)(v >> 7 | 0x80)); WriteByte((byte)(v & 0x7F)); }
            else { WriteByte((byte)(v >> 22 | 0x80)); WriteByte((byte)(v >> 15 | 0x80)); WriteByte((byte)(v >> 8 | 0x80)); WriteByte((byte)v); }
        }
        int ReadU29()
        {
            int v = 0;
            for (int i = 0; i < 4; i++)
            {
                int b = ReadByte();
                if (i == 3) return v << 8 | b;
                v = v << 7 | (b & 0x7F);
                if ((b & 0x80) == 0) return v;
            }
            return v;
        }
        void WriteString3(string s)
        {
            var b = Encoding.UTF8.GetBytes(s);
            WriteU29(b.Length << 1 | 1);
            Put(b);
        }
        string ReadString3()
        {
            int h = ReadU29();
            if ((h & 1) == 0) return mStrings[h >> 1];
            var s = Encoding.UTF8.GetString(Take(h >> 1));
            if (s.Length > 0) mStrings.Add(s);
            return s;
        }

        /// <summary>Writes one AMF3 value.</summary>
        public virtual void WriteObject(object v)
        {
            switch (v)
            {
                case null: WriteByte(0x01); break;
                case bool b: WriteByte((byte)(b ? 0x03 : 0x02)); break;
                case int i when i >= -0x10000000 && i < 0x10000000: WriteByte(0x04); WriteU29(i); break;
                case byte or short or int or long or float or double:
                    WriteByte(0x05); WriteDouble(Convert.ToDouble(v)); break;
                case string s: WriteByte(0x06); WriteString3(s); break;
                case Enum e: WriteByte(0x06); WriteString3(e.ToString()); break;
                case DateTime d: WriteByte(0x08); WriteU29(1); WriteDouble(new DateTimeOffset(d.ToUniversalTime()).ToUnixTimeMilliseconds()); break;
                case byte[] bytes: WriteByte(0x0C); WriteU29(bytes.Length << 1 | 1); Put(bytes); break;
                case IExternalizable x:
                    WriteByte(0x0A); WriteU29(0x07); WriteString3(AliasOf(x));
                    x.WriteExternal(this);
                    break;
                case IDictionary dict:
                    WriteByte(0x0A); WriteU29(0x0B); WriteString3("");
                    foreach (DictionaryEntry p in dict) { WriteString3(p.Key.ToString()); WriteObject(p.Value); }
                    WriteString3("");
                    break;
                case IList list:
                    WriteByte(0x09); WriteU29(list.Count << 1 | 1); WriteString3("");
                    foreach (var o in list) WriteObject(o);
                    break;
                default: throw new NotSupportedException("AMF3 cannot write " + v.GetType());
            }
        }

        /// <summary>Reads one AMF3 value.</summary>
        public virtual object ReadObject()
        {
            int marker = ReadByte();
            switch (marker)
            {
                case 0x00: case 0x01: return null;
                case 0x02: return false;
                case 0x03: return true;
                case 0x04: { int i = ReadU29(); return (i & 0x10000000) != 0 ? i - 0x20000000 : i; }
                case 0x05: return ReadDouble();
                // AMF3 gives markers 0x07 and 0x0B to XML values. This stub reads them as plain
                // text through ReadString3, so their by-reference form indexes the same string
                // table that 0x06 strings fill, while AMF3 keeps XML values in the object table.
                case 0x06: case 0x07: case 0x0B: return ReadString3();
                case 0x08:
                    {
                        int h = ReadU29();
                        if ((h & 1) == 0) return mObjects[h >> 1];
                        var d = DateTimeOffset.FromUnixTimeMilliseconds((long)ReadDouble()).UtcDateTime;
                        mObjects.Add(d);
                        return d;
                    }
                case 0x09:
                    {
                        int h = ReadU29();
                        if ((h & 1) == 0) return mObjects[h >> 1];
                        var list = new List<object>();
                        mObjects.Add(list);
                        while (ReadString3().Length > 0) ReadObject();
                        // AMF3 arrays carry named entries, ended by an empty name, ahead of the
                        // dense items. This stub reads those named values in the loop above and
                        // drops them, so the returned list holds only the dense items, whose count
                        // is the header shifted right by one.
                        for (int i = 0; i < h >> 1; i++) list.Add(ReadObject());
                        return list;
                    }
                case 0x0C:
                    {
                        int h = ReadU29();
                        if ((h & 1) == 0) return mObjects[h >> 1];
                        var b = Take(h >> 1);
                        mObjects.Add(b);
                        return b;
                    }
                case 0x0A: return ReadObject3();
                // AMF3 also defines markers from 0x0D up: the int, uint, double and object
                // vectors, and the dictionary at 0x11. In this stub each of them ends in this
                // exception.
                default: throw new InvalidDataException("Unknown AMF3 marker " + marker);
            }
        }

        /// <summary>The alias that an externalizable object travels under, and the object that reads one.</summary>
        protected virtual string AliasOf(IExternalizable x) => UCSS.Instance.mapAlias(x.GetType());
        protected virtual IExternalizable CreateExternal(string alias)
        {
            if (!UCSS.Instance.TryType(alias, out var type)) throw new InvalidDataException("Unknown alias " + alias);
            return (IExternalizable)Activator.CreateInstance(type);
        }

        object ReadObject3()
        {
            int h = ReadU29();
            if ((h & 1) == 0) return mObjects[h >> 1];
            (string alias, bool ext, bool dyn, string[] names) traits;
            if ((h & 2) == 0) traits = mTraits[h >> 2];
            else
            {
                bool ext = (h & 4) != 0, dyn = (h & 8) != 0;
                var alias = ReadString3();
                var names = ext ? new string[0] : Enumerable.Range(0, h >> 4).Select(_ => ReadString3()).ToArray();
                traits = (alias, ext, dyn, names);
                mTraits.Add(traits);
            }
            if (traits.ext)
            {
                var x = CreateExternal(traits.alias);
                mObjects.Add(x);
                x.ReadExternal(this);
                return x;
            }
            var dict = new Dictionary<string, object>();
            mObjects.Add(dict);
            foreach (var n in traits.names) dict[n] = ReadObject();
            if (traits.dyn)
                for (var key = ReadString3(); key.Length > 0; key = ReadString3()) dict[key] = ReadObject();
            return dict;
        }
    }
}
