using UnityEngine;

// Drives a cat seated in a room: its face sprite, its work clip and its attribute icon.
public class cCatController : MonoBehaviour
{
    CatSlot kCatSlot;

    public void SetCatSlot(CatSlot _kCatSlot)
    {
        kCatSlot = _kCatSlot;
    }

    public void SetDisPlayCat()
    {
        GetComponent<UISprite>().spriteName = "cat_" + kCatSlot.iCatID;
        gameObject.SetActive(true);
    }

    public void AutoPlayWork()
    {
        GetComponent<Animation>().Play("work");
    }

    public void SetAttrObj(GameObject _kAttrObj, Camera _kCamera)
    {
        _kAttrObj.transform.parent = transform;
        _kAttrObj.SetActive(true);
    }
}
