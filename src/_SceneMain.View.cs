/*
 * Runs the main scene's start-up and screen state. Start sets the sort defaults and a random ad
 * event, shows the lobby and localizes the labels, and Update drives events and bars each frame.
 * The yes/no and expansion popups store a callback and raise bPopup and popup_black; closing one
 * clears them a tenth of a second later through Invoke. SetCurrentView and InserRoomRefresh redraw
 * either the temple floors or the cat face grid, which SetFaceGrid fills in the order SortCatArray
 * gives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The main scene's start, views, yes/no popups and cat list.
public partial class _SceneMain : MonoBehaviour
{
    void Start()
    {
        FloorStance = 1;
        LookFoward = Quaternion.identity;
        // Cached once, so that FadeController reuses the same half-second wait.
        kWait_05sec = new WaitForSeconds(0.5f);
        iSortMode = (int)eSortType.Level;
        iSortMode2 = (int)eSortTurn.UP;
        // The integer Random.Range excludes its upper bound, so with 3 adgem rows the index is 1,
        // 2 or 3.
        iADEvent_Index = Random.Range(1, CGame.kTable.kAdgemTable.Count + 1);

        // The lobby comes first; for view 1, InserRoomRefresh draws the face grid.
        SetCurrentView(1);
        LocalText_Localizing();
    }

    void Update()
    {
        EventAction();
        UpdateLobby_Bar();
        Update_under_bar();
    }

    /// <summary>
    /// Invoke calls this by its name, so renaming it breaks the delayed close.
    /// </summary>
    void bPopupDelay()
    {
        bPopup = false;
        popup_black.SetActive(false);
    }

    void SetPopup_YesNo(string _title, string _text, VoidCallbackFunction _callback)
    {
        // The callback is stored before the popup shows, so the yes button runs the action of the
        // popup that opened last.
        kYesNoCallback = _callback;
        text_yesno.text = _text;
        popup_yesno.SetActive(true);
        popup_black.SetActive(true);
        bPopup = true;
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);
    }

    void CloseYesNo()
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_yesno.SetActive(false);
        Invoke("bPopupDelay", 0.1f);
    }

    void Invoke_btn_yesno_yes(GameObject kGo)
    {
        CloseYesNo();
        // The callback runs after the popup is hidden; it has to be set, as SetPopupInit,
        // SetExpandSlot and SetScoutPop do.
        kYesNoCallback();
    }

    void Invoke_btn_yesno_no(GameObject kGo)
    {
        CloseYesNo();
    }

    void SetPopupInit()
    {
        SetPopup_YesNo(null, CGame.GetText(100013), CallBackInitData);
    }

    void CallBackInitData()
    {
        // Resets to a new player, saves at once, then redraws the current view.
        kDef.InitData();
        kDef.SaveDatabase();
        InserRoomRefresh();
    }

    void SetExpandSlot()
    {
        SetPopup_YesNo(null, CGame.GetText(100014), CallBackExpandSlot);
    }

    void CallBackExpandSlot()
    {
        // Each confirmation adds five: 10 becomes 15.
        kDef.iCatMaxCount = kDef.iCatMaxCount + 5;
    }

    void SetScoutPop()
    {
        SetPopup_YesNo(null, CGame.GetText(100015), CallBackScout);
    }

    void CallBackScout()
    {
        // At the limit only the message 110006 appears, and the scout popup stays open.
        if (kDef.GetCatCount() >= kDef.GetCatMaxCount())
        {
            CGame.DisplaySystemPop(CGame.GetText(110006));
            return;
        }

        CatSlot kCatSlot = kDef.CreateCat(CGame.kTable.GetTableInfo_cat(iScoutSlot + 1).iID);
        // The pre-increment gives the first scouted cat uid 1, then 2, so no cat takes the 0 used
        // for empty seats.
        kCatSlot.iUID = ++kDef.iLastCatID;

        kDef.InsertCatArray(kCatSlot);
        SetFaceGrid(iScrollMode, iSortMode, iSortMode2);
        popup_cat_scout.SetActive(false);
    }

    void SetExpandPop(VoidCallbackFunction _callback)
    {
        kExpandCallback = _callback;
        popup_expand.SetActive(true);
        popup_black.SetActive(true);
        bPopup = true;
        CGame.kSndManager.PlaySound((int)eFX.eFX_ScaleUp);
    }

    // Opens the next floor: the temple moves to its next room row; bPopup stays true for the callback.
    void Invoke_btn_expand_yes(GameObject kGo)
    {
        // The temple moves to the next row, for example 201 to 202, only when that row exists;
        // Floor_Max then reads its capacity.
        if (CGame.kTable.GetTableInfo_room(TempleRoom.iRoomID + 1) != null)
        {
            TempleRoom.iRoomID = TempleRoom.iRoomID + 1;
        }

        kDef.SaveDatabase();
        popup_expand.SetActive(false);
        popup_black.SetActive(false);
        kExpandCallback();
    }

    void Invoke_btn_expand_no(GameObject kGo)
    {
        CGame.kSndManager.PlaySound((int)eFX.eFX_ComeIn);
        popup_expand.SetActive(false);
        Invoke("bPopupDelay", 0.1f);
    }

    // Covers the floors above _entry; the first of them shows its expansion button.
    void SetUnderRoomEntry(int _entry)
    {
        GameObject[] kFloors = { under_floor_01, under_floor_02, under_floor_03 };
        GameObject[] kCovers = { under_bg_floor_expansion_01, under_bg_floor_expansion_02, under_bg_floor_expansion_03 };

        for (int i = 0; i < kFloors.Length; ++i)
        {
            // For example, with _entry 1 floors 2 and 3 are covered and only floor 2 shows its
            // button; with _entry 3 no floor is covered and no button shows.
            kCovers[i].SetActive(i + 1 > _entry);

            GameObject kBtn = FindUnderExpansionBtn(kFloors[i]);
            kBtn.SetActive(i == _entry);
            // The click handler is assigned again on each call, replacing any earlier one.
            UIEventListener.Get(kBtn).onClick = Invoke_btn_expansion_under;
        }
    }

    void LocalText_Localizing()
    {
        foreach (CLocalText kText in FindObjectsOfType<CLocalText>())
        {
            // Each CLocalText found at this point gets its text in the player's current language.
            kText.text = CGame.GetText(kText.iTextID);
        }

        kDef.SaveDatabase();
    }

    // Shows view _view only (past 5 it comes round to 2) and refreshes it.
    void SetCurrentView(int _view)
    {
        GameObject[] kViews = { view_01, view_02, view_03, view_04, view_05 };

        if (_view > kViews.Length)
        {
            _view = 2;
        }

        iView_Current = _view;

        for (int i = 0; i < kViews.Length; ++i)
        {
            // Only view i + 1 stays active.
            kViews[i].SetActive(i + 1 == _view);
        }

        InserRoomRefresh();
    }

    int GetCurrentView()
    {
        return iView_Current;
    }

    void InserRoomRefresh()
    {
        RoomMemberDisplay();

        // The temple view (3) draws its floors; every other view, the lobby included, redraws the
        // face grid with the last sort.
        if (iView_Current == (int)eSceneType.Temple)
        {
            SetUnderRoom();
        }
        else
        {
            SetFaceGrid(iScrollMode, iSortMode, iSortMode2);
        }
    }

    IEnumerator FadeController()
    {
        fade_black.SetActive(true);
        // The black cover shows for the half-second wait before it is hidden again.
        yield return kWait_05sec;
        fade_black.SetActive(false);
    }

    void DisplayCoverLeft()
    {
        ani_cover.Play("cover_left");
    }

    void DisplayCoverRight()
    {
        ani_cover.Play("cover_right");
    }

    void CatActiveFalse()
    {
        GameObject[] kCats = { Cat_01, Cat_02, Cat_03, Cat_04, Cat_05, Cat_06, Cat_07, Cat_08, Cat_09, Cat_10, Cat_11, Cat_12 };

        foreach (GameObject kCat in kCats)
        {
            kCat.SetActive(false);
        }
    }

    float CalcCafeBarValue()
    {
        // For example, 250 goods with a maximum of 1000 gives 0.25.
        return (float)DinnerRoom.iAccumulatedGoods / (float)DinnerRoom.iAccumulated_Max;
    }

    float CalcLoveBarValue()
    {
        return (float)LoveRoom.iAccumulatedGoods / (float)LoveRoom.iAccumulated_Max;
    }

    // One face a cat in grid_face, in the order of the sort; faces past the cat count are hidden.
    void SetFaceGrid(int _mode, int _sort, int _turn)
    {
        iScrollMode = _mode;

        ArrayList kArray = SortCatArray(kDef.kCatArray, _sort, _turn);

        // Faces are only added, when there are more cats than children; i = 9 makes "face_10".
        for (int i = grid_face.childCount; i < kArray.Count; ++i)
        {
            GameObject kFace = new GameObject("face_" + (i + 1).ToString("00"));
            kFace.AddComponent<UISprite>();
            kFace.AddComponent<ScrollItem>();
            kFace.transform.parent = grid_face;
        }

        for (int i = 0; i < grid_face.childCount; ++i)
        {
            Transform kFace = grid_face.GetChild(i);
            // Faces past the cat count are hidden, not destroyed, and are reused when more cats
            // arrive.
            kFace.gameObject.SetActive(i < kArray.Count);

            if (i < kArray.Count)
            {
                // The sprite is named after the cat id, and the face keeps the cat's uid.
                kFace.GetComponent<UISprite>().spriteName = "face_" + ((CatSlot)kArray[i]).iCatID;
                kFace.GetComponent<ScrollItem>().ItemData = ((CatSlot)kArray[i]).iUID;
            }
        }
    }

    ArrayList GetAllWaitCatArray(int _sort, int _turn)
    {
        // Only waiting cats (status 0) are listed.
        return SortCatArray(kDef.kCatArray.FindAll(kCat => kCat.iCatStatus == 0), _sort, _turn);
    }

    // UP puts the largest first; ties go by uid.
    ArrayList SortCatArray(List<CatSlot> _kCats, int _sort, int _turn)
    {
        ArrayList kSortArray = new ArrayList();

        foreach (CatSlot kCat in _kCats)
        {
            AutoSortunitClass kUnit = new AutoSortunitClass();
            kUnit.m_Catslot = kCat;
            // The uid is the second key, used for ties.
            kUnit.m_value2 = kCat.iUID;

            if (_sort == (int)eSortType.Level)
            {
                kUnit.m_value = kCat.iLevel;
            }
            else if (_sort == (int)eSortType.Like)
            {
                kUnit.m_value = kCat.iLike;
            }
            else
            {
                // Any sort other than Level or Like uses the grade from the cat table row for
                // iCatID.
                kUnit.m_value = CGame.kTable.GetTableInfo_cat(kCat.iCatID).iGrade;
            }

            kSortArray.Add(kUnit);
        }

        if (_turn == (int)eSortTurn.UP)
        {
            kSortArray.Sort(new AutoSortunitClassCompare());
        }
        else
        {
            // Any turn other than UP uses the second comparer.
            kSortArray.Sort(new AutoSortunitClassCompare2());
        }

        ArrayList kArray = new ArrayList();

        // The sort units are unwrapped, so the result holds the CatSlot objects themselves in
        // sorted order.
        foreach (AutoSortunitClass kUnit in kSortArray)
        {
            kArray.Add(kUnit.m_Catslot);
        }

        return kArray;
    }
}
