using UnityEngine;

// The mood of a seated cat, shown above it.
public class CFeel : MonoBehaviour
{
    CatSlot kCatSlot;

    public void SetParent(Transform _kParent)
    {
        transform.parent = _kParent;
    }

    public void SetCatSlot(CatSlot _kCatSlot)
    {
        kCatSlot = _kCatSlot;
        gameObject.SetActive(true);
    }
}
