/*
 * Shows the chosen in-hand weapon model, hides the previous one, and points WeaponShooter at the
 * new weapon's index, particle system, muzzle placement and sound. It also announces the switch
 * over the network and, for the owner, updates the UI sprite. An index of -1 only hides the
 * current weapon.
 */
using UnityEngine;

public class WeaponSwitcher : MonoBehaviour {
    /// <summary>
    /// Starts at 0, so the first switch hides entry 0 before showing the new weapon.
    /// </summary>
    int previousWeaponIndex;
    Animator anim;
    WeaponShooter weaponShooter;
    public InHandWeapon inHandWeapon;

    WeaponImage weaponImage;
    bool me;

    void Awake() {
        weaponShooter = GetComponent<WeaponShooter>();
        anim = transform.GetChild(0).GetComponent<Animator>();
        weaponImage = GameObject.FindGameObjectWithTag("WeaponUI").GetComponent<WeaponImage>();
        me = GetComponent<PhotonView>().isMine;
    }

    public void SwitchWeapon(int idx) {
        inHandWeapon.weaponAndAnim[previousWeaponIndex].Weapon.SetActive(false);

        if (idx != -1) {
            inHandWeapon.weaponAndAnim[idx].Weapon.SetActive(true);
            anim.SetInteger("WeaponType_int", inHandWeapon.weaponAndAnim[idx].AssociatedAnimIndex);
            previousWeaponIndex = idx;
            weaponShooter.WeaponIndex = idx;
            SetShootingParticalSystem(idx);
            GetComponent<Pun_PlayerWeaponInventory>().SwitchWeaponOnNetwork(idx);
            // The shared muzzle object moves onto the new weapon's barrel, so flashes and launched
            // mines and grenades start there.
            weaponShooter.weaponAssets.Muzzle.transform.position = inHandWeapon.weaponAndAnim[idx].WeaponBarrel.transform.position;
            weaponShooter.weaponAssets.Muzzle.transform.rotation = inHandWeapon.weaponAndAnim[idx].WeaponBarrel.transform.rotation;
            weaponShooter.weaponAssets.shootAudioClip = inHandWeapon.weaponAndAnim[idx].ShootSoundClip;
            if (me) {
                weaponImage.SetWeaponSprite(idx);
            }
        }
    }

    /// <summary>
    /// A null particle system makes WeaponShooter take the SpecialShooting path for this weapon.
    /// </summary>
    void SetShootingParticalSystem(int idx) {
        if (inHandWeapon.weaponAndAnim[idx].shootingParticleSystem == null) {
            weaponShooter.BulletParticleSystem = null;
        } else {
            weaponShooter.BulletParticleSystem = inHandWeapon.weaponAndAnim[idx].shootingParticleSystem;
        }
    }

}
