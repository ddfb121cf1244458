/*
 * Lets each player cycle through map and game-type choices and keeps a shared vote tally in Photon
 * room custom properties, keyed "mv_<index>" for maps and "gtv_<index>" for game types, where
 * index -1 means "None". The master client seeds every key at 0 in Start. Each button click moves
 * this client's single vote from its previous choice to the new one by writing a decremented and
 * an incremented count. Tallies are read back to pick a winner with random tie-breaking, and a
 * property-change callback prints the first three map counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VotingManager : MonoBehaviour
{

	public Text mapName;
	public Text gameType;

	public GameObject mainPanel;

	public Text testText;
	public Text testText2;

	/// <summary>
	/// -1 is the "None" choice; both selections start there, matching the seeded -1 vote keys.
	/// </summary>
	private int mapNameId = -1;
	private int gameTypeId = -1;

	/// <summary>
	/// The choice this client last voted for, kept so its point can be taken back on the next
	/// click.
	/// </summary>
	private int previousMapId = -1;
	private int previousGameTypeId = -1;

	void Start()
	{
		SetDefaultMapVotes();
		SetDefaultGameTypeVotes();
	}

	public void _MapNameButton_OnClick()
	{
		// Wraps from the last index back to -1, so with 3 maps successive clicks go -1, 0, 1, 2,
		// -1.
		if (mapNameId == RoomsCommonProperties.GetMapsLength() - 1)
		{
			mapNameId = -1;
		}
		else
		{
			mapNameId++;
		}
		updateMapName();
	}

	public void _GameTypeButton_OnClick()
	{
		if (gameTypeId == RoomsCommonProperties.GetGameTypesLenght() - 1)
		{
			gameTypeId = -1;
		}
		else
		{
			gameTypeId++;
		}
		updateGameType();
	}

	void updateMapName()
	{
		if (mapNameId == -1)
		{
			mapName.text = "None";
		}
		else
		{
			mapName.text = RoomsCommonProperties.GetMapName(mapNameId);
		}

		voteMapUpdate(mapNameId, previousMapId);
	}

	void updateGameType()
	{
		if (gameTypeId == -1)
		{
			gameType.text = "None";
		}
		else
		{
			gameType.text = RoomsCommonProperties.GetGameType(gameTypeId);
		}

		voteGameTypeUpdate(gameTypeId, previousGameTypeId);
	}

	void SetDefaultMapVotes()
	{
		if (PhotonNetwork.isMasterClient)
		{
			ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
			// The "None" slot is seeded too, because a first vote takes back its point from key
			// mv_-1.
			ht.Add("mv_" + (-1).ToString(), 0);
			for (int i = 0; i < RoomsCommonProperties.GetMapsLength(); i++)
			{
				ht.Add("mv_" + (i.ToString()), 0);
			}
			PhotonNetwork.room.SetCustomProperties(ht);
		}
	}

	void SetDefaultGameTypeVotes()
	{
		if (PhotonNetwork.isMasterClient)
		{
			ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
			ht.Add("gtv_" + (-1).ToString(), 0);
			for (int i = 0; i < RoomsCommonProperties.GetGameTypesLenght(); i++)
			{
				ht.Add("gtv_" + (i.ToString()), 0);
			}
			PhotonNetwork.room.SetCustomProperties(ht);
		}
	}

	void voteMapUpdate(int mapId, int previousId)
	{
		ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable() { };
		// Skips the decrement when the old count is already 0, so a tally never drops below zero;
		// on the first click the previous key is mv_-1 at 0, so only the new key gains a point.
		// The unboxing assumes the keys were seeded, and a missing entry throws.
		if ((int)PhotonNetwork.room.CustomProperties["mv_" + previousMapId.ToString()] != 0)
		{
			ht.Add("mv_" + previousMapId.ToString(), (int)PhotonNetwork.room.CustomProperties["mv_" + previousMapId.ToString()] - 1); //remove point from previous selection
		}
		ht.Add("mv_" + mapId.ToString(), (int)PhotonNetwork.room.CustomProperties["mv_" + mapId.ToString()] + 1); //add point to new selection

		// Only the changed keys are sent; Photon merges them, so other keys keep their values.
		PhotonNetwork.room.SetCustomProperties(ht);
		// Must be stored after the write so the next click takes back the point just added.
		previousMapId = mapId;
	}

	void voteGameTypeUpdate(int gametypeId, int previousId)
	{
		ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable() { };
		// Same take-back-then-add step as the map vote, on the gtv_ keys.
		if ((int)PhotonNetwork.room.CustomProperties["gtv_" + previousGameTypeId.ToString()] != 0)
		{
			ht.Add("gtv_" + previousGameTypeId.ToString(), (int)PhotonNetwork.room.CustomProperties["gtv_" + previousGameTypeId.ToString()] - 1); //remove point from previous selection
		}
		ht.Add("gtv_" + gametypeId.ToString(), (int)PhotonNetwork.room.CustomProperties["gtv_" + gametypeId.ToString()] + 1); //add point to new selection

		PhotonNetwork.room.SetCustomProperties(ht);
		previousGameTypeId = gametypeId;
	}


	/// <summary>
	/// Finds the highest map tally, then picks uniformly among every map sharing it; the None slot
	/// -1 is never a candidate. With votes [2, 0, 2] points becomes 2 and the result is 0 or 2;
	/// with all zeros every map ties.
	/// </summary>
	public int getWinningMap()
	{
		List<int> winners = new List<int>();
		int points = 0;
		int winner = -1;
		for (int i = 0; i < RoomsCommonProperties.GetMapsLength(); i++)
		{
			int result = (int)PhotonNetwork.room.CustomProperties["mv_" + i.ToString()];
			if (result > points)
			{
				points = result;
			}
		}

		for (int i = 0; i < RoomsCommonProperties.GetMapsLength(); i++)
		{
			if ((int)PhotonNetwork.room.CustomProperties["mv_" + i.ToString()] == points)
			{
				winners.Add(i);
			}
		}

		if (winners.Count == 0)
		{
			winner = Random.Range(0, RoomsCommonProperties.GetMapsLength());
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so any index into winners can be
			// chosen.
			winner = winners[Random.Range(0, winners.Count)];
		}
		Debug.Log("winner : " + RoomsCommonProperties.GetMapName(winner));
		return winner;
	}

	/// <summary>
	/// Same highest-tally and random tie-break as getWinningMap, over the gtv_ keys.
	/// </summary>
	public int getWinningGameType()
	{
		List<int> winners = new List<int>();
		int points = 0;
		int winner = -1;
		for (int i = 0; i < RoomsCommonProperties.GetGameTypesLenght(); i++)
		{
			int result = (int)PhotonNetwork.room.CustomProperties["gtv_" + i.ToString()];
			if (result > points)
			{
				points = result;
			}
		}

		for (int i = 0; i < RoomsCommonProperties.GetGameTypesLenght(); i++)
		{
			if ((int)PhotonNetwork.room.CustomProperties["gtv_" + i.ToString()] == points)
			{
				winners.Add(i);
			}
		}

		if (winners.Count == 0)
		{
			winner = Random.Range(0, RoomsCommonProperties.GetGameTypesLenght());
		}
		else
		{
			winner = winners[Random.Range(0, winners.Count)];
		}
		Debug.Log("winner : " + RoomsCommonProperties.GetGameType(winner));
		return winner;
	}

	// Update is called once per frame
	void Update()
	{
		// Pressing M computes both winners, which here only logs them.
		if (Input.GetKeyDown(KeyCode.M))
		{
			getWinningMap();
			getWinningGameType();
		}
	}

	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		// Waits until the master's seed has arrived, shown by the mv_-1 key existing, before
		// reading counts; only maps 0 to 2 are shown.
		if (PhotonNetwork.room.CustomProperties["mv_" + (-1).ToString()] != null)
		{
			testText.text = RoomsCommonProperties.GetMapName(0) + " :     " + ((int)PhotonNetwork.room.CustomProperties["mv_" + 0.ToString()]).ToString() + "\n"
				+ RoomsCommonProperties.GetMapName(1) + " :     " + ((int)PhotonNetwork.room.CustomProperties["mv_" + 1.ToString()]).ToString() + "\n"
				+ RoomsCommonProperties.GetMapName(2) + " :     " + ((int)PhotonNetwork.room.CustomProperties["mv_" + 2.ToString()]).ToString() + "\n";
		}
	}


}
