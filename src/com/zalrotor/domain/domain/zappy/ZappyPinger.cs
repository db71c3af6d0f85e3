/*
 * Drives chat polling with a back-off. On each timer tick dispatch lengthens the interval, and it
 * sends a poll only while pooling is on. Network events and ZappyController switch pooling, and
 * renew shortens the interval when activity arrives.
 */
using System;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.zap;
using com.zalrotor.domain.controllers;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.threads;

namespace com.zalrotor.domain.domain.zappy
{
	public class ZappyPinger : PingerService
	{
		public static readonly ZappyPinger				ME = new ZappyPinger();
		public static readonly long						MIN_INTERVAL = 1000;
		public static readonly long						MAX_INTERVAL = 30000;
		public static readonly long						INCREMENT_INTERVAL = 1000;

		bool 											pooling;

		public ZappyPinger() : base (5000)
		{ }

		public override void start()
		{
			base.start();

			// pooling starts false, so nothing is polled until resume runs.
			NetworkController.ME.NETWORK_DOWN				+= suspend;
			NetworkController.ME.NETWORK_UP					+= resume;
		}

		public void suspend()
		{
			pooling = false;
		}

		public void resume()
		{
			pooling = true;
		}

		public void renew()
		{
			timer.interval = MIN_INTERVAL;
		}

		protected override void dispatch()
		{
			// The interval grows by 1000 ms per tick up to 30000. Starting from 1000 it reaches
			// the cap after 29 ticks, and renew resets it to 1000.
			timer.interval = Math.Min(timer.interval + INCREMENT_INTERVAL, MAX_INTERVAL);
			if (pooling) ZappyController.ME.pool();
		}
	}
}
