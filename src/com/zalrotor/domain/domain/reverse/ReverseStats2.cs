/*
 * Reverse entry that stays pending until collected. It serializes a type byte, rid, message and
 * money, and ReadExternal reads them back in that same order. Locally created ones are MANUAL with
 * rid 0.
 */
using System;
using ucss.amf;
using com.zalrotor.airong.ds;
using com.zalrotor.airong.dp;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.utils;
using Type = System.Type;

namespace com.zalrotor.domain.domain.reverse
{
	public class ReverseStats2 : ReverseStats
	{
		internal override bool autocommit => false;

		public override string ToString() => $"ReverseStats2[money={money} type={type} rid={rid} textOnly={textOnly}]";

		private readonly BoolAsserter committed = new BoolAsserter();

		public ReverseStats2(string message, StatsMoney money) : base(message, money)
		{
		}

		public ReverseStats2()
		{
		}

		public override void ReadExternal(IDataInput input)
		{
			type    = (Type)input.ReadByte();
			rid     = input.ReadLong();
			message = input.Read<string>();
			money   = input.Read<StatsMoney>();
		}

		public override void WriteExternal(IDataOutput output)
		{
			output.WriteByte((byte)type);
			output.WriteLong(rid);
			output.Write(message);
			output.Write(money);
		}

		/// <summary>
		/// Collects the money through the factory, then lets the controller check that the entry is
		/// pending and send it unless manual, and returns the collectable form of the money.
		/// </summary>
		public StatsMoneySource commit()
		{
			Utils.log($"COLLECTING {this}");

			committed.produce();
			
			DomainContext.ME.factory.collectReverseStatsMoney(money);
			
			ReverseController.ME.commit(this);
			
			return money.toCollectable();
		}
	}
}
