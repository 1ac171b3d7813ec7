// Stand-in for the Unity engine: Object.Instantiate (does the real work). A deep copy of the original's GameObject
// hierarchy: new component instances (their field initialisers run), then the serialized fields copied with Unity's
// rules (public and [SerializeField] fields of the scripts; every field of the engine's own components; not static,
// readonly or [NonSerialized]; no delegates, dictionaries or interfaces): [Serializable] class values, lists and
// arrays deep-copied; references to objects inside the copied hierarchy pointing to the copies, the others kept;
// UnityEvent persistent calls retargeted, runtime listeners not copied. The copy is live (a prefab's copy too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> sCopyable = new Dictionary<Type, bool>();
        private const int MaxDepth = 10;

        internal static Object Clone(Object pOriginal, Transform pParent, bool pHasParent)
        {
            if (pOriginal == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> tMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject tSource = pOriginal as GameObject ?? (pOriginal as Component)?.gameObject;
            if (tSource == null)
            {
                Object tPlain = (Object)New(pOriginal.GetType());
                tMap[pOriginal] = tPlain;
                CopyFields(pOriginal, tPlain, tMap, 0);
                tPlain.mName = pOriginal.mName + "(Clone)";
                return tPlain;
            }
            List<KeyValuePair<Component, Component>> tPairs = new List<KeyValuePair<Component, Component>>();
            GameObject tCopy = CopyTree(tSource, tMap, tPairs);
            tCopy.mName = tSource.mName + "(Clone)";
            foreach (KeyValuePair<Component, Component> tPair in tPairs)
            {
                CopyFields(tPair.Key, tPair.Value, tMap, 0);
            }
            Transform tTransform = tCopy.mTransform;
            if (pHasParent && pParent != null)
            {
                tTransform.mParent = pParent;
                pParent.mChildren.Add(tTransform);
            }
            else
            {
                tTransform.mLocalPosition = tSource.mTransform.position;
                tTransform.mLocalScale = tSource.mTransform.LossyScale();
                Engine.AddRoot(tCopy);
            }
            foreach (KeyValuePair<Component, Component> tPair in tPairs)
            {
                if (tPair.Value is Camera tCamera)
                {
                    Engine.sCameras.Add(tCamera);
                }
            }
            Engine.Refresh(tCopy);
            return tMap[pOriginal];
        }

        private static GameObject CopyTree(GameObject pSource, Dictionary<Object, Object> pMap, List<KeyValuePair<Component, Component>> pPairs)
        {
            Transform tTransform = pSource.mTransform is RectTransform ? new RectTransform() : new Transform();
            tTransform.CopyLocal(pSource.mTransform);
            GameObject tCopy = GameObject.CreateDetached(pSource.mName, tTransform);
            tCopy.mActiveSelf = pSource.mActiveSelf;
            pMap[pSource] = tCopy;
            pMap[pSource.mTransform] = tTransform;
            foreach (Component tComponent in pSource.mComponents)
            {
                if (tComponent is Transform || tComponent.mDestroyed)
                {
                    continue;
                }
                Component tNew = (Component)New(tComponent.GetType());
                tNew.mGameObject = tCopy;
                if (tComponent is Behaviour tBehaviour)
                {
                    ((Behaviour)tNew).mEnabled = tBehaviour.mEnabled;
                }
                tCopy.mComponents.Add(tNew);
                pMap[tComponent] = tNew;
                pPairs.Add(new KeyValuePair<Component, Component>(tComponent, tNew));
            }
            foreach (Transform tChild in pSource.mTransform.mChildren)
            {
                if (tChild.mGameObject.mDestroyed)
                {
                    continue;
                }
                GameObject tChildCopy = CopyTree(tChild.mGameObject, pMap, pPairs);
                tChildCopy.mTransform.mParent = tTransform;
                tTransform.mChildren.Add(tChildCopy.mTransform);
            }
            return tCopy;
        }

        private static object New(Type pType)
        {
            ConstructorInfo tConstructor = pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return tConstructor != null ? tConstructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(pType);
        }

        private static void CopyFields(object pSource, object pTarget, Dictionary<Object, Object> pMap, int pDepth)
        {
            foreach (FieldInfo tField in FieldsOf(pSource.GetType()))
            {
                tField.SetValue(pTarget, CopyValue(tField.GetValue(pSource), pMap, pDepth));
            }
        }

        private static object CopyValue(object pValue, Dictionary<Object, Object> pMap, int pDepth)
        {
            // A null [Serializable] class field stays null in the copy here, whereas Unity's
            // serializer gives the copy a new default instance.
            if (pValue == null || pValue is string || pValue.GetType().IsValueType)
            {
                return pValue;
            }
            if (pValue is Object tObject)
            {
                return pMap.TryGetValue(tObject, out Object tMapped) ? tMapped : tObject;
            }
            if (pValue is UnityEventBase tEvent)
            {
                return tEvent.CloneFor(pTarget => pMap.TryGetValue(pTarget, out Object tMapped) ? tMapped : pTarget);
            }
            if (pDepth >= MaxDepth)
            {
                return null;
            }
            if (pValue is Array tArray)
            {
                Array tCopy = Array.CreateInstance(tArray.GetType().GetElementType(), tArray.Length);
                for (int i = 0; i < tArray.Length; i++)
                {
                    tCopy.SetValue(CopyValue(tArray.GetValue(i), pMap, pDepth + 1), i);
                }
                return tCopy;
            }
            if (pValue is IList tList)
            {
                IList tCopy = (IList)Activator.CreateInstance(pValue.GetType());
                foreach (object tItem in tList)
                {
                    tCopy.Add(CopyValue(tItem, pMap, pDepth + 1));
                }
                return tCopy;
            }
            object tPlain = New(pValue.GetType());
            CopyFields(pValue, tPlain, pMap, pDepth + 1);
            return tPlain;
        }

        // The fields Instantiate copies: declared below the engine's base classes; for the scripts' types (and their
        // [Serializable] classes) the public and [SerializeField] ones, for the engine's own types all of them.
        private static FieldInfo[] FieldsOf(Type pType)
        {
            if (sFields.TryGetValue(pType, out FieldInfo[] tFields))
            {
                return tFields;
            }
            List<FieldInfo> tList = new List<FieldInfo>();
            for (Type tType = pType; tType != null && tType != typeof(object) && tType != typeof(Object) && tType != typeof(Component)
                && tType != typeof(Behaviour) && tType != typeof(MonoBehaviour) && tType != typeof(Transform); tType = tType.BaseType)
            {
                bool tEngine = tType.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (tField.IsInitOnly || tField.IsNotSerialized || !Copyable(tField.FieldType))
                    {
                        continue;
                    }
                    if (tEngine || tField.IsPublic || tField.IsDefined(typeof(SerializeField), true))
                    {
                        tList.Add(tField);
                    }
                }
            }
            tFields = tList.ToArray();
            sFields[pType] = tFields;
            return tFields;
        }

        private static bool Copyable(Type pType)
        {
            if (sCopyable.TryGetValue(pType, out bool tCopyable))
            {
                return tCopyable;
            }
            sCopyable[pType] = false;   // guards recursive element types
            // Any struct counts here and is copied whole, its non-serialized fields too, while
            // Unity skips structs without [Serializable] and leaves the copy's field at its
            // default.
            if (pType.IsValueType || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType) || typeof(UnityEventBase).IsAssignableFrom(pType))
            {
                tCopyable = true;
            }
            else if (pType.IsArray)
            {
                tCopyable = pType.GetArrayRank() == 1 && Copyable(pType.GetElementType());
            }
            else if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A list or array of lists or arrays passes here and is deep-copied, though Unity
                // does not serialize nested collections.
                tCopyable = Copyable(pType.GetGenericArguments()[0]);
            }
            else
            {
                tCopyable = pType.IsClass && !pType.IsAbstract && !typeof(Delegate).IsAssignableFrom(pType)
                    && (pType.Attributes & TypeAttributes.Serializable) != 0
                    && pType.Assembly != typeof(object).Assembly && !(pType.Namespace ?? "").StartsWith("System");
            }
            sCopyable[pType] = tCopyable;
            return tCopyable;
        }
    }
}
