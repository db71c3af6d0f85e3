/*
 * Auto-committing reverse entry that reads only message and money; type and rid keep their
 * defaults, MANUAL and 0, so manual is true.
 */
using System;
using ucss.amf;
using com.zalrotor.airong.ds;
using com.zalrotor.airong.dp;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.utils;
using Type = System.Type;

namespace com.zalrotor.domain.domain.reverse
{
	public class ReverseStats1 : ReverseStats
	{
		internal override bool autocommit => true;

		public StatsMoney getMoney() => money;

		public override void ReadExternal(IDataInput input)
		{
			// No type byte or rid comes before these, unlike ReverseStats2.
			message = input.Read<string>();
			money   = input.Read<StatsMoney>();
		}
	}
}
