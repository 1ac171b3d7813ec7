// Stand-in for the PlayFab SDK, the game's server: plain. The login answers a player id made from the device id and
// the title data of Data/TitleData.json (shipped from src/Data/); the player's data is kept on this machine in
// Engine.PersistentDataPath/PlayFabUserData.json, keyed by player id; events are printed. Every answer comes on the
// next frame (Engine.OnFrame), as a server's would. While the public static Offline is on (env
// IDLESHOP_SERVER_OFFLINE=1, read again on Engine.OnReset) every call gets the error "cannot reach the server".
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId { get; set; }
    }

    /// <summary>
    /// Carries only a message, which GenerateErrorReport returns as it is; the SDK's error also has
    /// an error code and an HTTP status, and its report adds the error details.
    /// </summary>
    public class PlayFabError
    {
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return ErrorMessage;
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool Offline;
        private static string playFabId;
        private static LaterAnswers answers = new LaterAnswers();

        static PlayFabClientAPI()
        {
            Offline = Environment.GetEnvironmentVariable("IDLESHOP_SERVER_OFFLINE") == "1";
            Engine.OnReset += () =>
            {
                Offline = Environment.GetEnvironmentVariable("IDLESHOP_SERVER_OFFLINE") == "1";
                playFabId = null;
            };
        }

        public static bool IsClientLoggedIn()
        {
            return playFabId != null;
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest pRequest, Action<LoginResult> pResultCallback, Action<PlayFabError> pErrorCallback, object pCustomData = null, Dictionary<string, string> pExtraHeaders = null)
        {
            if (Refused(pErrorCallback, false))
            {
                return;
            }
            // TitleId, AndroidDevice, OS and CreateAccount are ignored, so any device id logs in.
            // PlayFab, when CreateAccount is false, refuses a device it has no account for.
            byte[] tHash = SHA256.HashData(Encoding.UTF8.GetBytes(pRequest.AndroidDeviceId ?? ""));
            playFabId = Convert.ToHexString(tHash).Substring(0, 16);
            LoginResult tResult = new LoginResult { PlayFabId = playFabId, InfoResultPayload = new GetPlayerCombinedInfoResultPayload() };
            if (pRequest.InfoRequestParameters != null && pRequest.InfoRequestParameters.GetTitleData)
            {
                tResult.InfoResultPayload.TitleData = ReadTitleData();
            }
            if (pRequest.InfoRequestParameters != null && pRequest.InfoRequestParameters.GetUserData)
            {
                tResult.InfoResultPayload.UserData = ToRecords(ReadUserData(playFabId), null);
            }
            Answer(pResultCallback, tResult);
        }

        public static void GetUserData(GetUserDataRequest pRequest, Action<GetUserDataResult> pResultCallback, Action<PlayFabError> pErrorCallback, object pCustomData = null, Dictionary<string, string> pExtraHeaders = null)
        {
            if (Refused(pErrorCallback))
            {
                return;
            }
            string tId = string.IsNullOrEmpty(pRequest.PlayFabId) ? playFabId : pRequest.PlayFabId;
            Answer(pResultCallback, new GetUserDataResult { Data = ToRecords(ReadUserData(tId), pRequest.Keys) });
        }

        public static void UpdateUserData(UpdateUserDataRequest pRequest, Action<UpdateUserDataResult> pResultCallback, Action<PlayFabError> pErrorCallback, object pCustomData = null, Dictionary<string, string> pExtraHeaders = null)
        {
            if (Refused(pErrorCallback))
            {
                return;
            }
            Dictionary<string, Dictionary<string, string>> tAll = ReadAllUserData();
            if (!tAll.ContainsKey(playFabId))
            {
                tAll[playFabId] = new Dictionary<string, string>();
            }
            foreach (KeyValuePair<string, string> tPair in pRequest.Data)
            {
                tAll[playFabId][tPair.Key] = tPair.Value;
            }
            Directory.CreateDirectory(Engine.PersistentDataPath);
            File.WriteAllText(UserDataPath(), JsonSerializer.Serialize(tAll, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            Answer(pResultCallback, new UpdateUserDataResult());
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest pRequest, Action<WriteEventResponse> pResultCallback, Action<PlayFabError> pErrorCallback, object pCustomData = null, Dictionary<string, string> pExtraHeaders = null)
        {
            if (Refused(pErrorCallback))
            {
                return;
            }
            if (!Debug.Quiet)
            {
                Console.WriteLine("[Event] " + pRequest.EventName);
            }
            Answer(pResultCallback, new WriteEventResponse());
        }

        // Queues the error "cannot reach the server" while Offline, and "not logged in" for a call that needs a login.
        private static bool Refused(Action<PlayFabError> pErrorCallback, bool pNeedsLogin = true)
        {
            string tMessage = Offline ? "cannot reach the server" : (pNeedsLogin && playFabId == null ? "not logged in" : null);
            if (tMessage != null)
            {
                Answer(pErrorCallback, new PlayFabError { ErrorMessage = tMessage });
            }
            return tMessage != null;
        }

        private static void Answer<T>(Action<T> pCallback, T pResult)
        {
            if (pCallback != null)
            {
                answers.Add(() => pCallback(pResult));
            }
        }

        private static Dictionary<string, string> ReadTitleData()
        {
            Dictionary<string, string> tData = new Dictionary<string, string>();
            string tPath = Path.Combine(AppContext.BaseDirectory, "Data", "TitleData.json");
            using (JsonDocument tDocument = JsonDocument.Parse(File.ReadAllText(tPath)))
            {
                foreach (JsonProperty tProperty in tDocument.RootElement.EnumerateObject())
                {
                    tData[tProperty.Name] = tProperty.Value.ValueKind == JsonValueKind.String ? tProperty.Value.GetString() : tProperty.Value.GetRawText();
                }
            }
            return tData;
        }

        private static string UserDataPath()
        {
            return Path.Combine(Engine.PersistentDataPath, "PlayFabUserData.json");
        }

        private static Dictionary<string, Dictionary<string, string>> ReadAllUserData()
        {
            if (!File.Exists(UserDataPath()))
            {
                return new Dictionary<string, Dictionary<string, string>>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(UserDataPath()));
        }

        private static Dictionary<string, string> ReadUserData(string pPlayFabId)
        {
            Dictionary<string, string> tData;
            return pPlayFabId != null && ReadAllUserData().TryGetValue(pPlayFabId, out tData) ? tData : new Dictionary<string, string>();
        }

        private static Dictionary<string, UserDataRecord> ToRecords(Dictionary<string, string> pData, List<string> pKeys)
        {
            Dictionary<string, UserDataRecord> tRecords = new Dictionary<string, UserDataRecord>();
            foreach (KeyValuePair<string, string> tPair in pData)
            {
                if (pKeys == null || pKeys.Contains(tPair.Key))
                {
                    tRecords[tPair.Key] = new UserDataRecord { Value = tPair.Value };
                }
            }
            return tRecords;
        }
    }
}

namespace PlayFab.ClientModels
{
    public class WriteClientPlayerEventRequest
    {
        public Dictionary<string, object> Body;
        public string EventName;
    }

    /// <summary>
    /// Empty here; the SDK's response carries the id of the event it wrote.
    /// </summary>
    public class WriteEventResponse
    {
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId;
        public string AndroidDeviceId;
        public string AndroidDevice;
        public string OS;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetTitleData;
        public bool GetUserData;
    }

    /// <summary>
    /// Holds only the player id and the payload; the SDK's result also carries the session ticket
    /// and whether the account was just created.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
    }

    /// <summary>
    /// Holds only the value; PlayFab's record also has the time of its last update and its
    /// permission.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
    }

    public class GetUserDataRequest
    {
        public string PlayFabId;
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    /// <summary>
    /// Holds only Data; the SDK's request also has KeysToRemove and Permission.
    /// </summary>
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }
}

namespace PlayFab.Json
{
    internal class Placeholder
    {
    }
}
