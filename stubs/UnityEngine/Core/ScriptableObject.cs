// Stand-in for the Unity engine's ScriptableObject (UnityEngine): data assets created in code or loaded from Resources.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            EngineHost.Call(this, "Awake");
            EngineHost.Call(this, "OnEnable");
        }
    }
}
