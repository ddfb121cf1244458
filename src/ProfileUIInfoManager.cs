/*
 * Shows the saved profile stats from PlayerPrefsPlus, with experience as a count and as a fill bar
 * toward the next level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileUIInfoManager : MonoBehaviour {
	public Text Kills;
	public Text Deaths;
	public Text Level;
	public Text Experince;
	public Text Cash;
	public Image ExperienceBar;

	// Use this for initialization
	void Start () 
	{
		ResetInfo();
		UpdateInfo();
	}


	void ResetInfo()
	{
		// A "ResetInt" of 0 means the stats were never set up; they are zeroed once and the flag
		// set to 1, so later starts keep them.
		if(PlayerPrefsPlus.GetInt("ResetInt",0)==0)
		{
			Debug.Log("ResetedInfo !");
			PlayerPrefsPlus.SetInt("Kills",0);
			PlayerPrefsPlus.SetInt("Deaths",0);
			PlayerPrefsPlus.SetInt("Level",0);
			PlayerPrefsPlus.SetInt("TotalCash",0);
			PlayerPrefsPlus.SetInt("Experience",0);
			
			
			PlayerPrefsPlus.SetInt("ResetInt",1);
		}
	}

	void UpdateInfo()
	{
		Kills.text = "Kills : " + PlayerPrefsPlus.GetInt("Kills",0);
		Deaths.text = "Deaths : " + PlayerPrefsPlus.GetInt("Deaths",0);
		Level.text = "Level : " + PlayerPrefsPlus.GetInt("Level",0);
		Cash.text = "Cash : " + PlayerPrefsPlus.GetInt("TotalCash",0) + " $";
		Experince.text = PlayerPrefsPlus.GetInt("Experience",0) + "/" + CommonExperienceToLevel.GetExpRequiredForLevel(PlayerPrefsPlus.GetInt("Level",0)+1);
		// Float division gives the bar's fraction: 50 experience toward 200 required for the next
		// level fills 0.25.
		ExperienceBar.fillAmount = (float)PlayerPrefsPlus.GetInt("Experience",0) / (float)CommonExperienceToLevel.GetExpRequiredForLevel(PlayerPrefsPlus.GetInt("Level",0)+1);

	}
}
