using ExitGames.Client.Photon;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, server and PlayerPrefs, with the example's scenes and
/// prefabs registered, and the game's static state as at launch.
/// </summary>
public abstract class GameTest : System.IDisposable
{
    /// <summary>Serves the game's text files on this machine, as the menu's BetaChecker fetches them.</summary>
    protected readonly FileServer files = new FileServer();
    public void Dispose() => files.Dispose();

    protected GameTest()
    {
        World.Setup();
        Random.InitState(7);
        MatchStatsCommonScript.EnteredAMatch = false;
        MatchStatsCommonScript.ClearStats();
        TitleCamMover.PreWarm = false;
        LoadingSceneManager.ClearLoadingAttributes();
        HallOfFame.HallOfFameText = "\nCould not load the list !";
        ZombieCommonScript.ZombieCount = 0;
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>Connects, creates a room of the game type and loads the map, as the loading scene
    /// does, then runs until this player's dropship has landed it.</summary>
    protected static WeaponShooter EnterMatch(int gameType = 0)
    {
        PhotonNetwork.ConnectUsingSettings("0.9");
        PhotonNetwork.CreateRoom("room", new RoomOptions { MaxPlayers = 6, CustomRoomProperties = new Hashtable { { "m", 0 }, { "t", gameType } } }, null);
        Host.Step();
        Host.LoadScene("test");
        Host.Run(4.5f);
        return Find<WeaponShooter>();
    }
}
