/*
 * Fires, reloads and animates the held weapon for both the local player and remote copies. The
 * owner's Update decides each frame whether to fire from the look input and clip state, while
 * remote copies follow pun_ShootingSynchroniser.shooting. ShootProcedure then starts one
 * self-repeating ShootCorotine that continues while keepShooting holds. Clip and ammo live in
 * weaponInventory.carryWeapons[PrimaryWeaponIndex] and only the owner changes them, and
 * WeaponIndex, set by WeaponSwitcher, selects every timing and clip size from
 * WeaponCommonProperties.
 */
using UnityEngine;
using System.Collections;

public class WeaponShooter : MonoBehaviour {

    [HideInInspector]
    public ParticleSystem BulletParticleSystem;
    public WeaponAssets weaponAssets;
    public GameObject[] WeaponsLos;

    [HideInInspector]
    public int WeaponIndex;

    CharacterController_ characterController;
	/// <summary>
	/// Number of muzzle flashes still running, so the muzzle is hidden only when the last one ends.
	/// </summary>
	int muzzleCount = 0;
    Pun_ShootingSynchroniser pun_ShootingSynchroniser;
    Pun_AnimationSynchroniser pun_AnimationSynchroniser;
    WeaponUiHandler weaponUiHandler;
	Animator anim;
    GameObject InnerCharacter;
    WeaponInventory weaponInventory;

	[HideInInspector]
	public bool keepShooting = false;
	/// <summary>
	/// Ensures only one ShootCorotine chain runs at a time; it is cleared when a chain ends.
	/// </summary>
	bool ShootCorotStarted = false;
    AudioSource audioSource;
    Rigidbody rb;
    public Transform WeaponAngleReference;

    /// <summary>
    /// Cached at Start and true only on the copy this client owns.
    /// </summary>
    bool Me;

	bool isShootingAnim = false;
	bool isReloading = false;
	bool isReloadingAnim = false;
	Coroutine reloadCoroutine = null;

    void Start() {
        audioSource = GetComponent<AudioSource>();
        pun_AnimationSynchroniser = GetComponent<Pun_AnimationSynchroniser>();
        pun_ShootingSynchroniser = GetComponent<Pun_ShootingSynchroniser>();
        characterController = GetComponent<CharacterController_>();
        weaponInventory = GetComponent<WeaponInventory>();
        weaponUiHandler = GameObject.FindGameObjectWithTag("WeaponUI").GetComponent<WeaponUiHandler>();
        InnerCharacter = transform.GetChild(0).gameObject;
        anim = InnerCharacter.GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        Me = GetComponent<PhotonView>().isMine;
        if (!Me) {
            LosSetactive(false);
        }
    }

    void Update() {
        if (Me) {
            bool cond = false;
            // Firing needs the look input pushed past 0.9 of its range, no reload in progress and
            // a non-empty clip.
            if (characterController.LookDir.magnitude > 0.9f && !isReloading && weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip != 0) {
                cond = true;
            } else {
                cond = false;
                // Aiming with an empty clip starts a reload. ReloadWeapon does nothing when there
                // is no spare ammo or the clip is full, so repeating this each frame then has no
                // effect.
                if (!isReloading && characterController.LookDir.magnitude > 0.9f) {
                    ReloadWeapon();
                }
            }
            if (CnControls.CnInputManager.GetButtonDown("Reload") && !isReloading) {
                ReloadWeapon();
            }

            ShootProcedure(cond);
            ReloadAnimationDoer();

            weaponUiHandler.SetAmmoUI(weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo);
            weaponUiHandler.SetClipUI(weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip);
            weaponUiHandler.SetIsReloading(isReloading);
            // The reload hint shows when spare ammo exists, the clip is below its size and no
            // reload is running.
            weaponUiHandler.SetIsReloadRequired(weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo > 0 &&
            weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip < WeaponCommonProperties.getClipSize(WeaponIndex) &&
            !isReloading);
        } else {
            // Remote copies take their firing state from the network and run no reload logic here.
            ShootProcedure(pun_ShootingSynchroniser.shooting);
        }

        ShootAnimationDoer();
    }

    /// <summary>
    /// Only the first true starts a chain, and later trues while it runs change nothing. False only
    /// clears keepShooting, so the running cycle finishes before the chain stops.
    /// </summary>
    void ShootProcedure(bool cond) {
        if (cond) {
            if (!ShootCorotStarted) {
                ShootCorotStarted = true;
                keepShooting = true;
                StartCoroutine(ShootCorotine());

            }
        } else {
            keepShooting = false;
        }
    }

