using UnityEngine;

/// <summary>
/// Per-weapon numbers by weapon index: 0-6 guns with particle systems, 7 sniper, 8 RPG, 9 mine,
/// 10 vortex, 11 sky blaster. Unknown indices take the default.
/// </summary>
public class WeaponCommonProperties : MonoBehaviour {

	// Spare ammo a full weapon carries.
	public static int getAmmoSize (int idx) {
		switch (idx) {
		case 0:
			return 60;
		case 1:
			return 150;
		case 2:
			return 32;
		case 3:
			return 120;
		case 4:
			return 200;
		case 5:
			return 180;
		case 6:
			return 40;
		case 7:
			return 15;
		case 8:
			return 6;
		case 9:
			return 5;
		case 10:
			return 3;
		case 11:
			return 4;
		default:
			return 60;
		}
	}

	public static int getClipSize (int idx) {
		switch (idx) {
		case 0:
			return 12;
		case 1:
			return 30;
		case 2:
			return 8;
		case 3:
			return 24;
		case 4:
			return 50;
		case 5:
			return 36;
		case 6:
			return 2;
		case 7:
			return 5;
		case 8:
		case 9:
		case 10:
		case 11:
			return 1;
		default:
			return 12;
		}
	}

	// Seconds between pellets of one shot; 0 fires all pellets at once.
	public static float getEmitTime (int idx) {
		switch (idx) {
		case 3:
			return 0.08f;
		case 6:
			return 0.1f;
		default:
			return 0f;
		}
	}

	// Pellets per shot.
	public static int getNumberOfEmits (int idx) {
		switch (idx) {
		case 2:
			return 6;
		case 3:
			return 3;
		case 6:
			return 2;
		default:
			return 1;
		}
	}

	// Seconds between shots while the trigger is held.
	public static float getSingleShotInterval (int idx) {
		switch (idx) {
		case 0:
			return 0.35f;
		case 1:
			return 0.1f;
		case 2:
			return 0.8f;
		case 3:
			return 0.5f;
		case 4:
			return 0.08f;
		case 5:
			return 0.07f;
		case 6:
			return 1f;
		case 7:
			return 1.5f;
		case 8:
			return 1.5f;
		case 9:
			return 1f;
		case 10:
			return 2f;
		case 11:
			return 1.5f;
		default:
			return 0.35f;
		}
	}

	public static float getReloadInterval (int idx) {
		switch (idx) {
		case 0:
			return 1.2f;
		case 1:
			return 1.5f;
		case 2:
			return 2f;
		case 3:
			return 1.8f;
		case 4:
			return 2.5f;
		case 5:
			return 1.4f;
		case 6:
			return 2.2f;
		case 7:
			return 2.5f;
		case 8:
			return 3f;
		case 9:
			return 1.5f;
		case 10:
			return 3f;
		case 11:
			return 2.5f;
		default:
			return 1.5f;
		}
	}
}
