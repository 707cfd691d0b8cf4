/*
 * Checks the cloud save against the file-backed Play Games client: the tests drive the scene with
 * Run commands, then read the slot files under sCloudDir, kDef and the popup text. data_neko holds
 * the game data as key=value lines, data_neko.time its played time as TimeSpan text, and
 * data_event the event reward. Clearing PlayerPrefs and calling Scene.Build acts as a fresh
 * install that only the cloud folder outlives.
 */
using System.IO;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class CloudTests : SceneTest
{
    /// <summary>
    /// File.ReadAllText throws when the slot was never written, so a call here also asserts that
    /// the slot exists.
    /// </summary>
    string Slot(string sName) { return File.ReadAllText(Path.Combine(sCloudDir, sName)); }

    void TouchEvent() { for (int i = 0; i < 5; ++i) Run("send _SceneMain Invoke_event_btn"); }

    [Fact]
    public void RefusedSignInLeavesTheCloudAlone()
    {
        // The flag is static and is set before Scene.Build so that the sign-in the next assert
        // checks already gets a refusal.
        PlayGamesPlatform.bRefuseSignIn = true;
        Scene.Build();
        Assert.False(CGameManager.Instance.bLoginGoogle);

        Run("send CGameManager SaveToCloud", "send CGameManager LoadToCloud");
        // Signed out, the callback must never run; Assert.Fail inside it would fail the test.
        CGameManager.Instance.kCloudSave.LoadToCloud_Event(() => Assert.Fail("called back"));
        // Only CommitUpdate creates this folder, so its absence shows that no save reached the
        // client.
        Assert.False(Directory.Exists(sCloudDir));
        Assert.Equal("", Popup);
    }

    [Fact]
    public void SaveWritesTheCurrentData()
    {
        Run("send _SceneMain TestVersion", "send CGameManager SaveToCloud");
        Assert.Contains("iUserGem=1000000", Slot("data_neko"));
        Assert.Equal(Encoding.UTF8.GetString(kDef.kCloudSaveData), Slot("data_neko"));
        Assert.Equal(GetText(100006), Popup);

        CGameManager.Instance.text_system.text = "";
        Run("send _SceneMain TestVersion", "send CGameManager AutoSaveToCloud");
        Assert.Contains("iUserGem=2000000", Slot("data_neko"));
        Assert.Equal("", Popup);
    }

    [Fact]
    public void LoadReadsTheSavedDataBack()
    {
        // The second TestVersion lifts the gems to 2000000 in memory only; loading must bring back
        // the saved 1000000.
        Run("send _SceneMain TestVersion", "send CGameManager SaveToCloud", "send _SceneMain TestVersion", "send CGameManager LoadToCloud");
        Assert.Equal(GetText(100008), Popup);
        Assert.Equal(1000000, kDef.iUserGem);

        // Cat uid 3 gets level 5 from the third number of its cat line, and iUserCoin, absent from
        // this slot, reads 0 after the load.
        File.WriteAllText(Path.Combine(sCloudDir, "data_neko"), "iUserGem=7\ncat=3,2,5,1,0,0\n");
        GoogleCloudSave.LoadFromCloud();
        Assert.Equal(7, kDef.iUserGem);
        Assert.Equal(5, kDef.FindCatSlot(3).iLevel);
        Assert.Equal(0UL, kDef.iUserCoin);
    }

    [Fact]
    public void NeverWrittenSlotChangesNothing()
    {
        // With no data_neko file, ReadBinaryData hands back an empty array and the gems from
        // TestVersion stay at 1000000.
        Run("send _SceneMain TestVersion", "send CGameManager LoadToCloud");
        Assert.Equal(1000000, kDef.iUserGem);
    }

    [Fact]
    public void EventRewardIsHadOnceThroughTheCloud()
    {
        TouchEvent();
        Assert.Equal(100, kDef.iUserGem);
        Assert.Equal("Get Event", Popup);
        Assert.Equal("100", Slot("data_event"));

        PlayerPrefs.DeleteAll();
        Scene.Build();
        TouchEvent();
        Assert.Equal("You already get Event", Popup);
        Assert.Equal(0, kDef.iUserGem);

        // Writing 0 to data_event lets the next fresh install have the reward once more.
        CGameManager.Instance.kCloudSave.SaveToCloud_Event_Start();
        Assert.Equal("0", Slot("data_event"));
        PlayerPrefs.DeleteAll();
        Scene.Build();
        TouchEvent();
        Assert.Equal(100, kDef.iUserGem);
    }

    // A conflict keeps the copy with the longest played time, so each save, from any device, adds its play.
    [Fact]
    public void PlayedTimeAddsUpAcrossDevices()
    {
        Run("send CGameManager SaveToCloud");
        // Two 60-second waits must add 120 seconds even across the rebuild; the extra second
        // allows for frame rounding.
        double fFirst = System.TimeSpan.Parse(Slot("data_neko.time")).TotalSeconds;
        Run("wait 60", "send CGameManager SaveToCloud");
        PlayerPrefs.DeleteAll();
        Scene.Build();
        Run("wait 60", "send CGameManager SaveToCloud");
        Assert.InRange(System.TimeSpan.Parse(Slot("data_neko.time")).TotalSeconds - fFirst, 120, 121);
    }
}
