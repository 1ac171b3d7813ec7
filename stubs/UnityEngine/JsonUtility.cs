// Stand-in for the Unity engine: JsonUtility with Unity's field rules, and the serialization attributes (does the real work).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text passed in is dropped in this stub, unlike Unity, whose HeaderAttribute
        /// keeps it in a public readonly header field.
        /// </summary>
        public HeaderAttribute(string pHeader)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    // Unity's rules: the public and [SerializeField] instance fields (not readonly, not [NonSerialized]) of primitive,
    // string, enum, [Serializable] class/struct (the game's own, and Unity's value types), List<T> and T[] types;
    // properties, dictionaries, .NET types (DateTime...) and object references are left out. Reading keeps the value
    // of each field whose key is missing; a null string/list/class is written as "", [] and a new instance.
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object pObject)
        {
            return ToJson(pObject, false);
        }

        public static string ToJson(object pObject, bool pPrettyPrint)
        {
            if (pObject == null)
            {
                return "";
            }
            if (IsLeaf(pObject.GetType()) || ElementType(pObject.GetType()) != null)
            {
                return "{}";
            }
            StringBuilder tOut = new StringBuilder();
            WriteObject(tOut, pObject, pPrettyPrint ? 0 : -1, 0);
            return tOut.ToString();
        }

        public static T FromJson<T>(string pJson)
        {
            if (string.IsNullOrEmpty(pJson))
            {
                return default(T);
            }
            Type tType = typeof(T);
            if (tType.IsAbstract || typeof(Object).IsAssignableFrom(tType))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + tType.Name + ".'");
            }
            object tResult = NewInstance(tType);
            FromJsonOverwrite(pJson, tResult);
            return (T)tResult;
        }

        public static void FromJsonOverwrite(string pJson, object pObjectToOverwrite)
        {
            if (string.IsNullOrEmpty(pJson))
            {
                return;
            }
            if (pObjectToOverwrite == null)
            {
                throw new ArgumentNullException("pObjectToOverwrite");
            }
            if (IsLeaf(pObjectToOverwrite.GetType()) || ElementType(pObjectToOverwrite.GetType()) != null)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            JsonDocument tDocument;
            try
            {
                tDocument = JsonDocument.Parse(pJson, new JsonDocumentOptions { AllowTrailingCommas = true });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (tDocument)
            {
                if (tDocument.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                ReadObject(tDocument.RootElement, pObjectToOverwrite, 0);
            }
        }

        // ---- the rules

        private static bool IsLeaf(Type pType)
        {
            return pType == typeof(string) || pType.IsEnum || (pType.IsPrimitive && pType != typeof(IntPtr) && pType != typeof(UIntPtr));
        }

        // The element type of a T[] or List<T>, else null.
        private static Type ElementType(Type pType)
        {
            if (pType.IsArray)
            {
                return pType.GetArrayRank() == 1 ? pType.GetElementType() : null;
            }
            return pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>) ? pType.GetGenericArguments()[0] : null;
        }

        private static bool IsCustom(Type pType)
        {
            if (pType.IsAbstract || pType.IsInterface || pType.ContainsGenericParameters || typeof(Object).IsAssignableFrom(pType))
            {
                return false;
            }
            if (pType.IsValueType && pType.Namespace == "UnityEngine" && pType.Assembly == typeof(JsonUtility).Assembly)
            {
                return true;
            }
            bool tDotNet = pType.Assembly == typeof(object).Assembly || (pType.Namespace != null && pType.Namespace.StartsWith("System"));
            return !tDotNet && pType.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsSerializable(Type pType)
        {
            Type tElement = ElementType(pType);
            if (tElement != null)
            {
                return ElementType(tElement) == null && (IsLeaf(tElement) || IsCustom(tElement));
            }
            return IsLeaf(pType) || IsCustom(pType);
        }

        // The serialized fields in Unity's order: base class first, then declaration order.
        private static FieldInfo[] Fields(Type pType)
        {
            FieldInfo[] tResult;
            if (sFields.TryGetValue(pType, out tResult))
            {
                return tResult;
            }
            List<FieldInfo> tFields = new List<FieldInfo>();
            for (Type t = pType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(t))
                {
                    break;
                }
                List<FieldInfo> tOwn = new List<FieldInfo>();
                foreach (FieldInfo tField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool tShown = tField.IsPublic || tField.IsDefined(typeof(SerializeField), false);
                    if (tShown && !tField.IsInitOnly && !tField.IsNotSerialized && IsSerializable(tField.FieldType))
                    {
                        tOwn.Add(tField);
                    }
                }
                tFields.InsertRange(0, tOwn);
            }
            tResult = tFields.ToArray();
            sFields[pType] = tResult;
            return tResult;
        }

        private static object NewInstance(Type pType)
        {
            if (pType.IsValueType || pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(pType, true);
            }
            return RuntimeHelpers.GetUninitializedObject(pType);
        }

        // ---- writing (pIndent -1: compact)

        private static void WriteObject(StringBuilder pOut, object pObject, int pIndent, int pDepth)
        {
            pOut.Append('{');
            int tInner = pIndent < 0 ? -1 : pIndent + 1;
            bool tFirst = true;
            foreach (FieldInfo tField in Fields(pObject.GetType()))
            {
                if (pDepth >= MaxDepth && IsCustom(ElementType(tField.FieldType) ?? tField.FieldType))
                {
                    continue;
                }
                pOut.Append(tFirst ? "" : ",");
                tFirst = false;
                NewLine(pOut, tInner);
                WriteString(pOut, tField.Name);
                pOut.Append(pIndent < 0 ? ":" : ": ");
                WriteValue(pOut, tField.GetValue(pObject), tField.FieldType, tInner, pDepth);
            }
            if (!tFirst)
            {
                NewLine(pOut, pIndent);
            }
            pOut.Append('}');
        }

        private static void WriteValue(StringBuilder pOut, object pValue, Type pType, int pIndent, int pDepth)
        {
            Type tElement = ElementType(pType);
            if (pType == typeof(string))
            {
                WriteString(pOut, (string)pValue ?? "");
            }
            else if (pType == typeof(bool))
            {
                pOut.Append((bool)pValue ? "true" : "false");
            }
            else if (pType == typeof(float) || pType == typeof(double))
            {
                double tNumber = pType == typeof(float) ? (float)pValue : (double)pValue;
                string tText = pType == typeof(float) ? ((float)pValue).ToString("R", CultureInfo.InvariantCulture) : tNumber.ToString("R", CultureInfo.InvariantCulture);
                pOut.Append(double.IsFinite(tNumber) ? tText : "\"" + tText + "\"");
            }
            else if (pType.IsEnum || pType == typeof(char))
            {
                pOut.Append(Convert.ToInt64(pValue, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (pType.IsPrimitive)
            {
                pOut.Append(Convert.ToString(pValue, CultureInfo.InvariantCulture));
            }
            else if (tElement != null)
            {
                pOut.Append('[');
                int tInner = pIndent < 0 ? -1 : pIndent + 1;
                int tCount = 0;
                if (pValue != null)
                {
                    foreach (object tItem in (IEnumerable)pValue)
                    {
                        pOut.Append(tCount++ == 0 ? "" : ",");
                        NewLine(pOut, tInner);
                        WriteValue(pOut, tItem, tElement, tInner, pDepth);
                    }
                }
                if (tCount > 0)
                {
                    NewLine(pOut, pIndent);
                }
                pOut.Append(']');
            }
            else
            {
                WriteObject(pOut, pValue ?? NewInstance(pType), pIndent, pDepth + 1);
            }
        }

        private static void NewLine(StringBuilder pOut, int pIndent)
        {
            if (pIndent >= 0)
            {
                pOut.Append('\n').Append(' ', pIndent * 4);
            }
        }

        private static void WriteString(StringBuilder pOut, string pText)
        {
            pOut.Append('"');
            foreach (char c in pText)
            {
                switch (c)
                {
                    case '"': pOut.Append("\\\""); break;
                    case '\\': pOut.Append("\\\\"); break;
                    case '\n': pOut.Append("\\n"); break;
                    case '\r': pOut.Append("\\r"); break;
                    case '\t': pOut.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            pOut.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            pOut.Append(c);
                        }
                        break;
                }
            }
            pOut.Append('"');
        }

        // ---- reading: a value of the wrong kind leaves the field as it was

        private static void ReadObject(JsonElement pElement, object pTarget, int pDepth)
        {
            foreach (FieldInfo tField in Fields(pTarget.GetType()))
            {
                JsonElement tValue;
                object tResult;
                if (pElement.TryGetProperty(tField.Name, out tValue) && TryRead(tValue, tField.FieldType, tField.GetValue(pTarget), pDepth, out tResult))
                {
                    tField.SetValue(pTarget, tResult);
                }
            }
        }

        private static bool TryRead(JsonElement pElement, Type pType, object pOld, int pDepth, out object pResult)
        {
            pResult = null;
            Type tElement = ElementType(pType);
            JsonValueKind tKind = pElement.ValueKind;
            if (pType == typeof(string))
            {
                pResult = tKind == JsonValueKind.String ? pElement.GetString() : null;
            }
            else if (pType == typeof(bool))
            {
                pResult = tKind == JsonValueKind.True ? true : (tKind == JsonValueKind.False ? false : null);
            }
            else if (pType == typeof(float) || pType == typeof(double))
            {
                double tNumber;
                if (tKind == JsonValueKind.Number || (tKind == JsonValueKind.String && double.TryParse(pElement.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out tNumber)))
                {
                    tNumber = tKind == JsonValueKind.Number ? pElement.GetDouble() : double.Parse(pElement.GetString(), CultureInfo.InvariantCulture);
                    pResult = pType == typeof(float) ? (object)(float)tNumber : tNumber;
                }
            }
            else if (pType.IsEnum || pType.IsPrimitive)
            {
                if (tKind == JsonValueKind.Number)
                {
                    long tLong;
                    ulong tULong;
                    object tNumber = pElement.TryGetInt64(out tLong) ? tLong : (pElement.TryGetUInt64(out tULong) ? tULong : (object)(long)pElement.GetDouble());
                    try
                    {
                        pResult = pType.IsEnum ? Enum.ToObject(pType, tNumber) : Convert.ChangeType(tNumber, pType, CultureInfo.InvariantCulture);
                    }
                    catch (OverflowException)
                    {
                        pResult = null;
                    }
                }
            }
            else if (tElement != null)
            {
                if (tKind == JsonValueKind.Array)
                {
                    IList tList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(tElement));
                    foreach (JsonElement tItem in pElement.EnumerateArray())
                    {
                        object tValue;
                        tList.Add(TryRead(tItem, tElement, null, pDepth, out tValue) ? tValue : (tElement.IsValueType ? Activator.CreateInstance(tElement) : (tElement == typeof(string) ? "" : NewInstance(tElement))));
                    }
                    if (pType.IsArray)
                    {
                        Array tArray = Array.CreateInstance(tElement, tList.Count);
                        tList.CopyTo(tArray, 0);
                        pResult = tArray;
                    }
                    else
                    {
                        pResult = tList;
                    }
                }
            }
            else if (tKind == JsonValueKind.Object && pDepth < MaxDepth)
            {
                pResult = pOld ?? NewInstance(pType);
                ReadObject(pElement, pResult, pDepth + 1);
            }
            return pResult != null;
        }
    }
}
