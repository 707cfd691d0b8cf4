// Stand-ins for three outside services that cannot run here: the rewarded-video ads (Adshelper),
// the app store's billing (IAPManager) and the purchase analytics (IGAWorks).
using System;
using UnityEngine;

/// <summary>Shows no ad: says so and calls back as if the ad was watched to the end.</summary>
public class Adshelper
{
    public void ShowRewardedAd(Action callback)
    {
        Debug.Log("Adshelper : no ad here, rewarded as watched");
        callback();
    }
}

/// <summary>
/// Billing answers unpaid and grants nothing. Only a test sets kAnswer; a paid answer is sent to
/// the _SceneMain object as BuyShopItem, paid with an error as BuyShopItem_ToError.
/// </summary>
public class IAPManager
{
    public enum eAnswer { Unpaid, Paid, PaidWithError }

    public static IAPManager Instance = new IAPManager();

    public eAnswer kAnswer = eAnswer.Unpaid;

    public void Buy24GEM() { Buy("neko_01"); }
    public void Buy300GEM() { Buy("neko_02"); }
    public void Buy1300GEM() { Buy("neko_03"); }

    void Buy(string sCode)
    {
        if (kAnswer == eAnswer.Unpaid)
        {
            Debug.Log("IAPManager : " + sCode + " unpaid, nothing granted");
            return;
        }
        GameObject.Find("_SceneMain").SendMessage(kAnswer == eAnswer.Paid ? "BuyShopItem" : "BuyShopItem_ToError", sCode);
    }
}

public class IGAWorks
{
    public static IGAWorks Instance = new IGAWorks();

    public void IAPCheck(string code)
    {
        Debug.Log("IGAWorks : purchase " + code);
    }
}
