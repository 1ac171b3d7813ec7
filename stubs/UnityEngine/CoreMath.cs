// Stand-in for the Unity engine: Vector2, Vector3, Quaternion and Rect (the value types the scripts use; plain math,
// Unity's approximate == on vectors).
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Vector2 here has no == or != operator, unlike Unity, whose Vector2 compares two vectors
    /// approximately; code that compares Vector2 values with == would not compile against this
    /// stub.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float pX, float pY)
        {
            x = pX;
            y = pY;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 operator +(Vector2 pA, Vector2 pB)
        {
            return new Vector2(pA.x + pB.x, pA.y + pB.y);
        }

        public static Vector2 operator -(Vector2 pA, Vector2 pB)
        {
            return new Vector2(pA.x - pB.x, pA.y - pB.y);
        }

        public static implicit operator Vector3(Vector2 pV)
        {
            return new Vector3(pV.x, pV.y, 0f);
        }

        public static implicit operator Vector2(Vector3 pV)
        {
            return new Vector2(pV.x, pV.y);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float pX, float pY)
        {
            x = pX;
            y = pY;
            z = 0f;
        }

        public Vector3(float pX, float pY, float pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public static Vector3 operator +(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
        }

        public static Vector3 operator -(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
        }

        public static Vector3 operator *(Vector3 pA, float pD)
        {
            return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
        }

        public static Vector3 operator *(float pD, Vector3 pA)
        {
            return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
        }

        public static Vector3 operator /(Vector3 pA, float pD)
        {
            return new Vector3(pA.x / pD, pA.y / pD, pA.z / pD);
        }

        public static bool operator ==(Vector3 pLhs, Vector3 pRhs)
        {
            float tX = pLhs.x - pRhs.x;
            float tY = pLhs.y - pRhs.y;
            float tZ = pLhs.z - pRhs.z;
            return tX * tX + tY * tY + tZ * tZ < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 pLhs, Vector3 pRhs)
        {
            return !(pLhs == pRhs);
        }

        public override bool Equals(object pOther)
        {
            return pOther is Vector3 tOther && x.Equals(tOther.x) && y.Equals(tOther.y) && z.Equals(tOther.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1f }; }
        }
    }

    [Serializable]
    public struct Rect
    {
        private float mXMin;
        private float mYMin;
        private float mWidth;
        private float mHeight;

        public Rect(float pX, float pY, float pWidth, float pHeight)
        {
            mXMin = pX;
            mYMin = pY;
            mWidth = pWidth;
            mHeight = pHeight;
        }

        // Setting min keeps max, setting max keeps min (as in Unity).
        public Vector2 min
        {
            get { return new Vector2(mXMin, mYMin); }
            set
            {
                Vector2 tMax = max;
                mXMin = value.x;
                mYMin = value.y;
                mWidth = tMax.x - value.x;
                mHeight = tMax.y - value.y;
            }
        }

        public Vector2 max
        {
            get { return new Vector2(mXMin + mWidth, mYMin + mHeight); }
            set
            {
                mWidth = value.x - mXMin;
                mHeight = value.y - mYMin;
            }
        }
    }
}
