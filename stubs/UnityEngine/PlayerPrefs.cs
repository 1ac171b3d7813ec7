// Stand-in for the Unity engine: PlayerPrefs kept in PlayerPrefs.json in Application.persistentDataPath (does the real work).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Ints and strings are kept apart as Unity keeps them (a JSON number or string per key); a getter of the other
    // kind answers its default. The file is written on every change and read again when the folder changes or on
    // Engine.OnReset.
    public class PlayerPrefs
    {
        private static Dictionary<string, object> sValues;
        private static string sLoadedFrom;

        static PlayerPrefs()
        {
            Engine.OnReset += () => sValues = null;
        }

        public static bool HasKey(string pKey)
        {
            return Values.ContainsKey(pKey);
        }

        public static void DeleteKey(string pKey)
        {
            if (Values.Remove(pKey))
            {
                Save();
            }
        }

        public static string GetString(string pKey)
        {
            return GetString(pKey, "");
        }

        public static string GetString(string pKey, string pDefaultValue)
        {
            object tValue;
            return Values.TryGetValue(pKey, out tValue) && tValue is string ? (string)tValue : pDefaultValue;
        }

        public static void SetString(string pKey, string pValue)
        {
            Values[pKey] = pValue ?? "";
            // Each setter and DeleteKey write the whole file at once in this stub, unlike Unity,
            // which keeps changes in memory until PlayerPrefs.Save is called or the application
            // quits.
            Save();
        }

        public static int GetInt(string pKey, int pDefaultValue)
        {
            object tValue;
            return Values.TryGetValue(pKey, out tValue) && tValue is int ? (int)tValue : pDefaultValue;
        }

        public static void SetInt(string pKey, int pValue)
        {
            Values[pKey] = pValue;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.PersistentDataPath);
            using (MemoryStream tStream = new MemoryStream())
            {
                using (Utf8JsonWriter tWriter = new Utf8JsonWriter(tStream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    tWriter.WriteStartObject();
                    foreach (KeyValuePair<string, object> tPair in Values)
                    {
                        if (tPair.Value is int)
                        {
                            tWriter.WriteNumber(tPair.Key, (int)tPair.Value);
                        }
                        else
                        {
                            tWriter.WriteString(tPair.Key, (string)tPair.Value);
                        }
                    }
                    tWriter.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, tStream.ToArray());
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (sValues == null || sLoadedFrom != Engine.PersistentDataPath)
                {
                    sLoadedFrom = Engine.PersistentDataPath;
                    sValues = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            using (JsonDocument tDocument = JsonDocument.Parse(File.ReadAllText(FilePath)))
                            {
                                foreach (JsonProperty tProperty in tDocument.RootElement.EnumerateObject())
                                {
                                    sValues[tProperty.Name] = tProperty.Value.ValueKind == JsonValueKind.Number ? tProperty.Value.GetInt32() : (object)tProperty.Value.GetString();
                                }
                            }
                        }
                        catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
                        {
                            Debug.LogError("PlayerPrefs: " + FilePath + " cannot be read, starting empty: " + e.Message);
                            sValues.Clear();
                        }
                    }
                }
                return sValues;
            }
        }
    }
}
