/*
 * Runs a timed dropship arrival that delivers the local player into the match. CreateShip
 * network-instantiates the ship with a Y rotation and a team id. On enable, each client reads
 * these values, tints the hull by team and turns the first child. Start turns four timeline marks
 * into waits and runs DropShipSequence: the pole particles start, the owner creates its player at
 * the ship's position, the particles stop, and at the end the owner destroys the ship over the
 * network.
 */
using UnityEngine;
using System.Collections;

public class SpawnDropship : MonoBehaviour
{
    public ParticleSystem polePs;

    private float wait_1;
    private float wait_2;
    private float wait_3;
    private float wait_4;

    Pun_IngamePrototype pun_IngamePrototype;

    public Color[] AllColors;

    public Color TeamRedColor;
    public Color TeamBlueColor;
    public MeshRenderer spaceshipMeshRenderer;

    /// <summary>
    /// Cumulative timeline marks; Start divides each by 60 to get seconds.
    /// </summary>
    float shipSableStart = 170;
    float shipDropNow = 230;
    float shipStableEnd = 300;
    float shipAnimComplete = 480;

    void OnEnable()
    {
        InitialiseSpaceship();
    }

    void InitialiseSpaceship()
    {

        object[] instantiationData = GetComponent<PhotonView>().instantiationData;

        float randomRotation = 0f;
        int team_id = 0;

        // Only two slots are read. Missing or mistyped data leaves rotation 0 and team 0, which is
        // the random-colour case.
        if (instantiationData != null && instantiationData.Length > 1 && instantiationData[0] is float && instantiationData[1] is int)
        {
            randomRotation = (float)instantiationData[0];
            team_id = (int)instantiationData[1];
        }

        SetSpaceshipColor(team_id);

        transform.GetChild(0).localRotation = Quaternion.Euler(0, randomRotation, 0);

    }
    void Start()
    {
        // Each wait is the gap between two marks: 170/60 ≈ 2.83 s, (230-170)/60 = 1 s,
        // (300-230)/60 ≈ 1.17 s and (480-300)/60 = 3 s. The sequence ends 8 s after Start.
        wait_1 = shipSableStart / 60;                               /// Start Of Dropship [Sirent and shooting star]
        wait_2 = (shipDropNow / 60) - wait_1;                       /// Pole Animation Start and player spawns 
        wait_3 = (shipStableEnd / 60) - wait_2 - wait_1;            /// Pole Animation End [Also Player DropOut impulse]  
        wait_4 = (shipAnimComplete / 60) - wait_3 - wait_2 - wait_1;/// Animation Ended [Fly away and AutoDestory]   

        StartCoroutine(DropShipSequence());
    }

    IEnumerator DropShipSequence()
    {
        yield return new WaitForSeconds(wait_1);

        polePs.Play();

        yield return new WaitForSeconds(wait_2);

        //spawing the player
        if (GetComponent<PhotonView>().isMine)
        {

            // Only the owner's copy spawns a player, so each ship delivers one player.
            pun_IngamePrototype = GameObject.FindGameObjectWithTag("NetworkPrototype").GetComponent<Pun_IngamePrototype>();
            
            // Saved choices are used when they exist; otherwise a character from 0 to 9 and a skin
            // from 0 to 2 are picked, since the integer Random.Range excludes its upper bound.
            int selectedCharacterIndex = PlayerPrefs.GetInt("SelectedCharacterIndex", Random.Range(0, 10));
            int selectedSkinIndex = PlayerPrefs.GetInt("SelectedSkinIndex", Random.Range(0, 3));

                // The new player's team comes from MyTeamId on the Pun_AutoTeamSelect component of
                // the network prototype object.
                Pun_PlayerNetworkProperties.CreatePlayer(
                 pun_IngamePrototype.playerPrefab.gameObject,
                 transform.position,
                 Quaternion.identity,
                 pun_IngamePrototype.GetComponent<Pun_AutoTeamSelect>().MyTeamId,
                 selectedCharacterIndex,
                 selectedSkinIndex);
        
        }

        yield return new WaitForSeconds(wait_3);

        polePs.Stop();

        yield return new WaitForSeconds(wait_4);

        if (GetComponent<PhotonView>().isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }

        // Reached only on a client whose object still exists three seconds after the owner's
        // network destroy; that client then removes it locally.
        yield return new WaitForSeconds(3);

        Destroy(gameObject);

    }


    public static void CreateShip(GameObject ShipHolder_Prefab, Vector3 pos, Quaternion rot, float randomRotation, int teamId)
    {
        object[] instantiationData = new object[] { randomRotation, teamId };

        PhotonNetwork.Instantiate(
            ShipHolder_Prefab.name,
                    pos,
                    rot,
                    0,
                    instantiationData);
    }

    public void SetSpaceshipColor(int teamid)
    {
        // Team 0 gets a random entry from AllColors, 1 gets the red colour and -1 the blue; any
        // other id leaves the colour unchanged. Reading material gives this renderer its own
        // instance, so the tint does not change other ships.
        if (teamid == 0)
        {
            //solo
            spaceshipMeshRenderer.material.color = AllColors[Random.Range(0, AllColors.Length)];
        }
        else if (teamid == 1)
        {
            //RedTeam
            spaceshipMeshRenderer.material.color = TeamRedColor;
        }
        else if (teamid == -1)
        {
            //BlueTeam
            spaceshipMeshRenderer.material.color = TeamBlueColor;
        }

    }

}
