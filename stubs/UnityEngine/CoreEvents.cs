// Stand-in for the Unity engine: UnityEvent (does the real work): persistent calls (the scene's wiring, added with
// UnityEditor.Events.UnityEventTools.AddPersistentListener, copied and retargeted by Instantiate) kept apart from the
// runtime listeners (AddListener/RemoveListener, not copied); Invoke runs the persistent calls, then the listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 pArg0, T1 pArg1);

    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            internal Object mTarget;
            internal MethodInfo mMethod;
            internal UnityAction mCall;
        }

        internal readonly List<PersistentCall> mPersistent = new List<PersistentCall>();

        internal void AddPersistent(Object pTarget, MethodInfo pMethod)
        {
            mPersistent.Add(new PersistentCall { mTarget = pTarget, mMethod = pMethod, mCall = (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), pTarget, pMethod) });
        }

        // A copy for Instantiate: persistent calls with their targets mapped to the copies, no runtime listeners.
        internal UnityEventBase CloneFor(Func<Object, Object> pMap)
        {
            UnityEventBase tCopy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall tCall in mPersistent)
            {
                tCopy.AddPersistent(pMap(tCall.mTarget), tCall.mMethod);
            }
            return tCopy;
        }

        internal void InvokePersistent()
        {
            foreach (PersistentCall tCall in mPersistent.ToArray())
            {
                if (tCall.mTarget != null)
                {
                    tCall.mCall();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> mListeners = new List<UnityAction>();

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction pCall)
        {
            mListeners.Add(pCall);
        }

        public void RemoveListener(UnityAction pCall)
        {
            mListeners.RemoveAll(pListener => pListener == pCall);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction tListener in mListeners.ToArray())
            {
                tListener();
            }
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        // The target (the delegate's Target) must be a UnityEngine.Object, as in Unity.
        public static void AddPersistentListener(UnityEvent pEvent, UnityAction pCall)
        {
            if (!(pCall.Target is UnityEngine.Object tTarget))
            {
                throw new ArgumentException("A persistent listener's target must be a UnityEngine.Object: " + pCall.Method.Name);
            }
            pEvent.AddPersistent(tTarget, pCall.Method);
        }
    }
}
