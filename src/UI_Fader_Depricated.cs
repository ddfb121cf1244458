/*
 * Fades child Image and Text elements by alpha, restoring the colors captured at Start instead of
 * reading them from another component. Start records each element's color in one list, Images
 * first and then Texts, and for a hidden start it zeroes every alpha at once. Hide and Show set
 * the state to 0. Update then eases alpha down, or eases the colors back toward the recorded ones.
 * The Text elements' alpha decides when the fade counts as done and moves the state to -1 or 1.
 * The next Update snaps to that resting state and stops updating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Fader_Depricated : MonoBehaviour
{
    public bool startAsHidden;

    /// <summary>
    /// Indexed by position in the Images-then-Texts order, so the fade-in and snap loops stay
    /// correct only while the children keep the same count and order they had at Start.
    /// </summary>
    List<Color> imageInitialColors;

    /// <summary>
    /// Defaults to false. Without startAsHidden the state stays 0, so the first frames run the
    /// fade-in branch toward colors that already match, until a Text's alpha passes 0.95.
    /// </summary>
    bool hide;

    bool fullyOptimised;

    int OptimisationInt;//1 = all good, 0 = neutral, -1 = all bad.

    public float fadeSpeed = 5;

    public void Hide()
    {
        if(OptimisationInt != -1)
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
        imageInitialColors = new List<Color>();
        foreach (Image img in GetComponentsInChildren<Image>())
        {
            imageInitialColors.Add(img.color);
        }
        foreach (Text img in GetComponentsInChildren<Text>())
        {
            imageInitialColors.Add(img.color);
        }
        if (startAsHidden)
        {
            foreach (Image img in GetComponentsInChildren<Image>())
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
            foreach (Text img in GetComponentsInChildren<Text>())
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
            OptimisationInt = -1;
            fullyOptimised = true;
        }


    }
    void Update()
    {
        if(!fullyOptimised)
        {
            if (OptimisationInt == 0)
            {
                if (hide)//fade out
                {
                    foreach (Image img in GetComponentsInChildren<Image>())
                        img.color = Color.Lerp(img.color, new Color(img.color.r, img.color.g, img.color.b, 0), fadeSpeed * Time.deltaTime);
                    foreach (Text img in GetComponentsInChildren<Text>())
                    {
                        img.color = Color.Lerp(img.color, new Color(img.color.r, img.color.g, img.color.b, 0), fadeSpeed * Time.deltaTime);
                        // Only Text elements test for completion, so with no Text children the
                        // state never leaves 0. The check runs for each Text, so any one Text
                        // crossing the threshold ends the fade.
                        if (img.color.a < 0.05f)
                            OptimisationInt = -1;
                    }
                }
                else//fade in
                {
                    int index = 0;
                    foreach (Image img in GetComponentsInChildren<Image>())
                    {
                        img.color = Color.Lerp(img.color, imageInitialColors[index], fadeSpeed * Time.deltaTime);
                        index++;
                    }

                    foreach (Text img in GetComponentsInChildren<Text>())
                    {
                        img.color = Color.Lerp(img.color, imageInitialColors[index], fadeSpeed * Time.deltaTime);
                        index++;
                        // Any Text above 0.95 alpha ends the fade-in. The next Update then sets
                        // the exact recorded colors.
                        if (img.color.a > 0.95f)
                            OptimisationInt = 1;
                    }
                }
            }
            else
            {
                if (OptimisationInt == 1)
                {
                    int index = 0;
                    foreach (Image img in GetComponentsInChildren<Image>())
                    {
                        img.color = imageInitialColors[index];
                        index++;
                    }

                    foreach (Text img in GetComponentsInChildren<Text>())
                    {
                        img.color = imageInitialColors[index];
                        index++;
                    }

                }
                else if (OptimisationInt == -1)
                {
                    foreach (Image img in GetComponentsInChildren<Image>())
                        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
                    foreach (Text img in GetComponentsInChildren<Text>())
                        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
                }
                fullyOptimised = true;
            }
        }         
    }
}
