/*
 * Drives the options, shop, gift, level-up, review and room-list popups of the main scene, plus
 * the buttons that move between room views. Most popups follow one pattern: an opener activates
 * the popup and shared background objects, sets bPopup, plays "popup_on" and often registers a
 * back-button callback. The matching closers hide them, play a "popup_off_active_*" clip, schedule
 * "bPopupDelay" and clear that callback. Rewards from coupons, purchases, ads and the tap-counted
 * event are added straight into kDef's gem or material counters. View changes go through
 * SetCurrentView, with bPopup blocking new input while a transition coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public partial class _SceneMain : MonoBehaviour
{
    /// <summary>
    /// Toggles effect volume between 0 and 0.4 and then redraws both sound icons. For example, 0.4
    /// becomes 0 and the effects icon switches to "img_icon_hungry". The background-music volume is
    /// only read here.
    /// </summary>
    void Invoke_btn_sound_option(GameObject kGo)
    {
        if (CGame.kSndManager.fVolume_fx == 0f)
        {
            CGame.kSndManager.fVolume_fx = 0.4f;
        }
        else
        {
            CGame.kSndManager.fVolume_fx = 0f;
        }

        // Both icons are refreshed, using the same "img_icon_hungry" for zero and "img_icon_full"
        // otherwise as SetOptionPopup.
        if (CGame.kSndManager.fVolume_bgm == 0f)
        {
            btn_bgm_option.spriteName = "img_icon_hungry";
        }
        else
        {
            btn_bgm_option.spriteName = "img_icon_full";
        }

        if (CGame.kSndManager.fVolume_fx == 0f)
        {
            btn_sound_option.spriteName = "img_icon_hungry";
        }
        else
        {
            btn_sound_option.spriteName = "img_icon_full";
        }
    }

    /// <summary>
    /// Checks an entered coupon code in a fixed order: known code, then cat capacity for cat
    /// coupons, then already used. Only after all three checks pass is the coupon marked used and
    /// its reward granted.
    /// </summary>
    void Invoke_btn_code_option(GameObject kGo)
    {

        bool bCheck = false;

        // The input is upper-cased first, so the lookup ignores letter case. A result of 0 is
        // treated as "no such coupon".
        int iCoupon_Index = CGame.CheckEventCoupon(text_code_option.text.ToUpper());

        if (iCoupon_Index == 0)
        {
            CGame.DisplaySystemPop(CGame.GetText(100009));
            return;
        }

        // Type 2 coupons grant a cat, so they are refused while the cat count is at or above its
        // maximum, before the coupon can be used up.
        if (CGame.kTable.GetTableInfo_coupon(iCoupon_Index).iCouponType == 2 && kDef.GetCatCount() >= kDef.GetCatMaxCount())
        {
            CGame.DisplaySystemPop(CGameManager.Instance.GetText(110006));
            return;
        }

        // Scans all 100 slots of kDef.iCoupon_Index without breaking early; any match marks the
        // coupon as already redeemed.
        for (int i = 0; i < 100; ++i)
        {
            if (kDef.iCoupon_Index[i] == iCoupon_Index)
            {
                bCheck = true;
            }
        }

        if (bCheck == true)
        {
            CGame.DisplaySystemPop(CGame.GetText(100010));
            return;
        }

        // The success message is shown before the reward is applied.
        CGame.DisplaySystemPop(CGame.GetText(100011));

        TableInfo_coupon kTable = CGame.kTable.GetTableInfo_coupon(iCoupon_Index);

        // The coupon is recorded through CGame.UseCoupon before the reward, so a second entry of
        // the same code hits the used-coupon check above.
        CGame.UseCoupon(kTable.IID);


        // Type 1 adds iGive gems. Type 2 treats iGive as a cat table id. Other types are recorded
        // as used but grant nothing here.
        if (kTable.iCouponType == 1)
        {
            kDef.iUserGem += kTable.iGive;
            Invoke_option_btn_x(null);
        }
        else if (kTable.iCouponType == 2)
        {
            TableInfo_cat kCatData = CGame.kTable.GetTableInfo_cat(kTable.iGive);
            CatSlot kCatSlot = kDef.CreateCat(kCatData.iID);

            // Each new cat gets the next unique id by pre-incrementing kDef.iLastCatID. If the
            // last id was 41, this cat gets 42.
            kCatSlot.iUID = ++kDef.iLastCatID;

            kDef.InsertCatArray(kCatSlot);
            // Rebuilds the cat face grid in scroll mode 5 with the current sort settings so the
            // new cat shows up.
            SetFaceGrid(5, iSortMode, iSortMode2);
            Invoke_option_btn_x(null);
        }
    }


    void Invoke_btn_reset_option(GameObject kGo)
    {
        SetPopupInit();
    }

    /// <summary>
    /// Opens the options popup and syncs its language flags and sound icons to the current
    /// settings. It then routes the back button to CancelOptionPopup.
    /// </summary>
    void SetOptionPopup()
    {
        popup_option.SetActive(true);
        popup_bg.SetActive(true);
        popup_bg_02.SetActive(true);
        popup_black.SetActive(true);
        bPopup = true;
        ani_popup.Play("popup_on");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);

        // Exactly one flag sprite is lit, for the current language. The others use their "_off"
        // variant.
        if (kDef.iLanguage == (int)eLanguage.Korean)
        {
            btn_kor_option.spriteName = "btn_korea";
            btn_eng_option.spriteName = "btn_usa_off";
            btn_jpn_option.spriteName = "btn_japan_off";
        }

        if (kDef.iLanguage == (int)eLanguage.English)
        {
            btn_kor_option.spriteName = "btn_korea_off";
            btn_eng_option.spriteName = "btn_usa";
            btn_jpn_option.spriteName = "btn_japan_off";
        }

        if (kDef.iLanguage == (int)eLanguage.Japanese)
        {
            btn_kor_option.spriteName = "btn_korea_off";
            btn_eng_option.spriteName = "btn_usa_off";
            btn_jpn_option.spriteName = "btn_japan";
        }

        if (CGame.kSndManager.fVolume_bgm == 0f)
        {
            btn_bgm_option.spriteName = "img_icon_hungry";
        }
        else
        {
            btn_bgm_option.spriteName = "img_icon_full";
        }

        if (CGame.kSndManager.fVolume_fx == 0f)
        {
            btn_sound_option.spriteName = "img_icon_hungry";
        }
        else
        {
            btn_sound_option.spriteName = "img_icon_full";
        }

        // The option popup keeps popup_bg_02 on and popup_bg_01 off, the same arrangement as the
        // shop. Level-up, review and gift use the reverse.
        popup_bg_01.SetActive(false);

        BackButtonManager.Instance.kVoidCallbackFunction = CancelOptionPopup;
    }

    /// <summary>
    /// Selecting the current language returns early, so LocalText_Localizing runs only on a real
    /// change. The English and Japanese handlers below follow the same steps.
    /// </summary>
    void Invoke_btn_language_kor(GameObject kGo)
    {
        if (kDef.iLanguage == (int)eLanguage.Korean)
        {
            return;
        }

        btn_kor_option.spriteName = "btn_korea";
        btn_eng_option.spriteName = "btn_usa_off";
        btn_jpn_option.spriteName = "btn_japan_off";

        kDef.iLanguage = (int)eLanguage.Korean;

        LocalText_Localizing();
    }

    void Invoke_btn_language_eng(GameObject kGo)
    {
        if (kDef.iLanguage == (int)eLanguage.English)
        {
            return;
        }

        btn_kor_option.spriteName = "btn_korea_off";
        btn_eng_option.spriteName = "btn_usa";
        btn_jpn_option.spriteName = "btn_japan_off";

        kDef.iLanguage = (int)eLanguage.English;

        LocalText_Localizing();
    }

    void Invoke_btn_language_jpn(GameObject kGo)
    {
        if (kDef.iLanguage == (int)eLanguage.Japanese)
        {
            return;
        }

        btn_kor_option.spriteName = "btn_korea_off";
        btn_eng_option.spriteName = "btn_usa_off";
        btn_jpn_option.spriteName = "btn_japan";

        kDef.iLanguage = (int)eLanguage.Japanese;

        LocalText_Localizing();
    }

    /// <summary>
    /// Counts taps on the event button and acts only on the fifth tap. Later taps pass 5 and do
    /// nothing more until event_touch is reset. The PlayerPrefs key "EventCheckPrefs" holds 1 once
    /// the reward has been taken.
    /// </summary>
    void Invoke_event_btn(GameObject kGo)
    {

        // When the key is missing, the first tap only counts and creates the key with 0. The
        // reward path is then reachable on later taps.
        if (PlayerPrefs.HasKey("EventCheckPrefs"))
        {
            Debug.Log(PlayerPrefs.GetInt("EventCheckPrefs"));
            if (PlayerPrefs.GetInt("EventCheckPrefs") != 1)
            {
                event_touch++;
                // On the fifth tap a signed-in user is checked against cloud data through
                // CallBackEventChecker. Otherwise the 100 gems are granted locally through
                // CallBackEventIPhone.
                if (event_touch == 5)
                {
                    if (CGame.bLoginGoogle)
                    {
                        CGame.kCloudSave.LoadToCloud_Event(CallBackEventChecker);
                    }
                    else
                    {
                        CallBackEventIPhone();
                    }
                }
            }
            else
            {
                event_touch++;
                if (event_touch == 5)
                {
                    CGame.DisplaySystemPop(CGame.GetText(92015));
                }
            }
        }
        else
        {
            event_touch++;
            Debug.Log("new Pref");
            PlayerPrefs.SetInt("EventCheckPrefs", 0);
        }
    }

    /// <summary>
    /// Grants 100 gems locally and sets the pref to 1, so later fifth taps show the already-taken
    /// message instead.
    /// </summary>
    void CallBackEventIPhone()
    {
        CGame.DisplaySystemPop(CGame.GetText(92014));
        kDef.iUserGem = kDef.iUserGem + 100;
        PlayerPrefs.SetInt("EventCheckPrefs", 1);
    }

    /// <summary>
    /// Runs after the cloud event data loads. If the cloud flag does not equal eCheckEvent.Event,
    /// it saves the flag, grants 100 gems and sets the local pref to 1. If the cloud already has
    /// it, only the local pref is set and the tap count is reset to 0.
    /// </summary>
    void CallBackEventChecker()
    {
        // Event Check
        if (CGame.kCloudSave.GetEventCheck() != (int)eCheckEvent.Event)
        {
            CGame.kCloudSave.SaveToCloud_Event();
            CGame.DisplaySystemPop("Get Event");
            kDef.iUserGem = kDef.iUserGem + 100;
            PlayerPrefs.SetInt("EventCheckPrefs", 1);
        }
        else
        {
            CGame.DisplaySystemPop("You already get Event");
            PlayerPrefs.SetInt("EventCheckPrefs", 1);
            event_touch = 0;
        }
    }

    /// <summary>
    /// Back-button route for closing the options popup. It runs the same steps as
    /// Invoke_option_btn_x, including clearing the back callback.
    /// </summary>
    void CancelOptionPopup()
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_option.SetActive(false);
        popup_bg.SetActive(false);
        // Schedules the method named "bPopupDelay" 0.1 seconds later through MonoBehaviour.Invoke.
        Invoke("bPopupDelay", 0.1f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_option");
        BackButtonManager.Instance.kVoidCallbackFunction = null;
    }

    /// <summary>
    /// Close button of the options popup, also called after a successful coupon reward.
    /// </summary>
    void Invoke_option_btn_x(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_option.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.1f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_option");
        BackButtonManager.Instance.kVoidCallbackFunction = null;
    }

    /// <summary>
    /// The reset prompt appears only on the eleventh tap, because the check is greater than 10. The
    /// counter then goes back to 0, so another eleven taps are needed.
    /// </summary>
    void Invoke_btn_reset(GameObject kGo)
    {
        ++reset_count;

        if (reset_count > 10)
        {
            // Passes the summary text from IndexLoveRoom and InitLoveRoom as the callback for the
            // yes/no popup.
            SetPopup_YesNo(null, IndexLoveRoom(), InitLoveRoom);
            reset_count = 0;
        }
    }

    /// <summary>
    /// Removes every cat listed in the room stored at kRoomArray[eRoom.Cafe] through kDef.KickCat,
    /// then saves the database. Empty slots (id 0) and ids without a matching cat slot are skipped.
    /// </summary>
    void InitLoveRoom()
    {
        for (int i = 0; i < kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID.Length; ++i)
        {
            if (kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID[i] == 0)
            {
                continue;
            }

            if (kDef.FindCatSlot(kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID[i]) == null)
            {
                continue;
            }

            kDef.KickCat(kDef.FindCatSlot(kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID[i]));
        }

        kDef.SaveDatabase();
    }

    /// <summary>
    /// Builds the text for the reset prompt: the cat table ids of the cats in that room, each
    /// followed by "||", then a language-specific notice on a new line. For cats with iCatID 12 and
    /// 7 in English, the first line is "12||7||".
    /// </summary>
    string IndexLoveRoom()
    {
        StringBuilder kBuilder = new StringBuilder();

        for (int i = 0; i < kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID.Length; ++i)
        {
            if (kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID[i] == 0 || kDef.FindCatSlot(kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID[i]) == null)
            {
                continue;
            }

            kBuilder.Append(kDef.FindCatSlot(kDef.kRoomArray[(int)eRoom.Cafe].iUserCatID[i]).iCatID.ToString());
            kBuilder.Append("||");
        }

        // With any other language value the string holds only the id line.
        if (kDef.iLanguage == (int)eLanguage.Korean)
        {
            kBuilder.AppendLine();
            kBuilder.Append("사랑방을 초기화 시킵니다 스크린샷을 찍어 info@nornezo.com에 보내주세요");
        }
        else if (kDef.iLanguage == (int)eLanguage.English)
        {
            kBuilder.AppendLine();
            kBuilder.Append("initialize LoveRoom Take a picture Send To info@nornezo.com");
        }
        else if (kDef.iLanguage == (int)eLanguage.Japanese)
        {
            kBuilder.AppendLine();
            kBuilder.Append("ラブルーム(ラブ部屋)を初期化します\nスクリーンショットを撮って\ncontact@solviria.com宛に送って下さい。");
        }

        return kBuilder.ToString();
    }

    /// <summary>
    /// Opens the shop popup, routes the back button to CancelShop and always fills the item slots
    /// from page 1.
    /// </summary>
    void SetShopPopup()
    {
        BackButtonManager.Instance.kVoidCallbackFunction = CancelShop;
        popup_shop.SetActive(true);
        popup_bg.SetActive(true);
        popup_bg_01.SetActive(false);
        popup_black.SetActive(true);
        bPopup = true;
        ani_popup.Play("popup_on");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);

        popup_bg_02.SetActive(true);
        SetShopPopupPage(1);
    }

    /// <summary>
    /// Fills each child of list_popup_shop with a row from the cash table. Slots 0 to 2 use a
    /// language-based id range: 10001+i for English, 10101+i for Korean and 10201+i for Japanese.
    /// Slots 3 to 5 use the fixed ids 20001, 30001 and 40001. The _page argument is not read.
    /// </summary>
    void SetShopPopupPage(int _page)
    {
        int idx = 0;
        TableInfo_cash _TableInfo_cash = null;
        Transform kTransform = null;

        for (int i = 0; i < list_popup_shop.childCount; ++i)
        {
            // For example, with English at i = 1, idx becomes 10002. With Korean at i = 4, the
            // language id is overwritten by 30001.
            if (kDef.iLanguage == (int)eLanguage.Korean)
            {
                idx = 10101 + i;
            }
            else if (kDef.iLanguage == (int)eLanguage.English)
            {
                idx = 10001 + i;
            }
            else if (kDef.iLanguage == (int)eLanguage.Japanese)
            {
                idx = 10201 + i;
            }

            if (i == 3)
            {
                idx = 20001;
            }
            if (i == 4)
            {
                idx = 30001;
            }
            if (i == 5)
            {
                idx = 40001;
            }

            _TableInfo_cash = CGame.kTable.GetTableInfo_cash(idx);

            // Child names are one-based, so i = 1 looks up "list_02".
            kTransform = list_popup_shop.FindChild("list_0" + (i + 1).ToString());

            SetShopPreview(_TableInfo_cash, kTransform);
        }
    }

    /// <summary>
    /// Binds one cash table row to a shop slot. A null row hides the slot. Otherwise the row id
    /// goes into the slot's ScrollItem for Invoke_btn_shop, the buy button is wired, and the price
    /// and amount labels are set before the slot is shown.
    /// </summary>
    void SetShopPreview(TableInfo_cash kTable, Transform kTr)
    {
        if (kTable == null)
        {
            kTr.gameObject.SetActive(false);
        }
        else
        {
            kTr.GetComponent<ScrollItem>().ItemData = kTable.iID;

            GameObject kBtn = kTr.FindChild("btn_buy").gameObject;
            // Removing the handler before adding it keeps exactly one subscription when the shop
            // is opened more than once.
            UIEventListener.Get(kBtn).onClick -= Invoke_btn_shop;
            UIEventListener.Get(kBtn).onClick += Invoke_btn_shop;

            UILabel text_cost = kBtn.transform.FindChild("text_cost").GetComponent<UILabel>();
            UILabel text_count = kTr.FindChild("text_count").GetComponent<UILabel>();

            // Korean and Japanese put the currency after the price, and English puts it before. A
            // price of 1.99 with currency "$" shows "$1.99" in English.
            if (kDef.iLanguage == (int)eLanguage.Korean)
            {
                text_cost.text = kTable.fProductPrice.ToString() + kTable.sCurrency;
            }
            else if (kDef.iLanguage == (int)eLanguage.English)
            {
                text_cost.text = kTable.sCurrency + kTable.fProductPrice.ToString();
            }
            else if (kDef.iLanguage == (int)eLanguage.Japanese)
            {
                text_cost.text = kTable.fProductPrice.ToString() + kTable.sCurrency;
            }

            // Gem packs show iGiveGem, and every other currency type shows iExchange. For example,
            // "+ 300" or "+ 1000".
            if (kTable.iCurrencyType == (int)eCurrencyType.Gem)
            {
                text_count.text = "+ " + kTable.iGiveGem.ToString();
            }
            else
            {
                text_count.text = "+ " + kTable.iExchange.ToString();
            }

            kTr.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Handles a buy button. It reads the row id from the ScrollItem on the button's parent, which
    /// SetShopPreview set earlier.
    /// </summary>
    void Invoke_btn_shop(GameObject kGo)
    {
        int idx = kGo.transform.parent.GetComponent<ScrollItem>().ItemData;
        TableInfo_cash kTable = CGame.kTable.GetTableInfo_cash(idx);

        // Gold items are paid in-game. The float price is cast to ulong, which drops any
        // fractional part. When kDef.IsMoney reports too little gold, nothing happens.
        if (kTable.iCurrencyType == (int)eCurrencyType.Gold)
        {
            if (kDef.IsMoney((ulong)kTable.fProductPrice, (int)eCurrencyType.Gold))
            {
                CGame.MoneyExpand((ulong)kTable.fProductPrice, (int)eCurrencyType.Gold);

                // Ids 20001, 30001 and 40001 add iExchange to the first, second and third
                // materials, the same ids SetShopPopupPage puts in slots 3 to 5.
                if (idx == 20001)
                {
                    kDef.iMaterial_01 = kDef.iMaterial_01 + (ulong)kTable.iExchange;
                }
                else if (idx == 30001)
                {
                    kDef.iMaterial_02 = kDef.iMaterial_02 + (ulong)kTable.iExchange;
                }
                else if (idx == 40001)
                {
                    kDef.iMaterial_03 = kDef.iMaterial_03 + (ulong)kTable.iExchange;
                }
                CGame.DisplaySystemPop(CGame.GetText(400068));
            }
        }
        else
        {
            Debug.Log("CALL_SOLVIRIA_PLUGIN_REQUEST");

            // Non-gold items start a store purchase through IAPManager. Each pack has three ids,
            // one per language range, that map to the same purchase call.
            if (kTable.iID == 10001 || kTable.iID == 10101 || kTable.iID == 10201)
            {
                IAPManager.Instance.Buy24GEM();
            }
            if (kTable.iID == 10002 || kTable.iID == 10102 || kTable.iID == 10202)
            {
                IAPManager.Instance.Buy300GEM();
            }
            if (kTable.iID == 10003 || kTable.iID == 10103 || kTable.iID == 10203)
            {
                IAPManager.Instance.Buy1300GEM();
            }

        }
    }

    /// <summary>
    /// Completes a store purchase: the product code is mapped to cash rows 10001 to 10003, reported
    /// through IGAWorks.Instance.IAPCheck, confirmed with a message, and the row's iGiveGem is
    /// added to the user's gems.
    /// </summary>
    public void BuyShopItem(string _code)
    {
        TableInfo_cash kTable = null;

        if (_code == "neko_01")
        {
            kTable = CGame.kTable.GetTableInfo_cash(10001);
        }
        else if (_code == "neko_02")
        {
            kTable = CGame.kTable.GetTableInfo_cash(10002);
        }
        else if (_code == "neko_03")
        {
            kTable = CGame.kTable.GetTableInfo_cash(10003);
        }

        IGAWorks.Instance.IAPCheck(_code);

        CGame.DisplaySystemPop(CGame.GetText(110000));
        kDef.iUserGem = kDef.iUserGem + kTable.iGiveGem;
    }

    /// <summary>
    /// Uses the same code-to-row mapping as BuyShopItem. It shows a different message and skips the
    /// IAPCheck report, but still adds the row's gems.
    /// </summary>
    void BuyShopItem_ToError(string _code)
    {
        TableInfo_cash kTable = null;

        if (_code == "neko_01")
        {
            kTable = CGame.kTable.GetTableInfo_cash(10001);
        }
        else if (_code == "neko_02")
        {
            kTable = CGame.kTable.GetTableInfo_cash(10002);
        }
        else if (_code == "neko_03")
        {
            kTable = CGame.kTable.GetTableInfo_cash(10003);
        }

        CGame.DisplaySystemPop(CGame.GetText(400071));

        kDef.iUserGem = kDef.iUserGem + kTable.iGiveGem;

    }

    /// <summary>
    /// Close button of the shop. CancelShop runs the same steps when the back button is pressed.
    /// </summary>
    void Invoke_shop_close(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_shop.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.1f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_shop");
        BackButtonManager.Instance.kVoidCallbackFunction = null;
    }

    void CancelShop()
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_shop.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.1f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_shop");
        BackButtonManager.Instance.kVoidCallbackFunction = null;
    }

    /// <summary>
    /// Plays the gift button's "gift_off" clip and opens the gift popup.
    /// </summary>
    void Invoke_btn_gift(GameObject kGo)
    {
        btn_gift_ani.Play("gift_off");

        SetGiftPopup();
    }

    /// <summary>
    /// Opens the level-up popup. Unlike the option, shop and gift popups, it registers no
    /// back-button callback.
    /// </summary>
    public void SetLevelUpPopup()
    {
        m_popup_levelup.SetActive(true);
        popup_bg.SetActive(true);
        popup_bg_02.SetActive(false);
        popup_black.SetActive(true);
        bPopup = true;
        ani_popup.Play("popup_on");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);

        popup_bg_01.SetActive(true);
    }

    /// <summary>
    /// Opens the review popup with the same backgrounds as level-up. It is also called by name
    /// through Invoke from Invoke_btn_levelup_no.
    /// </summary>
    public void SetReviewPopup()
    {
        m_popup_review.SetActive(true);
        popup_bg.SetActive(true);
        popup_bg_02.SetActive(false);
        popup_black.SetActive(true);
        bPopup = true;
        ani_popup.Play("popup_on");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);

        popup_bg_01.SetActive(true);
    }

    /// <summary>
    /// Closes the level-up popup and starts a rewarded ad. Callback_Level_AD then grants the reward
    /// and runs the close path again.
    /// </summary>
    void Invoke_btn_levelup_yes(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        m_popup_levelup.SetActive(false);
        popup_bg.SetActive(false);
        // Level-up, review and gift closes delay "bPopupDelay" by 0.9 seconds, where the option
        // and shop closes use 0.1.
        Invoke("bPopupDelay", 0.9f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_levelup");

        CGame.kAdshelper.ShowRewardedAd(Callback_Level_AD);

    }

    void Invoke_btn_levelup_no(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        m_popup_levelup.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.9f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_levelup");

        // At user level 16, closing the level-up popup schedules the review popup one second
        // later. This also happens through the ad callback, since it calls this method.
        if (kDef.iUserLevel == 16)
        {
            Invoke("SetReviewPopup", 1f);
        }
    }

    /// <summary>
    /// Ad reward for level-up: 10 gems and a message. It then calls Invoke_btn_levelup_no, which
    /// replays the close sequence and checks for level 16.
    /// </summary>
    void Callback_Level_AD()
    {
        kDef.iUserGem = kDef.iUserGem + 10;

        CGame.DisplaySystemPop(CGameManager.Instance.GetText(92006));

        Invoke_btn_levelup_no(null);
    }

    /// <summary>
    /// Opens the hard-coded listing URL with Application.OpenURL, then runs the review close
    /// sequence.
    /// </summary>
    void Callback_Review()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.solviria.neko");
        Invoke_btn_review_no(null);
    }

    /// <summary>
    /// Because Callback_Review calls Invoke_btn_review_no, the close sequence runs a second time
    /// right after this one.
    /// </summary>
    void Invoke_btn_review_yes(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        m_popup_review.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.9f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_review");
        Callback_Review();
    }

    void Invoke_btn_review_no(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        m_popup_review.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.9f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_review");
    }

    /// <summary>
    /// Opens the gift popup and routes the back button to CancelGift, which also clears the
    /// ad-event flags.
    /// </summary>
    void SetGiftPopup()
    {
        BackButtonManager.Instance.kVoidCallbackFunction = CancelGift;
        popup_gift.SetActive(true);
        popup_bg.SetActive(true);
        popup_bg_02.SetActive(false);
        popup_black.SetActive(true);
        bPopup = true;
        ani_popup.Play("popup_on");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);

        popup_bg_01.SetActive(true);
    }

    /// <summary>
    /// Clears the back callback and closes the popup before starting the rewarded ad.
    /// Callback_gift_AD applies the reward when it is called.
    /// </summary>
    void Invoke_btn_gift_yes(GameObject kGo)
    {
        BackButtonManager.Instance.kVoidCallbackFunction = null;
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_gift.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.9f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_gift");
        CGame.kAdshelper.ShowRewardedAd(Callback_gift_AD);

    }

    /// <summary>
    /// Applies the reward from the adgem row at iADEvent_Index, shows it and closes the popup.
    /// Event types 1 to 3 add iPayValue to the matching material and type 4 adds gems. Any other
    /// type adds nothing but still shows the message.
    /// </summary>
    void Callback_gift_AD()
    {
        BackButtonManager.Instance.kVoidCallbackFunction = null;
        TableInfo_adgem kTableADGem = CGame.kTable.GetTableInfo_adgem(iADEvent_Index);
        // Clearing bADEvent_CoolTime lets the next EventAction start a new cooldown.
        bADEvent = false;
        bADEvent_CoolTime = false;

        if (kTableADGem.iEventType == 1)
        {
            kDef.iMaterial_01 = kDef.iMaterial_01 + (ulong)kTableADGem.iPayValue;
        }
        else if (kTableADGem.iEventType == 2)
        {
            kDef.iMaterial_02 = kDef.iMaterial_02 + (ulong)kTableADGem.iPayValue;
        }
        else if (kTableADGem.iEventType == 3)
        {
            kDef.iMaterial_03 = kDef.iMaterial_03 + (ulong)kTableADGem.iPayValue;
        }
        else if (kTableADGem.iEventType == 4)
        {
            kDef.iUserGem += kTableADGem.iPayValue;
        }
        Debug.Log(kTableADGem.iEventType + "\t" + kTableADGem.iPayValue);
        // "{0}" in the message text is replaced with the amount. For example, an iPayValue of 5
        // fills in "5".
        CGame.DisplaySystemPop(CGame.GetText(100012).Replace("{0}", kTableADGem.iPayValue.ToString()));

        Invoke_btn_gift_no(null);

    }

    /// <summary>
    /// Declining the gift also clears both ad-event flags, so the cooldown can start again.
    /// </summary>
    void Invoke_btn_gift_no(GameObject kGo)
    {
        BackButtonManager.Instance.kVoidCallbackFunction = null;
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_gift.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.9f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_gift");

        bADEvent = false;
        bADEvent_CoolTime = false;

    }

    void CancelGift()
    {
        BackButtonManager.Instance.kVoidCallbackFunction = null;
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_gift.SetActive(false);
        popup_bg.SetActive(false);
        Invoke("bPopupDelay", 0.1f);
        ani_popup.Play("popup_off");
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleDown);
        ani_popup_grp.Play("popup_off_active_gift");
        bADEvent = false;
        bADEvent_CoolTime = false;
    }

    /// <summary>
    /// Starts the gift cooldown only when none is running. The row's iNeedCoolTimeMin is given in
    /// minutes and converted to seconds, so 3 becomes 180.
    /// </summary>
    public void EventAction()
    {
        TableInfo_adgem kTableADGem = CGame.kTable.GetTableInfo_adgem(iADEvent_Index);

        if (bADEvent_CoolTime == false)
        {
            StartCoroutine(Coroutine_EventAction(kTableADGem.iNeedCoolTimeMin * 60));
        }
    }

    /// <summary>
    /// Sets the cooldown flag at once so repeated EventAction calls do nothing. After _sec seconds
    /// it shows the gift button, plays "gift_on", waits kWait_05sec plus 0.25 seconds, then
    /// switches to "gift_idle". The flag stays set until a gift popup path clears it.
    /// </summary>
    IEnumerator Coroutine_EventAction(int _sec)
    {
        bADEvent_CoolTime = true;
        yield return new WaitForSeconds(_sec);
        btn_gift.SetActive(true);
        btn_gift_ani.Play("gift_on");


        yield return kWait_05sec;
        yield return new WaitForSeconds(0.25f);

        btn_gift_ani.Play("gift_idle");

        Debug.Log("fairy appear");
    }

    /// <summary>
    /// Clears bADEvent and loads the scene at build index 3 with Application.LoadLevel.
    /// </summary>
    void Invoke_btn_event(GameObject kGo)
    {
        bADEvent = false;

        Application.LoadLevel(3);
    }

    /// <summary>
    /// Toggles the lobby list between open and closed. bWaitListUp records which clip played last.
    /// </summary>
    void Invoke_btn_list_lobby_up(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_Skill_Up);
        if (bWaitListUp)
        {
            ListAni.Play("list_close");
            bWaitListUp = false;
        }
        else
        {
            ListAni.Play("list_open");
            bWaitListUp = true;
        }
    }

    /// <summary>
    /// Cycles the primary sort key Level → Like → Grade → Level, then updates the sort icons and
    /// rebuilds the grid with the current scroll mode.
    /// </summary>
    void Invoke_btn_list_lobby_sort_01(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_Feeding_Ver);
        if (iSortMode == (int)eSortType.Level)
        {
            iSortMode = (int)eSortType.Like;
        }
        else if (iSortMode == (int)eSortType.Like)
        {
            iSortMode = (int)eSortType.Grade;
        }
        else if (iSortMode == (int)eSortType.Grade)
        {
            iSortMode = (int)eSortType.Level;
        }

        SetSortBtn();

        SetFaceGrid(iScrollMode, iSortMode, iSortMode2);

    }

    /// <summary>
    /// Flips the sort direction between UP and Down. Any value other than UP becomes UP.
    /// </summary>
    void Invoke_btn_list_lobby_sort_02(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_Feeding_Ver);
        if (iSortMode2 == (int)eSortTurn.UP)
        {
            iSortMode2 = (int)eSortTurn.Down;
        }
        else
        {
            iSortMode2 = (int)eSortTurn.UP;
        }

        SetSortBtn();

        SetFaceGrid(iScrollMode, iSortMode, iSortMode2);

    }

    /// <summary>
    /// Shows exactly one of the three key icons and one of the two direction icons to match
    /// iSortMode and iSortMode2.
    /// </summary>
    void SetSortBtn()
    {
        if (iSortMode == (int)eSortType.Level)
        {
            sort_01_img_01.SetActive(true);
            sort_01_img_02.SetActive(false);
            sort_01_img_03.SetActive(false);
        }
        else if (iSortMode == (int)eSortType.Like)
        {
            sort_01_img_01.SetActive(false);
            sort_01_img_02.SetActive(true);
            sort_01_img_03.SetActive(false);
        }
        else if (iSortMode == (int)eSortType.Grade)
        {
            sort_01_img_01.SetActive(false);
            sort_01_img_02.SetActive(false);
            sort_01_img_03.SetActive(true);
        }

        if (iSortMode2 == (int)eSortTurn.UP)
        {
            sort_02_img_01.SetActive(true);
            sort_02_img_02.SetActive(false);
        }
        else
        {
            sort_02_img_01.SetActive(false);
            sort_02_img_02.SetActive(true);
        }
    }

    /// <summary>
    /// This and the next two room-list handlers only print the clicked GameObject.
    /// </summary>
    void Invoke_btn_list_room_up(GameObject kGo)
    {
        print(kGo);
    }

    void Invoke_btn_list_room_sort_01(GameObject kGo)
    {
        print(kGo);
    }


    void Invoke_btn_list_room_sort_02(GameObject kGo)
    {
        print(kGo);
    }

    void Invoke_btn_add(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_Button);
        SetExpandSlot();
    }

    void Invoke_btn_auto(GameObject kGo)
    {
        SetAutoSelect();
        CGame.kSndManager.PlaySound((int)eFX.eFX_Button);
    }

    /// <summary>
    /// Fills the current room with waiting cats through CGame.InsertRoom and refreshes once at the
    /// end. View 1 and the Promote view do nothing, and so does any view without a case here.
    /// </summary>
    void SetAutoSelect()
    {
        ArrayList kArray = null;
        RoomData kRoom = null;

        switch (iView_Current)
        {
            case 1:
                return;
            case (int)eSceneType.Produce:
                kArray = GetAutoSelectArray(FishRoom);
                kRoom = FishRoom;
                break;
            case (int)eSceneType.Temple:
                kArray = GetAutoSelectArray(TempleRoom);
                kRoom = TempleRoom;
                break;
            case (int)eSceneType.Cafe:
                kArray = GetAutoSelectArray(DinnerRoom);
                kRoom = DinnerRoom;
                break;
            case (int)eSceneType.Promote:
                return;
        }

        // A null or empty list means no free places or no waiting cats, so InserRoomRefresh is
        // skipped.
        if (kArray == null || kArray.Count == 0)
        {
            return;
        }

        for (int i = 0; i < kArray.Count; ++i)
        {
            CGame.InsertRoom((CatSlot)kArray[i], kRoom.iRoomType, null);
        }

        InserRoomRefresh();
    }

    /// <summary>
    /// Picks waiting cats for a room. When the room is full, the result is an empty list.
    /// Otherwise, FishRoom cats are sorted by level, TempleRoom by like and DinnerRoom by grade,
    /// all with UP order. Any other room gets an empty list.
    /// </summary>
    ArrayList GetAutoSelectArray(RoomData _Room)
    {
        ArrayList kArrayList = new ArrayList();

        TableInfo_room kTableInfo_Room = CGame.kTable.GetTableInfo_room(_Room.iRoomID);
        // Free places are capacity minus current cats. For example, 5 - 3 = 2. That count only
        // decides whether any cats are returned. The list itself is not cut to that size here.
        int iEmptyCount = kTableInfo_Room.iEntryCapacity - _Room.iCurrentCatCnt;

        if (iEmptyCount == 0)
        {

        }
        else if (_Room == FishRoom)
        {
            kArrayList = GetAllWaitCatArray((int)eSortType.Level, (int)eSortTurn.UP);
        }
        else if (_Room == TempleRoom)
        {
            kArrayList = GetAllWaitCatArray((int)eSortType.Like, (int)eSortTurn.UP);
        }
        else if (_Room == DinnerRoom)
        {
            kArrayList = GetAllWaitCatArray((int)eSortType.Grade, (int)eSortTurn.UP);
        }

        return kArrayList;
    }

    /// <summary>
    /// The plus button opens the shop directly.
    /// </summary>
    void Invoke_btn_plus(GameObject kGo)
    {
        SetShopPopup();
    }

    /// <summary>
    /// Each of the three "new" buttons stores its zero-based slot (0, 1 or 2) in iScoutSlot before
    /// opening the scout popup.
    /// </summary>
    void Invoke_btn_new_01(GameObject kGo)
    {
        iScoutSlot = 0;

        SetScoutPop();
    }

    void Invoke_btn_new_02(GameObject kGo)
    {
        iScoutSlot = 1;

        SetScoutPop();
    }

    void Invoke_btn_new_03(GameObject kGo)
    {
        iScoutSlot = 2;

        SetScoutPop();
    }

    void Invoke_Btn_Scout(GameObject kGo)
    {
        popup_cat_scout.SetActive(true);
    }

    /// <summary>
    /// Writes "current/capacity" for the four rooms, for example "3/5". Capacities come from the
    /// room table by room id. The promote, produce, explorer and enhance labels show LoveRoom,
    /// FishRoom, TempleRoom and DinnerRoom.
    /// </summary>
    void RoomMemberDisplay()
    {
        TableInfo_room kTable_fish = CGame.kTable.GetTableInfo_room(FishRoom.iRoomID);
        TableInfo_room kTable_temple = CGame.kTable.GetTableInfo_room(TempleRoom.iRoomID);
        TableInfo_room kTable_cafe = CGame.kTable.GetTableInfo_room(DinnerRoom.iRoomID);
        TableInfo_room kTable_love = CGame.kTable.GetTableInfo_room(LoveRoom.iRoomID);

        text_promote_count.text = LoveRoom.iCurrentCatCnt + "/" + kTable_love.iEntryCapacity;
        text_produce_count.text = FishRoom.iCurrentCatCnt + "/" + kTable_fish.iEntryCapacity;
        text_explorer_count.text = TempleRoom.iCurrentCatCnt + "/" + kTable_temple.iEntryCapacity;
        text_enhance_count.text = DinnerRoom.iCurrentCatCnt + "/" + kTable_cafe.iEntryCapacity;
    }

    /// <summary>
    /// Room navigation is ignored while bPopup is set. This covers open popups and a room
    /// transition still in progress.
    /// </summary>
    public void Invoke_btn_building_next(GameObject kGo)
    {
        if (bPopup == true)
        {
            return;
        }

        StartCoroutine(Coroutine_NextRoom());
    }

    public void Invoke_btn_building_prev(GameObject kGo)
    {
        if (bPopup == true)
        {
            return;
        }

        StartCoroutine(Coroutine_PrevRoom());
    }

    /// <summary>
    /// Holds bPopup during the transition so taps cannot start a second one. It plays the cover,
    /// waits kWait_05sec, hides cats and moves one view forward.
    /// </summary>
    IEnumerator Coroutine_NextRoom()
    {
        bPopup = true;
        DisplayCoverLeft();
        yield return kWait_05sec;

        CatActiveFalse();

        SetCurrentView(iView_Current + 1);
        bPopup = false;
    }

    IEnumerator Coroutine_PrevRoom()
    {
        bPopup = true;
        DisplayCoverRight();
        yield return kWait_05sec;

        CatActiveFalse();

        // Going back from Produce wraps to Promote. Every other view moves back by one.
        if (GetCurrentView() == (int)eSceneType.Produce)
        {
            SetCurrentView((int)eSceneType.Promote);
        }
        else
        {
            SetCurrentView(iView_Current - 1);
        }

        bPopup = false;
    }

    /// <summary>
    /// These four buttons jump straight to a room view and start FadeController. They do not check
    /// bPopup or play a cover.
    /// </summary>
    void Invoke_btn_main_produce(GameObject kGo)
    {
        SetCurrentView((int)eSceneType.Produce);
        StartCoroutine(FadeController());
    }

    void Invoke_btn_main_promote(GameObject kGo)
    {
        SetCurrentView((int)eSceneType.Promote);
        StartCoroutine(FadeController());
    }

    void Invoke_btn_main_enhance(GameObject kGo)
    {
        SetCurrentView((int)eSceneType.Cafe);
        StartCoroutine(FadeController());
    }

    void Invoke_btn_main_explorer(GameObject kGo)
    {
        SetCurrentView((int)eSceneType.Temple);
        StartCoroutine(FadeController());
    }

    /// <summary>
    /// Every listed room view, and view 6, returns to view 1. Unless bPopup is set, the sound plays
    /// whatever the current view is.
    /// </summary>
    void Invoke_btn_exit(GameObject kGo)
    {
        if (bPopup == true)
        {
            return;
        }

        switch (iView_Current)
        {
            case (int)eSceneType.Produce:
                SetCurrentView(1);
                break;
            case (int)eSceneType.Temple:
                SetCurrentView(1);
                break;
            case (int)eSceneType.Cafe:
                SetCurrentView(1);
                break;
            case (int)eSceneType.Promote:
                SetCurrentView(1);
                break;
            case 6:
                SetCurrentView(1);
                break;
        }

        CGameManager.Instance.kSndManager.PlaySound((int)eFX.eFX_Slot_Color);
    }

    /// <summary>
    /// Sets bPopup before opening the help book at page 1001 and the comic book at 1, which blocks
    /// room navigation meanwhile.
    /// </summary>
    void Invoke_btn_help(GameObject kGo)
    {
        bPopup = true;
        kHelpBook.SetHelpBook(1001);
    }

    void Invoke_btn_comic(GameObject kGo)
    {
        bPopup = true;
        kComicBook.SetComicBook(1);
    }

    /// <summary>
    /// Adds 100,000,000 food and coins, 1,000,000 gems and 1,000 of each material.
    /// </summary>
    void TestVersion()
    {
        kDef.iUserFood = kDef.iUserFood + 100000000;
        kDef.iUserCoin = kDef.iUserCoin + 100000000;
        kDef.iUserGem = kDef.iUserGem + 1000000;
        kDef.iMaterial_01 = kDef.iMaterial_01 + 1000;
        kDef.iMaterial_02 = kDef.iMaterial_02 + 1000;
        kDef.iMaterial_03 = kDef.iMaterial_03 + 1000;
    }

    /// <summary>
    /// Sets the four lobby bars. Fish and temple are accumulated goods divided by their maximum in
    /// float math, so 30 of 120 gives 0.25. The cafe and love bars come from their own calculation
    /// methods.
    /// </summary>
    public void UpdateLobby_Bar()
    {
        lobby_bar_grove.value = (float)FishRoom.iAccumulatedGoods / (float)FishRoom.iAccumulated_Max;
        lobby_bar_under.value = (float)TempleRoom.iAccumulatedGoods / (float)TempleRoom.iAccumulated_Max;
        lobby_bar_cafe.value = CalcCafeBarValue();
        lobby_bar_love.value = CalcLoveBarValue();
    }
}
