/*
 * Opens the url field's current value, read at click time, whenever the Button on this same
 * GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UrlButton : MonoBehaviour
{
    public string url;

    // Use this for initialization
    void Start ()
    {
        Button but = GetComponent<Button>();
        but.onClick.AddListener
            (
                () =>
                {
                    Application.OpenURL(url);
                }
            );
	}
}
