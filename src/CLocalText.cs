// A label whose text is the text iTextID in the player's language.
public class CLocalText : UILabel
{
    public int iTextID;
}
