// Stand-in for Photon PUN classic, written for this project. The real game server isn't rebuilt:
// an in-process stand-in (PhotonServer) keeps the rooms and players; RPCs to other clients are
// kept in PhotonServer.Outbox.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public int viewID;
    /// <summary>null for a view placed in a scene.</summary>
    public PhotonPlayer owner;
    public object[] instantiationData;

    /// <summary>A scene view is the master client's, or this client's outside a room.</summary>
    public bool isMine => owner != null ? owner.IsLocal : PhotonNetwork.isMasterClient || PhotonNetwork.room == null;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        parameters = parameters ?? new object[0];
        bool master = PhotonNetwork.isMasterClient || PhotonNetwork.room == null;
        bool toMe = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || master);
        if (target != PhotonTargets.MasterClient || !master) PhotonServer.Outbox.Add(new SentRpc(this, methodName, target, parameters));
        if (toMe) PhotonServer.RunRpc(this, methodName, parameters);
    }
}
