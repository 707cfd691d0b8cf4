/*
 * Holds the player's data: currencies, levels, the cat list and four rooms whose seats hold cat
 * uids. InitData resets everything to a new player's values, and the constructor calls it.
 * SaveDatabase turns the data into "name=value" text kept in kCloudSaveData and PlayerPrefs.
 * ConvertLoadCloudData reads that text back over the data and then saves again. KickCat clears a
 * cat's seat and its waiting status together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

/// <summary>
/// One owned cat; its iUID is what room seats store, so a uid of 0 would read as an empty seat.
/// </summary>
public class CatSlot
{
    public int iUID;
    public int iCatID;
    public int iLevel;
    public int iLike;
    public int iCatStatus;      // 0 waiting, 1 in a room
    public int iSameBuff;
}

public class RoomData
{
    public int iRoomType;       // eRoom
    public int iRoomID;         // row of the room table
    public int[] iUserCatID = new int[18];     // uid of the cat in each seat, 0 for an empty seat
    /// <summary>
    /// The number of non-zero seats, kept in step by KickCat, CGameManager.InsertRoom and
    /// ConvertLoadCloudData.
    /// </summary>
    public int iCurrentCatCnt;
    /// <summary>
    /// The lobby bars show goods divided by iAccumulated_Max; InitData sets that maximum to 1000.
    /// </summary>
    public ulong iAccumulatedGoods;
    public ulong iAccumulated_Max;
}

// The player's data.
public class CDef
{
    public int iUserGem;
    public ulong iUserCoin;
    public ulong iUserFood;
    public ulong iMaterial_01;
    public ulong iMaterial_02;
    public ulong iMaterial_03;
    public int iUserLevel;
    public int iLanguage;
    public int iLastCatID;
    /// <summary>
    /// The scout limit: 10 for a new player, raised by 5 with each confirmed slot expansion.
    /// </summary>
    public int iCatMaxCount;
    /// <summary>
    /// The IIDs of used coupons, one per slot, with 0 marking a free slot; InitData makes 100
    /// slots.
    /// </summary>
    public int[] iCoupon_Index;
    public List<CatSlot> kCatArray;
    public RoomData[] kRoomArray;

    // The data as SaveDatabase last wrote it, or as a cloud load read it.
    public byte[] kCloudSaveData = new byte[0];

    public CDef()
    {
        InitData();
    }

    // A new player's data.
    public void InitData()
    {
        // Zeroes every public int and ulong field by reflection, converting the 0 to each field's
        // own type before setting it.
        foreach (FieldInfo kField in typeof(CDef).GetFields())
        {
            if (kField.FieldType == typeof(int) || kField.FieldType == typeof(ulong))
            {
                kField.SetValue(this, Convert.ChangeType(0, kField.FieldType));
            }
        }

        iUserLevel = 1;
        iLanguage = (int)eLanguage.English;
        iCatMaxCount = 10;
        iCoupon_Index = new int[100];
        kCatArray = new List<CatSlot>();
        // One room for each eRoom index, with room table rows 101, 201, 301 and 401 (i = 2 gives
        // 301).
        kRoomArray = new RoomData[4];

        for (int i = 0; i < kRoomArray.Length; ++i)
        {
            kRoomArray[i] = new RoomData();
            kRoomArray[i].iRoomType = i;
            kRoomArray[i].iRoomID = 101 + i * 100;
            kRoomArray[i].iAccumulated_Max = 1000;
        }
    }

    public int GetCatCount()
    {
        return kCatArray.Count;
    }

    public int GetCatMaxCount()
    {
        return iCatMaxCount;
    }

    /// <summary>
    /// The new cat has uid 0 and status 0 (waiting); the caller gives it its uid, as CallBackScout
    /// does with ++iLastCatID.
    /// </summary>
    public CatSlot CreateCat(int _catID)
    {
        CatSlot kCatSlot = new CatSlot();
        kCatSlot.iCatID = _catID;
        kCatSlot.iLevel = 1;
        return kCatSlot;
    }

    public void InsertCatArray(CatSlot _kCatSlot)
    {
        kCatArray.Add(_kCatSlot);
    }

    public CatSlot FindCatSlot(int _uid)
    {
        // List.Find returns null when no cat has that uid.
        return kCatArray.Find(kCat => kCat.iUID == _uid);
    }

    // Frees the cat's seat; the cat waits again.
    public void KickCat(CatSlot _kCatSlot)
    {
        foreach (RoomData kRoom in kRoomArray)
        {
            // Array.IndexOf finds only the first seat holding the uid in each room, and returns -1
            // when there is none.
            int iSeat = Array.IndexOf(kRoom.iUserCatID, _kCatSlot.iUID);

            if (iSeat >= 0)
            {
                kRoom.iUserCatID[iSeat] = 0;
                kRoom.iCurrentCatCnt--;
            }
        }

        // The status becomes 0 even when no seat held the cat.
        _kCatSlot.iCatStatus = 0;
    }

    /// <summary>
    /// Any type other than Gold is checked against the gems.
    /// </summary>
    public bool IsMoney(ulong _amount, int _type)
    {
        if (_type == (int)eCurrencyType.Gold)
        {
            return iUserCoin >= _amount;
        }

        return (ulong)iUserGem >= _amount;
    }

    // Writes the data as text lines "name=value": the numbers, the used coupons, then a line a cat
    // (uid,cat id,level,like,status,same buff) and a line a room (type,room id,goods,max,its seats).
    public void SaveDatabase()
    {
        // For example, a new player writes "iUserLevel=1", then an empty "iCoupon_Index=" line, no
        // cat lines, and "room=0,101,0,1000," followed by 18 zeros.
        StringBuilder kBuilder = new StringBuilder();

        foreach (FieldInfo kField in typeof(CDef).GetFields())
        {
            if (kField.FieldType == typeof(int) || kField.FieldType == typeof(ulong))
            {
                kBuilder.AppendLine(kField.Name + "=" + kField.GetValue(this));
            }
        }

        // Only used coupon IIDs are written, with the free 0 slots dropped.
        kBuilder.AppendLine("iCoupon_Index=" + string.Join(",", Array.FindAll(iCoupon_Index, i => i != 0)));

        foreach (CatSlot kCat in kCatArray)
        {
            kBuilder.AppendLine("cat=" + string.Join(",", kCat.iUID, kCat.iCatID, kCat.iLevel, kCat.iLike, kCat.iCatStatus, kCat.iSameBuff));
        }

        foreach (RoomData kRoom in kRoomArray)
        {
            kBuilder.AppendLine("room=" + string.Join(",", kRoom.iRoomType, kRoom.iRoomID, kRoom.iAccumulatedGoods, kRoom.iAccumulated_Max) + "," + string.Join(",", kRoom.iUserCatID));
        }

        // The same text goes both into the bytes that a cloud save commits and into PlayerPrefs
        // under "SaveData".
        kCloudSaveData = Encoding.UTF8.GetBytes(kBuilder.ToString());
        PlayerPrefs.SetString("SaveData", kBuilder.ToString());
    }

    // Reads kCloudSaveData, as SaveDatabase writes it, over the data; empty data changes nothing.
    public void ConvertLoadCloudData()
    {
        // The reset runs only for non-empty text, so empty data leaves the current values in
        // place; the loop then finds no line with an '='.
        string sData = Encoding.UTF8.GetString(kCloudSaveData);

        if (sData.Trim().Length > 0)
        {
            InitData();
        }

        foreach (string sLine in sData.Split('\n'))
        {
            // The split is on '\n' alone, so Trim also strips a '\r' that AppendLine may leave at
            // the end of each line.
            string[] kPair = sLine.Trim().Split('=');

            if (kPair.Length != 2)
            {
                continue;
            }

            // Every value is read as a ulong, and each branch narrows it to the type of its target
            // field.
            ulong[] kValue = Array.ConvertAll(kPair[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), ulong.Parse);

            if (kPair[0] == "iCoupon_Index")
            {
                // InitData has just cleared the slots, so the listed IIDs fill them from slot 0
                // onward.
                for (int i = 0; i < kValue.Length; ++i)
                {
                    iCoupon_Index[i] = (int)kValue[i];
                }
            }
            else if (kPair[0] == "cat")
            {
                // The values come in the order SaveDatabase writes them: uid, cat id, level, like,
                // status, same buff.
                CatSlot kCat = CreateCat((int)kValue[1]);
                kCat.iUID = (int)kValue[0];
                kCat.iLevel = (int)kValue[2];
                kCat.iLike = (int)kValue[3];
                kCat.iCatStatus = (int)kValue[4];
                kCat.iSameBuff = (int)kValue[5];
                InsertCatArray(kCat);
            }
            else if (kPair[0] == "room")
            {
                // The first value is the room type and picks the room by its index in kRoomArray
                // (0 to 3).
                RoomData kRoom = kRoomArray[kValue[0]];
                kRoom.iRoomID = (int)kValue[1];
                kRoom.iAccumulatedGoods = kValue[2];
                kRoom.iAccumulated_Max = kValue[3];

                // The seats start at the fifth value, so value i goes into seat i - 4.
                for (int i = 4; i < kValue.Length; ++i)
                {
                    kRoom.iUserCatID[i - 4] = (int)kValue[i];
                }

                // For example, seats holding uids 3 and 7 with the other 16 at 0 give a count of
                // 18 - 16 = 2.
                kRoom.iCurrentCatCnt = kRoom.iUserCatID.Length - Array.FindAll(kRoom.iUserCatID, i => i == 0).Length;
            }
            else
            {
                // Any other name is taken as a public CDef field; ChangeType narrows the ulong to
                // int where the field needs it.
                FieldInfo kField = typeof(CDef).GetField(kPair[0]);
                kField.SetValue(this, Convert.ChangeType(kValue[0], kField.FieldType));
            }
        }

        // The data is saved again so that kCloudSaveData and PlayerPrefs hold text written from
        // the data just loaded.
        SaveDatabase();
    }
}
