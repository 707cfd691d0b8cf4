/*
 * Tests the temple's underground view: the floor labels, the seated cats and their particle
 * effect, the storage bar, and floor expansion. kTemple reads the temple room from the shared
 * data, and Rate reads a floor's emission rate.
 */
using UnityEngine;
using Xunit;

public class TempleTests : SceneTest
{
    static RoomData kTemple { get { return kDef.kRoomArray[(int)eRoom.Temple]; } }

    static float Rate(string sFloor) { return Go(sFloor + "/fx_make/particle").GetComponent<ParticleSystem>().emissionRate; }

    [Fact]
    public void FloorsShowTheirSeatedCats()
    {
        // Cats 1 to 3 get likes 5, 9 and 2.
        ScoutCats(new[] { 1, 1, 1 }, new[] { 5, 9, 2 });
        Run("send _SceneMain Invoke_btn_main_explorer");
        Assert.Equal(new[] { "1", "", "" }, new[] { Text("under_floor_01/text_floor"), Text("under_floor_02/text_floor"), Text("under_floor_03/text_floor") });
        Assert.True(Active("bg_under_01"));
        // Before auto seating, only floor 1 is numbered and no floor effect runs.
        Assert.Equal("1,000", Text("under_text_max"));
        Assert.False(Active("under_floor_01/fx_make"));

        // Auto seats cats 2 and 1, the two highest likes, with the higher one first, at 0.1 to the
        // left and right of the floor's cat position.
        Run("send _SceneMain Invoke_btn_auto");
        Assert.Equal(new[] { "cat_2", "cat_1" }, new[] { Sprite("Cat_01"), Sprite("Cat_02") });
        Vector3 kPos = Go("under_floor_01/pos_cat").transform.position;
        Assert.Equal(kPos.x - 0.1f, Scene.kScene.Cat_01.transform.position.x);
        Assert.Equal(kPos.x + 0.1f, Scene.kScene.Cat_02.transform.position.x);
        Assert.True(Active("count_cat_follow_01") && Active("count_cat_follow_02") && Active("Feel_01") && Active("Feel_02"));
        Assert.False(Active("count_cat_follow_03") || Active("count_cat_follow_06"));
        Assert.False(Active("under_floor_02/fx_make") || Active("under_floor_02/img_couple"));
        // Two seated cats give an emission rate of 2.
        Assert.Equal(2, Rate("under_floor_01"));
        Assert.False(Active("under_floor_01/img_couple"));

        // A same-buff on cat 2 raises the rate to 3 and shows the couple image.
        kDef.FindCatSlot(2).iSameBuff = 1;
        Run("send _SceneMain Invoke_btn_main_explorer");
        Assert.Equal(3, Rate("under_floor_01"));
        Assert.True(Active("under_floor_01/img_couple"));

        // Kicking cat 1 drops the rate to 1 and hides the second cat and its counter.
        kDef.KickCat(kDef.FindCatSlot(1));
        Run("send _SceneMain Invoke_btn_main_explorer");
        Assert.Equal(1, Rate("under_floor_01"));
        Assert.False(Active("Cat_02"));
        Assert.False(Active("count_cat_follow_02"));

        // With cat 2 at status 3, the floor effect turns off.
        kDef.FindCatSlot(2).iCatStatus = 3;
        Run("send _SceneMain Invoke_btn_main_explorer");
        Assert.False(Active("under_floor_01/fx_make"));
    }

    [Fact]
    public void StorageBarReadsFullAtTheMax()
    {
        // 500 of the 1000 maximum gives a bar value of 0.5 with no text, and a full store shows
        // 100%.
        kTemple.iAccumulatedGoods = 500;
        Run("wait 0.05");
        Assert.Equal(0.5f, Scene.kScene.under_bar_storage.value);
        Assert.Equal("", Text("under_bar_text_count"));
        kTemple.iAccumulatedGoods = 1000;
        Run("wait 0.05");
        Assert.Equal("100%", Text("under_bar_text_count"));
    }

    [Fact]
    public void ExpansionOpensTheNextFloor()
    {
        Run("send _SceneMain Invoke_btn_main_explorer");
        // Only floor 2 offers expansion, and the locked backgrounds cover floors 2 and 3.
        Assert.Equal(new[] { false, true, false }, new[] { Active("under_floor_01/expansion"), Active("under_floor_02/expansion"), Active("under_floor_03/expansion") });
        Assert.Equal(new[] { false, true, true }, new[] { Active("under_bg_floor_expansion_01"), Active("under_bg_floor_expansion_02"), Active("under_bg_floor_expansion_03") });

        Run("click under_floor_02/expansion");
        Assert.True(Active("popup_expand"));
        // 'No' keeps room id 201.
        Run("send _SceneMain Invoke_btn_expand_no", "wait 0.1");
        Assert.False(Active("popup_expand"));
        Assert.Equal(201, kTemple.iRoomID);

        // 'Yes' raises the id to 202, and the next click does not reopen the popup while bPopup is
        // still set.
        Run("click under_floor_02/expansion", "send _SceneMain Invoke_btn_expand_yes", "click under_floor_02/expansion");
        Assert.Equal(202, kTemple.iRoomID);
        Assert.False(Active("popup_expand"));
        Assert.True(Scene.kScene.bPopup);

        // After 5 seconds the opening has played, floor 2 is numbered, and floor 3 offers
        // expansion.
        Run("wait 5");
        Assert.Equal("expansion_open", Clip("expansion_ani_floor_02_under"));
        Assert.False(Active("under_bg_floor_expansion_02"));
        Assert.False(Scene.kScene.bPopup);
        Assert.Equal("2", Text("under_floor_02/text_floor"));
        Assert.True(Active("under_floor_03/expansion"));
    }
}
