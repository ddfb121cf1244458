/*
 * Asks every other client in the room, by RPC, to spawn a FakeExplosive at a position; the calling
 * client spawns nothing itself.
 */
using UnityEngine;

public class ExplosionManager : Photon.MonoBehaviour
{

	public GameObject FakeExplosive;

	public void ExplodeForOthers(Vector3 pos)
	{
		photonView.RPC("MakeFakeExplosion", PhotonTargets.Others, pos);
	}

	[PunRPC]
	void MakeFakeExplosion(Vector3 pos)
	{
		Instantiate(FakeExplosive, pos, Quaternion.identity);
	}

}
