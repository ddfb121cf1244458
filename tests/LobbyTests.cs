/*
 * Drives the lobby flow end to end against a scripted Photon server: the main menu's create-room
 * controls, the loading scene's join, create, exit and error paths, experience and level
 * bookkeeping, the profile panel and the match-stats page shown after a match. Menu and Load set
 * up each case by loading a scene. Load writes the loading manager's static type and server name
 * before the scene loads, so the manager starts with them. AssertError checks the one error state
 * that every failing path ends in.
 */
using UnityEngine;
using Xunit;
using Loading = LoadingSceneManager;

public class LobbyTests : GameTest
{

    // The menu, with the beta checker connected after its first 2 s pass.
    static MainMenuManager Menu()
    {
        Host.LoadScene("NewGuiTest");
        Host.Run(2.1f);
        return Find<MainMenuManager>();
    }

    /// <summary>
    /// Connects before setting the statics and loading, because the offline test shows that a
    /// missing connection is reported as soon as the scene starts.
    /// </summary>
    static Loading Load(Loading.LoadingType type, string server = null)
    {
        PhotonNetwork.ConnectUsingSettings("0.9");
        Loading.loadingType = type;
        Loading.ServerName = server;
        Host.LoadScene("LoadingScene");
        return Find<Loading>();
    }

    /// <summary>
    /// An error screen means the error dialogue is shown, the loading dialogue is hidden and the
    /// back button's animator is turned on, besides the exact message.
    /// </summary>
    static void AssertError(Loading l, string text)
    {
        Assert.True(l.ErrorDialogue.activeSelf);
        Assert.False(l.LoadingDialogue.activeSelf);
        Assert.True(l.BackButton.GetComponent<Animator>().GetBool("TurnedOn"));
        Assert.Equal(text, l.ErrorText.text);
    }

