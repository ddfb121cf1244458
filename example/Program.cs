/*
 * Plays one scripted session of the game without a window. It serves the menu's two text files
 * over local HTTP, builds scenes and prefabs through World.Setup, and then steps frames through
 * the menu, room creation, loading and the match. It prints one bracketed line per stage. Waits on
 * conditions go through RunUntil, and fixed pauses go through Host.Run. The exit code is 0 only
 * when Host recorded no script errors.
 */
using System;
using System.Linq;
using System.Threading;
using CnControls;
using UnityEngine;

/// <summary>
/// The start: does Unity's part on the stand-ins and walks a player from the menu to firing on
/// the planet, printing what the screens show. Every step is computed by the project's code.
/// </summary>
public static class Program
{
    public static int Main()
    {
        // The using declaration keeps the file server listening, and UNITY_WWW_BASE set, until
        // Main returns.
        using var files = new FileServer();
        // This text equals BetaChecker.BetaVersion in World.Menu, and the hall-of-fame text holds
        // the word the first wait looks for.
        files.Serve("beta-version.txt", "0.9");
        files.Serve("hall-of-fame.txt", "\n1. First supporters");
        World.Setup();

        Host.LoadScene("NewGuiTest");
        // Both answers come back asynchronously, so this waits up to 10 simulated seconds; running
        // out of time raises nothing and the script carries on.
        RunUntil(() => HallOfFame.HallOfFameText.Contains("supporters") && PhotonNetwork.connected, 10f);
        var menu = UnityEngine.Object.FindObjectOfType<MainMenuManager>();
        Host.Run(0.5f);
        // GameObject.Find returns only active objects, so "shown" means the Blocker child stayed
        // active.
        Print("Menu", "page " + OpenPage(menu) + ", connected as " + PhotonNetwork.playerName
            + ", version blocker " + (GameObject.Find("Blocker") ? "shown" : "hidden"));
        Host.Run(5f);

        menu._Button_StartPage_Play();
        Host.Run(0.5f);
        Print("Play", "page " + OpenPage(menu) + " (first time: profile setup)");
        // The first Play opens profile setup because Setup cleared PlayerPrefs; going back and
        // pressing Play again reaches the normal play page.
        menu._Button_PlayPage_Back();
        menu._Button_StartPage_Play();
        Host.Run(0.5f);
        Print("Play", "page " + OpenPage(menu));

        menu.SetPageEnabled(menu.CreateServerPage);
        var create = menu.GetComponent<CreateRoomManager>();
        create._MapNameButton_OnClick();
        create._MapNameButton_OnClick();
        create._MapNameButton_OnClick();
        create.serverNameInputField.text = "Planet party";
        Host.Run(0.5f);
        Print("Create server", "page " + OpenPage(menu) + ", map " + create.mapName.text + ", type " + create.gameType.text);
        create._CreateGameButton_Onclick();
        Host.Step();
        Print("Loading", Host.ActiveScene + ": " + UnityEngine.Object.FindObjectOfType<LoadingSceneManager>().StatusText.text);
        RunUntil(() => Host.ActiveScene == "test", 2f);
        Print("Match", "room " + PhotonNetwork.room.Name + " (" + PhotonNetwork.room.PlayerCount + " player), scene " + Host.ActiveScene);

        RunUntil(() => UnityEngine.Object.FindObjectOfType<WeaponShooter>() != null, 10f);
        Host.Run(0.5f);
        var shooter = UnityEngine.Object.FindObjectOfType<WeaponShooter>();
        var inventory = shooter.GetComponent<WeaponInventory>();
        var hud = GameObject.FindGameObjectWithTag("WeaponUI").GetComponent<WeaponUiHandler>();
        var slot = inventory.carryWeapons[inventory.PrimaryWeaponIndex];
        // The planet sits at the world origin, so the position's magnitude is the distance from
        // its centre; World.PlanetRadius is 5.
        Print("Spawned", "team " + GameObject.FindGameObjectWithTag("NetworkPrototype").GetComponent<Pun_AutoTeamSelect>().MyTeamId
            + ", weapon " + shooter.WeaponIndex + ", clip " + hud.primaryWeaponClip.text + ", ammo " + hud.primaryWeaponAmmos.text
            + ", distance to planet centre " + shooter.transform.position.magnitude.ToString("F2"));

        CnInputManager.SetAxis("AimHorizontal", 1f);
        Host.Run(1f);
        CnInputManager.SetAxis("AimHorizontal", 0f);
        Host.Step();
        Print("Firing", "clip " + hud.primaryWeaponClip.text + ", ammo " + hud.primaryWeaponAmmos.text + ", sent " +
            string.Join(", ", PhotonServer.Outbox.Select(r => r.Method).Distinct()));
        CnInputManager.PressButton("Reload");
        Host.Run(2f);
        Print("Reloaded", "clip " + hud.primaryWeaponClip.text + ", ammo " + hud.primaryWeaponAmmos.text);

        var board = UnityEngine.Object.FindObjectOfType<DeathmatchScoreboard>();
        board.GetComponent<UI_Fader>().Show();
        Host.Run(1.1f);
        Print("Scoreboard", board.ServerName.text + ": " + board.PlayerNamesList_Text.text.Trim() + " kills "
            + board.PlayerKillList_Text.text.Trim() + " deaths " + board.PlayerDeathList_Text.text.Trim() + " score " + board.PlayerScoreList_Text.text.Trim());
        Console.WriteLine(Host.Errors.Count == 0 ? "Done." : Host.Errors.Count + " script errors.");
        return Host.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>Runs frames until the condition holds, giving real HTTP answers time to arrive.</summary>
    public static void RunUntil(Func<bool> condition, float maxSeconds)
    {
        // Time is counted in simulated frames, not on the wall clock, so the budget is maxSeconds
        // / Host.FrameTime steps, e.g. 500 for 10 s at a frame time of 0.02. The condition is
        // checked before each step, so if it already holds, no frame runs.
        for (float t = 0; t < maxSeconds && !condition(); t += Host.FrameTime)
        {
            Host.Step();
            // The 1 ms sleep gives the FileServer thread time to answer HTTP requests between
            // frames.
            Thread.Sleep(1);
        }
    }

    /// <summary>The pages whose elements are all turned on.</summary>
    public static string[] OpenPages(MainMenuManager menu) =>
        typeof(MainMenuManager).GetFields().Where(f => f.FieldType == typeof(UI_InterfacePage))
            .Select(f => (UI_InterfacePage)f.GetValue(menu))
            .Where(p => p.pageUiElements.All(e => e.element.GetComponent<Animator>().GetBool("TurnedOn")))
            .Select(p => p.name).ToArray();

    /// <summary>
    /// A page counts as open only when every element's Animator has TurnedOn set. The printed names
    /// are MainMenuManager field names, because World.Menu names each page after its field. The
    /// result is an empty string when no page is open.
    /// </summary>
    static string OpenPage(MainMenuManager menu) => string.Join(", ", OpenPages(menu));

    static void Print(string step, string text) => Console.WriteLine("[" + step + "] " + text);
}
