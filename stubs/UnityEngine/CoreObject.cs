// Stand-in for the Unity engine: the object model (does the real work). Object with Unity's null-aware ==,
// Instantiate (deep copy, see CoreInstantiate.cs), Destroy (at the end of the frame), DontDestroyOnLoad and
// FindObject(s)OfType over the live objects; Component, Behaviour, MonoBehaviour (coroutines, Invoke) and
// GameObject (components, SetActive with Awake/OnEnable/OnDisable, component lookups).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string mName;
        internal bool mDoomed;      // Destroy() was called: skipped by lookups, destroyed at the end of the frame
        internal bool mDestroyed;   // destroyed: compares == null

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return mName;
        }

        internal virtual void SetName(string pName)
        {
            mName = pName;
        }

        public static T Instantiate<T>(T pOriginal) where T : Object
        {
            return (T)Cloner.Clone(pOriginal, null, false);
        }

        public static T Instantiate<T>(T pOriginal, Transform pParent) where T : Object
        {
            return (T)Cloner.Clone(pOriginal, pParent, true);
        }

        public static void Destroy(Object pObject)
        {
            // Unity does not destroy the object until the end of the frame either, but this stub
            // also sets mDoomed at once, so the lookups below skip the object straight away.
            if (pObject == null || pObject.mDoomed)
            {
                return;
            }
            if (pObject is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            pObject.mDoomed = true;
            Engine.sDoomed.Add(pObject);
        }

        public static void DontDestroyOnLoad(Object pTarget)
        {
            // Unity logs a warning when the target is not a root GameObject or a component on one.
            // This stub logs nothing, walks up to the root and marks that root to be kept.
            GameObject tObject = pTarget as GameObject ?? (pTarget as Component)?.gameObject;
            if (tObject == null)
            {
                return;
            }
            Transform tRoot = tObject.transform;
            while (tRoot.mParent != null)
            {
                tRoot = tRoot.mParent;
            }
            tRoot.mGameObject.mKeep = true;
        }

        public static T FindObjectOfType<T>(bool pIncludeInactive = false) where T : Object
        {
            foreach (T tFound in Engine.Find<T>(pIncludeInactive))
            {
                return tFound;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>(bool pIncludeInactive = false) where T : Object
        {
            return new List<T>(Engine.Find<T>(pIncludeInactive)).ToArray();
        }

        internal static bool IsAlive(Object pObject)
        {
            return !ReferenceEquals(pObject, null) && !pObject.mDestroyed;
        }

        public static bool operator ==(Object pX, Object pY)
        {
            bool tX = IsAlive(pX);
            bool tY = IsAlive(pY);
            if (!tX || !tY)
            {
                return tX == tY;
            }
            return ReferenceEquals(pX, pY);
        }

        public static bool operator !=(Object pX, Object pY)
        {
            return !(pX == pY);
        }

        public static implicit operator bool(Object pObject)
        {
            return IsAlive(pObject);
        }

        public override bool Equals(object pOther)
        {
            return pOther is Object tOther ? this == tOther : pOther == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public Transform transform
        {
            get { return mGameObject.mTransform; }
        }

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        internal override string GetName()
        {
            return mGameObject != null ? mGameObject.mName : mName;
        }

        internal override void SetName(string pName)
        {
            if (mGameObject != null)
            {
                mGameObject.mName = pName;
            }
            else
            {
                mName = pName;
            }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool pIncludeInactive = false)
        {
            return mGameObject.GetComponentInChildren<T>(pIncludeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive = false)
        {
            return mGameObject.GetComponentsInChildren<T>(pIncludeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (this is MonoBehaviour tBehaviour)
                {
                    Engine.Sync(tBehaviour);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mEnabledSent;     // OnEnable sent and no OnDisable since: active and enabled
        internal bool mStarted;
        internal bool mStartQueued;
        internal Messages mMessages;
        internal Action mUpdate;
        internal Action mFixedUpdate;
        internal Action mLateUpdate;

        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            if (pRoutine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (mDestroyed || mGameObject == null || !mGameObject.mActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, pRoutine);
        }

        public void StopCoroutine(Coroutine pRoutine)
        {
            if (!ReferenceEquals(pRoutine, null))
            {
                pRoutine.mDone = true;
            }
        }

        public void Invoke(string pMethodName, float pTime)
        {
            Engine.sInvokes.Add(new Engine.PendingInvoke { mBehaviour = this, mMethod = pMethodName, mDue = Engine.sTime + Math.Max(0f, pTime), mFrame = Engine.sFrame });
        }

        public static void print(object pMessage)
        {
            Debug.Log(pMessage);
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform mTransform;
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mActiveInHierarchy;   // live (not an asset, not destroyed) and active with all its parents
        internal bool mAsset;               // part of a prefab (Engine.NewPrefab): no messages, not found
        internal bool mPrefabRoot;
        internal bool mKeep;                // DontDestroyOnLoad

        public GameObject(string pName, params Type[] pComponents)
        {
            mName = pName;
            bool tRect = pComponents != null && Array.IndexOf(pComponents, typeof(RectTransform)) >= 0;
            AttachTransform(tRect ? new RectTransform() : new Transform());
            Engine.AddRoot(this);
            Engine.Refresh(this);
            if (pComponents != null)
            {
                foreach (Type tType in pComponents)
                {
                    if (tType != typeof(Transform) && tType != typeof(RectTransform))
                    {
                        AddComponent(tType);
                    }
                }
            }
        }

        // A GameObject outside the scene: for prefabs and for Instantiate's copies (registered by the caller).
        private GameObject(string pName, bool pDetached)
        {
            mName = pName;
        }

        internal static GameObject CreateDetached(string pName, Transform pTransform)
        {
            GameObject tObject = new GameObject(pName, true);
            tObject.AttachTransform(pTransform);
            return tObject;
        }

        private void AttachTransform(Transform pTransform)
        {
            pTransform.mGameObject = this;
            mTransform = pTransform;
            mComponents.Insert(0, pTransform);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return mActiveInHierarchy; }
        }

        public void SetActive(bool pValue)
        {
            if (mActiveSelf == pValue)
            {
                return;
            }
            mActiveSelf = pValue;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type pType)
        {
            if (pType == typeof(Transform))
            {
                return mTransform;
            }
            if (pType == typeof(RectTransform))
            {
                return mTransform as RectTransform ?? ReplaceTransform();
            }
            Component tComponent = (Component)Activator.CreateInstance(pType, true);
            tComponent.mGameObject = this;
            mComponents.Add(tComponent);
            Engine.Register(tComponent);
            return tComponent;
        }

        private RectTransform ReplaceTransform()
        {
            Transform tOld = mTransform;
            RectTransform tNew = new RectTransform();
            tNew.CopyLocal(tOld);
            tNew.mParent = tOld.mParent;
            tNew.mChildren.AddRange(tOld.mChildren);
            foreach (Transform tChild in tNew.mChildren)
            {
                tChild.mParent = tNew;
            }
            if (tOld.mParent != null)
            {
                tOld.mParent.mChildren[tOld.mParent.mChildren.IndexOf(tOld)] = tNew;
            }
            tNew.mGameObject = this;
            mTransform = tNew;
            mComponents[0] = tNew;
            tOld.mDestroyed = true;
            return tNew;
        }

        public T GetComponent<T>()
        {
            foreach (Component tComponent in mComponents)
            {
                // A component passed to Destroy is skipped here from that call on. Unity still
                // returns it until it is actually destroyed at the end of the frame.
                if (!tComponent.mDoomed && tComponent is T tFound)
                {
                    return tFound;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool pIncludeInactive = false)
        {
            List<T> tFound = new List<T>();
            Collect(this, ActiveChain(), pIncludeInactive, tFound, true);
            return tFound.Count > 0 ? tFound[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive = false)
        {
            List<T> tFound = new List<T>();
            Collect(this, ActiveChain(), pIncludeInactive, tFound, false);
            return tFound.ToArray();
        }

        // Active with all its parents (also for prefab assets, whose activeInHierarchy is false).
        private bool ActiveChain()
        {
            for (Transform tAt = mTransform; tAt != null; tAt = tAt.mParent)
            {
                if (!tAt.mGameObject.mActiveSelf)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Collect<T>(GameObject pObject, bool pActive, bool pIncludeInactive, List<T> pFound, bool pFirstOnly)
        {
            // A GameObject or component passed to Destroy drops out of these searches at once. In
            // Unity it is still found for the rest of the frame.
            if (pObject.mDoomed || (!pActive && !pIncludeInactive))
            {
                return false;
            }
            foreach (Component tComponent in pObject.mComponents)
            {
                if (!tComponent.mDoomed && tComponent is T tFound)
                {
                    pFound.Add(tFound);
                    if (pFirstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                GameObject tChildObject = tChild.mGameObject;
                if (Collect(tChildObject, pActive && tChildObject.mActiveSelf, pIncludeInactive, pFound, pFirstOnly))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
