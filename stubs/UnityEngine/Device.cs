// Stand-in for the Unity engine: SystemInfo, WWW.EscapeURL, AndroidJavaObject/AndroidJavaClass, Social (plain:
// Android calls print what they were given unless Debug.Quiet; the device id is kept in DeviceId.txt in
// Application.persistentDataPath; Social forwards to the platform that PlayGamesPlatform.Activate() sets).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string tFile = Path.Combine(Engine.PersistentDataPath, "DeviceId.txt");
                if (!File.Exists(tFile))
                {
                    Directory.CreateDirectory(Engine.PersistentDataPath);
                    File.WriteAllText(tFile, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(tFile).Trim();
            }
        }

        public static string deviceModel
        {
            get { return "Console host"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public class WWW
    {
        public static string EscapeURL(string pText)
        {
            return WebUtility.UrlEncode(pText);
        }
    }

    public class AndroidJavaObject
    {
        private readonly string mClassName;

        public AndroidJavaObject(string pClassName, params object[] pArgs)
        {
            mClassName = pClassName;
            Print("new " + pClassName, pArgs);
        }

        // A class reference or an object answered by a call: nothing to print.
        private protected AndroidJavaObject(string pName, bool pSilent)
        {
            mClassName = pName;
        }

        public void Call(string pMethodName, params object[] pArgs)
        {
            Print(mClassName + "." + pMethodName, pArgs);
        }

        public ReturnType Call<ReturnType>(string pMethodName, params object[] pArgs)
        {
            Print(mClassName + "." + pMethodName, pArgs);
            return Answer<ReturnType>(pMethodName);
        }

        public FieldType GetStatic<FieldType>(string pFieldName)
        {
            Print(mClassName + "." + pFieldName, null);
            // A string constant answers its own name (Intent.ACTION_SEND: "android.content.Intent.ACTION_SEND").
            return typeof(FieldType) == typeof(string) ? (FieldType)(object)(mClassName + "." + pFieldName) : Answer<FieldType>(pFieldName);
        }

        public ReturnType CallStatic<ReturnType>(string pMethodName, params object[] pArgs)
        {
            Print(mClassName + "." + pMethodName, pArgs);
            return Answer<ReturnType>(pMethodName);
        }

        public override string ToString()
        {
            return mClassName;
        }

        private static T Answer<T>(string pMember)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(pMember, true) : default(T);
        }

        // A field read (pArgs null) prints without parentheses. Silenced by Debug.Quiet.
        private static void Print(string pWhat, object[] pArgs)
        {
            if (!Debug.Quiet)
            {
                Console.WriteLine("[Android] " + pWhat + (pArgs == null ? "" : "(" + string.Join(", ", pArgs.Select(a => Debug.Format(a))) + ")"));
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string pClassName) : base(pClassName, true)
        {
        }
    }

    public static class Social
    {
        // Not Unity's shape exactly: Unity's Social.Active defaults to a local platform; here null means no platform
        // (sign-in answers false, the rest does nothing). PlayGamesPlatform.Activate() sets it.
        public static ISocialPlatform Active { get; set; }

        static Social()
        {
            Engine.OnReset += () => Active = null;
        }

        public static ILocalUser localUser
        {
            get { return Active != null ? Active.localUser : NoUser.Instance; }
        }

        public static void ReportScore(long pScore, string pBoard, Action<bool> pCallback)
        {
            if (Active != null)
            {
                Active.ReportScore(pScore, pBoard, pCallback);
            }
            else if (pCallback != null)
            {
                pCallback(false);
            }
        }

        public static void ShowLeaderboardUI()
        {
            if (Active != null)
            {
                Active.ShowLeaderboardUI();
            }
        }

        private sealed class NoUser : ILocalUser
        {
            public static readonly NoUser Instance = new NoUser();

            public void Authenticate(Action<bool> pCallback)
            {
                if (pCallback != null)
                {
                    pCallback(false);
                }
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> pCallback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long pScore, string pBoard, Action<bool> pCallback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.Android
{
    // Only declares the namespace (PopUpIdle.cs imports it on Android builds).
    internal static class AndroidNamespace
    {
    }
}
