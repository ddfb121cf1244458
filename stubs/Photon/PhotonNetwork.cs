// Stand-in for Photon PUN classic, written for this project. The real game server isn't rebuilt:
// an in-process stand-in (PhotonServer) keeps the rooms and players. As with PUN, the server's
// answer to a room operation, and its callbacks, come at the start of the next frame.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    public static ClientState connectionStateDetailed { get; internal set; }
    public static bool connected => connectionStateDetailed >= ClientState.ConnectedToMaster && connectionStateDetailed <= ClientState.Leaving;
    public static bool automaticallySyncScene { get; set; }
    /// <summary>The local player; ID -1 outside a room.</summary>
    public static PhotonPlayer player { get; internal set; } = new PhotonPlayer(true, -1, "");
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static Room room { get; internal set; }
    public static bool isMasterClient => room != null && room.Master == player;
    public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.OrderBy(p => p.ID).ToArray();

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) return false;
        // When online, this stub reaches the master server at once and delivers no
        // OnConnectedToMaster, unlike PUN, which connects asynchronously and then calls back.
        if (!PhotonServer.Offline)
        {
            connectionStateDetailed = ClientState.ConnectedToMaster;
            return true;
        }
        connectionStateDetailed = ClientState.ConnectingToMasterserver;
        PhotonServer.Later(() => { connectionStateDetailed = ClientState.PeerCreated; PhotonServer.Deliver("OnFailedToConnectToPhoton"); });
        return true;
    }

    /// <summary>Runs op as the server's answer next frame, if the client is on the master server now.</summary>
    static bool RoomOp(string name, Action op)
    {
        if (connectionStateDetailed != ClientState.ConnectedToMaster)
        {
            Debug.LogError(name + " failed: the client is not on the master server (" + connectionStateDetailed + ").");
            return false;
        }
        connectionStateDetailed = ClientState.Joining;
        PhotonServer.Later(() => { if (connectionStateDetailed == ClientState.Joining) op(); });
        return true;
    }

    static void Fail(string callback, short code, string msg)
    {
        connectionStateDetailed = ClientState.ConnectedToMaster;
        PhotonServer.Deliver(callback, code, msg);
    }

    static void Enter(Room r)
    {
        player.ID = r.nextId++;
        r.players.Add(player);
        room = r;
        connectionStateDetailed = ClientState.Joined;
    }

    static void Join(Room r)
    {
        Enter(r);
        PhotonServer.Deliver("OnJoinedRoom");
        string scene = r.CustomProperties["curScn"] as string;
        if (automaticallySyncScene && scene != null) SceneManager.LoadScene(scene);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => RoomOp("CreateRoom", () =>
    {
        string name = roomName ?? Guid.NewGuid().ToString();
        if (PhotonServer.FindRoom(name) != null) { Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist."); return; }
        Room r = new Room(name, roomOptions ?? new RoomOptions());
        PhotonServer.rooms.Add(r);
        Enter(r);
        r.masterId = player.ID;
        PhotonServer.Deliver("OnCreatedRoom");
        PhotonServer.Deliver("OnJoinedRoom");
    });

    public static bool JoinRoom(string roomName) => RoomOp("JoinRoom", () =>
    {
        Room r = PhotonServer.FindRoom(roomName);
        if (r == null) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
        else if (!r.HasSpace) Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
        else Join(r);
    });

    public static bool JoinRandomRoom() => RoomOp("JoinRandomRoom", () =>
    {
        Room r = PhotonServer.rooms.FirstOrDefault(x => x.IsVisible && x.HasSpace);
        if (r == null) Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
        else Join(r);
    });

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        connectionStateDetailed = ClientState.Leaving;
        PhotonServer.Later(() =>
        {
            if (room == null) return;
            // No OnLeftRoom is delivered here, whereas PUN calls OnLeftRoom after leaving a room.
            PhotonServer.LeaveSilently();
            connectionStateDetailed = ClientState.ConnectedToMaster;
        });
        return true;
    }

    /// <summary>With automaticallySyncScene the master notes the scene ("curScn") for joiners.</summary>
    public static void LoadLevel(string levelName)
    {
        if (automaticallySyncScene && isMasterClient) room.SetCustomProperties(new Hashtable { { "curScn", levelName } });
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// This stub spawns even outside a room and ignores group, unlike PUN, which refuses to
    /// instantiate outside a room and uses group for interest groups.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
        => PhotonServer.Spawn(prefabName, position, rotation, data, player);

    /// <summary>The owner (or the master) removes the object; PhotonServer.Removed tells the other clients.</summary>
    public static void Destroy(GameObject targetGo)
    {
        PhotonView view = targetGo == null ? null : targetGo.GetComponent<PhotonView>();
        if (view == null || !view.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to network-remove " + targetGo + ": no PhotonView, or not owner nor master client.");
            return;
        }
        PhotonServer.Removed.Add(view.viewID);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView) => Destroy(targetView == null ? null : targetView.gameObject);
}
