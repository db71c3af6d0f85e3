/*
 * Abstract reverse-stats entry holding a type, rid, message and optional money, with value
 * equality used by the controller's pending set. Subclasses decide the wire format and whether the
 * entry auto-commits. The message may hold JSON whose "type" field can be tested.
 */
using System;
using ucss.amf;
using UnityEngine;
using com.zalrotor.airong.ds;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.utils;
using Object = System.Object;

namespace com.zalrotor.domain.domain.reverse
{
	public abstract class ReverseStats : RequestReplyDto, IEquatable<ReverseStats>
	{
		public enum Type
		{
			/// <summary>
			/// MANUAL is 0, so an instance read without a type byte stays MANUAL.
			/// </summary>
			MANUAL = 0,
			REVERSE = 1,
			MASS_COLLECTIONS_MONEY = 2,
			MASS_COLLECTIONS_TEXT = 3
		}

		protected Type      type;
		protected long      rid;
		protected StatsMoney money;

		public string message { get; protected set; }

		internal abstract bool autocommit { get; }

		public abstract override void ReadExternal(IDataInput input);

		public System.Type getMoneyType() => money?.GetType();

		/// <summary>
		/// Equal when type, rid, message and money all match; each call also prints the individual
		/// comparison results.
		/// </summary>
		public bool Equals(ReverseStats rs)
		{
			if(rs == null)
				return false;

			bool r = rs != null
			    && rs.type == type
			    && rs.rid == rid
			    && ComparisonUtils.compareEqualsNull(rs.message, message)
			    && ComparisonUtils.compareEqualsNull(rs.money, money);
			
			Utils.print($"{this} {rs} {r} {(rs.type == type)}:{(rs.rid == rid)}" +
				$":{ComparisonUtils.compareEqualsNull(rs.message, message)}" +
				$":{ComparisonUtils.compareEqualsNull(rs.money, money)}");
			
			return r;
		}

		public override bool Equals(Object o) => o is ReverseStats rs && Equals(rs);

		/// <summary>
		/// Hashes on rid only, which equal entries share; for example rid 2147483648 gives 1.
		/// </summary>
		public override int GetHashCode() => (int)(rid % int.MaxValue);

		protected ReverseStats(string message, StatsMoney money)
		{
			type         = Type.MANUAL;
			rid          = 0;
			this.message = message;
			this.money   = money;
		}

		protected ReverseStats()
		{
		}

		public bool textOnly => money == null || money.nil;

		public bool manual => type == Type.MANUAL;

		public T GetJson<T>() => JsonUtility.FromJson<T>(message);

		/// <summary>
		/// The string parameter shadows the type field, so this compares the JSON's "type" string;
		/// non-JSON or unparsable messages give false.
		/// </summary>
		public bool HasMessageOfType(string type)
		{
			try
			{
				if(!TextUtils.isJson(message))
					return false;

				return GetJson<ReverseStatsMessageTypeContainer>().type == type;
			}
			catch(Exception)
			{
				return false;
			}
		}
	}
	
	[Serializable]
	internal class ReverseStatsMessageTypeContainer
	{
		public string type;
	}
}
