/*
 * Keeps the client's set of pending reverse stats. create adds locally made entries; execute adds
 * entries from server lists and removes committed ones; commit sends non-manual entries back.
 * Entries match by ReverseStats equality, and the HUD hears of each newly added one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.domain.reverse
{
	public class ReverseController : RemoteCommandRegister
	{
		private const bool LOG = false;
		
		public static readonly ReverseController ME = new ReverseController();
		
		private readonly HashSet<ReverseStats> pendingList = new HashSet<ReverseStats>();
		
		private ReverseController()
		{
		}

		public override Type[] getRegistrees() => new[]
		{
			typeof(ReverseStatsList),
			typeof(ReverseStatsCommitted)
		};

		public override void initiate()
		{
		}

		public void commit(ReverseStats stats)
		{
			Utils.log($"COMMITTING {stats}");

			// A commit for an entry that is not pending is only dumped for diagnostics, and
			// processing continues.
			if(!pendingList.Contains(stats))
				ZalrotorException.dump("cannot find reverse to commit",
					"STATS=\n" + stats
					+ "\nPENDING=\n" + CollectionsUtils.toString(pendingList));

			if(!stats.manual)
				LoginDataSource.ME.send(stats);
		}

		public void create(string message, StatsMoney money)
		{
			ReverseStats2 r = new ReverseStats2(message, money);

			Utils.log($"CREATING {r}");

			pendingList.Add(r);

			DomainContext.ME.hudServices.notifyReverseStats(r);
		}

		public override void execute(Dto dto)
		{
			switch(dto)
			{
				case ReverseStatsList list:
				{
					// HashSet.Add returns false for entries already pending, so only new ones
					// reach the HUD.
					list.list.Where(rs => pendingList.Add(rs)).ToList()
					    .ForEach(DomainContext.ME.hudServices.notifyReverseStats);
					
					// Autocommit entries such as ReverseStats1 are dropped right after
					// notification, so they never stay pending.
					pendingList.Where(rs => rs.autocommit).ToList().ForEach(rs => pendingList.Remove(rs));

					Utils.log("LIST=\n" + list +
						"\nPENDING=\n" + CollectionsUtils.toString(pendingList));
				} break;
				
				case ReverseStatsCommitted committed:
				{
					pendingList.Remove(committed.rstats);

					Utils.log("COMMITTED=\n" + committed.rstats +
						"\nPENDING=\n" + CollectionsUtils.toString(pendingList));
				} break;
				
				// Only the two types listed in getRegistrees are handled; anything else throws.
				default: throw new ZalrotorException();
			}
		}
	}
}