    [Fact]
    public void CreateServer_CreatesRoomAndLoadsMap()
    {
        var create = Menu().GetComponent<CreateRoomManager>();
        create.serverNameInputField.text = "Party";
        create.visible.isOn = true;
        // Creating takes two frames: the first shows the creating status in the loading scene and
        // the second has the room made and the map scene loaded.
        create._CreateGameButton_Onclick();
        Host.Step();
        Assert.Equal("Creating Server ...", Find<Loading>().StatusText.text);
        Host.Step();
        Assert.Equal("test", Host.ActiveScene);
        var room = PhotonNetwork.room;
        Assert.Equal("Party", room.Name);
        // Even with the visible toggle on, the room is expected not to be listed.
        Assert.False(room.IsVisible);
        // The room is expected to hold 6 players and to start with map and type properties of 0
        // and the scene name the map resolves to.
        Assert.Equal(6, room.MaxPlayers);
        Assert.Equal(0, room.CustomProperties["m"]);
        Assert.Equal(0, room.CustomProperties["t"]);
        Assert.Equal("test", room.CustomProperties["curScn"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MapAndType_Wrap_PreviewShowsAndFades()
    {
        var create = Menu().GetComponent<CreateRoomManager>();
        var image = create.mapPreviewHolder.MapImage;
        // The preview starts transparent. One click shows map 1 and fades it in, fully opaque by
        // 0.9 s, then out, below 0.01 by 2.4 s.
        Assert.Equal(0f, image.color.a);
        create._MapNameButton_OnClick();
        Assert.Equal("Frozen Planet", create.mapName.text);
        Assert.Equal("Map 1", image.sprite.name);
        Host.Run(0.9f);
        Assert.Equal(1f, image.color.a);
        Host.Run(1.5f);
        Assert.True(image.color.a < 0.01f);
        // Maps cycle through three entries: Frozen, then the next, then back to Green Planet and
        // its sprite "Map 0".
        create._MapNameButton_OnClick();
        create._MapNameButton_OnClick();
        Assert.Equal("Green Planet", create.mapName.text);
        Assert.Equal("Map 0", image.sprite.name);
        create._GameTypeButton_OnClick();
        Assert.Equal("Deathmatch", create.gameType.text);
    }

    [Fact]
    public void ServerName_RememberedOrMadeUp()
    {
        var create = Menu().GetComponent<CreateRoomManager>();
        Assert.Equal("", create.serverNameInputField.text);
        create.serverNameInputField.text = "Mine";
        // Ending the edit stores "Mine". The field is then emptied, so creating with no name must
        // make up a server_ name without overwriting the stored one, which a fresh menu shows
        // again.
        create._OnEndEditServerName();
        create.serverNameInputField.text = "";
        create._CreateGameButton_Onclick();
        Assert.Matches(@"^server_\d+$", Loading.ServerName);
        Assert.Equal("Mine", Menu().GetComponent<CreateRoomManager>().serverNameInputField.text);
    }

    [Fact]
    public void CreateServer_TakenName_ShowsError()
    {
        // The scripted server already has a room with this name, so creation fails and the player
        // stays in the loading scene.
        PhotonServer.AddRoom("Party");
        var create = Menu().GetComponent<CreateRoomManager>();
        create.serverNameInputField.text = "Party";
        create._CreateGameButton_Onclick();
        Host.Run(0.1f);
        AssertError(Find<Loading>(), "A server with the same name already exists, please change your server name !");
        Assert.Equal("LoadingScene", Host.ActiveScene);
    }

    [Fact]
    public void JoinByName_EntersRoomAndMap()
    {
        // The room is given the scene "test", so joining also loads the map. Compare the
        // stuck-loading test, whose room has no scene.
        PhotonServer.AddRoom("Alpha", scene: "test");
        Load(Loading.LoadingType.JoinSpecificRoom, "Alpha");
        Host.Run(0.1f);
        Assert.Equal("Alpha", PhotonNetwork.room.Name);
        // Two players are expected once the join has completed.
        Assert.Equal(2, PhotonNetwork.room.PlayerCount);
        Assert.Equal("test", Host.ActiveScene);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JoinByName_Unknown_NotFoundError()
    {
        var l = Load(Loading.LoadingType.JoinSpecificRoom, "Nowhere");
        Host.Run(0.1f);
        AssertError(l, "The server \"Nowhere\" was not found !");
    }

    [Fact]
    public void JoinRandom_None_CreatesListedRoomOnRandomMap()
    {
        // With no room to join, a random join falls back to creating a listed room. Its map is
        // random, so the expected scene is computed from the room's own "m" property.
        Load(Loading.LoadingType.JoinRandomRoom);
        Host.Run(0.2f);
        var room = PhotonNetwork.room;
        Assert.Matches(@"^server_\d+$", room.Name);
        Assert.True(room.IsVisible);
        Assert.Equal(0, room.CustomProperties["t"]);
        Assert.Equal(RoomsCommonProperties.GetMapEquivalentScene((int)room.CustomProperties["m"]), Host.ActiveScene);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExitWithError_LeavesRoom_ToMenu()
    {
        Debug.Logs.Clear();
        PhotonNetwork.ConnectUsingSettings("0.9");
        // A room must exist and be entered first, so that the error exit has something to leave.
        PhotonNetwork.CreateRoom("Alpha", null, null);
        Host.Step();
        Load(Loading.LoadingType.ExitRoomWithError);
        Host.Run(0.1f);
        Assert.Equal("NewGuiTest", Host.ActiveScene);
        Assert.Null(PhotonNetwork.room);
        Assert.Contains("ExitRoom_WithError", Debug.Logs);
    }

    [Fact]
    public void Offline_ErrorAtAwake_BackToMenu()
    {
        // No connect call is made here, unlike in Load, so the loading manager shows the offline
        // error as soon as the scene loads, with no frames run.
        Loading.loadingType = Loading.LoadingType.JoinRandomRoom;
        Host.LoadScene("LoadingScene");
        var l = Find<Loading>();
        AssertError(l, "Sorry, but we can't connect to the internet !");
        l._BackButtonOnclick();
        Assert.Equal("NewGuiTest", Host.ActiveScene);
    }

    [Fact]
    public void StuckLoading_After12s_DisconnectionError()
    {
        PhotonServer.AddRoom("Alpha");
        var l = Load(Loading.LoadingType.JoinSpecificRoom, "Alpha");
        // The room is joined at once but never loads a map, because it has no scene. The
        // disconnection error must not appear at 11.9 s and must appear by 12.1 s.
        Host.Run(11.9f);
        Assert.Equal("Alpha", PhotonNetwork.room.Name);
        Assert.False(l.ErrorDialogue.activeSelf);
        Host.Run(0.2f);
        AssertError(l, "Sorry, but you got disconnected from the internet !");
    }

    [Fact]
    public void Kill_LevelsUp_WithOnScreenMessage()
    {
        EnterMatch();
        // Starting 10 short of the level-0 threshold of 200, a kill pushes it over. The expected
        // 15 left over fits a kill worth 25, as the match-stats page shows, since 190 + 25 - 200 =
        // 15.
        PlayerPrefsPlus.SetInt("Experience", 190);
        ExperienceManager.SetExperince(ExperienceManager.ExpType.kill);
        Assert.Equal(1, PlayerPrefsPlus.GetInt("Level", 0));
        Assert.Equal(15, PlayerPrefsPlus.GetInt("Experience", 0));
        var message = Find<OnScreenMessageManager>().MessageText;
        Assert.Equal("Level Up !", message.text);
        Assert.Equal(Color.yellow, message.color);
    }

    [Fact]
    public void Experience_GainsByType_ClampedAtZero()
    {
        ExperienceManager.SetExperince(ExperienceManager.ExpType.death);
        ExperienceManager.SetExperince(ExperienceManager.ExpType.KilledZombie);
        ExperienceManager.SetExperince(ExperienceManager.ExpType.matchCompletion);
        ExperienceManager.SetExperince(ExperienceManager.ExpType.KilledByZombie);
        ExperienceManager.SetExperince(ExperienceManager.ExpType.suicide);
        // The five gains from zero net 57. Death gives +5 and suicide gives -3, as the stats page
        // shows.
        Assert.Equal(57, PlayerPrefsPlus.GetInt("Experience", 0));
        PlayerPrefsPlus.SetInt("Experience", 2);
        // Suicide from 2 would give -1, so it is clamped to 0.
        ExperienceManager.SetExperince(ExperienceManager.ExpType.suicide);
        Assert.Equal(0, PlayerPrefsPlus.GetInt("Experience", -1));
        PlayerPrefsPlus.SetInt("Experience", 10);
        // A loss larger than the total also clamps to 0 and never lowers the level.
        ExperienceManager.SetCustomExperince(-50);
        Assert.Equal(0, PlayerPrefsPlus.GetInt("Experience", -1));
        Assert.Equal(0, PlayerPrefsPlus.GetInt("Level", 0));
    }

    [Fact]
    public void BigGain_CarriesOverLevels_AcrossTable()
    {
        PlayerPrefsPlus.SetInt("Level", 6);
        PlayerPrefsPlus.SetInt("Experience", 150);
        // 150 + 500 = 650. Taking off 200 for level 6 and 400 for level 7 (the 400 is the
        // threshold the profile test shows) leaves 50 at level 8.
        ExperienceManager.SetCustomExperince(500);
        Assert.Equal(8, PlayerPrefsPlus.GetInt("Level", 0));
        Assert.Equal(50, PlayerPrefsPlus.GetInt("Experience", 0));
    }

    [Fact]
    public void ProfileInfo_TextsAndBar()
    {
        // "ResetInt" is set here so that the one-time reset of the profile stats does not zero
        // these values.
        foreach (var (key, value) in new[] { ("ResetInt", 1), ("Kills", 4), ("Deaths", 2), ("Level", 7), ("TotalCash", 120), ("Experience", 100) })
            PlayerPrefsPlus.SetInt(key, value);
        Menu();
        var p = Find<ProfileUIInfoManager>();
        Assert.Equal("Kills : 4", p.Kills.text);
        Assert.Equal("Deaths : 2", p.Deaths.text);
        Assert.Equal("Level : 7", p.Level.text);
        Assert.Equal("Cash : 120 $", p.Cash.text);
        // 100 out of the 400 needed at level 7 gives the text "100/400" and a fill of 100 / 400 =
        // 0.25.
        Assert.Equal("100/400", p.Experince.text);
        Assert.Equal(0.25f, p.ExperienceBar.fillAmount);
    }

    [Fact]
    public void ProfileInfo_ResetOnlyOnce()
    {
        // "ResetInt" is not set, so the first menu load resets Kills. The flag it leaves stops the
        // second load from resetting again.
        PlayerPrefsPlus.SetInt("Kills", 9);
        Menu();
        Assert.Equal("Kills : 0", Find<ProfileUIInfoManager>().Kills.text);
        PlayerPrefsPlus.SetInt("Kills", 3);
        Menu();
        Assert.Equal("Kills : 3", Find<ProfileUIInfoManager>().Kills.text);
    }

    [Fact]
    public void MatchStats_KillsAndDeathsCounted_ShownAfterExit()
    {
        // A stale death count from before must be zeroed on entering a match.
        MatchStatsCommonScript.Stats_Deaths = 7;
        var me = EnterMatch();
        Assert.True(MatchStatsCommonScript.EnteredAMatch);
        Assert.Equal(0, MatchStatsCommonScript.Stats_Deaths);
        var foe = PhotonServer.AddRemotePlayer("Foe");
        // A remote copy of the player owned by the foe. Its CreditKill RPC naming our id counts as
        // our kill.
        var copy = PhotonServer.InstantiateRemote("Player", Vector3.up * -5.5f, Quaternion.identity, null, foe);
        PhotonServer.Receive(copy.GetComponent<PhotonView>(), "CreditKill", PhotonNetwork.player.ID);
        // Two sniper hits from the foe are needed to kill us, and they count as one death.
        PhotonServer.Receive(me.GetComponent<PhotonView>(), "SniperHit", foe.ID);
        PhotonServer.Receive(me.GetComponent<PhotonView>(), "SniperHit", foe.ID);
        Load(Loading.LoadingType.ExitRoom);
        Host.Run(0.5f);
        Assert.Null(PhotonNetwork.room);
        var menu = Find<MainMenuManager>();
        // Leaving through the loading scene brings the menu back with only the match-stats page
        // open. The flag that a match was entered is cleared afterwards.
        Assert.Equal(new[] { "MatchStatsPage" }, Program.OpenPages(menu));
        var stats = Find<MatchStatsCommonScript>();
        Assert.Equal("1", stats.txtStats_PlayersKilled.text);
        Assert.Equal("+ 25 exp", stats.txtStats_PlayersKilled_Exp.text);
        Assert.Equal("1", stats.txtStats_Deaths.text);
        Assert.Equal("+ 5 exp", stats.txtStats_Deats_Exp.text);
        Assert.Equal("No", stats.txtMatchCompleted.text);
        Assert.False(MatchStatsCommonScript.EnteredAMatch);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MatchStats_SuicideShownAsMinusExp()
    {
        var me = EnterMatch();
        // Two sniper hits that we fired ourselves count as one suicide and not as a death.
        PhotonServer.Receive(me.GetComponent<PhotonView>(), "SniperHit", PhotonNetwork.player.ID);
        PhotonServer.Receive(me.GetComponent<PhotonView>(), "SniperHit", PhotonNetwork.player.ID);
        // Loading the menu straight away, not through the exit path, still shows the stats.
        Host.LoadScene("NewGuiTest");
        Host.Step();
        var stats = Find<MatchStatsCommonScript>();
        Assert.Equal("1", stats.txtStats_Suicides.text);
        Assert.Equal("- 3 exp", stats.txtStats_Suicides_Exp.text);
        Assert.Equal("0", stats.txtStats_Deaths.text);
    }
}
