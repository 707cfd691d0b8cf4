/// <summary>
/// Opens the book with the page number as its page text.
/// </summary>
public class CComicBook : CBook
{
    public void SetComicBook(int _page)
    {
        OpenBook(_page.ToString());
    }
}
