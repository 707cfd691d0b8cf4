/*
 * Owns the scene's shared services and publishes itself as Instance. Awake creates the tables, the
 * player data and the sound and ad helpers, and takes the GoogleCloudSave from its own object.
 * Every frame it saves the data again. Its methods spend currency, record used coupons, seat cats
 * in rooms, look up localized text and show the system popup.
 */
using UnityEngine;
using System;
using System.Globalization;

public class CGameManager : MonoBehaviour
{
    public static CGameManager Instance;

    public delegate void VoidCallbackFunction();

    public CTable kTable;
    public CDef kDef;
    public CSndManager kSndManager;
    public Adshelper kAdshelper;
    public GoogleCloudSave kCloudSave;

    public bool bLoginGoogle;

    public GameObject popup_system;
    public UILabel text_system;

    void Awake()
    {
        Instance = this;
        kTable = new CTable();
        kDef = new CDef();
        kSndManager = new CSndManager();
        kAdshelper = new Adshelper();
        // GoogleCloudSave has to be on this object already, as the host adds it before this
        // script.
        kCloudSave = GetComponent<GoogleCloudSave>();
    }

    // Keeps kCloudSaveData at the current data, so a cloud save always commits it.
    void Update()
    {
        // Runs every frame, so each field change shows up in the save text by the next frame.
        kDef.SaveDatabase();
    }

    public void SetLoginGoogle(bool _bLogin)
    {
        bLoginGoogle = _bLogin;
    }

    public void DisplaySystemPop(string _text)
    {
        popup_system.SetActive(true);
        text_system.text = _text;
        Debug.Log("SystemPop : " + _text);
    }

    public string GetText(int _id)
    {
        return kTable.GetText(_id, kDef.iLanguage);
    }

    // The IID of the coupon with this code, 0 when there is none.
    public int CheckEventCoupon(string _code)
    {
        foreach (TableInfo_coupon kCoupon in kTable.kCouponTable.Values)
        {
            if (kCoupon.sCode == _code)
            {
                return kCoupon.IID;
            }
        }

        return 0;
    }

    public void UseCoupon(int _IID)
    {
        // The IID goes into the first free slot; when no slot is 0, IndexOf gives -1 and the write
        // throws IndexOutOfRangeException.
        kDef.iCoupon_Index[Array.IndexOf(kDef.iCoupon_Index, 0)] = _IID;
    }

    public void MoneyExpand(ulong _amount, int _type)
    {
        if (_type == (int)eCurrencyType.Gold)
        {
            kDef.iUserCoin = kDef.iUserCoin - _amount;
        }
        else
        {
            // The amount is cast to int because gems are stored as an int.
            kDef.iUserGem = kDef.iUserGem - (int)_amount;
        }
    }

    // Seats a waiting cat in the first free seat within the room's capacity; a full room takes none.
    public void InsertRoom(CatSlot _kCatSlot, int _roomType, VoidCallbackFunction _callback)
    {
        RoomData kRoom = kDef.kRoomArray[_roomType];
        // The seat is the first one holding 0; IndexOf gives -1 when all 18 seats are taken.
        int iSeat = Array.IndexOf(kRoom.iUserCatID, 0);

        // A cat already in a room (status 1) is refused. So is a room whose first free seat is
        // past the capacity: with capacity 4 and seats 0 to 3 full, seat 4 is refused.
        if (_kCatSlot.iCatStatus != 0 || iSeat < 0 || iSeat >= kTable.GetTableInfo_room(kRoom.iRoomID).iEntryCapacity)
        {
            return;
        }

        kRoom.iUserCatID[iSeat] = _kCatSlot.iUID;
        kRoom.iCurrentCatCnt++;
        _kCatSlot.iCatStatus = 1;

        // The callback runs only when the cat has been seated.
        if (_callback != null)
        {
            _callback();
        }
    }

    public string ConvertToString(ulong _value)
    {
        // "N0" in the invariant culture gives grouped digits without decimals, for example 1234567
        // becomes "1,234,567".
        return _value.ToString("N0", CultureInfo.InvariantCulture);
    }
}
