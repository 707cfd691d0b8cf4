// The host example: does Unity's part for the main scene. It builds the scene as Unity would load
// it, runs its frames, and takes the commands typed on standard input (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds the main scene and drives it from commands on standard input, one command a line.
/// </summary>
public static class Scene
{
    // Objects that the scene holds hidden until the scripts show them: these names, and the names
    // that begin with those ending in '_'.
    static readonly string[] kHiddenNames = { "popup_", "m_popup_", "btn_gift", "fade_black", "kHelpBook", "kComicBook", "Cat_", "Attr_", "count_cat_follow_", "Feel_" };

    public static _SceneMain kScene;

    public static void Main()
    {
        Build();

        string sLine;
        // Commands are read until standard input ends; the scene is built before the first one.
        while ((sLine = Console.ReadLine()) != null)
        {
            Execute(sLine);
        }
    }

    public static void Build()
    {
        EngineLoop.Reset();

        // CGameManager reads GoogleCloudSave in Awake, so that component has to be on the object
        // first.
        GameObject kManager = new GameObject("CGameManager");
        kManager.AddComponent<GoogleCloudSave>();
        kManager.AddComponent<BackButtonManager>();
        Wire(kManager.AddComponent<CGameManager>());

        kScene = new GameObject("_SceneMain").AddComponent<_SceneMain>();
        Wire(kScene);

        // Six shop items, list_01 to list_06, each with a cost label under btn_buy and a count
        // label.
        for (int i = 1; i <= 6; ++i)
        {
            GameObject kItem = Child(kScene.list_popup_shop.gameObject, "list_0" + i);
            kItem.AddComponent<ScrollItem>();
            Child(Child(kItem, "btn_buy"), "text_cost").AddComponent<UILabel>();
            Child(kItem, "text_count").AddComponent<UILabel>();
        }

        GameObject[] kFloors = { kScene.under_floor_01, kScene.under_floor_02, kScene.under_floor_03 };
        for (int i = 0; i < kFloors.Length; ++i)
        {
            Wire(kFloors[i].AddComponent<CFloorObject>());
            Child(kFloors[i], "img_couple");
            Child(Child(kFloors[i], "fx_make"), "particle").AddComponent<ParticleSystem>();
            // The cat position drops 3 a floor: -3, -6 and -9 for the three floors.
            Child(kFloors[i], "pos_cat").transform.position = new Vector3(0, -3 * (i + 1), 0);
            Child(kFloors[i], "expansion");
        }

        // Every Cat_ field gets the cat components; the objects start hidden, since "Cat_" is in
        // kHiddenNames.
        foreach (FieldInfo kField in typeof(_SceneMain).GetFields())
        {
            if (kField.Name.StartsWith("Cat_"))
            {
                GameObject kCat = (GameObject)kField.GetValue(kScene);
                kCat.AddComponent<CCatObject>();
                kCat.AddComponent<cCatController>();
                kCat.AddComponent<UISprite>();
                kCat.AddComponent<Animation>();
            }
        }

        Child(kScene.popup_option, "text_option_title").AddComponent<CLocalText>().iTextID = 100016;

        EngineLoop.Frame();
    }

    // Gives each empty public scene field of the script an object of its own, a child of the script's.
    static void Wire(Component kOwner)
    {
        foreach (FieldInfo kField in kOwner.GetType().GetFields())
        {
            // Fields declared in the engine's own types are skipped, and a field already set is
            // kept.
            if (kField.DeclaringType.Assembly == typeof(GameObject).Assembly || kField.GetValue(kOwner) != null)
            {
                continue;
            }

            if (kField.FieldType == typeof(GameObject))
            {
                kField.SetValue(kOwner, Child(kOwner.gameObject, kField.Name));
            }
            else if (kField.FieldType == typeof(Transform))
            {
                kField.SetValue(kOwner, Child(kOwner.gameObject, kField.Name).transform);
            }
            else if (typeof(Component).IsAssignableFrom(kField.FieldType))
            {
                Component kComponent = Child(kOwner.gameObject, kField.Name).AddComponent(kField.FieldType);
                kField.SetValue(kOwner, kComponent);
                // A new component is wired too, so its own fields get children of its object.
                Wire(kComponent);
            }
        }
    }

