/*
 * Tests the timed gift button and its reward, the level-up and review popups, and the event button
 * that loads another scene. SetField writes private fields of the running _SceneMain through
 * reflection, so a test can choose which gift row is offered.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PopupTests : SceneTest
{
    static void SetField(string sName, int iValue)
    {
        // The value is set on Scene.kScene, the instance the current test built.
        typeof(_SceneMain).GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Scene.kScene, iValue);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void GiftAppearsAfterItsCoolDownAndRewards(int iRow)
    {
        // The gift row decides the reward: rows 1 to 3 pay materials 1 to 3, and row 4 pays gems.
        SetField("iADEvent_Index", iRow);
        // The button appears at 60 seconds, plays gift_on, and one second later has switched to
        // gift_idle.
        Run("wait 59");
        Assert.False(Active("btn_gift"));
        Run("wait 1");
        Assert.True(Active("btn_gift"));
        Assert.Equal("gift_on", Clip("btn_gift_ani"));
        Run("wait 1");
        Assert.Equal("gift_idle", Clip("btn_gift_ani"));

        Run("send _SceneMain Invoke_btn_gift");
        Assert.Equal("gift_off", Clip("btn_gift_ani"));
        Assert.True(Active("popup_gift"));
        Run("send _SceneMain Invoke_btn_gift_yes");
        Assert.False(Active("popup_gift"));
        int iPay = CGameManager.Instance.kTable.GetTableInfo_adgem(iRow).iPayValue;
        ulong[] kGot = { kDef.iMaterial_01, kDef.iMaterial_02, kDef.iMaterial_03, (ulong)kDef.iUserGem };
        Assert.Equal((ulong)iPay, kGot[iRow - 1]);
        // The sum check proves that the pay went only to its own row.
        Assert.Equal((ulong)iPay, kGot[0] + kGot[1] + kGot[2] + kGot[3]);
        Assert.Equal(GetText(100012).Replace("{0}", iPay.ToString()), Popup);

        // After another 61 seconds the button is offered again and idles.
        Run("wait 61");
        Assert.Equal("gift_idle", Clip("btn_gift_ani"));
    }

    [Fact]
    public void GiftNoAndBackGiveNothing()
    {
        Run("wait 61", "send _SceneMain Invoke_btn_gift", "send _SceneMain Invoke_btn_gift_no");
        Assert.False(Active("popup_gift"));
        Run("wait 61", "send _SceneMain Invoke_btn_gift", "back");
        Assert.False(Active("popup_gift"));
        Assert.Equal("", Popup);
        // Neither 'no' nor back gives gems or materials, and no system text is shown.
        Assert.Equal(0, kDef.iUserGem + (int)(kDef.iMaterial_01 + kDef.iMaterial_02 + kDef.iMaterial_03));
    }

    [Fact]
    public void LevelUpGivesGemsAndAtSixteenAsksForAReview()
    {
        Run("send _SceneMain SetLevelUpPopup");
        Assert.True(Active("m_popup_levelup"));
        Run("send _SceneMain Invoke_btn_levelup_yes");
        Assert.False(Active("m_popup_levelup"));
        // Taking the level-up reward gives 10 gems and shows text 92006, and at this level no
        // review popup follows.
        Assert.Equal(10, kDef.iUserGem);
        Assert.Equal(GetText(92006), Popup);
        Run("wait 2");
        Assert.False(Active("m_popup_review"));

        // At level 16 even the 'no' answer opens the review popup, which appears after 1 second
        // and not at 0.9.
        kDef.iUserLevel = 16;
        Run("send _SceneMain SetLevelUpPopup", "send _SceneMain Invoke_btn_levelup_no", "wait 0.9");
        Assert.False(Active("m_popup_review"));
        Run("wait 0.1");
        Assert.True(Active("m_popup_review"));
    }

    [Fact]
    public void ReviewOpensTheStorePageOnYes()
    {
        // The URL is cleared first so that the 'no' answer can be seen to open nothing.
        Application.lastOpenedURL = null;
        Run("send _SceneMain SetReviewPopup", "send _SceneMain Invoke_btn_review_no");
        Assert.False(Active("m_popup_review"));
        Assert.Null(Application.lastOpenedURL);

        Run("send _SceneMain SetReviewPopup", "send _SceneMain Invoke_btn_review_yes");
        Assert.False(Active("m_popup_review"));
        Assert.StartsWith("https://", Application.lastOpenedURL);
    }

    [Fact]
    public void EventButtonLoadsTheEventScene()
    {
        Run("send _SceneMain Invoke_btn_event");
        Assert.Equal(3, Application.loadedLevel);
    }
}
