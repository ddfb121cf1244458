/*
 * Switches the main menu between eleven UI pages so that one page is opened at a time. Awake
 * activates every page's GameObject, and Start then picks the first page: the match stats page
 * when returning from a match, otherwise the start menu. On the second load the beta tester page
 * replaces that choice. Button handlers call SetPageEnabled. The start menu's Play button first
 * sends the player to profile setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public UI_InterfacePage StartMenuPage;
    public UI_InterfacePage PlayMenuPage;
    public UI_InterfacePage CreateServerPage;
    public UI_InterfacePage ServerListPage;
    public UI_InterfacePage ProfilePage;
    public UI_InterfacePage PledgeMenuPage;
    public UI_InterfacePage PledgeConfirmerPage;
    public UI_InterfacePage BetaTesterPage;
    public UI_InterfacePage JoinPrivateServerPage;
    public UI_InterfacePage HallOfFamePage;    
    public UI_InterfacePage MatchStatsPage;

    public GameObject FadingScreen;

    /// <summary>
    /// Every page is closed before the requested one is opened, so only that page stays open. A new
    /// page field must be added both here and in EnableAllPages, or it can stay open beside another
    /// page.
    /// </summary>
    public void SetPageEnabled(UI_InterfacePage page)
    {
        StartMenuPage.ClosePage();
        PlayMenuPage.ClosePage();
        CreateServerPage.ClosePage();
        ServerListPage.ClosePage();
        ProfilePage.ClosePage();
        PledgeMenuPage.ClosePage();
        PledgeConfirmerPage.ClosePage();
        BetaTesterPage.ClosePage();
        JoinPrivateServerPage.ClosePage();
        HallOfFamePage.ClosePage();
        MatchStatsPage.ClosePage();


        page.OpenPage();
    }

    void Awake()
    {

        // Each page's GameObject is made active here, before Start runs its first SetPageEnabled
        // call.
        EnableAllPages();

        if (TitleCamMover.PreWarm == false)
        {
        }
    }

    void EnableAllPages()
    {
        StartMenuPage.gameObject.SetActive(true);
        PlayMenuPage.gameObject.SetActive(true);
        CreateServerPage.gameObject.SetActive(true);
        ServerListPage.gameObject.SetActive(true);
        ProfilePage.gameObject.SetActive(true);
        PledgeMenuPage.gameObject.SetActive(true);
        PledgeConfirmerPage.gameObject.SetActive(true);
        BetaTesterPage.gameObject.SetActive(true);
        JoinPrivateServerPage.gameObject.SetActive(true);
        HallOfFamePage.gameObject.SetActive(true);
        MatchStatsPage.gameObject.SetActive(true);

    }

    void Start(){
        // EnteredAMatch is static, so it keeps its value across scene loads. Clearing it after the
        // stats are filled in makes a later load of this scene open the start menu instead.
        if (MatchStatsCommonScript.EnteredAMatch)
        {
            SetPageEnabled(MatchStatsPage);
            FindObjectOfType<MatchStatsCommonScript>().SetStatsValues();
            MatchStatsCommonScript.EnteredAMatch = false;
        }
        else
        {
            SetPageEnabled(StartMenuPage);
        }

        // PlayTimes counts every run of Start, including returns from a match. The stored value,
        // or 0 when absent, is increased by one, so the first load stores 1 and the second stores
        // 2.
        PlayerPrefs.SetInt("PlayTimes", PlayerPrefs.GetInt("PlayTimes", 0) + 1);

        int times = PlayerPrefs.GetInt("PlayTimes", 0);
        // The check is for exactly 2. On that load the beta tester page replaces whichever page
        // was just opened, even the match stats page.
        if (times == 2)
        {
            SetPageEnabled(BetaTesterPage);
        }

	}

    //========================================================
    //					START MENU PAGE
    //--------------------------------------------------------
    #region START MENU PAGE

    public void _Button_StartPage_Play()
    {
        // FirstTimePlayPage_1 stays 0 until the profile page has been opened once. Until then,
        // Play opens the profile page, moves the title camera to it and starts ProfileManager's
        // setup instead of showing the play menu.
        if (PlayerPrefs.GetInt("FirstTimePlayPage_1", 0) == 0)
        {
            _Button_StartPage_Profile();

            Camera.main.GetComponent<TitleCamMover>()._ShowProfile();

            GetComponent<ProfileManager>()._StartSet();
        }
        else {
            SetPageEnabled(PlayMenuPage);
        }
    }
    public void _Button_StartPage_Profile()
    {
        // Setting the flag here makes later Play presses open the play menu directly.
        PlayerPrefs.SetInt("FirstTimePlayPage_1", 1);


        SetPageEnabled(ProfilePage);
    }
    public void _Button_StartPage_Quit()
    {
        Application.Quit();
    }
    public void _Button_StartPage_BetaTester()
    {
        SetPageEnabled(BetaTesterPage);
    }
    #endregion
    //--------------------------------------------------------
    //					START MENU PAGE
    //========================================================


    //========================================================
    //					PLAY MENU PAGE
    //--------------------------------------------------------
    #region PLAY MENU PAGE

    public void _Button_PlayPage_Back() {
        SetPageEnabled(StartMenuPage);
    }

    #endregion
    //--------------------------------------------------------
    //					PLAY MENU PAGE
    //========================================================


    //========================================================
    //					HALL OF FAME MENU PAGE
    //--------------------------------------------------------
    #region HALL OF FAME MENU PAGE

    public void _Button_HallOfFame() {
        SetPageEnabled(HallOfFamePage);
    }


    #endregion
    //--------------------------------------------------------
    //					HALL OF FAME MENU PAGE
    //========================================================
}
