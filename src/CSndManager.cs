/*
 * Logs a sound effect by its eFX name, unless the effect volume is zero.
 */
using UnityEngine;

public class CSndManager
{
    public float fVolume_fx = 0.4f;
    public float fVolume_bgm = 0.4f;

    public void PlaySound(int _index)
    {
        if (fVolume_fx == 0f)
        {
            return;
        }

        Debug.Log("PlaySound " + (eFX)_index);
    }
}
