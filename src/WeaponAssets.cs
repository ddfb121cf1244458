/*
 * Serializable bundle of weapon prefabs and the shooting sound, assignable as one group in the
 * Unity Inspector.
 */
using UnityEngine;

[System.Serializable]
public class WeaponAssets {

	public GameObject RpgMissileReference;
	public GameObject Muzzle;
	public AudioClip shootAudioClip;
	public GameObject sniperRotatorPrefab;
	public GameObject RpgRotatorPrefab;
	public GameObject MinePrefab;
	public GameObject AntiExplosiveRotatorPrefab;
	public GameObject SkyBlasterGrenade;
}
