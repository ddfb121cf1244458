/*
 * Checks in-match behaviour in the shared test scene: the deathmatch scoreboard, map and type
 * voting stored in room properties, automatic team choice and the dropship spawn, zombie waves for
 * a player who is alone, and how waves react to other players joining or the player dying. The P
 * helper builds Photon hashtables from key/value pairs, and JoinTeamRoom prepares a team room with
 * remote players already in it before this client joins. Timings are driven through Host.Run, so
 * each assertion pins when something happens.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// Takes alternating keys and values. With an odd count, reading kv[i + 1] for the last key
    /// throws.
    /// </summary>
    static Hashtable P(params object[] kv)
    {
        var h = new Hashtable();
        for (int i = 0; i < kv.Length; i += 2) h[kv[i]] = kv[i + 1];
        return h;
    }

    [Fact]
    public void ScoreboardRanksByKillsMinusDeaths()
    {
        PhotonNetwork.playerName = "Me";
        // These stale counters must be reset to zero when the match is entered.
        PhotonNetwork.player.SetCustomProperties(P("kills", 4, "suicides", 2));
        EnterMatch();
        var board = Find<DeathmatchScoreboard>();
        var me = PhotonNetwork.player.CustomProperties;
        Assert.Equal(new object[] { 0, 0, 0 }, new[] { me["kills"], me["deaths"], me["suicides"] });
        Assert.Equal("room", board.ServerName.text);
        PhotonServer.AddRemotePlayer("Ann", P("kills", 5, "deaths", 4));
        PhotonServer.AddRemotePlayer("Bob", P("kills", 3, "deaths", 1));
        PhotonServer.AddRemotePlayer("Cid", P("deaths", 2));
        PhotonServer.AddRemotePlayer("Dan", P("kills", 1));
        Host.Run(1.1f);
        Assert.Equal("Me\n", board.PlayerNamesList_Text.text); // hidden: not redrawn
        board.GetComponent<UI_Fader>().Show();
        Host.Run(1f);
        // The order goes by kills minus deaths: Bob 3-1=+2, Ann 5-4=+1, Dan 1-0=+1, Me 0, Cid
        // 0-2=-2. Ann is expected ahead of Dan, who joined after her, at the tie.
        Assert.Equal("Bob\nAnn\nDan\nMe\nCid\n", board.PlayerNamesList_Text.text);
        Assert.Equal("3\n5\n1\n0\n0\n", board.PlayerKillList_Text.text);
        Assert.Equal("1\n4\n0\n0\n2\n", board.PlayerDeathList_Text.text);
        Assert.Equal("+2\n+1\n+1\n0\n-2\n", board.PlayerScoreList_Text.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void VotesMoveBetweenOptions()
    {
        EnterMatch();
        var v = Find<VotingManager>();
        var room = PhotonNetwork.room.CustomProperties;
        // Vote counts are read straight from room properties. The -1 keys hold votes for "None".
        int C(string k) => (int)room[k];
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { "mv_-1", "mv_0", "mv_1", "mv_2", "gtv_-1", "gtv_0" }.Select(C));
        v._MapNameButton_OnClick();
        v._MapNameButton_OnClick();
        Assert.Equal("Frozen Planet", v.mapName.text);
        // The local player holds one vote, which moves as the selection cycles: after two clicks
        // it sits on map 1 (Frozen Planet).
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { "mv_-1", "mv_0", "mv_1", "mv_2" }.Select(C));
        Assert.Equal("Green Planet :     0\nFrozen Planet :     1\nSci-fi Planet :     0\n", v.testText.text);
        v._MapNameButton_OnClick();
        v._MapNameButton_OnClick();
        Assert.Equal("None", v.mapName.text);
        // Two more clicks pass map 2 and wrap to "None", so the vote moves to mv_-1.
        Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { "mv_-1", "mv_0", "mv_1", "mv_2" }.Select(C));
        v._GameTypeButton_OnClick();
        Assert.Equal("Deathmatch", v.gameType.text);
        v._GameTypeButton_OnClick();
        Assert.Equal("None", v.gameType.text);
        Assert.Equal(new[] { 1, 0 }, new[] { "gtv_-1", "gtv_0" }.Select(C));
    }

    [Fact]
    public void JoinerKeepsVotesAndMPicksAmongTies()
    {
        // Votes already in the room must survive a join. "None" has the most map and type votes
        // but never wins. Maps 0 and 2 tie at 2 and gtv_0 wins the type.
        PhotonServer.AddRoom("r", new RoomOptions { CustomRoomProperties = P("m", 0, "t", 0, "mv_-1", 5, "mv_0", 2, "mv_1", 1, "mv_2", 2, "gtv_-1", 3, "gtv_0", 1) });
        PhotonNetwork.ConnectUsingSettings("0.9");
        PhotonNetwork.JoinRoom("r");
        Host.Step();
        Host.LoadScene("test");
        Host.Step();
        Assert.Equal(2, PhotonNetwork.room.CustomProperties["mv_0"]);
        int from = Debug.Logs.Count;
        // Each press of M logs one map winner and one type winner (24 lines for 12 presses).
        // Repeated presses let the random tie-break show both tied maps.
        for (int i = 0; i < 12; i++) { Input.PressKey(KeyCode.M); Host.Step(); }
        var logs = Debug.Logs.Skip(from).ToList();
        Assert.Equal(new[] { "winner : Deathmatch", "winner : Green Planet", "winner : Sci-fi Planet" },
            logs.Distinct().OrderBy(s => s));
        Assert.Equal(24, logs.Count);
    }

    static void JoinTeamRoom(params int[] teams)
    {
        // t = 1 makes a team room. Each remote player's "pt" property gives its team.
        var room = PhotonServer.AddRoom("r", new RoomOptions { MaxPlayers = 6, CustomRoomProperties = P("m", 0, "t", 1) });
        foreach (int t in teams) PhotonServer.AddRemotePlayer("p" + t, P("pt", t), room);
        PhotonNetwork.ConnectUsingSettings("0.9");
        PhotonNetwork.JoinRoom("r");
        Host.Step();
        Host.LoadScene("test");
    }

    [Fact]
    public void JoinerTakesSmallerTeamAndDrops()
    {
        PlayerPrefs.SetInt("SelectedCharacterIndex", 3);
        PlayerPrefs.SetInt("SelectedSkinIndex", 2);
        // Team -1 has two players and team 1 has one, so the joiner takes team 1 and gets a red
        // ship at a spawn above y = 5.
        JoinTeamRoom(-1, -1, 1);
        Assert.Equal(1, Find<Pun_AutoTeamSelect>().MyTeamId);
        Assert.Equal(1, PhotonNetwork.player.CustomProperties["pt"]);
        var ship = Find<SpawnDropship>();
        int shipId = ship.GetComponent<PhotonView>().viewID;
        Assert.Equal(Color.red, ship.spaceshipMeshRenderer.material.color);
        Assert.True(ship.transform.position.y > 5f); // a red spawn
        // The player spawns from the dropship between 3.7 s and 4.0 s.
        Host.Run(3.7f);
        Assert.Null(Find<WeaponShooter>());
        Host.Run(0.3f);
        var player = Find<WeaponShooter>();
        // The instantiation data carries team, character index and skin index, matching the values
        // set in PlayerPrefs above.
        Assert.Equal(new object[] { 1, 3, 2 }, player.GetComponent<PhotonView>().instantiationData);
        var look = player.GetComponentInChildren<SimpleCitizenCharacter>();
        Assert.Equal("Citizen 3 skin 2", look.baseMesh.material.name);
        Assert.True(look.transform.GetChild(4).gameObject.activeSelf);
        Assert.False(look.transform.GetChild(0).gameObject.activeSelf);
        Host.Run(4.1f);
        // The ship is removed over the network a further 4.1 s later.
        Assert.Contains(shipId, PhotonServer.Removed);
        Assert.False(ship);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TieIsRandomThenLargerTeamAvoided()
    {
        // An empty room ties both teams, so the choice is random.
        JoinTeamRoom();
        int first = Find<Pun_AutoTeamSelect>().MyTeamId;
        Assert.Contains(first, new[] { 1, -1 });
        Assert.Equal(first, PhotonNetwork.player.CustomProperties["pt"]);
        // With two more players on team 1, a reloaded scene must pick team -1, a blue ship and a
        // spawn below y = -5, whichever team was chosen first.
        PhotonServer.AddRemotePlayer("a", P("pt", 1));
        PhotonServer.AddRemotePlayer("b", P("pt", 1));
        Host.LoadScene("test");
        Assert.Equal(-1, Find<Pun_AutoTeamSelect>().MyTeamId);
        Assert.Equal(Color.blue, Find<SpawnDropship>().spaceshipMeshRenderer.material.color);
        Assert.True(Find<SpawnDropship>().transform.position.y < -5f);
    }

    [Fact]
    public void SoloModeTakesNoTeam()
    {
        // Mode 0 has no teams: the team id is 0, "pt" is never set, the ship is green or yellow
        // and the player is spawned with team 0.
        EnterMatch(0);
        Assert.Equal(0, Find<Pun_AutoTeamSelect>().MyTeamId);
        Assert.Null(PhotonNetwork.player.CustomProperties["pt"]);
        Assert.Contains(Find<SpawnDropship>().spaceshipMeshRenderer.material.color, new[] { Color.green, Color.yellow });
        Assert.Equal(0, Find<WeaponShooter>().GetComponent<PhotonView>().instantiationData[0]);
    }

    static ZombieCommonScript[] Zombies() => Object.FindObjectsOfType<ZombieCommonScript>();

    [Fact]
    public void LonePlayerGetsZombieWaves()
    {
        EnterMatch();
        var msg = Find<OnScreenMessageManager>().MessageText;
        var blink = Find<BlinkNotification>();
        // Timeline for the lone player: nothing until 6 s, the invasion message and "Wave 1" at 7
        // s, the yellow multiplier message and blink at 9 s, then messages cleared and 6 zombies
        // by 17 s.
        Host.Run(6f);
        Assert.Null(msg.text);
        Assert.Null(Find<ZombieDropShip>());
        Host.Run(1f);
        Assert.Equal(("Zombies have invaded the planet", Color.blue), (msg.text, msg.color));
        Assert.Equal("Wave 1", blink.GetComponentInChildren<Text>().text);
        Host.Run(2f);
        Assert.Equal(("Wave Multiplier x1", Color.yellow), (msg.text, msg.color));
        Assert.True(blink.GetComponent<Animator>().GetBool("Blink"));
        Host.Run(8f);
        Assert.Equal("", msg.text);
        Assert.False(blink.GetComponent<Animator>().GetBool("Blink"));
        Assert.Equal(6, Zombies().Length);
        Assert.Equal(6, ZombieCommonScript.ZombieCount);
        foreach (var z in Zombies().Take(3)) Object.Destroy(z.gameObject);
        // With 3 of 6 left the next wave has not started. Killing one more, which leaves 2, starts
        // it within 1.1 s.
        Host.Run(1.1f);
        Assert.Equal("", msg.text);
        Object.Destroy(Zombies()[0].gameObject);
        Host.Run(1.1f);
        Assert.Equal("Wave Multiplier x2", msg.text);
        Host.Run(10f);
        // The 2 survivors plus 8 new zombies.
        Assert.Equal(2 + 8, ZombieCommonScript.ZombieCount);
        foreach (var z in Zombies().Take(8)) Object.Destroy(z.gameObject);
        Host.Run(12f);
        // Killing 8 of the 10 leaves 2, and the next wave adds 3 * 3.
        Assert.Equal(2 + 3 * 3, ZombieCommonScript.ZombieCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ZombiesKilledWhenOthersJoin()
    {
        EnterMatch();
        Host.Run(17f);
        var own = Zombies().Select(z => z.GetComponent<PhotonView>().viewID).ToList();
        Assert.Equal(6, own.Count);
        var ann = PhotonServer.AddRemotePlayer("Ann");
        // A remote zombie owned by Ann, the second player.
        var theirs = PhotonServer.InstantiateRemote("Zombie", Vector3.up * 6, Quaternion.identity, null, ann);
        int theirId = theirs.GetComponent<PhotonView>().viewID;
        Host.Run(1.1f);
        // Once another player is present, every zombie is destroyed. Our own are removed over the
        // network, while Ann's is only destroyed locally, and no new dropship comes.
        Assert.False(theirs);
        Assert.Equal(0, ZombieCommonScript.ZombieCount);
        Assert.Equal(own, PhotonServer.Removed.Intersect(own).ToList());
        Assert.DoesNotContain(theirId, PhotonServer.Removed);
        Assert.Contains("KillingZombies", Debug.Logs);
        Host.Run(3f);
        Assert.Null(Find<ZombieDropShip>());
    }

    [Fact]
    public void LonePlayersOwnDeathRestartsWaves()
    {
        EnterMatch();
        Host.Run(17f);
        var waves = Find<ZombieWaveManager>();
        // Switching weapon and turning the aim for 1.6 s makes the player kill himself, counted as
        // a suicide.
        CnControls.CnInputManager.PressButton("SwitchWeapon");
        CnControls.CnInputManager.SetAxis("AimHorizontal", 1f);
        Host.Run(1.6f);
        CnControls.CnInputManager.SetAxis("AimHorizontal", 0f);
        Program.RunUntil(() => waves.playerDead, 3f);
        Assert.Equal(1, PhotonNetwork.player.CustomProperties["suicides"]);
        foreach (var z in Zombies().Take(4)) Object.Destroy(z.gameObject);
        // After the player's death the zombie count reaches 0 with no dropship, and the wave
        // restarts at 1.
        Host.Run(3.1f);
        Assert.Equal(0, ZombieCommonScript.ZombieCount);
        Assert.Null(Find<ZombieDropShip>());
        Assert.Equal(1, waves.wave);
        Host.Run(4f);
        // The wave blink returns after 4 s and a dropship arrives 2 s later, by which time
        // playerDead is clear.
        Assert.True(Find<BlinkNotification>().GetComponent<Animator>().GetBool("Blink"));
        Host.Run(2f);
        Assert.NotEmpty(Object.FindObjectsOfType<ZombieDropShip>());
        Assert.False(waves.playerDead);
    }
}
