/*
 * Each test drives a fresh scene's option popup with text commands and then reads back sprite
 * names, label texts, sound volume, gem and coin counts and the system popup text. The option
 * popup is opened first because the language, sound and coupon buttons act on its widgets. The
 * coupon, reset, event and love-room tests then go on to the rewards and data changes those
 * buttons trigger.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class OptionTests : SceneTest
{
    [Fact]
    public void OptionPopupOpensAndCloses()
    {
        Run("send _SceneMain SetOptionPopup");
        // The open popup shows background 02 while background 01 stays hidden.
        foreach (string sName in new[] { "popup_option", "popup_bg", "popup_bg_02", "popup_black" }) Assert.True(Active(sName));
        Assert.False(Active("popup_bg_01"));
        Assert.Equal("popup_on", Clip("ani_popup"));
        // On a new install English is the selected language, so only the USA button lacks the _off
        // sprite, and both the sound and BGM icons read full.
        Assert.Equal(new[] { "btn_korea_off", "btn_usa", "btn_japan_off", "img_icon_full", "img_icon_full" },
            new[] { Sprite("btn_kor_option"), Sprite("btn_eng_option"), Sprite("btn_jpn_option"), Sprite("btn_sound_option"), Sprite("btn_bgm_option") });

        // The back key closes the popup, and after the 0.1 second wait bPopup has also cleared.
        Run("back", "wait 0.1");
        Assert.False(Active("popup_option"));
        Assert.False(Scene.kScene.bPopup);

        // The x button hides the popup at once, but bPopup stays true until another 0.1 seconds
        // have passed.
        Run("send _SceneMain SetOptionPopup", "send _SceneMain Invoke_option_btn_x");
        Assert.False(Active("popup_option"));
        Assert.True(Scene.kScene.bPopup);
        Run("wait 0.1");
        Assert.False(Scene.kScene.bPopup);
    }

    [Fact]
    public void SoundEffectsMuteAndUnmute()
    {
        Run("send _SceneMain SetOptionPopup", "send _SceneMain Invoke_btn_sound_option");
        // Muting sets the effect volume to 0 and swaps the icon to the hungry sprite.
        Assert.Equal(0f, CGameManager.Instance.kSndManager.fVolume_fx);
        Assert.Equal("img_icon_hungry", Sprite("btn_sound_option"));
        // The captured console is cleared so that the next check sees only what the x button
        // writes; while muted, closing plays no sound.
        kOutput.GetStringBuilder().Clear();
        Run("send _SceneMain Invoke_option_btn_x");
        Assert.DoesNotContain("PlaySound", kOutput.ToString());

        // Pressing the button again restores the volume to 0.4 and the full icon.
        Run("send _SceneMain Invoke_btn_sound_option");
        Assert.Equal(0.4f, CGameManager.Instance.kSndManager.fVolume_fx);
        Assert.Equal("img_icon_full", Sprite("btn_sound_option"));
    }

    [Fact]
    public void LanguageButtonsRetextTheLabels()
    {
        Run("send _SceneMain SetOptionPopup", "send _SceneMain Invoke_btn_language_kor");
        // The language codes as these asserts show them are 1 for Korean, 2 for English and 3 for
        // Japanese, and GetText answers in the chosen language too.
        Assert.Equal(1, kDef.iLanguage);
        Assert.Equal(new[] { "btn_korea", "btn_usa_off", "btn_japan_off" }, new[] { Sprite("btn_kor_option"), Sprite("btn_eng_option"), Sprite("btn_jpn_option") });
        Assert.Equal("설정", Text("text_option_title"));
        Assert.Equal("쿠폰을 사용했습니다.", GetText(100011));

        Run("send _SceneMain Invoke_btn_language_jpn");
        Assert.Equal(3, kDef.iLanguage);
        Assert.Equal("btn_japan", Sprite("btn_jpn_option"));
        Assert.Equal("設定", Text("text_option_title"));

        Run("send _SceneMain Invoke_btn_language_eng");
        Assert.Equal(2, kDef.iLanguage);
        Assert.Equal("Options", Text("text_option_title"));

        // Pressing the already selected language leaves a hand-edited label as it is, so the
        // labels are only rewritten on a change.
        Go("text_option_title").GetComponent<UILabel>().text = "kept";
        Run("send _SceneMain Invoke_btn_language_eng");
        Assert.Equal("kept", Text("text_option_title"));
    }

    [Fact]
    public void CouponsGiveOnceInAnyCase()
    {
        // The coupon nekogem gives 100 gems, shows text 100011 and closes the option popup.
        Run("send _SceneMain SetOptionPopup", "type text_code_option nekogem", "send _SceneMain Invoke_btn_code_option");
        Assert.Equal(100, kDef.iUserGem);
        Assert.Equal(GetText(100011), Popup);
        Assert.False(Active("popup_option"));

        // Using the same code again shows text 100010, and an unknown code shows 100009.
        Run("send _SceneMain Invoke_btn_code_option");
        Assert.Equal(GetText(100010), Popup);
        Run("type text_code_option NOPE", "send _SceneMain Invoke_btn_code_option");
        Assert.Equal(GetText(100009), Popup);

        // With the last cat id at 6, the coupon cat goes into uid 7 as cat id 4, and the first
        // grid face shows face_4.
        kDef.iLastCatID = 6;
        Run("send _SceneMain SetOptionPopup", "type text_code_option NekoCat", "send _SceneMain Invoke_btn_code_option");
        Assert.Equal(4, kDef.FindCatSlot(7).iCatID);
        Assert.Equal("face_4", Sprite("grid_face/face_01"));
        Assert.False(Active("popup_option"));

        // With the cat limit at 1, the same code in capitals answers with text 110006 instead of
        // giving a cat.
        kDef.iCatMaxCount = 1;
        Run("type text_code_option NEKOCAT", "send _SceneMain Invoke_btn_code_option");
        Assert.Equal(GetText(110006), Popup);
    }

    [Fact]
    public void ResetAllDataAsksFirst()
    {
        // TestVersion gives 1000000 gems, so that the 'no' answer can be seen to keep them.
        Run("send _SceneMain TestVersion", "send _SceneMain Invoke_btn_reset_option");
        Assert.Equal(GetText(100013), Text("text_yesno"));
        Run("send _SceneMain Invoke_btn_yesno_no");
        Assert.Equal(1000000, kDef.iUserGem);

        // The wait lets bPopup clear before the reset button is pressed again; 'yes' sets gems and
        // coins to zero.
        Run("wait 0.1", "send _SceneMain Invoke_btn_reset_option", "send _SceneMain Invoke_btn_yesno_yes");
        Assert.Equal(0, kDef.iUserGem);
        Assert.Equal(0UL, kDef.iUserCoin);
    }

    [Fact]
    public void EventButtonWithoutSignInGivesOnce()
    {
        // Sign-in is refused before the scene is rebuilt, so the event button works without a
        // signed-in player.
        PlayGamesPlatform.bRefuseSignIn = true;
        Scene.Build();
        // Five presses still give the 100 gems only once and set EventCheckPrefs to 1.
        for (int i = 0; i < 5; ++i) Run("send _SceneMain Invoke_event_btn");
        Assert.Equal(100, kDef.iUserGem);
        Assert.Equal(GetText(92014), Popup);
        Assert.Equal(1, PlayerPrefs.GetInt("EventCheckPrefs"));

        // Rebuilding the scene does not delete PlayerPrefs, so the stored flag remains, and the
        // new scene shows text 92015 and grants nothing.
        Scene.Build();
        for (int i = 0; i < 5; ++i) Run("send _SceneMain Invoke_event_btn");
        Assert.Equal(GetText(92015), Popup);
        Assert.Equal(0, kDef.iUserGem);
    }

    [Fact]
    public void LoveRoomResetFreesItsSeats()
    {
        // Three level-1 cats are scouted, and uids 3 and 1 are seated in the love room in that
        // order.
        ScoutCats(new[] { 1, 1, 1 }, new[] { 0, 0, 0 });
        CGameManager.Instance.InsertRoom(kDef.FindCatSlot(3), (int)eRoom.Cafe, null);
        CGameManager.Instance.InsertRoom(kDef.FindCatSlot(1), (int)eRoom.Cafe, null);

        // Ten presses of the reset button do not open the question; the eleventh does.
        for (int i = 0; i < 10; ++i) Run("send _SceneMain Invoke_btn_reset");
        Assert.False(Active("popup_yesno"));
        Run("send _SceneMain Invoke_btn_reset");
        // The question lists the seated uids, each followed by "||", before the line that starts
        // "initialize LoveRoom".
        Assert.StartsWith("3||1||" + System.Environment.NewLine + "initialize LoveRoom", Text("text_yesno"));

        // Answering yes empties every seat, sets all cat statuses back to 0 and saves the room.
        Run("send _SceneMain Invoke_btn_yesno_yes");
        RoomData kLove = kDef.kRoomArray[(int)eRoom.Cafe];
        Assert.Equal(0, kLove.iCurrentCatCnt);
        Assert.All(kLove.iUserCatID, i => Assert.Equal(0, i));
        Assert.All(kDef.kCatArray, kCat => Assert.Equal(0, kCat.iCatStatus));
        Assert.Contains("room=3,401,0,1000,0,0", PlayerPrefs.GetString("SaveData"));

        // Seat 0 is set to uid 99, for which no cat exists, and it is left out of the list, so the
        // text begins with the newline.
        kLove.iUserCatID[0] = 99;
        for (int i = 0; i < 11; ++i) Run("send _SceneMain Invoke_btn_reset");
        Assert.StartsWith(System.Environment.NewLine + "initialize LoveRoom", Text("text_yesno"));
    }
}
