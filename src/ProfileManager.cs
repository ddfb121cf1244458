using UnityEngine;

public class ProfileManager : MonoBehaviour {

	public SimpleCitizenCharacter CharacterPreview;

	/// <summary>
	/// First-time profile setup: shows the saved character and skin, 0 when nothing is saved.
	/// </summary>
	public void _StartSet () {
		CharacterPreview.SetCharacter (PlayerPrefs.GetInt ("SelectedCharacterIndex", 0), PlayerPrefs.GetInt ("SelectedSkinIndex", 0));
	}
}
