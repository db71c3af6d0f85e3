/*
 * Builds and reads the wire messages of the login and credential flow, and keeps the client-side
 * state in the CredentialsServices singleton. Outgoing DTOs write fields in a fixed order and
 * replies read them back in the same order, mostly ending with a trailing string that is written
 * empty or read and discarded. CredentialsServices sends hello, dispatch and verify requests,
 * allows one dispatch or verify query at a time, and in execute routes welcome and credential
 * replies to the HUD, possibly sending a new hello after a verification. The SignUp and Timeout
 * commands set the singleton's signedup flag and identity before notifying the HUD.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain;
using com.zalrotor.domain.domain.gameevents;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.store;
using com.zalrotor.domain.profiles;
using com.zalrotor.domain.remoting;
using ucss.amf;
using Object = System.Object;

namespace com.zalrotor.domain.domain.maskavo
{
    public class MHello : RequestDto, QueueableDto
    {
        private readonly AssociateCredential associate;
        private readonly bool signup;
        private readonly bool isReplace;
        public override string ToString() {
            return GetType().Name + "[" + signup + "," + isReplace + "]";
        }
        public MHello(bool signup= false, AssociateCredential associate= null, bool isReplace= false) {
            this.signup = signup;
            this.associate = associate;
            this.isReplace = isReplace;
        }
        /// <summary>
        /// Field order is the wire layout and must match the reader on the other side. A null
        /// welcome credential aborts before anything is written, so nothing is written in that
        /// case.
        /// </summary>
        public override void WriteExternal(IDataOutput output) {
            if (BaseProfile.ME.platform.createWelcomeCredential() == null)
                throw new ZalrotorException();
            output.Write(BaseProfile.ME.platform.createWelcomeCredential());
            output.Write(associate);
            output.Write(Utils.asStringOrNull("ip"));
            output.Write(NetworkUtils.networkType());
            VersionTag.ME.WriteExternal(output);
            output.Write(VersionController.ME.ProjectVersion);
            output.WriteBoolean(signup);
            output.Write(LocaleManager.ME.language(true).code);
            output.WriteBoolean(isReplace);
        }
    }
    public class HardwareCredential : RequestDto, WelcomeCredential, PlayerCredential
    {
        public override string ToString() {
            return "HardwareCredential[" + Utils.asString("hid") + "," + Utils.asString("qid") + "]";
        }
        public override void WriteExternal(IDataOutput output) {
            output.Write(Utils.asString("hid"));
            output.Write(BaseProfile.ME.platform.id);
            output.Write(Utils.asString("qid"));
            output.Write("");
        }
    }
    public class CredentialDispatch : RequestDto
    {
        private readonly string type;
        private readonly string payload;
        /// <summary>
        /// Only the type's id string is kept for the wire, and a null type is sent as a null id.
        /// </summary>
        public CredentialDispatch(CredentialsServices.CredentialType type=null, string payload= null) {
            this.type = type == null ? null : type.id;
            this.payload = payload;
        }
        public override string ToString() {
            return "CredentialDispatchReply[" + type + "," + payload + "]";
        }
        /// <summary>
        /// CredentialVerify appends its own fields after these, so this order is also the start of
        /// every verify request.
        /// </summary>
        public override void WriteExternal(IDataOutput output) {
            output.Write(BaseProfile.ME.uniqueId);
            output.Write(type);
            output.Write(payload);
            output.Write(LocaleManager.ME.language(true).code);
            output.Write("");
        }
    }
    public class CredentialDispatchReply : ReplyDto {
        public enum UndispatchReason
        {
            TOO_MANY_TRIES, INVALID_FORMAT, ALREADY_ASSOCIATED, BAD_PAYLOAD, SAME_ACCOUNT
        }
        public CredentialsServices.CredentialType type;
        public string payload;
        public bool dispatched;
        public UndispatchReason? undispatchReason;
        public override string ToString() {
            return "CredentialDispatchReply[" + type + "," + payload + "," + dispatched + "," + undispatchReason + "]";
        }
        /// <summary>
        /// A null reason leaves undispatchReason null. A name that is not an enum member, such as
        /// "FOO", makes Enum.Parse throw; it is logged and recorded as INVALID_FORMAT instead of
        /// failing the whole read. The final string is read only to keep the stream aligned.
        /// </summary>
        public override void ReadExternal(IDataInput input) {
            type = CredentialsServices.CredentialType.map(input.Read<string>());
            payload = input.Read<string>();
            dispatched = input.ReadBoolean();
            var reason = input.Read<string>();
            try {
                if (reason != null)
                    undispatchReason = (UndispatchReason) Enum.Parse(typeof(UndispatchReason), reason);
            } catch(Exception e) {
                Utils.log("reason=" + reason);
                Utils.logError(e);
                undispatchReason = UndispatchReason.INVALID_FORMAT;
            }
            input.Read<string>();
        }
    }
    public class CredentialsServices : RemoteCommandRegister
    {
        /// <summary>
        /// Extensible enumeration of credential kinds. Each carries a selector for the matching
        /// Identity field, a factory that turns a verify reply into the credential sent with hello,
        /// and a translation key.
        /// </summary>
        public class CredentialType
        {
            public delegate AssociateCredential AssociateCredentialFactory(CredentialVerifyReply verifyReply);
            public delegate string IdentityField(Identity identity);
            private static readonly Dictionary<string, CredentialType> hash = new Dictionary<string, CredentialType>();
            public readonly string id;
            public readonly IdentityField field;
            public readonly AssociateCredentialFactory credential;
            public readonly string translation;
            /// <summary>
            /// Resolves ids read from replies. An id with no registered type makes the dictionary
            /// indexer throw KeyNotFoundException, and a null id throws ArgumentNullException.
            /// </summary>
            public static CredentialType map(string id) {
                return hash[id];
            }
            internal CredentialType(string id, IdentityField field, AssociateCredentialFactory credential, string translation) {
                this.id = id;
                this.field = field;
                this.credential = credential;
                this.translation = translation;
                // Each constructed type registers itself, so a later type with the same id
                // replaces the earlier entry.
                hash[id] = this;
            }
        }
        public static readonly CredentialType UID = new CredentialType("UID", i => i.uid, v => new FBCredential(), "facebook");
        public static readonly CredentialType EMAIL = new CredentialType("EMAIL", i => i.email, v => new EmailCredential(v.payload), "connectEmail");
        public static readonly CredentialType PHONE = new CredentialType("PHONE", i => i.phone, v => new PhoneCredential(v.payload), "connectPhone2");
        public static readonly CredentialsServices ME = new CredentialsServices();
        /// <summary>
        /// True while a dispatch or verify request awaits its reply; execute clears it on
        /// CredentialDispatchReply or CredentialVerifyReply.
        /// </summary>
        private bool querying;
        private CredentialsServices() {
        }
        public MWelcome welcome { get; internal set; }
        public bool welcomed => welcome != null;
        public bool signedup { get; internal set; }
        public Identity identity { get; internal set; }
        /// <summary>
        /// The pending signup flag goes out with this hello and is then reset, so the next hello is
        /// not a signup unless SignUp sets it again.
        /// </summary>
        public void hello(AssociateCredential credential= null, bool isReplace = false) {
            LoginDataSource.ME.send(DomainContext.ME.factory.createHello(signedup, credential, isReplace));
            signedup = false;
        }
        /// <summary>
        /// Valid only after a SignUp command has set signedup; hello then sends the flag and clears
        /// it.
        /// </summary>
        public void signUp() {
            if (!signedup)
                throw new ZalrotorException();
            hello();
        }
        public bool canSignIn =>  welcome != null && welcome.canReplace;
        public bool shouldDisplayIdentity(CredentialType type) {
            return isIdentified(type);
        }
        public bool suggestSignIn(CredentialType type) {
            return welcome != null && !isIdentified(type);
        }
        private bool isIdentified(CredentialType type) {
            return identity != null && type.field(identity) != null;
        }
        /// <summary>
        /// UID cannot be dispatched here, and a second query while one is pending throws. An email
        /// or phone equal to the current identity's value is answered locally with a SAME_ACCOUNT
        /// reply; nothing is sent and querying stays false.
        /// </summary>
        public void dispatch(CredentialType type, string payload) {
            if (type == UID)
                throw new ZalrotorException();
            if (querying)
                throw new ZalrotorException();
            if (type == EMAIL)
                if(identity != null && payload==identity.email) {
                    DomainContext.ME.hudServices.notifyCredentialDispatchReply(new CredentialDispatchReply {
                        dispatched = false,
                        payload = payload,
                        type = type,
                        undispatchReason = CredentialDispatchReply.UndispatchReason.SAME_ACCOUNT
                    });
                    return;
                }
            if (type == PHONE)
                if(identity != null && payload==identity.phone) {
                    DomainContext.ME.hudServices.notifyCredentialDispatchReply(new CredentialDispatchReply {
                        dispatched = false,
                        payload = payload,
                        type = type,
                        undispatchReason = CredentialDispatchReply.UndispatchReason.SAME_ACCOUNT
                    });
                    return;
                }
            querying = true;
            LoginDataSource.ME.send(new CredentialDispatch(type, payload));
        }
        private CredentialVerifyReply verifyReply;
        /// <summary>
        /// Requires a stored verify reply of the same type. It forces both the sign-in and
        /// replacement flags on that reply and then sends the credential hello.
        /// </summary>
        public void replace(CredentialType type) {
            if (verifyReply == null)
                throw new ZalrotorException();
            if (type == null) {
                Utils.log("type: " + type);
                throw new ZalrotorException("invalid type");
            }
            if (verifyReply.type != type) {
                Utils.log("verifyReply.type: " + verifyReply.type + " - type: " + type);
                throw new ZalrotorException("types are not the same");
            }
            verifyReply.shouldSignIn = true;
            verifyReply.willReplace = true;
            helloAfterVerification();
        }
        public void verify(CredentialType type, string payload, string code) {
            if (querying)
                throw new ZalrotorException();
            querying = true;
            // Replacement is offered only on mobile, and only before the first welcome or when the
            // login count is 1; a missing player counts as 1. Example: already welcomed with
            // loginCount 3 on mobile gives false.
            var acceptReplace = !welcomed || (Player.ME?.loginCount ?? 1) == 1;
            acceptReplace &= BaseProfile.ME.platform.mobile;
            LoginDataSource.ME.send(new CredentialVerify(type, payload, code, acceptReplace));
        }
        /// <summary>
        /// For Facebook, the stored uid and access token must exist and the verified payload must
        /// equal the stored uid before hello is sent. The type's factory then builds the credential
        /// from the reply.
        /// </summary>
        private void helloAfterVerification() {
            if (verifyReply.type == UID)
            {
                if (Utils.asString("uid") == null || Utils.asString("accessToken") == null)
                    throw new ZalrotorException();
                if (verifyReply.payload != Utils.asString("uid"))
                    throw new ZalrotorException();
            }
            hello(verifyReply.type.credential(verifyReply), verifyReply.willReplace);
        }

        public override void execute(Dto reply) {
            var welcome = reply as MWelcome;
            if (welcome != null) {
                identity = welcome.identity;
                // Computed before this.welcome is overwritten, because it compares the new
                // identity's pid with the previous welcome's. A first welcome never counts as
                // replacing.
                var wasReplacing = welcome.isReplace && this.welcome != null && this.welcome.identity.pid != welcome.identity.pid;
                var reloaded = Reload.tryConsume();
                this.welcome = welcome;
                DomainContext.ME.hudServices.notifyWelcome(welcome, wasReplacing || reloaded);
                // Queued requests are flushed only after the welcome is stored and announced.
                LoginDataSource.ME.sendAllQueued();
            } else {
         		if(reply is CredentialDispatchReply) {
                    querying = false;
                    DomainContext.ME.hudServices.notifyCredentialDispatchReply((CredentialDispatchReply) reply);
                } else {
                    if(reply is CredentialVerifyReply reply1) {
                        querying = false;
                        verifyReply = reply1;
                        // True when the server would replace the account but does not sign in on
                        // its own, so the HUD can ask the player; replace() later sets both flags.
                        var promptForReplace = verifyReply.shouldSignIn == false &&
                                               verifyReply.willReplace;
                        Utils.logWarning(
                            "promptForReplace=" + promptForReplace +
                            " shouldSignIn=" + verifyReply.shouldSignIn +
                            " willReplace=" + verifyReply.willReplace +
                            " verified=" + verifyReply.verified +
                            " shouldSignIn=" + verifyReply.shouldSignIn +
                            " LoginController.ME.origin=" + LoginController.ME.origin
                        );
                        DomainContext.ME.hudServices.notifyCredentialVerifyReply(verifyReply, promptForReplace, verifyReply.willReplace);
                        // A verified reply that allows sign-in goes straight on to hello, except
                        // when the login origin is SWITCH.
                        if(verifyReply.verified && verifyReply.shouldSignIn && LoginController.ME.origin!="SWITCH")
                            helloAfterVerification();
                    } else {
                        Utils.log("reply: " + reply);
                        throw new ZalrotorException("Invalid reply");
                    }
                }
            }
        }
        /// <summary>
        /// Reply types routed to execute; any other type reaching execute throws.
        /// </summary>
        public override Type[] getRegistrees() {
            return new[] {typeof(MWelcome), typeof(CredentialDispatchReply), typeof(CredentialVerifyReply)};
        }
    }
    public class CredentialVerify : CredentialDispatch
    {
        private readonly string code;
        private readonly bool acceptReplace;
        public CredentialVerify(CredentialsServices.CredentialType type=null, string payload= null, string code= null, bool acceptReplace= false) 
            : base(type, payload) {
            this.code = code;
            this.acceptReplace = acceptReplace;
        }
        /// <summary>
        /// The wire layout is the full CredentialDispatch layout followed by code, acceptReplace
        /// and another empty string.
        /// </summary>
        public override void WriteExternal(IDataOutput output) {
            base.WriteExternal(output);
            output.Write(code);
            output.WriteBoolean(acceptReplace);
            output.Write("");
        }
    }
    public class CredentialVerifyReply : ReplyDto
    {
        public CredentialsServices.CredentialType type;
        public string payload;
        public bool verified;
        public int remainingTentatives;
        /// <summary>
        /// Internal so that replace() can force it after the reply has been read.
        /// </summary>
        internal bool willReplace;
        public bool shouldSignIn;
        public override string ToString() {
            return "CredentialVerifyReply[" + type + "," + payload + "," + verified + "," + remainingTentatives + "," + willReplace + "," + shouldSignIn + "]";
        }
        public override void ReadExternal(IDataInput input) {
            type = CredentialsServices.CredentialType.map(input.Read<string>());
            payload = input.Read<string>();
            verified = input.ReadBoolean();
            remainingTentatives = input.ReadInt();
            willReplace = input.ReadBoolean();
            shouldSignIn = input.ReadBoolean();
            input.Read<string>();
        }
    }
    public class SignUp : ZRemoteCommand<SignUp>
    {
        public bool newPlayerEnabled;
        public List<Identity> goodIdentities;
        public override void ReadExternal(IDataInput input) {
            newPlayerEnabled = input.ReadBoolean();
            goodIdentities = input.ReadList<Identity>();
            input.Read<string>();
        }
        protected override void execute(SignUp signUp) {
            // Enables signUp(), which throws otherwise.
            CredentialsServices.ME.signedup = true;
            DomainContext.ME.hudServices.notifySignUp(signUp);
        }
    }
    public class Timeout : ZRemoteCommand<Timeout>
    {
        public Identity identity;
        private int secondsToGoo;
        private DateTime timestamp;
        public List<Identity> goodIdentities;
        /// <summary>
        /// Counts down on the local clock from the moment the message was read, and fractional
        /// seconds are truncated. Example: 30 received, 12.7 seconds later gives 30-12=18. expired
        /// is true only below zero, so a value of 0 is not yet expired.
        /// </summary>
        public int secondsToGo => secondsToGoo - (int)(DateTime.Now - timestamp).TotalSeconds;
        public bool expired => secondsToGo < 0;
        public override void ReadExternal(IDataInput input) {
            identity = input.Read<Identity>();
            secondsToGoo = input.ReadInt();
            timestamp = DateTime.Now;
            goodIdentities = input.ReadList<Identity>();
            input.Read<String>();
        }
        protected override void execute(Timeout timeout) {
            CredentialsServices.ME.identity = timeout.identity;
            DomainContext.ME.hudServices.notifyTimeout(timeout);
        }
    }
    public class VersionInfo : ZRemoteCommand<VersionInfo>
    {
        public bool supported;
        public bool latest;
        /// <summary>
        /// Unlike the other replies, no trailing string is read here.
        /// </summary>
        public override void ReadExternal(IDataInput input) {
            supported = input.ReadBoolean();
            latest = input.ReadBoolean();
        }
        protected override void execute(VersionInfo vinfo) {
            DomainContext.ME.hudServices.notifyVersionInfo(vinfo);
        }
    }
    public class MWelcome : ReplyDto
    {
        internal Identity identity;
        public bool canReplace;
        public bool isReplace;
        public override void ReadExternal(IDataInput input) {
            identity = input.Read<Identity>();
            canReplace = input.ReadBoolean();
            isReplace = input.ReadBoolean();
            input.Read<string>();
        }
    }
    public class Identity : ReplyDto
    {
        public int pid;
        public string uid;
        public string firstName;
        public string lastName;
        public string sex;
        public string email;
        public string phone;
        public bool test;
        public override void ReadExternal(IDataInput input) {
            pid = input.ReadInt();
            uid = input.Read<string>();
            firstName = input.Read<string>();
            lastName = input.Read<string>();
            sex = input.Read<string>();
            email = input.Read<string>();
            phone = input.Read<string>();
            test = input.ReadBoolean();
            input.Read<string>();
        }
        /// <summary>
        /// True when at least one of the Facebook uid, email or phone is present; the same null
        /// check decides isIdentified for each credential type.
        /// </summary>
        public bool recoverable => hasFacebook || hasEmail || hasPhone;
        public bool hasFacebook => uid != null;
        public bool hasEmail => email != null;
        public bool hasPhone => phone != null;
    }
}