    /// <summary>
    /// One shot cycle: an emit time of 0 fires all pellets at once, otherwise they are spaced by
    /// the emit time with no wait after the last one, stopping once the clip is empty. Weapons
    /// without a particle system use SpecialShooting, and only the owner runs it so projectiles
    /// are not spawned twice.
    /// </summary>
    public IEnumerator ShootCorotine() {
        if (BulletParticleSystem != null) {

            if (WeaponCommonProperties.getEmitTime(WeaponIndex) == 0) {
                BulletParticleSystem.Emit(WeaponCommonProperties.getNumberOfEmits(WeaponIndex));
                ReduceClip();
                PlayShootingSound();
                StartCoroutine(MuzzleFlasher());

            } else {
                for (int k = 0; k < WeaponCommonProperties.getNumberOfEmits(WeaponIndex) && weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip != 0; k++) {
                    BulletParticleSystem.Emit(1);
                    ReduceClip();
                    StartCoroutine(MuzzleFlasher());
                    PlayShootingSound();
                    if (k < WeaponCommonProperties.getNumberOfEmits(WeaponIndex) - 1) {
                        yield return new WaitForSeconds(WeaponCommonProperties.getEmitTime(WeaponIndex));
                    }
                }
            }
        } else {
            if (Me) {
                SpecialShooting();
            }
        }
       
        // Example: 3 emits spaced 0.1 seconds apart with a single shot interval of 0.5 seconds
        // fire at 0, 0.1 and 0.2 seconds, and the next cycle begins at 0.7 seconds.
        yield return new WaitForSeconds(WeaponCommonProperties.getSingleShotInterval(WeaponIndex));

        if (weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip != 0) {
            // Shows again the missile model that ShootRPG hides, provided the clip still has
            // rounds.
            weaponAssets.RpgMissileReference.SetActive(true);
        }

        // Starting a new coroutine instead of looping lets a false keepShooting end the chain
        // here. ShootCorotStarted is then cleared so the next true can begin another chain.
        if (keepShooting) {
            StartCoroutine(ShootCorotine());
        } else {
            ShootCorotStarted = false;
        }
    }

    /// <summary>
    /// Only the owner's clip is used; it never goes below zero, and reaching zero starts an
    /// automatic reload. Remote copies replay shots without touching their clip.
    /// </summary>
    void ReduceClip() {
        if (Me && weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip != 0) {
            weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip -= 1 ;
        }
        if (Me && weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip == 0) {
            ReloadWeapon();
        }
    }

    public void ReloadWeapon() {
        // Needs spare ammo and a clip below its size. A second call restarts the wait from zero
        // rather than running two reloads.
        if (weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo > 0 && weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip < WeaponCommonProperties.getClipSize(WeaponIndex)) {
            isReloading = true;
            if (reloadCoroutine != null) {
                StopCoroutine(reloadCoroutine);
            }
            reloadCoroutine = StartCoroutine(ReloadWaiter());
        }
    }

	/// <summary>
	/// Cancels a reload without moving any ammo into the clip.
	/// </summary>
	public void StopReloading () {
		isReloading = false;
		if (reloadCoroutine != null) {
			StopCoroutine (reloadCoroutine);
		}
	}

    IEnumerator ReloadWaiter() {
        // Line-of-sight objects are hidden for the length of the reload and shown again when it
        // completes.
        LosSetactive(false);
        yield return new WaitForSeconds(WeaponCommonProperties.getReloadInterval(WeaponIndex)) ;
        reloadSetAmmo();
        isReloading = false;
        LosSetactive(true);
        weaponAssets.RpgMissileReference.SetActive(true);
    }

    void reloadSetAmmo() {
        // Example with a clip size of 30 and a clip of 10: ammo 50 gives clip 30 and ammo 30,
        // while ammo 15 gives clip 25 and ammo 0.
        int reqAmmo = WeaponCommonProperties.getClipSize(WeaponIndex) - weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip;
        if (weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo > reqAmmo) {
            weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip = WeaponCommonProperties.getClipSize(WeaponIndex);
            weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo -= reqAmmo;
        } else {
            weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentClip += weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo;
            weaponInventory.carryWeapons[weaponInventory.PrimaryWeaponIndex].currentAmmo = 0;
        }
    }