    /// <summary>
    /// A new child of kParent, hidden when its name matches kHiddenNames: "popup_shop" matches
    /// "popup_" and is hidden, while "btn_gift_ani" only starts with "btn_gift" and stays shown.
    /// </summary>
    static GameObject Child(GameObject kParent, string sName)
    {
        GameObject kChild = new GameObject(sName);
        kChild.transform.parent = kParent.transform;
        kChild.SetActive(Array.Find(kHiddenNames, s => s.EndsWith("_") ? sName.StartsWith(s) : sName == s) == null);
        return kChild;
    }

    public static void Execute(string sLine)
    {
        // At most four words; the fourth keeps the rest of the line, spaces included, as the send
        // argument.
        string[] kWords = sLine.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (kWords.Length == 0)
        {
            return;
        }

        Console.WriteLine("> " + sLine.Trim());
        GameObject kGo = kWords.Length > 1 ? GameObject.Find(kWords[1]) : null;

        // back, wait and data need no object, so they come before the object check.
        if (kWords[0] == "back")
        {
            EngineLoop.PressBack();
        }
        else if (kWords[0] == "wait" && kWords.Length > 1)
        {
            // The invariant culture reads "0.5" the same under any locale.
            EngineLoop.Run(float.Parse(kWords[1], CultureInfo.InvariantCulture));
        }
        else if (kWords[0] == "data")
        {
            CGameManager.Instance.kDef.SaveDatabase();
            Console.Write(Encoding.UTF8.GetString(CGameManager.Instance.kDef.kCloudSaveData));
        }
        else if (kGo == null)
        {
            // An unknown object names it; a line of one unknown word prints the usage.
            Console.WriteLine(kWords.Length > 1 ? "no object " + kWords[1] : "commands: send OBJECT METHOD [ARG], click PATH, type PATH TEXT, back, wait SECONDS, show PATH, data");
        }
        else if (kWords[0] == "show")
        {
            Console.WriteLine(kWords[1] + ": " + Describe(kGo));
        }
        else if (kWords[0] == "send" && kWords.Length > 2)
        {
            // The argument is the object of that name when there is one, else the text itself.
            object kArg = kWords.Length > 3 ? (object)GameObject.Find(kWords[3]) ?? kWords[3] : null;
            kGo.SendMessage(kWords[2], kArg);
            EngineLoop.Frame();
        }
        else if (kWords[0] == "click")
        {
            UIEventListener kListener = kGo.GetComponent<UIEventListener>();
            if (kListener == null || kListener.onClick == null)
            {
                Console.WriteLine("nothing listens to a click on " + kWords[1]);
                return;
            }
            kListener.onClick(kGo);
            EngineLoop.Frame();
        }
        else if (kWords[0] == "type" && kWords.Length > 2)
        {
            // Split again into three so the typed text keeps its inner spaces.
            kGo.GetComponent<UILabel>().text = sLine.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2];
            EngineLoop.Frame();
        }
    }

    /// <summary>
    /// One line of the object's state: its active flag, then a part for each of these components it
    /// holds.
    /// </summary>
    static string Describe(GameObject kGo)
    {
        StringBuilder kText = new StringBuilder("active " + kGo.activeSelf);
        if (kGo.GetComponent<UILabel>() != null) kText.Append(", text \"" + kGo.GetComponent<UILabel>().text + "\"");
        if (kGo.GetComponent<UISprite>() != null) kText.Append(", sprite " + kGo.GetComponent<UISprite>().spriteName);
        if (kGo.GetComponent<UISlider>() != null) kText.Append(", value " + kGo.GetComponent<UISlider>().value.ToString(CultureInfo.InvariantCulture));
        if (kGo.GetComponent<Animation>() != null) kText.Append(", clip " + kGo.GetComponent<Animation>().clip);
        if (kGo.GetComponent<ParticleSystem>() != null) kText.Append(", rate " + kGo.GetComponent<ParticleSystem>().emissionRate);
        if (kGo.GetComponent<ScrollItem>() != null) kText.Append(", item " + kGo.GetComponent<ScrollItem>().ItemData);
        return kText.ToString();
    }
}
