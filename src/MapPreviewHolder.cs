/*
 * Shows the chosen map's sprite and flashes a set of overlay images to white; after a one-second
 * hold, Update fades them back toward MyTransparent.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapPreviewHolder : MonoBehaviour {

	public Image MapImage;
	public Sprite[] AllMapsSprites;
	public Image[] AlphaEffectedImages;
	public Color MyTransparent;

	private bool hold;
	// Use this for initialization
	void Awake () 
	{
		foreach(Image Img in AlphaEffectedImages)
			Img.color = MyTransparent ;

	}

	public void SetMapPreviewImage(int idx)
	{

		MapImage.sprite = AllMapsSprites[idx];
		foreach(Image Img in AlphaEffectedImages)
		{
			Img.color = Color.white ;

			hold = true;
			// Cancelling the pending call restarts the one-second hold, so quick repeat clicks
			// keep the images white.
			CancelInvoke();
			Invoke("setHoldFalse",1.0f);
		}
	}

	void setHoldFalse()
	{
		hold = false;
	}
	// Update is called once per frame
	void Update () 
	{
		if(!hold)
		{
			foreach(Image Img in AlphaEffectedImages)
				Img.color = Color.Lerp(Img.color,MyTransparent,5 *Time.deltaTime) ;
		}
	
	}
}
