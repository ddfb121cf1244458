/*
 * Runs the loading scene that joins, creates or leaves a Photon room. Callers set the static
 * fields and then load this scene; Start reads loadingType and issues the matching Photon request,
 * while Photon's callback methods either load the map scene or show the error dialogue. A
 * 12-second timer shows the error dialogue if the scene is still waiting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using UnityEngine.SceneManagement;


public class LoadingSceneManager : MonoBehaviour {

	public enum LoadingType {CreateRoom,JoinSpecificRoom,JoinRandomRoom,ExitRoom,ExitRoomWithError};

	/// <summary>
	/// Static so the values outlive the scene load from the menu; they must be set before
	/// LoadingScene is loaded.
	/// </summary>
	public static LoadingType loadingType;
	public static int mapNameID;
	public static int gameTypeID;
	public static bool Visiblity;
	public static string ServerName;

	public GameObject LoadingDialogue;
	public GameObject ErrorDialogue;
	public Text ErrorText;
	public Text StatusText;
	public GameObject BackButton;
	

	void Start()
	{
		// Lets the master client's PhotonNetwork.LoadLevel bring every joined client into the same
		// map scene.
		PhotonNetwork.automaticallySyncScene = true;
		switch(loadingType)
		{
		case LoadingType.CreateRoom:
			CreateRoom();
			break;
		case LoadingType.JoinRandomRoom:
			JoinRandomRoom();
			break;
		case LoadingType.JoinSpecificRoom:
			JoinSpecificRoom();
			break;
		case LoadingType.ExitRoom:
			ExitRoom();
			break;
		case LoadingType.ExitRoomWithError:
			ExitRoom_WithError();
			break;
		}

		StartCoroutine(TooLongLoading());
	}

	public static void ClearLoadingAttributes()
	{
		loadingType = LoadingType.ExitRoom;
		mapNameID = 0; 
		gameTypeID = 0;
		Visiblity = false;
		ServerName = null; 

	}

	void CreateRoom()
	{
		StatusText.text = "Creating Server ...";

		// Map and game-type ids go under the short keys "m" and "t", which are also listed for the
		// lobby so room lists can read them.
		ExitGames.Client.Photon.Hashtable Roomproperties = new ExitGames.Client.Photon.Hashtable(){ {"m",mapNameID},{"t",gameTypeID}};
		string[] customRoomPropertiesForLobby = new string[2]{"m","t"};

		RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 6,CustomRoomProperties = Roomproperties,CustomRoomPropertiesForLobby=customRoomPropertiesForLobby, IsVisible = Visiblity };

		PhotonNetwork.CreateRoom(ServerName, roomOptions, null);

	}

	void ExitRoom()
	{
		StatusText.text = "Exiting Server ...";
		Application.LoadLevel("NewGuiTest");
		PhotonNetwork.LeaveRoom();
	}

	
	void ExitRoom_WithError()
	{
		Debug.Log("ExitRoom_WithError");
		ErrorText.text = "Sorry, but you got disconnected from the internet !";
		StatusText.text = "Exiting Server ...";
		Application.LoadLevel("NewGuiTest");
		PhotonNetwork.LeaveRoom();
	}


	void JoinRandomRoom()
	{
		PhotonNetwork.JoinRandomRoom();
	}
	

	void JoinSpecificRoom()
	{
		PhotonNetwork.JoinRoom(ServerName);
	}
	

	public void _BackButtonOnclick()
	{
		SceneManager.LoadScene(Pun_ConnectionPrototype.SceneNameMenu);
		
	}

	void ShowErrorDialogue()
	{
		LoadingDialogue.SetActive(false);
		ErrorDialogue.SetActive(true);
		BackButton.GetComponent<Animator>().SetBool("TurnedOn",true);
	}

	/// <summary>
	/// Waits 12 seconds; if this scene is still running and no error is shown yet, the load is
	/// reported as a lost connection.
	/// </summary>
	IEnumerator TooLongLoading()
	{
		yield return new WaitForSeconds(12.0f);

		if(!ErrorDialogue.activeSelf)
		{

			ShowErrorDialogue();
			ErrorText.text = "Sorry, but you got disconnected from the internet !";

		}

	
	}



	public void Awake()
	{
		// Runs before Start: when Photon is not connected the error dialogue shows at once, though
		// Start still dispatches its request.
		StatusText.text = "Joining Server ...";
		
		if (!PhotonNetwork.connected)
		{
			ErrorText.text = "Sorry, but we can't connect to the internet !";

			ShowErrorDialogue();
		}
		
	}
	
	
	

	
	public void OnCreatedRoom()
	{
		PhotonNetwork.LoadLevel(RoomsCommonProperties.GetMapEquivalentScene(mapNameID));
		 
	}



	public void OnPhotonCreateRoomFailed()
	{
		ErrorText.text = "A server with the same name already exists, please change your server name !";

		ShowErrorDialogue();
	}


	public void OnFailedToConnectToPhoton()
	{
		Debug.Log("OnFailedToConnectToPhoton");
		ErrorText.text = "Sorry, but we can't connect to the internet !";

		ShowErrorDialogue();
	}
	

	public void OnDisconnectedFromPhoton()
	{
		Debug.Log("OnDisconnectedFromPhoton");
		ErrorText.text = "Sorry, but you got disconnected from the internet !";
		ShowErrorDialogue();
		
	}
	
	
	public void OnPhotonJoinRoomFailed(object[] cause)
	{

		ErrorText.text = "The server \"" + ServerName +  "\" was not found !";


		ShowErrorDialogue();
	}


	public void OnPhotonRandomJoinFailed()
	{

		// Falls back to hosting: reloads this scene as CreateRoom with a visible room, a random
		// map id from 0 to map count minus 1 (the int Random.Range excludes its upper bound) and a
		// random name such as "server_42".
		loadingType = LoadingType.CreateRoom;
		mapNameID = Random.Range(0,RoomsCommonProperties.GetMapsLength()); 
		gameTypeID = 0;
		Visiblity = true;
		ServerName = "server_" + Random.Range(0,9999).ToString(); 

		Application.LoadLevel("LoadingScene");
	}
	





}
