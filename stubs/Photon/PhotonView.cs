// Stand-in for Photon PUN classic, written for this project. The real game server isn't rebuilt:
// an in-process stand-in (PhotonServer) keeps the rooms and players. RPCs to other clients are
// kept in PhotonServer.Outbox.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public int viewID;
    /// <summary>The owning player; null for a view placed in a scene.</summary>
    public PhotonPlayer owner;
    public object[] instantiationData;
    internal bool networkInstantiated;

    public int ownerId => owner != null ? owner.ID : 0;

    /// <summary>Owned by this client; a scene view is the master client's (or this client's
    /// outside a room).</summary>
    public bool isMine => owner != null ? owner.IsLocal : PhotonNetwork.isMasterClient || PhotonNetwork.room == null;

    /// <summary>Targets that include this client run the [PunRPC] method now on this object's
    /// scripts; targets that include other clients are added to PhotonServer.Outbox.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null) parameters = new object[0];
        bool master = PhotonNetwork.isMasterClient || PhotonNetwork.room == null;
        bool toMe = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || master);
        bool toOthers = target != PhotonTargets.MasterClient || !master;
        if (toOthers) PhotonServer.Outbox.Add(new SentRpc(this, methodName, target, parameters));
        if (toMe) PhotonServer.RunRpc(this, methodName, parameters);
    }

    public override string ToString() => "View " + viewID + " of " + (owner != null ? owner.ToString() : "the scene");
}