    void PlayShootingSound() {
        audioSource.PlayOneShot(weaponAssets.shootAudioClip);
    }

    IEnumerator MuzzleFlasher() {
        // Example: flashes at 0 and 0.1 seconds keep the muzzle on until 0.25 seconds, because the
        // first one ending leaves the count at 1.
        muzzleCount++;
        weaponAssets.Muzzle.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        muzzleCount--;
        if (muzzleCount == 0) {
            weaponAssets.Muzzle.SetActive(false);
        }
    }

    void ShootAnimationDoer() {
        if (keepShooting && !isShootingAnim) {
            isShootingAnim = true;
            anim.SetBool("Shoot_b", true);
        }

        if (!keepShooting && isShootingAnim) {
            isShootingAnim = false;
            anim.SetBool("Shoot_b", false);
        }
    }

    /// <summary>
    /// Only the owner calls this, and each change is forwarded through pun_AnimationSynchroniser so
    /// other clients show the reload too.
    /// </summary>
    void ReloadAnimationDoer() {
        if (isReloading && !isReloadingAnim) {
            isReloadingAnim = true;
            anim.SetBool ("Reload_b", true);
            pun_AnimationSynchroniser.ReloadAnimCaller(true);
        }

        if (!isReloading && isReloadingAnim) {
            isReloadingAnim = false;
            anim.SetBool ("Reload_b", false);
            pun_AnimationSynchroniser.ReloadAnimCaller(false);
        }
    }

    void SpecialShooting() {
        // Maps the special weapon indices 7 to 11; any other index without a particle system fires
        // nothing.
        switch (WeaponIndex) {
            case 7:
                ShootSniper();
                break;
            case 8:
                ShootRPG();
                break;
            case 9:
                ShootMine();
                break;
            case 10:
                ShootVortex();
                break;
			case 11:
				ShootSkyGrenade ();
				break;
        }
    }

    void ShootSniper() {
        ReduceClip();
        StartCoroutine(MuzzleFlasher());
        // The range is the shooter's distance from the planet centre plus 1.1, and the rotator is
        // created at the world origin with the weapon's aim rotation.
        float range =Vector3.Distance(GameObject.FindGameObjectWithTag("Planet").transform.position, transform.position) + 1.1f ;
        SniperRotator.CreateSniperRotator(weaponAssets.sniperRotatorPrefab, Vector3.zero, WeaponAngleReference.rotation, range);
    }

    void ShootRPG() {
        // Hides the loaded missile model until a later shot cycle or reload shows it again.
        weaponAssets.RpgMissileReference.SetActive(false);
        ReduceClip();
        StartCoroutine(MuzzleFlasher());
        float range = Vector3.Distance(GameObject.FindGameObjectWithTag("Planet").transform.position, transform.position) + 1.1f;
        RpgRotator.CreateRpgRotator(weaponAssets.RpgRotatorPrefab, Vector3.zero, WeaponAngleReference.rotation, range);
    }

    void ShootMine() {
        ReduceClip();
        StartCoroutine(MuzzleFlasher());
        // The launch velocity adds the player's own velocity, so the mine carries the shooter's
        // motion.
        LaunchedMine.CreateMine(weaponAssets.MinePrefab, weaponAssets.Muzzle.transform.position, weaponAssets.Muzzle.transform.right * 5f + rb.velocity);
    }

    void ShootVortex() {
        ReduceClip();
		float range = Vector3.Distance(GameObject.FindGameObjectWithTag("Planet").transform.position, transform.position) + 1.1f;
		// Unlike the other special shots, it starts no muzzle flash, and it passes the local
		// player's ID.
		VortexRotator.CreateVortexRotator(weaponAssets.AntiExplosiveRotatorPrefab, Vector3.zero, WeaponAngleReference.rotation, range, PhotonNetwork.player.ID);
    }

	void ShootSkyGrenade() {
		ReduceClip();
		StartCoroutine (MuzzleFlasher ());
		// Launched faster than a mine, but inheriting only half of the player's velocity.
		SkyBlasterGrenade.CreateSkyBlasterGrenade (weaponAssets.SkyBlasterGrenade, weaponAssets.Muzzle.transform.position, weaponAssets.Muzzle.transform.right*6f + rb.velocity*0.5f);
	}


    void LosSetactive(bool state) {
        // Remote copies turn these off at Start.
        foreach (GameObject LOS in WeaponsLos) {
            LOS.SetActive (state);
        }
    }

}
