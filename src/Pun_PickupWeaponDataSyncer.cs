using UnityEngine;

/// <summary>
/// Marks a weapon pickup; GravityAttractor only tests that it is present.
/// </summary>
public class Pun_PickupWeaponDataSyncer : MonoBehaviour {
}
