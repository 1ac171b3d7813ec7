// Stand-in for the Unity engine: the player loop (does the real work). Engine (non-Unity, used by the host, the
// plug-in stand-ins and the tests): frames of 1/60 s with Start, FixedUpdate every 0.02 s, Update, coroutines,
// Invoke, LateUpdate and deferred Destroy; messages called by name like Unity (most-derived declaration first,
// private too); Awake/OnEnable/OnDisable on activation; the scene registry and loading; prefabs. Also Time, Input,
// KeyCode, the yield instructions and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("IDLESHOP_DATA") is string tPath && tPath.Length > 0 ? tPath : Path.GetFullPath("savedata");
        public static bool QuitRequested;
        public static event Action OnFrame;
        public static event Action OnReset;

        internal sealed class PendingInvoke
        {
            internal MonoBehaviour mBehaviour;
            internal string mMethod;
            internal double mDue;
            internal int mFrame;
        }

        private const int UnitsPerFrame = 5;    // time is counted in 1/300 s: a frame is 5, a fixed step 6
        private const int UnitsPerFixed = 6;

        internal static readonly List<GameObject> sRoots = new List<GameObject>();       // live roots, creation order
        internal static readonly List<MonoBehaviour> sAll = new List<MonoBehaviour>();   // awoken, not destroyed
        internal static readonly List<Camera> sCameras = new List<Camera>();
        internal static readonly List<Object> sDoomed = new List<Object>();
        internal static readonly List<PendingInvoke> sInvokes = new List<PendingInvoke>();
        private static readonly List<MonoBehaviour> sStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> sRoutines = new List<Coroutine>();
        private static readonly Dictionary<int, Action> sScenes = new Dictionary<int, Action>();
        private static readonly HashSet<KeyCode> sKeysNext = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        internal static bool sBuilding;
        internal static int sFrame;
        internal static double sTime;
        private static long sUnits;
        private static long sFixedUnits;
        private static int sPendingScene = -1;
        private static AsyncOperation sPendingOperation;

        public static void RegisterScene(int pIndex, Action pBuild)
        {
            sScenes[pIndex] = pBuild;
        }

        public static void LoadScene(int pIndex)
        {
            if (!sScenes.TryGetValue(pIndex, out Action tBuild))
            {
                throw new ArgumentException("Scene with build index " + pIndex + " is not registered");
            }
            foreach (GameObject tRoot in sRoots.ToArray())
            {
                if (!tRoot.mKeep)
                {
                    DestroyNow(tRoot);
                }
            }
            bool tWasBuilding = sBuilding;
            sBuilding = true;
            try
            {
                tBuild();
            }
            finally
            {
                sBuilding = tWasBuilding;
            }
            foreach (GameObject tRoot in sRoots.ToArray())
            {
                Refresh(tRoot);
            }
            sAll.RemoveAll(pBehaviour => pBehaviour.mDestroyed);
        }

        public static void Frame()
        {
            sFrame++;
            sUnits += UnitsPerFrame;
            sTime = sUnits / 300.0;
            Time.time = (float)sTime;
            // Every frame lasts exactly 1/60 s, unlike Unity's measured frame time. Time is
            // counted in 1/300 s, 5 units a frame and 6 a fixed step, so FixedUpdate runs on five
            // frames in six: none on frame 1, then once on each of frames 2 to 6.
            Time.deltaTime = 1f / 60f;
            sKeysDown.Clear();
            sKeysDown.UnionWith(sKeysNext);
            sKeysNext.Clear();

            RunStarts();
            sFixedUnits += UnitsPerFrame;
            while (sFixedUnits >= UnitsPerFixed)
            {
                sFixedUnits -= UnitsPerFixed;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour tBehaviour in sAll.ToArray())
                {
                    if (tBehaviour.mFixedUpdate != null && Runs(tBehaviour))
                    {
                        Call(tBehaviour.mFixedUpdate);
                    }
                }
            }
            Time.deltaTime = 1f / 60f;
            foreach (MonoBehaviour tBehaviour in sAll.ToArray())
            {
                if (tBehaviour.mUpdate != null && Runs(tBehaviour))
                {
                    Call(tBehaviour.mUpdate);
                }
            }
            RunRoutines();
            RunInvokes();
            if (OnFrame != null)
            {
                foreach (Action tHandler in OnFrame.GetInvocationList())
                {
                    Call(tHandler);
                }
            }
            foreach (MonoBehaviour tBehaviour in sAll.ToArray())
            {
                if (tBehaviour.mLateUpdate != null && Runs(tBehaviour))
                {
                    Call(tBehaviour.mLateUpdate);
                }
            }
            while (sDoomed.Count > 0)
            {
                Object[] tDoomed = sDoomed.ToArray();
                sDoomed.Clear();
                foreach (Object tObject in tDoomed)
                {
                    DestroyNow(tObject);
                }
            }
            if (sPendingScene >= 0)
            {
                int tScene = sPendingScene;
                AsyncOperation tOperation = sPendingOperation;
                sPendingScene = -1;
                sPendingOperation = null;
                LoadScene(tScene);
                tOperation.isDone = true;
            }
            sAll.RemoveAll(pBehaviour => pBehaviour.mDestroyed);
            sCameras.RemoveAll(pCamera => pCamera.mDestroyed);
        }

        public static void Run(float pSeconds)
        {
            int tFrames = (int)Math.Ceiling(pSeconds * 60.0 - 1e-4);
            for (int i = 0; i < tFrames; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode pKey)
        {
            sKeysNext.Add(pKey);
        }

        public static void SetFocus(bool pFocus)
        {
            Broadcast(pTable => pTable.OnApplicationFocus, new object[] { pFocus });
        }

        public static void SendMessage(GameObject pObject, string pMessage)
        {
            foreach (Component tComponent in pObject.mComponents.ToArray())
            {
                if (tComponent is MonoBehaviour tBehaviour && !tBehaviour.mDestroyed)
                {
                    Call(tBehaviour, Messages.Of(tBehaviour.GetType()).Named(pMessage), null);
                }
            }
        }

        public static IEnumerable<GameObject> LiveObjects
        {
            get
            {
                List<GameObject> tObjects = new List<GameObject>();
                foreach (GameObject tRoot in sRoots)
                {
                    AddTree(tRoot, tObjects);
                }
                return tObjects;
            }
        }

        public static GameObject NewPrefab(string pName, params Type[] pComponents)
        {
            bool tRect = pComponents != null && Array.IndexOf(pComponents, typeof(RectTransform)) >= 0;
            GameObject tPrefab = GameObject.CreateDetached(pName, tRect ? new RectTransform() : new Transform());
            tPrefab.mPrefabRoot = true;
            tPrefab.mAsset = true;
            if (pComponents != null)
            {
                foreach (Type tType in pComponents)
                {
                    tPrefab.AddComponent(tType);
                }
            }
            return tPrefab;
        }

        public static void Reset()
        {
            sBuilding = false;
            foreach (GameObject tRoot in sRoots.ToArray())
            {
                DestroyNow(tRoot);
            }
            foreach (Object tObject in sDoomed)
            {
                tObject.mDestroyed = true;
            }
            sRoots.Clear();
            sAll.Clear();
            sCameras.Clear();
            sDoomed.Clear();
            sInvokes.Clear();
            sStarts.Clear();
            sRoutines.Clear();
            sKeysNext.Clear();
            sKeysDown.Clear();
            sFrame = 0;
            sTime = 0.0;
            sUnits = 0;
            sFixedUnits = 0;
            Time.time = 0f;
            Time.deltaTime = 1f / 60f;
            sPendingScene = -1;
            sPendingOperation = null;
            QuitRequested = false;
            OnReset?.Invoke();
        }

        // ---- scene loading, quit ----

        internal static AsyncOperation LoadSceneAsync(int pIndex)
        {
            if (!sScenes.ContainsKey(pIndex))
            {
                throw new ArgumentException("Scene with build index " + pIndex + " is not registered");
            }
            if (sPendingOperation != null)
            {
                sPendingOperation.isDone = true;
            }
            sPendingScene = pIndex;
            sPendingOperation = new AsyncOperation();
            return sPendingOperation;
        }

        internal static void Broadcast(Func<Messages, MethodInfo> pMessage, object[] pArguments)
        {
            foreach (MonoBehaviour tBehaviour in sAll.ToArray())
            {
                if (!tBehaviour.mDestroyed && tBehaviour.mGameObject.mActiveInHierarchy)
                {
                    Call(tBehaviour, pMessage(tBehaviour.mMessages), pArguments);
                }
            }
        }

        // ---- the hierarchy and the life cycle ----

        internal static void AddRoot(GameObject pObject)
        {
            if (!pObject.mPrefabRoot && !pObject.mDestroyed)
            {
                sRoots.Add(pObject);
            }
        }

        internal static void RemoveRoot(GameObject pObject)
        {
            sRoots.Remove(pObject);
        }

        private static void AddTree(GameObject pObject, List<GameObject> pObjects)
        {
            if (pObject.mDoomed || pObject.mDestroyed || pObject.mAsset)
            {
                return;
            }
            pObjects.Add(pObject);
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                AddTree(tChild.mGameObject, pObjects);
            }
        }

        // Live objects depth-first, walked lazily (FindObjectOfType stops at the first match).
        internal static IEnumerable<T> Find<T>(bool pIncludeInactive)
        {
            Stack<GameObject> tStack = new Stack<GameObject>();
            for (int i = sRoots.Count - 1; i >= 0; i--)
            {
                tStack.Push(sRoots[i]);
            }
            while (tStack.Count > 0)
            {
                GameObject tObject = tStack.Pop();
                if (tObject.mDoomed || tObject.mDestroyed || tObject.mAsset)
                {
                    continue;
                }
                List<Transform> tChildren = tObject.mTransform.mChildren;
                for (int i = tChildren.Count - 1; i >= 0; i--)
                {
                    tStack.Push(tChildren[i].mGameObject);
                }
                if (!pIncludeInactive && !tObject.mActiveInHierarchy)
                {
                    continue;
                }
                if (tObject is T tFoundObject)
                {
                    yield return tFoundObject;
                }
                foreach (Component tComponent in tObject.mComponents)
                {
                    if (!tComponent.mDoomed && tComponent is T tFound)
                    {
                        yield return tFound;
                    }
                }
            }
        }

        // A component just added to a GameObject.
        internal static void Register(Component pComponent)
        {
            if (pComponent is Camera tCamera)
            {
                sCameras.Add(tCamera);
            }
            if (pComponent is MonoBehaviour tBehaviour)
            {
                Sync(tBehaviour);
            }
        }

        // Works out activeInHierarchy (and asset-ness) of the object and its children, then sends the messages that
        // the new state calls for (none while a scene is being built: they come after the builder returns).
        internal static void Refresh(GameObject pObject)
        {
            Transform tParent = pObject.mTransform.mParent;
            bool tParentActive = tParent == null || tParent.mGameObject.mActiveInHierarchy;
            bool tParentAsset = tParent != null && tParent.mGameObject.mAsset;
            List<MonoBehaviour> tBehaviours = sBuilding ? null : new List<MonoBehaviour>();
            SetFlags(pObject, tParentActive, tParentAsset, tBehaviours);
            if (tBehaviours != null)
            {
                foreach (MonoBehaviour tBehaviour in tBehaviours)
                {
                    Sync(tBehaviour);
                }
            }
        }

        private static void SetFlags(GameObject pObject, bool pParentActive, bool pParentAsset, List<MonoBehaviour> pBehaviours)
        {
            pObject.mAsset = pParentAsset || pObject.mPrefabRoot;
            pObject.mActiveInHierarchy = pParentActive && pObject.mActiveSelf && !pObject.mAsset && !pObject.mDestroyed;
            if (pBehaviours != null)
            {
                foreach (Component tComponent in pObject.mComponents)
                {
                    if (tComponent is MonoBehaviour tBehaviour)
                    {
                        pBehaviours.Add(tBehaviour);
                    }
                }
            }
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                SetFlags(tChild.mGameObject, pObject.mActiveInHierarchy, pObject.mAsset, pBehaviours);
            }
        }

        // Sends Awake / OnEnable / OnDisable as the behaviour's current state calls for.
        internal static void Sync(MonoBehaviour pBehaviour)
        {
            if (pBehaviour.mDestroyed || sBuilding)
            {
                return;
            }
            GameObject tObject = pBehaviour.mGameObject;
            if (!tObject.mActiveInHierarchy)
            {
                if (pBehaviour.mEnabledSent)
                {
                    pBehaviour.mEnabledSent = false;
                    Call(pBehaviour, pBehaviour.mMessages.OnDisable, null);
                }
                StopRoutines(pBehaviour);
                return;
            }
            if (!pBehaviour.mAwoken)
            {
                pBehaviour.mAwoken = true;
                Messages tTable = Messages.Of(pBehaviour.GetType());
                pBehaviour.mMessages = tTable;
                pBehaviour.mUpdate = Bind(pBehaviour, tTable.Update);
                pBehaviour.mFixedUpdate = Bind(pBehaviour, tTable.FixedUpdate);
                pBehaviour.mLateUpdate = Bind(pBehaviour, tTable.LateUpdate);
                sAll.Add(pBehaviour);
                Call(pBehaviour, tTable.Awake, null);
                if (pBehaviour.mDestroyed)
                {
                    return;
                }
            }
            bool tWanted = tObject.mActiveInHierarchy && pBehaviour.mEnabled;
            if (tWanted && !pBehaviour.mEnabledSent)
            {
                pBehaviour.mEnabledSent = true;
                if (!pBehaviour.mStarted && !pBehaviour.mStartQueued)
                {
                    pBehaviour.mStartQueued = true;
                    sStarts.Add(pBehaviour);
                }
                Call(pBehaviour, pBehaviour.mMessages.OnEnable, null);
            }
            else if (!tWanted && pBehaviour.mEnabledSent)
            {
                pBehaviour.mEnabledSent = false;
                Call(pBehaviour, pBehaviour.mMessages.OnDisable, null);
            }
        }

        private static bool Runs(MonoBehaviour pBehaviour)
        {
            return pBehaviour.mEnabledSent && pBehaviour.mStarted && !pBehaviour.mDestroyed;
        }

        private static void RunStarts()
        {
            while (sStarts.Count > 0)
            {
                MonoBehaviour[] tStarts = sStarts.ToArray();
                sStarts.Clear();
                foreach (MonoBehaviour tBehaviour in tStarts)
                {
                    tBehaviour.mStartQueued = false;
                    if (tBehaviour.mDestroyed || tBehaviour.mStarted || !tBehaviour.mEnabledSent)
                    {
                        continue;
                    }
                    tBehaviour.mStarted = true;
                    Call(tBehaviour, tBehaviour.mMessages.Start, null);
                }
            }
        }

        private static void DestroyNow(Object pObject)
        {
            if (pObject.mDestroyed)
            {
                return;
            }
            pObject.mDoomed = true;
            if (pObject is GameObject tObject)
            {
                Transform tParent = tObject.mTransform.mParent;
                if (tParent != null)
                {
                    tParent.mChildren.Remove(tObject.mTransform);
                }
                else
                {
                    RemoveRoot(tObject);
                }
                List<GameObject> tTree = new List<GameObject>();
                CollectTree(tObject, tTree);
                foreach (GameObject tPart in tTree)
                {
                    foreach (Component tComponent in tPart.mComponents.ToArray())
                    {
                        if (tComponent is MonoBehaviour tBehaviour && tBehaviour.mEnabledSent)
                        {
                            tBehaviour.mEnabledSent = false;
                            Call(tBehaviour, tBehaviour.mMessages.OnDisable, null);
                        }
                    }
                }
                foreach (GameObject tPart in tTree)
                {
                    foreach (Component tComponent in tPart.mComponents.ToArray())
                    {
                        DestroyComponent(tComponent);
                    }
                    tPart.mActiveInHierarchy = false;
                    tPart.mDoomed = true;
                    tPart.mDestroyed = true;
                }
            }
            else if (pObject is Component tComponent)
            {
                tComponent.mGameObject.mComponents.Remove(tComponent);
                DestroyComponent(tComponent);
            }
            else
            {
                pObject.mDestroyed = true;
            }
        }

        private static void CollectTree(GameObject pObject, List<GameObject> pTree)
        {
            pTree.Add(pObject);
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                CollectTree(tChild.mGameObject, pTree);
            }
        }

        private static void DestroyComponent(Component pComponent)
        {
            if (pComponent is MonoBehaviour tBehaviour)
            {
                if (tBehaviour.mEnabledSent)
                {
                    tBehaviour.mEnabledSent = false;
                    Call(tBehaviour, tBehaviour.mMessages.OnDisable, null);
                }
                if (tBehaviour.mAwoken)
                {
                    Call(tBehaviour, tBehaviour.mMessages.OnDestroy, null);
                }
            }
            pComponent.mDoomed = true;
            pComponent.mDestroyed = true;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartRoutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            Coroutine tRoutine = new Coroutine(pOwner, pRoutine);
            tRoutine.Step();
            if (!tRoutine.mDone)
            {
                sRoutines.Add(tRoutine);
            }
            return tRoutine;
        }

        private static void StopRoutines(MonoBehaviour pOwner)
        {
            foreach (Coroutine tRoutine in sRoutines)
            {
                if (tRoutine.mOwner == pOwner)
                {
                    tRoutine.mDone = true;
                }
            }
        }

        private static void RunRoutines()
        {
            foreach (Coroutine tRoutine in sRoutines.ToArray())
            {
                if (tRoutine.mOwner.mDestroyed)
                {
                    tRoutine.mDone = true;
                }
                if (!tRoutine.mDone && tRoutine.Ready())
                {
                    tRoutine.Step();
                }
            }
            sRoutines.RemoveAll(pRoutine => pRoutine.mDone);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke tInvoke in sInvokes.ToArray())
            {
                if (tInvoke.mBehaviour.mDestroyed)
                {
                    sInvokes.Remove(tInvoke);
                }
                else if (sFrame > tInvoke.mFrame && sTime >= tInvoke.mDue - 1e-6)
                {
                    sInvokes.Remove(tInvoke);
                    MethodInfo tMethod = Messages.Of(tInvoke.mBehaviour.GetType()).Named(tInvoke.mMethod);
                    if (tMethod == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + tInvoke.mBehaviour.GetType().Name + "." + tInvoke.mMethod + " couldn't be called.");
                    }
                    Call(tInvoke.mBehaviour, tMethod, null);
                }
            }
        }

        // ---- calling the scripts (an exception is printed and the loop goes on, as in Unity) ----

        private static Action Bind(MonoBehaviour pBehaviour, MethodInfo pMethod)
        {
            if (pMethod == null)
            {
                return null;
            }
            if (pMethod.ReturnType == typeof(void))
            {
                return (Action)Delegate.CreateDelegate(typeof(Action), pBehaviour, pMethod);
            }
            return () => Call(pBehaviour, pMethod, null);
        }

        internal static void Call(MonoBehaviour pBehaviour, MethodInfo pMethod, object[] pArguments)
        {
            if (pMethod == null)
            {
                return;
            }
            try
            {
                object tResult = pMethod.Invoke(pBehaviour, BindingFlags.DoNotWrapExceptions, null, pArguments, null);
                if (tResult is IEnumerator tRoutine)
                {
                    pBehaviour.StartCoroutine(tRoutine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        private static void Call(Action pAction)
        {
            try
            {
                pAction();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception pException)
        {
            Console.Error.WriteLine("[Exception] " + pException);
        }
    }

    // The messages of a script type, looked up once: the most-derived declaration of the name wins (private,
    // hidden by `new` or virtual alike).
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> sTables = new Dictionary<Type, Messages>();
        private readonly Type mType;
        private readonly Dictionary<string, MethodInfo> mNamed = new Dictionary<string, MethodInfo>();
        internal readonly MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus, OnApplicationQuit;

        private Messages(Type pType)
        {
            mType = pType;
            Awake = Find(pType, "Awake", 0);
            OnEnable = Find(pType, "OnEnable", 0);
            Start = Find(pType, "Start", 0);
            Update = Find(pType, "Update", 0);
            FixedUpdate = Find(pType, "FixedUpdate", 0);
            LateUpdate = Find(pType, "LateUpdate", 0);
            OnDisable = Find(pType, "OnDisable", 0);
            OnDestroy = Find(pType, "OnDestroy", 0);
            OnApplicationFocus = Find(pType, "OnApplicationFocus", 1);
            OnApplicationQuit = Find(pType, "OnApplicationQuit", 0);
        }

        internal static Messages Of(Type pType)
        {
            if (!sTables.TryGetValue(pType, out Messages tTable))
            {
                tTable = new Messages(pType);
                sTables[pType] = tTable;
            }
            return tTable;
        }

        internal MethodInfo Named(string pName)
        {
            if (!mNamed.TryGetValue(pName, out MethodInfo tMethod))
            {
                tMethod = Find(mType, pName, 0);
                mNamed[pName] = tMethod;
            }
            return tMethod;
        }

        private static MethodInfo Find(Type pType, string pName, int pParameters)
        {
            for (Type tType = pType; tType != null && tType != typeof(MonoBehaviour); tType = tType.BaseType)
            {
                foreach (MethodInfo tMethod in tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (tMethod.Name == pName && !tMethod.ContainsGenericParameters && tMethod.GetParameters().Length == pParameters)
                    {
                        return tMethod;
                    }
                }
            }
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float time { get; internal set; }

        public static float fixedDeltaTime
        {
            // Fixed at 0.02 s and read-only, unlike Unity where it can be set.
            get { return 0.02f; }
        }
    }

    /// <summary>
    /// Only None and Escape exist here; Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode pKey)
        {
            // True only during the frame after Engine.PressKey, not read from a real keyboard as
            // in Unity.
            return Engine.sKeysDown.Contains(pKey);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float pSeconds)
        {
            mSeconds = pSeconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone exists here; Unity's AsyncOperation also has progress, allowSceneActivation
        /// and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal bool mDone;
        private object mWait;
        private int mWaitFrame;
        private Coroutine mWaiter;      // the coroutine that yielded this one: resumed as soon as this one ends
        private double mDue;

        internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            mOwner = pOwner;
            mStack.Push(pRoutine);
        }

        internal bool Ready()
        {
            if (Engine.sFrame <= mWaitFrame)
            {
                return false;
            }
            if (mWait is WaitForSeconds)
            {
                return Engine.sTime >= mDue - 1e-6;
            }
            if (mWait is AsyncOperation tOperation)
            {
                return tOperation.isDone;
            }
            if (mWait is Coroutine tRoutine)
            {
                return tRoutine.mDone;
            }
            return true;
        }

        internal void Step()
        {
            while (!mDone)
            {
                IEnumerator tTop = mStack.Peek();
                bool tMoved;
                try
                {
                    tMoved = tTop.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    mDone = true;
                    return;
                }
                if (mDone)
                {
                    return;
                }
                if (!tMoved)
                {
                    mStack.Pop();
                    if (mStack.Count == 0)
                    {
                        mDone = true;
                        Coroutine tWaiter = mWaiter;
                        mWaiter = null;
                        if (tWaiter != null && !tWaiter.mDone && !tWaiter.mOwner.mDestroyed)
                        {
                            tWaiter.Step();
                        }
                    }
                    continue;
                }
                if (tTop.Current is IEnumerator tNested)
                {
                    mStack.Push(tNested);
                    continue;
                }
                mWait = tTop.Current;
                mWaitFrame = Engine.sFrame;
                if (mWait is WaitForSeconds tSeconds)
                {
                    mDue = Engine.sTime + tSeconds.mSeconds;
                }
                else if (mWait is Coroutine tInner && !tInner.mDone)
                {
                    tInner.mWaiter = this;
                }
                return;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static void LoadScene(int pIndex)
        {
            // The old scene is torn down and the new one built within this call, whereas Unity
            // completes a LoadScene in the next frame.
            Engine.LoadScene(pIndex);
        }

        public static AsyncOperation LoadSceneAsync(int pIndex)
        {
            // Unlike Unity's background load, the scene is built in one piece at the end of the
            // next Engine.Frame, after LateUpdate and the deferred destroys, and isDone turns true
            // only then.
            return Engine.LoadSceneAsync(pIndex);
        }
    }
}
