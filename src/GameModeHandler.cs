/*
 * Counts down ticks through Clock. After that, a Photon room holding a single player switches
 * zombie mode on once, while more players switch it off and clear the zombies. While zombie mode
 * is on, Clock also advances ZombieWaveManager waves. Start reads PhotonNetwork.room, so it must
 * run inside a room.
 */
using UnityEngine;

public class GameModeHandler :MonoBehaviour{

	int TimeRemainingForInvasion;
	public int TimeForZombieMode = 10;
	ModeType zombieModetype;
	bool zombieMode;
	OnScreenMessageManager onScreenMessageManager;
	ZombieWaveManager zombieWaveManager;

	public enum ModeType
	{
		NotActivated,
		Activated,
		NotRequired
	}

	void Start () {
		zombieModetype = ModeType.NotActivated;
		TimeRemainingForInvasion = TimeForZombieMode;
		zombieWaveManager = GetComponent<ZombieWaveManager> ();

		onScreenMessageManager = FindObjectOfType<OnScreenMessageManager> ();

		if (PhotonNetwork.room.PlayerCount > 1) {
			FindObjectOfType<BlinkNotification> ().Blink (false, -1);
		}

	}

	/// <summary>
	/// Each call is one tick: with TimeForZombieMode at 10, ten calls reach zero and the mode check
	/// runs on every call after that.
	/// </summary>
	public void Clock () {
		if (TimeRemainingForInvasion <= 0) {
			CheckForModeRequired ();
		} else {
			TimeRemainingForInvasion--;
			if (PhotonNetwork.room.PlayerCount > 1) {
				FindObjectOfType<BlinkNotification> ().Blink (false, -1);
			}
		}

		// A new wave starts once two or fewer zombies remain and the player is alive.
		if (zombieMode && ZombieCommonScript.ZombieCount <= 2 && !zombieWaveManager.playerDead) {
			zombieWaveManager.StartNextWave ();
		}
		if (zombieWaveManager.previousWave == zombieWaveManager.wave && ZombieCommonScript.ZombieCount > 2) {
			zombieWaveManager.wave++;
			zombieWaveManager.waveStarted = false;
		}
	}

	void CheckForModeRequired() {
		if (PhotonNetwork.room.PlayerCount == 1) {
			if (zombieModetype != ModeType.Activated) {
				ActivateZombieMode ();
				zombieModetype = ModeType.Activated;
			}
		} else {
			// This branch runs on every tick while more than one player is present, so
			// KillAllZombies is called each time.
			zombieModetype = ModeType.NotRequired;
			DeActivateZombieMode ();
			FindObjectOfType<BlinkNotification> ().Blink (false, -1);
		}
	}

	void ActivateZombieMode() {
		zombieMode = true;
		onScreenMessageManager.PublicPushMsg ("Zombies have invaded the planet", Color.blue, "0");
		FindObjectOfType<BlinkNotification> ().Blink (false, -1);
	}

	void DeActivateZombieMode() {
		zombieMode = false;

		ZombieCommonScript.KillAllZombies ();
		Debug.Log ("KillingZombies");
	}

}
