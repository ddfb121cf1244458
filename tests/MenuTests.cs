/*
 * Covers the main menu scene: the beta checker, which fetches a version file and a hall-of-fame
 * file, connects to Photon, caches the list and shows a blocker on a version mismatch, as well as
 * page navigation and the opening of page elements, the pledge pages, and the title camera intro
 * and profile view. Files are served through the test's files fake and the flow is stepped with
 * Host.Run or Program.RunUntil. Menu loads the scene and runs half a second so the pages are set
 * up.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static MainMenuManager Menu()
    {
        Host.LoadScene("NewGuiTest");
        Host.Run(0.5f);
        return Find<MainMenuManager>();
    }

    [Fact]
    public void BetaCheck_SameVersion_ConnectsAndCachesFame()
    {
        // The served version equals the version passed to ConnectUsingSettings elsewhere, so the
        // blocker stays off.
        files.Serve("beta-version.txt", "0.9");
        files.Serve("hall-of-fame.txt", "\n1. Ann");
        Host.LoadScene("NewGuiTest");
        Program.RunUntil(() => PhotonNetwork.connected && PlayerPrefs.HasKey("HallOfFameString"), 60);
        Assert.True(PhotonNetwork.connected);
        Assert.False(Find<BetaChecker>().Blocker.activeSelf);
        // With no stored PlayerName the player gets a made-up Guest_ name.
        Assert.Matches(@"^Guest_\d+$", PhotonNetwork.playerName);
        Assert.Equal("\n1. Ann", HallOfFame.HallOfFameText);
        Assert.Equal("\n1. Ann", PlayerPrefs.GetString("HallOfFameString"));
    }

    [Fact]
    public void BetaCheck_FailedConnectRetriedOnNextPass()
    {
        // The first pass at 2 s fails to connect. The next pass, 2 s later, tries again and
        // succeeds.
        PhotonServer.Offline = true;
        Host.LoadScene("NewGuiTest");
        Host.Run(2.1f);
        Assert.False(PhotonNetwork.connected);
        PhotonServer.Offline = false;
        Host.Run(2f);
        Assert.True(PhotonNetwork.connected);
    }

    [Fact]
    public void BetaCheck_ErrorLoggedAndRetried_CacheUsed()
    {
        Debug.Logs.Clear();
        // Nothing is served here, so both fetches fail. The cached list and stored name must be
        // used instead.
        PlayerPrefs.SetString("HallOfFameString", "\nOld list");
        PlayerPrefs.SetString("PlayerName", "Ann");
        Host.LoadScene("NewGuiTest");
        // The HallOfFame object is removed so that its own fallback text cannot overwrite what the
        // checker sets.
        Object.DestroyImmediate(Find<HallOfFame>().gameObject); // only the checker sets the text now
        Program.RunUntil(() => Debug.Logs.Contains("Error : 404 Not Found") && PhotonNetwork.connected && HallOfFame.HallOfFameText != "\nCould not load the list !", 60);
        Assert.Contains("Error : 404 Not Found", Debug.Logs);
        Assert.Equal("\nOld list", HallOfFame.HallOfFameText);
        Assert.Equal("Ann", PhotonNetwork.playerName);
        var beta = Find<BetaChecker>();
        Assert.False(beta.Blocker.activeSelf);
        // A later version than the client's makes a later pass show the blocker.
        files.Serve("beta-version.txt", "1.0");
        Program.RunUntil(() => beta.Blocker.activeSelf, 60);
        Assert.True(beta.Blocker.activeSelf);
    }

    [Fact]
    public void HallOfFame_ShowsList_PanelSnapsAfterHalfSecond()
    {
        files.Serve("hall-of-fame.txt", "\n1. Ann");
        var menu = Menu();
        Program.RunUntil(() => HallOfFame.HallOfFameText == "\n1. Ann", 60);
        var fame = Find<HallOfFame>();
        menu._Button_HallOfFame();
        fame._SetPosition();
        Host.Run(0.4f);
        Assert.Equal("\n1. Ann", fame.FameText.text);
        // The panel stays at -300 until half a second has passed, then snaps to 0.
        Assert.Equal(-300f, fame.transform.localPosition.y);
        Host.Run(0.2f);
        Assert.Equal(0f, fame.transform.localPosition.y);
        Assert.Equal(new[] { "HallOfFamePage" }, Program.OpenPages(menu));
    }

    [Fact]
    public void Play_FirstGoesToProfile_ThenToPlayPage()
    {
        PlayerPrefs.SetInt("SelectedCharacterIndex", 2);
        PlayerPrefs.SetInt("SelectedSkinIndex", 1);
        var menu = Menu();
        Assert.Equal(new[] { "StartMenuPage" }, Program.OpenPages(menu));
        // The first Play goes to the profile page, which shows the chosen character and skin with
        // the rotator stopped. After going back, Play opens the play page.
        menu._Button_StartPage_Play();
        Host.Run(0.5f);
        Assert.Equal(new[] { "ProfilePage" }, Program.OpenPages(menu));
        Assert.Equal("Citizen 2 skin 1", menu.GetComponent<ProfileManager>().CharacterPreview.baseMesh.material.name);
        Assert.False(Find<RotatorScript>().enabled);
        menu._Button_PlayPage_Back();
        menu._Button_StartPage_Play();
        Host.Run(0.5f);
        Assert.Equal(new[] { "PlayMenuPage" }, Program.OpenPages(menu));
        Assert.True(menu.PlayMenuPage.pageUiElements[1].element.GetComponent<Button>().interactable);
        // Buttons on pages that are closed are left not interactable.
        Assert.False(menu.ProfilePage.pageUiElements[1].element.GetComponent<Button>().interactable);
    }

    [Fact]
    public void Page_OpensElementsByPriority()
    {
        var menu = Menu();
        var title = menu.PlayMenuPage.pageUiElements[0].element.GetComponent<Animator>();
        var button = menu.PlayMenuPage.pageUiElements[1].element;
        // Element 0 turns on at once. Element 1 turns on and becomes clickable only after 0.1 s.
        menu.SetPageEnabled(menu.PlayMenuPage);
        Assert.True(title.GetBool("TurnedOn"));
        Assert.False(button.GetComponent<Animator>().GetBool("TurnedOn"));
        Assert.False(button.GetComponent<Button>().interactable);
        Host.Run(0.1f);
        Assert.True(button.GetComponent<Animator>().GetBool("TurnedOn"));
        Assert.True(button.GetComponent<Button>().interactable);
    }

    [Fact]
    public void SecondMenuLoad_OnlyShowsBetaTesterPage()
    {
        Menu();
        // With this flag set the next menu load opens only the beta tester page and clears the
        // flag, so the load after it shows the start page.
        MatchStatsCommonScript.EnteredAMatch = true;
        Assert.Equal(new[] { "BetaTesterPage" }, Program.OpenPages(Menu()));
        Assert.False(MatchStatsCommonScript.EnteredAMatch);
        Assert.Equal(new[] { "StartMenuPage" }, Program.OpenPages(Menu()));
    }

    [Fact]
    public void Pledge_ConfirmerShown_ConfirmAndBack()
    {
        var menu = Menu();
        var pledges = menu.GetComponent<PledgeMenuHandler>();
        // Pledge 1 fills the confirmer with its heading and text. Confirming opens the play page
        // and Back returns to the pledge list.
        pledges._OnPledgeButtonClicked(1);
        Host.Run(0.3f);
        Assert.Equal("Champion", pledges.PledgeHeadingText.text);
        Assert.Equal("Names you in the hall of fame.", pledges.PledgeText.text);
        Assert.Equal(new[] { "PledgeConfirmerPage" }, Program.OpenPages(menu));
        pledges._OnConfirmButtonClicked();
        Host.Run(0.3f);
        Assert.Equal(new[] { "PlayMenuPage" }, Program.OpenPages(menu));
        pledges._OnBackButtonClicked();
        Host.Run(0.3f);
        Assert.Equal(new[] { "PledgeMenuPage" }, Program.OpenPages(menu));
    }

    [Fact]
    public void Intro_FirstTime_LockedThenEasesAndUnlocksAt4s()
    {
        Host.LoadScene("NewGuiTest");
        var cam = Find<TitleCamMover>();
        var play = cam.TitleButtons[0];
        // On a first launch the play button stays locked and the first-touch button is shown until
        // about 3.1 s, with the camera held at y = 3.
        Host.Run(0.3f);
        Assert.False(play.interactable);
        Assert.NotNull(Find<FirstTouchButton>());
        Host.Run(2.8f);
        Assert.Null(Find<FirstTouchButton>());
        Assert.False(play.interactable);
        Assert.Equal(3f, cam.transform.localPosition.y);
        // By 4.1 s play is unlocked and the camera is easing down, reaching 0 within a further 6
        // s.
        Host.Run(1f);
        Assert.True(play.interactable);
        Assert.InRange(cam.transform.localPosition.y, 0.01f, 2.9f);
        Host.Run(6f);
        Assert.InRange(cam.transform.localPosition.y, 0f, 0.001f);
    }

    [Fact]
    public void Intro_LaterLaunchUnlocksAt2s_ReturnSnaps()
    {
        // A stored flag marks the title as seen, so play unlocks between 1.9 s and 2.1 s. Loading
        // the scene again puts the camera at zero at once, with no first-touch button.
        PlayerPrefs.SetInt("FirstTimeTitleSee", 1);
        Host.LoadScene("NewGuiTest");
        var play = Find<TitleCamMover>().TitleButtons[0];
        Host.Run(1.9f);
        Assert.False(play.interactable);
        Host.Run(0.2f);
        Assert.True(play.interactable);
        Host.LoadScene("NewGuiTest");
        Host.Step();
        Assert.Equal(Vector3.zero, Find<TitleCamMover>().transform.localPosition);
        Assert.Null(Find<FirstTouchButton>());
    }

    [Fact]
    public void FirstTouch_GoesOnPress()
    {
        Host.LoadScene("NewGuiTest");
        Host.Step();
        Find<FirstTouchButton>()._OnPress();
        Host.Step();
        Assert.Null(Find<FirstTouchButton>());
    }

    [Fact]
    public void ProfileView_AndExit()
    {
        Host.LoadScene("NewGuiTest");
        var cam = Find<TitleCamMover>();
        var rig = Find<RotatorScript>();
        // Showing the profile moves the camera to profileCamPos, turns the rig to 90 degrees about
        // Y and stops its rotator. Exiting starts the rotator again and brings the camera back to
        // zero.
        cam._ShowProfile();
        Host.Run(1.5f);
        Assert.False(rig.enabled);
        Assert.True(Vector3.Distance(cam.transform.localPosition, cam.profileCamPos) < 0.01f);
        Assert.True(Quaternion.Angle(rig.transform.rotation, Quaternion.Euler(0, 90, 0)) < 1f);
        cam._ExitProfile();
        Host.Run(1.5f);
        Assert.True(rig.enabled);
        Assert.True(cam.transform.localPosition.magnitude < 0.01f);
    }
}
