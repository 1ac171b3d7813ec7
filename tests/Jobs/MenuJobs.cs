using System;
using System.IO;
using DarkTonic.MasterAudio;
using PlayFab;
using UnityEngine;
using Xunit;
using Push = Assets.SimpleAndroidNotifications.NotificationManager;

// Settings, cloud save, links, escape and quit, notices, push notices, drag, customers.
public class MenuJobs
{
    // What the device showed (console lines) while the commands ran.
    static string Printed(params string[] pCommands)
    {
        // Console output is redirected for the commands and restored in finally, so a failing
        // command does not leave later output going to this writer.
        TextWriter tOld = Console.Out;
        StringWriter tOut = new StringWriter();
        Console.SetOut(tOut);
        try
        {
            Play.Do(pCommands);
        }
        finally
        {
            Console.SetOut(tOld);
        }
        return tOut.ToString();
    }

    /// <summary>
    /// The drag test compares this height before and after each drag.
    /// </summary>
    static float CameraY()
    {
        return Camera.main.transform.localPosition.y;
    }

    // A mall of 2 floors, its second floor just bought, then cloud-saved.
    static void TwoFloorsCloudSaved()
    {
        Play.ToMall(true);
        // The 25x speed and 20 seconds of waiting earn enough cash for the second floor before the
        // cloud save.
        Play.Do("click SetSpeed25", "wait 20", "click BuyFloor", "click SettingsPopUp", "click SaveGame", "click SaveGame", "wait 1");
    }

    [Fact]
    public void SettingsSwitchMusicSoundNotificationsLanguageAndKeepThem()
    {
        Play.ToMall(true);
        // The Select click switches the language, and the mall sign then shows the text of the new
        // language.
        Play.Do("click SettingsPopUp", "click ToggleMusic", "click ToggleSound", "click ToggleNotifications", "click Language", "click Select");
        Assert.True(MasterAudio.PlaylistMuted);
        Assert.Contains("SFX", MasterAudio.MutedBuses);
        Assert.Contains("Kaufhaus 1", Play.Do("show GroundFloor/MallSign"));

        // A restart checks that the audio, notice and language settings persist.
        Play.Start(true);
        string tShown = Play.Do("wait 11", "click SettingsPopUp", "show PopUpSettings");
        Assert.Contains("Music: off", tShown);
        Assert.Contains("Sound: off", tShown);
        Assert.Contains("Notifications: off", tShown);
        Assert.True(MasterAudio.PlaylistMuted);
        Assert.Contains("Stufe 1", Play.Do("show ElevatorButtonHelper"));
    }

    [Fact]
    public void CloudLoadBringsBackTheCloudSaveAndSavingNeedsTheServer()
    {
        TwoFloorsCloudSaved();
        Play.Do("wait 20", "click BuyFloor", "wait 2");
        Assert.Contains("3/20", Play.Do("show GroundFloor/TotalFloorText"));
        // The cloud load replaces the three local floors with the two saved ones.
        Play.Do("click SettingsPopUp", "click LoadGame", "click LoadGame", "wait 3");
        Assert.Contains("2/20", Play.Do("show GroundFloor/TotalFloorText"));

        // With the server offline, saving shows an error notice.
        PlayFabClientAPI.Offline = true;
        Play.Do("click SettingsPopUp", "click SaveGame", "click SaveGame", "wait 1");
        Assert.Contains("Cannot reach the server", Play.Do("show Notifications"));
    }

    [Fact]
    public void ShareFeedbackPrivacyFacebookLeaderboardsAndRateReachTheDevice()
    {
        Play.ToMall(true);
        string tShown = Printed("click SettingsPopUp", "click Share", "click FeedBackButton", "click PrivacyButton", "click Facebook", "click ShowLeaderboards", "click RateButton");
        Assert.Contains("putExtra(android.content.Intent.EXTRA_TEXT, Check out Idle Shop Empire", tShown);
        Assert.Contains("currentActivity.startActivity(createChooser)", tShown);
        Assert.Contains("[OpenURL] mailto:support@studio.example?subject=Buy%20More!%20Contact", tShown);
        Assert.Contains("[OpenURL] https://www.cynera.com/privacy", tShown);
        Assert.Contains("[OpenURL] fb://page/", tShown);
        Assert.Contains("[Leaderboard] all leaderboards shown", tShown);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.cynera.idleshopempire", tShown);
    }

