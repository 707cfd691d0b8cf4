using UnityEngine;

public class BackButtonManager : MonoBehaviour
{
    public static BackButtonManager Instance;

    public delegate void VoidCallbackFunction();

    // What the back key does now; each popup sets it when it opens and clears it when it closes.
    public VoidCallbackFunction kVoidCallbackFunction;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && kVoidCallbackFunction != null)
        {
            kVoidCallbackFunction();
        }
    }
}
