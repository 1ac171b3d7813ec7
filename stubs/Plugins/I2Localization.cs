// Stand-in for the I2 Localization plug-in: a small working replacement. Reads the terms files Data/I2Languages*.csv
// (shipped from src/Data/; first line "Term;English;German", one term a line, ';' between columns), translates a term
// into the current language (a missing term gives the term itself, a missing translation the English text), keeps
// CurrentLanguage in PlayerPrefs "I2 Language" (default "English") and raises OnLocalizeEvent when it is set.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        public static event OnLocalizeCallback OnLocalizeEvent;

        private static List<string> languages;
        private static Dictionary<string, Dictionary<string, string>> terms;
        private static string currentLanguage;

        static LocalizationManager()
        {
            Engine.OnReset += () => currentLanguage = null;
        }

        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null)
                {
                    currentLanguage = PlayerPrefs.GetString("I2 Language", "English");
                }
                return currentLanguage;
            }
            set
            {
                LoadTerms();
                if (!languages.Contains(value))
                {
                    Debug.LogError("I2 Localization: unknown language " + value);
                    return;
                }
                currentLanguage = value;
                PlayerPrefs.SetString("I2 Language", value);
                if (OnLocalizeEvent != null)
                {
                    OnLocalizeEvent();
                }
            }
        }

        /// <summary>
        /// FixForRTL, the line length, the RTL-number flag, applyParameters and the parameters root
        /// are ignored here; only Term and overrideLanguage change the result.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            LoadTerms();
            Dictionary<string, string> tTexts;
            string tText;
            if (Term == null || !terms.TryGetValue(Term, out tTexts))
            {
                return Term;
            }
            if (tTexts.TryGetValue(overrideLanguage ?? CurrentLanguage, out tText) && tText != "")
            {
                return tText;
            }
            return tTexts.TryGetValue("English", out tText) && tText != "" ? tText : Term;
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
        }

        /// <summary>
        /// Terms are read once here from the CSV files in Data beside the program, not from the
        /// plug-in's language sources. I2Languages.csv sorts first and the rest by ordinal path, so
        /// a term repeated in a later file replaces the whole earlier row.
        /// </summary>
        private static void LoadTerms()
        {
            if (terms != null)
            {
                return;
            }
            languages = new List<string>();
            terms = new Dictionary<string, Dictionary<string, string>>();
            string tFolder = Path.Combine(AppContext.BaseDirectory, "Data");
            List<string> tFiles = Directory.Exists(tFolder) ? new List<string>(Directory.GetFiles(tFolder, "I2Languages*.csv")) : new List<string>();
            tFiles.Sort((pA, pB) => string.CompareOrdinal(Path.GetFileName(pA) == "I2Languages.csv" ? "" : pA, Path.GetFileName(pB) == "I2Languages.csv" ? "" : pB));
            foreach (string tFile in tFiles)
            {
                string[] tLines = File.ReadAllLines(tFile);
                string[] tHeader = tLines.Length > 0 ? tLines[0].Split(';') : new string[0];
                for (int i = 1; i < tHeader.Length; i++)
                {
                    if (!languages.Contains(tHeader[i].Trim()))
                    {
                        languages.Add(tHeader[i].Trim());
                    }
                }
                for (int i = 1; i < tLines.Length; i++)
                {
                    string[] tColumns = tLines[i].Split(';');
                    if (tColumns[0].Trim() == "")
                    {
                        continue;
                    }
                    Dictionary<string, string> tTexts = new Dictionary<string, string>();
                    for (int j = 1; j < tColumns.Length && j < tHeader.Length; j++)
                    {
                        tTexts[tHeader[j].Trim()] = tColumns[j].Trim();
                    }
                    terms[tColumns[0].Trim()] = tTexts;
                }
            }
        }
    }
}
