// Stand-in for Photon PUN classic, written for this project. The real game server isn't rebuilt:
// an in-process stand-in (PhotonServer) keeps the rooms and players. This file: the plain types.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(IDictionary<object, object> source) : base(source ?? new Dictionary<object, object>()) { }

        public new object this[object key]
        {
            get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }

        /// <summary>Merges changes in; a null value removes its key.</summary>
        internal void Merge(Hashtable changes)
        {
            if (changes != null)
                foreach (var kv in changes) if (kv.Value == null) Remove(kv.Key); else base[kv.Key] = kv.Value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, Joining, Joined, Leaving, Disconnected }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby { }

public class RoomOptions
{
    public byte MaxPlayers; // 0: no limit
    public bool IsVisible = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int nextId = 1, masterId;

    internal Room(string name, RoomOptions o)
    {
        Name = name;
        MaxPlayers = o.MaxPlayers;
        IsVisible = o.IsVisible;
        CustomProperties = new Hashtable(o.CustomRoomProperties);
    }

    public string Name { get; private set; }
    public int PlayerCount => players.Count;
    public int MaxPlayers { get; set; }
    public bool IsVisible { get; set; }
    public Hashtable CustomProperties { get; private set; }

    /// <summary>The creator while it is in the room, else the lowest ID.</summary>
    internal PhotonPlayer Master => players.FirstOrDefault(p => p.ID == masterId) ?? players.OrderBy(p => p.ID).FirstOrDefault();
    internal bool HasSpace => MaxPlayers == 0 || players.Count < MaxPlayers;

    /// <summary>Merges; in the current room OnPhotonCustomRoomPropertiesChanged(changed) goes out at once.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        CustomProperties.Merge(propertiesToSet);
        if (this == PhotonNetwork.room) PhotonServer.Deliver("OnPhotonCustomRoomPropertiesChanged", new Hashtable(propertiesToSet));
    }
}

public class PhotonPlayer
{
    public PhotonPlayer(bool isLocal, int id, string nickName) { IsLocal = isLocal; ID = id; NickName = nickName; }

    public int ID { get; internal set; }
    public string NickName { get; set; }
    public bool IsLocal { get; private set; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    /// <summary>Merges; a null value removes its key.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet) => CustomProperties.Merge(propertiesToSet);

    public static PhotonPlayer Find(int id) => PhotonNetwork.playerList.FirstOrDefault(p => p.ID == id);

    public override string ToString() => "#" + ID + " '" + NickName + "'";
}
