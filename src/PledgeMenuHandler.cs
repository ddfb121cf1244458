/*
 * Shows the picked pledge's heading and text on a confirm page, and switches between the pledge,
 * confirm and play pages through MainMenuManager.
 */
using UnityEngine;
using UnityEngine.UI;
public class PledgeMenuHandler : MonoBehaviour {

	public  string[] AllPledgesHeading;
	public  string[] AllPledges; 

	public Text PledgeHeadingText;
	public Text PledgeText;


	MainMenuManager mainMenuManager;
	// Use this for initialization
	void Start () 
	{
		mainMenuManager = GetComponent<MainMenuManager>();
	}

	public void _OnPledgeButtonClicked(int idx)
	{
		// idx must be valid in both arrays, which pair heading and text by index.
		PledgeHeadingText.text = AllPledgesHeading[idx];
		PledgeText.text = AllPledges[idx];
		mainMenuManager.SetPageEnabled(mainMenuManager.PledgeConfirmerPage);
	}

	 public void _OnConfirmButtonClicked()
	{
		mainMenuManager.SetPageEnabled(mainMenuManager.PlayMenuPage);

	}

	public void _OnBackButtonClicked()
	{
		mainMenuManager.SetPageEnabled(mainMenuManager.PledgeMenuPage);

	}
	
}
