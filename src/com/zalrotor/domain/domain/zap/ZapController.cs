/*
 * Defines the chat model exchanged with the server and the controllers that drive it.
 * ZappyController is a singleton whose initiate creates the services, sets ZappyUser.ME, starts
 * ZappyPinger and sends a ZappyLoad. The ZappyChats reply becomes the chat list and resumes
 * polling. Later ZappyActivities replies are dispatched to per-chat member and message handling
 * and reported through the services. Outgoing posts and actions are request DTOs that write their
 * fields in a fixed order. An activity finds its chat through retrieveChat unless the chat set
 * that reference while being read, so chats must be loaded before stand-alone activities arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.airong.error;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.remoting;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.zap.xfriends;
using com.zalrotor.domain.domain.zappy;
using com.zalrotor.domain.domain.zappy.actions;
using com.zalrotor.domain.domain.zappy.plugins;
using ucss.amf;

namespace com.zalrotor.domain.domain.zap
{
	/// <summary>
	/// Wraps a User for the zap layer. id, name, pictureId and fullName read straight from it, so
	/// they need a non-null wrapped User.
	/// </summary>
	public class ZapUser2 : RequestReplyDto
	{
		public const string 						SYSTEM = "0";
		User uinfo;
		
		public ZapUser2() : this(null)
		{ }

		public ZapUser2(User uinfo = null)
		{
			this.uinfo = uinfo;
		}
		
		public int id
		{
			get { return uinfo.pid; }
		}
		
		public string name
		{
			get { return uinfo.name; }
		}
		
		public string pictureId
		{
			get { return uinfo.pictureId; }
		}
		
		public override string ToString()
		{
			return "ZU2[" + id + "," + name + "]";
		}
		
		public string fullName
		{
			get { return uinfo.fullName; }
		}
		
		public bool me
		{
			// True when this wraps the same User as ZapController.ME.myself, which stays null
			// until initiate succeeds.
			get { return Equals(ZapController.ME.myself); }
		}
		
		public override bool Equals(object other)
		{
			ZapUser2 u = other as ZapUser2;
			// Equality and GetHashCode both defer to the wrapped User, which keeps them consistent
			// for hashed collections.
			return (u != null) ? u.uinfo.Equals(uinfo) : false;
		}
		
		public override int GetHashCode()
		{
			if (uinfo != null)
				return uinfo.GetHashCode();
			return 0;
		}
		
		public override void ReadExternal(IDataInput input)
		{
			uinfo = input.Read<User>();
		}
		
		public override void WriteExternal(IDataOutput output)
		{
			output.Write(uinfo);
		}
	}
	
	public class ZapRequest : RequestDto
	{
		/// <summary>
		/// Every request is built with the current myself, so a request made before initiate
		/// carries null.
		/// </summary>
		public ZapRequest() : base(ZapController.ME.myself)
		{ }
	}

	public class ZapController
	{
		public static readonly ZapController		ME = new ZapController();

		internal ZapServices						services;

		private ZapController()
		{}

		public ZapUser2								myself
		{
			get; private set;
		}

		public void initiate()
		{
			services = DomainContext.ME.hudServices.createZapServices();
			// Without services the method stops early, leaving myself null and XInviteController
			// not initiated.
			if (services == null) return;
			myself = new ZapUser2(Player.ME.uinfo);
			XInviteController.ME.initiate();
		}
	}
}

namespace com.zalrotor.domain.domain.zappy
{
	/// <summary>
	/// Base for items that belong to a chat. Only chatId comes from the wire, and chat is resolved
	/// lazily through ZappyController.retrieveChat unless ZappyChat.ReadExternal already assigned
	/// it.
	/// </summary>
	public abstract class ZappyActivity : ZappyReply
	{
		private		ZappyChat			chatt;

		public		int					chatId
		{
			get; protected set;
		}

		public ZappyChat chat
		{
			get { return chatt ?? (chatt = ZappyController.ME.retrieveChat(chatId)); }
			set { chatt = value; }
		}
	}

	//=================================

	public class ZappyActivities : ZappyReply
	{
		public List<ZappyActivity>				activities
		{
			get; private set;
		}

		public override void ReadExternal(IDataInput input)
		{
			activities = input.ReadList<ZappyActivity>();
		}
	}

	public class ZappyDirect : ZappySubmit
	{
		public readonly User				user;

		public ZappyDirect(string text = null, User user = null) : base (text)
		{
			this.user = user;
		}

		public override void WriteExternal (IDataOutput output)
		{
			// The base writes the text first, then the target pid follows, so user must be set
			// before sending.
			base.WriteExternal (output);
			output.WriteInt (user.pid);
		}
	}

	public abstract class ZappySubmit : ZappyRequest
	{
		public readonly string				text;

		protected ZappySubmit(string text = null) : base()
		{
			this.text = text;
		}

		public override void WriteExternal (IDataOutput output)
		{
			// Subclasses call this first, so every submit starts with the text and then adds its
			// own fields.
			output.Write (text);
		}
	}

	public class ZappyPost : ZappySubmit
	{
		public readonly ZappyChat			chat;

		public ZappyPost(string text = null, ZappyChat chat = null) : base (text)
		{
			this.chat = chat;
		}

		public override void WriteExternal (IDataOutput output)
		{
			base.WriteExternal (output);
			output.WriteInt(chat.chatId);
		}
	}

	public class ZappyPool : ZappyRequest
	{
		static int				pingCounter;

		/// <summary>
		/// The initializer runs on each construction, so pings are numbered 0, 1, 2 and so on in
		/// creation order across all instances.
		/// </summary>
		public readonly int		pingCount = pingCounter++;

		public ZappyPool() : base()
		{}

		public override void WriteExternal (IDataOutput output)
		{
			output.WriteInt(pingCount);
		}
	}

	public class ZappyNewGroup : ZappyRequest
	{
		public ZappyNewGroup(string name = null,  string icon = null, List<ZappyUser> users = null) : base (name, icon, users)
		{}
	}

	public class ZappyLoadCall : ZappyReply
	{}

	public class ZappyLoad : ZappyRequest
	{
		public string				accessToken
		{
			// Read from the stored properties when the request is serialized, not when it is
			// constructed.
			get { return Utils.prop<string>("accessToken"); }
		}

		public override void WriteExternal (IDataOutput output)
		{
			output.Write(accessToken);
		}

		public ZappyLoad() : base()
		{}
	}

	public class ZappyGroup : ZappyChat
	{
		public string 				name
		{
			get; private set;
		}

		public string				icon
		{
			get; private set;
		}

		public override void ReadExternal (IDataInput input)
		{
			// Name and icon follow the common chat fields, matching the stream order.
			base.ReadExternal(input);
			name = input.Read<string>();
			icon = input.Read<string>();
		}
	}

	public class ZappyContact : ZappyChat
	{}

	public class ZappyChats : ZappyReply
	{
		public	 List<ZappyChat>					chats
		{
			get; private set;
		}

		private	 Dictionary<int, ZappyChat>			hash;

		public ZappyProps							props
		{
			get; private set;
		}

		public override void ReadExternal(IDataInput input)
		{
			chats = input.ReadList<ZappyChat>();
			props = input.Read<ZappyProps>();
			// ToDictionary throws if two chats share a chatId. The hash backs retrieve and
			// processChat.
			hash = chats.ToDictionary(c => c.chatId, c => c);
		}

		public ZappyChat retrieve(int chatId)
		{
			ZappyChat chat;
			return (hash.TryGetValue(chatId, out chat)) ? chat : null;
		}

		public ZappyContact retrieveContact(int pid)
		{
			// Linear scan for the contact chat that lists pid among its members. Returns null when
			// none does.
			return chats.Find((ZappyChat c) => {
				ZappyContact con = c as ZappyContact;
				return con != null && con.retrieveMember(pid) != null;
			}) as ZappyContact;
		}

		public void resort()
		{
			// Chats sort ascending by activityDate through ZappyChat.CompareTo, and the services
			// are then told of the new order.
			chats.Sort();
			ZappyController.ME.zservices.notifyChats(this);
		}

		public bool processChat(ZappyChat chat)
		{
			ZappyChat old;
			// An existing chat with the same id is replaced in both the list and the hash, so each
			// id appears once. The return value says whether this was an update.
			bool has = hash.TryGetValue(chat.chatId, out old);

			if (has)
			{
				chats.Remove(old);
			}
			chats.Add(chat);

			hash[chat.chatId] = chat;
			resort();

			return has;
		}
	}

	//=================================


	public class ZappyMetaMessage : ZappyMessage
	{
		public enum Type
		{
			LEFT_GROUP = 1,
			ENTERED_GROUP = 2,
			EDITED_GROUP = 3,
			GIFTED = 4
		}

		public const int			SYSTEM = 0;
	}

	public class ZappyProps : ZappyRequestReply
	{
		private	 Dictionary<int, int>						propss;

		public Dictionary<int, int>							props
		{
			// Created on first access so withProp works on a fresh instance. ReadExternal replaces
			// it.
			get { return (propss ?? (propss = new Dictionary<int, int>())); }
		}

		public int											freeRescues
		{
			get; private set;
		}

		public int											recentRescues
		{
			get; private set;
		}

		public bool											lackingFbPermissions
		{
			get; private set;
		}

		public StatsMoney									rescueGrant
		{
			get; private set;
		}

		public StatsMoney									inviteGrant
		{
			get; private set;
		}

		public DateTime										remoteDate
		{
			get; private set;
		}

		public enum Prop
		{
			PUSH_DISABLED = 1,
			INVISIBLE = 2
		}

		public override string ToString ()
		{
			return "ZappyProps[" + props + "," + freeRescues + "," + recentRescues + "]";
		}

		public override void ReadExternal (IDataInput input)
		{
			// Read order must match the server layout. WriteExternal sends back only the prop map.
			propss = input.ReadDictionaryInt2();
			freeRescues = input.ReadInt();
			recentRescues = input.ReadInt();
			lackingFbPermissions = input.ReadBoolean();
			rescueGrant = input.Read<StatsMoney>();
			inviteGrant = input.Read<StatsMoney>();
			remoteDate = input.ReadDate();
		}

		public ZappyProps withProp(Prop prop, int value)
		{
			// Stores the enum's number as the key, e.g. withProp(Prop.INVISIBLE, 1) sets entry 2
			// to 1.
			props[(int)prop] = value;
			return this;
		}

		public override void WriteExternal (IDataOutput output)
		{
			output.WriteDictionaryInt2(props);
		}
	}

	public class ZappyMember : ZappyActivity, IComparable<ZappyMember>
	{
		public	 ZappyUser						user
		{
			get; private set;
		}
		
		public ZappyPlugins						plugins
		{
			get; private set;
		}

		public	 DateTime						joinTimestamp
		{
			get; private set;
		}

		public DateTime							receiveTimestamp
		{
			get; private set;
		}

		public DateTime							readTimestamp
		{
			get; private set;
		}

		public DateTime							exitTimestamp
		{
			get; private set;
		}

		public bool								admin
		{
			get; private set;
		}

		public bool								owner
		{
			get; private set;
		}

		public bool								blocked
		{
			get; private set;
		}

		public int	 							pid
		{
			get { return user.user.pid; }
		}
		
		public int CompareTo(ZappyMember other)
		{
			// Members sort by display name using ordinal comparison. string.Compare puts a null
			// name first.
			return string.Compare(user.name, other.user.name, StringComparison.Ordinal);
		}

		public override void ReadExternal (IDataInput input)
		{
			// Field order here is the wire format. chatId is read from the stream so chat can be
			// resolved later.
			user = input.Read<ZappyUser>();
			plugins = input.Read<ZappyPlugins>();
			chatId = input.ReadInt();
			joinTimestamp = input.ReadDate();
			receiveTimestamp = input.ReadDate();
			readTimestamp = input.ReadDate();
			exitTimestamp = input.ReadDate();
			admin = input.ReadBoolean();
			owner = input.ReadBoolean();
			blocked = input.ReadBoolean();
		}
	}

	public class ZappyMessage : ZappyActivity
	{
		public	 long						mid
		{
			get; private set;
		}

		public	 ZappyUser					sender
		{
			get; private set;
		}

		public	 string						text
		{
			get; private set;
		}

		public	 DateTime					timestamp
		{
			get; private set;
		}

		public bool							userType
		{
			get { return !systemType; }
		}

		/// <summary>
		/// A sender with no User is the system, so system messages never count as user messages.
		/// </summary>
		public bool							systemType
		{
			get { return sender.system; }
		}

		public bool							shouldNotify
		{
			// Notifies only for user messages whose sender is an unblocked member of the chat. A
			// sender not found among the members gives false through the ?? true default.
			get { return userType && !(chat.retrieveMember(sender.pid)?.blocked ?? true); }
		}

		public override void ReadExternal (IDataInput input)
		{
			chatId = input.ReadInt();
			mid = input.ReadLong();
			sender = input.Read<ZappyUser>();
			text = input.Read<string>();
			timestamp = input.ReadDate();
		}
	}

	public class ZappyController : RemoteCommandRegister
	{
		public const  bool					LOG = false;
		public static readonly ZappyController		ME = new ZappyController();

		private ZappyController()
		{}

		internal	ZappyServices				zservices
		{
			get; private set;
		}

		public User 							me
		{
			get { return Player.ME.uinfo; }
		}

		//=================================

		public override void initiate()
		{
			// A null service object disables chat. The early return leaves ZappyUser.ME unset, and
			// no polling or load starts.
			zservices = DomainContext.ME.hudServices.createZappyServices();
			if (zservices == null) return;
			// Set before load is sent, so the me checks on members and messages compare against
			// the player.
			ZappyUser.ME = new ZappyUser(Player.ME.uinfo);

			ZappyPinger.ME.start();
			load ();
		}

		void load()
		{
			ChatDataSource.ME.send(new ZappyLoad());
		}

		internal void pool()
		{
			ChatDataSource.ME.send(new ZappyPool());
		}

		internal ZappyChat retrieveChat(int chatId)
		{
			// An unknown id throws instead of returning null, and chats must already be loaded.
			return (chats.retrieve(chatId)) ?? throw new ZalrotorException("cannot find chatId=" + chatId);
		}

		public override Type[] getRegistrees ()
		{
			return new Type[] { typeof(ZappyChats), typeof(ZappyActivities), typeof(ZappyLoadCall), typeof(ZappyProps) };
		}

		public 	ZappyProps 							props
		{
			get; private set;
		}

		public ZappyChats 						chats
		{
			get; private set;
		}

		// activities

		void processActivity(ZappyActivity act)
		{
			// Each activity is routed by its runtime type. Meta messages are messages and take the
			// first branch, and any other subtype throws.
			ZappyMessage mes = act as ZappyMessage;
			if (mes != null) { processMessage(mes);	return; }

			ZappyMember mem = act as ZappyMember;
			if (mem != null) { processMember(mem);	return; }

			ZappyChat cht = act as ZappyChat;
			if (cht != null) { processChat(cht);	return; }

			throw new ZalrotorException();
		}

		void processMessage(ZappyMessage message)
		{
			// The message is appended to its chat before the chat refresh and the optional
			// notification.
			message.chat.processMessage(message);
			zservices.notifyChat(message.chat);
			if (message.shouldNotify) zservices.displayNotification(message);
		}

		void processMember(ZappyMember member)
		{
			member.chat.processMember(member);
			zservices.notifyChat(member.chat);
		}

		void processChat(ZappyChat chat)
		{
			chats.processChat(chat);
		}

		//=================================

		public override void execute(Dto dto)
		{
			ZappyChats zc;

			// A full chat list replaces the current one and turns polling back on, since the
			// pinger does not poll until resume runs.
			if ((zc = dto as ZappyChats) != null)
			{
				chats = zc;
				ZappyPinger.ME.resume();
				zc.resort();
			}
			else if (dto is ZappyLoadCall)
			{
				// The server asked for a later reload, so it is retried after 10 seconds plus a
				// random part. For example, a generated 5 waits 15000 ms.
				SimpleTimer.once ((10 + RandomUtils.generate (20)) * 1000, load);
			}
			else if (dto is ZappyProps)
			{
				props = dto as ZappyProps;
			}
			else if (dto is ZappyActivities)
			{
				List<ZappyActivity> list = (dto as ZappyActivities).activities;
				// An empty batch returns before renew, so the poll interval keeps growing. A
				// non-empty batch resets it to the minimum.
				if (list.Count == 0) return;
				ZappyPinger.ME.renew();
				list.ForEach(processActivity);
			}
			else throw new ZalrotorException();
		}
		
		// general

		bool validateText(string text)
		{
			// Rejects null, empty and any text containing '{'.
			return !string.IsNullOrEmpty(text) && !text.Contains("{");
		}

		// posts

		public bool post(string text, ZappyChat chat)
		{
			if (!validateText(text)) return false;
			// Posts and actions go through LoginDataSource, while load and poll use
			// ChatDataSource.
			LoginDataSource.ME.send(new ZappyPost(text, chat));
			return true;
		}

		// actions

		public void takeAction(ZappyChat chat, ZappyAction action)
		{
			// Permissions are checked locally before anything is sent. A failed check throws
			// rather than returning false.
			if (!action.validatePermissions(chat))
				throw new ZalrotorException("permission denied. pls manage the proper permissions");
			LoginDataSource.ME.send(action.createAction(chat));
		}
		
		/// <summary>
		/// Returns null when chats have not been loaded yet or when no contact chat includes the
		/// user.
		/// </summary>
		ZappyContact retrieveContact(User user) => chats?.retrieveContact(user.pid);
		

		public bool isContact(User user) => (retrieveContact(user) != null);

		public bool postDirect(string text, User user)
		{
			if (!validateText(text)) return false;

			ZappyContact con  = retrieveContact(user);
			// An existing contact chat is reused. Only a user without one gets a ZappyDirect
			// addressed by pid.
			if (con != null)
			{
				post(text, con);
				return true;
			}
			

			LoginDataSource.ME.send(new ZappyDirect(text, user));
			return true;
		}
	}

	//=================================

	public abstract class ZappyChat : ZappyActivity, IComparable<ZappyChat>
	{
		/// <summary>
		/// Keyed by member pid and kept in step with members by processMember.
		/// </summary>
		private 	 Dictionary<int, ZappyMember>			memberHash;

		public	 List<ZappyMember>						members
		{
			get; private set;
		}

		public	 List<ZappyMessage>						messages
		{
			get; private set;
		}

		public	 DateTime								creationDate
		{
			get; private set;
		}

		public	 DateTime								activityDate
		{
			get; private set;
		}

		public ZappyMember								me
		{
			// Returns null when the player is not among the members. The actions read owner and
			// admin from this entry.
			get { return members.Find((ZappyMember m) => m.user.me); }
		}

		//==============

		public ZappyMember								retrieveMember(int pid)
		{
			ZappyMember member;
			return (memberHash.TryGetValue(pid, out member)) ? member : null;
		}
		
		public bool										potentialSpam
		{
			// A chat counts as possible spam while the player has sent no user message in it and
			// it is less than 7 days old, which is 604800000 ms.
			get { return !messages.Any((ZappyMessage m) => m.userType && m.sender.me) && (DateTime.Now - creationDate).TotalMilliseconds < 1000 * 60 * 60 * 24 * 7; }
		}
		
		public int CompareTo(ZappyChat other)
		{
			// Ascending by last activity, so the oldest chat comes first.
			return activityDate.CompareTo(other.activityDate);
		}

		public void resort()
		{
			members.Sort();
		}

		public void processMember(ZappyMember member)
		{
			ZappyMember old;
			// Uses the same replace-by-key pattern as ZappyChats.processChat, then re-sorts the
			// members by name.
			bool has = memberHash.TryGetValue(member.pid, out old);

			if (has)
			{
				members.Remove(old);
			}
			members.Add(member);

			memberHash[member.pid] = member;
			resort();
		}

		public void processMessage(ZappyMessage message)
		{
			// Messages are appended without checking mid for duplicates.
			messages.Add(message);
		}

		public override void ReadExternal (IDataInput input)
		{
			chatId = input.ReadInt();
			members = input.ReadList<ZappyMember>();
			messages = input.ReadList<ZappyMessage>();
			creationDate = input.ReadDate();
			activityDate = input.ReadDate();

			// Back-references are set here because the controller's chats may not hold this chat
			// yet while it is being read, so the lazy lookup would throw.
			members.ForEach(m => m.chat = this);
			messages.ForEach(m => m.chat = this);

			// ToDictionary throws if two members share a pid.
			memberHash = members.ToDictionary(m => m.pid, m => m);
			resort();
		}
	}

	public abstract class ZappyRequestReply : RequestReplyDto
	{
		protected ZappyRequestReply()
		{}
	}

	/// <summary>
	/// A null User marks the system sender, which has pid 0 and a null name.
	/// </summary>
	public class ZappyUser : RequestReplyDto
	{
		public	  static ZappyUser						ME;

		public	  User									user
		{
			get; private set;
		}

		public ZappyUser() : this(null)
		{ }

		public ZappyUser(User user = null)
		{
			this.user = user;
		}

		public bool 									system
		{
			get { return user == null; }
		}

		public int										pid
		{
			get { return user?.pid ?? 0; }
		}

		public string 									name
		{
			// Guests show the localized "guest" text from Dictio instead of their own name.
			get { return (system) ? null : (user.guest) ? Dictio.ME.get("guest") : user.name; }
		}

		public override void ReadExternal(IDataInput input)
		{
			user = input.Read<User>();
		}

		public override void WriteExternal(IDataOutput output)
		{
			output.Write(user);
		}

		public override bool Equals (object o)
		{
			ZappyUser user = o as ZappyUser;
			return (user != null) ? Equals(user) : false;
		}

		protected bool Equals(ZappyUser other)
		{
			return user.Equals(other.user);
		}

		public override int GetHashCode ()
		{
			if (user != null)
				return user.GetHashCode();
			return 0;
		}

		public bool		me
		{
			// Compares with ZappyUser.ME, which ZappyController.initiate sets.
			get { return Equals(ME); }
		}
	}

	public abstract class ZappyReply : ReplyDto
	{
		protected ZappyReply()
		{ }
	}

	public abstract class ZappyRequest : RequestDto
	{
		/// <summary>
		/// Constructor values are handed to RequestDto. ZappyNewGroup passes its name, icon and
		/// user list this way.
		/// </summary>
		protected ZappyRequest(params object[] values) : base (values)
	    {}
	}
}
