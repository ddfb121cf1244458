using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class OnScreenMessageManager : MonoBehaviour {

	public Text MessageText;

	Queue<KeyValuePair<string, Color>> messages = new Queue<KeyValuePair<string, Color>> ();
	bool showing;

	/// <summary>
	/// Queues msg in the given colour; each message shows for two seconds in turn. The last
	/// argument is not used; callers pass "0".
	/// </summary>
	public void PublicPushMsg (string msg, Color color, string x) {
		messages.Enqueue (new KeyValuePair<string, Color> (msg, color));
		if (!showing) {
			showing = true;
			StartCoroutine (ShowMessages ());
		}
	}

	IEnumerator ShowMessages () {
		while (messages.Count > 0) {
			KeyValuePair<string, Color> message = messages.Dequeue ();
			MessageText.text = message.Key;
			MessageText.color = message.Value;
			yield return new WaitForSeconds (2f);
		}
		MessageText.text = "";
		showing = false;
	}
}
