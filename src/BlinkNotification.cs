using UnityEngine;
using UnityEngine.UI;

public class BlinkNotification : MonoBehaviour {
	private Animator anim;
	private Text NotifText ;
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		// Expects the Text to sit on the first child of this object.
		NotifText = transform.GetChild(0).GetComponent<Text>();
	}

	public void SetNotification(string txt)
	{
		NotifText.text = txt;
	}

	public void Blink(bool state,float BlinkTime = -1.0f)
	{
		anim.SetBool("Blink",state);

		// Drops any pending BlinkOff, so a new blink runs for its full time.
		CancelInvoke();
		// The default of -1 means the blink stays on until Blink(false) is called.
		if(BlinkTime != -1.0f)
		{
			Invoke("BlinkOff",BlinkTime);
		}
	}

	void BlinkOff()
	{
		anim.SetBool("Blink",false);
	}
}
