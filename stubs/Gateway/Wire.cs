// Part of the gateway stand-in: a framework Dto as the server reads or writes it. A request can only
// be written by the framework and a reply only read, so the server holds each as its framework type
// and the values of its fields, in the order that the type's WriteExternal writes them or its
// ReadExternal reads them. A type without a layout here travels as the framework's own class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.remoting;
using ucss;
using ucss.amf;

namespace Gateway
{
    public class Wire : IExternalizable
    {
        // o: an AMF3 value; i: int; b: bool; y: byte; l: long; d: date; L: a list of values;
        // I: a list of ints; D: a dictionary of values; H: a dictionary of ints.
        internal static readonly Dictionary<Type, string> Layouts = new Dictionary<Type, string>
        {
            // requests
            { typeof(CommonRemoteCommand), "oo" },
            { typeof(MHello), "ooooiobob" },
            { typeof(HardwareCredential), "oooo" },
            { typeof(FBCredential), "oooooo" },
            { typeof(EmailCredential), "oo" },
            { typeof(PhoneCredential), "oo" },
            { typeof(Pingo), "ooi" },
            { typeof(RemoteLog), "o" },
            { typeof(AppActivate), "" },
            // replies
            { typeof(DtoList), "L" },
            { typeof(MWelcome), "obbo" },
            { typeof(Identity), "ioooooobo" },
            { typeof(SignUp), "bLo" },
            { typeof(Timeout), "oiLo" },
            { typeof(VersionInfo), "bb" },
            { typeof(Blocked), "" },
            { typeof(ErrorDto), "o" },
            { typeof(Reload), "" },
            { typeof(Ack), "o" },
        };

        public readonly Type type;
        public object[] fields;

        public Wire(Type type, params object[] fields)
        {
            this.type = type;
            this.fields = fields;
        }

        public object this[int i] => fields[i];
        public string alias => UCSS.Instance.mapAlias(type);

        public void ReadExternal(IDataInput input)
        {
            fields = Layouts[type].Select<char, object>(kind =>
            {
                switch (kind)
                {
                    case 'i': return input.ReadInt();
                    case 'b': return input.ReadBoolean();
                    case 'y': return input.ReadByte();
                    case 'l': return input.ReadLong();
                    case 'd': return input.ReadDate();
                    case 'L': return input.ReadList<object>();
                    case 'I': return input.ReadListInt();
                    case 'D': return input.ReadDictionary<object, object>();
                    case 'H': return input.ReadDictionaryInt2();
                    default: return input.Read<object>();
                }
            }).ToArray();
        }

        public void WriteExternal(IDataOutput output)
        {
            var layout = Layouts[type];
            for (int i = 0; i < layout.Length; i++)
            {
                var v = fields[i];
                switch (layout[i])
                {
                    case 'i': output.WriteInt(Convert.ToInt32(v)); break;
                    case 'b': output.WriteBoolean((bool)v); break;
                    case 'y': output.WriteByte(Convert.ToByte(v)); break;
                    case 'l': output.WriteLong(Convert.ToInt64(v)); break;
                    case 'd': output.WriteDate((DateTime)v); break;
                    case 'L': output.WriteList(((IEnumerable)v).Cast<object>()); break;
                    case 'I': output.WriteListInt((IEnumerable<int>)v); break;
                    case 'D': output.WriteDictionary(((IDictionary)v).Cast<DictionaryEntry>().ToDictionary(e => e.Key, e => e.Value)); break;
                    case 'H': output.WriteDictionaryInt2((Dictionary<int, int>)v); break;
                    default: output.Write(v); break;
                }
            }
        }

        public override string ToString() => alias + "[" + string.Join(",", fields.Select(Show)) + "]";

        static string Show(object v) => v is IList list && !(v is string) ? "(" + string.Join(",", list.Cast<object>().Select(Show)) + ")"
            : v is IDictionary d ? "{" + string.Join(",", d.Keys.Cast<object>().Select(k => k + "=" + d[k])) + "}" : v?.ToString() ?? "null";
    }

    /// <summary>AMF3 that reads and writes the framework's Dtos as Wire where a layout is known.</summary>
    public class WireArray : ByteArray
    {
        public WireArray() { }
        public WireArray(byte[] bytes) : base(bytes) { }

        protected override string AliasOf(IExternalizable x) => x is Wire w ? w.alias : base.AliasOf(x);

        protected override IExternalizable CreateExternal(string alias)
        {
            var type = UCSS.Instance.mapType(alias);
            return Wire.Layouts.ContainsKey(type) ? new Wire(type) : base.CreateExternal(alias);
        }
    }
}
