// Stand-in for Photon PUN classic, written for this project. The real game server isn't rebuilt:
// an in-process stand-in (PhotonServer) keeps the rooms and players. Operations answer as PUN's
// do: the server's reply and its callbacks come at the start of the next frame.
using System;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    public static ClientState connectionStateDetailed { get; internal set; } = ClientState.PeerCreated;

    public static bool connected =>
        connectionStateDetailed == ClientState.ConnectedToMaster || connectionStateDetailed == ClientState.Joining ||
        connectionStateDetailed == ClientState.Joined || connectionStateDetailed == ClientState.Leaving;

    public static bool automaticallySyncScene { get; set; }

    /// <summary>The local player (ID -1 outside a room).</summary>
    public static PhotonPlayer player { get; internal set; } = new PhotonPlayer(true, -1, "");

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    /// <summary>The room this client is in, or null.</summary>
    public static Room room { get; internal set; }

    public static bool isMasterClient => room != null && room.Master == player;

    /// <summary>The players of the room by ID, this client included; just this one outside a room.</summary>
    public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.OrderBy(p => p.ID).ToArray();

    /// <summary>Connects at once (OnConnectedToMaster follows); with PhotonServer.Offline the
    /// attempt fails with OnFailedToConnectToPhoton next frame.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) { Debug.LogWarning("ConnectUsingSettings() failed: already connected."); return false; }
        if (PhotonServer.Offline)
        {
            connectionStateDetailed = ClientState.ConnectingToMasterserver;
            PhotonServer.Later(() =>
            {
                connectionStateDetailed = ClientState.Disconnected;
                PhotonServer.Deliver("OnFailedToConnectToPhoton");
            });
            return true;
        }
        connectionStateDetailed = ClientState.ConnectedToMaster;
        PhotonServer.DeliverLater("OnConnectedToMaster");
        return true;
    }

    static bool Ready(string op)
    {
        if (connectionStateDetailed == ClientState.ConnectedToMaster) return true;
        Debug.LogError(op + " failed. Client is not on the master server or not ready (" + connectionStateDetailed + ").");
        return false;
    }

    /// <summary>A taken name fails (OnPhotonCreateRoomFailed); else this client makes the room,
    /// joins it with ID 1 as master, then OnCreatedRoom and OnJoinedRoom.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!Ready("CreateRoom")) return false;
        connectionStateDetailed = ClientState.Joining;
        PhotonServer.Later(() =>
        {
            if (connectionStateDetailed != ClientState.Joining) return;
            string name = roomName ?? Guid.NewGuid().ToString();
            if (PhotonServer.FindRoom(name) != null)
            {
                connectionStateDetailed = ClientState.ConnectedToMaster;
                PhotonServer.Deliver("OnPhotonCreateRoomFailed", (short)32766, "A game with the specified id already exist.");
                return;
            }
            Room r = new Room(name, roomOptions ?? new RoomOptions());
            PhotonServer.rooms.Add(r);
            Enter(r);
            r.masterId = player.ID;
            PhotonServer.Deliver("OnCreatedRoom");
            PhotonServer.Deliver("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>An unknown, closed or full room fails (OnPhotonJoinRoomFailed(object[] codeAndMsg));
    /// else OnJoinedRoom, and with automaticallySyncScene the master's scene is loaded.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (!Ready("JoinRoom")) return false;
        connectionStateDetailed = ClientState.Joining;
        PhotonServer.Later(() =>
        {
            if (connectionStateDetailed != ClientState.Joining) return;
            Room r = PhotonServer.FindRoom(roomName);
            if (r == null || !r.IsOpen || !r.HasSpace)
            {
                connectionStateDetailed = ClientState.ConnectedToMaster;
                if (r == null) PhotonServer.Deliver("OnPhotonJoinRoomFailed", (short)32758, "Game does not exist");
                else if (!r.IsOpen) PhotonServer.Deliver("OnPhotonJoinRoomFailed", (short)32764, "Game closed");
                else PhotonServer.Deliver("OnPhotonJoinRoomFailed", (short)32765, "Game full");
                return;
            }
            Joined(r);
        });
        return true;
    }

    /// <summary>Joins the first visible, open room with space; none: OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom()
    {
        if (!Ready("JoinRandomRoom")) return false;
        connectionStateDetailed = ClientState.Joining;
        PhotonServer.Later(() =>
        {
            if (connectionStateDetailed != ClientState.Joining) return;
            Room r = PhotonServer.rooms.FirstOrDefault(x => x.IsVisible && x.IsOpen && x.HasSpace);
            if (r == null)
            {
                connectionStateDetailed = ClientState.ConnectedToMaster;
                PhotonServer.Deliver("OnPhotonRandomJoinFailed", (short)32760, "No match found");
                return;
            }
            Joined(r);
        });
        return true;
    }

    static void Enter(Room r)
    {
        player.ID = r.nextId++;
        r.players.Add(player);
        room = r;
        connectionStateDetailed = ClientState.Joined;
    }

    static void Joined(Room r)
    {
        Enter(r);
        PhotonServer.Deliver("OnJoinedRoom");
        string scene = r.CustomProperties["curScn"] as string;
        if (automaticallySyncScene && scene != null) UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }

    /// <summary>Leaves next frame: the networked objects go, then OnLeftRoom.</summary>
    public static bool LeaveRoom()
    {
        if (room == null) { Debug.LogWarning("LeaveRoom() failed: not in a room."); return false; }
        connectionStateDetailed = ClientState.Leaving;
        PhotonServer.Later(() =>
        {
            if (room == null) return;
            PhotonServer.LeaveSilently();
            connectionStateDetailed = ClientState.ConnectedToMaster;
            PhotonServer.Deliver("OnLeftRoom");
        });
        return true;
    }

    /// <summary>Loads the scene; with automaticallySyncScene the master notes it for joiners.</summary>
    public static void LoadLevel(string levelName)
    {
        if (automaticallySyncScene && isMasterClient) room.SetCustomProperties(new Hashtable { { "curScn", levelName } });
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
    }

    /// <summary>Clones the host-registered prefab of that name; its PhotonViews get a new viewID,
    /// this client as owner and the data, all readable from Awake on.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
        => PhotonServer.Spawn(prefabName, position, rotation, data, player);

    /// <summary>Removes an object this client owns (or any, as master); other clients are told
    /// through PhotonServer.Removed.</summary>
    public static void Destroy(GameObject targetGo)
    {
        PhotonView view = targetGo == null ? null : targetGo.GetComponent<PhotonView>();
        if (view == null) { Debug.LogError("Failed to 'network-remove' GameObject because it has no PhotonView: " + targetGo); return; }
        if (!view.isMine && !isMasterClient) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor master client: " + targetGo); return; }
        PhotonServer.Removed.Add(view.viewID);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView) => Destroy(targetView == null ? null : targetView.gameObject);
}
