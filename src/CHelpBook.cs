/// <summary>
/// Opens the book on text _id in the player's language.
/// </summary>
public class CHelpBook : CBook
{
    public void SetHelpBook(int _id)
    {
        OpenBook(CGameManager.Instance.GetText(_id));
    }
}
