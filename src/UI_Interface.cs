/*
 * Opens and closes a UI page element by element: each PageUiElement pairs an object with a
 * priority, and the sequences go through priorities 0 to 9 in order, switching the "TurnedOn"
 * animator flag and button interactability of every element at that priority.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PageUiElement
{
	public GameObject element;
	public int priority;
}


public class UI_InterfacePage : MonoBehaviour {



	public PageUiElement[] pageUiElements;
	public float GuiTime;





	public void OpenElement(PageUiElement pageUiElement)
	{
		
		pageUiElement.element.GetComponent<Animator>().SetBool("TurnedOn",true);
		
		if(pageUiElement.element.GetComponent<Button>() != null)
		{
			pageUiElement.element.GetComponent<Button>().interactable = true;
		}
	}
	
	public void CloseElement(PageUiElement pageUiElement)
	{
		
		pageUiElement.element.GetComponent<Animator>().SetBool("TurnedOn",false);
		
		if(pageUiElement.element.GetComponent<Button>() != null)
		{
			pageUiElement.element.GetComponent<Button>().interactable = false;
		}
		
	}

	

	public void OpenPage()
	{
		
		StartCoroutine(OpenPageSequence());
		
	}
	
	IEnumerator OpenPageSequence()
	{
		
		// Only priorities 0 to 9 are visited, so an element with any other value is never opened.
		// After a tier with matches it waits GuiTime, else it moves on after a zero-second wait.
		for(int i = 0 ; i < 10; i ++)
		{
			bool found = false;
			foreach(PageUiElement E in pageUiElements)
			{
				if(E.priority == i)
				{
					
					found = true;
					OpenElement(E);
					
				}
			}
			if(found)
				yield return new WaitForSeconds(GuiTime);
			else
				yield return new WaitForSeconds(0.0f);
		}
	}
	
	public void ClosePage()
	{
		
		StartCoroutine(ClosePageSequence());
		
	}
	
	IEnumerator ClosePageSequence()
	{
		
		// Closes in the same ascending order as opening, not reversed.
		for(int i = 0 ; i < 10; i ++)
		{
			bool found = false;
			foreach(PageUiElement E in pageUiElements)
			{
				if(E.priority == i)
				{
					found = true;
					CloseElement(E);
					
				}
			}
			if(found)
				yield return new WaitForSeconds(GuiTime);
			else
				yield return new WaitForSeconds(0.0f);
			
			
		}
	}

	public void SetGuiTime(float t)
	{
		GuiTime = t;
	}
	
}