    [Fact]
    public void EscapeClosesAPopUpThenAsksToQuitAndQuitSaves()
    {
        Play.ToMall(true);
        Play.Do("click SettingsPopUp", "key escape");
        // The first escape closes the open pop-up; the next one opens the quit question.
        Assert.StartsWith("nothing active", Play.Do("show PopUpSettings"));
        Assert.Contains("Quit the game?", Play.Do("key escape", "show PopUpQuit"));
        Assert.StartsWith("nothing active", Play.Do("click PopUpQuit/RemovePopUps", "show PopUpQuit"));
        // Closing the quit question does not save; the mall is written only when QuitGame is
        // clicked.
        Assert.False(PlayerPrefs.HasKey("Mall"));

        Play.Do("key escape", "click QuitGame");
        Assert.True(Engine.QuitRequested);
        Assert.True(PlayerPrefs.HasKey("Mall"));
    }

    [Fact]
    public void NoticesQueueAndCloseAfterFourSecondsUnlessTheyStay()
    {
        TwoFloorsCloudSaved();
        Assert.Contains("Notifications/SaveSuccess", Play.Do("show Notifications"));
        // SaveSuccess shows first; 4 seconds later the queued NewProduct notice replaces it, and 4
        // seconds after that none remain.
        Assert.Contains("Notifications/NewProduct", Play.Do("wait 4", "show Notifications"));
        Assert.DoesNotContain("Notifications/", Play.Do("wait 4", "show Notifications"));

        PlayFabClientAPI.Offline = true;
        Play.Do("click SettingsPopUp", "click LoadGame", "click LoadGame", "wait 10");
        // The error notice is still shown after 10 seconds and goes only when it is cancelled.
        Assert.Contains("Notifications/NoInternetError", Play.Do("show Notifications"));
        Assert.DoesNotContain("Notifications/", Play.Do("click CancelNotification", "show Notifications"));
    }

    [Fact]
    public void PushNoticesSetWhenTheAppLeavesAndCancelledOnReturn()
    {
        Play.ToMall(true);
        Play.Do("focus off");
        // Leaving the app schedules 3 push notices, one of them a day later; coming back clears
        // them all.
        Assert.Equal(3, Push.Scheduled.Count);
        Assert.Contains("in 1.00:00:00: Idle Shop Empire - Collect your idle cash!", Push.Scheduled);
        Play.Do("focus on");
        Assert.Empty(Push.Scheduled);

        // With notifications switched off, leaving the app schedules none.
        Play.Do("click SettingsPopUp", "click ToggleNotifications", "click RemovePopUps", "focus off");
        Assert.Empty(Push.Scheduled);
    }

    [Fact]
    public void DragScrollsTheMallWithinItsBounds()
    {
        Play.ToMall(true);
        Play.Do("click SetSpeed25", "wait 20", "click BuyFloor", "wait 20", "click BuyFloor", "click SetSpeed1");
        float tGround = CameraY();
        // A negative drag raises the camera above the ground floor.
        Play.Do("drag -600");
        Assert.True(CameraY() > tGround);
        // A very long drag stops at the top, and further dragging leaves the camera there
        // (compared to 2 decimal places).
        Play.Do("drag -30000");
        float tTop = CameraY();
        Play.Do("drag -3000");
        Assert.Equal(tTop, CameraY(), 2);
        Play.Do("drag 30000");
        Assert.Equal(tGround, CameraY(), 2);
        // While the settings pop-up is open, dragging does not move the camera.
        Play.Do("click SettingsPopUp", "drag -600");
        Assert.Equal(tGround, CameraY(), 2);
    }

    [Fact]
    public void CustomerGroupsUnlockForEnoughCash()
    {
        Play.ToMall(true);
        // The second customer group costs $4,360, more than the cash earned, so nothing unlocks.
        Play.Do("click SetSpeed25", "wait 20", "click SetSpeed1", "click CustomerPopUp", "click BuyButton 2");
        Assert.Empty(Singleton<FloorManager>.Instance.customersUnlocked);
        Assert.Contains("$4,360 / UNLOCK", Play.Do("show PopUpCustomers"));

        Play.Do("click BuyButton");
        // The first group unlocks as index 0, and its $60 price is no longer shown.
        Assert.Equal(new[] { 0 }, Singleton<FloorManager>.Instance.customersUnlocked);
        Assert.DoesNotContain("$60 / UNLOCK", Play.Do("show PopUpCustomers"));
    }
}
