/*
 * Adds experience to the values stored in PlayerPrefsPlus, levelling up as many times as the gain
 * covers and carrying the remainder into the next level. GetExpRequiredForLevel gives the cost of
 * each level.
 */
using UnityEngine;

public class CommonExperienceToLevel : MonoBehaviour {

	public static void IncrementExperince(int gained_exp) {
		if (gained_exp > 0) {
			int prevExp = PlayerPrefsPlus.GetInt ("Experience", 0);
			int prevLvl = PlayerPrefsPlus.GetInt ("Level", 0);
			int requiredLevel = prevLvl + 1;

			if (prevExp + gained_exp >= GetExpRequiredForLevel(requiredLevel)) {
				// Example: Experience 150, Level 0 and a gain of 100 against 200 needed for level
				// 1 totals 250 and leaves 50. LevelUp sets level 1 and Experience 0, and the
				// recursive call stores 50.
				gained_exp = (prevExp + gained_exp) - GetExpRequiredForLevel (requiredLevel);
				LevelUp ();
				// Recursion Call
				IncrementExperince (gained_exp);
			} else {
				PlayerPrefsPlus.SetInt ("Experience", prevExp + gained_exp);
			}
		}
	}

	static void LevelUp() {
		PlayerPrefsPlus.SetInt ("Level", PlayerPrefsPlus.GetInt ("Level", 0) + 1);
		PlayerPrefsPlus.SetInt ("Experience", 0);

		Debug.Log ("Reached level : " + PlayerPrefsPlus.GetInt ("Level", 0));

		OnScreenMessageManager msgMgr = FindObjectOfType<OnScreenMessageManager> (); 

		if (msgMgr != null) {
			msgMgr.PublicPushMsg ("Level Up !", Color.yellow, "0");
		}
	}

	static void LogIt() {
		Debug.Log ("Exp : " + PlayerPrefsPlus.GetInt ("Experience",0));
		Debug.Log ("lvl : " + PlayerPrefsPlus.GetInt ("Level",0));
	}



    public static int GetExpRequiredForLevel(int lvl) {
        // Cost rises by 200 every 8 levels: levels 1 to 7 need 200, level 8 needs 400 and level 16
        // needs 600.
        float rlLvl = lvl / 8f + 1f;
        int intlvl = (int)rlLvl;
        int toReturn = intlvl * 200;
        return toReturn;
    }


}
