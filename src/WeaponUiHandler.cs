/*
 * Drives the weapon HUD: ammo and clip counters, a blinking reload label, a reload button and a
 * pickup button with the weapon's sprite. Buttons are hidden by setting their color to clear
 * rather than deactivating them, so their inspector colors are saved in Awake and restored when
 * shown. Reload blinking is a self-restarting coroutine controlled by a flag set through
 * SetIsReloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class WeaponUiHandler : MonoBehaviour
{
	public Text primaryWeaponAmmos;
	public Text primaryWeaponClip;
    public Text reloadingText;

    public Image ReloadUiButton;
	public Image PickupWeaponButton;
	public Image PickupButtonWeaponImage;
	public GameObject PickWeaponButtonAnimator;

	WeaponImage weaponImage;
    bool ReloadBlink_isRunning;

	public Image pickupWeaponImage;

	Color reloadButtonColor = Color.white;
	Color PickButtonColor = Color.white;

	// Use this for initialization
	void Awake ()
    {
		//Set to True to access GameObject
		PickupWeaponButton.gameObject.SetActive(true);
		ReloadUiButton.gameObject.SetActive(true);


		// Saved before anything clears them; SetIsReloadRequired and PickupButtonActivate restore
		// these values.
		reloadButtonColor = ReloadUiButton.color;
		PickButtonColor = PickupWeaponButton.color;
		weaponImage = GetComponent<WeaponImage>();
    }

    public void SetAmmoUI(int count)
    {
        primaryWeaponAmmos.text = count.ToString();
    }

    public void SetClipUI(int count)
    {
        primaryWeaponClip.text = count.ToString();
    }

    /// <summary>
    /// Only the off-to-on change starts blinking; repeated true calls while running do nothing, and
    /// false just drops the flag so the running chain stops itself.
    /// </summary>
    public void SetIsReloading(bool state)
    {
        if (!ReloadBlink_isRunning && state)
        {
            ReloadBlink_isRunning = true;
            // Stops a chain still waiting from an earlier reload, so only one toggles the text.
            StopAllCoroutines();
            StartCoroutine(ReloadBlink());
        }
        else if (!state && ReloadBlink_isRunning)
        {
            ReloadBlink_isRunning = false;
        }
    }

    /// <summary>
    /// Every 0.5 s flips the label between white and clear and starts the next tick while the flag
    /// holds; the first tick after the flag drops leaves the label clear.
    /// </summary>
    IEnumerator ReloadBlink()
    {
        yield return new WaitForSeconds(0.5f);
        reloadingText.text = "Reloading...";
        if (reloadingText.color == Color.clear)
        {
            reloadingText.color = Color.white;
        }
        else
        {
            reloadingText.color = Color.clear;
        }

        if (ReloadBlink_isRunning)
        {
            StartCoroutine(ReloadBlink());
        }
        else
        {
            reloadingText.color = Color.clear;
        }
    }
	public void SetIsReloadRequired(bool state)
	{
        if (state)
        {
            ReloadUiButton.color = reloadButtonColor;
        }
        else
        {
            ReloadUiButton.color = Color.clear;
        }
	}

    /// <summary>
    /// Null hides the preview by color; otherwise the sprite comes from WeaponImage's list at the
    /// pickup's weaponIndex, and objects without PickupWeaponProperties are ignored.
    /// </summary>
    public void SetPickWeaponUi(GameObject pickupWeapon)
    {
        if (pickupWeapon == null)
        {
            pickupWeaponImage.color = Color.clear;
        }        
        else
        {
            PickupWeaponProperties wProperties = pickupWeapon.GetComponent<PickupWeaponProperties>();
			if (wProperties != null)
			{
				pickupWeaponImage.sprite = weaponImage.weaponSprites[wProperties.weaponIndex];
			}
        }
    }

	public void Start()
	{
		// Runs after Awake, so the button colors are already saved before it is hidden.
		PickupButtonActivate(false);
	}


	public void PickupButtonActivate( bool state)
	{
		
		if (state)
		{
			PickupWeaponButton.color = PickButtonColor;
			PickupButtonWeaponImage.color = Color.white;

		}
		else
		{
			PickupWeaponButton.color = Color.clear;
			PickupButtonWeaponImage.color = Color.clear;
		}

			
		PickWeaponButtonAnimator.SetActive(state);
		

	}
}
