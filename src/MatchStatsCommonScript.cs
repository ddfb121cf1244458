/*
 * Keeps the last match's results in static fields that survive scene loads and writes them into UI
 * Text labels when the menu shows the match stats page. ClearStats resets every counter and the
 * completion flag to zero or false. SetStatsValues reads the static values at the moment it is
 * called, so they must be set before the stats page is filled in.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchStatsCommonScript : MonoBehaviour {
	/// <summary>
	/// MainMenuManager reads this flag in Start to choose the stats page, and then sets it back to
	/// false.
	/// </summary>
	public static bool EnteredAMatch = false;
	public static int Stats_PlayersKilled;
	public static int Stats_PlayersKilled_Exp;
	public static int Stats_Deaths;
	public static int Stats_Deats_Exp;
	public static int Stats_Suicides;
	public static int Stats_Suicides_Exp;
	public static int Stats_Score;
	public static int Stats_Score_Cash;
	public static int Stats_ZombiesKilled;
	public static int Stats_ZombiesKilled_Exp;
	public static bool MatchCompleted;
	public static int MatchCompleted_Exp;

	public Text txtStats_PlayersKilled;
	public Text txtStats_PlayersKilled_Exp;
	public Text txtStats_Deaths;
	public Text txtStats_Deats_Exp;
	public Text txtStats_Suicides;
	public Text txtStats_Suicides_Exp;
	public Text txtStats_Score;
	public Text txtStats_Score_Cash;
	public Text txtStats_ZombiesKilled;
	public Text txtStats_ZombiesKilled_Exp;
	public Text txtMatchCompleted;
	public Text txtMatchCompleted_Exp;

	public static void ClearStats(){
		Stats_PlayersKilled = 0;
		Stats_PlayersKilled_Exp = 0;
		Stats_Deaths = 0;
		Stats_Deats_Exp = 0;
		Stats_Suicides = 0;
		Stats_Suicides_Exp = 0;
		Stats_Score = 0;
		Stats_Score_Cash = 0;
		Stats_ZombiesKilled = 0;
		Stats_ZombiesKilled_Exp = 0;
		MatchCompleted = false;
		MatchCompleted_Exp = 0;
	}

	public void SetStatsValues(){
		// Concatenating with an empty string turns the int into its decimal text, so 5 becomes
		// "5".
		txtStats_PlayersKilled.text = "" + Stats_PlayersKilled;
		txtStats_PlayersKilled_Exp.text = "+ " + Stats_PlayersKilled_Exp + " exp";
		txtStats_Deaths.text = "" + Stats_Deaths;
		txtStats_Deats_Exp.text = "+ " + Stats_Deats_Exp + " exp";
		txtStats_Suicides.text = "" + Stats_Suicides;
		// Suicide experience is shown as its absolute value after a minus sign, so both -30 and 30
		// appear as "- 30 exp".
		txtStats_Suicides_Exp.text = "- " + Mathf.Abs(Stats_Suicides_Exp) + " exp";
		txtStats_Score.text = "" + Stats_Score;
		txtStats_Score_Cash.text = "+ " + Stats_Score_Cash + " $ Cash";
		txtStats_ZombiesKilled.text = "" + Stats_ZombiesKilled;
		txtStats_ZombiesKilled_Exp.text = "+ " + Stats_ZombiesKilled_Exp + " exp";
		txtStats_Score_Cash.color = Color.yellow;

		// The completion line does not use MatchCompleted_Exp. It asks ExperienceManager for the
		// matchCompletion amount instead, and an incomplete match always shows "+ 0 exp".
		if (MatchCompleted) {
			txtMatchCompleted.text = "Yes";
			txtMatchCompleted_Exp.text = "+ " + ExperienceManager.GetExperienceFor (ExperienceManager.ExpType.matchCompletion) + " exp";
		} else {
			txtMatchCompleted.text = "No";
			txtMatchCompleted_Exp.text = "+ 0 exp";
		}
	}
}
