/*
 * Loads the hall-of-fame text from PlayerPrefs, shows it in a UI Text, and half a second after
 * being shown resets its own RectTransform's local y to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallOfFame : MonoBehaviour {
	public static string HallOfFameText = "\nCould not load the list !";

	public Text FameText;

	void Start() {
		HallOfFameText = PlayerPrefs.GetString("HallOfFameString","\nCould not load the list !");
	}

	public void _SetPosition() {
		FameText.text = HallOfFameText;


		// setIt is found by name at call time, so renaming that method stops the delayed reset
		// without a compile error.
		Invoke("setIt", 0.5f);
	
	}
	void setIt() {
		
		Debug.Log("Called!");

		GetComponent<RectTransform>().localPosition = new Vector3(GetComponent<RectTransform>().localPosition.x, 0, GetComponent<RectTransform>().localPosition.z) ;
	}
}
