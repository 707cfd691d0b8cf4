/*
 * Saves and loads two Google Play Games saved-game slots: "data_neko" holds the game manager's
 * cloud save bytes, and "data_event" holds a short number stored as UTF-8 text. Awake configures
 * and activates Play Games with saved games enabled, and Start tries to sign in and reports the
 * result to the game manager. Each public save or load returns early when the local user is not
 * authenticated; otherwise it opens the slot with automatic conflict resolution and goes on
 * through chained callbacks: open, then commit or read. Static fields carry state from each call
 * into its callbacks: the event bytes to write, the callback after an event read, the flag that
 * silences popups, and the time marks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GoogleCloudSave : MonoBehaviour
{
    public delegate void VoidCallbackFunction();

    /// <summary>
    /// Set by LoadToCloud_Event and run only after a successful event read; a failed read leaves it
    /// uncalled.
    /// </summary>
    public static VoidCallbackFunction kVoidCallbackFunction;

    /// <summary>
    /// Assigned just before an event slot is opened for saving, and written by the open callback.
    /// </summary>
    private static byte[] eventByte;
    /// <summary>
    /// -1 after a failed read or an empty slot, otherwise the parsed number; 0 until the first
    /// read.
    /// </summary>
    private static int eventCheck;

    // Play is counted from these marks to the next save of each slot.
    private static float fLastSaveTime, fLastEventSaveTime;

	void Awake () 
	{
        Debug.Log("ENABLE");
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        // InitializeInstance runs before Activate so that the activated platform has saved games
        // enabled.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        Debug.Log("PLAY_GAMES_ACTIVATE");
	}

    void Start () 
	{

        GoogleLogin();
	}
    /// <summary>
    /// Only waits 2.5 seconds and does no other work.
    /// </summary>
    IEnumerator Coroutine_GoogleLogin()
    {

        yield return new WaitForSeconds(2.5f);
    }

    void GoogleLogin () 
	{
		// Sign-in is tried only when not already authenticated, and both outcomes are passed to
		// the game manager.
		if (!Social.localUser.authenticated) 
		{
            Debug.Log("TRY LOGIN");
			PlayGamesPlatform.Instance.Authenticate((bool success) =>  {
                if (success)
                {
                    CGameManager.Instance.SetLoginGoogle(true);
                }
                else
                {
                    CGameManager.Instance.SetLoginGoogle(false);
                }
    });
		}
	}

    static bool CheckLogin()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// When true, OnSavedGameWritten shows no popup. Event saves leave it unchanged, so their
    /// popups follow the last main save call.
    /// </summary>
    static bool bAuto = false;
    public void AutoSaveToCloud()
    {
        // Set before the login check, so it stays true even when no save happens.
        bAuto = true; 
        if (!CheckLogin())
            return;

        OpenSavedGame("data_neko", true);
    }

	public void SaveToCloud() //오토세이브이외
	{
        Debug.Log("FUNC : SAVE_TO_CLOUD");
        bAuto = false; 
        if (!CheckLogin())
        {
            return;
        }
        Debug.Log("FUNC : CHECK_LOGIN TURE");
        OpenSavedGame("data_neko", true);

    }
    public void LoadToCloud()
    {
        Debug.Log("FUNC : LOAD_TO_CLOUD");
        if (!CheckLogin())
            return;

        OpenSavedGame("data_neko", false);
    }
    public void SaveToCloud_Event_Start()
    {

        if (!CheckLogin())
            return;

        // Stored as text and later parsed by OnSavedGameDataReadEvent, so "0" reads back as 0.
        eventByte = Encoding.UTF8.GetBytes("0");

        OpenSavedGameEvent("data_event", true); //data_event

    }
    public void SaveToCloud_Event()
    {

        if (!CheckLogin())
            return;

        eventByte = Encoding.UTF8.GetBytes("100");

        OpenSavedGameEvent("data_event", true); //data_event

    }
    public void LoadToCloud_Event(VoidCallbackFunction func)
    {
        if (!CheckLogin())
            return;

        kVoidCallbackFunction = func;
        OpenSavedGameEvent("data_event", false);
    }
    public int GetEventCheck()
    {
        return eventCheck;
    }


    #region EVENT

    static void OpenSavedGameEvent(string filename, bool bSave)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        if (bSave)
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSaveEvent);
        }
        else
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToReadEvent);
        }

    }

    static void OnSavedGameOpenedToSaveEvent(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Example: the slot has 600 s played, realtimeSinceStartup is 900 and the mark is 300,
            // so 600 + 600 = 1200 s is stored. The mark is then moved to 900, on a successful open
            // and before the commit result is known.
            SaveGame(game, eventByte, game.TotalTimePlayed + TimeSpan.FromSeconds(Time.realtimeSinceStartup - fLastEventSaveTime));
            fLastEventSaveTime = Time.realtimeSinceStartup;
            Debug.Log("CLOUD_EVENT");
        }
        else
        {
            print("Error");
            Debug.Log("CLOUD_SAVE_ERROR");
        }
    }

    static void OnSavedGameOpenedToReadEvent(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The popup appears once the slot opens, before its data has been read.
            CGameManager.Instance.DisplaySystemPop(CGameManager.Instance.GetText(100008));

            LoadGameDataEvent(game);
            Debug.Log("CLOUD_EVENT");
        }
        else
        {
            Debug.Log("CLOUD_LOAD_ERROR");
        }
    }

    static void LoadGameDataEvent(ISavedGameMetadata game)
    {
        Debug.Log("CLOUD_EVENT_LOADEVENT");

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnSavedGameDataReadEvent);
    }

    static void OnSavedGameDataReadEvent(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            string checkstring = Encoding.UTF8.GetString(data);
            Debug.Log("String : " + checkstring);
            // An empty slot gives -1. Other text goes through Convert.ToInt16, which throws on
            // non-numeric text or values outside -32768..32767; "100" gives 100.
            if (checkstring == string.Empty)
                eventCheck = -1;
            else
                eventCheck = Convert.ToInt16(checkstring);

            Debug.Log("kVoidCallbackFunction");
            kVoidCallbackFunction();
        }
        else
        {
            Debug.Log("Fail");

            // On failure the stored callback is not run.
            eventCheck = -1;
        }
        Debug.Log(eventCheck);
    }
    #endregion
    static void OpenSavedGame(string filename, bool bSave)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        if (bSave)
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave);
        }
        else
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead);
        }

    }

    static void OnSavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success) 
        {
            // The main slot holds the game manager's cloud save bytes, with played time counted
            // from fLastSaveTime as in the event save.
            SaveGame(game, CGameManager.Instance.kDef.kCloudSaveData, game.TotalTimePlayed + TimeSpan.FromSeconds(Time.realtimeSinceStartup - fLastSaveTime));
            fLastSaveTime = Time.realtimeSinceStartup;
            Debug.Log("CLOUD_SAVE_SUCCESS");
        } 
        else 
        {
            print("Error");
            Debug.Log("CLOUD_SAVE_ERROR");
        }
    }

    /// <summary>
    /// The played time stored is the slot's played time with the play since its last save added,
    /// and UseLongestPlaytime prefers the copy with the larger value.
    /// </summary>
    static void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) 
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);
        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        // Both slots commit through this method, so OnSavedGameWritten handles the result of event
        // saves too.
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    static void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) 
    {
        if (status == SavedGameRequestStatus.Success) 
        {
            print("SaveSuccess");

            // Auto-saves skip both the success popup (text 100006) and the failure popup (text
            // 100007).
            if (bAuto) return;
            CGameManager.Instance.DisplaySystemPop(CGameManager.Instance.GetText(100006));
        } 
        else 
        {
            print("SaveFail");
            if (bAuto) return;
            CGameManager.Instance.DisplaySystemPop(CGameManager.Instance.GetText(100007));
        }
    }
	
    /// <summary>
    /// Does the same as LoadToCloud but is static, so it needs no component instance.
    /// </summary>
    public static void LoadFromCloud () 
    {
        if (!CheckLogin())
            return;

        OpenSavedGame("data_neko", false);
    }

    static void OnSavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game) 
    {
        if (status == SavedGameRequestStatus.Success) 
        {
            CGameManager.Instance.DisplaySystemPop(CGameManager.Instance.GetText(100008));

            LoadGameData(game);
            Debug.Log("CLOUD_LOAD_SUCCESS");
        } 
        else 
        {
            Debug.Log("CLOUD_LOAD_ERROR");
        }
    }

    static void LoadGameData(ISavedGameMetadata game) 
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    static void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data) 
    {
        if (status == SavedGameRequestStatus.Success) 
        {
            // The bytes are stored first and ConvertLoadCloudData is called afterwards. A failed
            // read does nothing: there is no popup and no log.
            CGameManager.Instance.kDef.kCloudSaveData = data;
            string str = Encoding.UTF8.GetString(data);

            Debug.Log("ReadFunction");
            Debug.Log(str);
            CGameManager.Instance.kDef.ConvertLoadCloudData();
        } 
    }


}
