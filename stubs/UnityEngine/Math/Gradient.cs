// Stand-in for the Unity engine's Gradient, GradientColorKey and GradientAlphaKey (UnityEngine): blended colour ramps.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] color = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] alpha = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])color.Clone();
            set { color = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])alpha.Clone();
            set { alpha = Sorted(value, k => k.time); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            T[] copy = (T[])keys.Clone();
            Array.Sort(copy, (p, q) => time(p).CompareTo(time(q)));
            return copy;
        }

        /// <summary>
        /// Always blends between neighbouring keys; Unity's Gradient also has a mode property for
        /// fixed steps, which this stub lacks.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (color.Length > 0)
            {
                c = color[color.Length - 1].color;
                if (time <= color[0].time) c = color[0].color;
                else
                {
                    for (int i = 1; i < color.Length; i++)
                    {
                        if (time <= color[i].time)
                        {
                            float t = Mathf.InverseLerp(color[i - 1].time, color[i].time, time);
                            c = Color.Lerp(color[i - 1].color, color[i].color, t);
                            break;
                        }
                    }
                }
            }
            float a = 1f;
            if (alpha.Length > 0)
            {
                a = alpha[alpha.Length - 1].alpha;
                if (time <= alpha[0].time) a = alpha[0].alpha;
                else
                {
                    for (int i = 1; i < alpha.Length; i++)
                    {
                        if (time <= alpha[i].time)
                        {
                            a = Mathf.Lerp(alpha[i - 1].alpha, alpha[i].alpha, Mathf.InverseLerp(alpha[i - 1].time, alpha[i].time, time));
                            break;
                        }
                    }
                }
            }
            return new Color(c.r, c.g, c.b, a);
        }
    }
}
