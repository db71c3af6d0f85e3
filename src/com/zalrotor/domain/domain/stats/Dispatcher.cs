/*
 * Gathers local flag, counter, text and money-diff changes into pending batches and sends them
 * together when one shared timer fires. Each send records its type name as awaiting confirmation;
 * Ack events remove names, and when the list empties the lag state clears. Lag is checked only on
 * the next push: if confirmations have been outstanding for LAGGING_INTERVAL milliseconds, the
 * network is reported down once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.remoting;
using Debug = UnityEngine.Debug;

namespace com.zalrotor.domain.domain.stats
{
    public class Dispatcher
    {
        public static readonly Dispatcher ME = new Dispatcher(); // SINGLETON

        /// <summary>
        /// Batch window handed to SimpleTimer; LAGGING_INTERVAL is compared with Stopwatch
        /// milliseconds and is twice this value.
        /// </summary>
        const long INTERVAL = 1900;
        const long LAGGING_INTERVAL = 3800;
        private const bool LOG = false;

        private StatsFlags flags;
        private IFlagWrites iwrites;
        private List<SFlagWrite> swrites;
        private StatsDiffsBatch diffsBatch;
        private SimpleTimer timer;
        private bool lagging;

        private Dispatcher()
        {
            // Confirmations arrive as events, so pending entries clear independently of the send
            // timer.
            Ack.ACK += clearPendingDeliver;
        }

        private void tryDispatch()
        {
            // Example: a batch goes out at time 0 with no ack; a push at 4000 ms sees 4000 >=
            // 3800, sets lagging and notifies once, and stays quiet until every pending name is
            // acknowledged.
            if (
                pendingDelivers.Count > 0 
                && !lagging 
                && pendingDeliverStopwatch.IsRunning /* sent flag@IFlagWrite* */
                && pendingDeliverStopwatch.ElapsedMilliseconds >= LAGGING_INTERVAL
            )
            {
                lagging = true;
                Utils.log("LAGGING ON " + pendingDelivers);
                NetworkController.ME.notifyNetworkDown();
            }

            // Only one timer runs at a time, so pushes inside a window join the current batches
            // instead of restarting the countdown.
            if (timer == null)
                timer = new SimpleTimer(INTERVAL, false, OnTimeElapsed, isRelativeToLastFrame: true);
        }

        /// <summary>
        /// Type names, not instances, are tracked, so several unacknowledged sends of one type
        /// count as a single entry.
        /// </summary>
        private readonly List<string> pendingDelivers = new List<string>();
        private readonly Stopwatch pendingDeliverStopwatch = new Stopwatch();

        public bool isPendingDeliver(Type type)
        {
            return pendingDelivers.Contains(type.Name);
        }

        private void pushPendingDeliver(Type type)
        {
            if (!pendingDelivers.Contains(type.Name))
                pendingDelivers.Add(type.Name);
        }

        private void clearPendingDeliver(object sender, Ack.AckHandlerArgs e)
        {
            // An ack naming a type not in the list changes nothing; the stopwatch resets only when
            // the last entry goes.
            pendingDelivers.Remove(e.ack.acked);
            if (pendingDelivers.Count == 0)
            {
                pendingDeliverStopwatch.Stop();
                pendingDeliverStopwatch.Reset();
                if (lagging)
                {
                    lagging = false;
                    Utils.log("clearPendingDeliver LAGGING OFF");
                }
            }
        }

        private void OnTimeElapsed()
        {
            // STOP
            timer.dispose();
            // Clearing the field lets the next push create a fresh timer.
            timer = null;

            if (iwrites != null)
            {
                // The field is nulled before sending, so pushes made afterwards start a new batch
                // rather than altering the one being sent.
                var copy = iwrites;
                iwrites = null;
                pushPendingDeliver(typeof(IFlagWrites));
                LoginDataSource.ME?.send(copy);
            }

            if (flags != null)
            {
                var copy = flags;
                flags = null;
                pushPendingDeliver(typeof(StatsFlags));
                LoginDataSource.ME?.send(copy);
            }

            if (swrites != null)
            {
                var copy = swrites;
                swrites = null;

                foreach (var swrite in copy)
                {
                    pushPendingDeliver(typeof(SFlagWrite));
                    LoginDataSource.ME?.send(swrite);
                }
            }

            if (diffsBatch != null)
            {
                var copy = diffsBatch;
                diffsBatch = null;
                pushPendingDeliver(typeof(StatsDiffsBatch));
                LoginDataSource.ME?.send(copy);
            }
            
            // Start does not reset a running stopwatch, so elapsed time counts from the oldest
            // send still awaiting confirmation.
            pendingDeliverStopwatch.Start();
        }

        public void pushStatsDiffs(StatsDiffs diffs)
        {
            // When the factory setting turns these off, diffs are dropped, not queued.
            if (!DomainContext.ME.factory.shouldDispatchStatsDiffs)
                return;

            if (diffsBatch == null)
                diffsBatch = new StatsDiffsBatch();

            diffsBatch.Add(diffs);

            tryDispatch();
        }

        internal void ProduceFlag(int flag)
        {
            if (flags == null)
                flags = new StatsFlags();

            flags.produce(flag);
            tryDispatch();
        }

        internal void ConsumeFlag(int flag)
        {
            if (flags == null)
                flags = new StatsFlags();

            flags.remove(flag);
            tryDispatch();
        }

        internal void SetIFlag(int flag, int value)
        {
            if (iwrites == null)
                iwrites = new IFlagWrites();

            iwrites.push(new IFlagWrite(flag, value));
            tryDispatch();
        }

        internal void SetSFlag(int flag, string value)
        {
            if (swrites == null)
                swrites = new List<SFlagWrite>();

            swrites.Add(new SFlagWrite(flag, value));
            tryDispatch();
        }
    }
}
