// Stand-in for the Unity engine's yield instructions (UnityEngine): what coroutines wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int waitFrame, waitFixed;
        internal double waitUntil;
        internal Coroutine nested, waiter;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action activate;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// Unity calls a handler added after completion at once; here such a handler never runs.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            activate?.Invoke();
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double until = -1;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) => waitTime = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledNow + waitTime;
                // Ends the wait up to a microsecond early; Unity waits until the real time reaches
                // the target.
                if (Time.unscaledNow + 1e-6 < until) return true;
                until = -1;
                return false;
            }
        }
    }
}
