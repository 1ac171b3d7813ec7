// The start: small helpers that the two scene builders share to make objects as a scene file would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
    static readonly Assembly UnityAssembly = typeof(MonoBehaviour).Assembly;
    static readonly MethodInfo GetComponentMethod = Array.Find(typeof(GameObject).GetMethods(),
        pMethod => pMethod.Name == "GetComponent" && pMethod.IsGenericMethodDefinition && pMethod.GetParameters().Length == 0);

    // A new GameObject under pParent (null: a root); a RectTransform when pParent is UI (has one) or pUi is set.
    public static GameObject Make(string pName, Transform pParent = null, bool pUi = false)
    {
        bool tUi = pUi || (pParent != null && pParent is RectTransform);
        GameObject tObject = tUi ? new GameObject(pName, typeof(RectTransform)) : new GameObject(pName);
        if (pParent != null)
        {
            tObject.transform.SetParent(pParent, false);
        }
        return tObject;
    }

    // A new GameObject with a component of type T, set up as a scene file would hold it (see Defaults).
    public static T Make<T>(string pName, Transform pParent = null, bool pUi = false) where T : Component
    {
        return Add<T>(Make(pName, pParent, pUi));
    }

    // AddComponent plus the scene file's defaults; a world text also gets its MeshRenderer.
    public static T Add<T>(GameObject pObject) where T : Component
    {
        return (T)Add(pObject, typeof(T));
    }

    public static Component Add(GameObject pObject, Type pType)
    {
        if (typeof(TextMeshPro).IsAssignableFrom(pType) && pObject.GetComponent<MeshRenderer>() == null)
        {
            pObject.AddComponent<MeshRenderer>();
        }
        Component tComponent = (Component)GetComponentMethod.MakeGenericMethod(pType).Invoke(pObject, null);
        if (tComponent == null)
        {
            tComponent = pObject.AddComponent(pType);
        }
        Defaults(tComponent);
        return tComponent;
    }

    // A text child: TextMeshProUGUI under UI, TextMeshPro in the world.
    public static TMP_Text Text(Transform pParent, string pName, string pText = "")
    {
        TMP_Text tText;
        if (pParent is RectTransform)
        {
            tText = Make<TextMeshProUGUI>(pName, pParent);
        }
        else
        {
            tText = Make<TextMeshPro>(pName, pParent);
        }
        tText.text = pText;
        return tText;
    }

    // A UI button named after its handler (a public method), wired as the scene would (persistent call).
    public static Button Button(Transform pParent, UnityAction pHandler, string pLabel = null)
    {
        Button tButton = Button(pParent, pHandler.Method.Name, pLabel);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(tButton.onClick, pHandler);
        return tButton;
    }

    // A UI button without a handler (the code adds its listeners), with an optional label.
    public static Button Button(Transform pParent, string pName, string pLabel = null)
    {
        GameObject tObject = Make(pName, pParent, true);
        Add<Image>(tObject);
        Button tButton = Add<Button>(tObject);
        if (pLabel != null)
        {
            Text(tObject.transform, "Label", pLabel);
        }
        return tButton;
    }

    // A prefab asset (copied by Instantiate and the pools, never live itself).
    public static GameObject Prefab(string pName, bool pUi = false, params Type[] pComponents)
    {
        GameObject tPrefab = pUi ? Engine.NewPrefab(pName, typeof(RectTransform)) : Engine.NewPrefab(pName);
        foreach (Type tType in pComponents)
        {
            Add(tPrefab, tType);
        }
        return tPrefab;
    }

    // Blank art.
    public static Sprite Sprite(string pName)
    {
        Sprite tSprite = new Sprite();
        tSprite.name = pName;
        return tSprite;
    }

    // Gives each still-null public/[SerializeField] reference field of the component (GameObject, Transform,
    // RectTransform, a Component type, Sprite, Material) a new child of the field's type named after the field
    // (a blank Sprite / Material for art). Fields hidden from the inspector and those named in pSkip stay as they are.
    public static void Fill(Component pComponent, params string[] pSkip)
    {
        Transform tParent = pComponent.transform;
        foreach (FieldInfo tField in SerializedFields(pComponent.GetType()))
        {
            Type tType = tField.FieldType;
            if (Array.IndexOf(pSkip, tField.Name) >= 0 || tField.IsDefined(typeof(HideInInspector), true)
                || !typeof(UnityEngine.Object).IsAssignableFrom(tType) || (UnityEngine.Object)tField.GetValue(pComponent) != null)
            {
                continue;
            }

            object tValue = null;
            if (tType == typeof(GameObject))
            {
                tValue = Make(tField.Name, tParent);
            }
            else if (tType == typeof(Transform))
            {
                tValue = Make(tField.Name, tParent).transform;
            }
            else if (tType == typeof(RectTransform))
            {
                tValue = Make(tField.Name, tParent, true).transform;
            }
            else if (tType == typeof(Sprite))
            {
                tValue = Sprite(tField.Name);
            }
            else if (tType == typeof(Material))
            {
                Material tMaterial = new Material();
                tMaterial.name = tField.Name;
                tValue = tMaterial;
            }
            else if (tType == typeof(TMP_Text))
            {
                tValue = Text(tParent, tField.Name);
            }
            else if (typeof(Component).IsAssignableFrom(tType) && !tType.IsAbstract)
            {
                GameObject tChild = Make(tField.Name, tParent, typeof(Graphic).IsAssignableFrom(tType) || typeof(Selectable).IsAssignableFrom(tType) || tType == typeof(Canvas));
                tValue = Add(tChild, tType);
            }
            if (tValue != null)
            {
                tField.SetValue(pComponent, tValue);
            }
        }
    }

    // What a scene file holds for fields never edited: empty lists and arrays, new instances of the game's
    // [Serializable] classes and structs (their fields likewise), "" for strings; references stay null.
    public static void Defaults(Component pComponent)
    {
        if (pComponent.GetType().Assembly == UnityAssembly)
        {
            return;
        }
        foreach (FieldInfo tField in SerializedFields(pComponent.GetType()))
        {
            object tValue = tField.GetValue(pComponent);
            object tNew = DefaultValue(tField.FieldType, tValue, 0);
            if (!ReferenceEquals(tNew, tValue) || tField.FieldType.IsValueType)
            {
                tField.SetValue(pComponent, tNew);
            }
        }
    }

    static object DefaultValue(Type pType, object pValue, int pDepth)
    {
        if (pDepth > 7 || typeof(UnityEngine.Object).IsAssignableFrom(pType))
        {
            return pValue;
        }
        if (pType == typeof(string))
        {
            return pValue ?? "";
        }
        if (pType.IsArray)
        {
            return pValue ?? Array.CreateInstance(pType.GetElementType(), 0);
        }
        if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
        {
            return pValue ?? Activator.CreateInstance(pType);
        }
        if (pType.Assembly == UnityAssembly || pType.Assembly == typeof(object).Assembly || pType.IsEnum || pType.IsPrimitive
            || !pType.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(pType))
        {
            return pValue;
        }
        if (pValue == null)
        {
            if (pType.IsAbstract || (!pType.IsValueType && pType.GetConstructor(Type.EmptyTypes) == null))
            {
                return null;
            }
            pValue = Activator.CreateInstance(pType);
        }
        foreach (FieldInfo tField in SerializedFields(pType))
        {
            object tOld = tField.GetValue(pValue);
            object tNew = DefaultValue(tField.FieldType, tOld, pDepth + 1);
            if (!ReferenceEquals(tNew, tOld) || tField.FieldType.IsValueType)
            {
                tField.SetValue(pValue, tNew);
            }
        }
        return pValue;
    }

    // Unity's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], up to the engine's types.
    static IEnumerable<FieldInfo> SerializedFields(Type pType)
    {
        for (Type tType = pType; tType != null && tType.Assembly != UnityAssembly && tType != typeof(object); tType = tType.BaseType)
        {
            foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (tField.IsInitOnly || tField.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    continue;
                }
                if (tField.IsPublic || tField.IsDefined(typeof(SerializeField), false))
                {
                    yield return tField;
                }
            }
        }
    }
}
