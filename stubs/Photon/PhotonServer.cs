// Stand-in for Photon PUN classic, written for this project. The real game server isn't rebuilt:
// this in-process stand-in keeps the rooms and players, lets the host play the other clients, and
// delivers PUN's callbacks by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>An RPC sent to other clients.</summary>
public class SentRpc
{
    public SentRpc(PhotonView view, string method, PhotonTargets targets, object[] args) { View = view; Method = method; Targets = targets; Args = args; }
    public PhotonView View { get; private set; }
    public string Method { get; private set; }
    public PhotonTargets Targets { get; private set; }
    public object[] Args { get; private set; }
    public override string ToString() => Method + "(" + string.Join(", ", Args) + ") to " + Targets;
}

public static class PhotonServer
{
    /// <summary>While true, ConnectUsingSettings fails.</summary>
    public static bool Offline;
    public static readonly List<SentRpc> Outbox = new List<SentRpc>();
    /// <summary>viewIDs this client removed with PhotonNetwork.Destroy.</summary>
    public static readonly List<int> Removed = new List<int>();

    internal static readonly List<Room> rooms = new List<Room>();
    static readonly List<PhotonView> spawned = new List<PhotonView>();
    static int lastViewId = 1000, epoch;

    /// <summary>Disconnected (PeerCreated), no rooms, a new local player, empty Outbox, online.</summary>
    public static void Reset()
    {
        epoch++;
        Offline = false;
        Outbox.Clear(); Removed.Clear(); rooms.Clear(); spawned.Clear();
        lastViewId = 1000;
        PhotonNetwork.player = new PhotonPlayer(true, -1, "");
        PhotonNetwork.room = null;
        PhotonNetwork.connectionStateDetailed = ClientState.PeerCreated;
        PhotonNetwork.automaticallySyncScene = false;
    }

    /// <summary>A room made by another client, whose creator (ID 1, master) is in it. scene: the
    /// level its master loaded, which joiners with automaticallySyncScene load.</summary>
    public static Room AddRoom(string name, RoomOptions options = null, string creatorNick = "Host", string scene = null)
    {
        if (FindRoom(name) != null) throw new InvalidOperationException("Room '" + name + "' exists.");
        Room r = new Room(name, options ?? new RoomOptions());
        if (scene != null) r.CustomProperties["curScn"] = scene;
        rooms.Add(r);
        r.masterId = r.nextId;
        r.players.Add(new PhotonPlayer(false, r.nextId++, creatorNick));
        return r;
    }

    public static Room FindRoom(string name) => rooms.FirstOrDefault(r => r.Name == name);

    /// <summary>Another client in the room (default: the current one) with the next free ID.</summary>
    public static PhotonPlayer AddRemotePlayer(string nick, Hashtable props = null, Room room = null)
    {
        room = room ?? PhotonNetwork.room;
        if (room == null) throw new InvalidOperationException("AddRemotePlayer: no room.");
        PhotonPlayer p = new PhotonPlayer(false, room.nextId++, nick);
        p.CustomProperties.Merge(props);
        room.players.Add(p);
        return p;
    }

    /// <summary>The connection drops: out of the room, back to PeerCreated as PUN does, OnDisconnectedFromPhoton next frame.</summary>
    public static void DropConnection()
    {
        if (PhotonNetwork.room != null) LeaveSilently();
        PhotonNetwork.connectionStateDetailed = ClientState.PeerCreated;
        DeliverLater("OnDisconnectedFromPhoton");
    }

    /// <summary>Another client's RPC arrives: the [PunRPC] method runs on the view's object.</summary>
    public static void Receive(PhotonView view, string method, params object[] args) => RunRpc(view, method, args ?? new object[0]);

    /// <summary>An object instantiated by another client (owner null: a scene object).</summary>
    public static GameObject InstantiateRemote(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer owner)
        => Spawn(prefabName, position, rotation, data, owner);

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer owner)
    {
        GameObject prefab = Host.FindPrefab(prefabName);
        if (prefab == null || prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It needs registering with the host and a PhotonView.");
            return null;
        }
        return Host.Instantiate(prefab, position, rotation, go =>
        {
            foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true))
            {
                v.viewID = ++lastViewId;
                v.owner = owner;
                v.instantiationData = data;
                spawned.Add(v);
            }
        });
    }

    /// <summary>Leaves the room at once; the networked objects go, as PUN cleans up.</summary>
    internal static void LeaveSilently()
    {
        Room r = PhotonNetwork.room;
        r.players.Remove(PhotonNetwork.player);
        if (r.players.Count == 0) rooms.Remove(r);
        PhotonNetwork.room = null;
        PhotonNetwork.player.ID = -1;
        foreach (PhotonView v in spawned) if (v != null) UnityEngine.Object.Destroy(v.gameObject);
        spawned.Clear();
    }

    /// <summary>Runs a at the start of the next frame, unless Reset came first.</summary>
    internal static void Later(Action a)
    {
        int e = epoch;
        Host.Post(() => { if (e == epoch) a(); });
    }

    internal static void DeliverLater(string callback, params object[] args) => Later(() => Deliver(callback, args));

    /// <summary>Calls the method of that name on every live script, as PUN does: with the args when
    /// the parameters fit, as one object[] when that is its only parameter, or without them.</summary>
    internal static void Deliver(string callback, params object[] args)
    {
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            MonoBehaviour mb = o as MonoBehaviour;
            if (mb == null) continue;
            foreach (MethodInfo m in MethodsOf(mb, callback))
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] call = ps.Length == 0 ? null : Fits(ps, args) ? args
                    : ps.Length == 1 && ps[0].ParameterType == typeof(object[]) ? new object[] { args } : ps;
                if (call == ps) continue;
                Call(mb, m, call);
                break;
            }
        }
    }

    /// <summary>Runs the [PunRPC] method of that name and arity on each script of the view's object.</summary>
    internal static void RunRpc(PhotonView view, string method, object[] args)
    {
        bool found = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb == null ? null : MethodsOf(mb, method).FirstOrDefault(x => x.IsDefined(typeof(PunRPC), true) && Fits(x.GetParameters(), args));
            if (m == null) continue;
            found = true;
            Call(mb, m, args);
        }
        if (!found) Debug.LogError("PhotonView " + view.viewID + " has no [PunRPC] method " + method + " taking " + args.Length + " argument(s).");
    }

    static IEnumerable<MethodInfo> MethodsOf(MonoBehaviour mb, string name)
    {
        for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name) yield return m;
    }

    static bool Fits(ParameterInfo[] ps, object[] args) =>
        ps.Length == args.Length && ps.Select((p, i) => args[i] == null
            ? !p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null
            : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);

    /// <summary>Invokes, rethrowing the script's own exception; a coroutine result is started.</summary>
    static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
    {
        object result = null;
        try { result = m.Invoke(mb, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
    }
}
