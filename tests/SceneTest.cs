/*
 * Base class for the scene tests: it resets shared game state, captures console output, and offers
 * helpers that run commands and read widgets by path. Each test gets its own cloud folder, named
 * in CLOUD_DIR and deleted again in Dispose.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene anew, as a new install with its own cloud folder, and
// drives it with the example's commands.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// The real console is kept so that Dispose can restore it.
    /// </summary>
    readonly TextWriter kConsole = Console.Out;
    /// <summary>
    /// Everything written to the console is captured so that tests can search the logs.
    /// </summary>
    protected readonly StringWriter kOutput = new StringWriter();
    /// <summary>
    /// A new GUID per test instance keeps the cloud folders apart.
    /// </summary>
    protected readonly string sCloudDir = Path.Combine(Path.GetTempPath(), "cloud_" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("CLOUD_DIR", sCloudDir);
        // PlayerPrefs, sign-in refusal and the IAP answer are reset because they are static state
        // that would otherwise carry over from one test to the next.
        PlayerPrefs.DeleteAll();
        PlayGamesPlatform.bRefuseSignIn = false;
        IAPManager.Instance.kAnswer = IAPManager.eAnswer.Unpaid;
        // Output is captured before Build so that start-up logs are included.
        Console.SetOut(kOutput);
        Scene.Build();
    }

    public void Dispose()
    {
        Console.SetOut(kConsole);
        if (Directory.Exists(sCloudDir)) Directory.Delete(sCloudDir, true);
    }

    protected static void Run(params string[] kLines)
    {
        // Lines run in order, each passed to Scene.Execute.
        foreach (string sLine in kLines) Scene.Execute(sLine);
    }

    protected static CDef kDef { get { return CGameManager.Instance.kDef; } }

    protected static GameObject Go(string sPath) { return GameObject.Find(sPath); }

    /// <summary>
    /// activeSelf reads the object's own flag and ignores its parents.
    /// </summary>
    protected static bool Active(string sPath) { return Go(sPath).activeSelf; }

    protected static string Text(string sPath) { return Go(sPath).GetComponent<UILabel>().text; }

    protected static string Sprite(string sPath) { return Go(sPath).GetComponent<UISprite>().spriteName; }

    protected static string Clip(string sPath) { return Go(sPath).GetComponent<Animation>().clip; }

    protected static string Popup { get { return CGameManager.Instance.text_system.text; } }

    protected static string GetText(int iID) { return CGameManager.Instance.GetText(iID); }

    // Scouts cats 1, 2 and 3 (grades 1, 2, 3) as uids 1, 2, 3, and gives them the levels and likes asked.
    protected static void ScoutCats(int[] kLevels, int[] kLikes)
    {
        for (int i = 0; i < 3; ++i)
        {
            // The 0.1 second wait lets bPopup clear before the next scout button is pressed.
            Run("send _SceneMain Invoke_btn_new_0" + (i + 1), "send _SceneMain Invoke_btn_yesno_yes", "wait 0.1");
            kDef.FindCatSlot(i + 1).iLevel = kLevels[i];
            kDef.FindCatSlot(i + 1).iLike = kLikes[i];
        }
    }
}
