// Stand-in for the Unity engine: Transform and RectTransform (does the real work): the parent/child hierarchy, local
// and world position (parent position, scale and rotation about z applied; the game is 2D), scale, Euler angles,
// SetParent with or without keeping the world position. RectTransform: centred anchors and pivot, so
// anchoredPosition is localPosition's x/y and rect is sizeDelta centred on the pivot.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 mLocalPosition;
        internal Vector3 mLocalScale = Vector3.one;
        internal Vector3 mLocalEulerAngles;
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalEulerAngles; }
            set { mLocalEulerAngles = new Vector3(Repeat360(value.x), Repeat360(value.y), Repeat360(value.z)); }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }

        public void SetParent(Transform pParent, bool pWorldPositionStays = true)
        {
            if (ReferenceEquals(pParent, mParent))
            {
                return;
            }
            Vector3 tPosition = position;
            Vector3 tScale = LossyScale();
            float tAngle = WorldAngle();
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            else
            {
                Engine.RemoveRoot(mGameObject);
            }
            mParent = pParent;
            if (pParent != null)
            {
                pParent.mChildren.Add(this);
            }
            else
            {
                Engine.AddRoot(mGameObject);
            }
            if (pWorldPositionStays)
            {
                Vector3 tParentScale = pParent == null ? Vector3.one : pParent.LossyScale();
                mLocalScale = new Vector3(Divide(tScale.x, tParentScale.x), Divide(tScale.y, tParentScale.y), Divide(tScale.z, tParentScale.z));
                mLocalEulerAngles.z = Repeat360(tAngle - (pParent == null ? 0f : pParent.WorldAngle()));
                position = tPosition;
            }
            Engine.Refresh(mGameObject);
        }

        // Obsolete Unity overload: rotates about the axis by pAngle radians.
        [Obsolete("use Transform.Rotate instead.")]
        public void RotateAround(Vector3 pAxis, float pAngle)
        {
            float tLength = (float)Math.Sqrt(pAxis.x * pAxis.x + pAxis.y * pAxis.y + pAxis.z * pAxis.z);
            if (tLength > 0f)
            {
                localEulerAngles = mLocalEulerAngles + pAxis * (pAngle * 57.29578f / tLength);
            }
        }

        internal void CopyLocal(Transform pOther)
        {
            mLocalPosition = pOther.mLocalPosition;
            mLocalScale = pOther.mLocalScale;
            mLocalEulerAngles = pOther.mLocalEulerAngles;
            if (this is RectTransform tRect && pOther is RectTransform tOtherRect)
            {
                tRect.mSizeDelta = tOtherRect.mSizeDelta;
            }
        }

        internal Vector3 LossyScale()
        {
            Vector3 tScale = mParent == null ? Vector3.one : mParent.LossyScale();
            return new Vector3(tScale.x * mLocalScale.x, tScale.y * mLocalScale.y, tScale.z * mLocalScale.z);
        }

        private float WorldAngle()
        {
            return (mParent == null ? 0f : mParent.WorldAngle()) + mLocalEulerAngles.z;
        }

        private Vector3 TransformPoint(Vector3 pLocal)
        {
            // Only the z Euler angle turns child positions here. x and y angles are stored but
            // have no effect on positions or on what SetParent keeps, whereas Unity applies the
            // full 3D rotation.
            Vector3 tPoint = Rotate(new Vector3(pLocal.x * mLocalScale.x, pLocal.y * mLocalScale.y, pLocal.z * mLocalScale.z), mLocalEulerAngles.z) + mLocalPosition;
            return mParent == null ? tPoint : mParent.TransformPoint(tPoint);
        }

        private Vector3 InverseTransformPoint(Vector3 pWorld)
        {
            Vector3 tPoint = (mParent == null ? pWorld : mParent.InverseTransformPoint(pWorld)) - mLocalPosition;
            tPoint = Rotate(tPoint, -mLocalEulerAngles.z);
            return new Vector3(Divide(tPoint.x, mLocalScale.x), Divide(tPoint.y, mLocalScale.y), Divide(tPoint.z, mLocalScale.z));
        }

        private static Vector3 Rotate(Vector3 pPoint, float pDegrees)
        {
            if (pDegrees == 0f)
            {
                return pPoint;
            }
            double tRadians = pDegrees * Math.PI / 180.0;
            double tCos = Math.Cos(tRadians);
            double tSin = Math.Sin(tRadians);
            return new Vector3((float)(pPoint.x * tCos - pPoint.y * tSin), (float)(pPoint.x * tSin + pPoint.y * tCos), pPoint.z);
        }

        private static float Divide(float pValue, float pBy)
        {
            return pBy == 0f ? 0f : pValue / pBy;
        }

        private static float Repeat360(float pAngle)
        {
            float tAngle = pAngle % 360f;
            return tAngle < 0f ? tAngle + 360f : tAngle;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 mSizeDelta = new Vector2(100f, 100f);

        public Rect rect
        {
            get { return new Rect(-mSizeDelta.x / 2f, -mSizeDelta.y / 2f, mSizeDelta.x, mSizeDelta.y); }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(mLocalPosition.x, mLocalPosition.y); }
            set { mLocalPosition = new Vector3(value.x, value.y, mLocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return mSizeDelta; }
            set { mSizeDelta = value; }
        }
    }
}
