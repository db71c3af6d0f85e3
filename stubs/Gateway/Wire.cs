// Part of the gateway stand-in: a framework Dto as the server reads or writes it. A request can only
// be written by the framework and a reply only read, so the server holds each as its framework type
// and the values of its fields, in the order that the type's WriteExternal writes them or its
// ReadExternal reads them. A type without a layout here (a Dto that reads and writes itself, such
// as RemotePropsWrite) travels as the framework's own class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.domain.chat.angie;
using com.zalrotor.domain.domain.ads.dto;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.dumper;
using com.zalrotor.domain.domain.feedback;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.p2preporting;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.reverse;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.domain.store;
using com.zalrotor.domain.domain.support;
using com.zalrotor.domain.domain.zappy;
using com.zalrotor.domain.domain.zappy.actions;
using com.zalrotor.domain.domain.zappy.plugins;
using ucss;
using ucss.amf;
using Timeout = com.zalrotor.domain.domain.maskavo.Timeout;

namespace Gateway
{
    public class Wire : IExternalizable
    {
        // o: an AMF3 value; i: int; b: bool; y: byte; l: long; d: date; L: a list of values;
        // I: a list of ints; D: a dictionary of values; H: a dictionary of ints.
        static readonly (Type type, string layout)[] sLayouts =
        {
            // requests
            (typeof(CommonRemoteCommand), "oo"), (typeof(MHello), "ooooiobob"), (typeof(HardwareCredential), "oooo"),
            (typeof(FBCredential), "oooooo"), (typeof(EmailCredential), "oo"), (typeof(PhoneCredential), "oo"),
            (typeof(CredentialDispatch), "ooooo"), (typeof(CredentialVerify), "oooooobo"),
            (typeof(Pingo), "ooi"), (typeof(RemoteLog), "o"), (typeof(AppActivate), ""),
            (typeof(StatsFlags), "II"), (typeof(IFlagWrites), "L"), (typeof(IFlagWrite), "ii"), (typeof(SFlagWrite), "io"),
            (typeof(StatsDiffsBatch), "L"), (typeof(StatsDiffs), "oo"), (typeof(AdView), "oo"), (typeof(AdUnavailable), "o"),
            (typeof(PushTokenNotification), "o"), (typeof(PushNotificationRead), "ooo"), (typeof(Feedback), "o"),
            (typeof(SupportEmail), "ooooooood"), (typeof(NameReport), "i"), (typeof(PhotoReport), "i"),
            (typeof(UserDump), "ooiooobo"), (typeof(PreLoadPlayerStats), "ooooo"),
            // replies
            (typeof(DtoList), "L"), (typeof(MWelcome), "obbo"), (typeof(Identity), "ioooooobo"), (typeof(SignUp), "bLo"),
            (typeof(Timeout), "oiLo"), (typeof(VersionInfo), "bb"), (typeof(Blocked), ""), (typeof(ErrorDto), "o"),
            (typeof(Reload), ""), (typeof(Ack), "o"), (typeof(CredentialDispatchReply), "ooboo"),
            (typeof(CredentialVerifyReply), "oobibbo"), (typeof(Stats), "ooo"), (typeof(IFlags), "II"), (typeof(SFlags), "IL"),
            (typeof(Rollback), "o"), (typeof(ReverseStatsList), "L"), (typeof(ReverseStatsCommitted), "o"), (typeof(ReverseStats1), "oo"),
            (typeof(Diction), "D"), (typeof(AdInfo), "lo"), (typeof(InboxxMessages), "L"), (typeof(InboxxMessage), "iiooooo"),
            // the support chat: requests, then replies
            (typeof(AngieLoadPlayer), "o"), (typeof(AngiePoolPlayer), "oio"), (typeof(AngiePostPlayer), "oo"), (typeof(AngieKickoff), "oooo"),
            (typeof(AngieZipping), "oi"), (typeof(AngieReadNotification), "oi"),
            (typeof(AngieChat), "oooiiL"), (typeof(AngieAvailable), "o"), (typeof(AngieRecentActivities), "oL"),
            (typeof(AngieMessage), "oiodo"), (typeof(AngieMetaMessage), "oiodo"),
            // the social chat: requests, then replies
            (typeof(ZappyLoad), "o"), (typeof(ZappyPool), "i"), (typeof(ZappyPost), "oi"), (typeof(ZappyDirect), "oi"), (typeof(ZappyChatAction), "ii"),
            (typeof(ZappyUser), "o"), (typeof(ZappyChats), "Lo"), (typeof(ZappyProps), "Hiibood"), (typeof(ZappyActivities), "L"),
            (typeof(ZappyContact), "iLLdd"), (typeof(ZappyGroup), "iLLddoo"), (typeof(ZappyMember), "ooiddddbbb"), (typeof(ZappyPlugins), "L"),
            (typeof(ZappyMessage), "ilood"),
        };

        /// <summary>
        /// The layouts by alias; the example caller's own classes (money, user, player) too, as the
        /// server of that game knows them: the user and the player travel to the game, and come back
        /// empty. A reply's StatsFlags carries its produces alone.
        /// </summary>
        internal static readonly Dictionary<string, string> Layouts = new Dictionary<string, string> { { "xm", "ii" }, { "xu", "" }, { "xp", "" } };
        static readonly Dictionary<string, string> sWriteLayouts = new Dictionary<string, string> { { "xu", "iooooi" }, { "xp", "oio" } };

        static Wire()
        {
            foreach (var (type, layout) in sLayouts) Layouts[UCSS.Instance.mapAlias(type)] = layout;
            sWriteLayouts[UCSS.Instance.mapAlias(typeof(StatsFlags))] = "I";
            Layouts[UCSS.Instance.mapAlias(typeof(ReverseStats2))] = "yloo";
        }

        public readonly string alias;
        public object[] fields;

        public Wire(string alias, params object[] fields)
        {
            this.alias = alias;
            this.fields = fields;
        }

        public static Wire Of<T>(params object[] fields) => new Wire(UCSS.Instance.mapAlias(typeof(T)), fields);
        public bool Is<T>() => alias == UCSS.Instance.mapAlias(typeof(T));

        public object this[int i] => fields[i];

        public void ReadExternal(IDataInput input)
        {
            fields = Layouts[alias].Select<char, object>(kind =>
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
            var layout = sWriteLayouts.TryGetValue(alias, out var w) ? w : Layouts[alias];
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
                    case 'D': output.WriteDictionary((Dictionary<object, object>)v); break;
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

        protected override IExternalizable CreateExternal(string alias) => Wire.Layouts.ContainsKey(alias) ? new Wire(alias) : base.CreateExternal(alias);
    }
}
