// Stand-in for the Unity engine: Color, Mathf and Random (does the real work; Random draws from System.Random).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float pR, float pG, float pB, float pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }

        public Color(float pR, float pG, float pB) : this(pR, pG, pB, 1f)
        {
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
    }

    public struct Mathf
    {
        public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
        public static int Min(int pA, int pB) { return pA < pB ? pA : pB; }
        public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }
        public static int Max(int pA, int pB) { return pA > pB ? pA : pB; }
        public static float Abs(float pValue) { return Math.Abs(pValue); }
        public static int Abs(int pValue) { return Math.Abs(pValue); }
        public static int FloorToInt(float pValue) { return (int)Math.Floor(pValue); }
        public static int CeilToInt(float pValue) { return (int)Math.Ceiling(pValue); }
        public static int RoundToInt(float pValue) { return (int)Math.Round(pValue); }

        public static float Min(params float[] pValues)
        {
            if (pValues.Length == 0)
            {
                return 0f;
            }
            float tMin = pValues[0];
            for (int i = 1; i < pValues.Length; i++)
            {
                if (pValues[i] < tMin)
                {
                    tMin = pValues[i];
                }
            }
            return tMin;
        }

        public static float Clamp(float pValue, float pMin, float pMax)
        {
            return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
        }

        public static int Clamp(int pValue, int pMin, int pMax)
        {
            return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
        }

        public static float Lerp(float pA, float pB, float pT)
        {
            return pA + (pB - pA) * Clamp(pT, 0f, 1f);
        }

        public static bool Approximately(float pA, float pB)
        {
            return Math.Abs(pB - pA) < Math.Max(1E-06f * Math.Max(Math.Abs(pA), Math.Abs(pB)), float.Epsilon * 8f);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Draws come from System.Random in this stub, so the numbers differ from those of Unity's
        /// own generator, and Unity's seeding and state members have no effect on them.
        /// </summary>
        private static readonly System.Random sRandom = new System.Random();

        // Unity's rule: minimum inclusive, maximum exclusive; the minimum when the range is empty.
        public static int Range(int pMinInclusive, int pMaxExclusive)
        {
            return pMaxExclusive <= pMinInclusive ? pMinInclusive : sRandom.Next(pMinInclusive, pMaxExclusive);
        }
    }
}
