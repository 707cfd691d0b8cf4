using UnityEngine;

// A book shown over the scene on one page; the back key closes it and frees the scene's buttons.
public class CBook : MonoBehaviour
{
    public UILabel text_page;

    protected void OpenBook(string _page)
    {
        gameObject.SetActive(true);
        text_page.text = _page;
        BackButtonManager.Instance.kVoidCallbackFunction = CloseBook;
    }

    void CloseBook()
    {
        gameObject.SetActive(false);
        BackButtonManager.Instance.kVoidCallbackFunction = null;
        FindObjectsOfType<_SceneMain>()[0].bPopup = false;
    }
}
