// Stand-in for the Unity engine's Animator and legacy Animation (UnityEngine): they remember states, parameters and time, and move nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state, float normalizedTime, float length)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }

        public float length { get; }

        public bool IsName(string name)
        {
            return name == state || name == "Base Layer." + state;
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state = "";
        private float elapsed;
        private float mark;
        private float rate = 1f;
        private bool stopped;

        public float speed
        {
            get { return rate; }
            set
            {
                Fold();
                rate = value;
            }
        }

        /// <summary>
        /// Any name is accepted and becomes the current state, using a one-second clip when the
        /// controller has none by that name. Unity warns that the state could not be found and
        /// leaves the current state unchanged.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            bool restart = stateName != state;
            Fold();
            state = stateName;
            stopped = false;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                elapsed = normalizedTime * Clip().length;
            }
            else if (restart)
            {
                elapsed = 0f;
            }
        }

        /// <summary>
        /// The switch is instant, with no blend. The transition duration and layer are ignored, and
        /// a missing offset restarts the state from zero.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        public void Stop()
        {
            Fold();
            stopped = true;
        }

        /// <summary>
        /// A trigger is stored as a bool that stays true until ResetTrigger. There are no
        /// transitions to consume it, so it never clears by itself as it does in Unity.
        /// </summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Fold();
            float length = Clip().length;
            return new AnimatorStateInfo(state, length > 0f ? elapsed / length : 0f, length);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[] { new AnimatorClipInfo(Clip()) };
        }

        private void Fold()
        {
            if (!stopped)
            {
                elapsed += (Time.time - mark) * rate;
            }
            mark = Time.time;
        }

        // The clip of the current state: the controller's clip of that name, else a one-second clip named after the state.
        private AnimationClip Clip()
        {
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (clip != null && clip.name == state)
                    {
                        return clip;
                    }
                }
            }
            return new AnimationClip { name = state, length = 1f };
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private readonly List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>>();
        private string playing;
        private float started;

        public bool isPlaying
        {
            get
            {
                AnimationClip current = GetClip(playing);
                return current != null && Time.time - started < current.length;
            }
        }

        public void AddClip(AnimationClip added, string newName)
        {
            clips.RemoveAll(entry => entry.Key == newName);
            clips.Add(new KeyValuePair<string, AnimationClip>(newName, added));
            if (clip == null)
            {
                clip = added;
            }
        }

        public AnimationClip GetClip(string name)
        {
            foreach (KeyValuePair<string, AnimationClip> entry in clips)
            {
                if (entry.Key == name)
                {
                    return entry.Value;
                }
            }
            return null;
        }

        public bool Play(string animation)
        {
            if (GetClip(animation) == null)
            {
                return false;
            }
            playing = animation;
            started = Time.time;
            return true;
        }

        public void Stop()
        {
            playing = null;
        }
    }
}
