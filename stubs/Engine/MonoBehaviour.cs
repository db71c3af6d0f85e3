// Stand-in for UnityEngine.MonoBehaviour: Invoke, InvokeRepeating, coroutines and the yield
// instructions. EngineHost plays them in its frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Invoke and InvokeRepeating only queue records in EngineHost.sInvokes, keyed by target and
    /// method name. A coroutine keeps a stack of nested enumerators, and Step runs it to its next
    /// yield and records what it waits for. Ready then tells the host's frame loop when to step it
    /// again.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted, mOnEnableCalled;
        internal List<Coroutine> mCoroutines = new List<Coroutine>();

        public void Invoke(string method, float time) => EngineHost.sInvokes.Add(new EngineHost.Invocation { target = this, method = method, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string method, float time, float rate) => EngineHost.sInvokes.Add(new EngineHost.Invocation { target = this, method = method, at = Time.time + time, repeat = rate });
        public void CancelInvoke() => EngineHost.sInvokes.RemoveAll(i => i.target == (object)this);
        public void CancelInvoke(string method) => EngineHost.sInvokes.RemoveAll(i => i.target == (object)this && i.method == method);
        public bool IsInvoking(string method) => EngineHost.sInvokes.Exists(i => i.target == (object)this && i.method == method);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            mCoroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string method) => StartCoroutine((IEnumerator)EngineHost.Send(this, method));
        public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; mCoroutines.Remove(c); } }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in mCoroutines.FindAll(c => c.Holds(routine))) StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (var c in mCoroutines) c.done = true; mCoroutines.Clear(); }
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// WaitForFixedUpdate matches no case in Coroutine.Step, so a routine that yields it resumes on
    /// the next frame like yield return null, whereas Unity resumes it after the next FixedUpdate.
    /// </summary>
    public class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> mPredicate;
        public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting => mPredicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour mOwner;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal bool done;
        internal float resumeAt;
        internal bool endOfFrame;
        internal Func<bool> waiting;
        internal int stepFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mStack.Push(routine); }
        internal bool Holds(IEnumerator r) => mStack.Contains(r);

        /// <summary>Runs the routine up to its next yield and reads what it waits for.</summary>
        internal void Step()
        {
            waiting = null; endOfFrame = false; resumeAt = 0; stepFrame = Time.frameCount;
            while (!done)
            {
                var top = mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; mStack.Clear(); }
                if (!more)
                {
                    if (mStack.Count > 0) mStack.Pop();
                    if (mStack.Count == 0) { done = true; mOwner.mCoroutines.Remove(this); }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: endOfFrame = true; return;
                    case Coroutine c: waiting = () => !c.done; return;
                    case AsyncOperation op: waiting = () => !op.isDone; return;
                    case CustomYieldInstruction y: waiting = () => y.keepWaiting; return;
                    case IEnumerator nested: mStack.Push(nested); continue;
                    default: return;
                }
            }
        }

        internal bool Ready(bool atEndOfFrame)
        {
            if (done || endOfFrame != atEndOfFrame || (!atEndOfFrame && stepFrame == Time.frameCount)) return false;
            if (waiting != null) return !waiting();
            return Time.time >= resumeAt;
        }
    }
}
