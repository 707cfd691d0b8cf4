/*
 * Checks that a freshly built scene activates Play Games, tries to log in, signs in with Google,
 * and shows only the first of five views.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void SceneStartsSignedInOnTheLobby()
    {
        Assert.NotNull(CGameManager.Instance);
        Assert.Contains("PLAY_GAMES_ACTIVATE", kOutput.ToString());
        Assert.Contains("TRY LOGIN", kOutput.ToString());
        Assert.True(CGameManager.Instance.bLoginGoogle);
        Assert.True(Active("view_01"));
        foreach (string sView in new[] { "view_02", "view_03", "view_04", "view_05" }) Assert.False(Active(sView));
    }
}
