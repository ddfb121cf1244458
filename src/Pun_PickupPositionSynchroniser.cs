using UnityEngine;

/// <summary>
/// Gives pickups a photonView, which GravityAttractor reads for ownership.
/// </summary>
public class Pun_PickupPositionSynchroniser : Photon.MonoBehaviour {
}
