using UnityEngine;


public class FirstTouchButton : MonoBehaviour {
	

	// Use this for initialization
	void Start () 
	{
		// PreWarm is static, so it lasts across scene loads for the rest of the run.
		if(TitleCamMover.PreWarm)//already seen
		{
			Destroy(this.gameObject);
		}
		else //seeing for first time
		{
			// If nobody presses it, the button removes itself after 3 seconds.
			Destroy(this.gameObject,3.0f);
			TitleCamMover.PreWarm = true;
		}
	}

	public void _OnPress()
	{
		Destroy(this.gameObject);
		TitleCamMover.PreWarm = true;
	}
}
