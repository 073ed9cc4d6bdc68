// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): script lifecycle, coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started, live, pending;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine, null);

        public void StopCoroutine(IEnumerator routine) => EngineHost.StopRoutines(this, c => c.routine == routine);

        public void StopCoroutine(Coroutine routine) => EngineHost.StopRoutines(this, c => c == routine);

        public void StopCoroutine(string methodName) => EngineHost.StopRoutines(this, c => c.method == methodName);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
    }
}
