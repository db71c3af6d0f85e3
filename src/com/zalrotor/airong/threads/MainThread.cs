/*
 * Lets any thread hand work to the main thread. invoke queues actions under a lock, and the
 * component's Update runs them all once a frame, then ticks SimpleTimer. initiate creates the
 * component, and setMainThread must be called from the main thread for isMainThread to answer true
 * there.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.zalrotor.airong.utils;
using UnityEngine;

namespace com.zalrotor.airong.threads {
    /// <summary>Runs queued work, and the timers, on the main thread once a frame.</summary>
    public class MainThread : MonoBehaviour {
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static Thread mainThread;

        public static MainThread component { get; private set; }

        public static void initiate() {
            // A second call finds the component and returns, so only one MainThread object is
            // made.
            if (component != null) return;
            var go = new GameObject("MainThread");
            DontDestroyOnLoad(go);
            component = go.AddComponent<MainThread>();
        }

        public static void setMainThread() {
            // Records whichever thread calls it. Until it is called, isMainThread returns false on
            // every thread.
            mainThread = Thread.CurrentThread;
        }

        public static bool isMainThread() => Thread.CurrentThread == mainThread;

        public static void invoke(Action action) {
            lock (queue) queue.Enqueue(action);
        }

        private void Update() {
            while (true) {
                Action action;
                // The lock is held only to take one action out. Actions therefore run outside it,
                // and one that calls invoke does not block, with its new action running in this
                // same drain.
                lock (queue) {
                    if (queue.Count == 0) break;
                    action = queue.Dequeue();
                }
                try {
                    action();
                } catch (Exception e) {
                    Utils.logError(e);
                }
            }
            // Timers tick after the queue is empty, once a frame.
            SimpleTimer.tick();
        }
    }
}
