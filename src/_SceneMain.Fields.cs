/*
 * Declares the main scene's object references as public fields for the scene to fill, along with
 * the scene's private state. Shortcut properties read through CGameManager.Instance on each
 * access: the player data, the four rooms by eRoom index, and the temple's floor count taken from
 * its room row's capacity.
 */
using UnityEngine;
using System.Collections;

// The scene objects that the main scene's scripts use, and its state.
public partial class _SceneMain : MonoBehaviour
{
    /// <summary>
    /// SetCurrentView shows exactly one of these five, by number from 1 to 5.
    /// </summary>
    public GameObject view_01;
    public GameObject view_02;
    public GameObject view_03;
    public GameObject view_04;
    public GameObject view_05;

    public GameObject popup_bg;
    public GameObject popup_bg_01;
    public GameObject popup_bg_02;
    /// <summary>
    /// A dimmer shown behind the yes/no and expansion popups; bPopupDelay or the expansion's yes
    /// button hides it.
    /// </summary>
    public GameObject popup_black;
    public GameObject popup_option;
    public GameObject popup_shop;
    public GameObject popup_gift;
    public GameObject popup_cat_scout;
    public GameObject popup_yesno;
    public GameObject popup_expand;
    public GameObject m_popup_levelup;
    public GameObject m_popup_review;
    public GameObject fade_black;
    public GameObject btn_gift;

    public Animation ani_popup;
    public Animation ani_popup_grp;
    public Animation ani_cover;
    public Animation btn_gift_ani;
    public Animation ListAni;

    public UISprite btn_kor_option;
    public UISprite btn_eng_option;
    public UISprite btn_jpn_option;
    public UISprite btn_sound_option;
    public UISprite btn_bgm_option;

    public UILabel text_code_option;
    public UILabel text_yesno;
    public UILabel text_produce_count;
    public UILabel text_explorer_count;
    public UILabel text_enhance_count;
    public UILabel text_promote_count;

    /// <summary>
    /// Its rows list_01 to list_06 each carry a ScrollItem with cost and count labels.
    /// </summary>
    public Transform list_popup_shop;
    /// <summary>
    /// SetFaceGrid adds face children here as the cat count grows and hides the extra ones, but
    /// never removes them.
    /// </summary>
    public Transform grid_face;

    /// <summary>
    /// The sort buttons' images, for the sort key and the sort turn.
    /// </summary>
    public GameObject sort_01_img_01;
    public GameObject sort_01_img_02;
    public GameObject sort_01_img_03;
    public GameObject sort_02_img_01;
    public GameObject sort_02_img_02;

    /// <summary>
    /// The lobby gauges; CalcCafeBarValue and CalcLoveBarValue give the fractions for the cafe and
    /// love bars.
    /// </summary>
    public UISlider lobby_bar_grove;
    public UISlider lobby_bar_under;
    public UISlider lobby_bar_cafe;
    public UISlider lobby_bar_love;

    public CHelpBook kHelpBook;
    public CComicBook kComicBook;

    // The temple (underground) view
    public GameObject under_floor_01;
    public GameObject under_floor_02;
    public GameObject under_floor_03;
    /// <summary>
    /// SetUnderRoomEntry shows cover i + 1 on each floor above the open entry.
    /// </summary>
    public GameObject under_bg_floor_expansion_01;
    public GameObject under_bg_floor_expansion_02;
    public GameObject under_bg_floor_expansion_03;
    public Animation expansion_ani_floor_01_under;
    public Animation expansion_ani_floor_02_under;
    public Animation expansion_ani_floor_03_under;
    public GameObject bg_under_01;
    public GameObject bg_under_02;
    public UISlider under_bar_storage;
    public UILabel under_bar_text_count;
    public UILabel under_text_max;
    public Camera Camera_0;

    /// <summary>
    /// The twelve cat figures; CatActiveFalse hides all of them.
    /// </summary>
    public GameObject Cat_01;
    public GameObject Cat_02;
    public GameObject Cat_03;
    public GameObject Cat_04;
    public GameObject Cat_05;
    public GameObject Cat_06;
    public GameObject Cat_07;
    public GameObject Cat_08;
    public GameObject Cat_09;
    public GameObject Cat_10;
    public GameObject Cat_11;
    public GameObject Cat_12;

    public GameObject Attr_01;
    public GameObject Attr_02;
    public GameObject Attr_03;
    public GameObject Attr_04;
    public GameObject Attr_05;
    public GameObject Attr_06;

    public CCountFollow count_cat_follow_01;
    public CCountFollow count_cat_follow_02;
    public CCountFollow count_cat_follow_03;
    public CCountFollow count_cat_follow_04;
    public CCountFollow count_cat_follow_05;
    public CCountFollow count_cat_follow_06;

    public CFeel Feel_01;
    public CFeel Feel_02;
    public CFeel Feel_03;
    public CFeel Feel_04;
    public CFeel Feel_05;
    public CFeel Feel_06;

    // True while a popup, a book or a room change holds the room buttons.
    public bool bPopup;

    /// <summary>
    /// The shown view, 1 to 5, as set by SetCurrentView.
    /// </summary>
    int iView_Current;
    /// <summary>
    /// The grid mode, the sort key (an eSortType) and the sort turn (an eSortTurn) last used for
    /// the face grid.
    /// </summary>
    int iScrollMode;
    int iSortMode;
    int iSortMode2;
    /// <summary>
    /// Zero-based: a scout creates the cat in cat table row iScoutSlot + 1.
    /// </summary>
    int iScoutSlot;
    /// <summary>
    /// A random adgem table row, picked in Start.
    /// </summary>
    int iADEvent_Index;
    int iActivate_number;
    int FloorStance;
    int event_touch;
    int reset_count;
    bool bADEvent;
    bool bADEvent_CoolTime;
    bool bWaitListUp;
    Quaternion LookFoward;
    WaitForSeconds kWait_05sec;

    /// <summary>
    /// Each one is stored when its popup opens and called by that popup's yes button.
    /// </summary>
    VoidCallbackFunction kYesNoCallback;
    VoidCallbackFunction kExpandCallback;

    CGameManager CGame { get { return CGameManager.Instance; } }

    CDef kDef { get { return CGame.kDef; } }

    // Read from the data each time, since a cloud load replaces it.
    RoomData FishRoom { get { return kDef.kRoomArray[(int)eRoom.Fish]; } }
    RoomData TempleRoom { get { return kDef.kRoomArray[(int)eRoom.Temple]; } }
    RoomData DinnerRoom { get { return kDef.kRoomArray[(int)eRoom.Dinner]; } }
    RoomData LoveRoom { get { return kDef.kRoomArray[(int)eRoom.Cafe]; } }

    // Two seats a floor
    int Floor_Max { get { return CGame.kTable.GetTableInfo_room(TempleRoom.iRoomID).iEntryCapacity / 2; } }
}
