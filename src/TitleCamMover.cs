/*
 * Moves the title-screen camera: an intro glide to its local origin, a move to a profile view that
 * also turns the root, and a return. Static PreWarm marks that the intro was already seen, so
 * later loads skip it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleCamMover : MonoBehaviour {




	private bool move;
	private bool move_Profile;
	private bool Exit_Profile;


	public float MoveSpeed;
	public Button[] TitleButtons;
	public Vector3 profileCamPos;
	public float profileCamRot;



	public static bool PreWarm = false;

	public void StartMoving()
	{
		move = true;
		SetStartButtons(true);
	}
	// Use this for initialization
	void Start () 
	{
		if(PreWarm)//already seen
		{
			transform.localPosition = Vector3.zero;
		}
		else//seeing for first time
		{
			// Buttons go non-interactive after 0.2 s and come back when StartMoving runs, 4 s in
			// on the first ever launch and 2 s on later ones.
			Invoke("SetStartButtonsFalse",0.2f);

			if(PlayerPrefs.GetInt("FirstTimeTitleSee",0)==0)//if first time to see it
			{
				Invoke("StartMoving",4.0f);
				PlayerPrefs.SetInt("FirstTimeTitleSee",1);
			}
			
			else
			{
				Invoke("StartMoving",2.0f);
			}
		}
	}

	void SetStartButtonsFalse()
	{
		SetStartButtons(false);
	}

	void SetStartButtons(bool state)
	{
		foreach(Button B in TitleButtons)
			B.interactable = state;
	}

	public void _ShowProfile()
	{
		move_Profile = true;
	
	}


	public void _ExitProfile()
	{
		move_Profile = false;
		Exit_Profile = true;
		
	}
	// Update is called once per frame
	void Update () 
	{

		if(move)
		{
			// Lerp only closes in, so the glide stops once the height falls to 0.001 or less.
			if(transform.localPosition.y > 0.001f)
				transform.localPosition = Vector3.Lerp(transform.localPosition,Vector3.zero,MoveSpeed * Time.deltaTime);
			else
			{
				move = false;
			}
		}


		if(move_Profile)
		{
			Exit_Profile = false;
			move = false;

			// RotatorScript on the root is off for the profile view and turned back on when
			// leaving it.
			transform.root.GetComponent<RotatorScript>().enabled = false;
			transform.localPosition = Vector3.Lerp(transform.localPosition,profileCamPos,5.0f * Time.deltaTime);
			transform.root.rotation = Quaternion.Lerp(transform.root.rotation,Quaternion.Euler(new Vector3(0.0f,profileCamRot,0.0f)),5.0f * Time.deltaTime);
		
		}

		else if(Exit_Profile)
		{

			transform.root.GetComponent<RotatorScript>().enabled = true;
			transform.localPosition =  Vector3.Lerp(transform.localPosition,Vector3.zero,5.0f * Time.deltaTime);
		}


	
	}
}
