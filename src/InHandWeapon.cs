using UnityEngine;

/// <summary>
/// One weapon held in the hand, with the animation it uses. The order is the weapon index.
/// </summary>
[System.Serializable]
public class WeaponAndAnim {

	public GameObject Weapon;
	public int AssociatedAnimIndex;
	public GameObject WeaponBarrel;
	public AudioClip ShootSoundClip;
	public ParticleSystem shootingParticleSystem;
}

public class InHandWeapon : MonoBehaviour {

	public WeaponAndAnim[] weaponAndAnim;
}
