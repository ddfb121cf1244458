/*
 * Shows a deathmatch table of every player in the current Photon room: name, deaths, kills and
 * kills minus deaths, one player per line in four parallel Text columns. Each refresh rebuilds the
 * lists from each player's "kills" and "deaths" custom properties, sorts them together by score,
 * then renders each list as a newline-joined string. Start zeroes the local player's counters,
 * draws once, and starts a one-second refresh loop that pauses while the attached UI_Fader is
 * hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class DeathmatchScoreboard : MonoBehaviour {


	public GameObject MainPanel;
	public Text PlayerNamesList_Text;
	public Text PlayerDeathList_Text;
	public Text PlayerKillList_Text;
	public Text PlayerScoreList_Text;


	private UI_Fader uI_Fader;
	public Text ServerName;
	/// <summary>
	/// Parallel lists: index i in each belongs to the same player, so every reorder must move all
	/// of them together.
	/// </summary>
	List<string> PlayerNames;
	List<int> PlayerDeathCounts;
	List<int> PlayerKillCounts;
	List<int> PlayerScoreCounts;
	private bool firstRun = true;

	public void UpdateScoreBoard()
	{

		RefreshAndSortLists();
		PlayerNamesList_Text.text = GetPlayerNameListString();
		PlayerDeathList_Text.text = GetPlayerDeathCountListString();
		PlayerKillList_Text.text = GetPlayerKillCountListString();
		PlayerScoreList_Text.text = GetPlayerScoreCountListString();

	}

	void Awake()
	{
		// Activated in Awake so the panel is shown before Start draws the first table.
		MainPanel.SetActive(true);
	}
	// Use this for initialization
	void Start () 
	{
		SetDefaultCounts();
		UpdateScoreBoard();
		uI_Fader = GetComponent<UI_Fader>();
		StartCoroutine(UpdateScoreboardCycle());
		ServerName.text = PhotonNetwork.room.Name;
	}

	IEnumerator UpdateScoreboardCycle()
	{
		// Each pass waits a second, redraws unless the fader is hidden, then starts a fresh copy
		// of itself, so the refresh lasts as long as this component runs.
		yield return new WaitForSeconds(1.0f);
		if(!uI_Fader.hide)
			UpdateScoreBoard();
		StartCoroutine(UpdateScoreboardCycle());
	}

	List<string> GetPlayerNameList()
	{
	
		List<string> names = new List<string>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			names.Add(player.NickName);
		}
		return names;

	}

	List<int> GetPlayerDeathCountList()
	{
		
		List<int> deaths = new List<int>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			// A player whose property was never set counts as 0.
			if(player.CustomProperties["deaths"] == null)
			{
				deaths.Add(0);
			}
			else
				deaths.Add((int)player.CustomProperties["deaths"]);
		}
		return deaths;
		
	}

	List<int> GetPlayerKillCountList()
	{
		
		List<int> kills = new List<int>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(player.CustomProperties["kills"]==null)
			{
				kills.Add(0);
			}
			else
				kills.Add((int)player.CustomProperties["kills"]);

		}
		
		return kills;
	}

	void RefreshAndSortLists()
	{
		PlayerNames = GetPlayerNameList();
		PlayerDeathCounts = GetPlayerDeathCountList();
		PlayerKillCounts = GetPlayerKillCountList();

		// Bubble sort, highest kills minus deaths first; each inner pass swaps a player whose
		// score is lower than the next one's. Example: kills [1,5] and deaths [0,1] give scores 1
		// and 4, so the pair swaps. Equal scores never swap and keep their playerList order.
		for(int i = 0 ; i < PlayerNames.Count ; i++)
		{
			for(int j = 0 ; j < PlayerNames.Count-1 ; j ++)
			{

				if((PlayerKillCounts[j] - PlayerDeathCounts[j])  <  (PlayerKillCounts[j+1] - PlayerDeathCounts[j+1]))
				{
					string tempName = PlayerNames[j];
					PlayerNames[j] = PlayerNames[j+1];
					PlayerNames[j+1] = tempName;

					int tempDC = PlayerDeathCounts[j];
					PlayerDeathCounts[j] = PlayerDeathCounts[j+1];
					PlayerDeathCounts[j+1] = tempDC;

					int tempKC = PlayerKillCounts[j];
					PlayerKillCounts[j] = PlayerKillCounts[j+1];
					PlayerKillCounts[j+1] = tempKC;


				}
			}
		}


	}

	string GetPlayerNameListString()
	{
		// Starts as null; C# concatenation treats null as empty, so the result is just the joined
		// lines, and stays null when there are no players.
		string PlayerNamesString = null;
		foreach (string name in PlayerNames)
		{
			PlayerNamesString = PlayerNamesString + name + "\n";
		}
		return PlayerNamesString;
		
	}

	string GetPlayerDeathCountListString()
	{
		string deathCount = null;
		foreach(int deaths in PlayerDeathCounts)
		{
			deathCount = deathCount + deaths+ "\n";
		}

		return deathCount;
	}

	string GetPlayerKillCountListString()
	{
		string KillCount = null;
		foreach(int Kills in PlayerKillCounts)
		{
			KillCount = KillCount + Kills + "\n";
		}
		
		return KillCount;
	}


	string GetPlayerScoreCountListString()
	{
		string ScoreCount = null;
		for(int i = 0 ; i < PlayerKillCounts.Count ; i++)
		{
			// 3 kills and 1 death show "+2", 1 kill and 3 deaths show "-2", and zero shows "0"
			// with no sign.
			int score = (PlayerKillCounts[i] - PlayerDeathCounts[i]);

			if(score > 0)
				ScoreCount = ScoreCount + "+" + score + "\n";
			else
				ScoreCount = ScoreCount + score + "\n";
		}
		
		return ScoreCount;
	}

	public void SetDefaultCounts()
	{

		// Resets the local player's deaths, kills and suicides to 0, sending each property only
		// when it is missing or not already 0.
		if(PhotonNetwork.player.CustomProperties["deaths"] == null)
		{
			
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable();
			propsToSet.Add("deaths", 0);
			PhotonNetwork.player.SetCustomProperties(propsToSet);
			

		}
		else if((int)PhotonNetwork.player.CustomProperties["deaths"]!=0)
		{
			
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable();
			propsToSet.Add("deaths", 0);
			PhotonNetwork.player.SetCustomProperties(propsToSet);
			
		}


		if(PhotonNetwork.player.CustomProperties["kills"] == null)
		{
			
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable();
			propsToSet.Add("kills", 0);
			PhotonNetwork.player.SetCustomProperties(propsToSet);
			
		}
		else if((int)PhotonNetwork.player.CustomProperties["kills"]!=0)
		{
			
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable();
			propsToSet.Add("kills", 0);
			PhotonNetwork.player.SetCustomProperties(propsToSet);
			
		}
		
		
		if(PhotonNetwork.player.CustomProperties["suicides"] == null)
		{
			
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable();
			propsToSet.Add("suicides", 0);
			PhotonNetwork.player.SetCustomProperties(propsToSet);
			
		}
		else if((int)PhotonNetwork.player.CustomProperties["suicides"]!=0)
		{
			
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable();
			propsToSet.Add("suicides", 0);
			PhotonNetwork.player.SetCustomProperties(propsToSet);
			
		}
		

	}

	string GetPlayerRankListString()
	{
		string rankCount = null;
		int i = 0;
		foreach(string name in PlayerNames)
		{
			
			i++;
			// Suffix by position: 1st, 2nd, 3rd, then the number followed by "th", such as "4th".
			switch (i) 
			{
			case 1:
				rankCount += "1st\n";
				break;

			case 2:
				rankCount += "2nd\n";
				break;

			case 3:
				rankCount += "3rd\n";
				break;

			default:
				rankCount = rankCount + i + "th\n";
				break;
		
			}
		}
		
		return rankCount;
	}

	
}
