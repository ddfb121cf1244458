using UnityEngine;

/// <summary>
/// The two colours UI_Fader fades this graphic between.
/// </summary>
public class UI_ColorManager : MonoBehaviour {

	public Color FadeColor;
	public Color FinalColor;
}
