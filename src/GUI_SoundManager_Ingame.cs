/*
 * Plays interface click sounds. ButtonClickSounds hooks a clip onto the Button on its own object;
 * GUI_SoundManager_Ingame polls in-game control buttons each frame and plays a clip through one
 * shared AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickSounds : MonoBehaviour {

	public AudioClip audioClip;
	private AudioSource audioSource;



	// Use this for initialization
	public void Start () {

		// Adds its own AudioSource with playOnAwake off, so the clip sounds only when a click
		// calls Play.
		gameObject.AddComponent<AudioSource>();
		audioSource = GetComponent<AudioSource>();
		audioSource.clip = audioClip;
		audioSource.playOnAwake = false;

		
		if(GetComponent<Button>() != null)
		{
			Button b = GetComponent<Button>();
			b.onClick.AddListener( 
  				() =>  { audioSource.Play(); }  
			);
		}
		else
		{
			Debug.Log("No button found !!");
		}

	}
	
}

public class GUI_SoundManager_Ingame : MonoBehaviour {

	public AudioClip audioClip_Click;
	public AudioClip audioClip_ClickHollow;
	public AudioClip audioClip_ClickReload;
	private AudioSource audioSource;

	// Use this for initialization
	public void Start () {

		gameObject.AddComponent<AudioSource>();
		audioSource = GetComponent<AudioSource>();
		audioSource.clip = audioClip_Click;
		audioSource.playOnAwake = false;
	}

	// Update is called once per frame
	void Update () 
	{
		// All five checks share one source: setting the clip and calling Play restarts it, so if
		// several buttons go down in one frame only the last one's clip is heard.
		if(CnControls.CnInputManager.GetButtonDown("Reload"))
		{
			audioSource.clip = audioClip_ClickReload;
			audioSource.Play();
		}
		if(CnControls.CnInputManager.GetButtonDown("SwitchWeapon"))
		{
			audioSource.clip = audioClip_ClickReload;
			audioSource.Play();
		}
		if(CnControls.CnInputManager.GetButtonDown("Pick"))
		{
			audioSource.clip = audioClip_ClickReload;
			audioSource.Play();
		}
		if(CnControls.CnInputManager.GetButtonDown("Scope"))
		{
			audioSource.clip = audioClip_ClickReload;
			audioSource.Play();
		}
		if(CnControls.CnInputManager.GetButtonDown("pause"))
		{
			audioSource.clip = audioClip_Click;
			audioSource.Play();
		}
	}
}
