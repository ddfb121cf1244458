using UnityEngine;
using UnityEngine.UI;

public class OnScreenMessageManager : MonoBehaviour {

	public Text MessageText;

	/// <summary>
	/// Shows msg in the given colour. The last argument is not used; callers pass "0".
	/// </summary>
	public void PublicPushMsg (string msg, Color color, string x) {
		MessageText.text = msg;
		MessageText.color = color;
	}
}
