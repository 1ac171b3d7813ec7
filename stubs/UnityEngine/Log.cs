// Stand-in for the Unity engine: Debug and UnityEngine.Analytics (plain: they print to the console).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Debug
    {
        // Not Unity: set by the host or tests to silence Log and the stand-ins' printed lines (errors still print).
        public static bool Quiet;

        public static void Log(object pMessage)
        {
            if (!Quiet)
            {
                Console.WriteLine("[Log] " + Format(pMessage));
            }
        }

        public static void LogError(object pMessage)
        {
            Console.WriteLine("[Error] " + Format(pMessage));
        }

        internal static string Format(object pValue)
        {
            return pValue == null ? "Null" : Convert.ToString(pValue, CultureInfo.InvariantCulture);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string pCustomEventName)
        {
            return CustomEvent(pCustomEventName, null);
        }

        public static AnalyticsResult CustomEvent(string pCustomEventName, IDictionary<string, object> pEventData)
        {
            if (!Debug.Quiet)
            {
                string tData = pEventData == null ? "" : " {" + string.Join(",", pEventData.Select(e => e.Key + "=" + Debug.Format(e.Value))) + "}";
                Console.WriteLine("[Analytics] " + pCustomEventName + tData);
            }
            return AnalyticsResult.Ok;
        }
    }
}
