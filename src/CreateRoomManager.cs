/*
 * Collects the settings for a new networked room from the menu: a server name, a map and a game
 * type picked by cycling buttons, and a lobby-visibility toggle. On create, it copies them into
 * LoadingSceneManager's static fields and loads the loading scene, which makes the room. The last
 * typed server name is saved in PlayerPrefsPlus and restored at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateRoomManager : MonoBehaviour {

	public InputField     serverNameInputField;
	public Text 	      mapName;
	public Text   	      gameType;
	public Toggle         visible;
	public MapPreviewHolder       mapPreviewHolder;

	private int mapNameId = 0;
	private int gameTypeId = 0;

	private MainMenuManager mainMenuManager;
	// Use this for initialization
	void Start () 
	{
		mainMenuManager = GetComponent<MainMenuManager>();
		setDefaultServerName();
		updateMapName();
		updateGameType();
	}

	void setDefaultServerName()
	{
		// Fills the field only when a non-empty name was saved before; otherwise the field keeps
		// whatever the scene gave it.
		if(PlayerPrefsPlus.GetString("DefServername",string.Empty) != string.Empty)
		{
			serverNameInputField.text =  PlayerPrefsPlus.GetString("DefServername", "server_" + Random.Range(0,9999).ToString()); 
		}
	}

	public void _MapNameButton_OnClick()
	{
		// Wraps around: with 3 maps the id goes 0, 1, 2, then back to 0.
		if(mapNameId == RoomsCommonProperties.GetMapsLength()-1)
		{
			mapNameId = 0;
		}
		else
		{
			mapNameId ++;
		}
		updateMapName();
		mapPreviewHolder.SetMapPreviewImage(mapNameId);

	}

	void updateMapName()
	{
		mapName.text =  RoomsCommonProperties.GetMapName(mapNameId);
	
	}
	
	public void _GameTypeButton_OnClick()
	{
		if(gameTypeId == RoomsCommonProperties.GetGameTypesLenght()-1)
		{
			gameTypeId = 0;
		}
		else
		{
			gameTypeId ++;
		}
		updateGameType();
	
	}
	
	void updateGameType()
	{
		gameType.text =  RoomsCommonProperties.GetGameType(gameTypeId);
	}


	public void _CreateGameButton_Onclick()
	{
		if(serverNameInputField.text == string.Empty)
			serverNameInputField.text = "server_" + Random.Range(0,9999).ToString(); 

		LoadingSceneManager.loadingType = LoadingSceneManager.LoadingType.CreateRoom;
		LoadingSceneManager.mapNameID = mapNameId; 
		LoadingSceneManager.gameTypeID = gameTypeId;
		// Inverted: a toggle that is on gives IsVisible false, so the room is left out of the
		// lobby list.
		LoadingSceneManager.Visiblity = !visible.isOn; 
		LoadingSceneManager.ServerName = serverNameInputField.text; 

		Application.LoadLevel("LoadingScene");
	}

	public void OnCreatedRoom()
	{
		PhotonNetwork.LoadLevel(RoomsCommonProperties.GetMapEquivalentScene(mapNameId));
	}

	public void _ServerListButton()
	{

		mainMenuManager.SetPageEnabled(mainMenuManager.ServerListPage);
	
	}

	public void _OnEndEditServerName()
	{
		PlayerPrefsPlus.SetString("DefServername",serverNameInputField.text);
	}


	
}
