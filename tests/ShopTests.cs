/*
 * Tests the shop list that opens from the plus button. The rows follow the language and the cash
 * table, gold purchases are made only with enough coins, and gems are granted according to the IAP
 * manager's answer.
 */
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Row numbers are appended to this prefix to reach each row's widgets.
    /// </summary>
    const string sList = "list_popup_shop/list_0";

    [Fact]
    public void ShopListsTheLanguagesRowsAndCloses()
    {
        Run("send _SceneMain Invoke_btn_plus");
        Assert.True(Active("popup_shop"));
        Assert.Equal("$0.99", Text(sList + "1/btn_buy/text_cost"));
        Assert.Equal("+ 1300", Text(sList + "3/text_count"));
        Assert.Equal("+ 10", Text(sList + "6/text_count"));
        // Row 6 holds item 40001.
        Assert.Equal(40001, Go(sList + "6").GetComponent<ScrollItem>().ItemData);
        Run("back");
        Assert.False(Active("popup_shop"));

        // After item 40001 is removed from the cash table, the Korean list prices row 1 in won,
        // keeps item 10101 there, and hides row 6.
        CGameManager.Instance.kTable.kCashTable.Remove(40001);
        Run("send _SceneMain Invoke_btn_language_kor", "send _SceneMain Invoke_btn_plus");
        Assert.Equal("1200원", Text(sList + "1/btn_buy/text_cost"));
        Assert.Equal(10101, Go(sList + "1").GetComponent<ScrollItem>().ItemData);
        Assert.False(Active(sList + "6"));
        Run("send _SceneMain Invoke_shop_close");
        Assert.False(Active("popup_shop"));
    }

    [Fact]
    public void GoldBuysMaterials()
    {
        // Without coins, buying row 4 changes nothing and shows no text.
        Run("send _SceneMain Invoke_btn_plus", "click " + sList + "4/btn_buy");
        Assert.Equal(0UL, kDef.iMaterial_01);
        Assert.Equal("", Popup);

        // With TestVersion coins, rows 4 to 6 together cost 3000 coins and leave each material at
        // 1010.
        Run("send _SceneMain TestVersion", "click " + sList + "4/btn_buy", "click " + sList + "5/btn_buy", "click " + sList + "6/btn_buy");
        Assert.Equal(100000000UL - 3000, kDef.iUserCoin);
        Assert.Equal(new ulong[] { 1010, 1010, 1010 }, new[] { kDef.iMaterial_01, kDef.iMaterial_02, kDef.iMaterial_03 });
        Assert.Equal(GetText(400068), Popup);
    }

    [Fact]
    public void GemsAreGrantedOnlyWhenPaid()
    {
        Run("send _SceneMain Invoke_btn_language_jpn", "send _SceneMain Invoke_btn_plus", "click " + sList + "1/btn_buy");
        // An unpaid answer is logged and grants no gems.
        Assert.Contains("neko_01 unpaid", kOutput.ToString());
        Assert.Equal(0, kDef.iUserGem);

        IAPManager.Instance.kAnswer = IAPManager.eAnswer.Paid;
        Run("click " + sList + "1/btn_buy");
        Assert.Contains("IGAWorks : purchase neko_01", kOutput.ToString());
        Assert.Equal(GetText(110000), Popup);
        // A paid purchase of row 1 logs the purchase, shows 110000 and gives 24 gems.
        Assert.Equal(24, kDef.iUserGem);

        IAPManager.Instance.kAnswer = IAPManager.eAnswer.PaidWithError;
        // With PaidWithError, row 2 shows text 400071 but still raises gems from 24 to 324.
        Run("click " + sList + "2/btn_buy");
        Assert.Equal(GetText(400071), Popup);
        Assert.Equal(324, kDef.iUserGem);
    }
}
