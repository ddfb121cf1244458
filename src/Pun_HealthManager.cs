using UnityEngine;

public class Pun_HealthManager : Photon.MonoBehaviour {

	public int Health = 100;
	public int SniperDamage = 50;

	bool dead;

	/// <summary>
	/// Called by the shooter's client on the victim's copy.
	/// </summary>
	public void OnHitBySniper (Quaternion rot) {
		photonView.RPC ("SniperHit", PhotonTargets.All, PhotonNetwork.player.ID);
	}

	/// <summary>
	/// Every copy takes the damage; only the owner's copy dies, and only once.
	/// </summary>
	[PunRPC]
	void SniperHit (int shooterId) {
		Health -= SniperDamage;

		if (photonView.isMine && Health <= 0 && !dead) {
			dead = true;
			Die (shooterId);
		}
	}

	void Die (int shooterId) {
		PlayerPrefsPlus.SetInt ("Deaths", PlayerPrefsPlus.GetInt ("Deaths", 0) + 1);

		if (shooterId == PhotonNetwork.player.ID) {
			AddToMyProperty ("suicides");
			ExperienceManager.SetExperince (ExperienceManager.ExpType.suicide);
			MatchStatsCommonScript.Stats_Suicides++;
			MatchStatsCommonScript.Stats_Suicides_Exp += ExperienceManager.GetExperienceFor (ExperienceManager.ExpType.suicide);
		} else {
			AddToMyProperty ("deaths");
			ExperienceManager.SetExperince (ExperienceManager.ExpType.death);
			MatchStatsCommonScript.Stats_Deaths++;
			MatchStatsCommonScript.Stats_Deats_Exp += ExperienceManager.GetExperienceFor (ExperienceManager.ExpType.death);

			photonView.RPC ("CreditKill", PhotonTargets.All, shooterId);
		}

		// A lone player is in zombie mode, so their death restarts the waves.
		if (PhotonNetwork.room.PlayerCount == 1) {
			FindObjectOfType<ZombieWaveManager> ().RestartWaves ();
		}
	}

	/// <summary>
	/// Every client receives this; only the shooter's client counts the kill.
	/// </summary>
	[PunRPC]
	void CreditKill (int shooterId) {
		if (PhotonNetwork.player.ID == shooterId) {
			AddToMyProperty ("kills");
			PlayerPrefsPlus.SetInt ("Kills", PlayerPrefsPlus.GetInt ("Kills", 0) + 1);
			ExperienceManager.SetExperince (ExperienceManager.ExpType.kill);
			MatchStatsCommonScript.Stats_PlayersKilled++;
			MatchStatsCommonScript.Stats_PlayersKilled_Exp += ExperienceManager.GetExperienceFor (ExperienceManager.ExpType.kill);
		}
	}

	void AddToMyProperty (string key) {
		int count = 0;
		if (PhotonNetwork.player.CustomProperties [key] != null) {
			count = (int)PhotonNetwork.player.CustomProperties [key];
		}

		ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable ();
		props.Add (key, count + 1);
		PhotonNetwork.player.SetCustomProperties (props);
	}
}
