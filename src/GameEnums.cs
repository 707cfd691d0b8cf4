public enum eLanguage
{
    Korean = 1,
    English,
    Japanese,
}

// View 1 is the lobby; the rooms are views 2 to 5.
public enum eSceneType
{
    Produce = 2,
    Temple,
    Cafe,
    Promote,
}

// Index of a room in CDef.kRoomArray; Cafe is the love room.
public enum eRoom
{
    Fish,
    Temple,
    Dinner,
    Cafe,
}

public enum eSortType
{
    Level = 4,
    Like,
    Grade,
}

public enum eSortTurn
{
    UP,
    Down,
}

public enum eCurrencyType
{
    Gold,
    Gem,
}

public enum eCheckEvent
{
    Event = 100,
}

public enum eFX
{
    eFX_Button,
    eFX_ComeIn,
    eFX_ScaleUp,
    eFX_ScaleDown,
    eFX_Skill_Up,
    eFX_Feeding_Ver,
    eFX_Slot_Color,
}
