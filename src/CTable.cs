/*
 * Loads each game table once, when a CTable is created, into a dictionary keyed by row ID.
 * LoadTable reads a tab-separated text asset from Resources, matches each header name to a public
 * field of the row type by reflection, and converts each cell with the invariant culture. The
 * typed GetTableInfo methods look rows up through GetRow, which gives null for an unknown ID.
 * GetText picks the text column that matches a language number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class TableInfo_coupon
{
    public int IID;
    public string sCode;
    public int iCouponType;     // 1 gems, 2 a cat
    public int iGive;           // the gems, or the cat table row
}

public class TableInfo_cat
{
    public int iID;
    public int iGrade;
}

public class TableInfo_cash
{
    public int iID;
    public float fProductPrice;
    public string sCurrency;
    public int iCurrencyType;   // eCurrencyType
    public int iGiveGem;
    public int iExchange;
}

public class TableInfo_adgem
{
    public int iID;
    public int iEventType;      // 1-3 material 1-3, 4 gems
    public int iPayValue;
    public int iNeedCoolTimeMin;
}

public class TableInfo_room
{
    public int iID;
    public int iEntryCapacity;
}

public class TableInfo_text
{
    public int iID;
    public string sKorean;
    public string sEnglish;
    public string sJapanese;
}

// The game's tables, read from the tab-separated files in Resources/Table: a header line of field
// names, then a row a line, keyed by its first column.
public class CTable
{
    /// <summary>
    /// These initializers run when the CTable is constructed, so each table file is read once for
    /// each CTable.
    /// </summary>
    public Dictionary<int, TableInfo_coupon> kCouponTable = LoadTable<TableInfo_coupon>("coupon");
    public Dictionary<int, TableInfo_cat> kCatTable = LoadTable<TableInfo_cat>("cat");
    public Dictionary<int, TableInfo_cash> kCashTable = LoadTable<TableInfo_cash>("cash");
    public Dictionary<int, TableInfo_adgem> kAdgemTable = LoadTable<TableInfo_adgem>("adgem");
    public Dictionary<int, TableInfo_room> kRoomTable = LoadTable<TableInfo_room>("room");
    public Dictionary<int, TableInfo_text> kTextTable = LoadTable<TableInfo_text>("text");

    static Dictionary<int, T> LoadTable<T>(string _name) where T : new()
    {
        Dictionary<int, T> kTable = new Dictionary<int, T>();
        // Removing '\r' lets files with Windows line endings split into clean lines on '\n'.
        string[] kLines = Resources.Load<TextAsset>("Table/" + _name).text.Replace("\r", "").Split('\n');
        // Each header name has to be the exact name of a public field of T; otherwise GetField
        // returns null and setting that cell fails.
        string[] kHeader = kLines[0].Split('\t');

        for (int i = 1; i < kLines.Length; ++i)
        {
            // Blank lines are skipped, such as the empty one after a final newline.
            if (kLines[i].Length == 0)
            {
                continue;
            }

            string[] kCells = kLines[i].Split('\t');
            T kInfo = new T();

            for (int j = 0; j < kHeader.Length; ++j)
            {
                FieldInfo kField = typeof(T).GetField(kHeader[j]);
                // For example, a header "iEntryCapacity" with the cell "6" sets the int 6, and
                // "0.99" under "fProductPrice" is read with a dot as the decimal separator in any
                // culture.
                kField.SetValue(kInfo, Convert.ChangeType(kCells[j], kField.FieldType, CultureInfo.InvariantCulture));
            }

            // The key is the first cell parsed as an int, whatever its header; a later row with
            // the same key replaces the earlier one.
            kTable[int.Parse(kCells[0])] = kInfo;
        }

        return kTable;
    }

    static T GetRow<T>(Dictionary<int, T> _kTable, int _id) where T : class
    {
        T kInfo = null;
        // TryGetValue leaves kInfo null when the ID is missing, and that null is returned.
        _kTable.TryGetValue(_id, out kInfo);
        return kInfo;
    }

    public TableInfo_coupon GetTableInfo_coupon(int _id) { return GetRow(kCouponTable, _id); }
    public TableInfo_cat GetTableInfo_cat(int _id) { return GetRow(kCatTable, _id); }
    public TableInfo_cash GetTableInfo_cash(int _id) { return GetRow(kCashTable, _id); }
    public TableInfo_adgem GetTableInfo_adgem(int _id) { return GetRow(kAdgemTable, _id); }
    public TableInfo_room GetTableInfo_room(int _id) { return GetRow(kRoomTable, _id); }

    public string GetText(int _id, int _language)
    {
        TableInfo_text kText = GetRow(kTextTable, _id);

        // Korean (1) and Japanese (3) have their own columns; English and any other number fall
        // through to sEnglish.
        if (_language == (int)eLanguage.Korean)
        {
            return kText.sKorean;
        }
        if (_language == (int)eLanguage.Japanese)
        {
            return kText.sJapanese;
        }
        return kText.sEnglish;
    }
}
