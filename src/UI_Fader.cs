/*
 * Fades every child Image and Text toward the per-element colors held by their UI_ColorManager,
 * driven by Hide and Show calls. Start sets the first state to shown or hidden, and the first
 * Update snaps the colors there, then sets fullyOptimised so later frames skip the work. Hide or
 * Show sets the state to 0, and from then on Update eases the colors each frame toward FadeColor
 * or FinalColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Fader : MonoBehaviour 
{
    public bool startAsHidden;

    bool fullyOptimised;

    /// <summary>
    /// Start sets this to 1 or -1, and Hide and Show set it to 0. The fade branch in Update never
    /// changes it back, so once a fade begins it keeps easing every frame.
    /// </summary>
    int OptimisationInt;//1 = all good, 0 = neutral, -1 = all bad.

    /// <summary>
    /// While this is set, Hide returns without effect, but Show still works.
    /// </summary>
    bool LockShow;

    public float fadeSpeed = 5;

    public bool hide = true;
    public void LockShowUI()
    {
        LockShow = true;
        Show();
    }
    public void UnLockShowUI()
    {
        LockShow = false;
    }
    public void Hide()
    {
        // Skipped when the element is already in the hidden resting state (-1) or while it is
        // locked.
        if(OptimisationInt != -1 && !LockShow)
        {
            hide = true;
            setUnOptimised();
        }
    }
    public void Show()
    {
        if (OptimisationInt != 1)
        {
            hide = false;
            setUnOptimised();
        }
    }
    void setUnOptimised()
    {
        fullyOptimised = false;
        OptimisationInt = 0;
    }
    void Start()
    {
        fullyOptimised = false;

        if (startAsHidden)
            OptimisationInt = -1;
        else OptimisationInt = 1;
    }
    void Update()
    {
        if (!fullyOptimised)
        {
            if (OptimisationInt == 0)
            {
                if (hide)//fade out
                {
                    foreach (Image img in GetComponentsInChildren<Image>())
                        img.color = Color.Lerp(img.color, img.GetComponent<UI_ColorManager>().FadeColor, fadeSpeed * Time.deltaTime);
                    foreach (Text img in GetComponentsInChildren<Text>())
                        img.color = Color.Lerp(img.color, img.GetComponent<UI_ColorManager>().FadeColor, fadeSpeed * Time.deltaTime);
                }
                else//fade in
                {
                    foreach (Image img in GetComponentsInChildren<Image>())
                        img.color = Color.Lerp(img.color, img.GetComponent<UI_ColorManager>().FinalColor, fadeSpeed * Time.deltaTime);
                    foreach (Text img in GetComponentsInChildren<Text>())
                        img.color = Color.Lerp(img.color, img.GetComponent<UI_ColorManager>().FinalColor, fadeSpeed * Time.deltaTime);
                }
            }
            else
            {
                if (OptimisationInt == 1)
                {
                    foreach (Image img in GetComponentsInChildren<Image>())
                        img.color = img.GetComponent<UI_ColorManager>().FinalColor;
                    foreach (Text img in GetComponentsInChildren<Text>())
                        img.color = img.GetComponent<UI_ColorManager>().FinalColor;

                }
                else if (OptimisationInt == -1)
                {
                    foreach (Image img in GetComponentsInChildren<Image>())
                        img.color = img.GetComponent<UI_ColorManager>().FadeColor;
                    foreach (Text img in GetComponentsInChildren<Text>())
                        img.color = img.GetComponent<UI_ColorManager>().FadeColor;
                }
                // Set only after a resting state is applied, so this snap runs once and then stops
                // until the next Hide or Show.
                fullyOptimised = true;
            }
        }         
    }
}
