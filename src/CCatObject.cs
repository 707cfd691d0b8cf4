/*
 * Links a cat's scene object to its CatSlot, which it stores and returns unchanged.
 */
using UnityEngine;

public class CCatObject : MonoBehaviour
{
    CatSlot kCatSlot;

    public void SetCatSlot(CatSlot _kCatSlot)
    {
        kCatSlot = _kCatSlot;
    }

    public CatSlot GetCatSlot()
    {
        return kCatSlot;
    }
}
