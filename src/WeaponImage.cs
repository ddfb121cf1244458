/*
 * Shows the current weapon sprite on the Image of this object's first child, starting with sprite
 * 0; SetWeaponSprite swaps it by index into weaponSprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponImage : MonoBehaviour
{

	public Sprite[] weaponSprites;

	private Image primaryWeaponImage;
	// Use this for initialization
	void Start ()
    {
        primaryWeaponImage = transform.GetChild(0).GetComponent<Image>();
        SetWeaponSprite(0);
	}
	
	public void SetWeaponSprite(int idx)
    {
        primaryWeaponImage.sprite = weaponSprites[idx];
    }
}
