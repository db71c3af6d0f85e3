/*
 * Keeps a locked, shared list of pending timers: each constructor adds itself, and tick fires
 * every timer whose due time has passed. A repeating timer reschedules from the moment it fires, a
 * one-shot removes itself before its callback runs, and a callback's exception is logged so the
 * rest still fire.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.airong.utils;
using UnityEngine;

namespace com.zalrotor.airong.threads {
    /// <summary>
    /// Calls back after interval milliseconds, once or repeatedly, on the main thread (MainThread
    /// ticks it). Relative to the last frame, it counts game time; otherwise real time.
    /// </summary>
    public class SimpleTimer {
        private static readonly List<SimpleTimer> timers = new List<SimpleTimer>();

        private readonly bool repeat;
        private readonly Action callback;
        private readonly bool isRelativeToLastFrame;
        private double due;

        public long interval { get; set; }

        public SimpleTimer(long interval, bool repeat, Action callback, bool isRelativeToLastFrame) {
            this.interval = interval;
            this.repeat = repeat;
            this.callback = callback;
            this.isRelativeToLastFrame = isRelativeToLastFrame;
            // interval is milliseconds but due is seconds: 1500 gives now() + 1.5.
            due = now() + interval / 1000.0;
            lock (timers) timers.Add(this);
        }

        public static SimpleTimer once(long interval, Action callback) => new SimpleTimer(interval, false, callback, true);

        public void dispose() {
            lock (timers) timers.Remove(this);
        }

        private double now() => isRelativeToLastFrame ? Time.time : Time.realtimeSinceStartup;

        internal static void tick() {
            SimpleTimer[] all;
            // Walks a copy, so callbacks may create or dispose timers meanwhile.
            lock (timers) all = timers.ToArray();
            foreach (var t in all) {
                if (t.now() < t.due) continue;
                // Counts from this tick: a 250 ms timer seen 40 ms late next fires 290 ms after
                // its first due time.
                if (t.repeat) t.due = t.now() + t.interval / 1000.0;
                else t.dispose();
                try {
                    t.callback();
                } catch (Exception e) {
                    Utils.logError(e);
                }
            }
        }
    }
}
