/*
 * Each test opens a session with Play.Start and drives it with Play.Run command strings such as
 * clicks, typing, waits and frame steps. It then checks the screen text from Play.Screen and
 * Play.Shown, along with static game state such as PlayerController.me, RolePlayManager and
 * Mirror.NetworkServer. The last test calls Play.Start four times and changes database rows with
 * Play.Sql after some of those starts. In one method it covers an adventurer's start, an MJ's
 * start, a stat of unknown type and a missing Stats table.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// Hosting, leaving and starting the game, with what the start loads.
/// </summary>
public class LobbyTests
{
    [Fact]
    public void HostingShowsTheLobbyWithTheLoginAndTheStartButton()
    {
        Play.Start(game: false);
        string screen = Play.Screen();
        Assert.DoesNotContain("Canvas/Login", screen);
        Assert.Equal("text \"player\"", Play.Shown("Canvas/Lobby/Player1"));
        // Exactly three screen lines must end with the waiting text, so one extra or one missing
        // waiting entry fails the test.
        Assert.Equal(3, screen.Split('\n').Count(line => line.EndsWith("text \"Waiting For Player...\"")));
        Assert.Contains("button", Play.Shown("Canvas/Lobby/StartGame"));
    }

    [Fact]
    public void LeavingGoesBackToTheLoginPanelAndStopsTheHost()
    {
        Play.Start(game: false);
        Play.Run("click Canvas/Lobby/Leave", "wait");
        Assert.False(Mirror.NetworkServer.active);
        Assert.Contains("Canvas/Login/Host", Play.Screen());
        Assert.DoesNotContain("Canvas/Lobby", Play.Screen());

        // Hosting again after leaving must bring the same player back into Player1, which shows
        // that a stopped host can be started anew.
        Play.Run("type Canvas/Login/Name player", "click Canvas/Login/Host", "wait");
        Assert.Equal("text \"player\"", Play.Shown("Canvas/Lobby/Player1"));
    }

    [Fact]
    public void OnlyThePartyOwnerGetsTheStartButtonAndRolesComeFromTheDatabase()
    {
        Play.Start("guest", game: false);
        PlayerController player = PlayerController.me;
        // The guest hosts, so it owns the party, and its roles make it an adventurer but not MJ.
        Assert.True(player.GetIsPartyOwner());
        Assert.True(player.isAdventurer);
        Assert.False(player.isMJ);
        // Taking ownership away must hide the start button after one frame; a hidden element shows
        // as an empty string.
        player.SetPartyOwner(false);
        Play.Run("frames 1");
        Assert.Equal("", Play.Shown("Canvas/Lobby/StartGame"));
        // Calling the start command directly as a non-owner must not start the game: after the
        // wait the scene is still MainMenu.
        player.CmdStartGame();
        Play.Run("wait");
        Assert.Contains("scene: MainMenu", Play.Screen());
    }

    [Fact]
    public void StartingLoadsTheRolePlayAndTheDataOfAnAdventurerOnlyAndStopsAtAStatOfUnknownType()
    {
        Play.Start();
        string screen = Play.Screen();
        Assert.Contains("scene: gameScene", screen);
        Assert.Equal("text \"100\"", Play.Shown("Canvas/HUD/Money"));
        Assert.Equal("text \"10\"", Play.Shown("Canvas/HUD/TimeUnit"));
        Assert.Equal("image none #DE6559FF", Play.Shown("Canvas/HUD/Bars/Bar1/BarUI(Clone)/Slider"));
        Assert.Equal("image none #FFFFFFFF fill 0.57", Play.Shown("Canvas/HUD/Bars/Bar1/BarUI(Clone)/Fill"));
        Assert.Equal("image 2D Casual UI/Sprite/GUI_Base_20 #FFFFFFFF", Play.Shown("Canvas/HUD/Bars/Bar1/BarUI(Clone)/Icon"));
        Assert.Equal("image none #34F3FFFF", Play.Shown("Canvas/HUD/Bars/Bar2/BarUI(Clone)/Slider"));
        Assert.Equal("image none #FFFFFFFF fill 0.4", Play.Shown("Canvas/HUD/Bars/Bar2/BarUI(Clone)/Fill"));
        // The Health slider and its Fill must both agree with Bar1's fill of 0.57.
        Assert.Equal("slider 0.57", Play.Shown("Canvas/HUD/Health"));
        Assert.Equal("image none #FFFFFFFF fill 0.57", Play.Shown("Canvas/HUD/Health/Fill"));
        // The pattern needs one or more "1," pieces and nothing else, so text "1,1," passes, while
        // text "1,2," or an empty text fails.
        Assert.Matches("^text \"(1,)+\"$", Play.Shown("Canvas/HUD/Ids"));

        RolePlayData rolePlay = RolePlayManager.currentRolePlay;
        // Packing the id and the six dictionary counts into one tuple makes a failure report all
        // seven values at once.
        Assert.Equal(("RP1", 3, 2, 4, 1, 1, 2), (rolePlay.Id, rolePlay.StatDictionnary.Count, rolePlay.BarDictionnary.Count,
            rolePlay.RessourceDictionnary.Count, rolePlay.EquipementDictionnary.Count, rolePlay.ConsumableDictionnary.Count, rolePlay.JobDictionnary.Count));
        Assert.Equal((2, 1), (rolePlay.JobDictionnary["0J2"].RecoltOfJob.Count, rolePlay.JobDictionnary["0J2"].CraftOfJob.Count));
        PlayerData data = PlayerController.me.playerData;
        Assert.Equal((5, 2, 1, 2, 3, 2), (data.ressourceDictionnary["0R1"], data.consumableDictionnary["0C1"], data.equipmentList.Count,
            data.JobDictionnary.Count, data.statsDictionnary.Count, data.barDictionnary.Count));
        Assert.Equal(105, data.barDictionnary["0B7"].MaxTotal);

        // Starting with a null name and no game leaves the login panel on screen, and the master
        // player below uses it to host.
        Play.Start(null, game: false);
        // The destroyed game's loader and player no longer listen for a scene load.
        Delegate sceneLoaded = (Delegate)typeof(MyNetworkManager).GetField("ClientOnSceneLoaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The cast uses Object's bool conversion, which is false for a destroyed or null target,
        // so any handler left on a destroyed object fails. With no handlers at all, the empty
        // array passes.
        Assert.All(sceneLoaded?.GetInvocationList() ?? [], handler => Assert.True((UnityEngine.Object)handler.Target));
        Play.Sql("INSERT INTO Player VALUES (@login, 0, 0, @roles)", ("@login", "master"), ("@roles", "[\"MJ\"]"));
        Play.Run("type Canvas/Login/Name master", "click Canvas/Login/Host", "wait", "click Canvas/Lobby/StartGame", "wait");
        Assert.True(RolePlayManager.rolePlayManager.LOADED);
        Assert.Equal(("RP1", 3), (RolePlayManager.currentRolePlay.Id, RolePlayManager.currentRolePlay.StatDictionnary.Count));
        // For the MJ only the role-play loads. The player manager stays unloaded and the player's
        // resource, stat and bar dictionaries stay empty, while Button2 shows the Action/Mine icon
        // and Ids is empty.
        Assert.False(PlayerManager.playerManager.LOADED);
        Assert.Equal((0, 0, 0), (PlayerController.me.playerData.ressourceDictionnary.Count, PlayerController.me.playerData.statsDictionnary.Count, PlayerController.me.playerData.barDictionnary.Count));
        Assert.Equal(("image Action/Mine #FFFFFFFF, button", "text \"\""), (Play.Shown("Canvas/HUD/Button2"), Play.Shown("Canvas/HUD/Ids")));

        Play.Start(game: false);
        Play.Sql("INSERT INTO Stats VALUES (9, 'Luck', 'Other', 4, 'FFFFFF', 'LCK', '{}')");
        // Console.Error is swapped for a StringWriter to capture the logged exception. It is
        // restored in finally, so a failing click does not leave later output captured.
        StringWriter errors = new StringWriter();
        TextWriter console = Console.Error;
        Console.SetError(errors);
        try
        {
            Play.Run("click Canvas/Lobby/StartGame", "wait");
        }
        finally
        {
            Console.SetError(console);
        }
        Assert.Contains("System.NotImplementedException: Unknown stat type: Other", errors.ToString());
        // The unknown type stops the load: the manager is not LOADED, Button2 has no icon and no
        // hex line appears on the screen.
        Assert.False(RolePlayManager.rolePlayManager.LOADED);
        Assert.Equal("image none #FFFFFFFF, button", Play.Shown("Canvas/HUD/Button2"));
        Assert.DoesNotContain("\nhex ", Play.Screen());

        Play.Start(game: false);
        // With the Stats table gone the StatsData query fails, so StatManager must stay unloaded.
        Play.Sql("DROP TABLE Stats");
        Play.Run("click Canvas/Lobby/StartGame", "wait");
        Assert.False(StatManager.statManager.LOADED);
    }
}
