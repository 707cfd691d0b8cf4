/*
 * Checks the lobby and the four rooms by sending button handlers to _SceneMain and reading
 * widgets, animation clips and kDef afterwards. xUnit builds a new instance for each test, so
 * every test starts from the three cats the constructor scouts. The helpers read the visible face
 * list in screen order, read the first three seats of a room, or empty every room before the next
 * auto-seat check.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

public class LobbyTests : SceneTest
{
    // Uids 1, 2, 3: levels 2, 1, 2, likes 5, 9, 2, grades 1, 2, 3.
    public LobbyTests() { ScoutCats(new[] { 2, 1, 2 }, new[] { 5, 9, 2 }); }

    /// <summary>
    /// Walks grid_face children in order and keeps only active rows, so the result is the shown
    /// order of uids and hidden rows are skipped.
    /// </summary>
    static int[] Faces()
    {
        List<int> kUids = new List<int>();
        for (int i = 0; i < Scene.kScene.grid_face.childCount; ++i)
        {
            if (Scene.kScene.grid_face.GetChild(i).gameObject.activeSelf) kUids.Add(Scene.kScene.grid_face.GetChild(i).GetComponent<ScrollItem>().ItemData);
        }
        return kUids.ToArray();
    }

    /// <summary>
    /// The range 0..3 takes seats 0, 1 and 2; an empty seat reads 0, as the Temple check shows.
    /// </summary>
    static int[] Seats(eRoom kRoom) { return kDef.kRoomArray[(int)kRoom].iUserCatID[0..3]; }

    /// <summary>
    /// Calls KickCat on each cat so the next room is filled by auto from the same three cats.
    /// </summary>
    static void FreeAll() { foreach (CatSlot kCat in kDef.kCatArray) kDef.KickCat(kCat); }

    [Fact]
    public void CatListOpensAndSorts()
    {
        Run("send _SceneMain Invoke_btn_list_lobby_up");
        Assert.Equal("list_open", Clip("ListAni"));
        Run("send _SceneMain Invoke_btn_list_lobby_up");
        Assert.Equal("list_close", Clip("ListAni"));

        Run("send _SceneMain Invoke_btn_list_lobby_sort_01");
        Assert.True(Active("sort_01_img_02"));
        // With likes 5, 9 and 2, the order 2, 1, 3 follows likes from most to least; the next
        // press gives 3, 2, 1, which follows grades from highest.
        Assert.Equal(new[] { 2, 1, 3 }, Faces());
        Run("send _SceneMain Invoke_btn_list_lobby_sort_01");
        Assert.True(Active("sort_01_img_03"));
        Assert.Equal(new[] { 3, 2, 1 }, Faces());
        Run("send _SceneMain Invoke_btn_list_lobby_sort_01");
        Assert.True(Active("sort_01_img_01"));
        Assert.False(Active("sort_01_img_03"));
        Assert.Equal(new[] { 3, 1, 2 }, Faces());

        Run("send _SceneMain Invoke_btn_list_lobby_sort_02");
        Assert.True(Active("sort_02_img_02"));
        Assert.Equal(new[] { 2, 1, 3 }, Faces());
        Run("send _SceneMain Invoke_btn_list_lobby_sort_02");
        Assert.True(Active("sort_02_img_01"));
        // 3, 1, 2 follows likes from least to most: 2, 5, 9.
        Assert.Equal(new[] { 3, 1, 2 }, Faces());
    }

    [Fact]
    public void AutoSeatsTheBestWaitingCatsUpToCapacity()
    {
        // Auto in the lobby and in promote seats nobody, so each cat's status stays 0.
        Run("send _SceneMain Invoke_btn_auto", "send _SceneMain Invoke_btn_main_promote", "send _SceneMain Invoke_btn_auto");
        Assert.All(kDef.kCatArray, kCat => Assert.Equal(0, kCat.iCatStatus));

        Run("send _SceneMain Invoke_btn_main_enhance", "send _SceneMain Invoke_btn_auto");
        // Enhance holds all three, ordered 3, 2, 1, which follows grades 3, 2, 1.
        Assert.Equal(new[] { 3, 2, 1 }, Seats(eRoom.Dinner));
        Assert.Equal("3/3", Text("text_enhance_count"));

        FreeAll();
        Run("send _SceneMain Invoke_btn_main_explorer", "send _SceneMain Invoke_btn_auto", "send _SceneMain Invoke_btn_auto");
        // Temple holds two, so even a second auto seats only uids 2 and 1, leaves seat 2 at 0 and
        // cat 3 waiting.
        Assert.Equal(new[] { 2, 1, 0 }, Seats(eRoom.Temple));
        Assert.Equal("2/2", Text("text_explorer_count"));
        Assert.Equal(0, kDef.FindCatSlot(3).iCatStatus);

        FreeAll();
        Run("send _SceneMain Invoke_btn_main_produce", "send _SceneMain Invoke_btn_auto");
        Assert.Equal(new[] { 3, 1, 2 }, Seats(eRoom.Fish));
        Assert.Equal("3/3", Text("text_produce_count"));
    }

    [Fact]
    public void ScoutAddsTheSlotsCatUntilTheListIsFull()
    {
        Run("send _SceneMain Invoke_Btn_Scout");
        Assert.True(Active("popup_cat_scout"));
        Run("send _SceneMain Invoke_btn_new_02");
        Assert.Equal(GetText(100015), Text("text_yesno"));
        Run("send _SceneMain Invoke_btn_yesno_yes");
        // The new cat gets uid 4, and iCatID 2 comes from the second slot of the popup.
        Assert.Equal(2, kDef.FindCatSlot(4).iCatID);
        Assert.Contains(4, Faces());
        Assert.False(Active("popup_cat_scout"));

        kDef.iCatMaxCount = 4;
        Run("send _SceneMain Invoke_Btn_Scout", "wait 0.1", "send _SceneMain Invoke_btn_new_03", "send _SceneMain Invoke_btn_yesno_yes");
        // At iCatMaxCount 4 the list is full: the scout shows text 110006 and the count stays at
        // 4.
        Assert.Equal(GetText(110006), Popup);
        Assert.Equal(4, kDef.GetCatCount());
    }

    [Fact]
    public void MoreCatSlots()
    {
        Run("send _SceneMain Invoke_btn_add", "send _SceneMain Invoke_btn_yesno_no", "wait 0.1");
        // Refusing leaves 10 slots; accepting adds 5, for 15.
        Assert.Equal(10, kDef.GetCatMaxCount());
        Run("send _SceneMain Invoke_btn_add", "send _SceneMain Invoke_btn_yesno_yes");
        Assert.Equal(15, kDef.GetCatMaxCount());
    }

    [Fact]
    public void RoomsTurnRoundAndExitToTheLobby()
    {
        Run("send _SceneMain Invoke_btn_main_promote");
        Assert.True(Active("view_05"));
        Assert.True(Active("fade_black"));
        Run("wait 0.5");
        Assert.False(Active("fade_black"));

        Scene.kScene.Cat_01.SetActive(true);
        // Prev sent right after next plays no clip of its own: the cover keeps cover_left, the
        // view ends on view_02 from next, and the shown Cat_01 is hidden.
        Run("send _SceneMain Invoke_btn_building_next", "send _SceneMain Invoke_btn_building_prev");
        Assert.Equal("cover_left", Clip("ani_cover"));
        Run("wait 0.5");
        Assert.True(Active("view_02"));
        Assert.False(Active("view_05"));
        Assert.False(Active("Cat_01"));

        Run("send _SceneMain Invoke_btn_building_prev", "wait 0.5");
        Assert.Equal("cover_right", Clip("ani_cover"));
        Assert.True(Active("view_05"));

        foreach (string sRoom in new[] { "produce", "explorer", "enhance" })
        {
            Run("send _SceneMain Invoke_btn_main_" + sRoom, "send _SceneMain Invoke_btn_exit");
            Assert.True(Active("view_01"));
        }
    }

    [Fact]
    public void BooksHoldTheRoomButtonsUntilBack()
    {
        Run("send _SceneMain Invoke_btn_main_produce", "send _SceneMain Invoke_btn_help");
        Assert.True(Active("kHelpBook"));
        Assert.Equal(GetText(1001), Text("kHelpBook/text_page"));
        // While the help book is open, exit and next do nothing, so view_02 stays even after a
        // second.
        Run("send _SceneMain Invoke_btn_exit", "send _SceneMain Invoke_btn_building_next", "wait 1");
        Assert.True(Active("view_02"));

        Run("back");
        Assert.False(Active("kHelpBook"));
        Run("send _SceneMain Invoke_btn_comic");
        Assert.Equal("1", Text("kComicBook/text_page"));
        Run("send _SceneMain Invoke_btn_exit");
        Assert.True(Active("view_02"));
        // Back closes the comic book, and only then does exit return to the lobby.
        Run("back", "send _SceneMain Invoke_btn_exit");
        Assert.True(Active("view_01"));
    }

    [Fact]
    public void BarsShowGoodsAndCountsShowSeats()
    {
        Directory.CreateDirectory(sCloudDir);
        // Each bar shows a room's third number over its fourth, grove, under, cafe and love in
        // that order: 250/1000 = 0.25, 1000/1000 = 1, 500/1000 = 0.5, 100/1000 = 0.1.
        File.WriteAllText(Path.Combine(sCloudDir, "data_neko"), "cat=1,1,1,0,0,0\nroom=0,101,250,1000\nroom=1,201,1000,1000\nroom=2,301,500,1000\nroom=3,401,100,1000\n");
        Run("send CGameManager LoadToCloud");
        Assert.Equal(new[] { 0.25f, 1f, 0.5f, 0.1f }, new[] { Scene.kScene.lobby_bar_grove.value, Scene.kScene.lobby_bar_under.value, Scene.kScene.lobby_bar_cafe.value, Scene.kScene.lobby_bar_love.value });

        CGameManager.Instance.InsertRoom(kDef.FindCatSlot(1), (int)eRoom.Cafe, null);
        Run("send _SceneMain Invoke_btn_main_produce");
        // Seating cat 1 in Cafe raises only the promote count, to 1/3; the room sizes read 3, 2, 3
        // and 3.
        Assert.Equal(new[] { "0/3", "0/2", "0/3", "1/3" }, new[] { Text("text_produce_count"), Text("text_explorer_count"), Text("text_enhance_count"), Text("text_promote_count") });
    }

    [Fact]
    public void RoomListButtonsPrintThePressedObject()
    {
        Run("send _SceneMain Invoke_btn_list_room_up view_01", "send _SceneMain Invoke_btn_list_room_sort_01 view_02", "send _SceneMain Invoke_btn_list_room_sort_02 view_03");
        // Each handler prints the object passed as the send's third word, and Object.ToString
        // gives its name followed by its type in brackets.
        foreach (string sView in new[] { "view_01", "view_02", "view_03" }) Assert.Contains(sView + " (UnityEngine.GameObject)", kOutput.ToString());
    }

    [Fact]
    public void TestVersionAddsResources()
    {
        Run("send _SceneMain TestVersion");
        // From a fresh start, TestVersion gives 100000000 food and coin, 1000000 gems and 1000 of
        // each material.
        Assert.Equal(new ulong[] { 100000000, 100000000, 1000000, 1000, 1000, 1000 },
            new[] { kDef.iUserFood, kDef.iUserCoin, (ulong)kDef.iUserGem, kDef.iMaterial_01, kDef.iMaterial_02, kDef.iMaterial_03 });
    }
}
