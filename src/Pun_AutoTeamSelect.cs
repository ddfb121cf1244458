/*
 * Picks a team for the local player on load and then triggers the first spawn. This happens only
 * when the client is connected and the room property "t" is set and nonzero. Players are counted
 * per team from their "pt" property. The player joins the smaller team, or a random one on a tie,
 * and the choice is stored in MyTeamId and in the local "pt" property. FirstSpawn runs in every
 * case; without auto selection, MyTeamId keeps its serialized value.
 */
using UnityEngine;
using System.Collections;

public class Pun_AutoTeamSelect : MonoBehaviour {

    public int MyTeamId;
    void Awake()
    {
        if (PhotonNetwork.connected && PhotonNetwork.room.CustomProperties["t"] != null && (int)PhotonNetwork.room.CustomProperties["t"] != 0)
        {
            MyTeamId = AutoTeamSelect();
        }

        GetComponent<Pun_IngamePrototype>().FirstSpawn();
    }

    int AutoTeamSelect()
    {
        int RedTeamCount = GetTeamPlayersCount(1);
        int BlueTeamCount = GetTeamPlayersCount(-1);

        // Example: 3 players in team 1 and 2 in team -1 returns -1; equal counts leave the choice
        // to chance.
        if (RedTeamCount == BlueTeamCount)
        {
            return PutMeInRandomTeam();
        }
        else if (RedTeamCount > BlueTeamCount)
        {
            return PutMeInTeam(-1);
        }
        else
        {
            return PutMeInTeam(1);
        }
    }

    int GetTeamPlayersCount(int teamId)
    {
        int count = 0;

        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            // Players with no "pt" property are not counted.
            if (p.CustomProperties["pt"] != null && teamId == (int)p.CustomProperties["pt"])
            {
                count++;
            }
        }

        return count;
    }

    int PutMeInRandomTeam()
    {
        if (Random.value > 0.5f)
        {
            return PutMeInTeam(-1);
        }
        else
        {
            return PutMeInTeam(1);
        }
    }

    int PutMeInTeam(int teamid)
    {
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add("pt", teamid);
        PhotonNetwork.player.SetCustomProperties(props);
        return teamid;
    }

}
