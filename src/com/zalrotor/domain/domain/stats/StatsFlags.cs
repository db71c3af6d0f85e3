/*
 * Tracks integer flags as produced or consumed, and each mutator moves a flag from one set to the
 * other. Both sets are written, but reading replaces only the produced set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ucss.amf;
using com.zalrotor.airong.ds;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.stats
{
	public class StatsFlags : RequestReplyDto
	{
		private readonly HashSet<int> consumes = new HashSet<int>();
		private HashSet<int> produces = new HashSet<int>();
		
		public override string ToString() => $"StatsFlags[{ListUtils.toString(produces.ToList())}:{ListUtils.toString(consumes.ToList())}]";

		public void forEach(Action<int> action)
		{
			produces.ToList().ForEach(action);
		}

		public bool contains(Flag flag) => contains(flag.flag);

		public bool contains(int flag) => produces.Contains(flag);

		/// <summary>
		/// set(f, false) goes through remove, not consume.
		/// </summary>
		public bool set(int flag, bool value) => value ? produce(flag) : remove(flag);

		/// <summary>
		/// Returns true only when the flag was not already produced; producing also clears any
		/// consumed mark.
		/// </summary>
		public bool produce(int flag)
		{
			if(!produces.Contains(flag))
			{
				produces.Add(flag);
				consumes.Remove(flag);
				return true;
			}

			return false;
		}

		public bool consume(int flag)
		{
			if(produces.Contains(flag))
			{
				produces.Remove(flag);
				consumes.Add(flag);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike consume, this marks a flag consumed even if it was never produced; it returns
		/// false only when the flag is already consumed.
		/// </summary>
		public bool remove(int flag)
		{
			if(!consumes.Contains(flag))
			{
				produces.Remove(flag);
				consumes.Add(flag);
				return true;
			}

			return false;
		}
		
		public override void WriteExternal(IDataOutput output)
		{
			output.WriteListInt(produces);
			output.WriteListInt(consumes);
		}

		public override void ReadExternal(IDataInput input)
		{
			produces = new HashSet<int>(input.ReadListInt());
		}
	}
}
