/*
 * Holds a temple floor's number, set by SetFloor, and its floor label.
 */
using UnityEngine;

public class CFloorObject : MonoBehaviour
{
    public UILabel text_floor;
    public int iFloor;

    public void SetFloor(int _floor)
    {
        iFloor = _floor;
    }
}
