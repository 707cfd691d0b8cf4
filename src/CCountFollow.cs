using UnityEngine;

// The count of goods that follows a seated cat on the screen.
public class CCountFollow : MonoBehaviour
{
    CatSlot kCatSlot;
    Camera kWorldCamera;

    public bool bActive
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void SetResourceGet(CatSlot _kCatSlot)
    {
        kCatSlot = _kCatSlot;
        bActive = true;
    }

    public void SetParent(Transform _kParent)
    {
        transform.parent = _kParent;
    }

    public void SetWorldCam(Camera _kCamera)
    {
        kWorldCamera = _kCamera;
    }
}
